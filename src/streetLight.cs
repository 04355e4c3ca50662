/*
 * Turns this object's Light on while the Player is inside its trigger and off when the Player
 * leaves.
 */
using UnityEngine;

public class streetLight : MonoBehaviour 
{
	
	void Start () 
	{
	
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag ("Player"))
			GetComponent<Light> ().enabled = true;	
	}

	void OnTriggerExit(Collider col)
	{
		if (col.gameObject.CompareTag ("Player"))
			GetComponent<Light> ().enabled = false;
	}
}
