/*
 * Covers items, drops, inventory, chests and quests, driven through Game.Run script commands and
 * direct Player, QuestGenerator and item generator calls. Items are comma-separated records of
 * eight fields: name, icon, type, value, a fixed 0, count, a ";"-joined "id:value" stat list and
 * quality. Quests are ";"-joined records of eight fields: text, gold, XP, type (0 retrieve, 1
 * defeat), level, item, monster and title. Accepting a quest appends a giver flag and a done flag,
 * and the log joins quests with "|". The tests read GUI.Drawn, Engine.Objects, Engine.Sounds and
 * PlayerPrefs, which the game fills as it runs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ItemTests
{
    /// <summary>
    /// Destroyed objects show up as null entries and are skipped; names must match exactly.
    /// </summary>
    static GameObject[] Named(string name) => Engine.Objects.Where(o => o != null && o.name == name).ToArray();
    static DroppedItem[] Drops() => Engine.Objects.Where(o => o != null).Select(o => o.GetComponent<DroppedItem>()).Where(d => d != null).ToArray();
    static bool Shown(string text) => GUI.Drawn.Any(i => i.Text == text);

    [Fact]
    public void BillyQuestIsAcceptedKilledInDungeonAndPaidOnHandIn()
    {
        var g = new Game(Levels.Town);
        string[] f = null;
        // Reloads the town up to 100 times until the offered quest is a retrieve quest for dungeon
        // level 1, so its monster spawns on the first dungeon floor.
        for (int i = 0; i < 100 && f == null; i++)
        {
            var c = Game.Get<NPCHandler>("NPCHandler").crystalQuest.Split(';');
            if (c[3] == "0" && c[4] == "1") f = c; else g.Run("load 4");
        }
        // The giver stands at (20, 0, 8). After accepting, the same dialogue shows the "come back"
        // line because the quest is now open.
        g.Run("move Player 20 0 8", "press Interact", "click Accept", "frames 1");
        Assert.True(Shown("Come back when you're finished with the task I already gave you."));
        // Accepting from this giver appends giver flag 0 and done flag 0.
        Assert.Equal(string.Join(";", f) + ";0;0", g.Player.questData);
        g.Run("click close", "move Player 30 0 -8", "press Interact", "click Enter the Dungeon", "wait 2");
        Assert.Equal(Levels.Dungeon, Application.loadedLevel);
        // The quest monster, named by field 6, carries a QuestHandler.
        Assert.NotNull(GameObject.Find(f[6]).GetComponent<QuestHandler>());
        // The Bandit is moved out of the way so only the quest monster fights, and inventory item
        // 2 is used before the fight.
        g.Run("move Bandit 40 0 -40", "send PlayerScript Use 2", "move Player -45 0 13");
        for (int i = 0; i < 40 && GameObject.Find(f[6]) != null; i++) g.Run("press Attack", "wait 0.8");
        Assert.Null(GameObject.Find(f[6]));
        // Killing the quest monster sets the done flag at the end of the record to 1.
        Assert.EndsWith(";1", g.Player.questData);
        Assert.True(Shown("Quest Completed!"));
        // Pickup is tried up to three times until the quest item, named by field 5, is held.
        for (int i = 0; i < 3 && !g.Player.CheckForItem(f[5]); i++) g.Run("press Pickup");
        Assert.True(g.Player.CheckForItem(f[5]));
        g.Run("move Player 10 0 -8", "tap Ascend Dungeon", "click Yes", "wait 2", "move Player 20 0 8", "press Interact");
        Assert.Equal(Levels.Town, Application.loadedLevel);
        Assert.Contains(GUI.Drawn, i => i.Text.EndsWith("Gold: " + f[1] + "\nExperience: " + f[2]));
        int gold = g.Player.totalGold, xp = g.Player.playerXP;
        g.Run("click Complete Quest");
        // Handing in pays the quest's gold and XP, clears the log, counts the quest and takes the
        // item. The count is also saved to PlayerPrefs.
        Assert.Equal((gold + int.Parse(f[1]), xp + int.Parse(f[2]), "", 1), (g.Player.totalGold, g.Player.playerXP, g.Player.questData, g.Player.questsFinished));
        Assert.False(g.Player.CheckForItem(f[5]));
        Assert.Equal(1, PlayerPrefs.GetInt("questsFinished"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DropsArePickedUpByLabelWalkingAndPickupButton()
    {
        var g = new Game(Levels.Dungeon);
        int gold = g.Player.totalGold;
        // A gold drop can be collected by clicking its "40 Gold" label.
        g.Run("send DropHandler DropGold 40 0,0,3", "frames 1", "click 40 Gold");
        Assert.Equal(gold + 40, g.Player.totalGold);
        // Walking onto the drop at (3, 0, 0) also collects it, taking the total to 40 + 25 = 65.
        g.Run("send DropHandler DropGold 25 3,0,0", "move Player 3 0 0", "frames 1");
        Assert.Equal(gold + 65, g.Player.totalGold);
        Assert.Empty(Named("Gold(Clone)"));
        g.Run("move Player 0 0 0", "send DropHandler DropItem 0,0,-3", "frames 1");
        var d = Drops().Single();
        // A random item drop shows its label, and clicking it appends the item's record to the end
        // of the inventory.
        Assert.True(Shown(d.itemLabel));
        g.Run("click " + d.itemLabel, "frames 1");
        Assert.EndsWith("|" + d.itemString, g.Player.playerItems);
        Assert.Empty(Drops());
        // The Pickup button picks up the nearby ring and plays the inventory sound.
        g.Run("send DropHandler DropItem \"Iron Ring,114,5,10,0,1,2:3,1\" 0,0,2", "frames 1", "press Pickup");
        Assert.EndsWith(d.itemString + "|Iron Ring,114,5,10,0,1,2:3,1", g.Player.playerItems);
        Assert.Contains("inv sfx 0", Engine.Sounds);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InventoryPotionEquipSwapUnequipRefreshHero()
    {
        var g = new Game(Levels.Town);
        // Piece 7 of the built hero model is the visible weapon, hidden while the weapon slot is
        // empty.
        var weapon = Game.Get<BuildHero>("Player").pieces[7];
        Assert.False(weapon.activeSelf);
        // Drinking the first item heals to 100 and removes it, leaving the mana potion and the
        // Longsword.
        g.Run("send PlayerScript DeductHealth 60", "send PlayerScript Use 0");
        Assert.Equal(100, g.Player.playerCurrentHP);
        Assert.Equal("Mana Potion,84,8,100,0,1,7,0|Longsword,85,7,30,0,1,0:8,0", g.Player.playerItems);
        // Using the Longsword moves it into equipment slot 7 and shows the weapon piece.
        g.Run("send PlayerScript Use 1");
        Assert.True(weapon.activeSelf);
        Assert.Equal("Longsword,85,7,30,0,1,0:8,0", g.Player.playerEquipped.Split('|')[7]);
        // The axe is appended at index 1, and using it swaps it with the equipped Longsword, which
        // returns to index 1. The axe's 2:3 bonus takes strength from 5 to 8.
        g.Run("send PlayerScript AddItem Battle Axe,0,7,40,0,1,0:9;2:3,0", "send PlayerScript Use 1");
        Assert.Equal("Mana Potion,84,8,100,0,1,7,0|Longsword,85,7,30,0,1,0:8,0", g.Player.playerItems);
        Assert.Equal(8, g.Player.strengthStat);
        // CheckForItem reports the equipped axe as held even though it is not in the inventory
        // string.
        Assert.Equal("True\n", g.Run("send PlayerScript CheckForItem Battle Axe"));
        g.Run("send PlayerScript Unequip 7");
        Assert.False(weapon.activeSelf);
        // Unequipping removes the axe's 3 strength again and leaves all twelve slots empty.
        Assert.Equal((5, "|||||||||||"), (g.Player.strengthStat, g.Player.playerEquipped));
        Assert.EndsWith("|Battle Axe,0,7,40,0,1,0:9;2:3,0", g.Player.playerItems);
        // After RemoveItem takes the axe out of index 2, nothing named Battle Axe is found.
        g.Run("send PlayerScript RemoveItem 2");
        Assert.Equal("False\n", g.Run("send PlayerScript CheckForItem Battle Axe"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ChestDropsGoldOrItemOrSpringsATrapOnlyOnce()
    {
        var g = new Game(Levels.Dungeon);
        var seen = new System.Collections.Generic.HashSet<string>();
        // Up to 200 fresh chests, until all four outcomes have been seen.
        for (int i = 0; i < 200 && seen.Count < 4; i++)
        {
            // Reloading level 5 gives a new, closed chest; dungeon level 3 sets the trap size.
            g.Run("load 5");
            g.Player.CurrentDungeonLevel = 3;
            // Alternates between opening by the Interact key and by tapping the chest.
            g.Run("move Player -10 0 -8", i % 2 == 0 ? "press Interact" : "tap Chest", "frames 1");
            var chest = Game.Get<LootableObject>("Chest");
            Assert.True(chest.isOpen && chest.GetComponent<Animation>().playing == "Open");
            int hurt = 100 - g.Player.playerCurrentHP;
            var d = Drops();
            // A chest yields at most one thing: a single drop or a trap hit, never both.
            Assert.True(d.Length + (hurt > 0 ? 1 : 0) <= 1);
            // No drop and no damage is counted as the "none" outcome.
            string kind = d.Length == 0 ? (hurt > 0 ? "trap" : "none") : d[0].isGold ? "gold" : "item";
            seen.Add(kind);
            if (kind == "gold") Assert.InRange(d[0].goldAmt, 3, 30);
            // An item drop is a full eight-field record.
            if (kind == "item") Assert.Equal(8, d[0].itemString.Split(',').Length);
            // a trap hits 5..9 times the dungeon level
            if (kind == "trap") Assert.True(hurt % 3 == 0 && hurt >= 15 && hurt <= 27 && g.Player.trapsUsed == 1 && Named("Trap(Clone)").Length == 1, "trap " + hurt);
            // A second Interact on an open chest changes neither health nor the drops.
            g.Run("press Interact", "frames 1");
            Assert.Equal((100 - hurt, d.Length), (g.Player.playerCurrentHP, Drops().Length));
        }
        Assert.Equal(4, seen.Count);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void QuestRecordLayoutAndAcceptAppendsGiverAndFlag()
    {
        var g = new Game(Levels.Town);
        var qg = Game.Get<QuestGenerator>("QuestGen");
        foreach (int cur in new[] { 0, 4 })
            for (int i = 0; i < 200; i++)
            {
                g.Player.CurrentDungeonLevel = cur;
                var f = qg.Generate().Split(';');
                // Every generated record has exactly the eight fields before any flags are
                // appended.
                Assert.Equal(8, f.Length);
                int lvl = int.Parse(f[4]);
                // The quest level is between the current dungeon level (at least 1) and two above
                // it, so with level 0 it is 1 to 2 and with level 4 it is 4 to 6.
                Assert.InRange(lvl, Math.Max(1, cur), cur + 2);
                // Gold is 100 to 1000 and XP 50 to 500 per quest level.
                Assert.InRange(int.Parse(f[1]), 100 * lvl, 1000 * lvl);
                Assert.InRange(int.Parse(f[2]), 50 * lvl, 500 * lvl);
                Assert.Matches("^(Ring|Necklace) of [A-Z][a-z]+$", f[5]);
                Assert.Matches("^[A-Z][a-z]+ the [A-Z]", f[6]);
                Assert.Contains(f[6], f[0]);
                Assert.Contains(" level " + lvl + " of the dungeon", f[0]);
                // The title is "Retrieve <item>" for type 0 and "Defeat <monster>" otherwise; only
                // retrieve quests have to name the item in their text.
                Assert.Equal(f[3] == "0" ? "Retrieve " + f[5] : "Defeat " + f[6], f[7]);
                Assert.True(f[3] == "1" || f[0].Contains(f[5]));
            }
        var nh = Game.Get<NPCHandler>("NPCHandler");
        // Accepts one quest from each giver, at (20, 0, 8) and (30, 0, 8).
        g.Run("move Player 20 0 8", "press Interact", "click Accept", "click close", "move Player 30 0 8", "press Interact", "click Accept", "click close");
        // Giver flags tell the two apart: 0 for the first giver's quest and 1 for the second's.
        Assert.Equal(nh.crystalQuest + ";0;0|" + nh.davidQuest + ";1;0", g.Player.questData);
        // Three open quests fill the log.
        g.Player.questData = "a;1;1;1;1;x;y;z;2;0|a;1;1;1;1;x;y;z;2;0|a;1;1;1;1;x;y;z;2;0";
        g.Run("move Player 20 0 8", "press Interact", "frames 1");
        Assert.True(Shown("Quest Log is Full.") && !Shown("Accept"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void QuestMonstersSpawnForOpenQuestsOfTheLevelAndMarkDoneOnDeath()
    {
        var g = new Game(Levels.Town);
        // Builds a quest record with giver flag 0, with the done flag chosen by the caller.
        string R(int type, int lvl, string item, string mob, int done) => $"t;300;100;{type};{lvl};{item};{mob};i;0;{done}";
        // Three open level-1 quests, one on level 2 and one already finished.
        string[] q = { R(0, 1, "Ring of Light", "Toki the Grim", 0), R(0, 1, "Necklace of Vision", "Raim the Fey", 0),
            R(1, 1, "Ring of Purity", "Koras the Shady", 0), R(0, 2, "Ring of Light", "Tian the Grim", 0), R(0, 1, "Ring of Light", "Lael the Grim", 1) };
        g.Player.questData = string.Join("|", q);
        // Saving first lets the dungeon load read the quest log. Level 5 is checked as the level-1
        // floor, where the level-2 and finished quests spawn no monster.
        g.Run("send Destiny SaveGame", "load 5", "frames 1");
        Assert.Empty(Named("Tian the Grim").Concat(Named("Lael the Grim")));
        string[] mobs = { "Toki the Grim", "Raim the Fey", "Koras the Shady" };
        for (int i = 0; i < 3; i++)
        {
            var h = Game.Get<NPCHandler>(mobs[i]);
            // Each quest monster's questID is its index in the quest log; it is a boss and tagged
            // as an enemy.
            Assert.Equal((i, true, "ENEMY"), (h.GetComponent<QuestHandler>().questID, h.isBoss, h.tag));
            Assert.Contains(h.MaxHealth, new[] { 60, 80 });
            // Zero health is enough for the next frames to remove the monster.
            h.Health = 0;
        }
        g.Run("frames 2");
        Assert.Empty(mobs.SelectMany(Named));
        // Only the three killed quests have their last character, the done flag, turned from 0 to
        // 1.
        Assert.Equal(string.Join("|", q.Take(3).Select(r => r[..^1] + "1").Concat(q.Skip(3))), g.Player.questData);
        // Type 9 marks quest items: each retrieve quest drops its item, and the defeat quest drops
        // none.
        var quest = Drops().Where(d => !d.isGold && d.itemString.Split(',')[2] == "9").Select(d => d.itemString).OrderBy(s => s);
        Assert.Equal(new[] { "Necklace of Vision,115,9,0,0,1,100:20,1", "Ring of Light,114,9,0,0,1,100:20,1" }, quest);
        g.Player.questData = q[0]; // leaving the level with the monster alive completes nothing
        // Saving with the monster alive and then leaving the level leaves the record open and no
        // drops behind.
        g.Run("send Destiny SaveGame", "load 5", "frames 1", "load 4", "frames 1");
        Assert.Equal(q[0], g.Player.questData);
        Assert.Empty(Drops());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HandInNeedsTheItemThenPaysRemovesAndCounts()
    {
        var g = new Game(Levels.Town);
        // The second giver's defeat quest is still open; the first giver's retrieve quest is done
        // but needs its Ring of Light.
        string david = "t;50;60;1;1;Ring of Vision;Raim the Fey;i;1;0", billy = "t;300;100;0;1;Ring of Light;Toki the Grim;i;0;1";
        g.Player.questData = david + "|" + billy;
        g.Run("move Player 20 0 8", "press Interact", "frames 1");
        Assert.True(Shown("Come back when you're finished with the task I already gave you."));
        // Two quest rings and a type-5 Gold Ring are added, so removal by name can be checked.
        g.Run("click Okay", "send PlayerScript AddItem Ring of Light,114,9,0,0,1,100:20,1", "send PlayerScript AddItem Ring of Light,114,9,0,0,1,100:20,1",
            "send PlayerScript AddItem Gold Ring,114,5,9,0,1,1:5,0");
        g.Run("press Interact", "frames 1");
        Assert.Contains(GUI.Drawn, i => i.Text.EndsWith("Rewards:\nGold: 300\nExperience: 100"));
        g.Run("click Complete Quest");
        // Starting gold is 500. Only the handed-in quest leaves the log, and the second giver's
        // record stays.
        Assert.Equal((500 + 300, 100, david, 1), (g.Player.totalGold, g.Player.playerXP, g.Player.questData, g.Player.questsFinished));
        // Three starting items plus three added, minus one ring, leave five.
        Assert.Equal(5, g.Player.playerItems.Split('|').Length); // one of the two rings is taken, the Gold Ring stays
        Assert.EndsWith("|Ring of Light,114,9,0,0,1,100:20,1|Gold Ring,114,5,9,0,1,1:5,0", g.Player.playerItems);
        // Hand-in writes the new quest log and gold to PlayerPrefs.
        Assert.Equal((david, 500 + 300), (PlayerPrefs.GetString("questData"), PlayerPrefs.GetInt("totalGold")));
        string items = g.Player.playerItems, vision = "Ring of Vision,114,9,0,0,1,100:20,1";
        g.Player.questData = "t;50;60;0;1;Ring of Vision;Raim the Fey;i;1;1"; // David's retrieve quest: one of two copies goes
        g.Run("click close", "send PlayerScript AddItem " + vision, "send PlayerScript AddItem " + vision, "move Player 30 0 8", "press Interact", "click Complete Quest");
        // Only one of the two Ring of Vision copies is taken.
        Assert.Equal(("", items + "|" + vision), (g.Player.questData, g.Player.playerItems));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void KillQuestHandInAfterAnItemQuestNeedsNoItem()
    {
        var g = new Game(Levels.Town);
        // An open retrieve quest comes first and a finished defeat quest second.
        g.Player.questData = "t;300;100;0;1;Ring of Light;Toki the Grim;i;0;0|t;50;60;1;1;Ring of Vision;Raim the Fey;i;1;1";
        g.Run("move Player 20 0 8", "press Interact", "click Okay", "move Player 30 0 8", "press Interact", "frames 1");
        // The defeat quest hands in without any item, even though a retrieve quest stands before
        // it in the log.
        Assert.Contains(GUI.Drawn, i => i.Text.EndsWith("Rewards:\nGold: 50\nExperience: 60"));
    }

    [Fact]
    public void AddItemSkipsBadRecordsAndHoldsSixteen()
    {
        var g = new Game(Levels.Dungeon);
        var p = g.Player;
        string R(int i) => $"Stone {i},1,9,1,0,1,100:1,0";
        p.playerItems = "";
        // A record with too few fields, and one with a ninth field, are both skipped, leaving the
        // inventory empty.
        p.AddItem("Broken,1,7");
        p.AddItem(R(0) + ",9");
        Assert.Equal("", p.playerItems);
        for (int i = 0; i < 17; i++) p.AddItem(R(i));
        // Seventeen adds keep only the first sixteen records; the seventeenth is dropped.
        Assert.Equal(Enumerable.Range(0, 16).Select(R), p.playerItems.Split('|'));
        // The test expects the "player sfx 0" sound during these adds.
        Assert.Contains("player sfx 0", Engine.Sounds);
        p.playerEquipped = "|||||Gold Ring,114,5,9,0,1,2:3,0||||||";
        p.strengthStat = 8;
        // With all sixteen places taken, unequipping does nothing: the ring stays on and strength
        // stays at 8.
        p.Unequip(5);
        Assert.Equal((8, 16), (p.strengthStat, p.playerItems.Split('|').Length));
        Assert.StartsWith("|||||Gold Ring", p.playerEquipped);
        // Pickup fails on a full inventory and the drop stays on the ground.
        g.Run("send DropHandler DropItem \"Jewel,1,9,1,0,1,100:1,0\" 0,0,2", "frames 1", "press Pickup", "frames 1");
        Assert.Single(Drops());
        Assert.DoesNotContain("Jewel", p.playerItems);
        p.RemoveItem(0);
        // Once index 0 is freed, the same pickup succeeds and the jewel goes to the end.
        g.Run("press Pickup", "frames 1");
        Assert.Empty(Drops());
        Assert.EndsWith(R(15) + "|Jewel,1,9,1,0,1,100:1,0", p.playerItems);
        // Sixteen items fill indices 0 to 15, so index 16 is out of range.
        Assert.Throws<ArgumentOutOfRangeException>(() => p.RemoveItem(16));
    }

    [Fact]
    public void UseSwapAndUnequipMoveEveryStatAndSkillIdButNoPoints()
    {
        var g = new Game(Levels.Town);
        var p = g.Player;
        // A carries one bonus for each id 2 to 5 and 14 to 20, with values 1 to 11, plus ids 0, 1
        // and 6, which move none of the values that S reads. B gives 20 to id 2 and 4 to id 17.
        const string A = "Charm,115,6,1,0,1,2:1;3:2;4:3;5:4;14:5;15:6;16:7;17:8;18:9;19:10;20:11;0:50;1:60;6:70,1", B = "Amulet,115,6,1,0,1,2:20;17:4,0",
            M = "Mana Potion,84,8,100,0,2,7,0", H = "Health Potion,113,8,200,0,1,6,0";
        // Stats, then skills, then unspent stat and skill points and current HP, in the order
        // matched by the bonus ids.
        int[] S() => new[] { p.strengthStat, p.magicStat, p.dexterityStat, p.vitalityStat, p.barterSkill, p.learningSkill, p.bowSkill, p.luckSkill,
            p.critStrikeSkill, p.attackMagicSkill, p.defenseMagicSkill, p.swordSkill, p.axeSkill, p.hammerSkill, p.playerStatPoint, p.playerSkillPoint, p.playerCurrentHP };
        p.playerItems = string.Join("|", M, A, B, H);
        (p.playerMaxHP, p.playerCurrentHP, p.playerMaxMP, p.playerCurrentMP) = (1000, 50, 1000, 10);
        var before = S();
        p.Use(1);
        // Equipping A raises each of the first eleven values by its position plus one (strength +1
        // up to defence magic +11), and leaves the points and HP alone.
        Assert.Equal(before.Select((v, i) => i < 11 ? v + i + 1 : v), S());
        Assert.Equal(A, p.playerEquipped.Split('|')[6]);
        // Index 1 now holds B, so using it swaps B in and puts A back at index 1.
        p.Use(1);
        Assert.Equal(string.Join("|", M, A, H), p.playerItems);
        // Only B's strength +20 and luck +4 remain applied.
        Assert.Equal(before.Select((v, i) => v + (i == 0 ? 20 : i == 7 ? 4 : 0)), S());
        p.Unequip(6);
        // Unequipping takes every bonus back off, and B goes to the end of the inventory.
        Assert.Equal(before, S());
        Assert.Equal(("|||||||||||", string.Join("|", M, A, H, B)), (p.playerEquipped, p.playerItems));
        p.Use(0);
        // One of the two mana potions is drunk: mana goes from 10 to 260 and the count falls to 1,
        // keeping the record.
        Assert.Equal((260, string.Join("|", M.Replace(",2,7", ",1,7"), A, H, B)), (p.playerCurrentMP, p.playerItems));
        p.playerCurrentMP = 900;
        p.Use(0);
        p.Use(1);
        // Mana stops at its 1000 maximum and the last potion's record is removed. Index 1 is then
        // the health potion, which heals 50 to 550 and is also removed.
        Assert.Equal((1000, 550, string.Join("|", A, B)), (p.playerCurrentMP, p.playerCurrentHP, p.playerItems));
    }

    [Fact]
    public void DropGoldAddsFiveALuckPointAndHardcoreTimesOneAndAHalf()
    {
        var g = new Game(Levels.Dungeon);
        int gold = g.Player.totalGold;
        g.Player.luckSkill = 3;
        g.Run("send DropHandler DropGold 100 0,0,3", "frames 1");
        // Luck 3 adds 15 to the 100.
        Assert.True(Shown("115 Gold"));
        g.Player.hardcore = 1;
        g.Run("send DropHandler DropGold 100 3,0,0", "frames 1");
        // In hardcore the 115 is multiplied by 1.5 and truncated: 172.5 becomes 172.
        Assert.True(Shown("172 Gold"));
        g.Run("move Player 3 0 0", "frames 1");
        Assert.Equal(gold + 172, g.Player.totalGold);
        g.Player.luckSkill = 0;
        g.Run("send DropHandler DropGold 7 3,0,3", "frames 1");
        // With no luck, 7 times 1.5 is 10.5, shown truncated as 10.
        Assert.True(Shown("10 Gold"));
    }

    [Fact]
    public void DropLabelStyleFollowsQualityAndSelectionAndTownShowsFarther()
    {
        var g = new Game(Levels.Town);
        // Four spots 8 units from the player at the town origin.
        string[] at = { "-8,0,0", "0,0,8", "8,0,0", "0,0,-8" };
        // Each drop's last field is its quality, from 0 to 3.
        for (int q = 0; q < 4; q++) g.Run($"send DropHandler DropItem \"Q{q},1,5,1,0,1,2:1,{q}\" {at[q]}");
        g.Run("frames 1");
        Assert.Equal(new[] { "custom28", "custom31", "custom36", "custom37" }, Enumerable.Range(0, 4).Select(q => GUI.Drawn.Single(i => i.Text == "Q" + q).Style));
        // Drops in the town are scaled up by 2.
        Assert.All(Drops(), d => Assert.Equal(2f, d.transform.localScale.x));
        // Only the quality-3 drop gets a beam, parented to it.
        Assert.Equal(Drops().Single(d => d.itemLabel == "Q3").transform, Named("LegendBeam(Clone)").Single().transform.parent);
        // At (6, 0, 0) Q2 is 2 units away and drawn in the selected style, while Q0 is now 14 away
        // and not drawn.
        g.Run("move Player 6 0 0", "frames 1");
        Assert.Equal("custom45", GUI.Drawn.Single(i => i.Text == "Q2").Style);
        Assert.False(Shown("Q0"));
        // In the dungeon a drop 7 units away keeps scale 1 and its label is hidden.
        g.Run("load 5", "send DropHandler DropItem \"Far,1,5,1,0,1,2:1,1\" 0,0,7", "frames 1");
        Assert.Equal(1f, Drops().Single().transform.localScale.x);
        Assert.False(Shown("Far"));
        g.Run("key Escape");
        // After Escape the same label is drawn.
        Assert.True(Shown("Far"));
    }

    /// <summary>
    /// A fixed record that the generator can return in place of a random one.
    /// </summary>
    const string Legend = "Programmer Shoulders,120,11,65535,0,1,1:128;15:64;4:64;17:64,3";
    /// <summary>
    /// Names of the bonus ids at the same index of BonusId, used for the " of " suffix of named
    /// items.
    /// </summary>
    static readonly string[] Bonus = { "Strength", "Magic", "Dexterity", "Vitality", "Fire", "Shock", "Earth", "Water", "Bartering", "Learning", "Archery", "Luck", "Striking", "Arcane", "Blocking" };
    static readonly int[] BonusId = { 2, 3, 4, 5, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20 };
    /// <summary>
    /// Name keyword with the lowest and highest allowed icon; the first keyword found in the name
    /// wins.
    /// </summary>
    static readonly (string word, int lo, int hi)[] Icons = ("Pickaxe 116 116|Crossbow 28 28|Bow 27 27|Sword 85 86|Longsword 85 86|Axe 0 1|Hammer 51 51|Shield 117 118|Shoulder 119 120|Platebody 107 111|"
        + "Shirt 89 105|Medium 56 56|Cap 56 56|Helm 57 57|Hat 52 53|Plateboots 21 25|Boots 3 19|Shoes 3 19|Gauntlets 45 49|Gloves 30 43|Platelegs 77 81|Pants 59 75|"
        + "Ring 114 114|Band 114 114|Amulet 115 115|Necklace 115 115").Split('|').Select(w => w.Split(' ')).Select(w => (w[0], int.Parse(w[1]), int.Parse(w[2]))).ToArray();

    [Fact]
    public void ItemGeneratorRecordsFollowTheLayoutForEveryType()
    {
        var g = new Game(Levels.Town);
        // In the town the item level follows the player level, 7 here; after the dungeon load it
        // follows the dungeon level, 2.
        g.Player.playerLevel = 7;
        g.Player.CurrentDungeonLevel = 2;
        var ig = Game.Get<DropHandler>("DropHandler").ig;
        // Types outside 0 to 7 give an empty record.
        Assert.Equal("", ig.GenerateItem(8) + ig.GenerateItem(-1));
        var quality = new System.Collections.Generic.HashSet<string>();
        foreach (int L in new[] { 7, 2 })
        {
            for (int t = 0; t < 8; t++)
                for (int n = 0; n < 80; n++)
                {
                    string rec = ig.GenerateItem(t);
                    if (rec == Legend) continue;
                    var f = rec.Split(',');
                    Assert.Equal(8, f.Length);
                    var icon = Icons.FirstOrDefault(k => f[0].Contains(k.word)); Assert.True(icon.word != null, rec);
                    Assert.InRange(int.Parse(f[1]), icon.lo, icon.hi);
                    bool shield = f[0].Contains("Shield");
                    // Shields report type 10 and shoulders type 11 whatever type was asked for.
                    Assert.Equal(shield ? "10" : f[0].Contains("Shoulder") ? "11" : t.ToString(), f[2]);
                    Assert.Equal("0,1", f[4] + "," + f[5]);
                    var st = f[6].Split(';').Select(a => a.Split(':').Select(int.Parse).ToArray()).ToArray();
                    // Plain weapons of type 7 lead with stat id 0; everything else, shields and
                    // shoulders included, leads with id 1.
                    Assert.Equal(t == 7 && !shield && !f[0].Contains("Shoulder") ? 0 : 1, st[0][0]);
                    // A shield's lead value is halved before the check, since it is generated at
                    // double the power.
                    int pw = st[0][1] / (shield ? 2 : 1), q = int.Parse(f[7]);
                    Assert.InRange(pw, 5 * L, 10 * L);
                    // Quality q adds q bonuses after the lead stat.
                    Assert.Equal(q + 1, st.Length);
                    Assert.All(st.Skip(1), b => { Assert.Contains(b[0], BonusId); Assert.InRange(b[1], L, 3 * L); });
                    // A quality-1 name ends with the name of its one bonus.
                    if (q == 1) Assert.EndsWith(" of " + Bonus[Array.IndexOf(BonusId, st[1][0])], f[0]);
                    if (q == 2) Assert.DoesNotContain(" of ", f[0]);
                    quality.Add(L + ":" + q);
                    // the town triples plain and named values; a rare one is priced afresh at twice the named formula
                    int v = int.Parse(f[3]), a = q == 0 ? 0 : st[1][1], m = q == 2 ? 2 : L == 7 ? 3 : 1;
                    // A named dungeon item with L 2, power 15 and bonus 3 must be worth 2×(15+30)
                    // = 90 to 2×(75+45) = 240; in the town m triples that.
                    if (q == 0) Assert.InRange(v, m * pw, 5 * m * pw);
                    else Assert.InRange(v, m * L * (pw + 10 * a), m * L * (5 * pw + 15 * a));
                }
            // The load replaces the player and the DropHandler, so the levels are set again and
            // the generator is fetched anew.
            g.Run("load 5", "frames 1");
            g.Player.playerLevel = 7;
            g.Player.CurrentDungeonLevel = 2;
            ig = Game.Get<DropHandler>("DropHandler").ig;
        }
        // Qualities 0 to 2 are all seen at both item levels.
        Assert.Equal(6, quality.Count);
    }
}
