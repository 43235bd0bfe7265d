/*
 * An empty component that defines only a parameterless constructor and no behavior.
 */
using UnityEngine;

public class ScrollingCombatText : MonoBehaviour {

	public ScrollingCombatText () {}
}
