using UnityEngine;

public class HotkeyUpdater : MonoBehaviour {
	
	public GUIText hpots,mpots;
	public Player player;

	// Update is called once per frame
	void Update () {
		// Refreshed every frame so the counts follow potion use without needing a callback from
		// Player.
		hpots.text = player.healthPots.ToString();
		mpots.text = player.manaPots.ToString();
	}
}
