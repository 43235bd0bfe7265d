/*
 * A component whose OnGUI hook is empty, so it draws nothing.
 */
using UnityEngine;

public class SecretRealm : MonoBehaviour {

	void OnGUI()
	{
	}
}
