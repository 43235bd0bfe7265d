/*
 * Each frame, this reads on-screen touch, joystick and button input to drive the player's
 * CharacterController. Taps on the GUI hotkeys cast the hotkeyed spell or drink a potion, and the
 * joystick moves the player relative to the camera with gravity applied. The buttons attack the
 * first live enemy in range, pick up the highlighted drop, or start an interaction through the
 * NPCHandler. Start must run first, because it caches the transform, controller, Combat and
 * optional NPCHandler that Update relies on. Update then highlights one nearby non-gold drop, and
 * a later frame's pickup acts on that highlight.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CameraRelativeControl : MonoBehaviour {
	
	/* Joystick Mobile Input References */
	public UMJDemo_Joystick MoveJoystick;
	public UMJDemo_Button AttackButton;
	public UMJDemo_Button InteractButton;
	public UMJDemo_Button PickupButton;
	
	/* Movement Variables */
	public Transform cameraTransform;
	private Transform thisTransform;
	private CharacterController character;
	private float speed = 6f;
	private Vector3 velocity;

	/* Mobile Input */
	private Combat cmb;
	private Touch touch;
	public AnimationController animationController;
	
	/* Spells Variables */
	public GUITexture spellCast;
	
	/* Quick Items variables */
	public GUITexture itemHotkey;
	public GUITexture manaHotkey;
	public Player p;
	
	/* Interactor Variables */
	public Interactor inter;
	
	/* Spells Variables */
	public Spells spells;
	public int activeSpell;
	
	/* Potion Sounds */
	public GameObject cameraObject;
	public AudioClip drink;
	public GameObject healthFX;
	public GameObject manaFX;

	public Vector3 targetLocation;
	public bool moving;
	
	public Vector2 rotationSpeed = new Vector2(50f,25f);
	
	/* Array Garb */
	private GameObject[] enemies;
	
	/* NPC Handlers */
	private NPCHandler nh;
	
	/* Pickup Variables */
	public GameObject selectedObject;
	private GameObject lastSelectedObject;
	
	public GameObject trap;
	
	void Start() {
		thisTransform = GetComponent<Transform>();
		character = GetComponent<CharacterController>();
		// A GameObject named "Combat" must exist in every level, since its result is dereferenced
		// without a null check.
		cmb = GameObject.Find("Combat").GetComponent<Combat>();
		// The NPCHandler object exists in the town (4) and the dungeon (5, for the stairs), and
		// wherever else a level holds one.
		if(GameObject.Find("NPCHandler") != null) {
			nh = GameObject.Find("NPCHandler").GetComponent<NPCHandler>();
		}
	}
	
	void Update() {
		int numTouches = Input.touchCount;
		if(numTouches != 0) {
			touch = Input.GetTouch(0);
			// Only the first touch is read, and only in its Began phase, so a held finger fires a
			// hotkey once. The else-if chain lets one tap trigger at most one action.
			if(spellCast.HitTest(touch.position) && touch.phase == TouchPhase.Began) {
				spells.Cast(activeSpell = p.spellHotkey, inter.target);
			}
			else if(itemHotkey.HitTest(touch.position) && touch.phase == TouchPhase.Began) {
				// A potion is consumed only if one is held and the stat is below its maximum, so a
				// tap at full health does nothing. The effect is parented to the player so that it
				// follows them.
				if(p.healthPots >= 1 && p.playerCurrentHP < p.playerMaxHP) {
					cameraObject.audio.PlayOneShot(drink);
					p.healthPots--;
					p.AddHealth(500);
					GameObject effect = Instantiate(healthFX, transform.position, Quaternion.identity) as GameObject;
					effect.transform.parent = transform;
				}
			}
			else if(manaHotkey.HitTest(touch.position) && touch.phase == TouchPhase.Began) {
				if(p.manaPots >= 1 && p.playerCurrentMP < p.playerMaxMP) {
					cameraObject.audio.PlayOneShot(drink);
					p.manaPots--;
					p.AddMana(250);
					GameObject effect = Instantiate(manaFX, transform.position, Quaternion.identity) as GameObject;
					effect.transform.parent = transform;
				}
			}
		}
		// Below this force the player gets no horizontal movement and is only pulled down by
		// gravity.
		if(MoveJoystick.JSK_TouchForce > 30) {
			// Autorun doubles the speed: 12 instead of 6 in this level, and 6 instead of 3
			// elsewhere.
			if(Application.loadedLevel == 4) {
				if(p.autorun) {
					speed = 12;
					animationController.running = true;
				}
				else {
					speed = 6f;
					animationController.running = false;
				}
			}
			else {
				if(p.autorun) {
					speed = 6;
					animationController.running = true;
				}
				else {
					speed = 3f;
					animationController.running = false;
				}
			}
			// The stick's x and y map to world x and z through the camera's orientation. Zeroing y
			// and renormalising keeps camera pitch from shortening the step. Example: a camera
			// tilted 45° down turns a forward push into (0, -0.707, 0.707), which becomes (0, 0,
			// 0.707) and then (0, 0, 1).
			Vector3 movement = cameraTransform.TransformDirection(new Vector3(MoveJoystick.JSK_DirectionNormalized.x, 0, MoveJoystick.JSK_DirectionNormalized.y));
			movement.y = 0;
			movement.Normalize();
		
			movement *= speed;
			movement += velocity;
			movement += Physics.gravity;
			// Every term is per second until this scaling, so at speed 6 and 60 fps the horizontal
			// step is 0.1 units.
			movement *= Time.deltaTime;

			character.Move(movement);
			
			// The player faces the velocity the controller actually achieved. A blocked move below
			// 0.1 leaves the facing unchanged.
			Vector3 temp = character.velocity;
			temp.y = 0;
        	if (temp.magnitude > 0.1f) {
            	thisTransform.forward = temp.normalized;
			}
		} 
		else {
			character.Move(Physics.gravity * Time.deltaTime);
		}
		
		if(AttackButton.Pressed) {
			// The flag limits each press to one attack. Later enemies are still looped over but
			// skipped.
			bool isAttacked = false;
			enemies = GameObject.FindGameObjectsWithTag("ENEMY");
			foreach(GameObject c in enemies) {
				// The enemy's own handler; the field set in Start stays the NPCHandler object's for
				// the interact branch.
				NPCHandler nh = c.GetComponent<NPCHandler>();
				if(Vector3.Distance(transform.position, c.transform.position) <= cmb.atkRange && !isAttacked && nh.alive) {
					cmb.Attack(transform, c.transform);
					inter.targetHP = nh.Health;
					inter.targetMaxHP = nh.MaxHealth;
					// A target whose HP reaches 0 or below gets a blank name, which the interactor
					// shows in place of the enemy's.
					if(inter.targetHP <= 0) {
						inter.targetName = string.Empty;
					}
					else {
						inter.targetName = c.name;
					}
					isAttacked = true;
				}
			}
		}
		if(PickupButton.Pressed) {
			// selectedObject comes from the highlight pass of an earlier frame.
			if(selectedObject != null) {
				selectedObject.GetComponent<DroppedItem>().Pickup();
			}
		}
		if(InteractButton.Pressed) {
			// NPCs are added before loot, so an NPC within 7 units is handled ahead of any loot.
			// Only the first in-range object is handled.
			List<GameObject> interactables = new List<GameObject>();
			GameObject[] npcs = GameObject.FindGameObjectsWithTag("NPC");
			foreach(GameObject n in npcs) {
				interactables.Add(n);
			}
			GameObject[] loot = GameObject.FindGameObjectsWithTag("LOOT");
			foreach(GameObject i in loot) {
				interactables.Add(i);
			}
			foreach(GameObject obj in interactables) {
				if(Vector3.Distance(transform.position, obj.transform.position) <= 7) {
					if(obj.tag == "LOOT") {
						obj.GetComponent<LootableObject>().Loot(trap);
					}
					if(obj.tag == "NPC") {
						// Dispatch goes by GameObject name through the NPCHandler cached in Start,
						// so these branches need that object in the level.
						if(obj.name == "Callum") {
							nh.InitCallum();
						}
						if(obj.name == "Damian") {
							nh.InitDamian();
						}
						if(obj.name == "Luke") {
							nh.InitLuke();
						}
						if(obj.name == "Eric") {
							nh.InitViola();
						}
						if(obj.name == "Bart") {
							nh.InitKristin();
						}
						if(obj.name == "Archmage Ean") {
							nh.InitChase();
						}
						if(obj.name == "Billy") {
							nh.InitCrystal();
						}
						if(obj.name == "David") {
							nh.InitDavid();
						}
						if(obj.name == "Rey") {
							nh.InitRey();
						}
						if(obj.name == "Beggar") {
							nh.InitBeggar();
						}
						if(obj.name == "Kristin") {
							nh.InitAH();
						}
						if(obj.name == "Portal") {
							nh.InitPortal();
						}
						if(obj.name == "Julianna") {
							nh.InitJulianna();
						}
						if(obj.name == "Secret Door") {
							nh.InitSecret();
						}
						if(obj.name == "ArenaDoor") {
							nh.InitArena();
						}
						if(obj.name == "Storage Chest") {
							nh.InitTrunk();
						}
						if(obj.name == "Decend Dungeon") {
							nh.InitDescend();
						}
						if(obj.name == "Ascend Dungeon") {
							nh.InitAscend();
						}
						if(obj.name == "=D") {
							nh.InitLOL();
							p.ToggleAchievement(36);
						}
						if(obj.name == "Dungeon Door") {
							nh.InitDunDoor();
						}
					}
					// Returning here also skips this frame's drop highlighting below.
					return;
				}
			}
		}
		GameObject[] objects = GameObject.FindGameObjectsWithTag("ITEMDROP");
		// The previous highlight is cleared before a new one is chosen, so at most one drop is
		// marked Selected.
		if(lastSelectedObject != null) {
			lastSelectedObject.GetComponent<DroppedItem>().Selected = false;
			lastSelectedObject = null;
		}
		foreach(GameObject obj in objects) {
			if(Vector3.Distance(transform.position, obj.transform.position) <= 5) {
				DroppedItem di = obj.GetComponent<DroppedItem>();
				if(!di.isGold) {
					// The four quality branches do the same thing, so the first in-range drop with
					// quality 0 to 3, in FindGameObjectsWithTag order, is selected. A drop with
					// any other quality value is passed over.
					if(di.itemQuality == 3) {
						lastSelectedObject = selectedObject = obj;
						di.Selected = true;
						break;
					}
					if(di.itemQuality == 2) {
						lastSelectedObject = selectedObject = obj;
						di.Selected = true;
						break;
					}
					if(di.itemQuality == 1) {
						lastSelectedObject = selectedObject = obj;
						di.Selected = true;
						break;
					}
					if(di.itemQuality == 0) {
						lastSelectedObject = selectedObject = obj;
						di.Selected = true;
						break;
					}
				}
			}
		}
		
	}
}
