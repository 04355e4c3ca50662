/*
 * Each frame turns this object to face target directly; a null target leaves its rotation
 * unchanged.
 */
using UnityEngine;

public class CameraLookAt : MonoBehaviour {
	public Transform target;
	
	// Update is called once per frame
	void Update () {
		
		if (target != null)
		{
			Vector3 targetDir = target.position - transform.position;
			Quaternion lookRot = Quaternion.LookRotation(targetDir);
			transform.rotation = lookRot;
		}
	}
}
