/*
 * Shows a scrolling credits screen: Update moves the text rectangle up 20 units per second, while
 * OnGUI draws the background and text on the scaled layout and leaves for scene index 8. That
 * happens on the Exit button, while Escape is held, or once the text has scrolled off.
 */
using UnityEngine;

public class Credits : MonoBehaviour {
	public GUISkin skin;
	public GUIStyle cred;
	public Texture credBg;
	
	/// <summary>
	/// Text starts at y 480, the bottom of the scaled layout; reaching -2400 takes (480+2400)/20 =
	/// 144 seconds.
	/// </summary>
	private Rect messageRect = new Rect(0, 480, 800, 2400);
    private string credString = "Concept Beltanix Presents:\nDaggervale\n\nOur Team:\n\nProject Leader:\nAlex Morgan\n\nProgrammers:\nAlex Morgan\n\nArtists:\nJamie Reed\nChris Lane\n\nQA Testing:\nPat Quinn\nSam Quinn\n\nMany thanks to:\n\nOpenGameArt.org Community Members:\nPixelSmith\nLeafMaker\nRuneCarver\nStoneShaper\nGr4yFox\nDana Whitfield\nOwen Prescott\nMarco Linden\nVesper3\nNolan Hayes\nKiteDreamer\nIvy R.\nFlint\nCubewright\nMossling\nRay.t.k\nAnd anyone else we might have missed!\nWe love you guys!\n\nFreesound.org Community Members:\nTidecaller\nQuietOwl\nBramble\nSilverquill\nEchoform\nNathanVoss\nLeoSound\n\nUnity Technologies\nBlender Foundation\nFreeform.example\nVertex Stream\nRose Talbot\nGreta Vance\nMiles Carver\nEwan Holt\nKara Novak\nHenrik Lowe\nPenwright\nFelix Arden\nNorthgate Audio - http://www.northgate.example\nOur friends and family\nAnd most of all... You, our players!\n\n(c) 2007-2014 Concept Beltanix, LLC. All Rights Reserved.\n\nQuestions/Comments? Email us!\nsupport@studio.example";
	
	void OnGUI () {
		GUI.skin = skin;
		// Scaling is applied before any drawing so the fixed coordinates below fit the screen.
		GUISizer.ScaleUI();
		
        GUI.DrawTexture(new Rect(0,-50,800,580), credBg);
        GUI.Label(messageRect, credString, cred);
			
    	// The -2400 test ends the screen once the 2400-unit-tall text has fully scrolled past the
    	// top.
    	if(GUI.Button(new Rect(650, 410, 100, 60), "Exit") || Input.GetKey(KeyCode.Escape) || messageRect.y <= -2400){
    		Application.LoadLevel(8);
    	}
	}
	
	void Update () {
		// Scrolls by elapsed time, not frames, so the speed is the same at any frame rate.
		messageRect.y += Time.deltaTime * -20; 
	}
	
}
