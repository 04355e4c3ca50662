/*
 * Drives the start screen. On a normal start it shows the disclaimer, then fades into the main
 * menu. When MainMenuController.selectionshow is set, it shows a loading panel and goes straight
 * to level selection, possibly offering the rate-us panel. Each step is timed by waits, with
 * PlayUIAnim fades between them.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class loading : MonoBehaviour {
	public GameObject Mainmenu, fadePanel,disclaimer,LevelSelectionBack;
	public int LevelsUnlocked;

	void Start ()
	{
		// Forced to 1 because the WaitForSeconds steps below use scaled time and would stall at 0.
		Time.timeScale = 1;
		// Defaults to 1 when no progress is saved.
		LevelsUnlocked = PlayerPrefs.GetInt ("LevelsUnlocked", 1);
		Screen.SetResolution (1024, 576, true);
		if(!MainMenuController.selectionshow)
			StartCoroutine (ShowDisclaimer ());
		else
			StartCoroutine (DirectLS());
		fadePanel.GetComponent<PlayUIAnim> ().PlayAnim ();
	}
	IEnumerator ShowDisclaimer()
	{
		// Timeline from Start: the menu ad coroutine at 5s, the disclaimer hidden at 6s, the menu
		// panel shown at 12s, after which this object disables itself.
		yield return new WaitForSeconds (5);
		StartCoroutine("MainMenuAd");
		fadePanel.GetComponent<PlayUIAnim> ().PlayAnim ();
		yield return new WaitForSeconds (1f);
		fadePanel.GetComponent<PlayUIAnim> ().PlayAnim ();
		disclaimer.SetActive (false);
		yield return new WaitForSeconds (4f);
		fadePanel.GetComponent<PlayUIAnim> ().PlayAnim ();
		yield return new WaitForSeconds (2f);
		Mainmenu.GetComponent<MainMenuController> ().MMPanel.SetActive(true);
		fadePanel.GetComponent<PlayUIAnim> ().PlayAnim ();
		Mainmenu.SetActive(true);
		this.gameObject.SetActive (false);
	}
	public IEnumerator MainMenuAd()
	{
		yield return new WaitForSeconds(0f);
		Debug.Log("Main MEnu");
	}
	IEnumerator DirectLS()
	{
		disclaimer.SetActive (false);
		GetComponent<Image> ().enabled = false;
		Mainmenu.GetComponent<MainMenuController> ().loading.SetActive (true);
		yield return new WaitForSeconds (5);
		Mainmenu.SetActive (true);
		Mainmenu.GetComponent<MainMenuController> ().StartCoroutine ("loading1Ad");
		fadePanel.GetComponent<PlayUIAnim> ().PlayAnim ();
		yield return new WaitForSeconds (1f);
		Mainmenu.GetComponent<MainMenuController> ().loading.SetActive (false);
		Mainmenu.GetComponent<MainMenuController> ().LSPanel.SetActive (true);
		// Rate-us is offered only when 1, 3 or 6 levels are unlocked, and only while the RatePanel
		// pref is still 0.
		if(LevelsUnlocked == 1 || LevelsUnlocked == 3 || LevelsUnlocked == 6)
		{
			if(MainMenuController.ShowRateUs && PlayerPrefs.GetInt("RatePanel", 0) == 0)
			{
				Mainmenu.GetComponent<MainMenuController> ().CallRateUsPanel ();

			}
		}

		fadePanel.GetComponent<PlayUIAnim> ().PlayAnim ();
	}
		
}
