/*
 * Switches between tap-to-move control and the on-screen joystick with camera-relative control: at
 * start a stored "controlOption" of 0 picks tap, any other value the joystick. The two public
 * methods switch at runtime.
 */
using UnityEngine;

public class ControllerSwitch : MonoBehaviour {
	
	//Control Switch!
	public GameObject joystick;
	public CameraRelativeControl camControl;
	public TapControl tapcontrol;
	
	// Use this for initialization
	void Start () {
		if(PlayerPrefs.GetInt("controlOption") == 0){
			tapcontrol.enabled = true;
			camControl.enabled = false;
			joystick.SetActive(false);
		}else{
			tapcontrol.enabled = false;
			camControl.enabled = true;
			joystick.SetActive(true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	/// <summary>
	/// Does not write "controlOption", which Combat reads to decide whether to toggle tap control.
	/// </summary>
	public void UseTapControl(){
		tapcontrol.enabled = true;
		camControl.enabled = false;
		joystick.SetActive(false);
	}
	
	public void UseJoystick(){
		tapcontrol.enabled = false;
		camControl.enabled = true;
		joystick.SetActive(true);
	}
}
