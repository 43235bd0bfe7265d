/*
 * Exercises movement, fishing, blackjack, the portal, HUD placement, regeneration, notifications
 * and the fish path in town and blackjack scenes. Tests drive input through Game.Run command lines
 * (stick, click, tap, slide, move, wait). They check the Player transform, looked up by name,
 * along with drawn GUI items and the sounds, URLs and loaded levels Engine records. Static
 * settings such as Destiny.isDemo, Application.platform and the screen size are restored in
 * finally blocks so later tests start from their defaults.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests
{
    /// <summary>
    /// Looked up on every use, so it finds the new object after a level reload.
    /// </summary>
    static Transform Hero => GameObject.Find("Player").transform;
    static bool Drawn(string text) => GUI.Drawn.Any(i => i.Text == text);
    /// <summary>
    /// The NPC's position as x y z text for a move command.
    /// </summary>
    static string At(string npc) { var v = Levels.NpcPos(Array.IndexOf(Levels.TownNpcs, npc)); return $"{v.x} {v.y} {v.z}"; }

    [Fact]
    public void JoystickWalksAtTownSpeedsAndTapControlWalksToTheTappedGround()
    {
        var g = new Game(Levels.Town);
        // Walking for 59 frames and, below, running with autorun for 29 frames both cover 6 units.
        g.Run("stick 1 0", "frames 59", "stick 0 0");
        Assert.Equal(6f, Hero.position.x, 2);
        g.Player.autorun = true;
        g.Run("stick 0 1", "frames 29", "stick 0 0");
        Assert.Equal(6f, Hero.position.z, 2);
        Assert.Equal("Run", Hero.GetComponent<Animation>().playing);

        g.Player.autorun = false;
        // In tap mode the stick is ignored and the Joystick object is gone.
        g.Run("send ControllerSwitch UseTapControl", "stick 1 0", "frames 10", "stick 0 0");
        Assert.Null(GameObject.Find("Joystick"));
        Assert.Equal(6f, Hero.position.x, 2);
        // Tapping the ground at screen (500, 240) walks the hero to x 11 within a second, where it
        // stops.
        g.Run("click 500 240", "wait 1");
        Assert.Equal(11f, Hero.position.x, 2);
        Assert.Equal(6f, Hero.position.z, 2);
        Assert.False(Hero.GetComponent<TapControl>().moving);
        // Stop halts the tap walk after one unit, at z 7.
        g.Run("click 400 140", "frames 9", "send Player Stop", "frames 30");
        Assert.Equal(7f, Hero.position.z, 2);
        // Tapping an NPC leaves the hero where it stands.
        g.Run("move Player 20 0 4", "tap Billy", "frames 5");
        Assert.Equal(new Vector3(20, 0, 4), Hero.position);

        g.Run("send ControllerSwitch UseJoystick", "stick -1 0", "frames 9", "stick 0 0");
        Assert.Equal(19f, Hero.position.x, 2);
        // controlOption 0 makes the reload start in tap control with no joystick.
        PlayerPrefs.SetInt("controlOption", 0);
        g.Run("load 4");
        Assert.True(Hero.GetComponent<TapControl>().enabled);
        Assert.False(Hero.GetComponent<CameraRelativeControl>().enabled);
        Assert.Null(GameObject.Find("Joystick"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FishingPanelOpensNearTheSpotSetHookDoesNothingStopRestoresControls()
    {
        var g = new Game(Levels.Town);
        g.Run("frames 1");
        Assert.False(Drawn("Start Fishing!"));
        // Start Fishing is drawn only near x -45, so the player is moved there first.
        g.Run("move Player -45 0 0", "click Start Fishing!", "frames 1");
        Assert.True(Drawn("Set Hook") && Drawn("Stop Fishing") && Drawn("fishing bar"));
        var (gold, items) = (g.Player.totalGold, g.Player.playerItems);
        Engine.Sounds.Clear();
        // Set Hook changes no gold or items and plays no sound.
        g.Run("click Set Hook", "frames 1");
        Assert.True(Drawn("Stop Fishing"));
        Assert.Equal((gold, items), (g.Player.totalGold, g.Player.playerItems));
        Assert.Empty(Engine.Sounds);

        var atk = Game.Get<GUITexture>("AttackHotkey");
        // Stopping restores the controls chosen by controlOption, not the mode switched to while
        // fishing: the joystick here, and tap control once controlOption is 0.
        g.Run("send ControllerSwitch UseTapControl", "click Stop Fishing", "frames 1");
        Assert.True(Drawn("Start Fishing!"));
        Assert.NotNull(GameObject.Find("Joystick"));
        Assert.True(Hero.GetComponent<CameraRelativeControl>().enabled && atk.enabled);
        Assert.False(Hero.GetComponent<TapControl>().enabled);

        PlayerPrefs.SetInt("controlOption", 0);
        g.Run("click Start Fishing!", "frames 1", "click Stop Fishing", "frames 1");
        Assert.Null(GameObject.Find("Joystick"));
        Assert.False(atk.enabled || Hero.GetComponent<CameraRelativeControl>().enabled);
        Assert.True(Hero.GetComponent<TapControl>().enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BlackjackBetIsFlooredTakenOnceAndHidesTheSlider()
    {
        var g = new Game(Levels.Blackjack);
        int gold = g.Player.totalGold;
        // A slider value of 37.8 floors to a bet of 37, which is taken from gold once.
        g.Run("slide 0 37.8", "frames 1");
        Assert.True(Drawn("Bet 37"));
        g.Run("click Bet 37", "frames 1");
        Assert.Equal(gold - 37, g.Player.totalGold);
        Assert.True(Game.Get<BlackjackMinigame>("Blackjack").playing);
        // While playing, neither the slider nor a Bet button is drawn.
        Assert.DoesNotContain(GUI.Drawn, i => i.Kind == "Slider" || i.Text.StartsWith("Bet"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BlackjackDemoOnlyOffersThePurchaseAndNoThanksClosesIt()
    {
        var pf = Application.platform;
        try
        {
            Destiny.isDemo = true;
            var g = new Game(Levels.Blackjack);
            g.Run("frames 1");
            Assert.DoesNotContain(GUI.Drawn, i => i.Kind == "Slider");
            // Off Android the click opens the iOS link; on Android the next click opens the market
            // link.
            g.Run("click Purchase Destiny");
            Application.platform = RuntimePlatform.Android;
            g.Run("click Purchase Destiny");
            Assert.Equal(new[] { "itms://itunes.com/apps/IOS_APP_ID_PLACEHOLDER", "market://details?id=ANDROID_APP_ID_PLACEHOLDER" }, Engine.URLs);
            int gold = g.Player.totalGold;
            g.Run("click No thanks.", "frames 1");
            // No thanks closes the whole panel without charging.
            Assert.Empty(GUI.Drawn);
            Assert.Equal(gold, g.Player.totalGold);
        }
        finally { Destiny.isDemo = false; Application.platform = pf; }
    }

    [Fact]
    public void PortalTriggerPausesNoResumesAndEnterLoadsTheDungeonThroughLoading()
    {
        var g = new Game(Levels.Town);
        // Stepping onto the portal pauses the game and offers entry.
        g.Run("move Player " + At("Portal"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Drawn("Enter the Dungeon"));
        g.Run("click No", "frames 5");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("portal sfx 0", Engine.Sounds);
        Assert.False(Drawn("Enter the Dungeon"));
        // Leaving and stepping back triggers it again; the load list starts with the town's own
        // load 4, then the loading level 7, then the dungeon.
        g.Run("move Player 0 0 0", "move Player " + At("Portal"), "click Enter the Dungeon", "wait 2");
        Assert.Equal(new[] { 4, 7, 5 }, Engine.LevelsLoaded);
        Assert.Equal(Levels.Dungeon, Application.loadedLevel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LabelMinimapAndHotkeyCountsFollowThePlayer()
    {
        var g = new Game(Levels.Town);
        g.Player.playerCurrentHP = 50;
        g.Run("move Player 10 0 5", "touch ItemHotkey", "frames 1");
        var label = GUI.Drawn.Single(i => i.Text == "Dungeon Level " + g.Player.CurrentDungeonLevel);
        var portal = Levels.NpcPos(Array.IndexOf(Levels.TownNpcs, "Portal"));
        // The label sits at the portal's minimap offset: 20 pixels per unit from screen centre
        // (400, 240), with y flipped for a 480-high screen and raised by 50.
        Assert.Equal(400 + (portal.x - 10) * 20, label.Rect.x + (label.Rect.width - 10) / 2, 1);
        Assert.Equal(480 - (240 + (portal.z - 5) * 20) - 50, label.Rect.y, 1);
        Assert.Equal(Hero.position, GameObject.Find("MinimapCamera").transform.position);
        Assert.Equal(new Rect(500, 470, 0, 0), Game.Get<GUITexture>("MinimapFrame").pixelInset);
        Assert.Equal(new Rect(0, 0, 170, 243), Game.Get<Camera>("MinimapCamera").pixelRect);
        Assert.Equal("1", Game.Get<GUIText>("HealthPotCount").text);
        Assert.Equal("2", Game.Get<GUIText>("ManaPotCount").text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ReplenishHealsAFiftiethEveryTwoSecondsWithASoundAtHalfHealth()
    {
        var g = new Game(Levels.Town);
        var p = g.Player;
        (p.playerCurrentHP, p.playerCurrentMP) = (40, 30);
        // Runs up to 130 frames until HP first changes; that tick adds 2 to 40 HP and 1 to 30 MP,
        // a fiftieth of 100 and of 60 rounded down.
        for (int i = 0; i < 130 && p.playerCurrentHP == 40; i++) g.Run("frames 1");
        Assert.Equal((42, 31), (p.playerCurrentHP, p.playerCurrentMP));
        // Below half health the tick plays the heal sound.
        Assert.Contains("player sfx 2", Engine.Sounds);
        Engine.Sounds.Clear();
        p.playerCurrentHP = 99;
        // At 99 the tick stops at 100 and plays no sound above half health.
        g.Run("wait 2.1");
        Assert.Equal(100, p.playerCurrentHP);
        Assert.DoesNotContain("player sfx 2", Engine.Sounds);
        // A dead player does not regenerate.
        p.isDead = true;
        p.playerCurrentHP = 10;
        g.Run("wait 2.1");
        Assert.Equal(10, p.playerCurrentHP);
    }

    [Fact]
    public void NotificationOutlivesALevelLoadFadesAfterFourSecondsAndCloses()
    {
        var g = new Game(Levels.Town);
        // The notification raised before load 5 is still drawn in the new level.
        g.Run("send PlayerScript ToggleAchievement 5", "load 5");
        Assert.True(Drawn("Achievement Unlocked!") && Drawn(g.Player.achievementIDs[5]));
        // Still visible at 3.8 seconds and gone by 4.1.
        g.Run("wait 3.8");
        Assert.True(Drawn("Achievement Unlocked!"));
        g.Run("wait 0.3");
        Assert.False(Drawn("Achievement Unlocked!"));
        // Close removes a fresh notification at once.
        g.Run("send PlayerScript ToggleAchievement 6", "click close", "frames 1");
        Assert.False(Drawn("Achievement Unlocked!"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FishSwimsItsPathScaledUiAndMinimapCaptureRules()
    {
        var (w, h, pf) = (Screen.width, Screen.height, Application.platform);
        try
        {
            var g = new Game(Levels.Town);
            g.Run("wait 5");
            var n = GameObject.Find("FishPath").GetComponent<iTweenPath>().nodes;
            float total = Vector3.Distance(n[0], n[1]) + Vector3.Distance(n[1], n[2]);
            var fish = GameObject.Find("Fish").transform.position;
            // The fish covers the first two path segments at their total length / 50 per second;
            // the test checks x, while y and z stay at the first node.
            Assert.Equal(n[0].x + total * Time.time / 50, fish.x, 1);
            Assert.Equal((n[0].y, n[0].z), (fish.y, fish.z));

            var cam = Game.Get<CamController>("MinimapCamera");
            // Frame time stays under 0.3 seconds on the default platform; on WP8 the camera is
            // disabled within 0.4 seconds.
            Assert.InRange(cam.FrameTime, 0f, 0.3f);
            Application.platform = RuntimePlatform.WP8Player;
            g.Run("wait 0.4");
            Assert.False(cam.enabled);

            (Screen.width, Screen.height) = (1600, 960);
            // At 1600×960, twice 800×480, the Set Hook rect is scaled up to match.
            g.Run("move Player -45 0 0", "click Start Fishing!", "frames 1");
            var hook = GUI.Drawn.Single(i => i.Text == "Set Hook").Rect;
            Assert.Equal(new Rect(400, 700, 400, 120), hook);

            // 7 / 2 gives quotient 3 and remainder 1; a zero divisor throws DivideByZeroException.
            Assert.Equal(3, CSUtil.DivRem(7, 2, out int r));
            Assert.Equal(1, r);
            Assert.Throws<DivideByZeroException>(() => CSUtil.DivRem(7, 0, out r));
            Assert.Empty(Engine.Errors);
        }
        finally { (Screen.width, Screen.height, Application.platform) = (w, h, pf); }
    }
}
