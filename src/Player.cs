/*
 * Holds the player's character state in public fields (level, XP, points, stats, skills, ability
 * ranks, gold, counters and achievements) and provides the methods that change it. Inventory,
 * equipment and three storage chests are kept as strings. Records are joined by '|', and each
 * record is a comma-separated list whose seventh field holds ';'-separated 'id:value' pairs for
 * equipment. Use and Unequip move records between playerItems and playerEquipped, apply or reverse
 * those pairs through the Increase/Decrease methods, and then ask the BuildHero component to
 * rebuild. AddXP feeds CheckForLevelUp and AddGold feeds the gold achievements, and both reach
 * ToggleAchievement, which spawns a notification. Start schedules Replenish to run every two
 * seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
	
public class Player : MonoBehaviour {
	
	// Reference from classes
	public Destiny destiny;

	// Player Details
	public string playerConfig; // color = 0, face = 1, gender = 2
	public string playerName;
	/// <summary>
	/// Inventory as '|'-joined item records, each a comma-separated list. AddItem requires eight
	/// fields, and AddItem, Unequip and Retrieve treat 16 records as full. An empty string still
	/// splits into one element, so each adder here tests for string.Empty and assigns the record
	/// directly; joining would write a leading '|'.
	/// </summary>
	public string playerItems;
	/// <summary>
	/// Chest contents, in the same record format as playerItems. Store and Retrieve reach storage1,
	/// storage2 and storage3 through chest numbers 0, 1 and 2, and only while the PlayerPrefs key
	/// storage1status, storage2status or storage3status holds 1. Store treats 16 records in a chest
	/// as full.
	/// </summary>
	public string storage1;
	public string storage2;
	public string storage3;
	/// <summary>
	/// Equipment slots joined by '|', indexed by an item record's third field parsed as an int. A
	/// free slot is an empty string. Unequip puts an empty string in place of the removed record,
	/// so later slots keep their positions.
	/// </summary>
	public string playerEquipped;
	public int itemHotkey;
	public int spellHotkey;
	public int healthPots;
	public int manaPots;
	public string DungeonData;
	public int CurrentDungeonLevel;
	public int inDungeon;

	// Player Level Details
	public int playerLevel;
	/// <summary>
	/// Cumulative total. Level-ups compare it against fixed thresholds and never subtract from it,
	/// and DeductXP lowers it without lowering playerLevel.
	/// </summary>
	public int playerXP;
	/// <summary>
	/// AddHealth caps this at playerMaxHP, while DeductHealth lets it fall below zero.
	/// </summary>
	public int playerCurrentHP;
	public int playerMaxHP;
	public int playerCurrentMP;
	public int playerMaxMP;
	/// <summary>
	/// AddGold saturates at int.MaxValue instead of wrapping, and DeductGold floors it at zero.
	/// </summary>
	public int totalGold;
	public string questData;

	// Player Skill Points
	public int playerSkillPoint;
	/// <summary>
	/// Five are granted per level by CheckForLevelUp; they are spent through the cost argument of
	/// the stat Increase/Decrease methods.
	/// </summary>
	public int playerStatPoint;
	public int playerAbilityPoint;

	// Player Stat Levels
	public int strengthStat;
	public int dexterityStat;
	public int vitalityStat;
	public int magicStat;

	// Player Skill Levels
	public int swordSkill;
	public int axeSkill;
	public int hammerSkill;
	public int attackMagicSkill;
	public int defenseMagicSkill;
	public int luckSkill;
	public int barterSkill;
	public int bowSkill;
	public int learningSkill;
	public int critStrikeSkill;
	
	// Player Ability Levels
	public int igniteAbility;
	public int waterStrikeAbility;
	public int hurlRockAbility;
	public int waterShieldAbility;
	public int fireballAbility;
	public int iceShardAbility;
	public int tangleAbility;
	public int earthShieldAbility;
	public int fireStrikeAbility;
	public int hailAbility;
	public int spikesAbility;
	public int fireShieldAbility;
	public int magmaWaveAbility;
	public int tsunamiAbility;
	public int earthquakeAbility;
	public int protectAbility;

	// Prefabs
	public GameObject playertf;
	public GameObject itemEmitter;

	// Sounds
	public AudioClip[] sfx;

	// Booleans
	public bool isDead;
	public bool usingBow;
	public bool usingXBow;
	public bool usingMelee;
	public bool autorun;

	/// <summary>
	/// Compared with 1. In that case DeductHealth erases PlayerPrefs on death, and reaching level
	/// 100 also toggles achievement 35.
	/// </summary>
	public int hardcore;

	/// <summary>
	/// goldEarned grows only through AddGold and drives the gold achievements; goldSpent grows by
	/// the full amount passed to DeductGold, even when that exceeds the gold held.
	/// </summary>
	public int goldEarned;
	public int goldSpent;
	public int mobsKilled;
	public int itemsSold;
	public int furthestLevel;
	/// <summary>
	/// Incremented by DeductHealth on every call that leaves HP at or below zero.
	/// </summary>
	public int deaths;
	public int trapsUsed;
	public int questsFinished;

	/// <summary>
	/// Indexed by achievement id. Every id passed to ToggleAchievement must be in range both here
	/// and in achievementIDs, whose entry becomes the notification description.
	/// </summary>
	public List<bool> achievementUnlocked;
	public string[] achievementIDs;
	public string[] achievementDescs;

	// Notifications
	public GameObject notificationObject;

	/// <summary>
	/// Replenish is scheduled by its name as a string, so renaming that method stops regeneration
	/// without a compile error. The first call comes two seconds after Start, then one every two
	/// seconds.
	/// </summary>
	void Start () {
		InvokeRepeating ("Replenish", 2.0f, 2.0f);
		// A missing autorun key reads as 0, so autorun starts off; any nonzero stored value turns
		// it on.
		if (PlayerPrefs.GetInt ("autorun") == 0) {
			autorun = false;
		} else {
			autorun = true;
		}
	}

	/// <summary>
	/// Each block tests only the level it raises from, and the blocks run in ascending order, so
	/// one call can climb several levels. Example: level 1 with 1500 XP passes the first block
	/// (1500 ≥ 847) and then the second (1500 ≥ 1424), and stops at level 3 because 1500 &lt; 2379.
	/// Every level gained adds 5 stat points, 2 skill points and 1 ability point and plays sfx[1].
	/// A new level therefore needs a new block placed in order.
	/// </summary>
	public void CheckForLevelUp () {
		if (playerLevel == 1 && playerXP >= 847) {
			playerLevel = 2;
			AddStatPoints (5);
			AddSkillPoints (2); 
			AddAbilityPoint (1);
			// sfx[1] is the level-up clip, played at the position of the object named Camera.
			// GameObject.Find returns null when no object has that name, and the .transform access
			// then throws.
			AudioSource.PlayClipAtPoint(sfx[1], GameObject.Find("Camera").transform.position);
		}
		
		if (playerLevel == 2 && playerXP >= 1424) {
			playerLevel = 3;
			AddStatPoints (5);
			AddSkillPoints (2); 
			AddAbilityPoint (1);
			AudioSource.PlayClipAtPoint(sfx[1], GameObject.Find("Camera").transform.position);
		}
		
		if (playerLevel == 3 && playerXP >= 2379) {
			playerLevel = 4;
			AddStatPoints (5);
			AddSkillPoints (2); 
			AddAbilityPoint (1);
			AudioSource.PlayClipAtPoint(sfx[1], GameObject.Find("Camera").transform.position);
		}
		
		if (playerLevel == 4 && playerXP >= 3946) {
			playerLevel = 5;
			AddStatPoints (5);
			AddSkillPoints (2); 
			AddAbilityPoint (1);
			AudioSource.PlayClipAtPoint(sfx[1], GameObject.Find("Camera").transform.position);
		}
		
		if (playerLevel == 5 && playerXP >= 6498) {
			playerLevel = 6;
			AddStatPoints (5);
			AddSkillPoints (2); 
			AddAbilityPoint (1);
			AudioSource.PlayClipAtPoint(sfx[1], GameObject.Find("Camera").transform.position);
		}
		
		if (playerLevel == 6 && playerXP >= 10623) {
			playerLevel = 7;
			AddStatPoints (5);
			AddSkillPoints (2); 
			AddAbilityPoint (1);
			AudioSource.PlayClipAtPoint(sfx[1], GameObject.Find("Camera").transform.position);
		}
		
		if (playerLevel == 7 && playerXP >= 17241) {
			playerLevel = 8;
			AddStatPoints (5);
			AddSkillPoints (2); 
			AddAbilityPoint (1);
			AudioSource.PlayClipAtPoint(sfx[1], GameObject.Find("Camera").transform.position);
		}
		
		if (playerLevel == 8 && playerXP >= 27779) {
			playerLevel = 9;
			AddStatPoints (5);
			AddSkillPoints (2); 
			AddAbilityPoint (1);
			AudioSource.PlayClipAtPoint(sfx[1], GameObject.Find("Camera").transform.position);
		}
		
		if (playerLevel == 9 && playerXP >= 44432) {
			playerLevel = 10;
			AddStatPoints (5);
			AddSkillPoints (2); 
			AddAbilityPoint (1);
			AudioSource.PlayClipAtPoint(sfx[1], GameObject.Find("Camera").transform.position);
		}
		
		/* UNLOCKED IN FULL GAME */
		if (!Destiny.isDemo) {
			
			// These blocks run only while Destiny.isDemo is false, so a demo player stops at level
			// 10 whatever their XP. The XP is kept, and a later call after the flag turns false
			// climbs through every threshold already passed.
			if (playerLevel == 10 && playerXP >= 70546) {
				playerLevel = 11;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 11 && playerXP >= 111183) {
				playerLevel = 12;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 12 && playerXP >= 173930) {
				playerLevel = 13;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 13 && playerXP >= 251775) {
				playerLevel = 14;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 14 && playerXP >= 263013) {
				playerLevel = 15;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 15 && playerXP >= 294761) {
				playerLevel = 16;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 16 && playerXP >= 337798) {
				playerLevel = 17;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 17 && playerXP >= 380835) {
				playerLevel = 18;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 18 && playerXP >= 432872) {
				playerLevel = 19;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 19 && playerXP >= 466909) {
				playerLevel = 20;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 20 && playerXP >= 509946) {
				playerLevel = 21;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 21 && playerXP >= 552984) {
				playerLevel = 22;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 22 && playerXP >= 596021) {
				playerLevel = 23;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 23 && playerXP >= 659538) {
				playerLevel = 24;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 24 && playerXP >= 725587) {
				playerLevel = 25;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
				// Reaching 25 uses the one-argument ToggleAchievement, which flips achievement 3
				// rather than setting it. The level guard lets this block run once per climb past
				// 24.
				ToggleAchievement(3);
			}
			
			if (playerLevel == 25 && playerXP >= 791636) {
				playerLevel = 26;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 26 && playerXP >= 857685) {
				playerLevel = 27;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 27 && playerXP >= 923734) {
				playerLevel = 28;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 28 && playerXP >= 989782) {
				playerLevel = 29;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 29 && playerXP >= 1055831) {
				playerLevel = 30;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 30 && playerXP >= 1121880) {
				playerLevel = 31;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 31 && playerXP >= 1208774) {
				playerLevel = 32;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 32 && playerXP >= 1300717) {
				playerLevel = 33;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 33 && playerXP >= 1392659) {
				playerLevel = 34;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 34 && playerXP >= 1484602) {
				playerLevel = 35;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 35 && playerXP >= 1576545) {
				playerLevel = 36;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 36 && playerXP >= 1668488) {
				playerLevel = 37;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 37 && playerXP >= 1760431) {
				playerLevel = 38;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 38 && playerXP >= 1871890) {
				playerLevel = 39;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 39 && playerXP >= 1999642) {
				playerLevel = 40;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 40 && playerXP >= 2127395) {
				playerLevel = 41;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 41 && playerXP >= 2255147) {
				playerLevel = 42;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 42 && playerXP >= 2382899) {
				playerLevel = 43;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 43 && playerXP >= 2510652) {
				playerLevel = 44;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 44 && playerXP >= 2638404) {
				playerLevel = 45;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 45 && playerXP >= 2766156) {
				playerLevel = 46;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 46 && playerXP >= 2893909) {
				playerLevel = 47;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 47 && playerXP >= 3027734) {
				playerLevel = 48;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 48 && playerXP >= 3198893) {
				playerLevel = 49;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 49 && playerXP >= 3370048) {
				playerLevel = 50;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
				// Achievement 4 on reaching 50, also through the flipping overload.
				ToggleAchievement(4);
			}
			
			if (playerLevel == 50 && playerXP >= 3541204) {
				playerLevel = 51;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 51 && playerXP >= 3712359) {
				playerLevel = 52;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 52 && playerXP >= 3883514) {
				playerLevel = 53;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 53 && playerXP >= 4054670) {
				playerLevel = 54;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 54 && playerXP >= 4225825) {
				playerLevel = 55;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 55 && playerXP >= 4396980) {
				playerLevel = 56;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 56 && playerXP >= 4602433) {
				playerLevel = 57;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 57 && playerXP >= 4834834) {
				playerLevel = 58;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 58 && playerXP >= 5067234) {
				playerLevel = 59;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 59 && playerXP >= 5299635) {
				playerLevel = 60;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 60 && playerXP >= 5532035) {
				playerLevel = 61;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 61 && playerXP >= 5764436) {
				playerLevel = 62;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 62 && playerXP >= 5996836) {
				playerLevel = 63;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 63 && playerXP >= 6229237) {
				playerLevel = 64;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 64 && playerXP >= 6487487) {
				playerLevel = 65;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 65 && playerXP >= 6752000) {
				playerLevel = 66;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 66 && playerXP >= 7016513) {
				playerLevel = 67;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 67 && playerXP >= 7281026) {
				playerLevel = 68;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 68 && playerXP >= 7545538) {
				playerLevel = 69;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 69 && playerXP >= 7810051) {
				playerLevel = 70;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 70 && playerXP >= 8074564) {
				playerLevel = 71;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 71 && playerXP >= 8339077) {
				playerLevel = 72;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 72 && playerXP >= 8637166) {
				playerLevel = 73;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 73 && playerXP >= 9050909) {
				playerLevel = 74;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 74 && playerXP >= 9464652) {
				playerLevel = 75;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
				// Achievement 5 on reaching 75.
				ToggleAchievement(5);
			}
			
			if (playerLevel == 75 && playerXP >= 9878396) {
				playerLevel = 76;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 76 && playerXP >= 10292139) {
				playerLevel = 77;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 77 && playerXP >= 10705882) {
				playerLevel = 78;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 78 && playerXP >= 11119652) {
				playerLevel = 79;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 79 && playerXP >= 11533368) {
				playerLevel = 80;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 80 && playerXP >= 11972685) {
				playerLevel = 81;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 81 && playerXP >= 12412931) {
				playerLevel = 82;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 82 && playerXP >= 12853176) {
				playerLevel = 83;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}

			if (playerLevel == 83 && playerXP >= 13293421) {
				playerLevel = 84;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}

			if (playerLevel == 84 && playerXP >= 13733666) {
				playerLevel = 85;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}

			if (playerLevel == 85 && playerXP >= 14210761) {
				playerLevel = 86;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}

			if (playerLevel == 86 && playerXP >= 14754810) {
				playerLevel = 87;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 87 && playerXP >= 15298858) {
				playerLevel = 88;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 88 && playerXP >= 15842906) {
				playerLevel = 89;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 89 && playerXP >= 16386955) {
				playerLevel = 90;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 90 && playerXP >= 16966785) {
				playerLevel = 91;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 91 && playerXP >= 17573608) {
				playerLevel = 92;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 92 && playerXP >= 18180431) {
				playerLevel = 93;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 93 && playerXP >= 18787255) {
				playerLevel = 94;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 94 && playerXP >= 19462627) {
				playerLevel = 95;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 95 && playerXP >= 20181825) {
				playerLevel = 96;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 96 && playerXP >= 20901024) {
				playerLevel = 97;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 97 && playerXP >= 21693940) {
				playerLevel = 98;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}
			
			if (playerLevel == 98 && playerXP >= 22528322) {
				playerLevel = 99;
				AddStatPoints (5);
				AddSkillPoints (2); 
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
			}

			// Level 100 is the last step. XP past 24137891 raises nothing further, though AddXP
			// keeps adding it.
			if (playerLevel == 99 && playerXP >= 24137891) {
				playerLevel = 100;
				AddStatPoints (5);
				AddSkillPoints (2);
				AddAbilityPoint (1);
				AudioSource.PlayClipAtPoint (sfx [1], GameObject.Find ("Camera").transform.position);
				ToggleAchievement (6);
				// Hardcore runs earn achievement 35 on top of achievement 6.
				if (hardcore == 1) {
					ToggleAchievement (35);
				}
			}
		}
	}

	public void AddStatPoints (int amount) {
		playerStatPoint += amount;
	}

	/// <summary>
	/// Subtracts with no lower bound. The stat Increase/Decrease methods route their cost here.
	/// Equipment passes a cost of 0, so gear moves stats without touching points, and a negative
	/// cost would add points back.
	/// </summary>
	public void DeductStatPoints (int amount) {
		playerStatPoint -= amount;
	}

	public void AddSkillPoints (int amount) {
		playerSkillPoint += amount;
	}

	/// <summary>
	/// Same arithmetic for the skill pool, fed by the cost argument of the skill Increase/Decrease
	/// methods.
	/// </summary>
	public void DeductSkillPoints (int amount) {
		playerSkillPoint -= amount;
	}

	public void AddAbilityPoint (int amount) {
		playerAbilityPoint += amount;
	}

	/// <summary>
	/// IncreaseAbility does not touch playerAbilityPoint; the pool changes only through this method
	/// and AddAbilityPoint.
	/// </summary>
	public void DeductAbilityPoint (int amount) {
		playerAbilityPoint -= amount;
	}

	/// <summary>
	/// Clamps after adding. Example: max 1000, current 990, add 20 gives 1010, which is cut back to
	/// 1000.
	/// </summary>
	public void AddHealth (int amount) {
		playerCurrentHP += amount;
		if (playerCurrentHP > playerMaxHP) {
			playerCurrentHP = playerMaxHP;
		}
	}

	/// <summary>
	/// HP is not clamped at zero. Each call that leaves HP at or below zero counts another death
	/// and sets isDead, including a hit on a player already dead.
	/// </summary>
	public void DeductHealth (int amount) {
		playerCurrentHP -= amount;
		if (playerCurrentHP <= 0) {
			deaths += 1;
			isDead = true;
			if (hardcore == 1) {
				// In hardcore mode this removes every PlayerPrefs key, including the storage
				// status flags and the autorun setting that this class reads.
				PlayerPrefs.DeleteAll ();
			}
		}
	}

	/// <summary>
	/// Same cap as AddHealth, against playerMaxMP.
	/// </summary>
	public void AddMana (int amount) {
		playerCurrentMP += amount;
		if (playerCurrentMP > playerMaxMP) {
			playerCurrentMP = playerMaxMP;
		}
	}

	/// <summary>
	/// Floors at zero. Example: 30 MP minus 50 gives -20, which is stored as 0.
	/// </summary>
	public void DeductMana (int amount) {
		playerCurrentMP -= amount;
		if (playerCurrentMP < 0) {
			playerCurrentMP = 0;
		}
	}

	/// <summary>
	/// The only path here that triggers a level check; XP granted by writing playerXP directly is
	/// not seen until the next AddXP call.
	/// </summary>
	public void AddXP (int amount) {
		playerXP += amount;
		CheckForLevelUp ();
	}

	/// <summary>
	/// Lowers XP only. playerLevel is never reduced, so a later level check compares the lower
	/// total against the current level's next threshold.
	/// </summary>
	public void DeductXP (int amount) {
		playerXP -= amount;
	}

	/// <summary>
	/// Each counter is added under checked arithmetic, so an overflow throws and is caught, and the
	/// counter is pinned at int.MaxValue instead of wrapping negative. Example: totalGold
	/// 2147483000 plus 1000 overflows, so totalGold becomes 2147483647.
	/// </summary>
	public void AddGold (int amount) {
		try {
			checked {
				totalGold += amount;
			}
		} catch (System.OverflowException) {
			totalGold = int.MaxValue;
		}
		try {
			checked {
				goldEarned += amount;
			}
		} catch (System.OverflowException) {
			goldEarned = int.MaxValue;
		}
		// Every threshold is re-tested on each call. The two-argument ToggleAchievement changes
		// and notifies only when the stored flag differs, so each gold achievement announces once.
		if (goldEarned >= 500000) {
			ToggleAchievement(19, true);
		}
		if (goldEarned >= 1000000) {
			ToggleAchievement(20, true);
		}
		if (goldEarned >= 2500000) {
			ToggleAchievement(21, true);
		}
		if (goldEarned >= 5000000) {
			ToggleAchievement(22, true);
		}
		if (goldEarned >= 10000000) {
			ToggleAchievement(23, true);
		}
		if (goldEarned >= 50000000) {
			ToggleAchievement(24, true);
		}
		if (goldEarned >= 100000000) {
			ToggleAchievement(25, true);
		}
		if (goldEarned >= 1000000000) {
			ToggleAchievement(26, true);
		}
	}

	/// <summary>
	/// Example: 100 gold and a deduction of 150 leaves totalGold at 0 but adds the full 150 to
	/// goldSpent.
	/// </summary>
	public void DeductGold (int amount) {
		totalGold -= amount;
		if (totalGold <= 0) {
			totalGold = 0;
		}
		goldSpent += amount;
	}

	/// <summary>
	/// amount changes the stat and cost is charged to the stat pool separately; Use passes a cost
	/// of 0 when gear raises stats.
	/// </summary>
	public void IncreaseStrength (int amount, int cost) {
		strengthStat += amount;
		DeductStatPoints (cost);
	}

	public void IncreaseMagic (int amount, int cost) {
		magicStat += amount;
		DeductStatPoints (cost);
	}

	public void IncreaseDexterity (int amount, int cost) {
		dexterityStat += amount;
		DeductStatPoints (cost);
	}

	public void IncreaseVitality (int amount, int cost) {
		vitalityStat += amount;
		DeductStatPoints (cost);
	}

	/// <summary>
	/// Lowers the stat and still passes cost to DeductStatPoints, so a positive cost spends points
	/// here too; Unequip passes 0.
	/// </summary>
	public void DecreaseStrength (int amount, int cost) {
		strengthStat -= amount;
		DeductStatPoints (cost);
	}

	public void DecreaseMagic (int amount, int cost) {
		magicStat -= amount;
		DeductStatPoints (cost);
	}

	public void DecreaseDexterity (int amount, int cost) {
		dexterityStat -= amount;
		DeductStatPoints (cost);
	}

	public void DecreaseVitality (int amount, int cost) {
		vitalityStat -= amount;
		DeductStatPoints (cost);
	}

	/// <summary>
	/// The skill pairs follow the stat pattern: amount moves the skill, and cost goes to
	/// DeductSkillPoints.
	/// </summary>
	public void IncreaseSwordSkill (int amount, int cost) {
		swordSkill += amount;
		DeductSkillPoints (cost);
	}

	public void DecreaseSwordSkill (int amount, int cost) {
		swordSkill -= amount;
		DeductSkillPoints (cost);
	}

	public void IncreaseAxeSkill (int amount, int cost) {
		axeSkill += amount;
		DeductSkillPoints (cost);
	}

	public void DecreaseAxeSkill (int amount, int cost) {
		axeSkill -= amount;
		DeductSkillPoints (cost);
	}

	public void IncreaseHammerSkill (int amount, int cost) {
		hammerSkill += amount;
		DeductSkillPoints (cost);
	}

	public void DecreaseHammerSkill (int amount, int cost) {
		hammerSkill -= amount;
		DeductSkillPoints (cost);
	}

	public void IncreaseAttackMagic (int amount, int cost) {
		attackMagicSkill += amount;
		DeductSkillPoints (cost);
	}

	public void DecreaseAttackMagic (int amount, int cost) {
		attackMagicSkill -= amount;
		DeductSkillPoints (cost);
	}

	public void IncreaseDefenseMagic (int amount, int cost) {
		defenseMagicSkill += amount;
		DeductSkillPoints (cost);
	}

	public void DecreaseDefenseMagic (int amount, int cost) {
		defenseMagicSkill -= amount;
		DeductSkillPoints (cost);
	}

	public void IncreaseLuckSkill (int amount, int cost) {
		luckSkill += amount;
		DeductSkillPoints (cost);
	}

	public void DecreaseLuckSkill (int amount, int cost) {
		luckSkill -= amount;
		DeductSkillPoints (cost);
	}
	
	public void IncreaseBarterSkill (int amount, int cost) {
		barterSkill += amount;
		DeductSkillPoints (cost);
	}
	
	public void DecreaseBarterSkill (int amount, int cost) {
		barterSkill -= amount;
		DeductSkillPoints (cost);
	}
	
	public void IncreaseBowSkill (int amount, int cost) {
		bowSkill += amount;
		DeductSkillPoints (cost);
	}
	
	public void DecreaseBowSkill (int amount, int cost) {
		bowSkill -= amount;
		DeductSkillPoints (cost);
	}
	
	public void IncreaseLearningSkill (int amount, int cost) {
		learningSkill += amount;
		DeductSkillPoints (cost);
	}
	
	public void DecreaseLearningSkill (int amount, int cost) {
		learningSkill -= amount;
		DeductSkillPoints (cost);
	}

	public void IncreaseCritSkill (int amount, int cost) {
		critStrikeSkill += amount;
		DeductSkillPoints (cost);
	}

	public void DecreaseCritSkill (int amount, int cost) {
		critStrikeSkill -= amount;
		DeductSkillPoints (cost);
	}

	/// <summary>
	/// Ids 0 through 15 map to the sixteen ability fields. Any other id changes nothing but still
	/// runs the completion check below. amount is added with no cap, and ability points are not
	/// spent here.
	/// </summary>
	public void IncreaseAbility(int id, int amount) {
		switch (id) {
		case 0:
			igniteAbility += amount;
			break;
		case 1:
			waterStrikeAbility += amount;
			break;
		case 2:
			hurlRockAbility += amount;
			break;
		case 3:
			waterShieldAbility += amount;
			break;
		case 4:
			fireballAbility += amount;
			break;
		case 5:
			iceShardAbility += amount;
			break;
		case 6:
			tangleAbility += amount;
			break;
		case 7:
			earthShieldAbility += amount;
			break;
		case 8:
			fireStrikeAbility += amount;
			break;
		case 9:
			hailAbility += amount;
			break;
		case 10:
			spikesAbility += amount;
			break;
		case 11:
			fireShieldAbility += amount;
			break;
		case 12:
			magmaWaveAbility += amount;
			break;
		case 13:
			tsunamiAbility += amount;
			break;
		case 14:
			earthquakeAbility += amount;
			break;
		case 15:
			protectAbility += amount;
			break;
		}
		// Check for all abilitys
		if (igniteAbility == 6 && waterStrikeAbility == 6 && hurlRockAbility == 6 && waterShieldAbility == 6 && fireballAbility == 6 && iceShardAbility == 6 && tangleAbility == 6 && earthShieldAbility == 6 && fireStrikeAbility == 6 && hailAbility == 6 && spikesAbility == 6 && fireShieldAbility == 6 && magmaWaveAbility == 7 && tsunamiAbility == 7 && earthquakeAbility == 7 && protectAbility == 7) {
			// Needs exact ranks compared with ==: 6 for the first twelve abilities and 7 for the
			// last four. This uses the flipping overload, so every call that finds this state
			// flips achievement 7 again.
			ToggleAchievement(7);
		}
	}

	/// <summary>
	/// Uses the same id mapping as IncreaseAbility. An unknown id returns 0, which is
	/// indistinguishable from an unlearned ability.
	/// </summary>
	public int GetAbilityLevel(int id) {
		switch (id) {
		case 0:
			return igniteAbility;
		case 1:
			return waterStrikeAbility;
		case 2:
			return hurlRockAbility;
		case 3:
			return waterShieldAbility;
		case 4:
			return fireballAbility;
		case 5:
			return iceShardAbility;
		case 6:
			return tangleAbility;
		case 7:
			return earthShieldAbility;
		case 8:
			return fireStrikeAbility;
		case 9:
			return hailAbility;
		case 10:
			return spikesAbility;
		case 11:
			return fireShieldAbility;
		case 12:
			return magmaWaveAbility;
		case 13:
			return tsunamiAbility;
		case 14:
			return earthquakeAbility;
		case 15:
			return protectAbility;
		}
		return 0;
	}

	/// <summary>
	/// Runs from the InvokeRepeating call in Start. It acts only when the player is alive and
	/// Application.loadedLevel, the build index of the last loaded scene, is 4 or 5.
	/// </summary>
	public void Replenish () {
		// Autorestore during battle
		if (!isDead && (Application.loadedLevel == 4 || Application.loadedLevel == 5)) {
			// Plays this only when the player is at half health
			if (playerCurrentHP <= playerMaxHP / 2) {
				// sfx[2] plays on every tick while HP is at or below half of max. Integer division
				// rounds the half down: max 101 gives 50.
				AudioSource.PlayClipAtPoint(sfx[2], GameObject.Find("Camera").transform.position);
			}
			// Restores one fiftieth of each maximum per tick, rounded down by integer division.
			// Max HP 1000 regains 20 every two seconds, and a max below 50 regains nothing.
			AddHealth(playerMaxHP / 50);
			AddMana(playerMaxMP / 50);
		}
	}

	/// <summary>
	/// Overloads object.GetType by its int parameter, so calling GetType() with no argument still
	/// returns the runtime Type. Ids 0 through 12 map to display names, and any other id returns an
	/// empty string.
	/// </summary>
	public string GetType(int typeID) {
		switch (typeID) {
		case 0:
			return "Chest";
		case 1:
			return "Helmet";
		case 2:
			return "Feet";
		case 3:
			return "Hands";
		case 4:
			return "Legs";
		case 5:
			return "Ring";
		case 6:
			return "Necklace";
		case 7:
			return "Weapon";
		case 8:
			return "Consumable";
		case 9:
			return "Quest Item";
		case 10:
			return "Shield";
		case 11:
			return "Shoulder";
		case 12:
			return "Much Legendary, Such Sword";
		}
		return string.Empty;
	}

	/// <summary>
	/// Rejects any record that does not split into exactly eight comma-separated fields. Example:
	/// "a,b" gives two fields and is ignored without sound.
	/// </summary>
	public void AddItem(string data) {
		string[] fields = data.Split(',');

		if (fields.Length != 8) {
			// do nothing, data is not legit
			return;
		}
		
		// Gets the amount of items
		string[] items = playerItems.Split('|');
		// A full inventory plays sfx[0], and the record is dropped rather than queued.
		if (items.Length == 16) {
			AudioSource.PlayClipAtPoint (sfx [0], GameObject.Find ("Camera").transform.position);
		} else {
			{
				// Splitting an empty inventory yields one empty element. Appending to it would
				// store "|record", so the record replaces the empty string instead.
				if (playerItems == string.Empty) {
					playerItems = data;
				} else {
					// add id of item to temporary string, create new array with that information
					List<string> itemList = new List<string> (items);
					itemList.Add (data);
					playerItems = string.Join ("|", itemList.ToArray ());
				}
			}
		}
	}

	/// <summary>
	/// Index must be within the current record count, or List.RemoveAt throws
	/// ArgumentOutOfRangeException. Removing the only record leaves an empty string, which the
	/// adders recognise as an empty inventory.
	/// </summary>
	public void RemoveItem(int index) {
		// Gets the amount of items
		string[] items = playerItems.Split('|');
		
		// remove item
		List<string> itemList = new List<string>(items);
		itemList.RemoveAt(index);
		playerItems = string.Join("|", itemList.ToArray());
	}

	/// <summary>
	/// The inventory is checked first because the removed record goes back through AddItem. A full
	/// inventory aborts before any stat changes.
	/// </summary>
	public void Unequip (int index) {
		string[] items = playerItems.Split ('|');
		// doesn't matter item wont even be added
		if (items.Length == 16) {
			AudioSource.PlayClipAtPoint(sfx[0], GameObject.Find("Camera").transform.position);
			Debug.Log("Inventory is full! Cannot unequip item!");
		} else {
			// On an empty slot the split yields a single field, so item[6] throws
			// IndexOutOfRangeException. A non-numeric value in any pair makes Convert.ToInt32
			// throw FormatException.
			string[] equippedItems = playerEquipped.Split ('|');
			// Split by commas
			string[] item = equippedItems [index].Split(',');	
			// Split by ;
			string[] attributesArray = item [6].Split(';');
			
			// Split again so we can check it
			Debug.Log(item[6]);
			// Reverses each 'id:value' pair: ids 2 to 5 map to strength, magic, dexterity and
			// vitality, and 14 to 20 to the barter, learning, bow, luck, crit, attack magic and
			// defense magic skills. Other ids are skipped. Cost is 0, so no points move.
			foreach(string attribute in attributesArray) {
				string[] v = attribute.Split(':');
				if(v[0] == "2") {
					DecreaseStrength(Convert.ToInt32(v[1]), 0);
				}
				if(v[0] == "3") {
					DecreaseMagic(Convert.ToInt32(v[1]), 0);
				}
				if(v[0] == "4") {
					DecreaseDexterity(Convert.ToInt32(v[1]), 0);
				}
				if(v[0] == "5") {
					DecreaseVitality(Convert.ToInt32(v[1]), 0);
				}
				if(v[0] == "14") {
					DecreaseBarterSkill(Convert.ToInt32(v[1]), 0);
				}
				if(v[0] == "15") {
					DecreaseLearningSkill(Convert.ToInt32(v[1]), 0);
				}
				if(v[0] == "16") {
					DecreaseBowSkill(Convert.ToInt32(v[1]), 0);
				}
				if(v[0] == "17") {
					DecreaseLuckSkill(Convert.ToInt32(v[1]), 0);
				}
				if(v[0] == "18") {
					DecreaseCritSkill(Convert.ToInt32(v[1]), 0);
				}
				if(v[0] == "19") {
					DecreaseAttackMagic(Convert.ToInt32(v[1]), 0);
				}
				if(v[0] == "20") {
					DecreaseDefenseMagic(Convert.ToInt32(v[1]), 0);
				}
			}

			// RemoveAt followed by Insert of an empty string keeps the slot count unchanged.
			List<string> itemList = new List<string> (equippedItems);
			itemList.RemoveAt (index);
			itemList.Insert (index, string.Empty);
			playerEquipped = string.Join ("|", itemList.ToArray ());
			// Rejoining the split fields rebuilds the original record, which AddItem then checks
			// for eight fields again.
			AddItem (string.Join(",", item));
			// Needs an object named Player carrying a BuildHero component; BuildChar is called
			// after the string and stat changes are complete.
			BuildHero b = GameObject.Find ("Player").GetComponent<BuildHero> ();
			b.BuildChar ();
		}
	}

	/// <summary>
	/// A third field of "8" marks a consumable. Any other value is parsed as the equipment slot
	/// index, and the record is equipped there, or swapped with the record already in that slot.
	/// </summary>
	public void Use (int InvIndex) {
		string[] items = playerItems.Split ('|');
		// Split by commas
		string[] item = items [InvIndex].Split(',');
		string[] equippedItems = playerEquipped.Split ('|');

		// For consumables the seventh field selects the effect: "6" restores 500 HP and "7"
		// restores 250 MP. Any other value consumes the item with no effect.
		if (item [2] == "8") {
			if (item [6] == "6") {
				AddHealth (500);
			}
			if (item [6] == "7") {
				AddMana (250);
			}
			// The sixth field is a stack count. A count of 1 removes the record; otherwise it is
			// decremented in place, so "3" becomes "2" and the record keeps its index.
			if (Convert.ToInt32(item[5]) == 1) {
				RemoveItem (InvIndex);
			} else {
				int j = Convert.ToInt32(item [5]);
				j -= 1;
				item [5] = j.ToString ();
				items [InvIndex] = string.Join (",", item);
				playerItems = string.Join ("|", items);
			}
		} else {
			Debug.Log("Total Equipment slots: " + equippedItems.Length + " ItemType: " + item[2]);
			// playerEquipped must split into more entries than the slot index, or the array access
			// throws.
			if (equippedItems [Convert.ToInt32(item[2])] == string.Empty) {
				// The slot is written and playerEquipped joined before RemoveItem re-splits
				// playerItems; the two strings are independent, so this order does not shift
				// either index.
				equippedItems [Convert.ToInt32(item[2])] = items[InvIndex];
				playerEquipped = string.Join("|", equippedItems);
				RemoveItem (InvIndex);
				string[] attributesArray = item [6].Split(';');
				foreach (string attribute in attributesArray) {
					string[] v = attribute.Split(':');
					if (v [0] == "2") {
						IncreaseStrength (Convert.ToInt32 (v [1]), 0);
					}
					if (v [0] == "3") {
						IncreaseMagic (Convert.ToInt32 (v [1]), 0);
					}
					if (v [0] == "4") {
						IncreaseDexterity (Convert.ToInt32 (v [1]), 0);
					}
					if (v [0] == "5") {
						IncreaseVitality (Convert.ToInt32 (v [1]), 0);
					}
					if (v [0] == "14") {
						IncreaseBarterSkill (Convert.ToInt32 (v [1]), 0);
					}
					if (v [0] == "15") {
						IncreaseLearningSkill (Convert.ToInt32 (v [1]), 0);
					}
					if (v [0] == "16") {
						IncreaseBowSkill (Convert.ToInt32 (v [1]), 0);
					}
					if (v [0] == "17") {
						IncreaseLuckSkill (Convert.ToInt32 (v [1]), 0);
					}
					if (v [0] == "18") {
						IncreaseCritSkill (Convert.ToInt32 (v [1]), 0);
					}
					if (v [0] == "19") {
						IncreaseAttackMagic (Convert.ToInt32 (v [1]), 0);
					}
					if (v [0] == "20") {
						IncreaseDefenseMagic (Convert.ToInt32 (v [1]), 0);
					}
				}
				BuildHero b = GameObject.Find ("Player").GetComponent<BuildHero> ();
				b.BuildChar ();
			} else  {
				// Swap in place inside the already-split arrays. The inventory keeps its record
				// count, so no full check is needed, and the new item lands at the same index.
				string equippedItem = equippedItems[Convert.ToInt32(item[2])];
				string usedItem = items[InvIndex];
				equippedItems[Convert.ToInt32(item[2])] = usedItem;
				items[InvIndex] = equippedItem;
				string[] attributesArray = item [6].Split(';');
				foreach (string attribute in attributesArray) {
					string[] v = attribute.Split(':');
					if(v[0] == "2") {
						IncreaseStrength(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "3") {
						IncreaseMagic(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "4") {
						IncreaseDexterity(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "5") {
						IncreaseVitality(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "14") {
						IncreaseBarterSkill(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "15") {
						IncreaseLearningSkill(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "16") {
						IncreaseBowSkill(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "17") {
						IncreaseLuckSkill(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "18") {
						IncreaseCritSkill(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "19") {
						IncreaseAttackMagic(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "20") {
						IncreaseDefenseMagic(Convert.ToInt32(v[1]), 0);
					}
				}
				// The outgoing record's pairs are reversed after the incoming pairs are applied.
				// The net change is the same in either order because every change is a plain
				// addition or subtraction.
				string[] equippedFields = equippedItem.Split(',');
				string[] equippedAttributes = equippedFields[6].Split(';');
				foreach(string attribute in equippedAttributes) {
					Debug.Log(attribute);
					string[] v = attribute.Split(':');
					if(v[0] == "2") {
						DecreaseStrength(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "3") {
						DecreaseMagic(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "4") {
						DecreaseDexterity(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "5") {
						DecreaseVitality(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "14") {
						DecreaseBarterSkill(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "15") {
						DecreaseLearningSkill(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "16") {
						DecreaseBowSkill(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "17") {
						DecreaseLuckSkill(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "18") {
						DecreaseCritSkill(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "19") {
						DecreaseAttackMagic(Convert.ToInt32(v[1]), 0);
					}
					if(v[0] == "20") {
						DecreaseDefenseMagic(Convert.ToInt32(v[1]), 0);
					}
				}
				// Both strings are rebuilt from the edited arrays only after both stat passes have
				// finished.
				playerItems = string.Join("|", items);
				playerEquipped = string.Join("|", equippedItems);
				BuildHero b = GameObject.Find ("Player").GetComponent<BuildHero> ();
				b.BuildChar ();
			}
		}
	}

	/// <summary>
	/// Instantiates itemEmitter at pos, attaches a DroppedItem, and hands it the whole record; the
	/// label is the record's first field.
	/// </summary>
	public void DropItem(string itemString, Vector3 pos) {
		// split string
		string[] parts = itemString.Split(',');
		// Instantiate item emitter
		GameObject g = Instantiate (itemEmitter, pos, Quaternion.identity) as GameObject;
		DroppedItem droppedItem = g.AddComponent<DroppedItem>();
		droppedItem.isGold = false;
		droppedItem.itemString = itemString;
		droppedItem.itemLabel = parts[0];
	}

	/// <summary>
	/// Compares the first field of each inventory record, then of each equipped slot, with ordinal
	/// string equality. An empty inventory or free slot splits to a single empty field, so an empty
	/// itemName matches it.
	/// </summary>
	public bool CheckForItem(string itemName) {
		string[] items = playerItems.Split('|');
		
		foreach(string item in items) {
			string[] fields = item.Split(',');
			// Check if it is the same item
			if(fields[0] == itemName) {
				// Return true, we have the item
				return true;
			}
		}

		string[] itemsEquipped = playerEquipped.Split('|');
		foreach(string item2 in itemsEquipped) {
			string[] equippedFields = item2.Split(',');
			// Check if it is the same item
			if(equippedFields[0] == itemName) {
				// Return true, we have the item
				return true;
			}
		}
		
		// else dont have the item
		return false;
	}

	/// <summary>
	/// The record is appended to the end of the inventory and then removed from the chest, so the
	/// chest's later records shift down by one. A chest number without its status flag set to 1
	/// leaves everything unchanged.
	/// </summary>
	public void Retrieve (int index, int chest) {
		// The inventory holds 16 records; when it is full, sfx[0] plays and the chest is left as is.
		if (playerItems.Split ('|').Length == 16) {
			AudioSource.PlayClipAtPoint (sfx [0], GameObject.Find ("Camera").transform.position);
			return;
		}
		// Chest 0, 1 and 2 read storage1, storage2 and storage3, each gated by its own PlayerPrefs
		// status key. The three branches differ only in those names.
		if (chest == 0 && PlayerPrefs.GetInt ("storage1status") == 1) {
			string[] chestItems = storage1.Split ('|');
			string item = chestItems [index];
			{
				if (playerItems == string.Empty) {
					playerItems = item;
				} else {
					// add id of item to temporary string, create new array with that information
					List<string> itemList = new List<string> (playerItems.Split ('|'));
					itemList.Add (item);
					playerItems = string.Join ("|", itemList.ToArray ());
				}
			}
			// The chest string is rebuilt from the split taken before the inventory changed, so
			// index still points at the record that was moved.
			List<string> chestList = new List<string> (chestItems);
			chestList.RemoveAt (index);
			storage1 = string.Join ("|", chestList.ToArray ());
		} else if (chest == 1 && PlayerPrefs.GetInt ("storage2status") == 1) {
			string[] chestItems = storage2.Split ('|');
			string item = chestItems [index];
			{
				if (playerItems == string.Empty) {
					playerItems = item;
				} else {
					// add id of item to temporary string, create new array with that information
					List<string> itemList = new List<string> (playerItems.Split ('|'));
					itemList.Add (item);
					playerItems = string.Join ("|", itemList.ToArray ());
				}
			}
			List<string> chestList = new List<string> (chestItems);
			chestList.RemoveAt (index);
			storage2 = string.Join ("|", chestList.ToArray ());
		} else if (chest == 2 && PlayerPrefs.GetInt ("storage3status") == 1) {
			string[] chestItems = storage3.Split ('|');
			string item = chestItems [index];
			{
				if (playerItems == string.Empty) {
					playerItems = item;
				} else {
					// add id of item to temporary string, create new array with that information
					List<string> itemList = new List<string> (playerItems.Split ('|'));
					itemList.Add (item);
					playerItems = string.Join ("|", itemList.ToArray ());
				}
			}
			List<string> chestList = new List<string> (chestItems);
			chestList.RemoveAt (index);
			storage3 = string.Join ("|", chestList.ToArray ());
		}
	}
	
	/// <summary>
	/// The record at InvIndex is read before the chest and flag checks, so an out-of-range index
	/// throws even when the chest is locked.
	/// </summary>
	public void Store (int InvIndex, int storage) {
		string[] storeItem = playerItems.Split ('|');
		string item = storeItem [InvIndex];
		if (storage == 0 && PlayerPrefs.GetInt ("storage1status") == 1) {
			// A chest holding 16 records plays sfx[0] and leaves both the chest and the inventory
			// untouched.
			if (storage1.Split ('|').Length == 16) {
				AudioSource.PlayClipAtPoint (sfx [0], GameObject.Find ("Camera").transform.position);
			} else {
				if (storage1 == string.Empty) {
					storage1 = item;
				} else {
					// add id of item to temporary string, create new array with that information
					List<string> itemList = new List<string> (storage1.Split ('|'));
					itemList.Add (item);
					storage1 = string.Join ("|", itemList.ToArray ());
				}
				{
					// The record leaves the inventory only after it has been added to the chest,
					// and the remaining list comes from the split taken at the start.
					List<string> remainingItems = new List<string> (storeItem);
					remainingItems.RemoveAt (InvIndex);
					playerItems = string.Join ("|", remainingItems.ToArray ());
				}
			}
		} else if (storage == 1 && PlayerPrefs.GetInt ("storage2status") == 1) {
			if (storage2.Split ('|').Length == 16) {
				AudioSource.PlayClipAtPoint (sfx [0], GameObject.Find ("Camera").transform.position);
			} else {
				if (storage2 == string.Empty) {
					storage2 = item;
				} else {
					// add id of item to temporary string, create new array with that information
					List<string> itemList = new List<string> (storage2.Split ('|'));
					itemList.Add (item);
					storage2 = string.Join ("|", itemList.ToArray ());
				}
				{
					List<string> remainingItems = new List<string> (storeItem);
					remainingItems.RemoveAt (InvIndex);
					playerItems = string.Join ("|", remainingItems.ToArray ());
				}
			}
		} else if (storage == 2 && PlayerPrefs.GetInt ("storage3status") == 1) {
			if (storage3.Split ('|').Length == 16) {
				AudioSource.PlayClipAtPoint (sfx [0], GameObject.Find ("Camera").transform.position);
			} else {
				if (storage3 == string.Empty) {
					storage3 = item;
				} else {
					// add id of item to temporary string, create new array with that information
					List<string> itemList = new List<string> (storage3.Split ('|'));
					itemList.Add (item);
					storage3 = string.Join ("|", itemList.ToArray ());
				}
				{
					List<string> remainingItems = new List<string> (storeItem);
					remainingItems.RemoveAt (InvIndex);
					playerItems = string.Join ("|", remainingItems.ToArray ());
				}
			}
		}
	}

	// Toggle

	public void ToggleAchievement(int id) {
		// Flips the flag, so a second call for the same id turns it back off. The notification is
		// shown on every call whichever way the flag moves, using notificationObject, which needs
		// a Notification component, and the achievementIDs entry as its description.
		achievementUnlocked [id] = !achievementUnlocked [id];
		GameObject notification = Instantiate (notificationObject) as GameObject;
		notification.GetComponent<Notification> ().notificationTitle = "Achievement Unlocked!";
		notification.GetComponent<Notification> ().notificationDesc = achievementIDs [id];
	}

	// One way toggle

	public void ToggleAchievement(int id, bool status) {
		// Writes status and notifies only when the stored flag differs from it. Repeated calls
		// with the same status do nothing, and the title is the same whichever status is written.
		if (achievementUnlocked [id] != status) {
			achievementUnlocked [id] = status;
			GameObject notification = Instantiate (notificationObject) as GameObject;
			notification.GetComponent<Notification> ().notificationTitle = "Achievement Unlocked!";
			notification.GetComponent<Notification> ().notificationDesc = achievementIDs [id];
		}
	}

}
