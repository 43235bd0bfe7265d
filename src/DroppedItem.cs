/*
 * Turns a dropped gold pile or item into a clickable label drawn at its screen position, styled by
 * quality and by the Selected flag. Gold is also collected by walking into its trigger. Items go
 * through Pickup, which hands the item string to Player. Update refreshes the screen position that
 * OnGUI uses every frame.
 */
using UnityEngine;

public class DroppedItem : MonoBehaviour {
	public bool isGold;
	public int goldAmt;
	public string itemString;
	public Vector3 itemCoords;
	public string itemLabel;
	public GameObject player;
	public GUIStyle commonItem;
	public GUIStyle magicItem;
	public GUIStyle rareItem;
	public GUIStyle legendItem;
	public GUIStyle commonItemSelected;
	public GUIStyle magicItemSelected;
	public GUIStyle rareItemSelected;
	public GUIStyle legendItemSelected;
	HUD hud;
	Player p;
	public int itemQuality;
	public bool Selected;
	bool autoPickup = true;
	float viewDist = 5f;
	
	private void Start () {
		player = GameObject.Find("Player");
		p      = GameObject.Find("PlayerScript").GetComponent<Player>();
		hud    = GameObject.Find("HUD").GetComponent<HUD>();
		
		// The label styles are taken by fixed index from the HUD skin. That skin must have at
		// least 47 custom styles.
		commonItem          = hud.skin.customStyles[28];
		magicItem           = hud.skin.customStyles[31];
		rareItem            = hud.skin.customStyles[36];
		legendItem          = hud.skin.customStyles[37];
		commonItemSelected  = hud.skin.customStyles[43];
		magicItemSelected   = hud.skin.customStyles[44];
		rareItemSelected    = hud.skin.customStyles[45];
		legendItemSelected  = hud.skin.customStyles[46];
		
		// Labels in scene 4 can be seen from twice as far as elsewhere. This matches the doubled
		// drop scale there.
		if(Application.loadedLevel == 4){
			viewDist = 10f;
		}else{
			viewDist = 5f;
		}
	}
	
	private void OnGUI () {
		if(itemQuality == 0){
			// The label shows when the player is within viewDist, or at any distance while Escape
			// is held.
			if(Vector3.Distance(player.transform.position, gameObject.transform.position) <= viewDist || Input.GetKey(KeyCode.Escape)){
				Vector2 textSize = commonItem.CalcSize(new GUIContent(itemLabel));
				if(Selected){
					// The button is centred on the object's screen x position. The y value is
					// flipped, because WorldToScreenPoint measures from the bottom of the screen
					// and GUI measures from the top. It sits 30 pixels above that point.
					if(GUI.Button(new Rect(itemCoords.x - (textSize.x/2), Screen.height-itemCoords.y-30, textSize.x+10, 25), itemLabel, commonItemSelected)){
						// Only the quality 0 branch checks isGold, which works because gold drops
						// always have quality 0. Clicking gold adds it to Player and removes the
						// pile right away.
						if(isGold){
							p.AddGold(goldAmt);
							Destroy(gameObject);
							Camera.main.audio.PlayOneShot(hud.invsfx[1]);
						}else{
							Pickup();
						}
					}
				}else{
					if(GUI.Button(new Rect(itemCoords.x - (textSize.x/2), Screen.height-itemCoords.y-30, textSize.x+10, 25), itemLabel, commonItem)){
						if(isGold){
							p.AddGold(goldAmt);
							Destroy(gameObject);
							Camera.main.audio.PlayOneShot(hud.invsfx[1]);
						}else{
							Pickup();
						}
					}
				}
			}
		}else if(itemQuality == 1){
			if(Vector3.Distance(player.transform.position, gameObject.transform.position) <= viewDist || Input.GetKey(KeyCode.Escape)){
				Vector2 textSize = magicItem.CalcSize(new GUIContent(itemLabel));
				if(Selected){
					if(GUI.Button(new Rect(itemCoords.x - (textSize.x/2), Screen.height-itemCoords.y-30, textSize.x+10, 25), itemLabel, magicItemSelected)){
						Pickup();
					}
				}else{
					if(GUI.Button(new Rect(itemCoords.x - (textSize.x/2), Screen.height-itemCoords.y-30, textSize.x+10, 25), itemLabel, magicItem)){
						Pickup();
					}
				}
			}
		}else if(itemQuality == 2){
			if(Vector3.Distance(player.transform.position, gameObject.transform.position) <= viewDist || Input.GetKey(KeyCode.Escape)){
				Vector2 textSize = magicItem.CalcSize(new GUIContent(itemLabel));
				if(Selected){
					if(GUI.Button(new Rect(itemCoords.x - (textSize.x/2), Screen.height-itemCoords.y-30, textSize.x+10, 25), itemLabel, rareItemSelected)){
						Pickup();
					}
				}else{
					if(GUI.Button(new Rect(itemCoords.x - (textSize.x/2), Screen.height-itemCoords.y-30, textSize.x+10, 25), itemLabel, rareItem)){
						Pickup();
					}
				}
			}
		}else if(itemQuality == 3){
			if(Vector3.Distance(player.transform.position, gameObject.transform.position) <= viewDist || Input.GetKey(KeyCode.Escape)){
				Vector2 textSize = magicItem.CalcSize(new GUIContent(itemLabel));
				if(Selected){
					if(GUI.Button(new Rect(itemCoords.x - (textSize.x/2), Screen.height-itemCoords.y-30, textSize.x+10, 25), itemLabel, legendItemSelected)){
						Pickup();
					}
				}else{
					if(GUI.Button(new Rect(itemCoords.x - (textSize.x/2), Screen.height-itemCoords.y-30, textSize.x+10, 25), itemLabel, legendItem)){
						Pickup();
					}
				}
			}
		}
	}

	private void OnTriggerEnter(Collider collider){
		if(isGold){
			// Only gold is collected on contact. Items still need a click on their label.
			if(collider.CompareTag("Player") && autoPickup){
				p.AddGold(goldAmt);
				Destroy(gameObject);
				Camera.main.audio.PlayOneShot(hud.invsfx[1]);
			}
		}
	}
	
	public void Pickup(){
		Debug.Log("Picked up Item!");
		// The item count is taken before AddItem runs. When the split gives exactly 16 pieces, the
		// drop stays on the ground and no sound plays.
		string[] items = p.playerItems.Split('|');
		p.AddItem(itemString);
		if(items.Length != 16){ // one extra coz of empty string at first
			Destroy(gameObject);
			Camera.main.audio.PlayOneShot(hud.invsfx[0]);
		}
	}

	private void Update(){
		// Removes the drop once its item string is empty.
		if(itemString == string.Empty){
			Destroy(gameObject);
		}
		// Stores the screen position each frame, so the label in OnGUI tracks the object as the
		// camera moves.
		itemCoords = Camera.main.WorldToScreenPoint(gameObject.transform.position);
	}
}
