/*
 * Each time the object is enabled, hides the minimap, fades to black, and 2 s later invokes
 * fadeEvent before fading back.
 */
using UnityEngine;
using System.Collections;


public class Fade_Call : MonoBehaviour {

	public CustomEvents fadeEvent;
	void OnEnable(){
		StartCoroutine(callFade());
	}

	System.Collections.IEnumerator callFade(){

		GameManager.GM.minimapCam.SetActive (false);

		GameManager.GM.FadeToBlack();

		yield return new WaitForSeconds(2f);

		fadeEvent.Invoke();

		GameManager.GM.FadeFromBlack();
		GameManager.GM.minimapCam.SetActive (true);
	}
}
