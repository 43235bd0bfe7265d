/*
 * Shows a two-page story intro whose text scrolls up while its picture drifts down, and loads
 * scene 6 after Continue is pressed on the second page. Update moves both rectangles every frame,
 * and OnGUI draws the page chosen by the shared Part counter.
 */
using UnityEngine;

public class Intro : MonoBehaviour {

	public Destiny destiny;	
	string message1 ="Our story begins in " +
		"the old town of Oakvale, a quiet and busy " +
			"town of hard working individuals - But not " +
			"everything is so quiet about this town, " +
			"for underneath it lies the never ending " +
			"dungeon which has existed as far as any " +
			"man can remember.\n\nMany adventurers before you have attempted to " +
			"find fame, glory - and most importantly, " +
			"riches from within the dungeon, yet none " +
			"have lived to tell the tale of such " +
			"success. Might you be the first to harvest " +
			"the bounty of its wealth?\n\nOr will you " +
			"join the countless others who have failed " +
			"in their quest to explore the dungeon, and " +
			"join them in eternal sleep? Step forth " +
			"adventurer! The dungeons riches are yours " +
			"for the taking! \n\nWill this be your " +
			"Destiny?" ;

	string message2 = "In my journey I will face the creator " +
		"and evil lord of the dungeon, whom I " +
			"must defeat - his name has been echoed " +
			"in the pages of history - Tyler the " +
			"Creator who is rumored to be on " +
			"level 75 of the dungeon, I " +
			"must defeat him to fulfil my " +
			"Destiny!";

	public Texture2D[] storyImgs;
	int Part = 1;
	public float scrollSpeed;
	Rect messageRect;
	Rect imgRect;
	public GUISkin skin;
	// Use this for initialization
	void Start () {
		// Resetting the time scale lets Time.deltaTime, which drives the scrolling, advance even
		// if an earlier scene paused the game.
		Time.timeScale=1;
	}
	
	void OnGUI(){
		GUI.skin=skin;
		GUISizer.ScaleUI();
		
		if(messageRect.width == 0){ /* only set position if uninitialized*/
			/*this only happens on the first OnGUI event*/
			messageRect.x=20;
			messageRect.y=480;/* position it at the bottom of the screen */
			messageRect.width = 400;
			messageRect.height = 480;
		}
		// This is the same one-time setup as for the text rectangle. A default Rect has zero
		// width, so the block runs only once.
		if(imgRect.width == 0){
			imgRect.x=475;
			imgRect.y=0;
			imgRect.width=300;
			imgRect.height=250;
		}
		
		
	
		if(Part == 1){
			GUI.Label(messageRect, message1, "WhiteText");
			// storyImgs needs at least two textures, one for each page.
			GUI.DrawTexture(imgRect, storyImgs[0]);
		}
		
		if(Part == 2){
			GUI.Label(messageRect, message2, "WhiteText");
			GUI.DrawTexture(imgRect, storyImgs[1]);
		}
		
		// Moving to the next page restarts both scroll positions. Pressing the button on page 2
		// leaves the intro.
		if(GUI.Button(new Rect(600,416,200,64), "Continue")){
			if(Part == 2){
				Application.LoadLevel(6);
			}else{
				Part = Part + 1;
				messageRect.y=480;
				imgRect.y=0;
			}
		}
		
		
	}
	
	void Update(){
		/*update scroll position*/
		messageRect.y -= (Time.deltaTime * scrollSpeed)*2;
		imgRect.y += (Time.deltaTime * scrollSpeed)/2;
	}
}
