/*
 * Swaps between the city and club objects behind a fade. It fades out, waits two seconds, switches
 * which object is active, sets the ambient light, moves the player to the matching offset, then
 * fades back in.
 */
using UnityEngine;
using System.Collections;

public class ChangeScene : MonoBehaviour {

	public GameObject city;
	public GameObject club;
	public Transform cityOffset;
	public Transform clubOffset;

	public void cityToClub(){
		StartCoroutine (_cityToClub ());
	}

	IEnumerator _cityToClub(){
		GameManager.GM.FadeToBlack ();
		yield return new WaitForSeconds (2f);
		city.SetActive (false);
		club.SetActive (true);
		RenderSettings.ambientLight = Color.white;
		GameManager.GM.player.transform.position = clubOffset.position;
		GameManager.GM.FadeFromBlack ();
	}

	public void clubToCity(){
		StartCoroutine (_clubToCity ());
	}

	IEnumerator _clubToCity(){
		GameManager.GM.FadeToBlack ();
		yield return new WaitForSeconds (2f);
		city.SetActive (true);
		club.SetActive (false);
		// Restores the city's ambient colour, replacing the white set for the club.
		RenderSettings.ambientLight = new Color (0.53f, 0.46f, 0.36f);
		GameManager.GM.player.transform.position = cityOffset.position;
		GameManager.GM.FadeFromBlack ();
	}
}
