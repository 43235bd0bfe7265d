/*
 * Draws a fixed text label 50 pixels above an object's screen position each frame, using the HUD's
 * common item style. An object named "Portal" gets the current dungeon level appended to its text.
 */
using UnityEngine;

public class FloatingLabel : MonoBehaviour{
	public string labelText;
	Vector3 itemCoords;
	public Player p;
	GUIStyle labelStyle;
	
	private void Start () {
		labelStyle = GameObject.Find("HUD").GetComponent<HUD>().skin.customStyles[28];
		// p only needs to be assigned for the Portal object. For example, "Level " becomes "Level
		// 3".
		if(gameObject.name == "Portal"){
			labelText += p.CurrentDungeonLevel;
		}
	}

	private void OnGUI () {
		Vector2 textSize = labelStyle.CalcSize(new GUIContent(labelText));
		GUI.Label(new Rect(itemCoords.x - (textSize.x/2), Screen.height-itemCoords.y-50, textSize.x+10, 25), labelText, labelStyle);
	}
	
	private void Update(){
		itemCoords = Camera.main.WorldToScreenPoint(gameObject.transform.position);
	}
}
