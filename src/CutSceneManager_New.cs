/*
 * Plays intro cutscenes in sequence. Each scene shows a camera caption, plays its audio, fades
 * out, briefly shows a black-screen caption, then hides itself and fades back. The three counters
 * advance together, so caption i goes with scene i. After the last scene it restores the player
 * camera, tutorial panel and minimap, and turns fog off. Start must run first to find the
 * UIController.
 */
using UnityEngine;
using System.Collections;

public class CutSceneManager_New : MonoBehaviour {
	public bool hasCutscene;
	public GameObject[] Intro_CutScenes;
	public GameObject[] cutscenes_Texts_Black;
	public GameObject[] cutscenes_Texts_Cam;
	public int currentCutScene;
	public int currentText;
	public int currentTextCam;
	private UIController uicontroller;



	// Use this for initialization
	void Start () {
		uicontroller = GameObject.Find ("UIController").GetComponent<UIController> ();
	}

	public void StartCutScenes(int cutSceneNo){
		StartCoroutine ("PlayCutScene", cutSceneNo);
	}

	public IEnumerator PlayCutScene(int cutSceneNo){
		Intro_CutScenes [cutSceneNo].SetActive (true);
		yield return new WaitForSeconds (1f);
		if (cutscenes_Texts_Cam.Length != 0) {
			if (currentTextCam < cutscenes_Texts_Cam.Length) {
				// The same toggle call repeats after the audio starts and four more seconds pass,
				// so each caption gets exactly two calls.
				cutscenes_Texts_Cam [currentTextCam].GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
			}
		}
		if (Intro_CutScenes [cutSceneNo].GetComponent<AudioSource> ()) {
			Intro_CutScenes [cutSceneNo].GetComponent<AudioSource> ().Play ();
		}
		yield return new WaitForSeconds (4f);
		if (cutscenes_Texts_Cam.Length != 0) {
			if (currentTextCam < cutscenes_Texts_Cam.Length) {
				cutscenes_Texts_Cam [currentTextCam].GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
			}
		}
		uicontroller.FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		yield return new WaitForSeconds (2f);
		if (cutscenes_Texts_Black.Length != 0) {
			if (currentText < cutscenes_Texts_Black.Length) {
				cutscenes_Texts_Black [currentText].SetActive (true);
			}
		}
		yield return new WaitForSeconds (2f);
		if (cutscenes_Texts_Black.Length != 0) {
			if (currentText < cutscenes_Texts_Black.Length) {
				cutscenes_Texts_Black [currentText].SetActive (false);
			}
		}
		Intro_CutScenes [cutSceneNo].SetActive (false);
		uicontroller.FadePanel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
		currentCutScene++;
		currentText++;
		currentTextCam++;
		// Each scene takes about nine seconds (1+4+2+2). The next scene is chained from
		// currentCutScene, not from cutSceneNo.
		if (currentCutScene <= Intro_CutScenes.Length-1) {
			StartCoroutine ("PlayCutScene", currentCutScene);
		} else {
			// Reads the player camera through a GameManager on this same object, so both
			// components must share it.
			gameObject.GetComponent<GameManager> ().player_Cam.GetComponent<Camera> ().enabled = true;
			uicontroller.Tutorial_Intro_Panel.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
			GameManager.GM.minimapCam.GetComponent <GUIManager>().enabled = true;
			if (GameObject.Find ("CutScenes_Samaan")) {
				GameObject.Find ("CutScenes_Samaan").SetActive (false);
			}
			RenderSettings.fog = false;
		}
	}
}
