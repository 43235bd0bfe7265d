/*
 * Sizes the attached camera's viewport by loaded scene and, after rendering, copies a 170 by 243
 * pixel region from the bottom-left of the render target into a texture about every 0.3 seconds.
 */
using UnityEngine;

public class CamController : MonoBehaviour
{
    public float FrameTime;

    public Texture2D ImageTest;

    public Rect ImageRect;

    public Camera hiddenCamera;

    public void Awake()
    {
        this.ImageRect = new Rect(0f, 0f, 170f, 243f);
        this.ImageTest = new Texture2D((int)this.ImageRect.width, (int)this.ImageRect.height, TextureFormat.ARGB32, false);
        this.hiddenCamera = base.gameObject.GetComponent<Camera>();
    }

    public void Start()
    {
        // Scene index 4 gets a viewport the size of the capture texture; other scenes get twice
        // the height, so only its lower half is copied.
        if (Application.loadedLevel == 4)
        {
            base.camera.pixelRect = new Rect(0f, 0f, 170f, 243f);
        }
        else
        {
            base.camera.pixelRect = new Rect(0f, 0f, 170f, 486f);
        }
    }

    public void OnPostRender()
    {
        this.FrameTime += Time.deltaTime;
        // At 60 fps this threshold is reached roughly every 18 frames, and the counter then
        // restarts from zero.
        if (this.FrameTime >= 0.3f)
        {
            this.FrameTime = 0f;
            if (Application.platform == RuntimePlatform.WP8Player)
            {
                // On Windows Phone 8 the component disables itself at the first threshold, so no
                // captures happen.
                base.enabled = false;
            }
            else
            {
                this.ImageTest.ReadPixels(this.ImageRect, 0, 0, false);
                // Apply uploads the read pixels so ImageTest can be drawn as a texture.
                this.ImageTest.Apply();
            }
        }
    }
}
