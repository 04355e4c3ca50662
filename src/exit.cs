/*
 * Keeps a single exit handler that survives scene loads. Escape or Exit opens the exit panel,
 * pauses time and requests an interstitial; exitclose closes the panel and resumes time.
 */
using UnityEngine;
using System.Collections;
using ConsoliDLL;

public class exit : MonoBehaviour {
	public GameObject ExitPanel;
	public bool exitcall,closepanel;
	public static GameObject instance;
	void Start () {
		// The first instance is kept across scenes, and any later copy destroys itself, so only
		// one handler listens for Escape.
		if (instance == null) {
			DontDestroyOnLoad (gameObject);
			instance = gameObject;
		} else {
			Destroy (gameObject);
		}
	}
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape) && !exitcall) {
			Exit ();
		}
	}
	public void Exit() {
		// exitcall and closepanel alternate, so repeated opens or closes never toggle the panel
		// animation twice.
		if (!exitcall) {

			ExitPanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
			exitcall = true;
			Time.timeScale = 0;
			closepanel = false;
			StartCoroutine ("ExitAd");

		}
	}
	public IEnumerator ExitAd()
	{
		yield return new WaitForSeconds(0);
		Debug.Log("Exit Ad");
		ConsoliAds.Instance.ShowInterstitial(7);
	}
	public void exitclose()
	{
		if (!closepanel) {
			exitcall = false;
			closepanel = true;
			ExitPanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
			Time.timeScale = 1;
		}
	}
	public void Quit()
	{
		Application.Quit ();
	}
}
