/*
 * Starts the ShakeWait coroutine on this object's CameraShaker, so the coroutine runs on that
 * component.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
	public void Shake()
	{
		gameObject.GetComponent<CameraShaker>().StartCoroutine("ShakeWait");
	}
}
