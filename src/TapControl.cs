using UnityEngine;

public class TapControl : MonoBehaviour {
	
	// Tap-to-move: a tap on the ground walks the player's CharacterController to the tapped point
	// at CameraRelativeControl's speeds (level 4: 12 autorun / 6 walking, elsewhere 6 / 3). A tap
	// on an NPC, enemy or chest is left to the Interactor and does not move the player.
	public Vector3 targetLocation;
	public bool moving;
	
	private Player p;
	private AnimationController animationController;
	private CharacterController character;
	private RaycastHit hit;
	
	void Start () {
		p = GameObject.Find("PlayerScript").GetComponent<Player>();
		animationController = GetComponent<AnimationController>();
		character = GetComponent<CharacterController>();
	}
	
	void Update () {
		// While paused (a window is open) taps belong to the GUI.
		if(Input.GetMouseButtonDown(0) && Time.timeScale != 0){
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			// Same mask as the Interactor: every layer except 13.
			if(!Physics.Raycast(ray, out hit, 100f, ~(1<<13)) || (hit.collider.tag != "NPC" && hit.collider.tag != "ENEMY" && hit.collider.tag != "LOOT")){
				// Where the ray meets the ground plane at the player's height.
				targetLocation = ray.origin + ray.direction * ((transform.position.y - ray.origin.y) / ray.direction.y);
				moving = true;
			}
		}
		Vector3 movement = Vector3.zero;
		if(moving){
			float speed = p.autorun ? 6f : 3f;
			if(Application.loadedLevel == 4){
				speed *= 2;
			}
			animationController.running = p.autorun;
			movement = targetLocation - transform.position;
			movement.y = 0;
			if(movement.magnitude <= speed * Time.deltaTime){
				// Arrives this frame.
				moving = false;
			}else{
				transform.forward = movement.normalized;
				movement = movement.normalized * speed * Time.deltaTime;
			}
		}
		// Gravity as CameraRelativeControl applies it, keeping the controller grounded.
		character.Move(movement + Physics.gravity * Time.deltaTime);
	}
	
	public void Stop(){
		moving = false;
	}
}
