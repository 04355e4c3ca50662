/*
 * Covers level flow in the loaded scenes: title and tutorial, pause and inventory, completion and
 * failure with their unlocks, ads and scene changes, cash pickups and rewards, hazards, the
 * minimap radar and screenshots. The constructor loads scene 1 for every test, and several tests
 * load other scenes partway through. Assertions on "ShowInterstitial n" read the text that host
 * commands print.
 */
using System.IO;
using Invector;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : GameTest
{
    public LevelTests() => Load(1);

    /// <summary>
    /// GM is fetched again on each access, so it stays valid after a test calls Load.
    /// </summary>
    static GameManager GM => Get<GameManager>("GameManager");

    [Fact]
    public void J6_LevelStart_TitleFadeCameraAndTutorial()
    {
        // Timeline: at 1 second the title shows and the camera is off. By 6 seconds the title is
        // gone, has played its sound once, the camera is on and the tutorial is open. By 9 seconds
        // the fade panel is gone.
        Wait(1);
        Assert.True(Go("LevelTitle").activeSelf);
        Assert.False(Get<Camera>("PlayerCamera").enabled);
        Wait(5);
        Assert.False(Go("LevelTitle").activeSelf);
        Assert.Equal(1, Get<AudioSource>("LevelTitle").playCount);
        Assert.True(Get<Camera>("PlayerCamera").enabled);
        Assert.True(Go("Tutorial_Intro_Panel").activeSelf);
        Wait(3);
        Assert.False(Go("LevelFadePanel").activeSelf);
    }

    [Fact]
    public void J7_PauseResumeInventoryAndDriveInput()
    {
        Wait(1);
        // Pausing sets the time scale to 0, hides the controls and minimap, and prints
        // "ShowInterstitial 3".
        string paused = Host("send UIController PauseGame");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Go("PausePanel").activeSelf);
        Assert.False(Go("Controls").activeSelf);
        Assert.False(Go("MinimapCamera").activeSelf);
        Assert.True(Get<vThirdPersonInput>("Player").paused);
        Assert.Contains("ShowInterstitial 3", paused);
        Host("send UIController ResumeGame", "wait 1.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Go("PausePanel").activeSelf);
        Assert.True(Go("Controls").activeSelf && Go("MinimapCamera").activeSelf);
        Assert.False(Get<vThirdPersonInput>("Player").paused);

        // Opening the inventory also pauses, and closing it restores the time scale to 1.
        Host("send UIController OpenCloseInventory");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Go("InventoryPanel").activeSelf);
        Host("send UIController CloseAllDetailPanels");
        Assert.False(Go("MeleeDetail").activeSelf);
        Host("send UIController OpenCloseInventory");
        Assert.Equal(1f, Time.timeScale);

        // ChangeDriveInput toggles between the steering UI and the button UI.
        Host("send UIController ChangeDriveInput");
        Assert.False(Go("SteerUI_Car").activeSelf);
        Assert.True(Go("ButtonUI_Car").activeSelf);
        Host("send UIController ChangeDriveInput");
        Assert.True(Go("SteerUI_Car").activeSelf);
    }

    [Fact]
    public void J7_InventoryTreatsAnyScaleButOneAsPaused()
    {
        Wait(1);
        // A scale of 0.5 is not 1, so the toggle treats the game as paused. It resumes to 1
        // instead of opening and pausing.
        Time.timeScale = 0.5f;
        Host("send UIController OpenCloseInventory");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Get<vThirdPersonInput>("Player").paused);
    }

    [Fact]
    public void J8_LevelComplete_PanelUnlockRateUsAndNextLevel()
    {
        Wait(1);
        // Completing level 1 unlocks level 2 and prints "ShowInterstitial 4". A failure sent
        // afterwards must not show the failed panel.
        string output = Host("send GameManager LevelComplete_Direct 1", "wait 1.1");
        Assert.True(Go("LevelCompletePanel").activeSelf);
        Assert.Equal(0f, Get<vThirdPersonMotor>("Player").timeScale);
        Assert.False(Go("MinimapCamera").activeSelf);
        Assert.True(Go("LevelRateUsPanel").activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelsUnlocked"));
        Assert.Contains("ShowInterstitial 4", output);
        Host("send GameManager LevelFailed_Direct 0", "wait 0.1");
        Assert.False(Go("LevelFailedPanel").activeSelf);
        // After 10.9 seconds scene 1 is still loaded, and 0.3 seconds later scene 2 is loaded.
        Host("send UIController LoadNextLevel", "wait 10.9");
        Assert.Equal(1, Application.loadedLevel);
        Wait(0.3f);
        Assert.Equal(2, Application.loadedLevel);
    }

    [Fact]
    public void J8_AllEnemiesKilled_CompletesTheLevel()
    {
        Wait(1);
        // Three kills give "3 / 3", and the level completes about 2 seconds later.
        for (int i = 0; i < 3; i++) GM.EnemyKilled();
        Assert.Equal("3 / 3", Get<Text>("PeopleText").text);
        Wait(2.1f);
        Assert.True(Go("LevelCompletePanel").activeSelf);
        // Cash picked up after completion still credits 100, taking 500 to 600, and this path
        // prints no "ShowInterstitial 4".
        string output = Host("move Player Cash", "wait 2.2");
        Assert.Equal(600f, GM.cashEarned);
        Assert.DoesNotContain("ShowInterstitial 4", output);
    }

    [Theory]
    [InlineData(1, 5, 5)]
    [InlineData(3, 3, 4)]
    [InlineData(10, 10, 10)]
    public void J8_UnlocksOnlyForwardAndUpToTen(int level, int unlocked, int expected)
    {
        // Worked cases: on level 1 with 5 unlocked the value stays 5, so it is never lowered. On
        // level 3 with 3 unlocked it rises to 4. On level 10 with 10 unlocked it stays 10.
        PlayerPrefs.SetInt("LevelsUnlocked", unlocked);
        Load(level);
        GM.LevelComplete_Direct(0);
        Wait(0.1f);
        Assert.Equal(expected, PlayerPrefs.GetInt("LevelsUnlocked"));
    }

    [Fact]
    public void J8_LastLevelReturnsToMenu_RestartAndMainMenu()
    {
        Load(10);
        // Next on the last level returns to scene 0 without printing "ShowInterstitial 1".
        string output = Host("send UIController LoadNextLevel", "wait 12");
        Assert.Equal(0, Application.loadedLevel);
        Assert.DoesNotContain("ShowInterstitial 1", output);
        Load(4);
        Host("send UIController Restart", "wait 0.1");
        Assert.Equal(4, Application.loadedLevel);
        // The flag is set first so the test can show that GoToMainMenu clears it.
        MainMenuController.selectionshow = true;
        Host("send UIController GoToMainMenu", "wait 0.1");
        Assert.Equal(0, Application.loadedLevel);
        Assert.False(MainMenuController.selectionshow);
    }

    [Fact]
    public void J9_LevelFailed_DirectAndByDeath()
    {
        Wait(1);
        // A direct failure hides the in-game UI and prints "ShowInterstitial 5". After a reload,
        // 100 damage fails the level within 1.1 seconds.
        string output = Host("send GameManager LevelFailed_Direct 1", "wait 1.1");
        Assert.True(Go("LevelFailedPanel").activeSelf);
        Assert.False(Go("InGameUI").activeSelf);
        Assert.Contains("ShowInterstitial 5", output);

        Load(1);
        Wait(1);
        Get<vTopDownController>("Player").CustomDamage(100);
        Wait(1.1f);
        Assert.True(Go("LevelFailedPanel").activeSelf);
    }

    [Fact]
    public void J9_SecurityCameraSeeingThePlayerFailsTheLevel()
    {
        Wait(1);
        // Being seen by the security camera shows the caught text, turns its vision off and fails
        // the level a second later.
        Host("move Player 160 0 3", "wait 0.2");
        Assert.True(Go("CaughtText").activeSelf);
        Assert.False(Go("SecurityCamera/EnemyVision").activeSelf);
        Wait(1);
        Assert.True(Go("LevelFailedPanel").activeSelf);
    }

    [Fact]
    public void J9_WitnessRunsForTheAlarmAndFailsTheLevel()
    {
        Wait(1);
        // The witness heads for AlarmPoint. The level fails only after 2.1 more seconds, and stays
        // failed.
        Host("move Player 175 0 6", "wait 1");
        Assert.Equal(Go("AlarmPoint").transform, Get<UnityStandardAssets.Characters.ThirdPerson.AICharacterControl>("Witness").target);
        Assert.True(Go("Witness").transform.position.z > 1);
        Assert.False(Go("LevelFailedPanel").activeSelf || Go("Witness/EnemyVision").activeSelf);
        Wait(2.1f);
        Assert.True(Go("LevelFailedPanel").activeSelf);
        Wait(2);
        Assert.True(Go("LevelFailedPanel").activeSelf);
    }

    [Fact]
    public void J10_CashPickupCreditsOnceAndCarriesOver()
    {
        Wait(1);
        Assert.Equal("500$", Get<Text>("CashText").text);
        // Two visits to the cash 0.4 seconds apart credit 100 and play the sound once. The pickup
        // is removed after 2 seconds.
        Host("move Player Cash", "wait 0.2", "move Player 0 0 0", "wait 0.2", "move Player Cash", "wait 0.2");
        Assert.Equal(600f, GM.cashEarned);
        Assert.Equal("600$", Get<Text>("CashText").text);
        Assert.Equal(1, Get<AudioSource>("GameManager").playCount);
        Wait(2);
        Assert.Null(Go("Cash"));
        // Cash lowered to 550 and the lockpick count of 2 both carry over into scene 2.
        GM.RemoveCash(50);
        PlayerPrefs.SetInt("lockpickCount", 2);
        Load(2);
        Assert.Equal("550$", Get<Text>("CashText").text);
        Assert.Equal("2", Get<Text>("LockPickText").text);
    }

    [Fact]
    public void J10_NoCreditPastTheCap()
    {
        // Starting at 990, AddCash(50) reaches 1040. The BigCash pickup then credits nothing.
        PlayerPrefs.SetFloat("CashEarned", 990);
        Load(1);
        GM.AddCash(50);
        Assert.Equal(1040f, GM.cashEarned);
        Host("move Player BigCash", "wait 0.2");
        Assert.Equal(1040f, GM.cashEarned);
    }

    [Fact]
    public void J10_RewardedAdPaysOnlyWhenWatched()
    {
        Wait(1);
        var reward = Get<RewardedAdManager>("RewardedAdManager");
        // The reward coroutine is started by name. With no ad available it pays nothing and cash
        // stays 500. When an ad is available it pays 50 and clears the flag.
        reward.ShowRewardedAd(1);
        RewardedAdManager.isAdAvailable = false;
        reward.StartCoroutine("GiveReward");
        Wait(1.1f);
        Assert.Equal(500f, GM.cashEarned);
        RewardedAdManager.isAdAvailable = true;
        reward.StartCoroutine("GiveReward");
        Wait(1.1f);
        Assert.Equal(550f, GM.cashEarned);
        Assert.False(RewardedAdManager.isAdAvailable);
    }

    [Fact]
    public void J21_DamageWaterAndBlockedArea()
    {
        Wait(1);
        // 100 minus 30 gives the health text "70".
        Get<vTopDownController>("Player").CustomDamage(30);
        Assert.Equal("70", Get<Text>("HealthText").text);
        Host("move Player Water", "wait 0.5");
        Assert.Equal(1f, Get<Animator>("Player").GetFloat("Swim"));
        Host("move Player 0 0 0", "wait 0.5");
        Assert.Equal(0f, Get<Animator>("Player").GetFloat("Swim"));
        // The blocked-area text shows the area's own name and hides again once the player leaves.
        Host("move Player Restricted Area", "wait 0.1");
        Assert.True(Go("BlockedAreaText").activeSelf);
        Assert.Equal("Restricted Area", Get<Text>("BlockedAreaText/Text").text);
        Host("move Player 0 0 0", "wait 0.1");
        Assert.False(Go("BlockedAreaText").activeSelf);
    }

    [Fact]
    public void J23_MinimapFollowsPlayerAndRadarDropsTheDead()
    {
        Wait(1);
        Host("move Player 40 0 25", "wait 0.1");
        var mini = Go("MinimapCamera").transform.position;
        // The minimap camera's x and z follow the player to (40, 25).
        Assert.Equal(40f, mini.x, 2);
        Assert.Equal(25f, mini.z, 2);
        var radar = Get<Radar>("MinimapCamera");
        Assert.Equal(2, radar.radarObjects.Count);
        // offsets are looked up by the IndexOf position in radarObjects, so the two lists stay
        // index-aligned. Killing EnemyRanged removes it from both, leaving a single offset.
        Assert.Equal(60f, radar.offsets[radar.radarObjects.IndexOf(Go("EnemyMelee"))].x, 1);
        Get<EnemyAI_Alternate>("EnemyRanged").GetHit(100, true);
        Wait(0.1f);
        Assert.DoesNotContain(Go("EnemyRanged"), radar.radarObjects);
        Assert.Single(radar.offsets);
    }

    [Fact]
    public void J28_ScreenshotAtFourTimesTheScreen()
    {
        Wait(1);
        Host("key K");
        var png = File.ReadAllBytes("Screenshot1.png");
        // In a PNG, bytes 16–19 hold the width and bytes 20–23 hold the height, both big-endian.
        Assert.Equal(4096, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
        Assert.Equal(2304, png[20] << 24 | png[21] << 16 | png[22] << 8 | png[23]);
        Host("key K");
        Assert.True(File.Exists("Screenshot2.png"));
        // After Screenshot1 and Screenshot2 are written, the stored counter is 3.
        Assert.Equal(3, PlayerPrefs.GetInt("Screenshot"));
    }
}
