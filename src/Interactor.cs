/*
 * Turns a click or tap on the world into an interaction with whatever the ray hits, and draws a
 * name, health bar and description panel for the NPC or enemy last selected. Update casts the ray,
 * picks an NPCHandler, dispatches on the hit object's name, and copies that handler's health and
 * descriptor into public fields. OnGUI reads those fields on every GUI pass, and an empty
 * targetName hides the panel.
 */
using UnityEngine;

public class Interactor : MonoBehaviour
{
	
	public GUISkin skin;
	
	public GUIStyle nameText;
	
	private RaycastHit hit;
	public Player player;
	
	public Texture healthBar;
	
	public Texture targetbg;
	
	public Transform target;
	
	public NPCHandler nh;
	
	public int targetHP;
	
	public int targetMaxHP;
	
	public string targetName = string.Empty;
	
	public string targetDesc = string.Empty;
	
	public Transform me;
	
	public Combat cmb;
	
	public GameObject trap;
	
	public AudioClip open;
	
	public bool canInteract = true;
	
	public Touch touch;
	
	public GUITexture spellCast, itemHotkey, manaHotkey, atkButton;
	
	// Use this for initialization
	void Start ()
	{
		// Every distance check below is measured from this Player-tagged object, not from this
		// component's own transform.
		me = GameObject.FindGameObjectWithTag ("Player").transform;
		
		// Combat is looked up only in scene 5, the only scene where clicking an enemy starts an
		// attack further down.
		if(Application.loadedLevel == 5){
			cmb = GameObject.Find("Combat").GetComponent<Combat>();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Shifting and then inverting gives a mask of every layer except 13, so the raycast passes
		// through objects on that layer.
		int layerMask = 1<<13;
		
		layerMask = ~layerMask;
		if(canInteract){
			if(Input.touchCount != 0){
				// The touch is kept between frames. The hit tests below use it to ignore presses
				// that land on the spell, item or mana hotkey textures.
				touch = Input.GetTouch(0);
			}
			if(!spellCast.HitTest(touch.position) && !itemHotkey.HitTest(touch.position) && !manaHotkey.HitTest(touch.position)){
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if(Input.GetMouseButtonDown(0)){
					// A ray is cast only on the frame the button goes down, up to 100 units from
					// the camera through the mouse position.
					if (Physics.Raycast (ray, out hit, 100f, layerMask)) {
						Collider col = hit.collider;

						target = col.transform;
						Debug.Log ("Interactor raycast hit something! We hit: " + target.name);
						Debug.DrawRay (transform.position, transform.TransformDirection (Vector3.forward) * hit.distance, Color.yellow);
						if(target.tag == "NPC" || target.tag == "ENEMY"){
							if(target.tag == "ENEMY"){
								// Enemies carry their own NPCHandler. Other NPCs share the one on
								// the scene object named NPCHandler, and its stats are the ones
								// shown.
								nh = target.GetComponent<NPCHandler>();
							}else{
								nh = GameObject.Find("NPCHandler").GetComponent<NPCHandler>();
							}
							// The name dispatch needs the player within 5 units. Names with no
							// branch do nothing here, but they still update the panel below.
							if(Vector3.Distance (target.position, me.position) <= 5){
								if (target.name == "Callum") {
									nh.InitCallum ();
								} else if (target.name == "Damian") {
									nh.InitDamian ();
								} else if (target.name == "Luke") {
									nh.InitLuke ();
								} else if (target.name == "Eric") {
										nh.InitViola();
								} else if (target.name == "Bart") {
									nh.InitKristin ();
								} else if (target.name == "Archmage Ean") {
									nh.InitChase ();
								} else if (target.name == "Billy") {
									nh.InitCrystal ();
								} else if(target.name == "David"){
									nh.InitDavid();
								} else if (target.name == "Rey") {
									nh.InitRey();
								} else if (target.name == "Beggar") {
									nh.InitBeggar();
								} else if (target.name == "Kristin") {
									nh.InitAH();
								} else if (target.name == "Portal") {
									nh.InitPortal();
								} else if(target.name == "Julianna"){
									nh.InitJulianna();
								} else if(target.name == "Secret Door"){
									nh.InitSecret();
								} else if(target.name == "ArenaDoor"){
									nh.InitArena();
								} else if(target.name == "Storage Chest"){
									nh.InitTrunk();
								} else if(target.name == "Decend Dungeon"){
									nh.InitDescend();
								} else if(target.name == "Ascend Dungeon"){
									nh.InitAscend();
								}else if(target.name == "=D"){
									nh.InitLOL();
									player.ToggleAchievement(36);
								}
							}
							
							// The dungeon door has its own wider reach of 10 units, checked apart
							// from the chain above.
							if(target.name == "Dungeon Door"){
								if(Vector3.Distance(target.position, me.position)<= 10){
									nh.InitDunDoor();
								}
							}

							if(Application.loadedLevel == 5 && target.tag == "ENEMY"){
								cmb.Attack(me, target);
							}

							// Stats are copied even when the target is out of reach, so a distant
							// NPC or enemy can still be selected and shown. A target with health 0
							// or less gets an empty name, which hides the panel.
							targetHP = nh.Health;
							targetMaxHP = nh.MaxHealth;
							targetDesc = nh.Descriptor;
							if (targetHP <= 0) {
								targetName = string.Empty;
							} else {
								targetName = target.name;
							}
						}else if(target.tag == "LOOT" && Vector3.Distance(me.position, target.position) <=5){
							LootableObject lo = target.GetComponent<LootableObject>();
							if(lo.isOpen == false)
								Camera.main.audio.PlayOneShot(open, 3f);
							lo.Loot(trap);
						}else{
							// Hitting anything else clears the selection, and the panel
							// disappears.
							targetName = string.Empty;
						}	
					}
				}
			}
		}else{
			return;
		}

		

	}
	
	void OnGUI ()
	{
		GUISizer.ScaleUI();
		GUI.skin = skin;
		if (targetName != string.Empty) {
			GUI.DrawTexture (new Rect (250, 0, 300, 150), targetbg);
			GUI.Label (new Rect (230, 0, 320, 30), targetName, nameText);
			// The cast to float avoids integer division. For example, 30 of 60 health gives a bar
			// 100 pixels wide out of 200.
			GUI.DrawTexture (new Rect (300, 35, 200 * ((float)targetHP / targetMaxHP), 10), healthBar);
			GUI.Label (new Rect (230, 50, 320, 30), targetDesc, "FloatingText");
		}
	}
}
