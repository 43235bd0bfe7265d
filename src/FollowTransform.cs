/*
 * Every frame, moves this object to the target's position and, when faceForward is set, also
 * copies the target's facing.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour {
	public Transform targetTransform;
	public bool faceForward;
	Transform thisTransform;

	void Start () {
		thisTransform = transform;
	}
	
	void Update () {
		thisTransform.position = targetTransform.position;
		if(faceForward){
			thisTransform.forward = targetTransform.forward;
		}
	}
}
