/*
 * Scales IMGUI drawing so a layout made for an 800 x 480 screen fills the real screen. GUI.matrix
 * stays in effect until reset, so StopScaling must follow before drawing anything in real pixels.
 * For example, a 1600 x 960 screen scales by 2 on both axes.
 */
using UnityEngine;

public class GUISizer{
	public static void ScaleUI(){
		Matrix4x4 svMat;
		svMat = new Matrix4x4();
		svMat.SetTRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / 800f, Screen.height / 480f, 1));
		GUI.matrix = svMat;
	}
	
	public static void StopScaling(){
		Matrix4x4 svMat;
		svMat = new Matrix4x4();
		svMat.SetTRS(Vector3.zero, Quaternion.identity, new Vector3(1, 1, 1));
		GUI.matrix = svMat;
	}
}
