/*
 * Draws a full-screen IMGUI window that either shows a purchase prompt when the demo flag is set
 * or lets the player pick a whole-number bet between 2 and 500 on a slider. Pressing the bet
 * button deducts that amount through the player's DeductGold and switches the state from betting
 * to playing. BJActive gates whether the window is drawn at all.
 */
using System;
using UnityEngine;

public class BlackjackMinigame : MonoBehaviour
{
    public GUISkin skin;

    public Texture[] card;

    public Player player;

    public bool playing;

    private int betInt;

    public bool BJActive = true;

    public bool betting = true;

    private float betAmount = 2f;

    private void Start()
    {
    }

    private void OnGUI()
    {
        GUI.skin = this.skin;
        if (this.BJActive)
        {
            // The rect reaches 5 pixels past the left edge and 25 above the top and is 10 and 45
            // pixels larger than the screen, so the window frame lies partly off-screen;
            // BlackjackWin fills it on each GUI pass.
            GUI.Window(0, new Rect(-5f, -25f, Screen.width + 10, Screen.height + 45), this.BlackjackWin, string.Empty);
        }
    }

    private void BlackjackWin(int ID)
    {
        if (Destiny.isDemo)
        {
            GUI.Label(new Rect(70f, 100f, Screen.width - 140, Screen.height - 200), "Sorry, but this mini-game is not available in the demo version of Destiny, in order to play this mini-game, and many others - please purchase the paid version of our game for unlimited access plus loads of other features!\n\nWould you like to purchase Destiny now?", "PlainText");
            if (GUI.Button(new Rect(70f, Screen.height - 70, 350f, 64f), "Purchase Destiny"))
            {
                if (Application.platform == RuntimePlatform.Android)
                {
                    Application.OpenURL("market://details?id=ANDROID_APP_ID_PLACEHOLDER");
                }
                else
                {
                    Application.OpenURL("itms://itunes.com/apps/IOS_APP_ID_PLACEHOLDER");
                }
            }
            if (GUI.Button(new Rect(Screen.width - 260, Screen.height - 70, 200f, 64f), "No thanks."))
            {
                // Clearing BJActive stops OnGUI from drawing this window on later passes.
                this.BJActive = false;
            }
        }
        else
        {
            if (this.betting)
            {
                GUI.Label(new Rect(50f, Screen.height - 150, Screen.width - 100, 64f), "Please enter your bet!", "BlackText");
                this.betAmount = GUI.HorizontalSlider(new Rect(150f, Screen.height - 55, Screen.width - 400, 30f), this.betAmount, 2f, 500f);
                // The slider yields floats, so flooring on every pass keeps the bet whole, e.g.
                // 37.8 becomes 37, and the label, button text and deducted amount all show the
                // same integer.
                this.betAmount = Mathf.Floor(this.betAmount);
                GUI.Label(new Rect(75f, Screen.height - 75, 200f, 30f), this.betAmount.ToString(), "PlainText");
                if (GUI.Button(new Rect(Screen.width - 230, Screen.height - 75, 200f, 64f), "Bet " + this.betAmount.ToString()))
                {
                    // Gold is deducted as soon as the bet is placed, and clearing betting hides
                    // the slider from the next pass on, so this panel takes one bet.
                    this.player.DeductGold(Convert.ToInt32(this.betAmount));
                    this.playing = true;
                    this.betting = false;
                }
            }
            if (this.playing)
            {
            }
        }
    }
}
