/*
 * Drives mission scenes through the GameTest helpers and checks scene state: Load switches scenes,
 * Wait advances time, Host takes command strings such as move, send, wait and key, and Go and Get
 * find objects and components by name. The constructor loads scene 1 and waits a second, so every
 * test starts there. Tests that need a fresh state partway through call Load again before reusing
 * the same object names. Each check is timed against the waits before it, so changing a duration
 * can move a check to before or after the event it expects.
 */
using Invector;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests : GameTest
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this loads scene 1 and waits one second before
    /// every fact.
    /// </summary>
    public MissionTests()
    {
        Load(1);
        Wait(1);
    }

    /// <summary>
    /// Evaluated on each access rather than cached, so it always finds the GameManager of the scene
    /// loaded at that moment.
    /// </summary>
    static GameManager GM => Get<GameManager>("GameManager");

    [Fact]
    public void J6_CutsceneLevelPlaysItsIntroThenHandsOver()
    {
        // Switches from scene 1 to the cutscene level. The waits add up to 24 seconds (6, then
        // 6.5, then 11.5), with checks during the intro at 6s, for the black text at 12.5s and
        // after hand-over to gameplay at 24s.
        Load(LevelSceneLevel);
        Wait(6);
        Assert.True(Go("IntroCutscene1").activeSelf);
        Assert.False(Get<Camera>("PlayerCamera").enabled);
        Assert.False(Go("MinimapOverlay").activeSelf);
        Wait(6.5f);
        Assert.True(Go("BlackText1").activeSelf);
        Wait(11.5f);
        Assert.True(Get<Camera>("PlayerCamera").enabled);
        Assert.True(Go("Tutorial_Intro_Panel").activeSelf);
        Assert.True(Get<GUIManager>("MinimapCamera").enabled && Go("MinimapOverlay").activeSelf);
        Assert.False(Go("CutScenes_Samaan").activeSelf);
        Assert.False(RenderSettings.fog);
    }

    /// <summary>
    /// Being a const, it can sit after the test that passes it to Load.
    /// </summary>
    const int LevelSceneLevel = GameHost.LevelScene.CutsceneLevel;

    [Fact]
    public void J24_TriggerListsTweenedPanelAndPointTextPages()
    {
        // Within a tenth of a second of entering the trigger, the player's motor timeScale must be
        // 0 and the mission panel must be open.
        Host("move Player MissionTrigger", "wait 0.1");
        Assert.True(Go("MissionPanel").activeSelf);
        Assert.Equal(0f, Get<vThirdPersonMotor>("Player").timeScale);
        Assert.True(Go("FadeCall").activeSelf);
        Assert.False(Go("OldMarker").activeSelf);
        var mission = Get<TriggerActionScript>("MissionTrigger");
        // Each call advances one page. The first call shows the opening line, and two more calls
        // reach the last page, where the Next button is hidden.
        mission.UpdatePointText();
        Assert.Equal("Plant the bomb.", Get<Text>("PointUI/PointText").text);
        mission.UpdatePointText();
        mission.UpdatePointText();
        Assert.Equal("Get out.", Get<Text>("PointUI/PointText").text);
        Assert.False(Go("PointUI/Next").activeSelf);
        // Leaving the trigger brings the old marker back. The fade-done text and the minimap
        // camera are expected only after two more seconds.
        Host("move Player 0 0 0", "wait 0.1");
        Assert.True(Go("OldMarker").activeSelf);
        Wait(2);
        Assert.True(Go("FadeCallDoneText").activeSelf);
        Assert.True(Go("MinimapCamera").activeSelf);
    }

    [Fact]
    public void J24_ConversationPagesAndOkStartsTheTimer()
    {
        // Each 1.2-second wait gives the dialogue text time to appear before it is read. The
        // player stays movement-locked for the whole conversation.
        Host("move Player ConversationTrigger", "wait 1.2");
        Assert.Equal("The guards change shift at nine.", Get<Text>("DialogueText").text);
        Assert.True(Get<vThirdPersonMotor>("Player").LockMovement);
        Host("send GameManager ConversationUpdate", "wait 1.2");
        Assert.Equal("Plant the bomb before they come back.", Get<Text>("DialogueText").text);
        Host("send GameManager ConversationUpdate", "wait 0.2");
        Assert.False(Go("ConversationUI/Next").activeSelf);
        // Completing the conversation unlocks the player, hides the UI and starts the mission
        // timer, which reads 00 : 29 after the 1.05-second wait.
        Host("send GameManager ConversationComplete", "wait 1.05");
        Assert.False(Get<vThirdPersonMotor>("Player").LockMovement);
        Assert.False(Go("ConversationUI").activeSelf);
        Assert.Equal("00 : 29", Get<Text>("TimerText").text);
    }

    [Fact]
    public void J24_TimerFailsAtZeroOnceUnlessStopped()
    {
        // The listener counts level-failed events, so the test can prove the event fires once and
        // not on every frame after zero.
        var timer = Go("MissionTimer");
        int failed = 0;
        timer.GetComponent<Timer>().levelFailedEvent.AddListener(() => failed++);
        timer.GetComponent<Timer>().TimeRemaining = 2;
        timer.SetActive(true);
        // With 2 seconds set, the 4.2-second wait is well past zero. The three further seconds
        // check that the count stays at 1.
        Wait(4.2f);
        Assert.Equal("00 : 00", Get<Text>("TimerText").text);
        Assert.True(Go("LevelFailedPanel").activeSelf);
        Wait(3);
        Assert.True(Go("LevelFailedPanel").activeSelf);
        Assert.Equal(1, failed);

        // Reloading gives a fresh timer. Calling StopTimer right after activation must keep it
        // from ever reaching failure.
        Load(1);
        var stopped = Go("MissionTimer");
        stopped.GetComponent<Timer>().TimeRemaining = 2;
        stopped.SetActive(true);
        stopped.GetComponent<Timer>().StopTimer();
        Wait(4);
        Assert.False(Go("LevelFailedPanel").activeSelf);
    }

    [Fact]
    public void J24_FadeTriggerAndTimedEvent()
    {
        // One second in, the fade image is still more than 0.4 opaque and the timed text is not
        // shown yet. After 1.1 more seconds the timed event has fired.
        Host("move Player FadeTrigger", "wait 1");
        Assert.False(Go("FadeHitText").activeSelf);
        Assert.True(Get<Image>("FadeImage").canvasRenderer.GetAlpha() > 0.4f);
        Wait(1.1f);
        Assert.True(Go("FadeHitText").activeSelf);
        Assert.Equal(6, Get<TrafficPool>("TrafficPool").pooledObjects.FindAll(c => c.activeSelf).Count);
    }

    [Fact]
    public void J25_HoldingTheBombButtonFinishesTheWork()
    {
        // The timer is started so the end of the test can show that planting the bomb stops it.
        Go("MissionTimer").SetActive(true);
        Host("move Player BombSpot", "wait 0.1");
        Assert.True(Go("Btn_Bomb").activeSelf);
        // Pressing the button, then stepping off the spot and back, must reset progress, leaving
        // the fill under 0.05 a second later.
        Host("send UIController Btn_Bomb_Down", "move Player 0 0 0", "wait 0.1", "move Player BombSpot", "wait 1");
        Assert.True(Get<Image>("ProgressFill").fillAmount < 0.05f);
        // A fresh press held for two seconds takes the fill past 0.3.
        Host("send UIController Btn_Bomb_Down", "wait 2");
        Assert.True(Get<Image>("ProgressFill").fillAmount > 0.3f);
        // Releasing for a second and then holding for four seconds still completes the plant.
        // Afterwards the button and bar hide and the fill resets to 0.
        Host("send UIController Btn_Bomb_Up", "wait 1", "send UIController Btn_Bomb_Down", "wait 4");
        Assert.True(Go("BombPlantedText").activeSelf);
        Assert.False(Go("Btn_Bomb").activeSelf || Go("ProgressBar").activeSelf);
        Assert.Equal(0f, Get<Image>("ProgressFill").fillAmount);
        // Reading the timer text two seconds apart proves the timer stopped once the bomb was
        // planted.
        string time = Get<Text>("TimerText").text;
        Wait(2);
        Assert.Equal(time, Get<Text>("TimerText").text);
    }

    [Fact]
    public void J25_SetPieces()
    {
        // Van object names are one-based, so index v maps to Van{v+1}. Selected vans must show
        // bomb triggers and the rest must show player triggers.
        var bombs = Get<RandomBombPlace>("BombVans");
        Assert.Equal(2, bombs.selected.Count);
        foreach (int v in bombs.selected) Assert.True(Go($"Van{v + 1}/BombTrigger").activeSelf);
        foreach (int v in bombs.notSelected) Assert.True(Go($"Van{v + 1}/PlayerTrigger").activeSelf);

        // The crusher destroys the van and disables its own collider.
        Host("move Van VanCrusher", "wait 0.1");
        Assert.Null(GameObject.Find("Van"));
        Assert.False(Get<Collider>("VanCrusher").enabled);

        // About a second after the beep, the truck is no longer kinematic and has risen above y =
        // 0. Its fire shows two seconds later.
        Host("send Truck StartBeep", "wait 1.1");
        Assert.False(Get<Rigidbody>("Truck").isKinematic);
        Assert.True(Go("Truck").transform.position.y > 0);
        Wait(2);
        Assert.True(Go("TruckFire").activeSelf);

        // The rotate zone turns the cousin to 90 degrees yaw, checked to one decimal place, and
        // makes it kinematic.
        Host("move Cousin RotateZone", "wait 0.1");
        Assert.Equal(90f, Go("Cousin").transform.localEulerAngles.y, 1);
        Assert.True(Get<Rigidbody>("Cousin").isKinematic);

        // The street light follows the player's presence in its trigger: on while inside, off
        // after leaving.
        Host("move Player StreetLight", "wait 0.1");
        Assert.True(Get<Light>("StreetLight").enabled);
        Host("move Player 0 0 0", "wait 0.1");
        Assert.False(Get<Light>("StreetLight").enabled);

        // Both hidden prop renderers must be disabled when the scene starts.
        Assert.False(Get<MeshRenderer>("HiddenProp").enabled || Get<MeshRenderer>("HiddenProps").enabled);
    }

    [Fact]
    public void J25_ClubVisitAndFirstFire()
    {
        // Within about two seconds of entering the club, the City and Club roots swap and the
        // player is placed at x = 500.
        Host("move Player ClubEntrance", "wait 2.1");
        Assert.False(Go("City").activeSelf);
        Assert.True(Go("Club").activeSelf);
        Assert.Equal(500f, Go("Player").transform.position.x, 1);
        Assert.True(GM.playerInClub);
        // firstFire sets the club NPC running and clears playerInClub. The door call then returns
        // the player to the city at z = -5.
        Host("send GameManager firstFire", "wait 2");
        Assert.True(Get<RunCirclesNavMesh>("ClubNpc1").enabled);
        Assert.True(Go("ClubNpc1").transform.position.z > 6);
        Assert.False(GM.playerInClub);
        Get<ChangeScene>("ClubDoor").clubToCity();
        Wait(2.1f);
        Assert.True(Go("City").activeSelf);
        Assert.Equal(-5f, Go("Player").transform.position.z, 1);
    }

    [Theory]
    [InlineData(4, true)]
    [InlineData(3, false)]
    public void J25_PoliceFailTheLevelOnlyAtTheFourthDeath(int dying, bool fails)
    {
        // Scene 1 has no police, so the counter checked below comes only from the police level.
        Assert.Null(GameObject.Find("Police1"));
        Load(GameHost.LevelScene.PoliceLevel);
        // Officers dying+1 through 4 are switched off, leaving exactly `dying` active. With 4 the
        // loop does nothing; with 3 only Police4 is switched off.
        for (int i = dying + 1; i <= 4; i++) Go("Police" + i).SetActive(false);
        // After 182 seconds the static kill counter must equal `dying`, and only the fourth death
        // shows the failure panel.
        Wait(182);
        Assert.True(Get<PoliceRandomFire>("Police1").isDead);
        Assert.Equal(dying, PoliceRandomFire.NoOfPoliceKilled);
        Assert.Equal(fails, Go("LevelFailedPanel").activeSelf);
        // After Restart and another 182 seconds, the test expects the failure panel in both cases.
        Host("send UIController Restart", "wait 182");
        Assert.True(Go("LevelFailedPanel").activeSelf);
    }

    [Fact]
    public void J25_PoliceStopWhenAllEnemiesAreDead()
    {
        Load(GameHost.LevelScene.PoliceLevel);
        // Both enemies are killed and the target is hit before the wait, and the police then end
        // with no kills and in their idle state.
        Get<EnemyAI_Alternate>("EnemyMelee").GetHit(100, true);
        Get<TargetPractice>("Target").TargetHit();
        Get<EnemyAI_Alternate>("EnemyRanged").GetHit(100, true);
        Wait(182);
        Assert.Equal(0, PoliceRandomFire.NoOfPoliceKilled);
        Assert.True(Get<Animator>("Police1").GetCurrentAnimatorStateInfo(0).IsName("Breathing_idle"));
    }

    [Fact]
    public void J26_FireShotPassesOrFails()
    {
        // Three runs share the trigger. Pressing fire during the cutscene passes, doing nothing
        // for 7.2 seconds fails, and choosing strangle fails after the animation.
        Host("move Player FireShotTrigger", "wait 1", "send FireShotCutscene fireButton", "wait 6");
        Assert.True(Go("ShotFiredText").activeSelf);
        Assert.False(Go("FireShotButton").activeSelf);
        Assert.False(Go("LevelFailedPanel").activeSelf);

        Load(1);
        Host("move Player FireShotTrigger", "wait 7.2");
        Assert.True(Go("LevelFailedPanel").activeSelf);

        Load(1);
        Host("move Player FireShotTrigger", "wait 0.1", "send FireShotCutscene strangle", "wait 0.3");
        Assert.True(Get<Animator>("CutsceneEnemy").GetCurrentAnimatorStateInfo(0).IsName("Strangle"));
        string output = Host("wait 12");
        Assert.True(Go("LevelFailedPanel").activeSelf);
        // Splitting on the marker must give two parts, so the host output contains the
        // interstitial call exactly once.
        Assert.Equal(2, output.Split("ShowInterstitial 5").Length);
    }

    [Fact]
    public void J26_SlowMotionBulletHitsFor250()
    {
        // The saved prefs unlock the rifle with 30 rounds before the reload, so the player can
        // switch to it.
        PlayerPrefs.SetInt("Rifle", 1);
        PlayerPrefs.SetInt("Rifle roundLeft", 30);
        Load(1);
        // Crouch, switch to the ranged weapon, stand at the given spot and fire briefly; the shot
        // brings up the bullet camera.
        Host("key C", "send GameManager SwitchRangedWeapon", "move Player 130 0 -6", "wait 0.3", "send GameManager Firing", "wait 0.2", "send GameManager StopFiring");
        Assert.False(Go("PlayerCamera").activeSelf);
        // During the bullet's flight the time scale is 0.001, compared to four decimal places. It
        // is back at 1 once the enemy is dead.
        Assert.Equal(0.001f, Get<vThirdPersonMotor>("Player").timeScale, 4);
        Wait(0.5f);
        Assert.True(Get<EnemyAI_Alternate>("EnemyRanged").isDead);
        Assert.True(Get<CameraLookAt>("BulletCam").enabled);
        // The bullet camera is detached, then gone within two seconds, after which the player
        // camera is active again.
        Assert.Null(Go("BulletCam").transform.parent);
        Assert.Equal(1f, Get<vThirdPersonMotor>("Player").timeScale);
        Wait(2);
        Assert.Null(GameObject.Find("BulletCam"));
        Assert.True(Go("PlayerCamera").activeSelf);
    }

    [Fact]
    public void J26_AnimationEventsReachTheirScripts()
    {
        Wait(1);
        // One second after load the animation events have already fired, so each marker object and
        // the sound are expected on.
        Assert.True(Go("CameraEventMuzzle").activeSelf && Go("ShacklesText").activeSelf);
        Assert.True(Go("AnimEndText").activeSelf);
        Assert.True(Go("PlayAnimMuzzle").activeSelf);
        Assert.True(Get<AudioSource>("PlayAnimActor").playCount > 0);
        var posed = Get<Animator>("AnimationPlayActor");
        // Layers are checked by index: Idle on layer 0, Null on layer 1 and Aim on layer 2, with
        // the animator at half speed.
        Assert.True(posed.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.True(posed.GetCurrentAnimatorStateInfo(1).IsName("Null"));
        Assert.True(posed.GetCurrentAnimatorStateInfo(2).IsName("Aim"));
        Assert.Equal(0.5f, posed.speed);
    }

    [Fact]
    public void J27_TimeLerpEndsWithoutAPlayer()
    {
        // Unity destroys objects at the end of the frame, so the short wait makes the lerp start
        // with no player present.
        Object.Destroy(Go("Player"));
        Wait(0.1f);
        var lerp = Get<LerpTime>("TimeLerper");
        // StartLerp(1, 0, 1) must be finished within 1.1 seconds, with isLerping cleared and
        // Time.timeScale at 0.
        lerp.StartLerp(1, 0, 1);
        Wait(1.1f);
        Assert.False(lerp.isLerping);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void J27_ShakeLightningAndDriverIK()
    {
        var cam = Go("PlayerCamera").transform;
        Vector3 rest = cam.localPosition;
        // The shake moves the camera within 0.2 seconds and returns it to exactly its rest
        // position by 0.7 seconds.
        Host("send PlayerCamera Shake", "wait 0.2");
        Assert.NotEqual(rest, cam.localPosition);
        Wait(0.5f);
        Assert.Equal(rest, cam.localPosition);

        // Starting from black, the ambient red channel must be sampled at both 1 and 0.5 at some
        // point during the 300 steps.
        RenderSettings.ambientLight = Color.black;
        bool white = false, grey = false;
        for (int i = 0; i < 300; i++)
        {
            UnityEngine.Engine.Step();
            white |= RenderSettings.ambientLight.r == 1f;
            grey |= RenderSettings.ambientLight.r == 0.5f;
        }
        Assert.True(white && grey);

        // The driver's left-hand IK goal must have full weight and sit exactly on the left wheel.
        var driver = Get<Animator>("Driver");
        Assert.Equal(1f, driver.GetIKPositionWeight(AvatarIKGoal.LeftHand));
        Assert.Equal(Go("WheelLeft").transform.position, driver.GetIKPosition(AvatarIKGoal.LeftHand));
    }
}
