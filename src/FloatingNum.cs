/*
 * Shows a rising, fading number or text for damage, mana loss, healing, XP or custom messages.
 * Update moves it up and advances the fade, and OnGUI draws it until it turns transparent.
 */
using UnityEngine;

public class FloatingNum : MonoBehaviour {
	public float Point;
	float fadeTimer;
	float targY;
	Vector3 PointPosition;
	public GUISkin Skin;
	public bool isDmg;
	public bool isManaDmg;
	public bool isHealing;
	
	public string text;
	public bool isCustom;
	public string uiStyle = "FloatingText";

	void Start(){
		// The shown value is randomised between half and double, then rounded. For example, 10
		// becomes something from 5 to 20.
		Point = Mathf.Round(Random.Range(Point / 2, Point * 2));
		PointPosition = transform.position + new Vector3(Random.Range(-0.1f,0.1f), 0, Random.Range(-0.1f,0.1f));
		
		if(isDmg || isManaDmg || isHealing){
			// Each kind starts at its own height above screen centre, so kinds shown at once don't
			// overlap. The height is a fixed screen row, not taken from the object's position.
			targY = Screen.height / 2 - 70;
		}else if(isCustom){
			targY = Screen.height / 2 - 110; // more space for rect
		}else{
			targY = Screen.height / 2 - 90; // for xp
		}
		
		Skin = GameObject.Find("HUD").GetComponent<HUD>().skin;
	}
	
	void OnGUI(){
		GUI.skin = Skin;
		Vector3 ScreenPosition = Camera.main.WorldToScreenPoint(PointPosition);
		// fadeTimer grows by 30 per second. With a starting alpha of 1, the label turns fully
		// transparent once fadeTimer passes 57, which takes about 1.9 seconds.
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, GUI.color.a - (fadeTimer - 50) / 7);
		if (GUI.color.a < 0){
			// Only this component is removed, not the GameObject it is on.
			Destroy(this);
		}
		
		if(!isCustom){
			if(isDmg){
				if(transform.name == "Player"){
					GUI.Label(new Rect(ScreenPosition.x - 20, targY, 50, 30), "-" + Point.ToString() + " HP", "FloatingRedText");
				}else{
					GUI.Label(new Rect(ScreenPosition.x - 20, targY, 50, 30), "-" + Point.ToString() + " HP", "FloatingText");
				}
			}else if(isManaDmg){
				GUI.Label(new Rect(ScreenPosition.x - 20, targY, 50, 30), "-" + Point.ToString() + " MP", "FloatingBlueText");
			}else if(isHealing){
				GUI.Label(new Rect(ScreenPosition.x - 20, targY, 50, 30), "+" + Point.ToString() + " HP", "FloatingGreenText");
			}else{
				GUI.Label(new Rect(ScreenPosition.x - 20, targY, 50, 30), "+" + Point.ToString() + " XP", "FloatingGreenText");
			}
		}else{
			GUI.Label(new Rect(ScreenPosition.x - 20, targY, 50, 30), text, uiStyle);
		}
	}
	
	void Update(){
		// The label rises 20 pixels per second.
		targY -= Time.deltaTime * 20;
		fadeTimer += Time.deltaTime * 30;
	}
}
