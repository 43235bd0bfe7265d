/*
 * Loads the saved game into the shared Player object when the scene starts, and writes it back
 * when SaveGame is called. Both directions use Unity PlayerPrefs with one key per Player field,
 * plus two keys for the uid and sid fields here. Awake runs before any component's Start, so other
 * scripts that read Player in Start see the loaded values. Achievements are stored as one
 * comma-separated string of "1" and "0" flags, one per list entry. Awake also turns on hard
 * shadows for the directional light when the realtimeShadows preference is 1.
 */
using UnityEngine;

public class Destiny : MonoBehaviour {
	public Player player;
	public static bool amazonBuild;
	private float startTime;
	private float elapsedTime;
	public string hashKey;
	public int uid;
	public string sid;
	public static bool isDemo = false;
	
	/// <summary>
	/// Needs the player field assigned before the scene runs. A key that was never written reads as
	/// 0 from GetInt or as an empty string from GetString, so a first run starts from zeros and
	/// empty strings. SaveGame does not write playerConfig, hardcore or realtimeShadows.
	/// </summary>
	public void Awake(){
		// load playerConfig info
		player.playerConfig = PlayerPrefs.GetString("playerConfig");
		
		// load playerInfo
		player.playerName                  = PlayerPrefs.GetString("playerName");
		player.playerItems                 = PlayerPrefs.GetString("playerItems");
		player.playerEquipped              = PlayerPrefs.GetString("playerEquipped");
		player.CurrentDungeonLevel         = PlayerPrefs.GetInt("CurrentDungeonLevel");
		player.playerLevel                 = PlayerPrefs.GetInt("playerLevel");
		player.playerXP                    = PlayerPrefs.GetInt("playerXP");
		player.playerCurrentHP             = PlayerPrefs.GetInt("playerCurrentHP");
		player.playerMaxHP                 = PlayerPrefs.GetInt("playerMaxHP");
		player.playerCurrentMP             = PlayerPrefs.GetInt("playerCurrentMP");
		player.playerMaxMP                 = PlayerPrefs.GetInt("playerMaxMP");
		player.playerSkillPoint            = PlayerPrefs.GetInt("playerSkillPoint");
		player.playerStatPoint             = PlayerPrefs.GetInt("playerStatPoint");
		player.playerAbilityPoint          = PlayerPrefs.GetInt("playerAbilityPoint");
		player.strengthStat                = PlayerPrefs.GetInt("strengthStat");
		player.dexterityStat               = PlayerPrefs.GetInt("dexterityStat");
		player.vitalityStat                = PlayerPrefs.GetInt("vitalityStat");
		player.magicStat                   = PlayerPrefs.GetInt("magicStat");
		player.totalGold                   = PlayerPrefs.GetInt("totalGold");
		player.swordSkill                  = PlayerPrefs.GetInt("swordSkill");
		player.axeSkill                    = PlayerPrefs.GetInt("axeSkill");
		player.hammerSkill                 = PlayerPrefs.GetInt("hammerSkill");
		player.attackMagicSkill            = PlayerPrefs.GetInt("attackMagicSkill");
		player.defenseMagicSkill           = PlayerPrefs.GetInt("defenseMagicSkill");
		player.luckSkill                   = PlayerPrefs.GetInt("luckSkill");
		player.barterSkill                 = PlayerPrefs.GetInt("barterSkill");
		player.bowSkill                	   = PlayerPrefs.GetInt("bowSkill");
		player.learningSkill   	           = PlayerPrefs.GetInt("learningSkill");
		player.critStrikeSkill             = PlayerPrefs.GetInt("critStrikeSkill");
		player.igniteAbility	           = PlayerPrefs.GetInt("igniteAbility");
		player.waterStrikeAbility	       = PlayerPrefs.GetInt("waterStrikeAbility");
		player.hurlRockAbility	           = PlayerPrefs.GetInt("hurlRockAbility");
		player.waterShieldAbility	       = PlayerPrefs.GetInt("waterShieldAbility");
		player.fireballAbility	           = PlayerPrefs.GetInt("fireballAbility");
		player.iceShardAbility    	       = PlayerPrefs.GetInt("iceShardAbility");
		player.tangleAbility	           = PlayerPrefs.GetInt("tangleAbility");
		player.earthShieldAbility    	   = PlayerPrefs.GetInt("earthShieldAbility");
		player.fireStrikeAbility	       = PlayerPrefs.GetInt("fireStrikeAbility");
		player.hailAbility	               = PlayerPrefs.GetInt("hailAbility");
		player.spikesAbility	           = PlayerPrefs.GetInt("spikesAbility");
		player.fireShieldAbility	       = PlayerPrefs.GetInt("fireShieldAbility");
		player.magmaWaveAbility	           = PlayerPrefs.GetInt("magmaWaveAbility");
		player.tsunamiAbility	           = PlayerPrefs.GetInt("tsunamiAbility");
		player.earthquakeAbility    	   = PlayerPrefs.GetInt("earthquakeAbility");
		player.protectAbility	           = PlayerPrefs.GetInt("protectAbility");
		player.itemHotkey                  = PlayerPrefs.GetInt("itemHotkey");
		player.spellHotkey                 = PlayerPrefs.GetInt("spellHotkey");
		player.questData                   = PlayerPrefs.GetString("questData");
		player.healthPots                  = PlayerPrefs.GetInt("healthPots");
		player.manaPots                    = PlayerPrefs.GetInt("manaPots");
		player.storage1                    = PlayerPrefs.GetString("storage1");
		player.storage2                    = PlayerPrefs.GetString("storage2");
		player.storage3                    = PlayerPrefs.GetString("storage3");
		player.hardcore                    = PlayerPrefs.GetInt("hardcore");
		// These two values are kept on this component rather than on Player, and SaveGame writes
		// them back under the same keys.
		uid                                = PlayerPrefs.GetInt("ahuid");
		sid                                = PlayerPrefs.GetString("ahsid");
		
		// load char stats
		player.goldEarned                  = PlayerPrefs.GetInt("goldEarned");
		player.goldSpent                   = PlayerPrefs.GetInt("goldSpent");
		player.mobsKilled                  = PlayerPrefs.GetInt("mobsKilled");
		player.itemsSold                   = PlayerPrefs.GetInt("itemsSold");
		player.furthestLevel               = PlayerPrefs.GetInt("furthestLevel");
		player.deaths                      = PlayerPrefs.GetInt("deaths");
		player.trapsUsed                   = PlayerPrefs.GetInt("trapsUsed");
		player.questsFinished              = PlayerPrefs.GetInt("questsFinished");
		
		// load achievements
		string[] achievements = PlayerPrefs.GetString("achievements").Split(','); 
		foreach(string s in achievements){
			// Only the exact text "1" counts as unlocked. Any other piece, including a blank one,
			// is stored as false.
			if(s == "1"){
				player.achievementUnlocked.Add(true);
			}else{
				player.achievementUnlocked.Add(false);
			}
		}
		
		// setup realtime shadows
		if(PlayerPrefs.GetInt("realtimeShadows") == 1){
			// Uses the legacy light shortcut on GameObject. Find returns null when no object has
			// this exact name, so the scene must contain "Directional Light" whenever the
			// preference is 1.
			GameObject.Find("Directional Light").light.shadows = LightShadows.Hard;
		}
	}

	/// <summary>
	/// Mirrors the keys Awake reads. Values take effect in the PlayerPrefs cache at once, and the
	/// Save call at the end writes them to storage.
	/// </summary>
	public void SaveGame(){
		// save playerInfo
		PlayerPrefs.SetString("playerName", player.playerName);
		PlayerPrefs.SetString("playerItems", player.playerItems);
		PlayerPrefs.SetString("playerEquipped", player.playerEquipped);
		PlayerPrefs.SetInt("CurrentDungeonLevel", player.CurrentDungeonLevel);
		PlayerPrefs.SetInt("playerLevel", player.playerLevel);
		PlayerPrefs.SetInt("playerXP", player.playerXP);
		PlayerPrefs.SetInt("playerCurrentHP", player.playerCurrentHP);
		PlayerPrefs.SetInt("playerMaxHP", player.playerMaxHP);
		PlayerPrefs.SetInt("playerCurrentMP", player.playerCurrentMP);
		PlayerPrefs.SetInt("playerMaxMP", player.playerMaxMP);
		PlayerPrefs.SetInt("playerSkillPoint", player.playerSkillPoint);
		PlayerPrefs.SetInt("playerStatPoint", player.playerStatPoint);
		PlayerPrefs.SetInt("playerAbilityPoint", player.playerAbilityPoint);
		PlayerPrefs.SetInt("strengthStat", player.strengthStat);
		PlayerPrefs.SetInt("dexterityStat", player.dexterityStat);
		PlayerPrefs.SetInt("vitalityStat", player.vitalityStat);
		PlayerPrefs.SetInt("magicStat", player.magicStat);
		PlayerPrefs.SetInt("totalGold", player.totalGold);
		PlayerPrefs.SetInt("swordSkill", player.swordSkill);
		PlayerPrefs.SetInt("axeSkill", player.axeSkill);
		PlayerPrefs.SetInt("hammerSkill", player.hammerSkill);
		PlayerPrefs.SetInt("attackMagicSkill", player.attackMagicSkill);
		PlayerPrefs.SetInt("defenseMagicSkill", player.defenseMagicSkill);
		PlayerPrefs.SetInt("luckSkill", player.luckSkill);
		PlayerPrefs.SetInt("barterSkill", player.barterSkill);
		PlayerPrefs.SetInt("bowSkill", player.bowSkill);
		PlayerPrefs.SetInt("learningSkill", player.learningSkill);
		PlayerPrefs.SetInt("critStrikeSkill", player.critStrikeSkill);
		PlayerPrefs.SetInt("igniteAbility", player.igniteAbility);
		PlayerPrefs.SetInt("waterStrikeAbility", player.waterStrikeAbility);
		PlayerPrefs.SetInt("hurlRockAbility", player.hurlRockAbility);
		PlayerPrefs.SetInt("waterShieldAbility", player.waterShieldAbility);
		PlayerPrefs.SetInt("fireballAbility", player.fireballAbility);
		PlayerPrefs.SetInt("iceShardAbility", player.iceShardAbility);
		PlayerPrefs.SetInt("tangleAbility", player.tangleAbility);
		PlayerPrefs.SetInt("earthShieldAbility", player.earthShieldAbility);
		PlayerPrefs.SetInt("fireStrikeAbility", player.fireStrikeAbility);
		PlayerPrefs.SetInt("hailAbility", player.hailAbility);
		PlayerPrefs.SetInt("spikesAbility", player.spikesAbility);
		PlayerPrefs.SetInt("fireShieldAbility", player.fireShieldAbility);
		PlayerPrefs.SetInt("magmaWaveAbility", player.magmaWaveAbility);
		PlayerPrefs.SetInt("tsunamiAbility", player.tsunamiAbility);
		PlayerPrefs.SetInt("earthquakeAbility", player.earthquakeAbility);
		PlayerPrefs.SetInt("protectAbility", player.protectAbility);
		PlayerPrefs.SetInt("itemHotkey", player.itemHotkey);
		PlayerPrefs.SetInt("spellHotkey", player.spellHotkey);
		PlayerPrefs.SetString("questData", player.questData);
		PlayerPrefs.SetInt("healthPots", player.healthPots);
		PlayerPrefs.SetInt("manaPots", player.manaPots);
		PlayerPrefs.SetString("storage1", player.storage1);
		PlayerPrefs.SetString("storage2", player.storage2);
		PlayerPrefs.SetString("storage3", player.storage3);
		PlayerPrefs.SetString("ahsid", sid);
		PlayerPrefs.SetInt("ahuid", uid);
		
		PlayerPrefs.SetInt("goldEarned", player.goldEarned);
		PlayerPrefs.SetInt("goldSpent", player.goldSpent);
		PlayerPrefs.SetInt("mobsKilled", player.mobsKilled);
		PlayerPrefs.SetInt("itemsSold", player.itemsSold);
		PlayerPrefs.SetInt("furthestLevel", player.furthestLevel);
		PlayerPrefs.SetInt("deaths", player.deaths);
		PlayerPrefs.SetInt("trapsUsed", player.trapsUsed);
		PlayerPrefs.SetInt("questsFinished", player.questsFinished);

		// save achievements
		var achievement = new System.Collections.Generic.List<string>();
		foreach(bool b in player.achievementUnlocked){
			if(b){
				achievement.Add("1");
			}else{
				achievement.Add("0");
			}
			// The join runs after each flag, so the key ends up holding the full list. If
			// achievementUnlocked is empty, the key is not touched and keeps its earlier value.
			PlayerPrefs.SetString("achievements", string.Join(",", achievement.ToArray()));
		}
		
		// Writes all pending PlayerPrefs changes to disk. Without this call, the values could be
		// lost if the app exits abnormally.
		PlayerPrefs.Save();
		Debug.Log("Game Saved!");
	}
}
