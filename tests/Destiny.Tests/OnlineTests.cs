/*
 * Drives town NPC dialogs against a local game server that each test instance starts. It covers
 * sign-up and login at the leaderboard, the auction flow (post, buy, bank cash-out, take-back) and
 * the login form's error messages. Each test builds its town game with Town, which points
 * APIMessage.api at the server only after the Game exists. Dispose puts the earlier api value back
 * and stops the server, so a test that repoints api itself still leaves the static as it found it.
 * The form helpers type into field indexes 0, 1 and 2, then run two frames before the test reads
 * what is drawn.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests : IDisposable
{
    /// <summary>
    /// Captured when the instance is built, before any Town call changes it, so Dispose can restore
    /// it.
    /// </summary>
    readonly string api = APIMessage.api;
    /// <summary>
    /// One server per test instance; tests read and edit its State directly to set up data and
    /// check results.
    /// </summary>
    readonly GameServer server = GameServer.Start("0");

    public void Dispose() { APIMessage.api = api; server.Dispose(); }

    Game Town()
    {
        var g = new Game(Levels.Town);
        // Set only after the Game is built, so the requests the test then triggers go to this
        // instance's server.
        APIMessage.api = server.Url;
        return g;
    }

    /// <summary>
    /// Exact text match against the items GUI recorded as drawn, not a substring search.
    /// </summary>
    static bool Drawn(string text) => GUI.Drawn.Any(i => i.Text == text);
    static Destiny Destiny => Game.Get<Destiny>("Destiny");
    /// <summary>
    /// Builds a move command that puts the player 3 units on the +z side of the named NPC, whose
    /// position comes from its index in TownNpcs.
    /// </summary>
    static string Open(string npc) { var v = Levels.NpcPos(Array.IndexOf(Levels.TownNpcs, npc)); return $"move Player {v.x} 0 {v.z + 3}"; }
    // The bag and purse in a save file, read back as the next start reads them.
    static (string items, int gold) Saved(string file)
    {
        PlayerPrefs.FilePath = file;
        return (PlayerPrefs.GetString("playerItems"), PlayerPrefs.GetInt("totalGold"));
    }
    const string Created = "Your account has been successfully created, you may login now!";

    /// <summary>
    /// check defaults to mail so both email fields match, and passing another value reproduces the
    /// mismatch case; the password is always pw- plus the email, which LogIn assumes when pw is
    /// null.
    /// </summary>
    static void SignUp(Game g, string mail, string check = null) =>
        g.Run("click Create Account", "type 0 " + mail, "type 1 " + (check ?? mail), "type 2 pw-" + mail, "click Submit", "frames 2");

    /// <summary>
    /// Starts with Back to Login, so it also works from the form SignUp just left.
    /// </summary>
    static void LogIn(Game g, string mail, string pw = null) =>
        g.Run("click Back to Login", "type 0 " + mail, "type 1 " + (pw ?? "pw-" + mail), "click Login", "frames 2");

    [Fact]
    public void AccountCreatedAndLoggedInAtJuliannaShowsTheServersLeaderboard()
    {
        // The assertions below read this row as kills 12, experience 9000, level 7, furthest
        // dungeon level 9 and items sold 4.
        server.State.Leaderboard.Add("Zed,12,3,4000,9000,7,2,9,5,300,4");
        var g = Town();
        g.Run(Open("Julianna"), "tap Julianna", "click Leaderboard", "frames 1");
        Assert.True(Drawn("Welcome to the Daggervale Leaderboards!"));
        SignUp(g, "a@x");
        Assert.True(Drawn(Created));
        LogIn(g, "a@x");
        var acc = server.State.Accounts.Single();
        // A successful login copies the server account's uid and sid into the Destiny object and
        // closes the welcome text.
        Assert.Equal((acc.Uid, acc.Sid), (Destiny.uid, Destiny.sid));
        Assert.False(Drawn("Welcome to the Daggervale Leaderboards!"));

        // load 4 reloads the town; the session id must survive it, and clicking a name opens that
        // player's details.
        g.Run("load 4", "frames 2", Open("Julianna"), "tap Julianna", "click Leaderboard", "frames 1", "click Zed", "frames 1");
        Assert.Equal(acc.Sid, Destiny.sid);
        Assert.True(Drawn("Level 7 | Experience: " + 9000.ToString("n0")));
        Assert.True(Drawn("Kills: 12") && Drawn("Items Sold: 4") && Drawn("Furthest Dungeon Level: 9"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AuctionPostBrowseBuyCashOutAndTakeBack()
    {
        var g = Town();
        g.Run(Open("Kristin"), "tap Kristin", "frames 1");
        SignUp(g, "seller@x");
        LogIn(g, "seller@x");
        // Posting removes the item from the bag and from the save at once, as the next assertions
        // check.
        g.Run("frames 2", "click Sell", "click Longsword", "type 0 250", "click Post", "frames 2");
        Assert.True(Drawn("Longsword is now for sale."));
        g.Run("click Mana Potion", "type 0 90", "click Post", "frames 2", "click My Posts", "frames 2");
        Assert.True(Drawn("Longsword - 250 Gold") && Drawn("Mana Potion - 90 Gold"));
        Assert.DoesNotContain("Longsword", g.Player.playerItems);
        Assert.DoesNotContain("Mana Potion", g.Player.playerItems);
        string saved = Saved(g.SaveFile).items;
        Assert.False(saved.Contains("Longsword") || saved.Contains("Mana Potion"));
        Assert.Empty(Engine.Errors);
        string sellerSave = g.SaveFile;

        var b = Town();
        b.Run(Open("Kristin"), "tap Kristin", "frames 1");
        SignUp(b, "buyer@x");
        LogIn(b, "buyer@x");
        b.Run("frames 2");
        Assert.True(Drawn("Mana Potion - 90 Gold"));
        // Items are counted as '|'-separated records in the bag string.
        int gold = b.Player.totalGold, items = b.Player.playerItems.Split('|').Length;
        b.Run("click Longsword - 250 Gold", "click Buy", "frames 2");
        Assert.True(Drawn("You bought Longsword for 250 Gold."));
        Assert.Equal((gold - 250, items + 1), (b.Player.totalGold, b.Player.playerItems.Split('|').Length));
        // The purchase is saved immediately: the file holds the new bag and the gold minus the 250
        // price.
        Assert.Equal((b.Player.playerItems, gold - 250), Saved(b.SaveFile));
        Assert.False(Drawn("Longsword - 250 Gold"));
        Assert.Empty(Engine.Errors);

        // Pointing PlayerPrefs at the seller's save before load 4 makes this game reload as the
        // seller.
        PlayerPrefs.FilePath = sellerSave;
        b.Run("load 4", "frames 2");
        // 250 from the Longsword sale plus the 50 added here gives the 300 the bank window must
        // show.
        server.State.Accounts.Single(a => a.Email == "seller@x").Balance += 50; // sold meanwhile: opening the window fetches it
        b.Run(Open("Kristin"), "tap Kristin", "frames 2", "click Bank");
        Assert.True(Drawn("Gold from your sold posts waits in the bank until you cash it out.\n\nBalance: 300 Gold"));
        gold = b.Player.totalGold;
        b.Run("click Cash Out", "frames 2");
        // Cash Out adds the whole balance to gold and to the save, and the server balance drops to
        // zero.
        Assert.Equal(gold + 300, b.Player.totalGold);
        Assert.Equal(gold + 300, Saved(sellerSave).gold);
        Assert.Equal(0, server.State.Accounts.Single(a => a.Email == "seller@x").Balance);

        b.Run("click My Posts", "frames 2");
        Assert.True(Drawn("Longsword - 250 Gold (Sold)"));
        b.Run("click Mana Potion - 90 Gold", "click Take Back", "frames 2");
        Assert.True(Drawn("Mana Potion is back in your bag."));
        Assert.Contains("Mana Potion", Saved(sellerSave).items);
        Assert.DoesNotContain(server.State.Posts, p => p.Item.StartsWith("Mana Potion"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LoginFormReportsMismatchExistingAccountWrongPasswordAndUnknownCodes()
    {
        var g = Town();
        g.Run(Open("Julianna"), "tap Julianna", "click Leaderboard", "frames 1");
        // With mismatched emails no request creates an account.
        SignUp(g, "a@x", "b@x");
        Assert.True(Drawn("Your emails do not match, please re-enter them and try again."));
        Assert.Empty(server.State.Accounts);
        // Only field 1 is retyped; the other fields keep their text.
        g.Run("type 1 a@x", "click Submit", "frames 2");
        Assert.True(Drawn(Created));
        // Submitting the same form again hits the duplicate-email check, so the account count
        // stays one.
        g.Run("click Submit", "frames 2");
        Assert.True(Drawn("An account with the email already exists. Please try and use another email"));
        Assert.Single(server.State.Accounts);

        LogIn(g, "a@x", "wrong");
        Assert.True(Drawn("Failed to authorize the details provided, please try again! If problem persists, please contact mobile@wellatec.com"));
        Assert.Equal("", Destiny.sid);
        var net = Application.internetReachability;
        try
        {
            // The finally restores the real reachability even if an assertion throws.
            Application.internetReachability = NetworkReachability.NotReachable;
            g.Run("click Login", "frames 2");
            Assert.True(Drawn("An unknown error has occured, please contact mobile@wellatec.com stating error code: NoInternet"));
        }
        finally { Application.internetReachability = net; }
        APIMessage.api = "http://127.0.0.1:1/"; // no server answers: the form says so
        g.Run("click Login", "frames 2");
        Assert.True(Drawn("An unknown error has occured, please contact mobile@wellatec.com stating error code: RequestFailed"));
        Assert.Equal("", Destiny.sid);
        Assert.Empty(Engine.Errors);
    }
}
