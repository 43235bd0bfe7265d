/*
 * Pauses the game and shows a confirmation window when something enters the portal's trigger;
 * canUse stops it reopening until the trigger is left. Choosing to enter saves and loads scene 7;
 * declining hides the window, plays sfx[0] and restores normal time.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    public Destiny destiny;		// We need to use if for making sure we are spawned from in the dungeon

	public bool canUse=true;
	public bool portalActive=false;

	public AudioClip[] sfx;		        // Sounds
    public GUISkin skin;

	void OnTriggerEnter ()
	{
		if(canUse==true)
		{

			canUse = false;
			portalActive = true;

			PauseGame();
		}
	}

	void OnTriggerExit ()
	{

		if(canUse==false)
		{
			canUse = true;
		}
	}

	void OnGUI()
	{
		GUISizer.ScaleUI();
		GUI.skin = skin;
		if (portalActive == true)
		{
			GUI.Window(0, new Rect(-5, -25, 810,525), PortalWin, string.Empty);
		}
	}


	void PortalWin(int winID)
	{
		GUI.Label (new Rect (70, 100, 660, 280), "You approach the dungeon portal, you feel its magical power prepare to teleport you to the dungeon\n\nAre you sure you want to return to the dungeon?", "PlainText");

		if (GUI.Button(new Rect (70,410,350,64), "Enter the Dungeon"))
		{

			destiny.SaveGame();
			Application.LoadLevel(7);
			destiny.SaveGame();
			
		}
		if (GUI.Button (new Rect(540,410,200,64), "No"))
		{
			portalActive = false;
			AudioSource.PlayClipAtPoint(sfx[0], GameObject.Find("Camera").transform.position);
			UnPauseGame();
		}
	}

	void PauseGame ()
	{
		// OnGUI still runs at a time scale of zero, so the window stays clickable while the game
		// is frozen.
		Time.timeScale = 0f;
	}
	
	void UnPauseGame ()
	{
		Time.timeScale = 1f;
	}
	
}
