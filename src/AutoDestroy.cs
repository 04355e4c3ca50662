/*
 * Destroys or hides its object after time seconds. When the object has a Camera, the player camera
 * and in-game UI stay hidden for that span and are shown again afterwards.
 */
using UnityEngine;
using System.Collections;

public class AutoDestroy : MonoBehaviour {
	public float time;
	public bool onlyDeactivate;

	// Use this for initialization
	void OnEnable () {

		if (GetComponent<Camera> ()) {
			GameManager.GM.player_Cam.SetActive (false);
			GameManager.GM.uicontroller.InGameUI.SetActive (false);
			GameManager.GM.uicontroller.PointOfObjective_UI.SetActive (false);
		}
		StartCoroutine (_wait ());
	}

	IEnumerator _wait () {
		yield return new WaitForSeconds (time);
		// onlyDeactivate keeps the object for reuse instead of destroying it.
		if (onlyDeactivate) {
			gameObject.SetActive (false);
		} else {
			Destroy (gameObject);
		}
		if (GetComponent<Camera> ()) {
			GameManager.GM.player_Cam.SetActive (true);
			GameManager.GM.uicontroller.InGameUI.SetActive (true);
			GameManager.GM.uicontroller.PointOfObjective_UI.SetActive (true);
		}
	}
}
