// Scenes 1 to 10: one level layout, built in code as the scene files would hold it, with every
// serialized field and inspector event that the jobs need wired. Pieces are spaced apart along x.
using System.Collections.Generic;
using Invector;
using Invector.CharacterController;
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
        /// The index of Unity's built-in Ignore Raycast layer.
        /// </summary>
        const int IgnoreRaycast = 2;
        /// <summary>
        /// Build steps share these statics: each one sets fields that later steps read.
        /// </summary>
        static GameManager gm;
        static UIController ui;
        static PlayerScript ps;
        static GameObject canvas;

        public static void Build()
        {
            // canvas is not cleared here; Interface reassigns it. The order is fixed: Interface
            // needs gm, and Player finds the HUD that Interface made. Cameras need gm.player,
            // Combat markers need ui, and Missions reads ps and the cameras.
            gm = null; ui = null; ps = null;
            Managers();
            Interface();
            Player();
            Cameras();
            Pickups();
            Combat();
            World();
            Missions();
        }

        static void Managers()
        {
            // The manager object also carries CutSceneManager_New and SC_Manager, which Cutscenes
            // and Interface later fetch with GetComponent.
            var go = Obj("GameManager");
            gm = go.Add<GameManager>();
            go.Add<CutSceneManager_New>();
            go.Add<SC_Manager>();
            // audioManager is a one-element array holding the pickup sound source.
            gm.audioManager = new[] { go.Add<AudioSource>(a => a.clip = Clip("PickupSound")) };
            gm.allKilledComplete = true;
            Obj("RewardedAdManager").Add<RewardedAdManager>();
            Obj("CaptureScreen").Add<CaptureScreen>();
        }

        static GameObject Label(string name, GameObject parent, string text = "") => Txt(name, parent, text).gameObject;

        /// <summary>A hidden in-game text that an event shows.</summary>
        static GameObject Marker(string name)
        {
            // Markers are children of InGameUI, so Interface must have created it first.
            var go = Label(name, ui.InGameUI);
            go.SetActive(false);
            return go;
        }

        /// <summary>A trigger box on the Ignore Raycast layer.</summary>
        static GameObject Zone(string name, float x, float z, float size = 2, string tag = "Untagged")
        {
            // Default size 2 gives a 2-unit cube trigger at ground level.
            var go = Obj(name, null, x, 0, z, tag: tag, layer: IgnoreRaycast);
            go.Box(size, true);
            return go;
        }

        static void Interface()
        {
            // The canvas root is the UIController object; panels and labels hang under it.
            canvas = Obj("UIController");
            ui = canvas.Add<UIController>();
            canvas.Add<AudioSource>();
            ui.buttonPress = Clip("ButtonPress", 0.1f);
            gm.uicontroller = ui;
            // The fade panel is the only panel built open, with duration 3; every other panel
            // starts closed and inactive.
            ui.FadePanel = Panel("LevelFadePanel", canvas, open: true, duration: 3f);
            ui.FadeImage = Obj("FadeImage", canvas).Add<Image>();
            ui.levelTitle = Panel("LevelTitle", canvas);
            ui.levelTitle.Add<AudioSource>(a => a.clip = Clip("TitleSound", 2f));
            ui.Tutorial_Intro_Panel = Panel("Tutorial_Intro_Panel", canvas);
            ui.PausePanel = Panel("PausePanel", canvas);
            ui.InventoryPanel = Panel("InventoryPanel", canvas);
            ui.LevelCompletePanel = Panel("LevelCompletePanel", canvas);
            ui.LevelFailedPanel = Panel("LevelFailedPanel", canvas);
            ui.loading = Obj("LevelLoading", canvas, active: false);
            ui.summaryPoint = Obj("SummaryPoint", canvas);
            ui.PointOfObjective_UI = Obj("PointOfObjective", canvas);
            ui.promptPanel = Obj("PromptPanel", canvas, active: false);
            ui.promptText = Txt("PromptText", ui.promptPanel);
            ui.blockedAreaText = Obj("BlockedAreaText", canvas, active: false);
            Txt("Text", ui.blockedAreaText);
            // The rate-us panel goes on the SC_Manager that Managers added.
            gm.GetComponent<SC_Manager>().RateUsPanel = Panel("LevelRateUsPanel", canvas);

            ui.controls = Obj("Controls", canvas);
            ui.InGameUI = Obj("InGameUI", canvas);
            ui.vehicleControls = Obj("VehicleControls", canvas, active: false);
            ui.steerUI_Car = Obj("SteerUI_Car", ui.vehicleControls);
            ui.buttonUI_Car = Obj("ButtonUI_Car", ui.vehicleControls, active: false);
            ui.cash_text_UI = Label("CashText", ui.InGameUI);
            ui.people_text_UI = Label("PeopleText", ui.InGameUI);
            ui.lockPick_Count_UI = Label("LockPickText", ui.InGameUI);
            ui.throw_Count_UI = Txt("ThrowCountText", ui.InGameUI, "0");
            ui.gunAmmo_Count_UI = Txt("GunAmmoText", ui.InGameUI, "0", active: false);
            var hud = Obj("HUD", ui.InGameUI).Add<vHUDController>();
            hud.healthText = Txt("HealthText", hud.gameObject, "100");

            ui.Attack_Button = Btn("Attack_Button", ui.controls).gameObject;
            ui.SpecialAttack_Button = Btn("SpecialAttack_Button", ui.controls).gameObject;
            // Special_button is the Button of SpecialAttack_Button, set non-interactable from the
            // start.
            ui.Special_button = ui.SpecialAttack_Button.GetComponent<Button>();
            ui.Special_button.interactable = false;
            ui.CrouchButton = Btn("CrouchButton", ui.controls).gameObject;
            ui.switchMelee = Btn("SwitchMelee", ui.controls).gameObject;
            ui.FireGun_Butt = Btn("FireGun_Butt", ui.controls, interactable: false).gameObject;
            ui.MeleeAttack_Butt = Btn("MeleeAttack_Butt", ui.controls, active: false).gameObject;
            ui.ThrowAttack_Butt = Btn("ThrowAttack_Butt", ui.controls, interactable: false).gameObject;
            ui.Action_button = Btn("Action_Button", ui.controls, active: false);
            ui.Btn_Bomb = Btn("Btn_Bomb", ui.controls, active: false).gameObject;
            ui.progressBar = Obj("ProgressBar", ui.controls, active: false);
            ui.progressFill = Obj("ProgressFill", ui.progressBar).Add<Image>(i => i.fillAmount = 0);

            ui.noWeaponImage = Sprite("NoWeapon");
            ui.Detail_Section = new Image[3];
            string[] details = { "MeleeDetail", "RangedDetail", "ThrowDetail" };
            // Each of the three inventory slots starts with the NoWeapon sprite assigned on the
            // line above.
            for (int i = 0; i < 3; i++) ui.Detail_Section[i] = Obj(details[i], ui.InventoryPanel).Add<Image>(im => im.sprite = ui.noWeaponImage);

            ui.EnterCarDoor_UI = DoorButton("EnterCarDoor_UI");
            ui.ExitCarDoor_UI = DoorButton("ExitCarDoor_UI");
            ui.LockPick_UI = DoorButton("LockPick_UI");
        }

        static GameObject DoorButton(string name)
        {
            // Door buttons are hidden buttons under the canvas, each carrying a CarDoorButton.
            var b = Btn(name, canvas, active: false).gameObject;
            b.Add<CarDoorButton>();
            return b;
        }

        static void Player()
        {
            var player = Obj("Player", tag: "Player");
            gm.player = player;
            var anim = player.Add<Animator>();
            player.Add<AudioSource>();
            player.Add<Rigidbody>(r => { r.useGravity = false; r.freezeRotation = true; });
            player.Add<CapsuleCollider>(c => c.center = new Vector3(0, 1, 0));
            var vtdc = player.Add<vTopDownController>();
            // The HUD is found by name through Go and must already exist; otherwise hud gets null.
            vtdc.hud = Go<vHUDController>("HUD");
            // Player death fails the level via LevelFailed_Direct(1).
            vtdc.onDead.AddListener(() => gm.LevelFailed_Direct(1));
            player.Add<vThirdPersonInput>();
            ps = player.Add<PlayerScript>();

            var zone = Obj("SpecialAttackZone", player, 0, 1, 1, layer: IgnoreRaycast);
            zone.Box(1.5f, true);
            // A size-1.5 trigger 1 unit ahead at chest height that targets the Enemy tag.
            zone.Add<SpecialAttackZoneScript>(s => s.targetTags = new List<string> { "Enemy" });
            var sight = Obj("EnemyInSight", player, 0, 1, 0, layer: IgnoreRaycast);
            // A radius-25 trigger sphere centred at height 1.
            sight.Add<SphereCollider>(s => { s.radius = 25; s.isTrigger = true; });
            sight.Add<enemyInSight>();
            Obj("RayCastOrigin", player, 0, 1, 0.9f);

            var knife = MeleeWeapon("Knife", player, PlayerAttackCheck.HittingObject.rightHand);
            var sword = MeleeWeapon("Sword", player, PlayerAttackCheck.HittingObject.specialMelee);
            // The sword moves 3 behind the player and gets its own size-1.2 trigger; MeleeWeapon
            // adds no collider.
            sword.transform.localPosition = new Vector3(0, 1, -3);
            sword.gameObject.Box(1.2f, true);
            Obj("SwordTrail", sword.gameObject).Add<TrailRenderer>(t => t.enabled = false);
            ps.MeleeWeaponMeshes = new[] { knife, sword };

            // Pistol: damage 34, 12 rounds. Rifle: damage 50, 30 rounds. Effects depends on the
            // Rifle staying at index 1.
            ps.RangedWeaponMeshes = new[] { Gun("Pistol", player, 34, 12), Gun("Rifle", player, 50, 30) };
            ps.ThrowWeaponPrefabs = new[]
            {
                Throwable("Shuriken", player, BladePrefab(), true),
                Throwable("Grenade", player, ExplosivePrefab("GrenadePrefab", GenericExplosion.ItemType.Grenade, 1f, true), false),
                Throwable("SmokeBomb", player, ExplosivePrefab("SmokeBombPrefab", GenericExplosion.ItemType.SmokeBomb, 0.5f, false), false),
            };

            var c = new AnimatorController();
            anim.runtimeAnimatorController = c;
            c.AddState("Free Movement");
            c.AddState("Free Crouch");
            var shoot = c.AddState("Shoot", 0.25f);
            shoot.events.Add((0.5f, "WeaponFire"));
            var attack = c.AddState("AttackB", 1f, false, "Free Movement");
            attack.behaviours.Add(new MeleeAttack_StateScript { startDamage = 0f, endDamage = 0.5f, allowMovementAt = 0.8f, characterType = MeleeAttack_StateScript.CharacterType.Player });
            // The pose entry pairs time 0.1 with the sword's transform and local (0, 1, 1.2), in
            // front of the player, against the sword's resting place 3 behind.
            attack.poses.Add((0.1f, sword.transform, new Vector3(0, 1, 1.2f)));
            var thr = c.AddState("Throw", 1f, false, "Free Movement");
            thr.behaviours.Add(new RangeThrowAttack_StateScript { startFire = 0.4f, endFire = 0.5f, allowMovementAt = 0.8f, characterType = RangeThrowAttack_StateScript.CharacterType.Player });
            foreach (var s in new[] { "KnockOutAttack1", "CounterKnockOutAttack1", "CounterKnockOutAttack2" }) c.AddState(s);
            // Crouch is entered when IsCrouching is true and left when it is false, since
            // boolValue defaults to false.
            When(c, "Free Movement", "Free Crouch", boolName: "IsCrouching", boolValue: true);
            When(c, "Free Crouch", "Free Movement", boolName: "IsCrouching");
            // The ID 1 values match WeaponShootAnim_ID, MeleeAttack_ID and ThrowAnim_ID on the
            // weapons. Shoot returns to movement when WeaponShootID is back at 0, the default
            // intValue.
            When(c, null, "Shoot", intName: "WeaponShootID", intValue: 1);
            When(c, "Shoot", "Free Movement", intName: "WeaponShootID");
            When(c, null, "AttackB", intName: "MeleeAttackID", intValue: 1);
            When(c, null, "Throw", intName: "ThrowAnimID", intValue: 1);
        }

        static void When(AnimatorController c, string from, string to, string trigger = null, string intName = null, int intValue = 0, string boolName = null, bool boolValue = false)
        {
            // All five condition fields are set on every transition; unused ones stay null, 0 or
            // false.
            var t = c.AddTransition(from, to);
            t.trigger = trigger; t.intName = intName; t.intValue = intValue; t.boolName = boolName; t.boolValue = boolValue;
        }

        /// <summary>
        /// Uses GameObject.Find by name; with no such object the result is default, null for
        /// components.
        /// </summary>
        static T Go<T>(string name) => GameObject.Find(name) is GameObject g ? g.GetComponent<T>() : default;

        static PlayerAttackCheck MeleeWeapon(string name, GameObject player, PlayerAttackCheck.HittingObject kind)
        {
            // Melee weapons are inactive children at height 1, 0.5 ahead, on Ignore Raycast.
            var go = Obj(name, player, 0, 1, 0.5f, active: false, layer: IgnoreRaycast);
            go.Add<AudioSource>(a => a.clip = Clip(name + "Swing", 0.3f));
            return go.Add<PlayerAttackCheck>(p =>
            {
                p.hittingObject = kind; p.MeleeAttack_ID = 1; p.damage = 50;
                // Prop is the barrel's tag, so one 50-damage hit matches the barrel's propHealth
                // of 50.
                p.targetTags = new List<string> { "Enemy", "Prop" };
                p.weaponSprite = Sprite(name + "Sprite");
            });
        }

        static PlayerWeaponScript Gun(string name, GameObject player, int damage, int rounds)
        {
            var go = Obj(name, player, 0.3f, 1, 0.3f, active: false);
            go.Add<AudioSource>();
            return go.Add<PlayerWeaponScript>(w =>
            {
                w.damage = damage; w.maxRounds = rounds; w.WeaponShootAnim_ID = 1;
                // Guns can also hit Pedestrian and TargetPractice, the tag the practice target
                // carries.
                w.enemyTags = new List<string> { "Enemy", "Pedestrian", "TargetPractice" };
                w.fireSound = Clip(name + "Shot", 0.2f);
                w.muzzleFlash = Obj(name + "Muzzle", go, active: false);
                w.weaponSprite = Sprite(name + "Sprite");
            });
        }

        static PlayerWeaponScript Throwable(string name, GameObject player, GameObject prefab, bool available)
        {
            var go = Obj(name, player, -0.3f, 1, 0.3f, active: false);
            go.Add<AudioSource>();
            return go.Add<PlayerWeaponScript>(w =>
            {
                // Each throwable holds 5 rounds and starts full.
                w.projectileWeapon_prefab = prefab; w.maxRounds = 5; w.roundLeft = 5; w.ThrowAnim_ID = 1;
                w.isAvailable = available; w.weaponSprite = Sprite(name + "Sprite");
            });
        }

        static GameObject BladePrefab()
        {
            var go = Obj("BladePrefab");
            go.Add<Rigidbody>(r => r.useGravity = false);
            go.Box(0.3f, true);
            go.Add<NinjaBlades>(n => n.damageAmnt = 40);
            // Made a prefab only after its Rigidbody, box and NinjaBlades are added.
            Engine.MakePrefab(go);
            return go;
        }

        static GameObject Effect(string name, float life)
        {
            var go = Obj(name);
            go.Add<AutoDestroy>(a => a.time = life);
            Engine.MakePrefab(go);
            return go;
        }

        static GameObject ExplosivePrefab(string name, GenericExplosion.ItemType type, float delay, bool gravity)
        {
            var go = Obj(name);
            go.Add<Rigidbody>(r => r.useGravity = gravity);
            // The radius-4 blast sphere starts disabled.
            go.Add<SphereCollider>(s => { s.radius = 4; s.isTrigger = true; s.enabled = false; });
            go.Add<GenericExplosion>(g =>
            {
                g.itemType = type; g.damage = 60; g.detonateDelay = delay;
                g.HitObjectTags = new List<string> { "Enemy" };
                // Each explosive gets its own particle prefab, named after it with "Explosion",
                // living 2.
                g.ExplosionParticle = Effect(name + "Explosion", 2f);
            });
            Engine.MakePrefab(go);
            return go;
        }

        static void Cameras()
        {
            var cam = Obj("PlayerCamera", null, 0, 3, -6);
            // The player camera's Camera starts disabled, while the car camera's stays enabled.
            cam.Add<Camera>(c => c.enabled = false);
            cam.Add<AudioListener>();
            cam.Add<v3rdPersonCamera>(v => v.target = gm.player.transform);
            gm.player_Cam = cam;

            var car = Obj("CarCamera", null, 0, 3, -6);
            car.Add<Camera>();
            car.Add<AudioListener>();
            car.Add<EVP.VehicleCameraController>();
            // rotationDamping and heightDamping are private fields, so Serialize sets them by
            // reflection.
            car.Add<UnityStandardAssets.Utility.SmoothFollow>(s => { s.enabled = false; s.Serialize("rotationDamping", 3f); s.Serialize("heightDamping", 2f); });
            gm.car_Cam = car;

            // The minimap camera is a child of the player camera, 15 ahead and tilted 34 degrees
            // about x.
            var mini = Obj("MinimapCamera", cam, 0, 0, 15);
            mini.transform.localEulerAngles = new Vector3(34, 0, 0);
            mini.Add<Camera>();
            mini.Add<miniCameraScript>(m => m.MiniMapTarget = gm.player.transform);
            mini.Add<Radar>();
            mini.Add<GUIManager>(g => g.minimapOverlay = Obj("MinimapOverlay", canvas, active: false));
            gm.minimapCam = mini;

            var hitCam = Obj("HitCam");
            hitCam.Add<Camera>();
            hitCam.Add<HitCam>();
            hitCam.Add<AutoDestroy>(a => a.time = 2f);
            // The hit camera prefab destroys itself after 2 and is handed to the game manager.
            Engine.MakePrefab(hitCam);
            gm.hitCamPrefab = hitCam;
        }

        static void Pickups()
        {
            // Pickups sit on negative x: 100 cash at -20 and 600 at -30, before the water and the
            // restricted area.
            Cash("Cash", -20, 100);
            Cash("BigCash", -30, 600);
            var water = Obj("Water", null, -45, 0, 0, tag: "Water");
            water.Box(6, false);
            var blocked = Obj("Restricted Area", null, -60, 0, 0, tag: "blockedArea");
            blocked.Box(4, false);
        }

        static void Cash(string name, float x, float amount)
        {
            // Cash floats at height 1 on Ignore Raycast with a size-1 trigger.
            var go = Obj(name, null, x, 1, 0, layer: IgnoreRaycast);
            go.Add<MeshRenderer>();
            go.Box(1, true);
            go.Add<MoneyScript>(m => m.amount = amount);
        }
    }
}
