using UnityEngine;

public class HUD : MonoBehaviour {
	public GUISkin skin;
	public AudioClip[] invsfx;
	public int Menus;
	public bool backPressed;
	
	void Update () {
		// The back key (Escape) closes the open NPC window, which clears backPressed again; a
		// press with no window open is dropped on the next frame.
		backPressed = Input.GetKey(KeyCode.Escape);
	}
}
