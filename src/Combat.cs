/*
 * Resolves attacks in both directions between the player and NPCs. Attack(me, target) takes the
 * NPC path when the target is tagged "Player": equipped defense and the attacker's mobID set the
 * damage, a projectile, a heal or a mana drain. Otherwise the player strikes the target NPC, gated
 * by a cooldown and ranged or melee by the weapon in equipment slot 7. Update counts that cooldown
 * down and lifts and billboards tracked floating text. Start must run before Attack, since it
 * fetches the TapControl and AnimationController from the object named "Player"; p and inter are
 * set from outside.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Combat : MonoBehaviour {
	
	public Player p;
	public Interactor inter;

	GameObject player;
	AnimationController ac;
	
	/// <summary>
	/// Sum of "1" (defense) stat values over all equipped items, rebuilt on each NPC attack.
	/// </summary>
	public int PlayerDefValue;
	public int NPCStr;
	public int NPCMag;
	public int NPCDex;

	/// <summary>
	/// Last damage computed by Attack; overwritten on every call, and also handed to projectiles.
	/// </summary>
	public int DmgAmt;
	
	public bool isRanged;
	public GameObject TextPrefab;
	public GameObject hitEffect;
	public GameObject fireball;
	public GameObject healEffect;
	public GameObject arrow;
	/// <summary>
	/// Height of the last attack target's CharacterController, kept from an earlier call when the
	/// target has none; Update uses it as the floating-text threshold.
	/// </summary>
	private float initialHeight;
	public CharacterController charController;

	/// <summary>
	/// Floating text rise in local units per second.
	/// </summary>
	float RiseRate = 0.1f;
	float RiseHeight = 0.01f;

	public AudioClip[] attackGrunts;

	public AudioClip bowSwish;
	public AudioClip firecast;
	public AudioClip swordClash;
	public AudioClip spiderAtk;
	public AudioClip dogGrowl;
	public AudioClip demonAtk;
	
	List<GameObject> floatingTextObjects = new List<GameObject>();
	public string[] wepData;
	public string[] wepStats;
	/// <summary>
	/// Seconds until the player may attack again; Update lowers it to a floor of zero.
	/// </summary>
	public float cooldown;
	public TapControl tc;
	
	/// <summary>
	/// Player reach, reset on each player attack: 10 with a ranged weapon, 2.5 otherwise.
	/// </summary>
	public float atkRange = 3f;
	
	// Use this for initialization
	void Start () {
		Time.timeScale = 1;
		
		player = GameObject.Find("Player");
		
		tc = player.GetComponent<TapControl>();
		ac = player.GetComponent<AnimationController>();	
	}
	
	// Update is called once per frame
	void Update () {
		cooldown -= Time.deltaTime;
		
		// Clamping to exactly zero matters because Attack only lets the player strike when
		// cooldown equals 0f.
		if(cooldown < 0f){
			cooldown = 0f;	
		}
		
		List<GameObject> floatingTextDestroy = new List<GameObject>();
		
		foreach(GameObject floatingText in floatingTextObjects)
		{		
			if(floatingText != null)
			{
			float rise = Time.deltaTime * RiseRate;
			
			Vector3 newPos = new Vector3(floatingText.transform.localPosition.x,
			                             floatingText.transform.localPosition.y + rise,
			                             floatingText.transform.localPosition.z);
			
			floatingText.transform.localPosition = newPos;
			
			// Looking at a point one camera-forward step ahead turns the text to face the same way
			// as the camera.
			floatingText.transform.LookAt( floatingText.transform.position + Camera.main.transform.forward );
			
			// Text whose local height is at or below the threshold is queued rather than removed
			// here, since removing from floatingTextObjects inside its own foreach would throw.
			if(floatingText.transform.localPosition.y <= initialHeight + RiseHeight)
			{
				floatingTextDestroy.Add(floatingText);
			}
			}
		}
		
		foreach(GameObject floatingText in floatingTextDestroy)
		{
			floatingTextObjects.Remove(floatingText);
			Destroy(floatingText);
		}
	}
	
	public void Attack(Transform me, Transform target) {
		// Items are '|'-separated, each item's fields ','-separated; field 6 holds ';'-separated
		// "id:value" stats, field 0 a name and field 1 a type id.
		string[] equippedItems = p.playerEquipped.Split('|');
		
		// With control option 0 (tap control) tap movement is switched off while the attack
		// resolves and switched back on before Attack returns.
		if(PlayerPrefs.GetInt("controlOption") == 0){
			tc.enabled = false;	
		}
		
		charController = target.GetComponent<CharacterController>();
		
		if(charController != null){
			initialHeight = charController.height;	
		}
		
		if(target.tag == "Player"){
			//this player has been attacked by an npc
			DmgAmt = 0;
			
			PlayerDefValue = 0;
			
			foreach(string a in equippedItems)
			{
				if(a != string.Empty){
					string[] o = a.Split(',');
					string[] stats = o[6].Split(';');
				
					foreach(string s in stats){
						string[] f = s.Split(':');
						//0: Dmg Mod, 1: Def Mod, 2: MP Mod, 3: Dmg Reduction, 4: Reduces MP Cost, 5: Heals Dmg, 6: Restore HP, 7: Restore MP, 8: Def Skill, 9: Str Stat, 10: Mag Stat, 11: Dex Stat, 12: Sp Stat, 13: Luck Stat, 14: Crit Chance, 15: Move Speed, 16: HP Amt
						
						if(f[0] == "1"){
							// Values are parsed as floats and truncated, so "12.7" adds 12.
							PlayerDefValue += (int)System.Convert.ToSingle(f[1]);
						}
					}
				}
			}
			
			NPCHandler mobHandler = me.GetComponent<NPCHandler>();
			
			NPCStr = mobHandler.Str;
			NPCMag = mobHandler.Magic;
			NPCDex = mobHandler.Dex;
			
			if(mobHandler.mobID == 0 && mobHandler.name != "Secret Boss"){
				GameObject arrowFab = Instantiate(arrow, me.position, me.rotation) as GameObject;
				// Keeps the new projectile from colliding with its own shooter at spawn.
				Physics.IgnoreCollision(arrowFab.collider, me.collider);

				// Archers shoot with Dex; the projectile carries the damage and applies it on
				// arrival. Worked formula, shared by the branches below: Dex 10 and a roll of 2.5
				// give 2+25=27, defense 40 takes off 4, defenseMagicSkill 3 takes off 6, leaving
				// 17, never below 0.
				DmgAmt = (int)(2+(UnityEngine.Random.Range(2f,3f)*NPCDex));
			
				DmgAmt -= PlayerDefValue/10;
				
				DmgAmt -= p.defenseMagicSkill*2;
						
				if(DmgAmt < 0){
				DmgAmt = 0;
				}
			
				arrowFab.GetComponent<Projectile>().DmgAmt = DmgAmt;
				arrowFab.GetComponent<Projectile>().target = target;
			}else if(mobHandler.mobID == 1){
				DmgAmt = (int)(2+(UnityEngine.Random.Range(2f,3f)*NPCStr));
			
				DmgAmt -= PlayerDefValue/10;
				
				DmgAmt -= p.defenseMagicSkill*2;
				
				if(DmgAmt < 0){
					DmgAmt = 0;
				}
			
				p.DeductHealth(DmgAmt);
				AudioSource.PlayClipAtPoint(attackGrunts[UnityEngine.Random.Range(0,attackGrunts.Length)], me.position);
			
				FloatingNum dmgNum =target.gameObject.AddComponent<FloatingNum>();
				dmgNum.Point = DmgAmt;
				dmgNum.isDmg = true;
			}else if(mobHandler.mobID == 2){
				GameObject fireballFab = Instantiate(fireball, me.position, me.rotation) as GameObject;
				Physics.IgnoreCollision(fireballFab.collider, me.collider);

				DmgAmt = (int)(2+(UnityEngine.Random.Range(2f,3f)*NPCMag));
			
				DmgAmt -= PlayerDefValue/10;
				
				DmgAmt -= p.defenseMagicSkill*2;
						
				if(DmgAmt < 0){
					DmgAmt = 0;
				}
				
				fireballFab.GetComponent<Projectile>().DmgAmt = DmgAmt;
				fireballFab.GetComponent<Projectile>().target = target;
				
				AudioSource.PlayClipAtPoint(firecast, me.position);
			}else if(mobHandler.mobID == 3){
				DmgAmt = (int)(2+(UnityEngine.Random.Range(2f,3f)*NPCStr));
			
				DmgAmt -= PlayerDefValue/10;
				
				DmgAmt -= p.defenseMagicSkill*2;
				
				if(DmgAmt < 0){
					DmgAmt = 0;
				}
			
				p.DeductHealth(DmgAmt);
				AudioSource.PlayClipAtPoint(spiderAtk, me.position);
				
				FloatingNum dmgNum =target.gameObject.AddComponent<FloatingNum>();
				dmgNum.Point = DmgAmt;
				dmgNum.isDmg = true;
			}else if(mobHandler.mobID == 4){
				DmgAmt = (int)(2+(UnityEngine.Random.Range(2f,3f)*NPCStr));
			
				DmgAmt -= PlayerDefValue/10;
				
				DmgAmt -= p.defenseMagicSkill*2;
				
				if(DmgAmt < 0){
					DmgAmt = 0;
				}
			
				p.DeductHealth(DmgAmt);
				AudioSource.PlayClipAtPoint(spiderAtk, me.position);
				
				FloatingNum dmgNum =target.gameObject.AddComponent<FloatingNum>();
				dmgNum.Point = DmgAmt;
				dmgNum.isDmg = true;
			}else if(mobHandler.mobID == 5){
				DmgAmt = (int)(2+(UnityEngine.Random.Range(2f,3f)*NPCStr));
			
				DmgAmt -= PlayerDefValue/10;
				
				DmgAmt -= p.defenseMagicSkill*2;
				
				if(DmgAmt < 0){
					DmgAmt = 0;
				}
			
				p.DeductHealth(DmgAmt);
				AudioSource.PlayClipAtPoint(dogGrowl, me.position);
				
				FloatingNum dmgNum =target.gameObject.AddComponent<FloatingNum>();
				dmgNum.Point = DmgAmt;
				dmgNum.isDmg = true;
			}else if(mobHandler.mobID == 6){
				// Healers restore 5 to 10 percent of MaxHealth to the first "ENEMY" within 20
				// units that is hurt, then stop, so at most one ally heals per call. MaxHealth 200
				// with a roll of 0.07 gives 14; Health is then capped at MaxHealth.
				GameObject[] enemies = GameObject.FindGameObjectsWithTag("ENEMY");
				
				foreach(GameObject e in enemies){
					NPCHandler enemyHandler = e.GetComponent<NPCHandler>();
					
					if(Vector3.Distance(me.transform.position, e.transform.position) <= 20f && enemyHandler.MaxHealth != enemyHandler.Health){
						int heal = Convert.ToInt32(enemyHandler.MaxHealth * UnityEngine.Random.Range(0.05f, 0.1f));
						
						enemyHandler.Health += heal;
						
						if(enemyHandler.MaxHealth < enemyHandler.Health){
							enemyHandler.Health = enemyHandler.MaxHealth;
						}
						
						GameObject healCopy = Instantiate(healEffect) as GameObject;
						healCopy.transform.parent = e.transform;
						healCopy.transform.localPosition = new Vector3(0,0,0);
						
						FloatingNum healText =e.AddComponent<FloatingNum>();
						healText.Point = heal;
						healText.isHealing = true;
						break;
					}
				}
			}else if(mobHandler.mobID == 7){
				DmgAmt = (int)(2+(UnityEngine.Random.Range(2f,3f)*NPCStr));
			
				DmgAmt -= PlayerDefValue/10;
				
				DmgAmt -= p.defenseMagicSkill*2;
				
				if(DmgAmt < 0){
					DmgAmt = 0;
				}
			
				p.DeductHealth(DmgAmt);
				AudioSource.PlayClipAtPoint(demonAtk, me.position, 10);
				
				FloatingNum dmgNum =target.gameObject.AddComponent<FloatingNum>();
				dmgNum.Point = DmgAmt;
				dmgNum.isDmg = true;
			}else if(mobHandler.mobID == 8){
				// Drains 5 to 10 percent of max MP, truncated: 120 max MP gives 6 to 12.
				int manaDmg = (int)(p.playerMaxMP * UnityEngine.Random.Range(0.05f, 0.1f));
				
				p.DeductMana(manaDmg);
				
				FloatingNum dmgNum =target.gameObject.AddComponent<FloatingNum>();
				dmgNum.Point = manaDmg;
				dmgNum.isManaDmg = true;
			}else if(mobHandler.mobID == 9){
				DmgAmt = (int)(2+(UnityEngine.Random.Range(2f,3f)*NPCStr));
			
				DmgAmt -= PlayerDefValue/10;
				
				DmgAmt -= p.defenseMagicSkill*2;
				
				if(DmgAmt < 0){
					DmgAmt = 0;
				}
			
				p.DeductHealth(DmgAmt);
				AudioSource.PlayClipAtPoint(attackGrunts[UnityEngine.Random.Range(0,attackGrunts.Length)], me.position);
			
				FloatingNum dmgNum =target.gameObject.AddComponent<FloatingNum>();
				dmgNum.Point = DmgAmt;
				dmgNum.isDmg = true;
			}else if(mobHandler.gameObject.name == "Secret Boss"){
				DmgAmt = (int)(2+(UnityEngine.Random.Range(2f,3f)*NPCStr));
			
				DmgAmt -= PlayerDefValue/10;
				
				DmgAmt -= p.defenseMagicSkill*2;
				
				if(DmgAmt < 0){
					DmgAmt = 0;
				}
				
				Debug.Log(DmgAmt);
			
				p.DeductHealth(DmgAmt);
			
				FloatingNum dmgNum =target.gameObject.AddComponent<FloatingNum>();
				dmgNum.Point = DmgAmt;
				dmgNum.isDmg = true;
			}
	
			
			// Extra sounds play after the branch: a mobID 1 attacker gets both a grunt and a sword
			// clash.
			if(me.GetComponent<NPCHandler>().mobID == 0 && me.name != "Secret Boss"){
				AudioSource.PlayClipAtPoint(bowSwish, me.position);
			}
			if(me.GetComponent<NPCHandler>().mobID == 1 || me.name == "Secret Boss"){

				AudioSource.PlayClipAtPoint(swordClash, target.position);
			}
		}else{
			if(PlayerPrefs.GetInt("controlOption") == 0){
				tc.enabled = true;	
			}
			
			// While cooling down the player only turns toward the target; tap control was already
			// re-enabled above, so the early return leaves it on.
			if(cooldown != 0f){
				Vector3 retarget = new Vector3(target.position.x, me.position.y, target.position.z);		
				me.LookAt(retarget);
				return;
			}
			
			// Slot 7 is the weapon; its parsed fields stay in wepData and wepStats for the damage
			// steps below.
			if(equippedItems[7] != string.Empty){
				wepData = equippedItems[7].Split(',');
				wepStats = wepData[6].Split(';');
				
				// Weapon type ids 27 and 28 are the ranged ones. If the weapon slot is empty,
				// the attack is an unarmed melee one.
				if(wepData[1] == "27" || wepData[1] == "28"){
					atkRange = 10f;
					isRanged = true;
				}else{
					atkRange = 2.5f;
					isRanged = false;
				}
			}else{
				atkRange = 2.5f;
				isRanged = false;
			}
	
			//player is attacking an NPC
			Debug.Log("Player is attacking an NPC!");
			
			DmgAmt = 0;
			
			//if it is, check for 100% variation of Crit. Strike, output 0, if 0, double DmgAmt
			NPCHandler mobHandler = target.GetComponent<NPCHandler>();
			
			// Random.Range with ints excludes the upper bound, so the crit chance is 1 in
			// critStrikeNum: skill 10 gives 1 in 80. Skill 50 makes critStrikeNum 0, so the second
			// test makes every hit a crit.
			int critStrikeNum = 100 - (p.critStrikeSkill*2);
			bool isCrit = false;
			
			if( UnityEngine.Random.Range(0,critStrikeNum) == 0 || p.critStrikeSkill == 50){
				isCrit = true;	
			}else{
				isCrit = false;	
			}
			
			inter.target = target;
			
			inter.targetName = target.name;
			// The target panel gets the NPC's health from before this hit.
			inter.targetHP = mobHandler.Health;
			inter.targetMaxHP = mobHandler.MaxHealth;
			
			// Out of range, nothing is attacked and no cooldown starts.
			if(Vector3.Distance(me.position, target.position) <= atkRange){
				tc.Stop();
			
				if(!isRanged){
					ac.isAttacking = true;
					ac.usingMelee = true;
					ac.usingRanged = false;
					
					if(equippedItems[7] != string.Empty && wepData[0] != string.Empty){
						//if player has weapon equipped
						if(wepData[0].Contains("Sword")){
							DmgAmt += p.swordSkill*2;
						}
						if(wepData[0].Contains("Axe")){
							DmgAmt += p.axeSkill*2;
						}	
						if(wepData[0].Contains("Hammer")){
							DmgAmt += p.hammerSkill*2;
						}
						
						foreach(string s in wepStats){
							string[] f = s.Split(':');
							//0: Dmg Mod, 1: Def Mod, 2: MP Mod, 3: Dmg Reduction, 4: Reduces MP Cost, 5: Heals Dmg, 6: Restore HP, 7: Restore MP, 8: Def Skill, 9: Str Stat, 10: Mag Stat, 11: Dex Stat, 12: Sp Stat, 13: Luck Stat, 14: Crit Chance, 15: Move Speed, 16: HP Amt
						
							if(f[0] == "0"){
								DmgAmt += System.Convert.ToInt32(f[1]);
							}
						}
					}else{
						DmgAmt += 5;
					}
					
					// Strength and all bonuses are added before any crit doubles them: sword skill
					// 4 gives 8, a mod of 6 makes 14, strength 10 makes 24, a crit 48.
					DmgAmt += p.strengthStat;
					
					if(isCrit){
						DmgAmt *= 2;
						
						//show FCT
						//display "Critical!" text of crit dmg
						FloatingNum critText = target.gameObject.AddComponent<FloatingNum>();
						critText.text = "Critical!";
						critText.isCustom = true;
						critText.uiStyle = "CritText";
					}
				
					// Melee damage lands at once, with no projectile; only melee crits show
					// "Critical!" text.
					mobHandler.Health -= DmgAmt;
				
					AudioSource.PlayClipAtPoint(swordClash, target.position);
					AudioSource.PlayClipAtPoint(attackGrunts[UnityEngine.Random.Range(0,attackGrunts.Length)], me.position);
				
					FloatingNum dmgNum =target.gameObject.AddComponent<FloatingNum>();
					dmgNum.Point = DmgAmt;
					dmgNum.isDmg = true;

					cooldown = 0.75f;
				}else{
					ac.isAttacking = true;
					ac.usingMelee = false;
					ac.usingRanged = true;
	
					if(wepData[0] != string.Empty){
						//if player has weapon equipped
						DmgAmt += p.bowSkill*2;
						foreach(string s in wepStats){
							string[] f = s.Split(':');
							//0: Dmg Mod, 1: Def Mod, 2: MP Mod, 3: Dmg Reduction, 4: Reduces MP Cost, 5: Heals Dmg, 6: Restore HP, 7: Restore MP, 8: Def Skill, 9: Str Stat, 10: Mag Stat, 11: Dex Stat, 12: Sp Stat, 13: Luck Stat, 14: Crit Chance, 15: Move Speed, 16: HP Amt
						
							if(f[0] == "0"){
								DmgAmt += System.Convert.ToInt32(f[1]);
							}
						}
					}else{//if player does not have weapon equipped
						// A bow without a name adds no mods, only the bow skill. Dexterity is
						// always added.
						DmgAmt += p.bowSkill*2;
					}
					DmgAmt += p.dexterityStat;
					
					if(isCrit){
						DmgAmt *= 2;
					}
					
					// The arrow spawns one unit above the player and is aimed at the target's x
					// and z at world height 1; forNPC and DmgAmt let the projectile deal the hit
					// on arrival.
					GameObject arrowFab = Instantiate(arrow, new Vector3(me.position.x,me.position.y+1f,me.position.z), me.rotation) as GameObject;
					
					AudioSource.PlayClipAtPoint(bowSwish, target.position);
					
					arrowFab.transform.LookAt(new Vector3(target.position.x, 1, target.position.z));
					Projectile projectile = arrowFab.GetComponent<Projectile>();
					projectile.target = target;
					projectile.DmgAmt = DmgAmt;
					projectile.forNPC = true;

					Physics.IgnoreCollision(arrowFab.collider, me.collider);
					
					cooldown = 1f;
				}	
		
				// Turns on the horizontal plane only, keeping the player's own height so it does
				// not tilt.
				Vector3 retarget = new Vector3(target.position.x, me.position.y, target.position.z);		
				me.LookAt(retarget);
			}
		}

		if(PlayerPrefs.GetInt("controlOption") == 0){
			tc.enabled = true;	
		}
	}
}
