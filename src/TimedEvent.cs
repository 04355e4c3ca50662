/*
 * Each time the object is enabled, waits waitTime scaled seconds, then invokes triggerEvent once.
 */
using UnityEngine;
using System.Collections;

public class TimedEvent : MonoBehaviour {

	public float waitTime;
	public CustomEvents triggerEvent;

	void OnEnable(){
		StartCoroutine(_wait());
	}

	System.Collections.IEnumerator _wait(){
		yield return new WaitForSeconds(waitTime);
		triggerEvent.Invoke();
	}
}
