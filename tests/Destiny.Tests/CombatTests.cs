/*
 * Drives dungeon combat through scripted Game.Run commands and direct Combat.Attack and
 * Spells.Cast calls. It then checks health, mana, cooldown, projectiles, floating numbers, sounds
 * and the engine's error log. Each test builds a fresh Game, and the helpers read static state
 * that the game fills (GUI.Drawn, Engine.Sounds, Engine.Errors). The Dark Knight stands at (-35,
 * 0, 15), so a player at z 13 is 2 units away, at z 12 is 3 and at z 8 is 7. Expected damage is
 * traced from the player's stats and skills and the equipped item's stat list.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CombatTests
{
    static NPCHandler E(string name) => Game.Get<NPCHandler>(name);
    /// <summary>
    /// The player is found by object name, so after a level load this returns the new level's
    /// player.
    /// </summary>
    static Transform Pl => GameObject.Find("Player").transform;
    static Combat Cmb => Game.Get<Combat>("Combat");
    /// <summary>
    /// Matches only damage labels of the form "-12 HP" drawn in the given style; a null label text
    /// is treated as empty and never matches.
    /// </summary>
    static bool Shown(string style) => GUI.Drawn.Any(i => i.Kind == "Label" && i.Style == style && Regex.IsMatch(i.Text ?? "", @"^-\d+ HP$"));
    /// <summary>
    /// Rewrites one pipe-separated equipment slot without going through Use, so the item's stat
    /// bonuses are not applied. A slot index past the end of the split throws.
    /// </summary>
    static void Equip(Player p, int slot, string item)
    {
        var s = p.playerEquipped.Split('|');
        s[slot] = item;
        p.playerEquipped = string.Join("|", s);
    }

    [Fact]
    public void PlayerHitsEnemyByAttackButtonAndByTapAfterCooldown()
    {
        var g = new Game(Levels.Dungeon);
        var dk = E("Dark Knight");
        // A single frame after the button press is enough for the hit to land.
        g.Run("move Player -35 0 13", "press Attack", "frames 1");
        int hit = dk.MaxHealth - dk.Health;
        Assert.Contains(hit, new[] { 10, 20 }); // unarmed: 5 + strength 5, doubled on a crit
        Assert.True(Shown("FloatingText"));
        Assert.Contains(GUI.Drawn, i => i.Kind == "Label" && i.Text == "Dark Knight");
        // Tapping straight after the button attack changes nothing because the 0.75 s cooldown
        // from that attack is still running.
        g.Run("tap Dark Knight");
        Assert.Equal(hit, dk.MaxHealth - dk.Health);
        // 0.8 s outlasts the 0.75 s cooldown, so the tap lands a second hit of the same size
        // range.
        g.Run("wait 0.8", "tap Dark Knight");
        Assert.Contains(dk.MaxHealth - dk.Health - hit, new[] { 10, 20 });
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BowShotFliesAsProjectileAndHitsTheEnemy()
    {
        var g = new Game(Levels.Dungeon);
        var dk = E("Dark Knight");
        // The bow is added to the inventory and used from index 3 to equip it; z 8 puts the player
        // 7 units from the knight, out of melee reach.
        g.Run("send PlayerScript AddItem \"Short Bow,27,7,30,0,1,0:6,0\"", "send PlayerScript Use 3", "move Player -35 0 8", "tap Dark Knight");
        Assert.NotNull(GameObject.Find("Arrow(Clone)"));
        // A ranged hit deals nothing on the tap itself; the damage travels with the arrow and
        // lands on impact.
        Assert.Equal(dk.MaxHealth, dk.Health);
        Assert.Contains("bow swish", Engine.Sounds);
        g.Run("wait 1");
        Assert.Null(GameObject.Find("Arrow(Clone)"));
        Assert.Contains(dk.MaxHealth - dk.Health, new[] { 13, 26 }); // bow mod 6 + bow skill 2 + dexterity 5, doubled on a crit
        Assert.True(Shown("FloatingText"));
        int hp = dk.Health;
        g.Run("send PlayerScript Unequip 7", "wait 0.2", "tap Dark Knight"); // unarmed now: 7 units is out of reach
        Assert.Null(GameObject.Find("Arrow(Clone)"));
        // Once unequipped, the attack range falls back to the melee 2.5, so the tap at 7 units
        // neither shoots nor hurts.
        Assert.Equal((hp, 2.5f), (dk.Health, Cmb.atkRange));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EnemyInReachHitsPlayerEveryTwoSecondsAndArcherFromAfar()
    {
        var g = new Game(Levels.Dungeon);
        var p = g.Player;
        var dk = E("Dark Knight");
        g.Run("move Player -35 0 11", "wait 0.5");
        Assert.Equal(100, p.playerCurrentHP); // 4 units: beyond a melee enemy's reach of 3
        g.Run("move Player -35 0 13", "frames 1");
        // Expected damage is 2 plus a roll of 2 to 3 times the knight's strength, the same formula
        // that Strike below checks with Str 10.
        Assert.InRange(100 - p.playerCurrentHP, 2 + 2 * dk.Str, 2 + 3 * dk.Str);
        Assert.True(Shown("FloatingRedText"));
        // The knight hits every 2 s: at 1.8 s only the first clash has sounded, and by 2.2 s the
        // second one has.
        g.Run("wait 1.8");
        Assert.Equal(1, Engine.Sounds.Count(s => s == "sword clash"));
        g.Run("wait 0.4");
        Assert.Equal(2, Engine.Sounds.Count(s => s == "sword clash"));
        g.Run("move Player -45 0 7", "frames 1"); // 8 units from the Bandit, who shoots from 10
        int hp = p.playerCurrentHP;
        Assert.NotNull(GameObject.Find("Arrow(Clone)"));
        g.Run("wait 1");
        Assert.True(p.playerCurrentHP < hp);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void KilledEnemyGivesXpAndKillDropsLootAndIsGone()
    {
        var g = new Game(Levels.Dungeon);
        var p = g.Player;
        var dk = E("Dark Knight");
        int xp = dk.XPAmt;
        g.Run("move Player -35 0 13");
        // The loop is capped at 20 swings so a miss cannot hang the test, and it stops as soon as
        // the knight object is gone.
        for (int i = 0; i < 20 && GameObject.Find("Dark Knight") != null; i++)
            g.Run("press Attack", "wait 0.8");
        Assert.Null(GameObject.Find("Dark Knight"));
        Assert.False(dk.alive);
        Assert.Equal((xp, 1), (p.playerXP, p.mobsKilled));
        // The loot lands exactly where the knight stood, within 0.01 units.
        Assert.Contains(Engine.Objects, o => o.GetComponent<DroppedItem>() != null && Vector3.Distance(o.transform.position, new Vector3(-35, 0, 15)) < 0.01f);
        g.Run("move Player 0 0 -7", "press Interact"); // the stairs open on the level's NPCHandler, not an attacked enemy's
        Assert.True(Game.Get<NPCHandler>("NPCHandler").decendActive);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SpellHotkeyCastsItsSpellAtTheTappedEnemy()
    {
        var g = new Game(Levels.Dungeon);
        var p = g.Player;
        var dk = E("Dark Knight");
        // Starting mana is 60, so Water Strike leaves 60 - 13 = 47.
        p.spellHotkey = 1; // Water Strike: 25 + magic 5 damage for 18 - magic 5 mana
        g.Run("move Player -35 0 10", "tap Dark Knight", "touch SpellCast");
        Assert.Equal(30, dk.MaxHealth - dk.Health);
        Assert.Equal(47, p.playerCurrentMP);
        Assert.NotNull(GameObject.Find("SpellEffect1(Clone)"));
        // Casting through Spells directly bypasses the hotkey: 30 + 25 = 55 damage in all, and 47
        // - 10 = 37 mana.
        g.Run("send Spells Cast 0 \"Dark Knight\""); // Ignite: 20 + 5 damage for 15 - 5 mana
        Assert.Equal(55, dk.MaxHealth - dk.Health);
        Assert.Equal(37, p.playerCurrentMP);
        // Loading level 4 replaces the player, so g.Player is read again and shows full mana,
        // untouched by the failed cast.
        Assert.DoesNotContain("error", g.Run("load 4", "send Spells Cast 1 Callum")); // no enemy in the town: nothing is cast
        Assert.Equal(60, g.Player.playerCurrentMP);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PotionHotkeysDrinkOnlyBelowMax()
    {
        var g = new Game(Levels.Dungeon);
        var p = g.Player;
        // At full health and mana the hotkeys consume nothing and play no drink sound.
        g.Run("touch ItemHotkey", "touch ManaHotkey");
        Assert.Equal((2, 2), (p.healthPots, p.manaPots));
        Assert.DoesNotContain("drink", Engine.Sounds);
        // A brief stop in the knight's reach costs some HP, and the Ignite cast takes 10 mana,
        // leaving 50.
        g.Run("move Player -35 0 13", "move Player 0 0 0", "send Spells Cast 0 \"Dark Knight\"");
        Assert.True(p.playerCurrentHP < 100);
        Assert.Equal(50, p.playerCurrentMP);
        g.Run("touch ItemHotkey", "touch ManaHotkey", "frames 1");
        // Each potion fills its bar back to the maximum (100 HP, 60 MP) and uses up one of the two
        // potions.
        Assert.Equal((100, 60, 1, 1), (p.playerCurrentHP, p.playerCurrentMP, p.healthPots, p.manaPots));
        Assert.Equal(("1", "1"), (Game.Get<GUIText>("HealthPotCount").text, Game.Get<GUIText>("ManaPotCount").text));
        Assert.Equal(2, Engine.Sounds.Count(s => s == "drink"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayerDamageAddsSkillModsAndStatCritDoublesAndCooldownBlocks()
    {
        var g = new Game(Levels.Dungeon);
        var p = g.Player;
        var dk = E("Dark Knight");
        // Raising the knight's health to 1000 keeps every checked hit from killing it.
        dk.Health = dk.MaxHealth = 1000;
        (p.swordSkill, p.axeSkill, p.bowSkill, p.critStrikeSkill) = (3, 4, 2, 50); // crit skill 50 always crits
        // In this record the two 0: entries sum to 10 weapon power; the 1: entry does not enter
        // the damage.
        Equip(p, 7, "Iron Sword,85,7,30,0,1,0:8;0:2;1:5,0");
        Pl.position = new Vector3(-35, 0, 12); // 3 units: beyond a melee weapon's 2.5
        // An out-of-reach attack still makes the knight the camera target but deals no damage and
        // starts no cooldown.
        Cmb.Attack(Pl, dk.transform);
        Assert.Equal(1000, dk.Health);
        Assert.Equal((dk.transform, 0f), (Game.Get<Interactor>("Camera").target, Cmb.cooldown));
        Pl.position = new Vector3(-35, 0, 13);
        Cmb.Attack(Pl, dk.transform);
        // Sword skill 3 counts double (6), plus weapon power 10 and strength 5, for 21; the forced
        // crit doubles it to 42, leaving 958.
        Assert.Equal(1000 - 2 * (6 + 10 + 5), dk.Health);
        Assert.Contains(dk.gameObject.GetComponents<FloatingNum>(), f => f.isCustom && f.text == "Critical!" && f.uiStyle == "CritText");
        Assert.Equal(0.75f, Cmb.cooldown);
        // This attack comes inside the 0.75 s cooldown, so health stays at 958.
        Cmb.Attack(Pl, dk.transform);
        Assert.Equal(958, dk.Health);
        // 46 frames are enough for the 0.75 s cooldown to run out.
        g.Run("frames 46");
        Assert.Equal(0f, Cmb.cooldown);
        Equip(p, 7, "War Axe,85,7,30,0,1,0:3,0");
        Cmb.Attack(Pl, dk.transform);
        // Axe skill 4 doubled is 8, plus weapon 3 and strength 5, for 16; doubled by the crit that
        // makes 32, leaving 926.
        Assert.Equal(958 - 2 * (8 + 3 + 5), dk.Health);
        g.Run("frames 46");
        Equip(p, 7, "Long Bow,28,7,30,0,1,0:4,0");
        // At z 6 the knight is 9 units away: out of melee reach but within the bow's reach.
        Pl.position = new Vector3(-35, 0, 6);
        Cmb.Attack(Pl, dk.transform);
        var shot = GameObject.Find("Arrow(Clone)").GetComponent<Projectile>();
        // Bow skill 2 doubled is 4, plus bow power 4 and dexterity 5, for 13; the crit doubles it
        // to 26, carried by the arrow with forNPC set.
        Assert.Equal((2 * (4 + 4 + 5), true, dk.transform), (shot.DmgAmt, shot.forNPC, shot.target));
        // A bow sets a 1 s cooldown, and the knight's health is unchanged until the arrow arrives.
        Assert.Equal((1f, 926), (Cmb.cooldown, dk.Health));
    }

    /// <summary>
    /// Makes the named enemy attack the player once, with the player's HP reset to 1000 and sounds
    /// cleared. It returns the HP lost straight away, which is 0 for attackers that fire
    /// projectiles.
    /// </summary>
    static int Strike(Game g, string name, int str, int mag, int dex)
    {
        var p = g.Player;
        var e = E(name);
        (e.Str, e.Magic, e.Dex) = (str, mag, dex);
        p.playerMaxHP = p.playerCurrentHP = 1000;
        Engine.Sounds.Clear();
        Cmb.Attack(e.transform, Pl);
        return 1000 - p.playerCurrentHP;
    }

    [Fact]
    public void EachEnemyKindHitsThroughItsOwnPathWithDefenceFlooredAtZero()
    {
        var g = new Game(Levels.Dungeon);
        var p = g.Player;
        foreach (var (name, sound) in new[] { ("Dark Knight", "sword clash"), ("Giant Spider", "spider attack"), ("Giant Gel", "spider attack"),
            ("Cerberus", "dog growl"), ("Demon", "demon attack"), ("Barbarian", "grunt") })
        {
            int d = Strike(g, name, 10, 0, 0);
            Assert.InRange(d, 22, 32); // 2 + roll(2..3) x Str
            // The last floating number on the player shows the same damage that was taken.
            Assert.Equal(d, (int)Pl.gameObject.GetComponents<FloatingNum>().Last().Point);
            Assert.Contains(Engine.Sounds, s => s.StartsWith(sound));
        }
        // The Bandit's shot scales with dexterity and the Pyromage's with magic, so the unused
        // stat is set to 0.
        foreach (var (name, shot, sound, mag, dex) in new[] { ("Bandit", "Arrow(Clone)", "bow swish", 0, 10), ("Pyromage", "FireballProjectile(Clone)", "fire cast", 10, 0) })
        {
            Assert.Equal(0, Strike(g, name, 0, mag, dex));
            var pr = GameObject.Find(shot).GetComponent<Projectile>();
            Assert.InRange(pr.DmgAmt, 22, 32);
            Assert.Equal((Pl, false), (pr.target, pr.forNPC));
            Assert.Contains(sound, Engine.Sounds);
        }
        // The Enchantress deals no HP damage and drains mana instead.
        Assert.Equal(0, Strike(g, "Enchantress", 10, 10, 10));
        int drain = 60 - p.playerCurrentMP; // 5-10 % of max MP 60, truncated
        Assert.InRange(drain, 3, 6);
        Assert.Contains(Pl.gameObject.GetComponents<FloatingNum>(), f => f.isManaDmg && f.Point == drain);
        Equip(p, 0, "Plate,107,0,10,0,1,1:19.9;2:3,0"); // defence 19 (truncated): -1
        p.defenseMagicSkill = 1; // -2
        // The Plate's 19.9 defence is truncated to 19, and together with defence magic 1 this
        // takes the raw 4 down to 1.
        Assert.Equal(1, Strike(g, "Dark Knight", 1, 0, 0)); // (int)(2 + 2.x) = 4
        p.defenseMagicSkill = 10;
        // With defence magic 10 the reduction exceeds the raw hit, and the result is floored at 0
        // rather than healing the player.
        Assert.Equal(0, Strike(g, "Dark Knight", 1, 0, 0));
        Assert.Equal(0f, Pl.gameObject.GetComponents<FloatingNum>().Last().Point);
        // Level 14 holds the Secret Boss; the player is read again because loading replaces it.
        g.Run("load 14");
        p = g.Player;
        Assert.Equal(0, E("Secret Boss").mobID);
        Assert.InRange(Strike(g, "Secret Boss", 10, 0, 0), 22, 32); // melee by name despite mobID 0
        Assert.Null(GameObject.Find("Arrow(Clone)"));
        Assert.Contains("sword clash", Engine.Sounds);
    }

    [Fact]
    public void HealerMendsFirstHurtEnemyWithinTwentyCappedAtMax()
    {
        var g = new Game(Levels.Dungeon);
        var (gel, dog, pyro, healer) = (E("Giant Gel"), E("Cerberus"), E("Pyromage"), E("Dark Healer"));
        // The Pyromage is 40 units from the healer, beyond the 20-unit heal radius, so it stays at
        // 1.
        pyro.Health = 1; // 40 units away
        dog.Health = dog.MaxHealth - 1;
        Cmb.Attack(healer.transform, Pl);
        // A missing single point is topped up only to MaxHealth, never past it.
        Assert.Equal((dog.MaxHealth, 1), (dog.Health, pyro.Health));
        var f = dog.GetComponent<FloatingNum>();
        Assert.True(f.isHealing);
        // The heal is between 5 % and 10 % (rounded up) of MaxHealth; for MaxHealth 80 that is 4
        // to 8.
        Assert.InRange((int)f.Point, dog.MaxHealth / 20, (dog.MaxHealth + 9) / 10);
        Assert.Equal(dog.transform, GameObject.Find("HealEffect(Clone)").transform.parent);
        gel.Health = dog.Health = 1; // the Gel is exactly 20 away and comes first: one enemy a cast
        Cmb.Attack(healer.transform, Pl);
        Assert.InRange(gel.Health - 1, gel.MaxHealth / 20, (gel.MaxHealth + 9) / 10);
        Assert.Equal(1, dog.Health);
        // A healer's attack heals an enemy instead of hurting the player.
        Assert.Equal(100, g.Player.playerCurrentHP);
    }

    [Fact]
    public void SpellCostNeverBelowTenAndNeedsTheBaseCost()
    {
        var g = new Game(Levels.Dungeon);
        var p = g.Player;
        var sp = Game.Get<Spells>("Spells");
        var (dk, bandit) = (E("Dark Knight"), E("Bandit"));
        // Both enemies get 1000 HP so the sums can be traced and nothing dies.
        dk.Health = dk.MaxHealth = bandit.Health = bandit.MaxHealth = 1000;
        (p.magicStat, p.attackMagicSkill, p.igniteAbility) = (40, 2, 3);
        Pl.position = new Vector3(-35, 0, 11);
        sp.Cast(0, Pl); // not an enemy: the nearest enemy within 10 is taken
        // Base 20, magic 40, attack magic skill 2 doubled (4) and Ignite ability 3 doubled (6)
        // make 70 damage.
        Assert.Equal(1000 - (20 + 40 + 4 + 6), dk.Health);
        Assert.Equal(50, p.playerCurrentMP); // 15 - 40 - 6 floored at 10
        sp.Cast(8, Pl); // Fire Strike: every enemy under 5 units, mana charged once
        // Fire Strike's base 45 + 40 + 4 is 89, taking the knight from 930 to 841. The Bandit, 5
        // or more units away, is untouched.
        Assert.Equal((930 - (45 + 40 + 4), 1000), (dk.Health, bandit.Health));
        Assert.Equal(40, p.playerCurrentMP);
        p.playerCurrentMP = 14; // below Ignite's base cost 15, though it would cost 10
        sp.Cast(0, dk.transform);
        // The cast is refused, so neither the knight's health nor the mana changes.
        Assert.Equal((841, 14), (dk.Health, p.playerCurrentMP));
        Pl.position = new Vector3(-35, 0, 0);
        p.playerCurrentMP = 60;
        sp.Cast(0, Pl); // nearest enemy 15 away: no cast
        Assert.Equal((841, 60), (dk.Health, p.playerCurrentMP));
    }
}
