// Stands in for the Unity engine: immediate-mode GUI that records what is drawn and returns host input.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }
        /// <summary>
        /// Nothing is copied in this stub: ReadPixels and Apply leave the texture as it is, unlike
        /// Unity, which reads pixels from the screen into the texture and uploads them on Apply.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
    }

    public class GUIElement : Behaviour
    {
        /// <summary>
        /// In this stub only a GUITexture can be hit, by its pixelInset shifted by its screen
        /// position; a GUIText always gives false, unlike Unity, which tests the text's drawn
        /// bounds.
        /// </summary>
        public bool HitTest(Vector3 screenPosition)
        {
            if (!(this is GUITexture t)) return false;
            var p = transform.position;
            var r = t.pixelInset;
            return new Rect(p.x * Screen.width + r.x, p.y * Screen.height + r.y, r.width, r.height).Contains(screenPosition.x, screenPosition.y);
        }
    }

    public class GUITexture : GUIElement
    {
        public Rect pixelInset { get; set; }
        public Texture texture;
    }

    public class GUIText : GUIElement
    {
        public string text;
    }

    public class GUISkin : Object
    {
        public GUIStyle[] customStyles = new GUIStyle[0];
    }

    public class GUIStyle
    {
        public string name = "";
        /// <summary>
        /// In this stub every character counts as 8 pixels wide and the height is always 20, so
        /// "Play" gives (32, 20); Unity measures with the style's font and padding.
        /// </summary>
        public Vector2 CalcSize(GUIContent content) => new Vector2(8 * (content.text ?? "").Length, 20);
        public static implicit operator GUIStyle(string str) => new GUIStyle { name = str };
    }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public static class GUI
    {
        public class Item
        {
            public string Kind, Text, Style;
            public Rect Rect;
            public override string ToString() => Kind + " \"" + Text + "\" " + Rect + (Style == "" ? "" : " " + Style);
        }
        public delegate void WindowFunction(int id);

        public static List<Item> Drawn = new List<Item>();
        public static GUISkin skin;
        public static Color color = Color.white;
        public static int depth;
        public static Matrix4x4 matrix = Matrix4x4.Id;
        internal static Vector2? click;
        static List<Item> cur = new List<Item>();
        static Vector2 off;
        static readonly Stack<Vector2> offs = new Stack<Vector2>();
        static Dictionary<int, string> textNext = new Dictionary<int, string>(), text = new Dictionary<int, string>();
        static Dictionary<int, float> sliderNext = new Dictionary<int, float>(), slider = new Dictionary<int, float>();
        static int nText, nSlider;

        public static void SetText(int index, string value) => textNext[index] = value;
        public static void SetSlider(int index, float value) => sliderNext[index] = value;

        internal static void Begin()
        {
            cur = new List<Item>();
            (text, textNext) = (textNext, new Dictionary<int, string>());
            (slider, sliderNext) = (sliderNext, new Dictionary<int, float>());
            nText = nSlider = 0;
        }
        internal static void End() => Drawn = cur;
        internal static void Restore() { skin = null; color = Color.white; depth = 0; matrix = Matrix4x4.Id; off = default; offs.Clear(); }
        internal static void Reset() { Begin(); End(); textNext.Clear(); sliderNext.Clear(); click = null; Restore(); }

        static Rect Add(string kind, string t, Rect r, GUIStyle s)
        {
            var m = matrix;
            var q = new Rect((r.x + off.x) * m.s.x + m.t.x, (r.y + off.y) * m.s.y + m.t.y, r.width * m.s.x, r.height * m.s.y);
            cur.Add(new Item { Kind = kind, Text = t ?? "", Rect = q, Style = s?.name ?? "" });
            return q;
        }
        static bool Hit(Rect q)
        {
            if (click is Vector2 c && q.Contains(c.x, c.y)) { click = null; return true; }
            return false;
        }
        static string Name(Texture t) => t == null ? "" : t.name;

        public static void Label(Rect position, string text, GUIStyle style) => Add("Label", text, position, style);
        public static bool Button(Rect position, string text) => Hit(Add("Button", text, position, null));
        public static bool Button(Rect position, string text, GUIStyle style) => Hit(Add("Button", text, position, style));
        public static bool Button(Rect position, Texture image, GUIStyle style) => Hit(Add("Button", Name(image), position, style));
        public static void DrawTexture(Rect position, Texture image) => Add("Texture", Name(image), position, null);
        public static void Box(Rect position, string text) => Add("Box", text, position, null);
        public static bool Toggle(Rect position, bool value, string text) => Hit(Add("Toggle", text, position, null)) ? !value : value;

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string title)
        {
            Add("Window", title, clientRect, null);
            offs.Push(off);
            off = new Vector2(off.x + clientRect.x, off.y + clientRect.y);
            func(id);
            off = offs.Count > 0 ? offs.Pop() : default;
            return clientRect;
        }

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            if (slider.TryGetValue(nSlider++, out var v)) value = Math.Max(Math.Min(leftValue, rightValue), Math.Min(Math.Max(leftValue, rightValue), v));
            Add("Slider", value.ToString(CultureInfo.InvariantCulture), position, null);
            return value;
        }

        public static int Toolbar(Rect position, int selected, string[] texts)
        {
            float w = position.width / texts.Length;
            for (int i = 0; i < texts.Length; i++)
                if (Hit(Add("Toolbar", texts[i], new Rect(position.x + i * w, position.y, w, position.height), null))) selected = i;
            return selected;
        }

        /// <summary>
        /// In this stub the text changes only through values queued by SetText, not by keyboard
        /// typing as in Unity.
        /// </summary>
        public static string TextField(Rect position, string text)
        {
            if (GUI.text.TryGetValue(nText++, out var t)) text = t;
            Add("TextField", text, position, null);
            return text;
        }

        public static string PasswordField(Rect position, string password, char maskChar)
        {
            if (text.TryGetValue(nText++, out var t)) password = t;
            Add("PasswordField", new string(maskChar, password?.Length ?? 0), position, null);
            return password;
        }

        /// <summary>
        /// In this stub nothing is clipped and the scroll position comes back unchanged, unlike
        /// Unity, which clips to position and lets the user scroll.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            offs.Push(off);
            off = new Vector2(off.x + position.x - scrollPosition.x, off.y + position.y - scrollPosition.y);
            return scrollPosition;
        }

        public static void EndScrollView() { if (offs.Count > 0) off = offs.Pop(); }
    }
}
