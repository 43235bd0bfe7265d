/*
 * Runs the NPC dialog windows in a town scene and also rolls the stats of dungeon enemies,
 * depending on which object it sits on and which scene is loaded. Start finds the Player, Destiny,
 * HUD and Interactor objects by name and adds an ItemGenerator. In scene 4 it builds the shop
 * stock strings and quests, and in scene 5 it rolls enemy stats. Each Init method sets one Active
 * flag and blocks interaction. OnGUI then draws window 0 for every flag that is set, and that
 * window's close button undoes the same steps. The Init methods rely on hud, inter and storeSfx,
 * which Start and the inspector fill in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class NPCHandler : MonoBehaviour
{
    private int achievementPage;
    public Vector2 achievementVector = Vector2.zero;
    private int selectedAchievement;
    private Vector2 leaderboardVector;
    /// <summary>
    /// Filled from the LBFetch reply in Start and cleared first, so each reply replaces the whole
    /// list instead of adding to it.
    /// </summary>
    private List<string> leaderboardList = new List<string>();
    private string lbName = string.Empty;
    private int lbKills;
    private int lbDeaths;
    private int lbGoldEarned;
    private int lbExp;
    private int lbPlayerLevel;
    private int lbTraps;
    private int lbFurthestLevel;
    private int lbQuestsFinished;
    private int lbGoldSpent;
    private int lbItemsSold;

    // skin
    public GUISkin skin;

    // personal vars
    public Player player;

    // globals
    public Destiny destiny;

    // other scripts
    public QuestGenerator qg;
    // itemquest
    public string crystalQuest = string.Empty;
    public string davidQuest = string.Empty;

    public bool CallumActive;
    public bool DamianActive;
    public bool LukeActive;
    public bool ViolaActive;
    public bool ChaseActive;
    public bool KristinActive;
    public bool DungeonDoorActive;
    public bool SecretActive;
    public bool CrystalActive;
    public bool DavidActive;
    public bool ReyActive;
    public bool ArenaActive;
    public bool BeggarActive;
    public bool itemQuest;
    public bool hazLolz;
    public bool trunkActive;
    public bool moneyActive;
    public bool ahActive;
    public bool portalActive;
    public bool decendActive;
    public bool ascendActive;
    public bool JuliannaActive;

    public int questID;

    // main shit
    private int Menus;

    // enemy
    public int MaxHealth = 100;
    public int Health = 100;
    public int MaxMana = 100;
    public int Mana = 100;
    public int Str = 1;
    public int Magic = 1;
    public int Dex = 1;
    public int Vital = 1;
    public int mobID;
    public bool alive = true;
    public bool isBoss;

    public int XPAmt;
    private float atkTimer; // seconds until this enemy may attack the player again
    public string Descriptor = string.Empty;

    // generators
    public GUIStyle InvButton;
    public GUIStyle[] InvButtonz;
    public GUIStyle goldFont;
    public Texture goldBg;
    public Texture goldIcon;
    public Texture lulzFace;

    public int slotID;

    public Texture[] itemIcons;
    public GUIStyle QuanLabel;
    private int InvRows = 4;
    private int InvCols = 4;
    private int ButtonWidth = 100;
    private int ButtonHeight = 90;
    private string[] InvOps = new[] { "Buy", "Sell" };
    public int InvPage;

    private string[] LukeOps = new[] { "DLC", "Gold" };
    public string damianItems = string.Empty; // used for luke and damian
    public string kristinItems = string.Empty;
    public string chaseItems = string.Empty;

    // storage
    private int StorageSelected = 0; // starts on stash
    private int StoragePage;
    private int StoragePageOld;
    private int StorageSelectedOld;
    private string chest1Items;
    private string chest2Items;
    private string chest3Items;
    private string[] storagePageOps = { "Stash", "Bag" };
    private string[] storageBags = { "Chest 1", "Chest 2", "Chest 3" };
    /// <summary>
    /// Parallel to storageBags and storageCosts by index, so storageStatus[1] and storageCosts[1] =
    /// 100000 both belong to "Chest 2". Start loads the three values from PlayerPrefs.
    /// </summary>
    private int[] storageStatus = { 0, 0, 0 };
    private int[] storageCosts = { 1000, 100000, 250000 };

    public int slotIconID;
    public string BuyitemName = string.Empty;
    public string BuyitemType;
    public int BuyitemValue;
    public int BuyitemQuan;
    public string BuyitemStats;
    public string itemName = string.Empty;
    public string itemType;
    public int itemValue;
    public int itemQuan;
    public string itemStats;
    public string itemData;
    public int itemCost;

    public string playerItemName = string.Empty;
    public string playerItemType = string.Empty;
    public int playerItemValue;
    public string playerItemStats;
    public Vector2 scrollVector = Vector2.zero;
    public Vector2 filterscrollVector = Vector2.zero;
    private int AHPage;
    private int AHBrowsePage;
    private int AHHistoryPage;
    private int AHBank;
    private string AHItemID;
    private string AHItemName;
    private string AHItemType;
    private int AHItemPrice;
    private string AHItemStats;
    private string AHItemData;
    private int AHPostSelItem;
    private string AHPostItemID;
    private int AHPostItemSlotID;
    private string AHPostItemName;
    private string AHPostItemType;
    private int AHPostItemPrice;
    private string AHPostItemStats;
    private string AHPostItemData;
    private bool AHPosting;
    private string ahusername = string.Empty;
    private string ahpassword = string.Empty;
    private string ahnewusername = string.Empty;
    private string ahnewusernamecheck = string.Empty;
    private string ahnewpassword = string.Empty;
    private string ahmessage =
        "In order to use the Daggervale Marketplace and Leaderboards, you need to login - Need an account? It's easy, free, and only takes a few seconds to sign up!";
    private List<string> ahbrowselist = new List<string>();
    private List<string> ahofferlist = new List<string>();
    private string AHPostPrice = "100";
    /// <summary>
    /// Eighteen toggle and text slots for the marketplace filters, one pair per slot, kept across
    /// frames so what the player entered survives while the window stays open.
    /// </summary>
    private bool[] AHFilterBools = new bool[18];
    private string[] AHFilterVals =
        new string[18]
        {
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty,
            string.Empty
        };
    /// <summary>
    /// Parallel to AHFilterTypeIDs: the label at index i is sent as the ID at the same index. The
    /// IDs skip 6 to 9, so "Fire Dmg/Def" at index 6 pairs with "10" and "Blocking" at index 16
    /// pairs with "20".
    /// </summary>
    private string[] AHFilterTypes =
        new string[17]
        {
            "Damage",
            "Defense",
            "Strength",
            "Magic",
            "Dexterity",
            "Vitality",
            "Fire Dmg/Def",
            "Shock Dmg/Def",
            "Earth Dmg/Def",
            "Water Dmg/Def",
            "Barter",
            "Learning",
            "Bow",
            "Luck",
            "Crit. Strike",
            "Attack Magic",
            "Blocking"
        };
    private string[] AHFilterTypeIDs =
        new string[17]
        {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15",
            "16",
            "17",
            "18",
            "19",
            "20"
        };

    public Interactor inter;
    public ItemGenerator ig;
    public HUD hud; // so we can enable pause
    public AudioClip[] storeSfx;

    public int playerLevel;

    // login screen stuff
    public Texture bsod;
    public Texture exitButton;

    // beggar quest
    private bool gaveGold;

    /// <summary>
    /// Every Init method opens a dialog the same way: it sets its own Active flag so OnGUI draws
    /// that window, sets hud.Menus to -2, pauses the game, plays an entry sound and turns off
    /// inter.canInteract. The close buttons in each window reverse all of these, so any change here
    /// must be mirrored there.
    /// </summary>
    public void InitCallum()
    {
        CallumActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[4], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    /// <summary>
    /// Same opening as InitCallum, with sound index 5 instead of 4. Mixing these up plays the wrong
    /// clip, and an index past the end of storeSfx throws.
    /// </summary>
    public void InitDamian()
    {
        DamianActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[5], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitLuke()
    {
        LukeActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[5], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitViola()
    {
        ViolaActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[4], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    /// <summary>
    /// Same opening as InitCallum, with storeSfx[6], the sound it shares with InitKristin.
    /// </summary>
    public void InitChase()
    {
        ChaseActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[6], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitKristin()
    {
        KristinActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[6], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    /// <summary>
    /// Same opening as InitCallum with storeSfx[2], the sound most of the remaining Init methods
    /// use.
    /// </summary>
    public void InitDunDoor()
    {
        DungeonDoorActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitCrystal()
    {
        CrystalActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[4], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitDavid()
    {
        DavidActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitRey()
    {
        ReyActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitArena()
    {
        ArenaActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitBeggar()
    {
        BeggarActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    /// <summary>
    /// Unlike the other Init methods, this one neither pauses nor blocks interaction. It only turns
    /// on the overhead faces that OnGUI draws above every NPC-tagged object each frame.
    /// </summary>
    public void InitLOL()
    {
        hazLolz = true;
    }

    /// <summary>
    /// Plays no entry sound. OnGUI decides each frame whether to show SecretWin or the full-screen
    /// texture, depending on whether the player holds "Ring of Secrets".
    /// </summary>
    public void InitSecret()
    {
        SecretActive = true;
        PauseGame();
        hud.Menus = -2;
        inter.canInteract = false;
    }

    public void InitTrunk()
    {
        trunkActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    /// <summary>
    /// Besides the usual opening, asks for the marketplace balance, but only when destiny.sid is
    /// not empty.
    /// </summary>
    public void InitAH()
    {
        ahActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
        if (destiny.sid != string.Empty)
        {
            // The reply arrives through a coroutine, so AHBank keeps its old value until the
            // callback runs, which may be several frames after the window first draws.
            // Convert.ToInt32 throws if message[0] is not an integer string.
            var apimsg = new APIMessage(APIMessage.MessageType.GetBalance, new string[0]);
            StartCoroutine(apimsg.SendMessage(rsp =>
                                              {
                                                  if (rsp.code == "GotBalance")
                                                  {
                                                      AHBank = Convert.ToInt32(rsp.message[0]);
                                                  }
                                              }));
        }


    }

    public void InitPortal()
    {
        portalActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitDescend()
    {
        decendActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitAscend()
    {
        ascendActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    public void InitJulianna()
    {
        JuliannaActive = true;
        hud.Menus = -2;
        PauseGame();
        AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
        inter.canInteract = false;
    }

    /// <summary>
    /// Resolves its collaborators by scene object name, so each of "PlayerScript", "Destiny", "HUD"
    /// and "Camera" must exist when Start runs. Otherwise GameObject.Find returns null and the
    /// GetComponent call that follows throws.
    /// </summary>
    private void Start()
    {
        player = GameObject.Find("PlayerScript").GetComponent<Player>();
        destiny = GameObject.Find("Destiny").GetComponent<Destiny>();
        // A fresh ItemGenerator is added to this object every time Start runs, rather than looked
        // up.
        ig = gameObject.AddComponent<ItemGenerator>();
        hud = GameObject.Find("HUD").GetComponent<HUD>();
        // Unity's integer Range excludes its upper bound, so each shop gets 8 to 15 items.
        int ItemAmt = UnityEngine.Random.Range(8, 16);
        inter = GameObject.Find("Camera").GetComponent<Interactor>();
        // Read once here. Both the scene-5 stat rolls and the XP reward below scale with it.
        playerLevel = player.CurrentDungeonLevel; // used for enemeyAI

        // Scene index 4 gets the shop and quest setup.
        if (Application.loadedLevel == 4) // for the game store
        {
            // The balance and leaderboard requests are only sent when destiny.sid is not empty.
            // Both replies land asynchronously, so AHBank and leaderboardList can be empty while
            // the first frames draw.
            if (destiny.sid != string.Empty)
            {
                var apimsg = new APIMessage(APIMessage.MessageType.GetBalance, new string[0]);
                StartCoroutine(apimsg.SendMessage(rsp =>
                                                  {
                                                      if (rsp.code == "GotBalance")
                                                      {
                                                          AHBank = Convert.ToInt32(rsp.message[0]);
                                                      }
                                                  }));

                var lbmsg = new APIMessage(APIMessage.MessageType.LBFetch, new string[0]);
                StartCoroutine(lbmsg.SendMessage(rsp =>
                                                 {
                                                     if (rsp.code == "GotLB")
                                                     {
                                                         leaderboardList.Clear();
                                                         // Copies every entry of the reply in order, from
                                                         // index 0 through Length - 1.
                                                         for (int i = 0; i <= rsp.message.Length - 1; i++)
                                                         {
                                                             leaderboardList.Add(rsp.message[i]);
                                                         }

                                                     }

                                                 }));

            }


            qg = GameObject.Find("QuestGen").GetComponent<QuestGenerator>();
            // Two separate Generate calls, so the two quests are rolled independently.
            davidQuest = qg.Generate();
            crystalQuest = qg.Generate();

            // Builds a '|'-separated stock string, adding a separator after every item except the
            // last. ItemAmt 8 gives 8 items and 7 separators. Each slot flips a coin with Range(0,
            // 2): a 1 picks a random item type from 0 to 4, and a 0 picks type 7.
            for (int i = 1; i <= ItemAmt; i++)
            {
                if (i == ItemAmt)
                {
                    if (UnityEngine.Random.Range(0, 2) == 1)
                    {
                        damianItems += ig.GenerateItem(UnityEngine.Random.Range(0, 5));
                    }
                    else
                    {
                        damianItems += ig.GenerateItem(7);
                    }
                }
                else if (UnityEngine.Random.Range(0, 2) == 1)
                {
                    damianItems += ig.GenerateItem(UnityEngine.Random.Range(0, 5)) + "|";
                }
                else
                {
                    damianItems += ig.GenerateItem(7) + "|";
                }
            }
            // Damain Done

            for (int i = 1; i <= ItemAmt; i++)
            {
                if (i == ItemAmt)
                {
                    chaseItems += ig.GenerateItem(UnityEngine.Random.Range(5, 7));
                }
                else
                {
                    chaseItems += ig.GenerateItem(UnityEngine.Random.Range(5, 7)) + "|";
                }
            }


            // Fixed stock in the same '|'-separated, comma-field format as the generated lists.
            kristinItems = "Health Potion,113,8,200,0,1,6,0|Mana Potion,84,8,100,0,1,7,0";
        }

        // Scene index 5 gets the enemy stat rolls. The stats scale with playerLevel through
        // integer division, which truncates.
        if (Application.loadedLevel == 5) // for the dungeons
        {
            // Non-boss enemies are matched by object name, and every branch divides by 4. For
            // example, playerLevel 3 with a Str roll of 12 gives 36 / 4 = 9. Low rolls at level 1
            // truncate to 0, since 1 to 4 divided by 4 is 0 or 1.
            if (gameObject.name == "Dark Knight" && !isBoss)
            {
                Str = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Magic = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Dex = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Vital = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
            }
            else if (gameObject.name == "Pyromage" && !isBoss)
            {
                Str = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Magic = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Dex = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Vital = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
            }
            else if (gameObject.name == "Bandit" && !isBoss)
            {
                Str = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Magic = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Dex = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Vital = (UnityEngine.Random.Range(5, 10) * playerLevel) / 4;
            }
            else if (gameObject.name == "Giant Spider" && !isBoss)
            {
                Str = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Magic = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Dex = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Vital = (UnityEngine.Random.Range(5, 7) * playerLevel) / 4;
            }
            else if (gameObject.name == "Giant Gel" && !isBoss)
            {
                Str = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Magic = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Dex = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Vital = (UnityEngine.Random.Range(5, 7) * playerLevel) / 4;
            }
            else if (gameObject.name == "Cerberus" && !isBoss)
            {
                Str = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Magic = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Dex = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Vital = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
            }
            else if (gameObject.name == "Dark Healer" && !isBoss)
            {
                Str = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Magic = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Dex = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Vital = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
            }
            else if (gameObject.name == "Demon" && !isBoss)
            {
                Str = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Magic = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Dex = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Vital = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
            }
            else if (gameObject.name == "Enchantress" && !isBoss)
            {
                Str = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Magic = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Dex = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Vital = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
            }
            else if (gameObject.name == "Barbarian" && !isBoss)
            {
                Str = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
                Magic = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Dex = (UnityEngine.Random.Range(1, 5) * playerLevel) / 4;
                Vital = (UnityEngine.Random.Range(10, 15) * playerLevel) / 4;
            }
            else if (gameObject.name == "Tyler the Creator")
            {
                Str = (UnityEngine.Random.Range(10, 15) * playerLevel) / 2;
                Magic = (UnityEngine.Random.Range(10, 15) * playerLevel) / 2;
                Dex = (UnityEngine.Random.Range(10, 15) * playerLevel) / 2;
                Vital = (UnityEngine.Random.Range(10, 15) * playerLevel) / 2;
            }
            else if (isBoss && gameObject.name != "Tyler the Creator")
            {
                Str = UnityEngine.Random.Range(3, 5) * playerLevel; // Bosses are just buffed enemies
                Magic = UnityEngine.Random.Range(3, 5) * playerLevel;
                Dex = UnityEngine.Random.Range(3, 5) * playerLevel;
                Vital = UnityEngine.Random.Range(3, 5) * playerLevel;
            }

            // Only Vital is clamped, which keeps MaxHealth at 20 or more. For example, a level-1
            // Pyromage rolling 3 gets 3 / 4 = 0 and is raised to 1. Magic is not clamped, so
            // MaxMana can still be 0.
            if (Vital <= 0)
            {
                Vital = 1;
            }

            // Health and mana are derived from the rolled stats and start full: Vital 9 gives 180
            // health, and Magic 4 gives 60 mana.
            MaxHealth = Vital * 20;
            Health = MaxHealth;
            MaxMana = Magic * 15;
            Mana = MaxMana;
        }

        // Runs in every scene, not just scene 5. The float roll from 10 to 15 times the level is
        // truncated, doubled, and then learningSkill * 5 is added. At level 3, a roll of 12.7
        // gives 38.1, truncated to 38 and doubled to 76; a learningSkill of 2 adds 10, for 86.
        XPAmt = ((int)(UnityEngine.Random.Range(10f, 15f) * playerLevel) * 2) + (player.learningSkill * 5);
        // PlayerPrefs.GetInt returns 0 for a key that was never saved, so new saves start with all
        // three chests at status 0.
        storageStatus[0] = PlayerPrefs.GetInt("storage1status");
        storageStatus[1] = PlayerPrefs.GetInt("storage2status");
        storageStatus[2] = PlayerPrefs.GetInt("storage3status");
    }

    private void OnGUI()
    {
        if (hazLolz)
        {
            // Drawn before GUISizer.ScaleUI, so these positions are in raw screen pixels and come
            // from the main camera's projection of each NPC.
            GameObject[] npcs = GameObject.FindGameObjectsWithTag("NPC");
            foreach (GameObject npc in npcs)
            {
                Vector3 overheadPosition = Camera.main.WorldToScreenPoint(npc.transform.position);
                // Screen-space y starts at the bottom and GUI y at the top, so Screen.height - y
                // flips it; this is drawn before ScaleUI runs, in screen pixels. The -25 centres the
                // 50-wide face, and the -40 lifts it above the NPC.
                GUI.DrawTexture(new Rect(overheadPosition.x - 25, Screen.height - overheadPosition.y - 40, 50, 50), lulzFace);
            }
        }

        // scaling
        GUISizer.ScaleUI();

        // Every window uses ID 0 and the same rect, which reaches 5 units past each side and 25
        // above the 800x480 area that the bsod texture fills. Each set flag draws its window in
        // the order listed.
        GUI.skin = skin;
        if (CallumActive) GUI.Window(0, new Rect(-5, -25, 810, 525), CallumWin, string.Empty);
        if (DamianActive) GUI.Window(0, new Rect(-5, -25, 810, 525), DamianWin, string.Empty);
        if (LukeActive) GUI.Window(0, new Rect(-5, -25, 810, 525), LukeWin, string.Empty);
        if (ViolaActive) GUI.Window(0, new Rect(-5, -25, 810, 525), ViolaWin, string.Empty);
        if (ChaseActive) GUI.Window(0, new Rect(-5, -25, 810, 525), ChaseWin, string.Empty);
        if (KristinActive) GUI.Window(0, new Rect(-5, -25, 810, 525), KristinWin, string.Empty);
        if (DungeonDoorActive) GUI.Window(0, new Rect(-5, -25, 810, 525), DungeonDoorWin, string.Empty);
        if (SecretActive)
        {
            // The ring check runs every frame, so gaining or losing the item changes what is shown
            // the next time OnGUI draws.
            if (player.CheckForItem("Ring of Secrets"))
            {
                GUI.Window(0, new Rect(-5, -25, 810, 525), SecretWin, string.Empty);
            }
            else
            {
                GUI.DrawTexture(new Rect(0, 0, 800, 480), bsod);
                // A transparent button covers the whole texture, so a click anywhere on it closes
                // the screen and restores the state InitSecret changed.
                if (
                    GUI.Button(new Rect(0, 0, 800, 480), string.Empty, "PlainText"))
                {
                    hud.Menus = 0;
                    SecretActive = false;
                    AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
                    inter.canInteract = true;
                    UnPauseGame();
                }
            }
        }
        if (CrystalActive) GUI.Window(0, new Rect(-5, -25, 810, 525), CrystalWin, string.Empty);
        if (DavidActive) GUI.Window(0, new Rect(-5, -25, 810, 525), DavidWin, string.Empty);
        if (ReyActive) GUI.Window(0, new Rect(-5, -25, 810, 525), ReyWin, string.Empty);
        if (ArenaActive) GUI.Window(0, new Rect(-5, -25, 810, 525), ArenaWin, string.Empty);
        if (BeggarActive) GUI.Window(0, new Rect(-5, -25, 810, 525), BeggarWin, string.Empty);
        if (trunkActive) GUI.Window(0, new Rect(-5, -25, 810, 525), TrunkWin, string.Empty);
        if (ahActive) GUI.Window(0, new Rect(-5, -25, 810, 525), AuctionHouse, string.Empty);
        if (portalActive) GUI.Window(0, new Rect(-5, -25, 810, 525), PortalWin, string.Empty);
        if (decendActive) GUI.Window(0, new Rect(-5, -25, 810, 525), DescendWin, string.Empty);
        if (ascendActive) GUI.Window(0, new Rect(-5, -25, 810, 525), AscendWin, string.Empty);
        if (JuliannaActive) GUI.Window(0, new Rect(-5, -25, 810, 525), JuliWin, string.Empty);
        GUISizer.StopScaling();
    }

    /// <summary>
    /// Closes on either the HUD back press or the exit button in the top-right corner.
    /// </summary>
    private void BeggarWin(int winID)
    {
        if (hud.backPressed || GUI.Button(new Rect(770, 27, 32, 32), exitButton, "PlainText"))
        {
            hud.Menus = 0;
            UnPauseGame();
            BeggarActive = false;
            AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
            inter.canInteract = true;
            // Clearing the flag consumes the back press, so it acts only once instead of staying
            // set for later frames.
            hud.backPressed = false;
        }
        // gaveGold lives on this component and none of the close paths reset it. After one coin,
        // every later visit on the same object shows the thank-you text.
        if (gaveGold)
        {
            GUI.Label(new Rect(70, 100, 660, 280), "Thank you kind sir! I can now feed my family...\n\n...Right after I pay a visit to the tavern, of course!", "PlainText");
            if (GUI.Button(new Rect(540, 410, 200, 64), "You're welcome!"))
            {
                BeggarActive = false;
                AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
                inter.canInteract = true;
                UnPauseGame();
                hud.Menus = 0;
            }
        }
        else
        {
            GUI.Label(new Rect(70, 100, 660, 280), "I am hungry sir! could you be so kind and spare me a coin?", "PlainText");
            if (GUI.Button(new Rect(70, 410, 350, 64), "Here you go."))
            {
                // The label switches to the thank-you text on the next OnGUI pass, once gaveGold
                // is true. The window stays open until one of its buttons closes it.
                player.DeductGold(1);
                gaveGold = true;
            }
            // Refusing closes the window exactly as the exit button does, but leaves gaveGold
            // false, so the request is shown again next time.
            if (GUI.Button(new Rect(540, 410, 200, 64), "Get a Job."))
            {
                BeggarActive = false;
                AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
                inter.canInteract = true;
                UnPauseGame();
                hud.Menus = 0;
            }
        }
    }

    /// <summary>
    /// Destiny.isDemo is static, so one flag picks the branch for every ArenaWin. Unlike BeggarWin,
    /// only the bottom-right button closes this window; hud.backPressed is not checked.
    /// </summary>
    private void ArenaWin(int winID)
    {
        if (!Destiny.isDemo)
        {
            GUI.Label(new Rect(70, 100, 660, 280), string.Empty, "PlainText");
            if (GUI.Button(new Rect(70, 410, 200, 64), "Enter Arena"))
            {

            }
            // Same close sequence as the other windows, so the flag, pause, interaction and
            // hud.Menus all return to their pre-InitArena state.
            if (GUI.Button(new Rect(540, 410, 200, 64), "Leave"))
            {
                hud.Menus = 0;
                UnPauseGame();
                ArenaActive = false;
                AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
                inter.canInteract = true;
            }
        }
        else
        {
            GUI.Label(new Rect(70, 100, 660, 280), "The Arena is available on the full version of Daggervale!\n\nWould you like to purchase Daggervale?", "PlainText");
            if (GUI.Button(new Rect(70, 410, 200, 64), "Buy Daggervale"))
            {
                // Picks a store link by runtime platform. On platforms not named in this chain,
                // the button opens nothing and the window stays open.
                if (Application.platform == RuntimePlatform.Android)
                {
                    // Destiny.amazonBuild chooses between the two Android store schemes on the
                    // same package-name argument.
                    if (Destiny.amazonBuild)
                    {
                        Application.OpenURL("amzn://apps/android?p=" + "YOUR_ANDROID_PACKAGE_NAME");
                    }
                    else
                    {
                        Application.OpenURL("market://details?id=" + "YOUR_ANDROID_PACKAGE_NAME");
                    }
                }
                else if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    Application.OpenURL("itms://itunes.com/apps/destinyrpg");
                }
                else if (Application.platform == RuntimePlatform.WSAPlayerARM || Application.platform == RuntimePlatform.WSAPlayerX86)
                {
                    Application.OpenURL("ms-windows-store:PDP?PFN=YOUR_PACKAGE_FAMILY_NAME");
                }
                else if (Application.platform == RuntimePlatform.WP8Player)
                {
                    Application.OpenURL("http://windowsphone.com/s?appId=YOUR_WINDOWS_PHONE_APP_ID");
                }
            }

            // Declining closes the window the same way as the full-version Leave button.
            if (GUI.Button(new Rect(540, 410, 200, 64), "No thanks"))
            {
                hud.Menus = 0;
                UnPauseGame();
                ArenaActive = false;
                AudioSource.PlayClipAtPoint(storeSfx[2], GameObject.Find("Camera").transform.position);
                inter.canInteract = true;
            }
        }
    }
}
