// The level's missions and set pieces, cutscenes and camera effects, wired as the scene's
// inspector events would be. Level 3 is the one that opens with intro cutscenes; level 2 holds the
// police set piece.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using static GameHost.Build;

namespace GameHost
{
    public static partial class LevelScene
    {
        /// <summary>
        /// Both values are compared with Application.loadedLevel: level 3 turns on the intro
        /// cutscenes and level 2 builds the police.
        /// </summary>
        public const int CutsceneLevel = 3;
        public const int PoliceLevel = 2;

        /// <summary>
        /// Must run after Combat, because Police looks up EnemyMelee, EnemyRanged and Target by
        /// name. It also needs Cameras and Player, which Effects and Cutscenes read at the end.
        /// </summary>
        static void Missions()
        {
            // A mission trigger with enable/disable lists, a tweened panel and paged point text.
            var pointUI = Obj("PointUI", canvas);
            Txt("PointText", pointUI, "Find the van.");
            Btn("Next", pointUI);
            var fadeCall = Obj("FadeCall", null, active: false);
            var fadeCallDone = Marker("FadeCallDoneText");
            fadeCall.Add<Fade_Call>(f => f.fadeEvent.AddListener(() => fadeCallDone.SetActive(true)));
            var oldMarker = Obj("OldMarker", canvas);
            // The enter arrays pair by index: MissionPanel enabled, FadeCall enabled, OldMarker
            // disabled. On exit OldMarker is enabled again, so each object array must match its
            // action array in length.
            var mission = Zone("MissionTrigger", 300, 0).Add<TriggerActionScript>(t =>
            {
                t.gameManager = gm; t.PointUI = pointUI;
                t.PointText = new[] { "Find the van.", "Plant the bomb.", "Get out." };
                t.activatorTags = new List<string> { "Player" };
                t.triggerEnterActionObjects = new[] { Panel("MissionPanel", canvas), fadeCall, oldMarker };
                t.trtriggerEnterActionList = new[] { TriggerActionScript.Action.Enable, TriggerActionScript.Action.Enable, TriggerActionScript.Action.Disable };
                t.triggerExitActionObjects = new[] { oldMarker };
                t.trtriggerExitActionList = new[] { TriggerActionScript.Action.Enable };
            });

            // A briefing conversation: typed pages, Next and OK; OK starts the timed mission.
            var talk = Obj("ConversationUI", canvas);
            var line = Obj("DialogueText", talk);
            line.Add<Text>();
            // Typing starts disabled; the conversation trigger's enter event turns it on.
            var typer = line.Add<AutoType>(a => a.enabled = false);
            Btn("OK", talk);
            Btn("Next", talk);
            var timerGo = Obj("MissionTimer", null, active: false);
            // The timer object starts inactive with 30 remaining; running out calls
            // LevelFailed_Direct(1).
            var timer = timerGo.Add<Timer>(t =>
            {
                t.Timer_Text = Txt("TimerText", ui.InGameUI);
                t.TimeRemaining = 30;
                t.levelFailedEvent.AddListener(() => gm.LevelFailed_Direct(1));
            });
            Zone("ConversationTrigger", 320, 0).Add<TriggerActionScript_Old>(t =>
            {
                t.PointUI = talk;
                t.PointText = new[] { "The guards change shift at nine.", "Plant the bomb before they come back.", "Go." };
                t.activatorTags = new List<string> { "Player" };
                // Entering locks movement and starts typing. OK unlocks movement, hides the
                // conversation and activates the timer object, so the countdown object comes alive
                // only after OK.
                t.TriggerEnter_Events.AddListener(() => { gm.LockMovement(true); typer.enabled = true; });
                t.Trigger_ConversationDone_OK.AddListener(() => { gm.LockMovement(false); talk.SetActive(false); timerGo.SetActive(true); });
            });

            var hitDone = Marker("FadeHitText");
            Zone("FadeTrigger", 340, 0).Add<Trigger_Hit>(t =>
            {
                t.tagsToDetect = new List<string> { "Player" }; t.useFade = true;
                t.triggerEnter.AddListener(() => hitDone.SetActive(true));
            });

            var planted = Marker("BombPlantedText");
            Zone("BombSpot", 360, 0).Add<Working>(w =>
            {
                w.lookPosition = Obj("BombLook", null, 360, 0, 3).transform;
                // Finishing the work calls StopTimer on the timer the briefing activates, then
                // shows the planted marker.
                w.workEndEvent.AddListener(() => { timer.StopTimer(); planted.SetActive(true); });
            });

            var vans = new GameObject[4];
            // Four vans at x 380, 385, 390 and 395, each with inactive PlayerTrigger and
            // BombTrigger children. notSelected starts with all four indexes.
            for (int i = 0; i < 4; i++)
            {
                vans[i] = Obj("Van" + (i + 1), null, 380 + 5 * i, 0, 20);
                Obj("PlayerTrigger", vans[i], active: false);
                Obj("BombTrigger", vans[i], active: false);
            }
            Obj("BombVans").Add<RandomBombPlace>(r => { r.Vans = vans; r.notSelected = new List<int> { 0, 1, 2, 3 }; });

            Zone("VanCrusher", 400, 0).Add<DestroyObjectCollision>();
            // A separate solid size-1 box named Van, placed near the crusher zone.
            Obj("Van", null, 400, 0, 10).Box(1, false);

            var truck = Obj("Truck", null, 420, 0, 0);
            truck.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
            truck.Add<TruckExplode>(t => { t.TimeToWait = 1; t.Fire = Obj("TruckFire", truck, active: false); });

            // The police set piece exists only when level 2 is loaded.
            if (Application.loadedLevel == PoliceLevel) Police();

            // City and club, the club's dancers and its entrance.
            var city = Obj("City");
            Obj("CityStreet", city, 480, 0, 0);
            // The club starts inactive; its dancers, their exits and ClubOffset are its children,
            // so they appear with it.
            var club = Obj("Club", null, active: false);
            var npcs = new GameObject[2];
            for (int i = 0; i < 2; i++)
            {
                var npc = Obj("ClubNpc" + (i + 1), club, 500 + 2 * i, 0, 5);
                // Each dancer gets its own controller: Dance is the first state, and Run is
                // reached by the Run trigger.
                var c = new AnimatorController();
                c.AddState("Dance");
                c.AddState("Run");
                When(c, null, "Run", trigger: "Run");
                npc.Add<Animator>(a => a.runtimeAnimatorController = c);
                var nma = npc.Add<NavMeshAgent>(n => n.speed = 3);
                var aicc = npc.Add<AICharacterControl>();
                npc.Add<Rigidbody>(r => r.useGravity = false);
                npc.Add<RunCirclesNavMesh>(r =>
                {
                    // The init runs during Add, so i is read while the loop is still on this
                    // iteration. Each exit is 15 further along z than its dancer (20 against 5).
                    r.enabled = false; r.isClubDancers = true; r.speed = 3; r.nma = nma; r.aicc = aicc;
                    r.waypoint = new[] { Obj("ClubExit" + (i + 1), club, 500 + 2 * i, 0, 20) };
                });
                npcs[i] = npc;
            }
            gm.ClubNpc = npcs;
            var change = Obj("ClubDoor").Add<ChangeScene>(c =>
            {
                c.city = city; c.club = club;
                c.cityOffset = Obj("CityOffset", null, 480, 0, -5).transform;
                c.clubOffset = Obj("ClubOffset", club, 500, 0, 0).transform;
            });
            Zone("ClubEntrance", 480, 5).Add<Trigger_Hit>(t =>
            {
                t.tagsToDetect = new List<string> { "Player" };
                // Entering the club calls cityToClub on the door's ChangeScene, then
                // playerEnterClub on the game manager.
                t.triggerEnter.AddListener(() => { change.cityToClub(); gm.playerEnterClub(); });
            });

            Zone("RotateZone", 520, 0).Add<Rotate_Axis>(r => { r.changeRotation = true; r.y = 90; });
            var cousin = Obj("Cousin", null, 520, 0, 10);
            cousin.Add<Rigidbody>(r => r.useGravity = false);
            cousin.Box(1, false);

            // A size-6 trigger whose Light starts disabled.
            var lamp = Zone("StreetLight", 540, 0, 6);
            lamp.Add<Light>(l => l.enabled = false);
            lamp.Add<streetLight>();

            var hidden = Obj("HiddenProps", null, 560, 0, 0);
            hidden.Add<MeshRenderer>();
            Obj("HiddenProp", hidden).Add<MeshRenderer>();
            // DisableAllMeshes is added after both renderers exist, one on the root and one on its
            // child.
            hidden.Add<DisableAllMeshes>();

            // The fire-shot set piece stays inactive until FireShotTrigger, 5 units behind it on
            // z, is entered.
            var trap = Obj("FireShotCutscene", null, 580, 0, 0, active: false);
            var shooter = trap.Add<Animator>(a => a.runtimeAnimatorController = Triggers("Idle", "Fire", "Being_Strangle"));
            var shotFired = Marker("ShotFiredText");
            var cutEnemy = Obj("CutsceneEnemy", trap, 0, 0, 3);
            cutEnemy.Add<Animator>(a => a.runtimeAnimatorController = Triggers("Idle", "Strangle"));
            var fireButton = Btn("FireShotButton", trap).gameObject;
            trap.Add<CutSceneFireController>(c =>
            {
                // The controller drives the shooter's Animator, which has Fire and Being_Strangle
                // triggers; the enemy's own Animator has Strangle. Failing calls
                // LevelFailed_Direct(1).
                c.animator = shooter; c.FireBtn = fireButton; c._enemy = cutEnemy; c.useCoroutine = true;
                c.fireEvent.AddListener(() => shotFired.SetActive(true));
                c.failEvent.AddListener(() => gm.LevelFailed_Direct(1));
            });
            Zone("FireShotTrigger", 580, -5).Add<Trigger_Hit>(t =>
            {
                t.tagsToDetect = new List<string> { "Player" };
                t.triggerEnter.AddListener(() => trap.SetActive(true));
            });

            Effects();
            Cutscenes();
        }

        static AnimatorController Triggers(string idle, params string[] states)
        {
            // Each extra state returns to idle and is reached by a trigger of its own name.
            // Triggers("Idle", "Strangle") gives two states and one transition.
            var c = new AnimatorController();
            c.AddState(idle);
            foreach (var s in states) { c.AddState(s, 1f, false, idle); When(c, null, s, trigger: s); }
            return c;
        }

        static void Effects()
        {
            Obj("TimeLerper").Add<LerpTime>();
            Obj("Lightning").Add<Lightening>();
            // Shakers go on the player camera, so Cameras must have run first.
            gm.player_Cam.Add<CameraShaker>();
            gm.player_Cam.Add<ShakeCamera>();

            // The slow-motion bullet the rifle fires: the bullet, its camera and muzzle flash.
            var bullet = Obj("SlowBullet");
            var mesh = Obj("BulletMesh", bullet);
            mesh.Box(0.3f, true);
            var cam = Obj("BulletCam", bullet, 0, 0.5f, -2);
            cam.Add<Camera>();
            cam.Add<CameraLookAt>(l => { l.enabled = false; l.target = mesh.transform; });
            cam.Add<AutoDestroy>(a => { a.enabled = false; a.time = 2; });
            mesh.Add<Bullet_Fallow>(b => { b.bulletParent = bullet; b._Camera = cam; b.Muzzle = Obj("BulletMuzzle", bullet, active: false); });
            // The bullet is made a prefab only after its mesh, camera and muzzle are attached.
            Engine.MakePrefab(bullet);
            // Index 1 is the Rifle in the array Player builds.
            var rifle = ps.RangedWeaponMeshes[1];
            rifle.instantiateBullet = true;
            rifle.bulletPrefab = bullet;
            // The bullet spawns from the rifle's muzzle flash transform.
            rifle.bulletTransform = rifle.muzzleFlash.transform;

            // Animated actors whose clips carry events.
            var actor = Actor("CameraEventActor", 600, "Pan", (0.3f, "fire"), (0.6f, "shackle"));
            var shackles = Marker("ShacklesText");
            var flash = Obj("CameraEventMuzzle", actor, active: false);
            actor.Add<CameraEvent>(c => { c.fireEvent.AddListener(() => flash.SetActive(true)); c.shackleEvent.AddListener(() => shackles.SetActive(true)); });
            var ended = Marker("AnimEndText");
            Actor("AnimEventActor", 605, "Wave", (0.9f, "EndEvent")).Add<Anim_Event>(a => a.animEnd.AddListener(() => ended.SetActive(true)));
            var gunner = Actor("PlayAnimActor", 610, "Shoot", (0.5f, "Shoot"));
            gunner.Add<AudioSource>();
            gunner.Add<PlayAnim>(p => { p.animName = "Shoot"; p.Muzzle = Obj("PlayAnimMuzzle", gunner, active: false); });

            var posed = Obj("AnimationPlayActor", null, 615, 0, 0);
            var layered = new AnimatorController();
            string[] poses = { "Idle", "Walk", "Aim", "Hold", "Talk", "Sit" };
            // Six layers, 0 to 5, each holding a "Null" state and one pose, so layer 0 has Idle
            // and layer 2 has Aim.
            for (int l = 0; l < 6; l++) { layered.AddState("Null", 1f, true, null, l); layered.AddState(poses[l], 1f, true, null, l); }
            posed.Add<Animator>(a => a.runtimeAnimatorController = layered);
            // baseLayer and rightArm name the states Idle and Aim, which live on layers 0 and 2.
            posed.Add<AnimationPlay>(a => { a.baseLayer = "Idle"; a.rightArm = "Aim"; a.useLookAt = true; a.animatorSpeed = 0.5f; });
        }

        static GameObject Actor(string name, float x, string clip, params (float, string)[] events)
        {
            var go = Obj(name, null, x, 0, 0);
            var c = new AnimatorController();
            // One state named after the clip, length 1, with all given events appended in order.
            c.AddState(clip, 1f).events.AddRange(events);
            go.Add<Animator>(a => a.runtimeAnimatorController = c);
            return go;
        }

        static void Cutscenes()
        {
            var csm = gm.GetComponent<CutSceneManager_New>();
            // Only on level 3 are cutscenes on, and then the minimap's GUIManager is disabled; on
            // any other level it stays enabled.
            csm.hasCutscene = Application.loadedLevel == CutsceneLevel;
            gm.minimapCam.GetComponent<GUIManager>().enabled = !csm.hasCutscene;
            var props = Obj("CutScenes_Samaan");
            var first = Obj("IntroCutscene1", props, 620, 0, 0, active: false);
            first.Add<AudioSource>();
            var dialogue = Obj("CutsceneDialogue", first);
            // The tween's rectTransform is an inactive DialogueBox child.
            dialogue.Add<EasyTween>(t => t.rectTransform = Obj("DialogueBox", dialogue, active: false).transform);
            Txt("DialogueLine", dialogue);
            var spoken = Marker("DialogueEndText");
            dialogue.Add<CutSceneDialogues>(d =>
            {
                d.PointText = new[] { "Wake up.", "We have work to do." };
                // The dialogue fades with the image Interface created, so Interface must run
                // before this.
                d.FadeImage = ui.FadeImage;
                d.CutSceneEndEvent.AddListener(() => spoken.SetActive(true));
            });
            var second = Obj("IntroCutscene2", props, 630, 0, 0, active: false);
            // Two intro cutscenes, both inactive; the second has no children.
            csm.Intro_CutScenes = new[] { first, second };
            csm.cutscenes_Texts_Black = new[] { Label("BlackText1", canvas) };
            // The black text is hidden right after creation, unlike a Label's default active
            // state.
            csm.cutscenes_Texts_Black[0].SetActive(false);
            csm.cutscenes_Texts_Cam = new[] { Panel("CamText1", canvas), Panel("CamText2", canvas) };
        }

        /// <summary>Four officers who fall one by one and fail the level at the fourth, unless the
        /// level's enemies are all dead first.</summary>
        static void Police()
        {
            var police = new PoliceRandomFire[4];
            for (int i = 0; i < 4; i++)
            {
                // Four officers at x 440, 443, 446 and 449.
                var cop = Obj("Police" + (i + 1), null, 440 + 3 * i, 0, 0);
                var c = new AnimatorController();
                c.AddState("Fire", 0.5f).events.Add((0.5f, "WeaponFire"));
                c.AddState("Die", 1f, false);
                c.AddState("Breathing_idle");
                cop.Add<Animator>(a => a.runtimeAnimatorController = c);
                police[i] = cop.Add<PoliceRandomFire>(p =>
                {
                    // The init runs inside Add, so i still holds this iteration's index when the
                    // muzzle is named.
                    p.Muzzle = Obj("Police" + (i + 1) + "Muzzle", cop, active: false);
                    p.LevelFailedEvent.AddListener(() => gm.LevelFailed_Direct(1));
                });
            }
            foreach (var enemy in new[] { "EnemyMelee", "EnemyRanged", "Target" })
                Go<OnEnemyDeadAlternate>(enemy).AllKilled.AddListener(() => { foreach (var p in police) p.AllEnemiesDead(); });
        }
    }
}
