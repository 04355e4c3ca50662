/*
 * Drives the level's HUD and flow. It publishes itself as UIController.UC in Awake. At Start it
 * resets time and level state, then plays the level title before showing either the tutorial intro
 * or the first cutscene. Buttons call into it to pause, resume, open the inventory, switch
 * steering input and hold the bomb button; pausing and the inventory stop time by setting
 * Time.timeScale to 0. Scene changes use realtime waits so they still finish while time is
 * stopped, and interstitial ads are requested at pause, level end and next-level loading.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class UIController : MonoBehaviour {


    GameManager gm;
    /// <summary>
    /// Set in Awake so that other components' Start methods, such as EnterCar's, can read it.
    /// </summary>
    public static UIController UC;

    [Header("==================== Controls UI ====================")]
    public GameObject controls;
    public GameObject InGameUI;
    public GameObject vehicleControls;

    public GameObject steerUI_Car;
    public GameObject buttonUI_Car;

    /// <summary>
    /// Being static, it keeps its value across scene loads, but Start resets it to true, so every
    /// level begins in steering mode.
    /// </summary>
    public static bool isSteering = true;

    [Header("==================== Important Panels ====================")]
    public GameObject LevelCompletePanel;
    public GameObject LevelFailedPanel;
    public GameObject PausePanel;
    public GameObject FadePanel;
    public GameObject loading;
    public GameObject levelTitle;
    public GameObject Tutorial_Intro_Panel;
    public GameObject blockedAreaText;
    public GameObject cash_text_UI;
    public GameObject people_text_UI;
    public GameObject lockPick_Count_UI;
    public Text throw_Count_UI;
    public Text gunAmmo_Count_UI;
    public GameObject EnterCarDoor_UI;
    public GameObject ExitCarDoor_UI;
    public GameObject LockPick_UI;
    public GameObject PointOfObjective_UI;
    public GameObject promptPanel;
    public Text promptText;
    public Image FadeImage;

    [Header("==================== Inventory UI ====================")]

    public GameObject InventoryPanel;
    public Image[] Detail_Section;
    public Sprite noWeaponImage;
    public AudioClip buttonPress;
    public GameObject unityad;

    /// <summary>
    /// The index is the value each caller passes: 3 from pause, 4 from level complete, 5 from level
    /// failed, 1 from loading.
    /// </summary>
    private System.Collections.IEnumerator CallConsoliInterstitial(int index)
    {
        ConsoliAds.Instance.ShowInterstitial(index);
        yield return new WaitForSeconds(0.0f);
    }

    private System.Collections.IEnumerator HideConsoliBanner()
    {
        ConsoliAds.Instance.HideBanner();
        yield return new WaitForSeconds(0.0f);
    }

    void Awake()
    {
        StartCoroutine("HideConsoliBanner");

        UC = GetComponent<UIController>();
    }

    void Start()
    {
        // Time.timeScale keeps its value across scene loads, so restarting from the pause menu
        // would otherwise begin with time stopped.
        Time.timeScale = 1;
        GameManager.levelFinished = false;
        PlayerPrefs.SetInt("GPToLS", 0);
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        isSteering = true;
        StartCoroutine("StartingShashka");
        Cursor.visible = true;
    }

    /// <summary>
    /// Both branches take 5 s: title in, wait 2.5 s, title out, wait 2.5 s, then the fade panel
    /// call. Without a cutscene, the player camera and tutorial intro follow; otherwise cutscene 0
    /// starts.
    /// </summary>
    public System.Collections.IEnumerator StartingShashka()
    {

        if (gm.GetComponent<CutSceneManager_New>().hasCutscene == false)
        {
            levelTitle.GetComponent<EasyTween>().OpenCloseObjectAnimation();
            yield return new WaitForSeconds(2.5f);

            levelTitle.GetComponent<EasyTween>().OpenCloseObjectAnimation();
            levelTitle.GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(2.5f);
            FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
            gm.player_Cam.GetComponent<Camera>().enabled = true;
            Tutorial_Intro_Panel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        }

        else
        {
            levelTitle.GetComponent<EasyTween>().OpenCloseObjectAnimation();
            yield return new WaitForSeconds(2.5f);
            levelTitle.GetComponent<AudioSource>().Play();
            levelTitle.GetComponent<EasyTween>().OpenCloseObjectAnimation();
            yield return new WaitForSeconds(2.5f);
            FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
            gm.GetComponent<CutSceneManager_New>().StartCutScenes(0);
        }
    }

    /// <summary>
    /// Stops time and player input and hides controls, minimap and summary point. ResumeGame undoes
    /// each step, and both make the same PausePanel call, so the two must stay paired.
    /// </summary>
    public void PauseGame()
    {
        controls.SetActive(false);
        GameManager.GM.minimapCam.SetActive(false);

        if (summaryPoint != null)
        {
            summaryPoint.SetActive(false);
        }

        Time.timeScale = 0;
        gm.player.GetComponent<vThirdPersonInput>().PauseGame(0);
        StartCoroutine("CallConsoliInterstitial", 3);

        // GameObject.Find skips inactive objects, so this lookup may return null and is checked
        // first.
        if (GameObject.Find("CarCamera") != null)
            GameObject.Find("CarCamera").GetComponent<AudioListener>().enabled = false;
        GetComponent<AudioSource>().PlayOneShot(buttonPress);
        PausePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }

    public System.Collections.IEnumerator PauseAd()
    {
        yield return new WaitForSeconds(0f);
        Debug.Log("Pause Ad");
    }

    public void ResumeGame()
    {
        controls.SetActive(true);
        GameManager.GM.minimapCam.SetActive(true);

        if (summaryPoint != null)
        {
            summaryPoint.SetActive(true);
        }

        Time.timeScale = 1;
        gm.player.GetComponent<vThirdPersonInput>().PauseGame(1);
        if (GameObject.Find("CarCamera") != null)
            GameObject.Find("CarCamera").GetComponent<AudioListener>().enabled = true;
        GetComponent<AudioSource>().PlayOneShot(buttonPress);
        PausePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }

    public void LevelComplete()
    {
        summaryPoint.SetActive(false);
        InGameUI.SetActive(false);
        vehicleControls.SetActive(false);
        SC_Manager.SC_Instance.RateUsPanelEvent();
        LevelCompletePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        GameManager.levelFinished = true;
        // Unlocks the next level only from the furthest unlocked scene or a later one, and only
        // below scene 10. On scene 3 with 3 stored it writes 4; replaying scene 2 with 4 stored
        // changes nothing; scene 10 never writes.
        if (PlayerPrefs.GetInt("LevelsUnlocked") <= Application.loadedLevel && Application.loadedLevel < 10)
        {
            PlayerPrefs.SetInt("LevelsUnlocked", Application.loadedLevel + 1);
        }
        StartCoroutine("CallConsoliInterstitial", 4);

    }

    public System.Collections.IEnumerator LevelCompleteAd()
    {
        yield return new WaitForSeconds(0f);
        Debug.Log("LevelComplete Ad");
    }

    public void LevelFailed()
    {
        InGameUI.SetActive(false);
        vehicleControls.SetActive(false);
        LevelFailedPanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        GameManager.levelFinished = true;
        StartCoroutine("CallConsoliInterstitial", 5);

    }

    public System.Collections.IEnumerator LevelFailedAd()
    {
        yield return new WaitForSeconds(0f);
        Debug.Log("LevelFailed Ad");
    }

    public void LoadNextLevel()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonPress);
        // Scene 10 is the last level: it returns to scene 0 instead of loading the next scene.
        if (Application.loadedLevel == 10)
        {
            StartCoroutine("GameFinishLoading");
        }
        else
            StartCoroutine("Loading");
    }

    /// <summary>
    /// The unscaled tween and realtime waits let loading finish even at timeScale 0. The sequence
    /// is a 1 s fade, the fade call again, an ad, the loading panel for 10 s, then the next build
    /// index.
    /// </summary>
    public System.Collections.IEnumerator Loading()
    {
        FadePanel.GetComponent<EasyTween>().SetUnscaledTimeAnimation(true);
        FadePanel.GetComponent<EasyTween>().SetAnimatioDuration(1);
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSecondsRealtime(1f);
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        StartCoroutine("CallConsoliInterstitial", 1);
        loading.SetActive(true);
        yield return new WaitForSecondsRealtime(10f);
        SceneManager.LoadScene(Application.loadedLevel + 1);
    }

    /// <summary>
    /// Same fade as Loading, but with no ad and an 8 s loading panel before scene 0.
    /// </summary>
    public System.Collections.IEnumerator GameFinishLoading()
    {
        FadePanel.GetComponent<EasyTween>().SetUnscaledTimeAnimation(true);
        FadePanel.GetComponent<EasyTween>().SetAnimatioDuration(1);
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        yield return new WaitForSecondsRealtime(1f);
        FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        loading.SetActive(true);
        yield return new WaitForSecondsRealtime(8f);
        SceneManager.LoadScene(0);
    }

    public void Restart()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonPress);
        SceneManager.LoadScene(Application.loadedLevel);
    }

    public void GoToMainMenu()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonPress);
        // A static value survives the scene load, so it must be set before LoadScene.
        MainMenuController.selectionshow = false;
        SceneManager.LoadScene(0);
    }

    public void ChangeDriveInput()
    {
        if (isSteering)
        {
            isSteering = false;
            steerUI_Car.SetActive(false);
            buttonUI_Car.SetActive(true);
        }
        else
        {
            isSteering = true;
            steerUI_Car.SetActive(true);
            buttonUI_Car.SetActive(false);
        }
    }

    public void OpenCloseInventory()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonPress);
        // Only the exact value 1 counts as running; any other scale, such as 0 from pause, takes
        // the second branch and becomes 1.
        if (Time.timeScale == 1)
        {
            gm.player.GetComponent<vThirdPersonInput>().PauseGame(0);
            Time.timeScale = 0;
        }

        else
        {
            gm.player.GetComponent<vThirdPersonInput>().PauseGame(1);
            Time.timeScale = 1;
        }

        InventoryPanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }

    public void CloseAllDetailPanels()
    {
        GetComponent<AudioSource>().PlayOneShot(buttonPress);
        foreach (Image child in Detail_Section)
        {
            child.gameObject.SetActive(false);
        }
    }

    [Header("==================== Player Controls ====================")]

    public GameObject Attack_Button;
    public GameObject SpecialAttack_Button;
    public GameObject CrouchButton;
    public GameObject switchMelee;
    public GameObject FireGun_Butt;
    public GameObject MeleeAttack_Butt;
    public GameObject ThrowAttack_Butt;
    public Button Special_button;
    public Button Action_button;
    public GameObject Btn_Bomb;
    public GameObject progressBar;
    public Image progressFill;
    public GameObject summaryPoint;

    /// <summary>
    /// Press-and-hold pair: the progress bar and Working.isWorking stay on from the down call until
    /// the up call.
    /// </summary>
    public void Btn_Bomb_Down()
    {
        progressBar.SetActive(true);
        Working.isWorking = true;
    }

    public void Btn_Bomb_Up()
    {
        progressBar.SetActive(false);
        Working.isWorking = false;
    }



}
