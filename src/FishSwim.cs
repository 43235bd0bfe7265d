/*
 * Moves the object along the named iTween path on a linear loop, taking 50 seconds per lap and
 * turning to face along the path.
 */
using UnityEngine;

public class FishSwim : MonoBehaviour{
	public string pathName;
	
	private void Start () {
		iTween.MoveTo(gameObject, iTween.Hash("path", iTweenPath.GetPath(pathName), "time", 50, "easetype", iTween.EaseType.linear, "orienttopath", true, "looptype", iTween.LoopType.loop));
	}
}
