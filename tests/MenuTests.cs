/*
 * Drives the main-menu scene 0: start-up disclaimer and loading, loading hints, level selection
 * and the rate-us prompt, rewarded-ad gating before a level loads, settings, and the exit dialog.
 * The constructor loads scene 0 for every test. Tests that need the menu to be interactive first
 * wait 13 seconds, the point by which J1 shows the main panel active.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    public MenuTests() => Load(0);

    [Fact]
    public void J1_StartUp_ShowsMainMenuAfterDisclaimer()
    {
        // At 11 seconds the main panel is still hidden, and by 13 seconds it shows.
        Wait(11);
        Assert.False(Go("MMPanel").activeInHierarchy);
        Wait(2);
        Assert.True(Go("MMPanel").activeInHierarchy);
        Assert.False(Go("Loading").activeSelf);
        Assert.False(Go("Disclaimer").activeSelf);
        Assert.False(Go("FadePanel").activeSelf);
        Assert.True(Go("PlayItem").activeSelf);
    }

    [Fact]
    public void J1_HintsCycleAndSpinnerTurns()
    {
        // Both objects are enabled directly. After 3.1 seconds the first hint shows, and
        // re-enabling MenuLoading advances to the next hint 3 seconds later.
        Go("MenuLoading").SetActive(true);
        Go("MainMenu").SetActive(true);
        Wait(3.1f);
        Assert.Equal("Crouch to sneak behind guards.", Get<Text>("HintText").text);
        Go("MenuLoading").SetActive(false);
        Go("MenuLoading").SetActive(true);
        Wait(3);
        Assert.Equal("Throw a smoke bomb to lose the guards.", Get<Text>("HintText").text);
        Assert.NotEqual(0f, Go("Spinner").transform.localEulerAngles.z);
    }

    [Theory]
    [InlineData(1, 0, true)]
    [InlineData(3, 0, true)]
    [InlineData(2, 0, false)]
    [InlineData(6, 1, false)]
    public void J1_DirectLevelSelect_OffersRateUsOnlyAtOneThreeSix(int unlocked, int ratePanel, bool offered)
    {
        // With selectionshow set, loading opens level select directly. Rate-us is offered at 1 or
        // 3 unlocked while RatePanel is 0, but not at 2, and not at 6 once RatePanel is 1.
        PlayerPrefs.SetInt("LevelsUnlocked", unlocked);
        PlayerPrefs.SetInt("RatePanel", ratePanel);
        MainMenuController.selectionshow = true;
        Load(0);
        Wait(6.1f);
        Assert.True(Go("LSPanel").activeSelf);
        Assert.False(Go("MMPanel").activeSelf);
        Assert.Equal(offered, Go("RateUsPanel").activeSelf);
    }

    [Fact]
    public void J2_PlayAndBack_UnlockedLevelsInteractable()
    {
        // With 3 unlocked, Level3 is interactable and Level4 is not.
        PlayerPrefs.SetInt("LevelsUnlocked", 3);
        Wait(13);
        Host("send MainMenu PlayButton", "wait 5");
        Assert.True(Go("LSPanel").activeSelf);
        Assert.False(Go("MMPanel").activeSelf);
        Assert.True(Get<Button>("Level3").interactable);
        Assert.False(Get<Button>("Level4").interactable);
        Host("send MainMenu BackToMM", "wait 1");
        Assert.True(Go("MMPanel").activeSelf);
        Assert.False(Go("LSPanel").activeSelf);
    }

    [Fact]
    public void J3_ChooseLevel_LoadsAfterLoadingAndRecordsAttempt()
    {
        Wait(13);
        // After 15 seconds the menu is still showing the loading screen. Scene 1 loads within 1.1
        // seconds more and records LevelsAttempted as 1.
        Host("send MainMenu SetRewardedPopup 1", "wait 15");
        Assert.Equal(0, Application.loadedLevel);
        Assert.True(Go("MenuLoading").activeSelf);
        Wait(1.1f);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelsAttempted"));
    }

    [Fact]
    public void J3_RewardedPopup_OpensCancelsAndLoadsOnlyAfterCompletedAd()
    {
        Wait(13);
        // Level 2 has not been attempted, so a rewarded popup appears with no interstitial.
        // Starting the video alone never loads the level.
        string shown = Host("send MainMenu SetRewardedPopup 2");
        Assert.True(Go("RewardedPopup2").activeSelf);
        Assert.DoesNotContain("ShowInterstitial 2", shown);
        Assert.Contains("ShowRewardedVideo 6", Host("send MainMenu ShowRewardedVideo", "wait 20"));
        Assert.Equal(0, Application.loadedLevel);
        Host("send MainMenu CancelRewardedVideoPopup", "wait 1.1");
        Assert.False(Go("RewardedPopup2").activeSelf);
        // Completion is signalled directly. Scene 2 then loads within 16.1 seconds and
        // LevelsAttempted becomes 2.
        Go("MainMenu").GetComponent<MainMenuController>().RewardedVideoCompleted();
        Wait(16.1f);
        Assert.Equal(2, Application.loadedLevel);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelsAttempted"));
    }

    [Fact]
    public void J3_AttemptedLevel_NeedsNoAd()
    {
        // A level already attempted skips the popup and loads straight away.
        PlayerPrefs.SetInt("LevelsAttempted", 2);
        Wait(13);
        Host("send MainMenu SetRewardedPopup 2");
        Assert.False(Go("RewardedPopup2").activeSelf);
        Wait(16.1f);
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void J4_SettingsQualityAndLinks()
    {
        Wait(13);
        Host("send MainMenu Settings");
        Assert.True(Go("SettingsPanel").activeSelf);
        Host("send MainMenu LowQ");
        // The default of 1 makes a missing key fail the check for 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Graphics", 1));
        Assert.False(Get<Button>("LowQ").interactable);
        Assert.True(Get<Button>("HighQ").interactable);
        Host("send MainMenu HighQ");
        Assert.Equal(1, PlayerPrefs.GetInt("Graphics"));
        // Each link prints one "OpenURL:". Rate also sets RatePanel to 1 and clears ShowRateUs.
        string links = Host("send MainMenu More", "send MainMenu PrivacyPolicy", "send MainMenu Rate");
        Assert.Equal(3, links.Split("OpenURL:").Length - 1);
        Assert.Equal(1, PlayerPrefs.GetInt("RatePanel"));
        Assert.False(MainMenuController.ShowRateUs);
        Host("send MainMenu Settings", "wait 1.1");
        Assert.False(Go("SettingsPanel").activeSelf);
    }

    [Fact]
    public void J5_ExitDialog_PausesShowsAdAndCloses()
    {
        Wait(13);
        // Escape opens the exit panel, pauses the game, and prints both ad lines.
        string output = Host("key Escape");
        Assert.True(Go("ExitPanel").activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("Exit Ad", output);
        Assert.Contains("ShowInterstitial 7", output);
        Host("send Exit exitclose", "wait 1.1");
        Assert.False(Go("ExitPanel").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Host("send MainMenu ExitFromMain");
        Assert.True(Go("ExitPanel").activeSelf);
        bool quit = false;
        // The quit hook is replaced so the request is captured instead of ending the process.
        Engine.QuitRequested = _ => quit = true;
        Host("send Exit Quit");
        Assert.True(quit);
    }

    [Fact]
    public void J5_OneExitObjectSurvivesSceneLoads()
    {
        Wait(1);
        // Reloading scene 0 still leaves exactly one exit object, and it remains findable after
        // scene 1 loads.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Wait(1);
        Assert.Single(Object.FindObjectsOfType<exit>());
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        Wait(1);
        Assert.NotNull(Go("Exit"));
    }
}
