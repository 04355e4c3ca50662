/*
 * Exposes two animation-event entry points, each invoking its own inspector-set event list.
 */
using UnityEngine;
using UnityEngine.Events;

public class CameraEvent : MonoBehaviour {
	public CustomEvents fireEvent;
	public CustomEvents shackleEvent;

	public void fire(){
		fireEvent.Invoke ();
	}

	public void shackle() {
		shackleEvent.Invoke ();
	}
}
