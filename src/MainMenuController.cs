/*
 * Drives the main menu and level-select screens: buttons play a click sound, run timed fade and
 * animation coroutines that swap the two panels, and load a level scene after a loading screen.
 * Progress lives in PlayerPrefs. LevelsUnlocked decides which level buttons work, LevelsAttempted
 * decides whether a rewarded-video popup is offered first, and Graphics is the quality value that
 * GameManager reads at level start. Ad calls are wrapped in small coroutines started by name at
 * fixed points in these flows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MainMenuController : MonoBehaviour
{
    public int LevelsUnlocked;
    public AudioClip Button_Sound;

    public GameObject[] MMItems;
    public GameObject MMPanel;

    public GameObject[] LSItems;
    public GameObject LSPanel;

    public GameObject FadePanel;

    public GameObject[] allLevels;
    public GameObject loading;

    public GameObject NG_Splash;

    public GameObject SettingsPanel;
    public Button lowQ;
    public Button highQ;

    public int graphicsQuality;

    public static bool ShowRateUs = true;
    public static bool selectionshow;
    public GameObject RateUsPanel;

    public GameObject[] RewardedVideoPopups = new GameObject[10];
    public int currentLevel;

    /// <summary>
    /// Each ad wrapper makes its call immediately and then yields until the next frame; the index
    /// is passed straight through to the ad SDK.
    /// </summary>
    IEnumerator CallConsoliInterstitial(int index)
    {
        ConsoliAds.Instance.ShowInterstitial(index);
        yield return new WaitForSeconds(0);
    }

    IEnumerator CallConsoliBanner(int index)
    {
        ConsoliAds.Instance.ShowBanner(index);
        yield return new WaitForSeconds(0);
    }

    IEnumerator HideConsoliBanner()
    {
        ConsoliAds.Instance.HideBanner();
        yield return new WaitForSeconds(0);
    }


    IEnumerator CallConsoliRewarded(int index)
    {
        ConsoliAds.Instance.ShowRewardedVideo(index);
        yield return new WaitForSeconds(0);
    }
    /// <summary>
    /// Runs every time the menu object is enabled, not only once, so an interstitial and a banner
    /// are requested each time.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("CallConsoliInterstitial", 0);
        StartCoroutine("CallConsoliBanner", 8);
    }
    void Start()
    {
        // LevelFailed can leave Time.timeScale at 0, so it is reset here; otherwise the menu's
        // scaled-time waits would never finish.
        Time.timeScale = 1;
        // Defaults give one unlocked level and high graphics on a first run.
        LevelsUnlocked = PlayerPrefs.GetInt("LevelsUnlocked", 1);
        graphicsQuality = PlayerPrefs.GetInt("Graphics", 1);

        // When the static selectionshow flag is true, the main-menu entrance animations are
        // skipped.
        if (!selectionshow)
            MainCall();

        // allLevels must hold at least LevelsUnlocked buttons; e.g. LevelsUnlocked 3 enables
        // allLevels[0] to allLevels[2].
        for (int i = 0; i < LevelsUnlocked; i++)
        {
            allLevels[i].GetComponent<Button>().interactable = true;
        }
    }

    public void CallRateUsPanel()
    {
        RateUsPanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }

    public void MainCall()
    {
        for (int i = 0; i < MMItems.Length; i++)
        {
            // Each item plays its animation after its own delay value, which gives a staggered
            // entrance.
            MMItems[i].GetComponent<PlayUIAnim>().Invoke("PlayAnim", MMItems[i].GetComponent<PlayUIAnim>().delay);
        }
    }

    public void PlayButton()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(Button_Sound);
        StartCoroutine("MMToLS");
    }
    public void More()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(Button_Sound);
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }
    public void Rate()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(Button_Sound);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
        // Records that the player chose to rate, both persistently and in the static flag for this
        // session.
        PlayerPrefs.SetInt("RatePanel", 1);
        ShowRateUs = false;
    }
    public void PrivacyPolicy()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(Button_Sound);
        Application.OpenURL("http://games.example/privacy.html");
    }
    /// <summary>
    /// Sequence: fade toggled, wait 1 s, toggled again, interstitial and loading screen shown, wait
    /// 3 s, fade, wait 1 s, level select shown with staggered animations, fade toggled back; about
    /// 5 s in all.
    /// </summary>
    public IEnumerator MMToLS()
    {
        for (int i = 0; i < MMItems.Length; i++)
        {
            MMItems[i].GetComponent<PlayUIAnim>().Invoke("PlayAnim", MMItems[i].GetComponent<PlayUIAnim>().delay);
        }
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSeconds(1);
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        StartCoroutine("CallConsoliInterstitial", 1);
        loading.SetActive(true);
        MMPanel.SetActive(false);
        yield return new WaitForSeconds(3);
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSeconds(1);
        LSPanel.SetActive(true);
        loading.SetActive(false);
        for (int i = 0; i < LSItems.Length; i++)
        {
            LSItems[i].GetComponent<PlayUIAnim>().Invoke("PlayAnim", LSItems[i].GetComponent<PlayUIAnim>().delay);
        }
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }

    public IEnumerator loading1Ad()
    {
        yield return new WaitForSeconds(0);
        Debug.Log("Loading 1");
    }

    public void BackToMM()
    {
        gameObject.GetComponent<AudioSource>().PlayOneShot(Button_Sound);
        StartCoroutine("LSToMM");
        StartCoroutine("CallConsoliInterstitial", 0);
    }

    /// <summary>
    /// Mirror of MMToLS without the loading screen; the main menu appears about 1 s after the fade
    /// starts.
    /// </summary>
    public IEnumerator LSToMM()
    {
        for (int i = 0; i < LSItems.Length; i++)
        {
            LSItems[i].GetComponent<PlayUIAnim>().Invoke("PlayAnim", LSItems[i].GetComponent<PlayUIAnim>().delay);
        }
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSeconds(1);
        LSPanel.SetActive(false);
        MMPanel.SetActive(true);
        for (int i = 0; i < MMItems.Length; i++)
        {
            MMItems[i].GetComponent<PlayUIAnim>().Invoke("PlayAnim", MMItems[i].GetComponent<PlayUIAnim>().delay);
        }
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }

    /// <summary>
    /// Offers the popup only for a level beyond the highest one attempted, and only if a popup
    /// exists at index level-1. With LevelsAttempted at 2, choosing level 3 shows
    /// RewardedVideoPopups[2], while choosing level 2 loads directly. levelno must be at least 1.
    /// </summary>
    public void SetRewardedPopup(int levelno)
    {
        currentLevel = levelno;
        if (currentLevel> PlayerPrefs.GetInt("LevelsAttempted",1) && RewardedVideoPopups[currentLevel-1]!=null)
        {
            ShowRewardedVideoPopup(currentLevel);
        }
        else
        {
            
            LoadLevel(levelno);
        }
    }
    /// <summary>
    /// Picks the popup by currentLevel, not by its parameter; CancelRewardedVideoPopup makes the
    /// same call on the same popup.
    /// </summary>
    public void ShowRewardedVideoPopup(int levelno)
    {
        RewardedVideoPopups[currentLevel - 1].GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }

    public void ShowRewardedVideo()
    {
        StartCoroutine("CallConsoliRewarded", 6);
    }

    public void CancelRewardedVideoPopup()
    {
        RewardedVideoPopups[currentLevel - 1].GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }

    /// <summary>
    /// Completion callback: loads currentLevel the same way LoadingLevel does, and hides the
    /// banner.
    /// </summary>
    public void RewardedVideoCompleted()
    {
        StartCoroutine("LoadingLevelAfterRewarded");
        StartCoroutine("HideConsoliBanner");
    }

    public IEnumerator LoadingLevelAfterRewarded()
    {
        if (currentLevel > PlayerPrefs.GetInt("LevelsAttempted", 0))
        {
            PlayerPrefs.SetInt("LevelsAttempted", currentLevel);
        }
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSeconds(1);
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        LSPanel.SetActive(false);
        MMPanel.SetActive(false);
        loading.SetActive(true);
        yield return new WaitForSeconds(15);
        SceneManager.LoadScene(currentLevel);
    }

    public void LoadLevel(int levelno)
    {
        StartCoroutine("LoadingLevel", levelno);
        StartCoroutine("CallConsoliInterstitial", 2);
        StartCoroutine("HideConsoliBanner");
    }

    /// <summary>
    /// Raises LevelsAttempted to levelno when levelno is higher, so the rewarded popup is no longer
    /// offered for that level. After the fade, the loading screen stays up for 15 s, then the scene
    /// whose build index equals levelno is loaded.
    /// </summary>
    public IEnumerator LoadingLevel(int levelno)
    {
        if (levelno > PlayerPrefs.GetInt("LevelsAttempted", 0))
        {
            PlayerPrefs.SetInt("LevelsAttempted", levelno);
        }
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSeconds(1);
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        LSPanel.SetActive(false);
        MMPanel.SetActive(false);
        loading.SetActive(true);
        yield return new WaitForSeconds(15);
        SceneManager.LoadScene(levelno);
    }

    public IEnumerator loading2Ad()
    {
        yield return new WaitForSeconds(0);
        Debug.Log("Loading 2");
    }

    public void Settings()
    {
        SettingsPanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }

    /// <summary>
    /// Writes the Graphics value that GameManager.Start reads, and disables the button of the
    /// option that is now selected.
    /// </summary>
    public void LowQ()
    {
        PlayerPrefs.SetInt("Graphics", 0);
        lowQ.interactable = false;
        highQ.interactable = true;
    }

    /// <summary>
    /// Counterpart of LowQ, storing 1.
    /// </summary>
    public void HighQ()
    {
        PlayerPrefs.SetInt("Graphics", 1);
        lowQ.interactable = true;
        highQ.interactable = false;
    }

    public void ExitFromMain()
    {
        // Calls Exit on the first exit component found in the scene.
        FindObjectOfType<exit>().Exit();
    }
}
