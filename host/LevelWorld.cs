// The level's world: the shop, a locked car with its stop, the raft and its goal, crates and drop
// points, pedestrians on their nodes and the traffic pool.
using System.Collections.Generic;
using Invector;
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
        /// Builds the level's areas in this order. Each area has its own x range (shop near -100,
        /// car -200, raft -300, crates -400, pedestrians -500, traffic -600), so the areas stay
        /// apart.
        /// </summary>
        static void World()
        {
            Shop();
            Car();
            Raft();
            Crates();
            Pedestrians();
        }

        static void Shop()
        {
            // The buy button starts inactive. It and its text are passed to every shop item, so
            // all six items drive the same button.
            var buy = Btn("BuyButton", canvas, active: false).gameObject;
            var buyText = Txt("BuyText", buy);
            var hud = Go<vHUDController>("HUD").gameObject;
            // Health is the only item given the HUD and a listener: when its NoOfBought event
            // fires, the HealthBoughtText marker is shown.
            var health = ShopItem("HealthItem", -100, vHealthItem.ItemType.Health, 25, 50, 0, buy, buyText);
            health.hud = hud;
            var enough = Marker("HealthBoughtText");
            health.NoOfBought.AddListener(() => enough.SetActive(true));
            ShopItem("LockPickItem", -110, vHealthItem.ItemType.LockPick, 1, 100, 0, buy, buyText);
            // Weapons carry value 0. buyid is 0 for health, lock pick and pistol, 1 for sword and
            // grenade, and 2 for the smoke bomb.
            ShopItem("melee_SwordItem", -120, vHealthItem.ItemType.MeleeWeapon, 0, 200, 1, buy, buyText);
            ShopItem("throwable_GrenadeItem", -130, vHealthItem.ItemType.ThrowWeapon, 0, 150, 1, buy, buyText);
            // Items are 10 apart on x, but not in the order they are declared: the smoke bomb is
            // at -150 and the pistol at -140.
            ShopItem("throwable_SmokeBombItem", -150, vHealthItem.ItemType.ThrowWeapon, 0, 100, 2, buy, buyText);
            ShopItem("ranged_PistolItem", -140, vHealthItem.ItemType.RangedWeapon, 0, 300, 0, buy, buyText);
        }

        /// <summary>
        /// Places a zone at (x, 0), adds an audio source and sets up a vHealthItem, with every item
        /// starting at noOfBought 2. It returns the item so the caller can wire more to it, as Shop
        /// does for health.
        /// </summary>
        static vHealthItem ShopItem(string name, float x, vHealthItem.ItemType type, float value, float cost, int id, GameObject buy, Text buyText)
        {
            var go = Zone(name, x, 0);
            go.Add<AudioSource>();
            return go.Add<vHealthItem>(i =>
            {
                i.Item_Type = type; i.value = value; i.item_cost = cost; i.buyid = id; i.noOfBought = 2;
                i.buyButton = buy; i.buyText = buyText;
            });
        }

        static void Car()
        {
            var car = Obj("Car", null, -200, 0, 0, tag: "PlayerCar");
            // The body is kinematic and has no gravity, so physics never moves the car body.
            car.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
            car.Add<AudioSource>();
            // The centre y of 0.75 is half the 1.5 height, so the box spans y 0 to 1.5 and its
            // bottom rests at the car's origin.
            car.Add<BoxCollider>(b => { b.size = new Vector3(2, 1.5f, 4); b.center = new Vector3(0, 0.75f, 0); });
            var carHud = Label("CarHUD", canvas);
            carHud.SetActive(false);
            // The door sits 1.8 to the left of the car, on the IgnoreRaycast layer.
            var door = Obj("CarDoor", car, -1.8f, 0, 0, layer: IgnoreRaycast);
            door.Box(1.5f, true);
            door.Add<AudioSource>();
            // The car starts locked. Entering shows the car HUD and the exit button, and hides the
            // controls, the enter button and the lock-pick UI. Exiting hides the HUD and the exit
            // button again but restores only the controls.
            door.Add<EnterCar>(e =>
            {
                e.isLocked = true;
                e.carControllers = new[] { Obj("CarControllers", car, active: false) };
                e.enabledObjects_Enter = new[] { carHud, ui.ExitCarDoor_UI };
                e.disabledObjects_Enter = new[] { ui.controls, ui.EnterCarDoor_UI, ui.LockPick_UI };
                e.enabledObjects_Exit = new[] { ui.controls };
                e.disabledObjects_Exit = new[] { carHud, ui.ExitCarDoor_UI };
            });

            var driver = Obj("Driver", car, 0, 0.5f, 0);
            // The IK targets are symmetric about the car's centre line: hands at x ±0.3 and height
            // 1, feet at x ±0.2 and height 0.2, placed further forward.
            var ik = new VehiclePlayerAnimator.IKPointsClass
            {
                Hand_Right = Obj("WheelRight", car, 0.3f, 1, 0.8f).transform,
                Hand_Left = Obj("WheelLeft", car, -0.3f, 1, 0.8f).transform,
                Foot_Right = Obj("PedalRight", car, 0.2f, 0.2f, 1.2f).transform,
                Foot_Left = Obj("PedalLeft", car, -0.2f, 0.2f, 1.2f).transform,
            };
            // A controller with a single Drive state gives the driver's Animator something to
            // play.
            var driverController = new AnimatorController();
            driverController.AddState("Drive");
            driver.Add<Animator>(a => a.runtimeAnimatorController = driverController);
            driver.Add<VehiclePlayerAnimator>(v => { v.PlayerBodyMesh = driver.transform; v.IKPoints = ik; v.ikActive = true; });

            // The stop zone lies 30 past the car on x. It gets the same exit-door button that the
            // car's EnterCar toggles.
            Zone("CarStopZone", -230, 0, 4).Add<CarStop>(c => c.carDoorButton = ui.ExitCarDoor_UI);
        }

        static void Raft()
        {
            var raft = Obj("Raft", null, -300, 0, 0);
            // Unlike the car, the raft is not kinematic, so physics moves it. It has no gravity;
            // mass 50, drag 0.5 and angular drag 2 damp its drift and spin.
            raft.Add<Rigidbody>(r => { r.useGravity = false; r.mass = 50; r.drag = 0.5f; r.angularDrag = 2; });
            raft.Add<AudioSource>();
            raft.Add<BoxCollider>(b => b.size = new Vector3(2, 1, 3));
            // Placed 2 above and 4 behind the raft.
            Obj("CameraFollowTransform", raft, 0, 2, -4);
            // The rower stays inactive until EnterRaft turns on its raftControllers.
            var rower = Obj("RaftRower", raft, 0, 0.5f, 0, active: false);
            rower.Add<Animator>();
            var stick = Obj("LeftStick", canvas, active: false).Add<TouchController>();
            raft.Add<RaftController>(r =>
            {
                r.leftStick = stick; r.player = rower;
                r.splashAudio = new[] { Clip("Splash1"), Clip("Splash2") };
            });
            var door = Obj("RaftDoor", raft, 0, 0, -2.5f, layer: IgnoreRaycast);
            door.Box(1.5f, true);
            door.Add<EnterRaft>(e =>
            {
                e.uicontroller = ui; e.gm = gm;
                e.raftControllers = new[] { rower };
                // The raft reuses the car's exit button. Entering also turns on the touch stick
                // and the car camera, and exiting turns them off again.
                e.enabledObjects_Enter = new[] { ui.ExitCarDoor_UI, stick.gameObject, gm.car_Cam };
                e.disabledObjects_Enter = new[] { ui.controls, ui.EnterCarDoor_UI };
                e.enabledObjects_Exit = new[] { ui.controls };
                e.disabledObjects_Exit = new[] { ui.ExitCarDoor_UI, stick.gameObject, gm.car_Cam };
            });
            // The goal lies 30 along z from the raft's start.
            Zone("RaftGoal", -300, 30, 4, "LevelCompleteTarget");
        }

        static void Crates()
        {
            // The crate is a dynamic body without gravity. The box below is kinematic and tagged
            // Box.
            var crate = Obj("D_Crate", null, -400, 0, 2);
            crate.Add<Rigidbody>(r => r.useGravity = false);
            crate.Add<BoxCollider>(b => b.center = new Vector3(0, 0.5f, 0));

            var box = Obj("D_Box", null, -410, 0, 2, tag: "Box");
            box.Add<Rigidbody>(r => r.isKinematic = true);
            box.Add<BoxCollider>(b => b.center = new Vector3(0, 0.5f, 0));
            var delivered = Marker("BoxDeliveredText");
            // When ItemOnDead's ThisItem event fires, the BoxDeliveredText marker is shown.
            box.Add<ItemOnDead>(i => i.ThisItem.AddListener(() => delivered.SetActive(true)));

            var pad = Obj("DropPad", null, -420, 0, 0);
            // The pad has two colliders: a 4x4x4 trigger centred 1 up, spanning y -1 to 3, and a
            // solid 2x0.2x2 slab.
            pad.Add<BoxCollider>(b => { b.size = new Vector3(4, 4, 4); b.center = new Vector3(0, 1, 0); b.isTrigger = true; });
            pad.Add<BoxCollider>(b => b.size = new Vector3(2, 0.2f, 2));
            pad.Add<DropPosition>();

            var done = Marker("CratesDoneText");
            // With Requiredcrates set to 1, the zone's enter events show CratesDoneText.
            Zone("CrateZone", -440, 0, 4).Add<DynamicObjectsZone>(z => { z.Requiredcrates = 1; z.TriggerEnterEvents.AddListener(() => done.SetActive(true)); });
        }

        static void Pedestrians()
        {
            // The nodes form an L: A to B runs 12 along z, and B to C runs 12 back along x.
            var nodes = new[] { Node("PedestrianNodeA", -500, 0), Node("PedestrianNodeB", -500, 12), Node("PedestrianNodeC", -512, 12) };
            var peds = new GameObject[2];
            for (int i = 0; i < peds.Length; i++)
            {
                // Both pedestrians start inactive at (-500, 0, -50), 50 behind node A, tagged
                // Pedestrian. Their names count from 1.
                var p = Obj("Pedestrian" + (i + 1), null, -500, 0, -50, active: false, tag: "Pedestrian");
                // EnemyController is called once for each pedestrian.
                p.Add<Animator>(a => a.runtimeAnimatorController = EnemyController());
                p.Add<NavMeshAgent>(n => { n.speed = 1.4f; n.stoppingDistance = 0.2f; });
                p.Add<AICharacterControl>();
                p.Add<CapsuleCollider>(c => c.center = new Vector3(0, 1, 0));
                // Health starts at 30. EnemyAI_Alternate subtracts each hit from it and dies at
                // zero or below.
                p.Add<HealthManager>(h => h.health = 30);
                p.Add<EnemyAI_Alternate>();
                p.Add<PedestrianBehaviour>();
                peds[i] = p;
            }
            Obj("PedestrianManager").Add<PedestrianManager>(m => { m.pedestrians = peds; m.nodes = nodes; });
            // The escape point sits on node C. Its DistanceTrigger's failure event calls
            // LevelFailed_Direct(1).
            Zone("EscapePoint", -512, 12, 1).Add<DistanceTrigger>(d => d.LevelFailedEvent.AddListener(() => gm.LevelFailed_Direct(1)));

            var pool = Obj("TrafficPool", null, -600, 0, 0);
            // The component is kept in a variable so the timed event below can subscribe its
            // InitialTracks.
            var traffic = pool.Add<TrafficPool>(t =>
            {
                // There are two templates, at speeds 12 and 9, with amountToPool 8. The start
                // marker shares the pool's position.
                t.objectsToPool = new[] { TrafficCar("TrafficCarA", 12), TrafficCar("TrafficCarB", 9) };
                t.amountToPool = 8;
                t.poolStartPos = Obj("PoolStart", null, -600, 0, 0);
            });
            // The TimedEvent has waitTime 1, and its trigger event calls the pool's InitialTracks.
            Obj("TrafficStart").Add<TimedEvent>(t => { t.waitTime = 1; t.triggerEvent.AddListener(traffic.InitialTracks); });
        }

        static GameObject Node(string name, float x, float z)
        {
            return Zone(name, x, z, 1, "PedestrianNode");
        }

        /// <summary>
        /// Makes a named object with a PooledTrack at the given speed, passes it to
        /// Engine.MakePrefab, and returns it as a pool template.
        /// </summary>
        static GameObject TrafficCar(string name, int speed)
        {
            var go = Obj(name);
            go.Add<PooledTrack>(p => p.trackSpeed = speed);
            Engine.MakePrefab(go);
            return go;
        }
    }
}
