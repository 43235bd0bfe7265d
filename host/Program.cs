// The start program that does the engine host's part: picks the save, loads a level, runs fixed frames and
// turns typed commands (stdin, one a line) into input, printing what the GUI drew.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Levels.Register runs first; it also reads DESTINY_API and DESTINY_PLATFORM. The save file is
	/// chosen and the first level loads only after that.
	/// </summary>
	public static void Main(string[] args)
	{
		Levels.Register();
		string save = Environment.GetEnvironmentVariable("DESTINY_SAVE");
		// Without DESTINY_SAVE, a fresh copy of newgame.json goes to the temp folder and replaces
		// any earlier run's save. With it, the named file is used as it is.
		if (string.IsNullOrEmpty(save)) Save.UseNewGame(Path.Combine(Path.GetTempPath(), "destiny-save.json"));
		else PlayerPrefs.FilePath = save;
		// The save path goes to stderr, so stdout holds only game output.
		Console.Error.WriteLine("save: " + PlayerPrefs.FilePath);
		var c = new Commands();
		// The first argument is a level number. Without one, Town (4) loads.
		Console.Write(c.Run("load " + (args.Length > 0 ? args[0] : Levels.Town.ToString())));
		string line;
		// Stops at quit or at the end of input.
		while (!c.Quit && (line = Console.ReadLine()) != null)
		{
			// When input is piped, each non-blank command is echoed, so the output reads as a
			// transcript.
			if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line);
			Console.Write(c.Run(line));
		}
	}
}

// Settings and the save file. DESTINY_SAVE names a PlayerPrefs JSON file; without it the shipped
// newgame.json is copied to a working file. DESTINY_API sets APIMessage.api, DESTINY_PLATFORM the platform.
public static class Save
{
	public static string NewGame => Path.Combine(AppContext.BaseDirectory, "newgame.json");

	public static void UseNewGame(string path)
	{
		// true overwrites an existing working file.
		File.Copy(NewGame, path, true);
		PlayerPrefs.FilePath = path;
	}

	public static void Settings()
	{
		// An unset or empty DESTINY_API falls back to the local default.
		APIMessage.api = Environment.GetEnvironmentVariable("DESTINY_API") is { Length: > 0 } api ? api : "http://127.0.0.1:8080/";
		// Parsed case-insensitively. An unknown name throws before any level is registered.
		if (Environment.GetEnvironmentVariable("DESTINY_PLATFORM") is { Length: > 0 } pf) Application.platform = Enum.Parse<RuntimePlatform>(pf, true);
	}
}

public class Commands
{
	/// <summary>
	/// Set by the quit command; Main stops reading once it is true.
	/// </summary>
	public bool Quit;
	public const string Usage = "commands: frames N | wait S | screen | click TEXT | click X Y | tap NAME | type N TEXT | slide N V | key KEY"
		+ " | stick X Y | press NAME | touch NAME | send OBJECT METHOD [ARGS] | inspect OBJECT | move OBJECT X Y Z | load N | quit\n";
	/// <summary>
	/// Instance members of any visibility. Call switches to static flags when the target is a type.
	/// </summary>
	const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	// Runs one command line and returns its output. Input commands are followed by one frame.
	public string Run(string line)
	{
		line = line.Trim();
		// Blank lines and lines starting with # are ignored and run no frame.
		if (line.Length == 0 || line[0] == '#') return "";
		var t = Tokens(line);
		// rest keeps the raw text after the command word, quotes included, for commands that take
		// free text.
		string cmd = t[0], rest = line.Substring(cmd.Length).Trim(), o = "";
		var a = t.Skip(1).ToList();
		try
		{
			switch (cmd)
			{
				// frames, wait, screen, inspect, quit and unknown commands return here, before the
				// closing frame.
				case "frames": Engine.Frames(int.Parse(a[0])); return "";
				// Seconds become frames, rounded: were FrameTime 0.02, wait 0.5 would run 25
				// frames.
				case "wait": Engine.Frames((int)Math.Round(F(a[0]) / Engine.FrameTime)); return "";
				case "screen": return Screen();
				case "inspect": return Inspect(Get(string.Join(" ", a)));
				case "quit": Quit = true; return "";
				case "load": Engine.LoadLevel(int.Parse(a[0])); break;
				// Two numbers mean a point; anything else is button text, as in click "Yes
				// Please!".
				case "click": o = a.Count == 2 && float.TryParse(a[0], NumberStyles.Float, Inv, out float x) && float.TryParse(a[1], NumberStyles.Float, Inv, out float y)
					? Click(x, y) : Click(rest.Trim('"')); break;
				case "tap":
					// The object's world position, projected to the screen, gets both a click and
					// a touch.
					var s = Camera.main.WorldToScreenPoint(Get(string.Join(" ", a)).transform.position);
					Input.Click(s.x, s.y); Input.Touch(s.x, s.y); break;
				// The text is everything after the field number, so it may hold spaces.
				case "type": GUI.SetText(int.Parse(a[0]), rest.Substring(a[0].Length).Trim()); break;
				case "slide": GUI.SetSlider(int.Parse(a[0]), F(a[1])); break;
				case "key": Input.Key(Enum.Parse<KeyCode>(a[0], true)); break;
				case "stick":
					var j = GameObject.FindGameObjectWithTag("Player").GetComponent<CameraRelativeControl>().MoveJoystick;
					var v = new Vector3(F(a[0]), F(a[1]), 0);
					// Any non-zero vector presses at full force 100 in its unit direction: stick 3
					// 4 gives (0.6, 0.8), and stick 0 0 releases.
					j.JSK_TouchForce = v.x == 0 && v.y == 0 ? 0 : 100;
					j.JSK_DirectionNormalized = j.JSK_TouchForce > 0 ? new Vector2(v.x / v.magnitude, v.y / v.magnitude) : Vector2.zero;
					break;
				case "press": Get(string.Join(" ", a)).GetComponent<UMJDemo_Button>().Press(); break;
				case "touch":
					var gt = Get(string.Join(" ", a)).GetComponent<GUITexture>();
					Vector3 at = gt.transform.position; var r = gt.pixelInset;
					// The GUITexture's position is a fraction of the screen, scaled to pixels,
					// plus the inset's centre. At (0, 0) with inset (720, 16, 64, 64), the touch
					// lands at (752, 48).
					Input.Touch(at.x * UnityEngine.Screen.width + r.x + r.width / 2, at.y * UnityEngine.Screen.height + r.y + r.height / 2); break;
				case "send": o = Send(a); break;
				// The last three words are the position and the rest are the name, so names with
				// spaces work: move Dark Knight 0 0 5.
				case "move": Get(string.Join(" ", a.Take(a.Count - 3))).transform.position = new Vector3(F(a[^3]), F(a[^2]), F(a[^1])); break;
				default: return Usage;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException or ArgumentOutOfRangeException or FormatException) { return Usage; }
		catch (Exception e) when (e is not OutOfMemoryException)
		{
			// Missing or malformed arguments print the usage. Any other failure prints its
			// message, including Get's ArgumentException for an unknown name. An exception thrown
			// inside a method that send invoked is unwrapped first.
			return "error: " + (e is TargetInvocationException ? e.InnerException : e).Message + "\n";
		}
		// One frame follows every input command, so its effect shows at once.
		Engine.Frame();
		return o;
	}

	/// <summary>
	/// Invariant culture, so a dot is always the decimal point.
	/// </summary>
	static float F(string s) => float.Parse(s, NumberStyles.Float, Inv);

	// Words split on spaces; "double quotes" keep spaces inside one word.
	static List<string> Tokens(string s)
	{
		// Quotes toggle q and are dropped. any marks that a word has begun, so "" yields an empty
		// word while runs of spaces yield none; click "No thanks." gives click and No thanks.
		var l = new List<string>();
		var sb = new StringBuilder();
		bool q = false, any = false;
		foreach (char c in s)
		{
			if (c == '"') { q = !q; any = true; }
			else if (c == ' ' && !q) { if (any) l.Add(sb.ToString()); sb.Clear(); any = false; }
			else { sb.Append(c); any = true; }
		}
		// The last word has no space after it.
		if (any) l.Add(sb.ToString());
		return l;
	}

	// A live object by name, active ones first (Find misses inactive ones, e.g. a hidden joystick).
	static GameObject Find(string name) =>
		Engine.Objects.Where(g => g != null && g.name == name).OrderBy(g => g.activeSelf ? 0 : 1).FirstOrDefault();
	/// <summary>
	/// A missing object becomes an ArgumentException, which Run prints as an error.
	/// </summary>
	static GameObject Get(string name) => Find(name) ?? throw new ArgumentException("no object named " + name);

	string Screen()
	{
		var sb = new StringBuilder();
		// A header line, then one line per drawn item: its kind, its text with newlines shown as
		// \n, its rect in whole pixels, and its style if any.
		sb.AppendFormat(Inv, "level {0} frame {1} time {2:0.00} timeScale {3}\n", Application.loadedLevel, Time.frameCount, Time.time, Time.timeScale);
		foreach (var i in GUI.Drawn)
			sb.AppendFormat(Inv, "{0} \"{1}\" ({2:0},{3:0},{4:0},{5:0}){6}\n", i.Kind, (i.Text ?? "").Replace("\n", "\\n"),
				i.Rect.x, i.Rect.y, i.Rect.width, i.Rect.height, string.IsNullOrEmpty(i.Style) ? "" : " " + i.Style);
		// Each list is cleared once printed, so every screen shows only what happened since the
		// previous one.
		void List<T>(string name, List<T> l) { if (l.Count > 0) sb.Append(name + ": " + string.Join(", ", l) + "\n"); l.Clear(); }
		List("sounds", Engine.Sounds);
		List("urls", Engine.URLs);
		List("levels loaded", Engine.LevelsLoaded);
		return sb.ToString();
	}

	// Clicks the centre of the first drawn Button/Toolbar cell/Toggle whose text equals TEXT, else contains it.
	string Click(string text)
	{
		// An exact text match wins, then a case-sensitive substring, then a case-insensitive one,
		// each taken in drawing order.
		var b = GUI.Drawn.Where(i => i.Kind is "Button" or "Toolbar" or "Toggle").ToList();
		var hit = b.FirstOrDefault(i => i.Text == text) ?? b.FirstOrDefault(i => i.Text != null && i.Text.Contains(text))
			?? b.FirstOrDefault(i => i.Text != null && i.Text.Contains(text, StringComparison.OrdinalIgnoreCase));
		if (hit == null) throw new ArgumentException("no button \"" + text + "\" drawn");
		return Click(hit.Rect.x + hit.Rect.width / 2, hit.Rect.y + hit.Rect.height / 2);
	}

	// GUI point (y down) to a screen click (y up).
	static string Click(float x, float y)
	{
		// GUI rects count y from the top and input counts it from the bottom, so y is flipped
		// against the screen height.
		Input.Click(x, UnityEngine.Screen.height - y);
		return "";
	}

	static IEnumerable<Component> Parts(GameObject g) => g.GetComponents<Component>();

	// send OBJECT METHOD [ARGS]: the longest leading words naming an object, then the method (any visibility,
	// the first component having it; overloads by argument count), extra words joined into a last string argument.
	// A class name instead of an object calls a static method (e.g. send CSUtil DivRem 7 2); out values are printed.
	string Send(List<string> a)
	{
		// The longest word prefix is tried first, stopping at one word so a method name always
		// remains. "send Dark Knight Foo 3" tries "Dark Knight Foo", then "Dark Knight".
		for (int k = a.Count - 1; k >= 1; k--)
			if (Find(string.Join(" ", a.Take(k))) is GameObject g)
				return Call(Parts(g).Select(c => (object)c), a[k], a.Skip(k + 1).ToList(), g.name);
		// Otherwise the first word may be a type from the assembly that holds Player.
		var st = typeof(Player).Assembly.GetType(a[0]);
		if (st != null && a.Count > 1) return Call(new object[] { st }, a[1], a.Skip(2).ToList(), st.Name);
		throw new ArgumentException("usage: send OBJECT METHOD [ARGS] (no such object)");
	}

	string Call(IEnumerable<object> targets, string name, List<string> args, string what)
	{
		foreach (var c in targets)
		{
			var type = c as Type ?? c.GetType();
			var flags = c is Type ? BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static : Members;
			// Overloads are tried nearest first, by how far their count of non-out parameters is
			// from the number of words.
			foreach (var m in type.GetMethods(flags).Where(m => m.Name == name).OrderBy(m => Math.Abs(m.GetParameters().Count(p => !p.IsOut) - args.Count)))
			{
				var ps = m.GetParameters().Where(p => !p.IsOut).ToArray();
				// Methods with more parameters than words are skipped. Fewer parameters pass only
				// when the last one is a string, which takes the extra words; (int, string) with 3
				// hello world gets 3 and "hello world".
				if (ps.Length > args.Count || ps.Length < args.Count && (ps.Length == 0 || ps[^1].ParameterType != typeof(string))) continue;
				var vals = new object[m.GetParameters().Length];
				try
				{
					// A word that fails to convert moves on to the next overload instead of
					// failing the command.
					int i = 0;
					foreach (var p in m.GetParameters())
						if (!p.IsOut) { vals[p.Position] = Conv(i == ps.Length - 1 ? string.Join(" ", args.Skip(i)) : args[i], p.ParameterType); i++; }
				}
				catch (Exception e) when (e is FormatException or InvalidCastException or ArgumentException or OverflowException) { continue; }
				// A static method is invoked with a null target.
				object r = m.Invoke(c is Type ? null : c, vals);
				var outs = m.GetParameters().Where(p => p.IsOut).Select(p => p.Name + " = " + Show(vals[p.Position]));
				// The return value comes first, omitted for void, then each out parameter as name
				// = value, one per line.
				return string.Concat((m.ReturnType == typeof(void) ? new string[0] : new[] { Show(r) }).Concat(outs).Select(l => l + "\n"));
			}
		}
		throw new ArgumentException("no method " + name + " taking " + args.Count + " argument(s) on " + what);
	}

	/// <summary>
	/// Enums parse case-insensitively. Vectors are x,y or x,y,z with no spaces, GameObjects and
	/// components are found by object name, and everything else goes through Convert.ChangeType in
	/// invariant culture.
	/// </summary>
	static object Conv(string s, Type t)
	{
		if (t == typeof(string)) return s;
		if (t.IsEnum) return Enum.Parse(t, s, true);
		if (t == typeof(Vector3) || t == typeof(Vector2))
		{
			var f = s.Split(',').Select(F).ToArray();
			return t == typeof(Vector2) ? new Vector2(f[0], f[1]) : new Vector3(f[0], f[1], f[2]);
		}
		if (t == typeof(GameObject)) return Get(s);
		// Takes the first component of the named object that is of the parameter's type.
		if (typeof(Component).IsAssignableFrom(t)) return Parts(Get(s)).First(t.IsInstanceOfType);
		return Convert.ChangeType(s, t, Inv);
	}

	/// <summary>
	/// string is matched before IEnumerable, so text is not listed character by character.
	/// Collections print their count and at most their first 16 items.
	/// </summary>
	static string Show(object v)
	{
		switch (v)
		{
			case null: return "null";
			case UnityEngine.Object o: return o == null ? "null" : o.name;
			case GUIStyle s: return s.name;
			case string s: return s;
			case IFormattable f: return f.ToString(null, Inv);
			case IEnumerable e:
				var l = e.Cast<object>().ToList();
				return "[" + l.Count + "] " + string.Join(", ", l.Take(16).Select(Show)) + (l.Count > 16 ? ", ..." : "");
			default: return v.ToString();
		}
	}

	// inspect OBJECT: its tag, layer, state, position, then every public field of each component.
	static string Inspect(GameObject g)
	{
		var sb = new StringBuilder();
		// The header gives name, tag, layer, active state and position.
		sb.AppendFormat(Inv, "{0} (tag {1}, layer {2}, {3}) at {4}\n", g.name, g.tag, g.layer, g.activeSelf ? "active" : "inactive", Show(g.transform.position));
		foreach (var c in Parts(g))
		{
			// Disabled behaviours are marked, and each public instance field follows on its own
			// line.
			sb.Append("  " + c.GetType().Name + (c is Behaviour b && !b.enabled ? " (disabled)" : "") + "\n");
			foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				sb.Append("    " + f.Name + " = " + Show(f.GetValue(c)) + "\n");
			// and the stand-in's settable properties (pixelInset, pixelRect, localScale, ...)
			for (var t = c.GetType(); c is not Transform && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var pr in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
					if (pr.GetSetMethod() != null && pr.GetIndexParameters().Length == 0 && pr.Name != "parent")
						sb.Append("    " + pr.Name + " = " + Show(pr.GetValue(c)) + "\n");
		}
		return sb.ToString();
	}
}
