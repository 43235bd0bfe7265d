/*
 * Every frame, re-anchors the GUI texture relative to the current screen width and height.
 */
using UnityEngine;

public class PositionGUITexture : MonoBehaviour {
	void Update()
	{
		guiTexture.pixelInset = new Rect (Screen.width - 300, Screen.height - 10, 0, 0);
	}
}
