/*
 * Shows a titled pop-up that survives scene loads and stays fully visible for displayLength
 * seconds. It then fades its GUI alpha and destroys itself, or goes at once when its exit button
 * is pressed.
 */
using UnityEngine;

public class Notification : MonoBehaviour
{
    public GUISkin skin;

    public Texture bg;
    public Texture exitButton;

    public string notificationTitle;
    public string notificationDesc;

    private float timer;
    private bool fading;
    private float displayLength = 3f;
    private float fadeLength = 1f;
    private float guiAlpha = 1f;


    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Update()
    {
        timer += Time.deltaTime;
        if (!fading)
        {
            if (timer >= displayLength)
            {
                timer = 0f;
                fading = true;
            }
        }
        else
        {
            // fadeLength is used as alpha lost per second, so from 1 the fade lasts 1 second. Both
            // phases use Time.deltaTime and freeze while Time.timeScale is 0.
            guiAlpha -= fadeLength * Time.deltaTime;
            if (guiAlpha <= 0f)
            {
                Destroy(gameObject);
            }
        }
    }

    void OnGUI()
    {
        // Depth -1 draws this pop-up above GUI at the default depth 0.
        GUI.depth = -1;

        if (fading)
        {
            GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiAlpha);
        }
        GUISizer.ScaleUI();

        GUI.skin = skin;

        GUI.DrawTexture(new Rect(250, 75, 300, 100), bg);

        GUI.Label(new Rect(330, 90, 300, 40), notificationTitle, "LightText");
        GUI.Label(new Rect(255, 120, 290, 40), notificationDesc, "PlainTextC");

        if (GUI.Button(new Rect(525, 65, 32, 32), exitButton, string.Empty))
        {
            Destroy(gameObject);
        }
    }
}
