/*
 * Relays an animation-event call to the inspector-configured animEnd listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class Anim_Event : MonoBehaviour {

	public CustomEvents animEnd;

	public void EndEvent() {
		animEnd.Invoke ();
	}
}
