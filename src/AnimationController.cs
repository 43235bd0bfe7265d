using UnityEngine;

public class AnimationController : MonoBehaviour {
	public bool running;
	public bool isAttacking;
	public bool usingMelee;
	public bool usingRanged;
	
	// Clips on the hero's Animation: "Attack" (melee), "Shoot" (ranged), "Run", "Walk", "Idle".
	// An attack clip plays for attackTime seconds; otherwise the hero's ground speed picks the
	// clip, running choosing Run over Walk.
	public float attackTime = 0.5f;
	private float attackTimer;
	
	void Update () {
		if(isAttacking && (attackTimer += Time.deltaTime) >= attackTime){
			isAttacking = false;
			attackTimer = 0f;
		}
		Vector3 v = GetComponent<CharacterController>().velocity;
		v.y = 0;
		if(isAttacking){
			GetComponent<Animation>().Play(usingRanged ? "Shoot" : "Attack");
		}else if(v.magnitude > 0.1f){
			GetComponent<Animation>().Play(running ? "Run" : "Walk");
		}else{
			GetComponent<Animation>().Play("Idle");
		}
	}
}
