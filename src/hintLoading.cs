/*
 * Replaces hint_text every 3 seconds, picking a hint at random or in order. The coroutine restarts
 * itself by name after each wait and uses real time while the game is paused.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class hintLoading : MonoBehaviour {

	public string[] hints;
	public GameObject hint_text;
	public int hintsIndex;
	public bool isLinear;

	void OnEnable () {
		StartCoroutine("ShowHints");
	}

	public System.Collections.IEnumerator ShowHints(){
		if(isLinear == false){
		hintsIndex =Random.Range(0,hints.Length);
		}
		else{
			 hintsIndex++;
		}
		if (Time.timeScale == 0) {
			yield return new WaitForSecondsRealtime(3f);
		}
		else {
			yield return new WaitForSeconds(3f);
		}

		if(hintsIndex<hints.Length){
			hint_text.GetComponent<Text>().text = hints[hintsIndex];
		}
		else{
			// In order mode, -1 makes the next pass increment to 0. With 3 hints, the text shows
			// index 1, then 2, keeps 2 for one more pass, then shows 0.
			hintsIndex = -1;
		}
		StartCoroutine("ShowHints");
	}
}
