/*
 * Drives the open-world scene through the GameTest helpers: shop items, a locked drivable car, the
 * raft, carried crates, pedestrians and pooled traffic. Each test starts from scene 1 after the
 * constructor's one-second wait, moves objects by name with Host commands and checks state through
 * GameManager, PlayerScript, PlayerPrefs and UI text. GM and Player look up their components on
 * each access. Cash checks chain, so each expected value depends on the purchases made before it
 * in the same test.
 */
using Invector;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : GameTest
{
    public WorldTests()
    {
        Load(1);
        Wait(1);
    }

    static GameManager GM => Get<GameManager>("GameManager");
    static PlayerScript Player => Get<PlayerScript>("Player");

    [Fact]
    public void J11_ShopItemShowsCostAndSellsLockPicks()
    {
        // The player starts with 500 cash: the 100$ lock pick leaves 400 and one pick.
        Host("move Player LockPickItem", "wait 0.1");
        Assert.True(Go("BuyButton").activeSelf);
        Assert.Equal("100$", Get<Text>("BuyText").text);
        Host("send GameManager UseItem");
        Assert.Equal(1, GM.lockpickCount);
        Assert.Equal(400f, GM.cashEarned);
        Assert.False(Go("BuyButton").activeSelf);
        Assert.Equal(1, Get<AudioSource>("LockPickItem").playCount);
        // After 1.1 seconds the item re-enables its collider and button. Walking away clears the
        // current item and the price text.
        Host("wait 1.1");
        Assert.True(Get<Collider>("LockPickItem").enabled);
        Assert.True(Go("BuyButton").activeSelf);
        Host("move Player 0 0 0", "wait 0.1");
        Assert.Null(GM.currentItem);
        Assert.Equal("", Get<Text>("BuyText").text);
    }

    [Fact]
    public void J11_HealthOnlyBelowMaxAndCountedPurchases()
    {
        // Buying health at full health charges nothing, so cash stays at 500.
        Host("move Player HealthItem", "wait 0.1", "send GameManager UseItem");
        Assert.Equal(500f, GM.cashEarned);
        Get<vTopDownController>("Player").CustomDamage(60);
        // After 60 damage, two uses 1.1 seconds apart leave health at 90 and cash at 400, so 100
        // is spent in total.
        Host("send GameManager UseItem", "wait 1.1", "send GameManager UseItem");
        Assert.Equal(90f, Get<vTopDownController>("Player").currentHealth);
        Assert.Equal("90", Get<Text>("HealthText").text);
        Assert.Equal(400f, GM.cashEarned);
        Assert.True(Go("HealthBoughtText").activeSelf);
    }

    [Fact]
    public void J11_WeaponsUnlockThenRefillAtHalfPrice()
    {
        // Cash chain: 500 minus 200 for the sword is 300. Adding 500 makes 800, and the grenade
        // costs 150, leaving 650.
        Host("move Player melee_SwordItem", "wait 0.1", "send GameManager UseItem");
        Assert.True(Player.MeleeWeaponMeshes[1].isAvailable);
        Assert.Equal(1, PlayerPrefs.GetInt("Sword"));
        Assert.Equal(300f, GM.cashEarned);

        GM.AddCash(500);
        Host("move Player throwable_GrenadeItem", "wait 0.1", "send GameManager UseItem");
        Assert.True(Player.ThrowWeaponPrefabs[1].isAvailable);
        Assert.Equal(650f, GM.cashEarned);
        // Dropping to one round lets the refill go through. It costs 75, half the grenade price,
        // leaving 575, and restores 5 rounds.
        Player.ThrowWeaponPrefabs[1].roundLeft = 1;
        Host("wait 1.1", "send GameManager UseItem");
        Assert.Equal(575f, GM.cashEarned);
        Assert.Equal(5, Player.ThrowWeaponPrefabs[1].roundLeft);

        // The pistol costs 300 (575 to 275) and saves its unlock and 12 rounds to prefs. Its
        // refill costs 150, half price, leaving 125.
        Host("move Player ranged_PistolItem", "wait 0.1", "send GameManager UseItem");
        Assert.Equal(275f, GM.cashEarned);
        Assert.Equal(1, PlayerPrefs.GetInt("Pistol"));
        Assert.Equal(12, PlayerPrefs.GetInt("Pistol roundLeft"));
        Host("wait 1.1", "send GameManager UseItem");
        Assert.Equal(125f, GM.cashEarned);
    }

    [Fact]
    public void J12_LockedCarNeedsAPick()
    {
        // Without a pick, the prompt gives the reason and PickCarLock leaves the car locked.
        Host("move Player CarDoor", "wait 0.1");
        Assert.True(Go("PromptPanel").activeSelf);
        Assert.Equal("You need a lock pick.", Get<Text>("PromptText").text);
        Assert.False(Get<Button>("EnterCarDoor_UI").interactable);
        Host("send LockPick_UI PickCarLock");
        Assert.True(Get<EnterCar>("CarDoor").isLocked);

        // One pick opens the lock and is used up. A second pick is kept, because the car is
        // already unlocked.
        GM.AddLockPick(1);
        Host("send LockPick_UI PickCarLock");
        Assert.False(Get<EnterCar>("CarDoor").isLocked);
        Assert.Equal(0, GM.lockpickCount);
        Assert.False(Go("LockPick_UI").activeSelf);
        Assert.True(Get<Button>("EnterCarDoor_UI").interactable);
        GM.AddLockPick(1);
        Host("send LockPick_UI PickCarLock");
        Assert.Equal(1, GM.lockpickCount);
    }

    [Fact]
    public void J12_EnterDriveAndLeaveTheCar()
    {
        // The lock is cleared directly so the test starts at entering.
        Get<EnterCar>("CarDoor").isLocked = false;
        // Entering hides the player, points the car camera and minimap at the car and swaps the
        // on-foot UI for vehicle controls.
        Host("move Player CarDoor", "wait 0.1", "send EnterCarDoor_UI enterexit true", "wait 2");
        Assert.False(Go("Player").activeSelf);
        Assert.False(Get<Camera>("PlayerCamera").enabled);
        Assert.Equal(Go("Car").transform, Get<EVP.VehicleCameraController>("CarCamera").target);
        Assert.Equal(Go("Car").transform, Get<miniCameraScript>("MinimapCamera").MiniMapTarget);
        Assert.True(Go("VehicleControls").activeSelf && Go("CarControllers").activeSelf);
        Assert.False(Go("InGameUI").activeSelf);
        Assert.False(Get<Rigidbody>("Car").isKinematic);

        Host("move Car CarStopZone", "wait 0.1");
        Assert.True(Go("ExitCarDoor_UI").activeSelf);
        // stopCar raises drag to at least 4 within a second, and decreaseDrag brings it back to 0.
        GM.stopCar();
        Wait(1);
        Assert.True(Get<Rigidbody>("Car").drag >= 4);
        GM.decreaseDrag();
        Wait(1);
        Assert.Equal(0f, Get<Rigidbody>("Car").drag);

        // Leaving restores the player, player camera and minimap target, and makes the car
        // kinematic again.
        Host("send ExitCarDoor_UI enterexit false", "wait 2");
        Assert.True(Go("Player").activeSelf);
        Assert.True(Get<Camera>("PlayerCamera").enabled);
        Assert.Equal(Go("Player").transform, Get<miniCameraScript>("MinimapCamera").MiniMapTarget);
        Assert.False(Go("VehicleControls").activeSelf);
        Assert.True(Get<Rigidbody>("Car").isKinematic);
    }

    [Fact]
    public void J13_RaftDrivesFromTheStickToTheGoal()
    {
        // The entry prompt appears with the car at the raft door and hides again once the car is
        // moved away.
        Host("move Car RaftDoor", "wait 0.1");
        Assert.True(Go("EnterCarDoor_UI").activeSelf);
        Host("move Car -200 0 0", "wait 0.1");
        Assert.False(Go("EnterCarDoor_UI").activeSelf);

        Host("move Player RaftDoor", "wait 0.1");
        Assert.True(Go("EnterCarDoor_UI").activeSelf);
        Host("send EnterCarDoor_UI enterexit true", "wait 1");
        Assert.False(Go("Player").activeSelf);
        Assert.True(Go("ExitCarDoor_UI").activeSelf && Go("LeftStick").activeSelf);
        Assert.False(Go("Controls").activeSelf || Go("EnterCarDoor_UI").activeSelf);
        Assert.True(Go("RaftRower").activeSelf);
        var follow = Get<UnityStandardAssets.Utility.SmoothFollow>("CarCamera");
        Assert.True(follow.enabled);
        Assert.Equal("CameraFollowTransform", follow.target.name);
        // Full forward input moves the raft past z = 3 in two seconds and drives the rower's
        // Speed. Six more seconds reach the goal, which completes the level and deactivates
        // itself.
        Host("axis Vertical 1", "wait 2");
        Assert.True(Go("Raft").transform.position.z > 3);
        Assert.True(Get<Animator>("RaftRower").GetFloat("Speed") > 0);
        Host("wait 6");
        Assert.True(Go("LevelCompletePanel").activeSelf);
        Assert.False(Go("RaftGoal").activeSelf);
        // Steering right for three seconds must turn the raft past 30 degrees, with the camera's
        // yaw trailing it by at most 15 degrees.
        Host("axis Horizontal 1", "wait 3");
        float yaw = Go("Raft").transform.eulerAngles.y;
        Assert.True(yaw > 30);
        Assert.InRange(Go("CarCamera").transform.eulerAngles.y, yaw - 15, yaw);

        // Exiting brings back the on-foot controls and turns off the follow camera and the rower.
        Host("axis Vertical 0", "axis Horizontal 0", "send ExitCarDoor_UI enterexit false", "wait 1");
        Assert.True(Go("Player").activeSelf);
        Assert.True(Go("Controls").activeSelf);
        Assert.False(Go("ExitCarDoor_UI").activeSelf || Go("LeftStick").activeSelf);
        Assert.False(follow.enabled);
        Assert.False(Go("RaftRower").activeSelf);
    }

    [Fact]
    public void J19_PickUpCarryAndDropCrates()
    {
        // Standing next to the crate offers the action button. Picking it up parents the crate to
        // the player and forces walking.
        Host("move Player -400 0 0.5", "wait 0.1");
        Assert.True(Go("Action_Button").activeSelf);
        Host("send GameManager ActionButton");
        Assert.True(Player.inDynamicAction);
        Assert.Equal(Go("Player").transform, Go("D_Crate").transform.parent);
        Assert.True(Get<vTopDownController>("Player").isWalkOnly);
        // Dropping inside CrateZone unparents the crate, ends walk-only and shows the crates-done
        // text.
        Host("move Player CrateZone", "send GameManager ActionButton", "wait 0.1");
        Assert.Null(Go("D_Crate").transform.parent);
        Assert.False(Get<vTopDownController>("Player").isWalkOnly);
        Assert.True(Go("CratesDoneText").activeSelf);
    }

    [Fact]
    public void J19_BoxOnTheDropPointCountsOnce()
    {
        // The box object is named 1. Once dropped on the pad it becomes kinematic and untagged,
        // and the action button stays hidden.
        Host("move Player -410 0 0.5", "wait 0.1", "send GameManager ActionButton");
        Host("move Player DropPad", "wait 0.1", "send GameManager ActionButton", "wait 1");
        Assert.True(Go("BoxDeliveredText").activeSelf);
        var box = Go("1");
        Assert.True(box.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal("Untagged", box.tag);
        Assert.False(Go("Action_Button").activeSelf);
    }

    [Fact]
    public void J19_NoPickUpWhileCrouching()
    {
        // Crouching with C keeps the action button hidden, and the action is ignored.
        Host("key C", "move Player -400 0 0.5", "wait 0.1");
        Assert.False(Go("Action_Button").activeSelf);
        Host("send GameManager ActionButton");
        Assert.False(Player.inDynamicAction);
    }

    [Fact]
    public void J22_PedestrianSpawnsAtANodeInViewAndWalksOn()
    {
        // Standing here brings a pedestrian onto node A heading for B. Ten seconds later its
        // target has moved on to C.
        Host("move Player -500 0 -10", "wait 0.1");
        var walker = Get<PedestrianBehaviour>("Pedestrian1");
        Assert.True(walker.gameObject.activeSelf);
        Assert.Equal("PedestrianNodeA", walker.ParentNode.name);
        Assert.Equal("PedestrianNodeB", walker.currentTargetNode.name);
        Host("wait 10");
        Assert.Equal("PedestrianNodeC", walker.currentTargetNode.name);
        // Moving away deactivates the pedestrian and clears its parent node.
        Host("move Player 0 0 0", "wait 0.1");
        Assert.False(walker.gameObject.activeSelf);
        Assert.Null(walker.ParentNode);
    }

    [Fact]
    public void J22_EscapingPedestrianFailsTheLevel()
    {
        Host("move Player -500 0 -10", "wait 0.1");
        // The first escape shows the failure panel, and a second escape must leave it shown.
        Host("move Pedestrian1 EscapePoint", "wait 1.2");
        Assert.True(Go("LevelFailedPanel").activeSelf);
        Host("move Pedestrian2 EscapePoint", "wait 1.2");
        Assert.True(Go("LevelFailedPanel").activeSelf);
    }

    [Fact]
    public void J22_TrafficDrivesAndRecycles()
    {
        // Six pooled cars are active, and the first must move more than 10 units forward in one
        // second.
        var pool = Get<TrafficPool>("TrafficPool");
        Assert.Equal(6, pool.pooledObjects.FindAll(c => c.activeSelf).Count);
        var car = pool.pooledObjects[0];
        float z = car.transform.localPosition.z;
        Wait(1);
        Assert.True(car.transform.localPosition.z > z + 10);
        // After nine more seconds it is below z = 100 again and the active count is unchanged, so
        // the pool recycles cars rather than adding them.
        Wait(9);
        Assert.True(car.transform.localPosition.z < 100);
        Assert.Equal(6, pool.pooledObjects.FindAll(c => c.activeSelf).Count);
    }
}
