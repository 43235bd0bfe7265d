/*
 * Plays scripted town scenes with no server: scene changes (intro, loading screens, credits), NPC
 * dialogs and shops, level-ups and achievements, storage chests and the save and reload round
 * trip. Talk places the player 3 units south of an NPC and opens its dialog. Do runs command lines
 * and fails on any "error:" in their output. Press finds a drawn Button by its exact text and
 * clicks its centre. Tests then check Player fields, PlayerPrefs, the sounds in Engine.Sounds and
 * drawn text, and most end by requiring Engine.Errors to be empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TownTests
{
    /// <summary>
    /// Substring match that skips drawn items with null text.
    /// </summary>
    static bool Shows(string text) => GUI.Drawn.Any(i => i.Text != null && i.Text.Contains(text));
    static NPCHandler Npcs => Game.Get<NPCHandler>("NPCHandler");
    /// <summary>
    /// How many times a named sound has played in this run.
    /// </summary>
    static int Count(string sound) => Engine.Sounds.Count(s => s == sound);

    // A town game with the player 3 units south of NPC name, its dialog opened by a tap or the Interact button.
    static Game Talk(string name, bool tap = true, params string[] before)
    {
        var g = new Game(Levels.Town);
        var p = Levels.NpcPos(Array.IndexOf(Levels.TownNpcs, name));
        // Commands in before run first, for example to give gold or items the dialog must already
        // see.
        Do(g, before);
        // Invariant formatting keeps '.' as the decimal separator in the coordinates whatever the
        // current culture.
        Do(g, FormattableString.Invariant($"move Player {p.x} 0 {p.z - 3}"), tap ? "tap " + name : "press Interact");
        return g;
    }

    /// <summary>
    /// g.Run returns its output, so any "error:" fails the test at the step that caused it.
    /// </summary>
    static void Do(Game g, params string[] lines) => Assert.DoesNotContain("error:", g.Run(lines));

    // Clicks the drawn Button (not a toolbar cell) with exactly this text, as seen after one more frame.
    static void Press(Game g, string text)
    {
        // One frame first so GUI.Drawn holds the current layout; Last takes the most recently
        // drawn matching button.
        Do(g, "frames 1");
        var r = GUI.Drawn.Last(i => i.Kind == "Button" && i.Text == text).Rect;
        // Clicks the rect's centre in pixels, with the fractional values formatted invariantly.
        Do(g, FormattableString.Invariant($"click {r.x + r.width / 2} {r.y + r.height / 2}"));
    }

    [Fact]
    public void IntroShowsTwoPartsThenLoadsLevel6()
    {
        var g = new Game(Levels.Intro);
        // Baseline for the first label, which must rise by more than 30 pixels within one second.
        float y0 = GUI.Drawn.First(i => i.Kind == "Label").Rect.y;
        Do(g, "wait 1");
        Assert.True(Shows("Our story begins in the old town of Oakvale") && Shows("story0"));
        Assert.True(GUI.Drawn.First(i => i.Kind == "Label").Rect.y < y0 - 30);
        Do(g, "click Continue", "frames 1");
        Assert.True(Shows("In my journey I will face the creator") && Shows("story1") && !Shows("Our story"));
        // After the first Continue the intro is still loaded; only the second one loads level 6.
        Assert.Equal(Levels.Intro, Application.loadedLevel);
        Do(g, "click Continue");
        Assert.Equal(6, Application.loadedLevel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LoadingScreenShowsOneHintThenLoadsPairedLevel()
    {
        // Each loading-screen level paired with the level it must load next.
        foreach (var (from, to) in new[] { (6, 3), (7, 5), (8, 1), (9, 4), (13, 14) })
        {
            var g = new Game(from);
            Do(g, "frames 1");
            string hint = GUI.Drawn.Single(i => i.Style == "WhiteTextSmall").Text;
            Assert.True(hint.Length > 20 && Shows("Loading..."));
            // At 1.3 seconds the same hint is still shown and nothing has loaded; 0.3 seconds
            // later the paired level is loaded.
            Do(g, "wait 1.3");
            Assert.Equal(hint, GUI.Drawn.Single(i => i.Style == "WhiteTextSmall").Text);
            Assert.Equal(from, Application.loadedLevel);
            Do(g, "wait 0.3");
            Assert.Equal(to, Application.loadedLevel);
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CreditsScrollAndLeaveByExitEscapeOrEnd()
    {
        var g = new Game(Levels.Credits);
        Func<float> y = () => GUI.Drawn.First(i => i.Kind == "Label" && i.Text.Contains("Daggervale")).Rect.y;
        float y0 = y();
        Do(g, "wait 1");
        // The credits scroll about 20 pixels per second.
        Assert.InRange(y0 - y(), 19f, 21f);
        Do(g, "click Exit");
        Assert.Equal(8, Application.loadedLevel);
        // Escape leaves the credits for level 8, as Exit does.
        new Game(Levels.Credits).Run("key Escape");
        Assert.Equal(8, Application.loadedLevel);
        g = new Game(Levels.Credits);
        // At 143 seconds the credits are still running; 1.5 seconds more ends them and loads level
        // 8.
        Do(g, "wait 143");
        Assert.Equal(Levels.Credits, Application.loadedLevel);
        Do(g, "wait 1.5");
        Assert.Equal(8, Application.loadedLevel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ChangeSavedAtDungeonDoorIsReloadedInDungeon()
    {
        // The assertions imply a start of 500 gold and 100 HP: adding 250 and losing 30 gives 750
        // gold, 70 HP and goldEarned 250.
        var g = Talk("Dungeon Door", false, "send PlayerScript AddGold 250", "send PlayerScript DeductHealth 30");
        Assert.True(Shows("You approach the dungeon gate"));
        Do(g, "click Enter the Dungeon");
        Assert.Equal(7, Application.loadedLevel);
        // Entering the dungeon writes the save while the loading level 7 is up, so the file
        // already holds the changed values.
        PlayerPrefs.FilePath = g.SaveFile; // what is on disk
        Assert.Equal((750, 70, 250), (PlayerPrefs.GetInt("totalGold"), PlayerPrefs.GetInt("playerCurrentHP"), PlayerPrefs.GetInt("goldEarned")));
        Do(g, "wait 2");
        Assert.Equal(Levels.Dungeon, Application.loadedLevel);
        // Once the dungeon loads, the player is rebuilt from that save with the same values.
        Assert.Equal((750, 70, 250), (g.Player.totalGold, g.Player.playerCurrentHP, g.Player.goldEarned));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void XpLevelsUpGrantsPointsAndShowsAchievement()
    {
        var g = new Game(Levels.Town);
        var p = g.Player;
        // 1500 XP means two level-ups from level 1, each granting 5 stat, 2 skill and 1 ability
        // point and one level-up sound.
        Do(g, "send PlayerScript AddXP 1500");
        Assert.Equal((3, 10, 4, 2), (p.playerLevel, p.playerStatPoint, p.playerSkillPoint, p.playerAbilityPoint));
        Assert.Equal(2, Count("player sfx 1"));
        // Strength goes up by 2 and 2 stat points are spent, from 10 to 8.
        Do(g, "send PlayerScript IncreaseStrength 2 2");
        Assert.Equal((7, 8), (p.strengthStat, p.playerStatPoint));
        // Reaching level 25 takes 24 level-ups in all: 120 stat points minus the 2 spent, 48 skill
        // and 24 ability points; achievement 3 is unlocked and announced.
        Do(g, "send PlayerScript AddXP 724087", "frames 1");
        Assert.Equal((25, 118, 48, 24), (p.playerLevel, p.playerStatPoint, p.playerSkillPoint, p.playerAbilityPoint));
        Assert.True(p.achievementUnlocked[3]);
        Assert.True(Shows("Achievement Unlocked!") && Shows("Achievement 3"));
        // The achievement notice is gone after 4.5 seconds.
        Do(g, "wait 4.5");
        Assert.False(Shows("Achievement Unlocked!"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EveryTownDialogOpensByTapAndByInteract()
    {
        // Each NPC paired with text its dialog must show; some lines depend on state, such as the
        // Secret Door needing the ring added below.
        var dialogs = new (string npc, string text)[] { ("Callum", "My name is Callum"), ("Damian", "I am Damian, the towns smith"),
            ("Luke", "I am Luke"), ("Eric", "I am Eric, the towns healer"), ("Archmage Ean", "my name is Ean"),
            ("Bart", "I am Bart, the towns general store keeper"), ("Dungeon Door", "You approach the dungeon gate"),
            ("Secret Door", "I see you have the Ring of Secrets"), ("Billy", "Gold Reward: "), ("David", "Experience Reward: "),
            ("Rey", "You have already successfully defeated Tyler"), ("ArenaDoor", "Enter Arena"), ("Beggar", "spare me a coin?"),
            ("Storage Chest", "This chest is locked"), ("Kristin", "Welcome to the Daggervale Leaderboards!"),
            ("Portal", "You approach the dungeon portal"), ("Julianna", "Status: LOCKED"), ("=D", "lulzFace") };
        foreach (var (npc, text) in dialogs)
            foreach (bool tap in new[] { true, false })
            {
                // A fresh town game for every NPC and input mode; the Ring of Secrets is added
                // each time so the Secret Door shows its ring line.
                Talk(npc, tap, "send PlayerScript AddItem Ring of Secrets,114,5,0,0,1,1:1,1").Run("frames 1");
                Assert.True(Shows(text), npc + (tap ? " tapped" : " by Interact"));
                // Every dialog pauses the game with timeScale 0 except =D, which leaves it at 1.
                Assert.Equal(npc == "=D" ? 1 : 0, Time.timeScale);
            }
        // The last scene opened, =D by Interact, must also show achievement 36.
        Assert.True(Shows("Achievement 36"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CallumTrainsXpForGold()
    {
        var g = Talk("Callum", true, "send PlayerScript AddGold 10000");
        // 10000 of the 10500 gold buys 500 XP, leaving 500.
        Do(g, "click 500 EXP for 10000 GOLD");
        Assert.Equal((500, 500), (g.Player.totalGold, g.Player.playerXP));
        Assert.Equal(1, Count("store sfx 1"));
        // A second try with 500 gold changes nothing; the refusal sound plays and moneyActive is
        // set.
        Do(g, "click 500 EXP for 10000 GOLD");
        Assert.Equal((500, 500), (g.Player.totalGold, g.Player.playerXP));
        Assert.True(Count("store sfx 11") == 1 && Npcs.moneyActive);
        // Declining closes the dialog and unpauses the game.
        Do(g, "click No thanks.");
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DamianSellsStockAndBuysInventory()
    {
        var g = Talk("Damian", true, "send PlayerScript AddGold 100000");
        // Stock is a '|'-separated list of records; the test uses field 0 as the name, 1 as the
        // icon id and 3 as the value.
        string first = Npcs.damianItems.Split('|')[0], stock = Npcs.damianItems;
        var f = first.Split(',');
        Do(g, "click Yes Please!", "click icon" + f[1]);
        Assert.True(Shows("Value: " + f[3]) && Shows(f[0]));
        Press(g, "Buy");
        // Gold started at 500 plus 100000, so with no barter skill the full value is charged.
        Assert.Equal(100500 - int.Parse(f[3]), g.Player.totalGold);
        Assert.EndsWith("|" + first, g.Player.playerItems);
        // The bought record leaves the stock and the remaining records keep their order.
        Assert.Equal(stock.Substring(first.Length).TrimStart('|'), Npcs.damianItems);
        int gold = g.Player.totalGold;
        // icon85 is the Longsword in the bag, which sells for 15.
        Do(g, "click Sell", "click icon85");
        Assert.True(Shows("Value: 15") && Shows("Longsword"));
        Press(g, "Sell");
        Assert.Equal(gold + 15, g.Player.totalGold);
        // The Longsword record leaves the bag and one item is counted as sold.
        Assert.Equal("Health Potion,113,8,200,0,1,6,0|Mana Potion,84,8,100,0,1,7,0|" + first, g.Player.playerItems);
        Assert.Equal(1, g.Player.itemsSold);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LukeSharesDamiansStockAndLinksStoreOnAndroid()
    {
        // platform is static, so the finally restores it for other tests.
        var old = Application.platform;
        try
        {
            var g = Talk("Luke", false);
            Do(g, "click Yes Please!");
            Assert.True(Shows("only sold with the full version"));
            Do(g, "click Buy Full Version");
            // Off Android, Buy Full Version opens no URL.
            Assert.Empty(Engine.URLs);
            Application.platform = RuntimePlatform.Android;
            Do(g, "click Buy Full Version");
            Assert.Equal(new[] { "market://details?id=YOUR_ANDROID_PACKAGE_NAME" }, Engine.URLs);
            Do(g, "click Gold", "frames 1");
            // Luke's Gold tab lists Damian's stock, so the first icon drawn is Damian's first
            // item.
            Assert.Equal("icon" + Npcs.damianItems.Split(',')[1], GUI.Drawn.First(i => i.Text.StartsWith("icon")).Text);
            Do(g, "click Sell", "click icon113");
            Press(g, "Sell");
            // The Health Potion, valued at 200, sells for half, adding 100 to the starting 500.
            Assert.Equal(600, g.Player.totalGold);
            Assert.False(g.Player.CheckForItem("Health Potion"));
            Assert.Empty(Engine.Errors);
        }
        finally { Application.platform = old; }
    }

    [Fact]
    public void EricHealsHpAndMpToFull()
    {
        var g = Talk("Eric", true, "send PlayerScript DeductHealth 40", "send PlayerScript DeductMana 25");
        Assert.Equal((60, 35), (g.Player.playerCurrentHP, g.Player.playerCurrentMP));
        Do(g, "click Heal me");
        // Healing brings HP to 100 and MP to 60, the maxima in these tests.
        Assert.Equal((100, 60), (g.Player.playerCurrentHP, g.Player.playerCurrentMP));
        Assert.Equal(1, Count("store sfx 1"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BartSellsPotionsUntilGoldRunsOut()
    {
        var g = Talk("Bart", false);
        Do(g, "click Yes Please!", "click icon113");
        Assert.True(Shows("Value: 200"));
        // Two purchases at 200 each spend 400 of the 500 gold and leave healthPots at 4.
        Press(g, "Buy");
        Press(g, "Buy");
        Assert.Equal((4, 100), (g.Player.healthPots, g.Player.totalGold));
        Do(g, "frames 1");
        // With 100 gold left, Cannot Afford replaces the Buy button.
        Assert.True(Shows("Cannot Afford!") && !GUI.Drawn.Any(i => i.Kind == "Button" && i.Text == "Buy"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StorageChestUnlocksStoresAndRetrieves()
    {
        var g = Talk("Storage Chest", false);
        // The third bag record is the Longsword; the price is formatted with group separators as
        // the button shows it.
        string sword = g.Player.playerItems.Split('|')[2], buy = "Buy Chest: " + 1000.ToString("n0") + " Gold";
        // 500 gold cannot pay 1000, so the refusal sound plays and the chest stays locked.
        Do(g, "click " + buy);
        Assert.True(Count("store sfx 11") == 1 && Npcs.moneyActive && Shows("This chest is locked"));
        // With 1000 gold the purchase succeeds, leaves 0 gold and stores storage1status 1.
        Do(g, "send PlayerScript AddGold 500", "click " + buy, "frames 1");
        Assert.Equal(0, g.Player.totalGold);
        Assert.False(Shows("This chest is locked"));
        Assert.Equal(1, PlayerPrefs.GetInt("storage1status"));
        Do(g, "click Bag", "click icon85");
        Press(g, "Store");
        Assert.Equal(sword, g.Player.storage1);
        Assert.False(g.Player.CheckForItem("Longsword"));
        Do(g, "click Stash", "click icon85");
        Press(g, "Retrieve");
        Assert.Equal("", g.Player.storage1);
        Assert.EndsWith(sword, g.Player.playerItems);
        // Chest 2 is bought with added gold; the Mana Potion (icon84) goes into it and the
        // Longsword into chest 1.
        Do(g, "send PlayerScript AddGold 100000", "click Chest 2", "click Buy Chest", "click Bag", "click icon84");
        Press(g, "Store");
        Do(g, "click Stash", "click Chest 1", "click Bag", "click icon85");
        Press(g, "Store");
        Assert.Equal((sword, "Mana Potion,84,8,100,0,1,7,0"), (g.Player.storage1, g.Player.storage2));
        Do(g, "click Stash", "click icon85", "click Chest 2", "frames 1"); // a pick in chest 1 is not retrieved from chest 2
        Assert.DoesNotContain(GUI.Drawn, i => i.Kind == "Button" && i.Text == "Retrieve");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BeggarTakesOneCoinThenThanks()
    {
        var g = Talk("Beggar", false);
        Do(g, "click Here you go.", "frames 1");
        // The single coin leaves 499 gold and is counted in goldSpent.
        Assert.Equal((499, 1), (g.Player.totalGold, g.Player.goldSpent));
        Assert.True(Shows("Thank you kind sir!") && !Shows("Here you go."));
        Do(g, "click You're welcome!");
        Assert.Equal(1, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LevelUpChainGrantsPointsAndStopsAtDemoCap()
    {
        var p = new Game(Levels.Town).Player;
        try
        {
            // isDemo is static; the finally resets it so later tests run the full game.
            Destiny.isDemo = true;
            p.AddXP(100000); // past level 11's 70546, but the demo stops at 10
            Assert.Equal((10, 45, 18, 9), (p.playerLevel, p.playerStatPoint, p.playerSkillPoint, p.playerAbilityPoint));
            Destiny.isDemo = false;
            // With the demo off, a check alone applies the level-up the stored XP already earns.
            p.CheckForLevelUp();
            Assert.Equal(11, p.playerLevel);
            p.hardcore = 1;
            // Brings total XP to 24137890, which reaches level 99.
            p.AddXP(24137890 - 100000);
            Assert.Equal(99, p.playerLevel);
            // Even with 5000000 more the player ends at level 100; 99 level-ups give 495, 198 and
            // 99 points and 99 level-up sounds.
            p.AddXP(1 + 5000000);
            Assert.Equal((100, 495, 198, 99), (p.playerLevel, p.playerStatPoint, p.playerSkillPoint, p.playerAbilityPoint));
            Assert.Equal(99, Count("player sfx 1"));
            // Of the 40 achievements, the climb unlocks only 3, 4, 5, 6 and 35.
            Assert.Equal(new[] { 3, 4, 5, 6, 35 }, Enumerable.Range(0, 40).Where(i => p.achievementUnlocked[i]));
            // 500000 gold unlocks achievement 19, but one more coin does not unlock 20.
            p.AddGold(500000);
            p.AddGold(1);
            Assert.True(p.achievementUnlocked[19] && !p.achievementUnlocked[20]);
            // Each unlock leaves a notification object, and they appear in unlock order.
            var notes = Engine.Objects.Where(o => o.name == "Notification(Clone)").Select(o => o.GetComponent<Notification>().notificationDesc);
            Assert.Equal(new[] { 3, 4, 5, 6, 35, 19 }.Select(i => "Achievement " + i), notes);
            p.ToggleAchievement(3); // the plain overload flips back
            Assert.False(p.achievementUnlocked[3]);
        }
        finally { Destiny.isDemo = false; }
    }

    [Fact]
    public void SaveGameAndReloadRoundTripEveryKey()
    {
        var g = new Game(Levels.Town);
        var p = g.Player;
        var d = Game.Get<Destiny>("Destiny");
        // Every public int field of Player except inDungeon and hardcore gets a distinct value 1,
        // 2, 3 and so on, so a swapped or dropped key fails the comparison.
        var ints = typeof(Player).GetFields().Where(f => f.FieldType == typeof(int) && f.Name != "inDungeon" && f.Name != "hardcore").ToList();
        for (int i = 0; i < ints.Count; i++) ints[i].SetValue(p, i + 1);
        string rec = "Longsword,85,7,30,0,1,0:8,0";
        // The equipped string has 12 slots, with the record in the 8th.
        p.playerName = "Tess"; p.playerItems = rec + "|" + rec; p.playerEquipped = "|||||||" + rec + "||||";
        p.storage1 = rec; p.storage2 = "Mana Potion,84,8,100,0,1,7,0"; p.storage3 = rec + "|" + rec; p.questData = "Kill;10;20;1;Bandit;x;0;5;1;0";
        d.uid = 4242; d.sid = "sid-7";
        p.achievementUnlocked[1] = p.achievementUnlocked[39] = true;
        // These keys are written straight to PlayerPrefs; the reload must read back these stored
        // values.
        PlayerPrefs.SetString("playerConfig", "2,1,0");
        PlayerPrefs.SetInt("hardcore", 1);
        PlayerPrefs.SetInt("realtimeShadows", 1);
        p.playerConfig = "changed"; p.hardcore = 0; // not written by SaveGame: their stored values stay
        d.SaveGame();
        PlayerPrefs.FilePath = g.SaveFile; // read back from disk
        // load 4 builds a new Player and Destiny from the file.
        Do(g, "load 4");
        var q = g.Player;
        var d2 = Game.Get<Destiny>("Destiny");
        Assert.NotSame(p, q);
        foreach (var f in ints) Assert.True(Equals(f.GetValue(p), f.GetValue(q)), f.Name);
        Assert.Equal((p.playerName, p.playerItems, p.playerEquipped, p.questData), (q.playerName, q.playerItems, q.playerEquipped, q.questData));
        Assert.Equal((p.storage1, p.storage2, p.storage3), (q.storage1, q.storage2, q.storage3));
        Assert.Equal((4242, "sid-7", "2,1,0", 1), (d2.uid, d2.sid, q.playerConfig, q.hardcore));
        Assert.Equal(p.achievementUnlocked, q.achievementUnlocked);
        // The achievement list keeps all 40 entries through the round trip.
        Assert.Equal(40, q.achievementUnlocked.Count);
        // realtimeShadows 1 gives the directional light hard shadows after the reload.
        Assert.Equal(LightShadows.Hard, Game.Get<Light>("Directional Light").shadows);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CallumPriceFloorAndReturnCap()
    {
        var g = Talk("Callum");
        var p = g.Player;
        // price = 10000 / (1 + 5% barter), floor 500; return = 500 * (1 + 5% learning), cap 2000
        foreach (var (barter, learning, label) in new[] { (0, 0, "500 EXP for 10000 GOLD"), (10, 10, "750 EXP for 6667 GOLD"),
            (379, 59, "1975 EXP for 501 GOLD"), (380, 60, "2000 EXP for 500 GOLD"), (399, 61, "2000 EXP for 500 GOLD") })
        {
            // Barter 10 gives 10000 / 1.5 = 6666.7, shown as 6667, and learning 10 gives 500 × 1.5
            // = 750; barter 380 gives 10000 / 20 = 500, the floor, and learning 60 gives 500 × 4 =
            // 2000, the cap.
            p.barterSkill = barter; p.learningSkill = learning;
            Do(g, "frames 1");
            Assert.True(Shows(label), label);
        }
        Do(g, "click 2000 EXP for 500 GOLD");
        // 2000 XP costs all 500 gold and lifts the player to level 3.
        Assert.Equal((0, 2000, 3), (p.totalGold, p.playerXP, p.playerLevel));
        // With 0 gold the second purchase is refused.
        Do(g, "click 2000 EXP for 500 GOLD");
        Assert.Equal((0, 2000), (p.totalGold, p.playerXP));
        Assert.True(Count("store sfx 11") == 1 && Npcs.moneyActive);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShopsBuyAtBarterDiscountAndSellAtHalfPlusBarterCapped()
    {
        // buy: value / (1 + 5% barter), never above value; sell: value / 2 * (1 + 5% barter), never above value
        foreach (var npc in new[] { "Bart", "Archmage Ean", "Damian" })
        {
            // Barter 10 makes the factor 1 + 10 × 5% = 1.5.
            var g = Talk(npc, true, "send PlayerScript IncreaseBarterSkill 10 0");
            var h = Npcs;
            // Bart's stock is kristinItems and Archmage Ean's is chaseItems.
            string stock = npc == "Bart" ? h.kristinItems : npc == "Damian" ? h.damianItems : h.chaseItems;
            var f = stock.Split('|')[0].Split(',');
            Do(g, "click Yes Please!", "click icon" + f[1], "frames 1");
            // Convert.ToInt32 rounds to the nearest whole number rather than truncating.
            Assert.True(Shows("Value: " + Convert.ToInt32(int.Parse(f[3]) / 1.5f)), npc);
            // 100 / 2 × 1.5 = 75.
            Do(g, "click Sell", "click icon84", "frames 1");
            Assert.True(Shows("Value: 75"), npc); // Mana Potion 100
            Do(g, "click Buy", "click icon" + f[1], "click Sell", "frames 1"); // the shop click moved slotID: no sale of a stale pick
            Assert.DoesNotContain(GUI.Drawn, i => i.Kind == "Button" && i.Text == "Sell");
            if (npc == "Archmage Ean")
            {
                Do(g, "click Buy", "click 295 120", "click Sell", "click icon84", "click Buy", "frames 1"); // nor a purchase
                Assert.DoesNotContain(GUI.Drawn, i => i.Kind == "Button" && i.Text == "Buy");
                Do(g, "click Sell");
            }
            // Barter 30 makes the factor 2.5, so the potion would sell for 200 / 2 × 2.5 = 250,
            // capped at its value of 200.
            g.Player.barterSkill = 30;
            Do(g, "click icon113", "frames 1");
            Assert.True(Shows("Value: 200"), npc); // Health Potion 200: 250 capped
            Press(g, "Sell");
            // 700 is the starting 500 plus the 200 sale.
            Assert.Equal((700, 1), (g.Player.totalGold, g.Player.itemsSold));
            Assert.False(g.Player.CheckForItem("Health Potion"));
        }
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DamianShopRefusesFullBagOrShortGoldAndSellsStacksOneAtATime()
    {
        // The Arrows record's sixth field is its stack count, 3 here.
        var g = Talk("Damian", true, "send PlayerScript AddItem Arrows,1,8,20,1,3,16:2,0", "send PlayerScript IncreaseBarterSkill 10 0");
        var p = g.Player;
        string stock = Npcs.damianItems;
        var f = stock.Split('|')[0].Split(',');
        Do(g, "click Yes Please!", "click Sell", "click icon1");
        // Arrows valued at 20 sell for 20 / 2 × 1.5 = 15.
        Assert.True(Shows("Value: 15") && Shows("Bow: 2"));
        Press(g, "Sell");
        // Selling one arrow adds 15 gold but no itemsSold count, and the stack drops from 3 to 2.
        Assert.Equal((515, 0), (p.totalGold, p.itemsSold));
        Assert.Equal("Arrows,1,8,20,1,2,16:2,0", p.playerItems.Split('|')[3]);
        // One coin short of the barter price.
        p.totalGold = Convert.ToInt32(int.Parse(f[3]) / 1.5f) - 1;
        Do(g, "click Buy", "click icon" + f[1]);
        Press(g, "Buy");
        Assert.True(Count("store sfx 11") == 1 && Npcs.moneyActive);
        p.totalGold = 100000;
        while (p.playerItems.Split('|').Length < 16) p.AddItem("Rock,1,8,1,0,1,16:1,0");
        // With 16 bag records the purchase is refused with its own sound, and gold, stock and bag
        // stay as they were.
        Press(g, "Buy");
        Assert.Equal(1, Count("store sfx 10"));
        Assert.Equal((100000, stock, 16), (p.totalGold, Npcs.damianItems, p.playerItems.Split('|').Length));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StoreAndRetrieveOnlyUseUnlockedChestsOfSixteen()
    {
        var g = Talk("Storage Chest", false);
        var p = g.Player;
        string items = p.playerItems, sword = items.Split('|')[2];
        p.storage2 = sword;
        // While no chest is unlocked, none of these calls moves an item.
        p.Store(0, 0); p.Store(0, 1); p.Retrieve(0, 1); p.Store(0, 3);
        Assert.Equal((items, "", sword), (p.playerItems, p.storage1, p.storage2));
        Do(g, "click Bag", "click icon85");
        Press(g, "Store"); // chest 1 still locked
        Assert.Equal((items, ""), (p.playerItems, p.storage1));
        // Unlocking chest 2 through its PlayerPrefs flag lets Retrieve move the sword to the end
        // of the bag.
        PlayerPrefs.SetInt("storage2status", 1);
        p.Retrieve(0, 1);
        Assert.Equal(("", items + "|" + sword), (p.storage2, p.playerItems));
        p.storage2 = string.Join("|", Enumerable.Repeat(sword, 16));
        // A chest holding 16 records refuses another and plays player sfx 0.
        p.Store(0, 1);
        Assert.Equal(1, Count("player sfx 0"));
        Assert.Equal(16, p.storage2.Split('|').Length);
        while (p.playerItems.Split('|').Length < 16) p.AddItem("Rock,1,8,1,0,1,16:1,0");
        p.Retrieve(0, 1); // a full bag takes nothing out
        Assert.Equal((16, 16, 2), (p.playerItems.Split('|').Length, p.storage2.Split('|').Length, Count("player sfx 0")));
        Do(g, "click Stash", "click Chest 2", "frames 1");
        Assert.True(Shows("unlock it for " + 100000.ToString("n0") + " Gold?"));
        Do(g, "click Buy Chest", "click Chest 3", "frames 1");
        Assert.True(Shows("Buy Chest: " + 250000.ToString("n0") + " Gold") && !Npcs.moneyActive && p.totalGold == 500);
        try
        {
            // In the demo, the stash offers only the full version.
            Destiny.isDemo = true;
            Do(g, "frames 1");
            Assert.True(Shows("you must purchase the full version") && Shows("Buy Full Version"));
        }
        finally { Destiny.isDemo = false; }
        Assert.Empty(Engine.Errors);
    }
}
