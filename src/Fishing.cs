using UnityEngine;

// fishing GUI is laid out for an 800 x 480 screen and scaled to the device

public class Fishing : MonoBehaviour{
	RaycastHit hit;
	
	Transform target; // holds currently selected enemy
	public GameObject player;
	public Player p;
	public Vector3 itemCoords;
	
	public GUIStyle itemText;
	public HUD hud;
	string label = "Start Fishing!";
	public bool isFishing;
	
	public GUISkin skin;
	public Texture  bg;
	public float timer;
	
	public TapControl tapcontrol;
	public CameraRelativeControl camControl;
	public GameObject joystick;
	public GUITexture atkbutton;

	private void Start () {
		itemText = hud.skin.customStyles[28];
	}

	private void OnGUI () {
		GUI.skin = skin;
		// The panel only appears within 10 units of the fishing spot.
		if(Vector3.Distance(player.transform.position, transform.position) <= 10f){
			Vector2 textSize = itemText.CalcSize(new GUIContent(label));
			if(!isFishing){
				if(GUI.Button(new Rect(itemCoords.x-(50), Screen.height-itemCoords.y-50, textSize.x+10, 25), label, itemText)){
					isFishing = true;
				}
			}else{
				// From here on, coordinates are in the 800 x 480 layout.
				GUISizer.ScaleUI();
				
				// show fishing bar gauge
				GUI.DrawTexture(new Rect(800/2-(430/2), 345, 430, 60), bg);
				
				// set hook
				if(GUI.Button(new Rect(800/2-200, 345+5, 200, 60), "Set Hook")){
					
				}
				// stop fishing button
				if(GUI.Button(new Rect(800/2, 345+5, 200, 60), "Stop Fishing")){
					isFishing = false;
					// Stopping restores whichever control scheme the player chose: 0 is tap
					// control, anything else is joystick.
					if(PlayerPrefs.GetInt("controlOption") == 0){
						tapcontrol.enabled = true; // swith control method
						camControl.enabled = false; 
						joystick.SetActive(false); // hide joystick
						atkbutton.enabled = false; // hide atk button
					}else{
						tapcontrol.enabled = false; // swith control method
						camControl.enabled = true; 
						joystick.SetActive(true); // show joystick
						atkbutton.enabled = true; // show atk button
					}
				}
			}
		}
	}

	private void Update () {
		itemCoords = Camera.main.WorldToScreenPoint(gameObject.transform.position);
		// Shrinks the timer by its own share per second, so it decays toward zero without reaching
		// it.
		timer = timer - (timer*Time.deltaTime);
	}
}
