using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class InventoryTests
{
    const string Sword = "Iron Sword,3,7,100,0,1,2:5;4:3,0";
    const string Blade = "Steel Blade,4,7,200,0,1,2:8,1";
    const string Potion = "Health Potion,1,8,10,1,2,6,0";

    static Player NewPlayer()
    {
        Engine.Reset();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Engine.RegisterLevel(90, () =>
        {
            new GameObject("Camera").tag = "MainCamera";
            var hero = new GameObject("Player").AddComponent<BuildHero>();
            hero.pieces = new GameObject[13];
            for (int i = 0; i < 13; i++) (hero.pieces[i] = new GameObject("Piece" + i)).transform.parent = hero.transform;
            var p = new GameObject("PlayerScript").AddComponent<Player>();
            p.sfx = new[] { new AudioClip { name = "full" }, new AudioClip { name = "b" }, new AudioClip { name = "c" } };
            p.playerItems = "";
            p.playerEquipped = "||||||||||||";
            p.strengthStat = p.dexterityStat = 10;
            p.playerMaxHP = 1000;
            p.playerCurrentHP = 100;
        });
        Engine.LoadLevel(90);
        Engine.Frame();
        return GameObject.Find("PlayerScript").GetComponent<Player>();
    }

    [Fact]
    public void AddUseSwapUnequipAndPotion()
    {
        var p = NewPlayer();
        p.AddItem("Broken,1,7");
        Assert.Equal("", p.playerItems);

        p.AddItem(Sword);
        p.Use(0);
        Assert.Equal("", p.playerItems);
        Assert.Equal(Sword, p.playerEquipped.Split('|')[7]);
        Assert.Equal((15, 13), (p.strengthStat, p.dexterityStat));
        Assert.True(GameObject.Find("Piece7").activeSelf);

        p.AddItem(Blade);
        p.Use(0);
        Assert.Equal(Sword, p.playerItems);
        Assert.Equal(Blade, p.playerEquipped.Split('|')[7]);
        Assert.Equal((18, 10), (p.strengthStat, p.dexterityStat));

        p.Unequip(7);
        Assert.Equal(Sword + "|" + Blade, p.playerItems);
        Assert.Equal("||||||||||||", p.playerEquipped);
        Assert.Equal(10, p.strengthStat);
        Assert.Null(GameObject.Find("Piece7"));

        p.AddItem(Potion);
        p.Use(2);
        Assert.Equal(600, p.playerCurrentHP);
        Assert.Equal("Health Potion,1,8,10,1,1,6,0", p.playerItems.Split('|')[2]);

        for (int i = 0; i < 13; i++) p.AddItem(Sword);
        p.AddItem(Blade);
        Assert.Equal(16, p.playerItems.Split('|').Length);
        Assert.Contains("full", Engine.Sounds);
        Assert.Empty(Engine.Errors);
    }
}
