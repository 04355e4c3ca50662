/*
 * Exercises combat and enemy behaviour in scene 1: weapon switching, shooting, throwing, melee,
 * takedowns, enemy patrols, vision and death. Every test starts from the constructor's state, with
 * the sword and pistol unlocked, twelve pistol rounds stored and one second of play run after
 * loading. Tests then drive the player with host command strings or direct component calls and
 * check component, animator and UI state. The coordinates passed to Sneak and to "move Player" are
 * scene positions the assertions depend on, so changing them changes which enemy is in reach or in
 * view.
 */
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

public class CombatTests : GameTest
{
    public CombatTests()
    {
        // These keys are written before Load, so the scene can read them as it loads.
        PlayerPrefs.SetInt("Sword", 1);
        PlayerPrefs.SetInt("Pistol", 1);
        // Twelve rounds is the baseline the tests compare against: J14 expects the ammo text "12"
        // and J15 expects fewer than 12 after firing.
        PlayerPrefs.SetInt("Pistol roundLeft", 12);
        Load(1);
        // One second of play lets the scene's start-up run before a test acts.
        Wait(1);
    }

    /// <summary>
    /// Player looks the component up again on each access, so it still points at the live object
    /// after a test calls Load again, as J18 does.
    /// </summary>
    static PlayerScript Player => Get<PlayerScript>("Player");
    static int Health(string enemy) => Get<HealthManager>(enemy).health;

    /// <summary>Crouched, so the rear vision doesn't notice; facing +z.</summary>
    static void Sneak(float x, float z)
    {
        // The rotation is set before the host commands run, so the crouch and move happen already
        // facing that way. Callers such as J15 overwrite the rotation afterwards.
        Go("Player").transform.eulerAngles = Vector3.zero;
        // The 0.3 second wait lets the crouch and move settle before the caller asserts or acts.
        Host("key C", $"move Player {x} 0 {z}", "wait 0.3");
    }

    [Fact]
    public void J14_WeaponsCyclePastLockedSlotsBackToNone()
    {
        // The first melee switch equips the sword and shows the melee button in place of the
        // generic attack button.
        Host("send GameManager SwitchMeleeWeapon");
        Assert.Equal(Get<PlayerAttackCheck>("Sword"), Player.currentMeleeWeapon);
        Assert.True(Go("MeleeAttack_Butt").activeSelf);
        Assert.False(Go("Attack_Button").activeSelf);
        Assert.Equal("SwordSprite", Get<Image>("MeleeDetail").sprite.name);

        // Switching to the ranged slot hides the sword and clears the melee weapon, so only one
        // class of weapon is held at a time.
        Host("send GameManager SwitchRangedWeapon");
        Assert.True(Go("Pistol").activeSelf);
        Assert.False(Go("Sword").activeSelf);
        Assert.Null(Player.currentMeleeWeapon);
        Assert.True(Get<Button>("FireGun_Butt").interactable);
        Assert.Equal("12", Get<Text>("GunAmmoText").text);

        // Only the pistol was unlocked, so a second ranged switch cycles past the locked slots
        // back to none, at index 0.
        Host("send GameManager SwitchRangedWeapon");
        Assert.Null(Player.currentRangedWeapon);
        Assert.Equal(0, Player.currentRangedWeaponsIndex);
        Assert.Equal("NoWeapon", Get<Image>("RangedDetail").sprite.name);

        // The throwable count of 5 is not seeded by the constructor, so it comes from the scene. A
        // second switch returns to no throwable and disables the button.
        Host("send GameManager SwitchThrowableWeapon");
        Assert.True(Get<Button>("ThrowAttack_Butt").interactable);
        Assert.Equal("5", Get<Text>("ThrowCountText").text);
        Host("send GameManager SwitchThrowableWeapon");
        Assert.Null(Player.currentThrowWeapon);
        Assert.False(Get<Button>("ThrowAttack_Butt").interactable);

        // Equip_Unequip_Gun toggles. The first call shows the pistol and fire button and hides the
        // crouch button, and the second call hides both again.
        Host("send Player Equip_Unequip_Gun");
        Assert.True(Player.isGunEquipped && Go("FireGun_Butt").activeSelf && Go("Pistol").activeSelf);
        Assert.False(Go("CrouchButton").activeSelf);
        Host("send Player Equip_Unequip_Gun");
        Assert.False(Go("FireGun_Butt").activeSelf || Go("Pistol").activeSelf);
    }

    [Fact]
    public void J15_ShootingTurnsToTheEnemyHurtsItAndSpendsAmmo()
    {
        Host("send GameManager SwitchRangedWeapon");
        Sneak(130, -4);
        // The player is turned to 180 degrees after Sneak, away from +z, so the damage checked
        // below relies on firing turning the player toward the enemy.
        Go("Player").transform.eulerAngles = new Vector3(0, 180, 0);
        // Fire is held for 0.6 seconds and then released. StopFiring is what returns WeaponShootID
        // to 0, which is checked at the end of the test.
        Host("send GameManager Firing", "wait 0.6", "send GameManager StopFiring");
        Assert.True(Health("EnemyRanged") < 100);
        Assert.True(Player.currentRangedWeapon.roundLeft < 12);
        // Spent ammo is written back under the same PlayerPrefs key the constructor seeded.
        Assert.Equal(Player.currentRangedWeapon.roundLeft, PlayerPrefs.GetInt("Pistol roundLeft"));
        Assert.Equal(Player.currentRangedWeapon.roundLeft.ToString(), Get<Text>("GunAmmoText").text);
        Assert.Equal(0, Get<Animator>("Player").GetInteger("WeaponShootID"));
    }

    [Fact]
    public void J15_PracticeTargetFallsWithHitCam()
    {
        Host("send GameManager SwitchRangedWeapon");
        // The player is moved without Sneak, so it is standing. A 0.3 second burst is enough to
        // drop the target.
        Host("move Player 190 0 -5", "wait 0.2", "send GameManager Firing", "wait 0.3", "send GameManager StopFiring");
        Assert.True(Get<TargetPractice>("Target").isDead);
        Assert.False(Get<Rigidbody>("Target").isKinematic);
        // The practice target counts toward enemiesDefeated, just like a real enemy.
        Assert.Equal(1, Get<GameManager>("GameManager").enemiesDefeated);
        // The hit camera replaces the player camera. About 2 seconds later the clone is gone and
        // the player camera is active again.
        Assert.NotNull(Go("HitCam(Clone)"));
        Assert.False(Go("PlayerCamera").activeSelf);
        Wait(2.1f);
        Assert.Null(GameObject.Find("HitCam(Clone)"));
        Assert.True(Go("PlayerCamera").activeSelf);
    }

    [Fact]
    public void J16_ThrownBladeHurtsAnUnawareEnemyMore()
    {
        Host("send GameManager SwitchThrowableWeapon");
        Sneak(130, -4);
        // The enemy is unaware because the player is crouched behind it, and one blade kills it
        // outright. The stack drops from 5 to 4.
        Host("send GameManager Throw", "wait 1");
        Assert.True(Get<EnemyAI_Alternate>("EnemyRanged").isDead);
        Assert.Equal(4, Player.currentThrowWeapon.roundLeft);
        Assert.Equal("4", Get<Text>("ThrowCountText").text);
        Assert.False(Player.isAttacking);
    }

    [Fact]
    public void J16_GrenadeBlastsAndSmokeBombResetsDetection()
    {
        // Walking onto each pickup and then using the item adds a grenade and a smoke bomb to the
        // throwables.
        Host("move Player throwable_GrenadeItem", "wait 0.1", "send GameManager UseItem");
        Host("move Player throwable_SmokeBombItem", "wait 0.1", "send GameManager UseItem");
        // Two switches advance the throwable slot twice from none. The throw from z = -9 must then
        // leave EnemyRanged at exactly 40.
        Host("send GameManager SwitchThrowableWeapon", "send GameManager SwitchThrowableWeapon");
        Sneak(130, -9);
        Host("send GameManager Throw", "wait 2");
        Assert.Equal(40, Health("EnemyRanged"));
        Sneak(130, -1);
        Host("send GameManager Throw", "wait 0.7");
        // The precision argument rounds both values to one decimal, so the explosion must land
        // near z = -0.1 after a throw from z = -1.
        Assert.Equal(-0.1f, Object.FindObjectOfType<GenericExplosion>().transform.position.z, 1);
        // This wait lets the explosion finish before the next throw.
        Wait(1.5f);

        var enemy = Get<EnemyAI_Alternate>("EnemyMelee");
        // One more switch selects the next throwable. Detection is forced on, and a throw at the
        // enemy's own position must clear it within 1.5 seconds.
        Host("send GameManager SwitchThrowableWeapon");
        enemy.PlayerDetected();
        Host("move Player EnemyMelee", "send GameManager Throw", "wait 1.5");
        Assert.False(enemy.playerDetected);
    }

    [Fact]
    public void J17_MeleeSwingHitsAnEnemyOnce()
    {
        Host("send GameManager SwitchMeleeWeapon");
        Sneak(130, -1.2f);
        // The 1.2 second wait covers the whole swing. After it, the sword trail is off again.
        Host("send GameManager MeleeAttack", "wait 1.2");
        Assert.Equal(50, Health("EnemyRanged"));
        Assert.False(Get<TrailRenderer>("SwordTrail").enabled);

        var sword = Get<PlayerAttackCheck>("Sword");
        var enemyCollider = Get<Collider>("EnemyRanged");
        // ApplyDamage is called directly, bypassing the swing. The swing alone leaves 50 health,
        // and these two calls bring it to 0.
        sword.ApplyDamage(enemyCollider);
        sword.ApplyDamage(enemyCollider);
        Assert.Equal(0, Health("EnemyRanged"));
    }

    [Fact]
    public void J17_MeleeBreaksPropsOnTheThirdHit()
    {
        Host("send GameManager SwitchMeleeWeapon", "move Player 220 0 -1.2", "wait 0.2");
        // Three full swings, 1.2 seconds apart. The barrel breaks on the third, and its sound has
        // played twice by then.
        for (int i = 0; i < 3; i++) Host("send GameManager MeleeAttack", "wait 1.2");
        Assert.True(Get<PropHealth>("Barrel").isDestroyed);
        Assert.True(Get<TweenRotation>("Barrel").enabled);
        Assert.True(Go("BarrelDebris").activeSelf);
        Assert.Equal(2, Get<AudioSource>("Barrel").playCount);
    }

    [Fact]
    public void J18_KnockoutFromBehind()
    {
        // Crouched behind EnemyRanged at z = -1.5, the special attack button becomes interactable.
        Sneak(130, -1.5f);
        Assert.True(Get<Button>("SpecialAttack_Button").interactable);
        Host("send GameManager SpecialAttack", "wait 0.1");
        Assert.True(Get<Animator>("EnemyRanged").GetCurrentAnimatorStateInfo(0).IsName("GetKnockOutAnim1"));
        Assert.True(Get<Animator>("Player").GetCurrentAnimatorStateInfo(0).IsName("KnockOutAttack1"));
        // After the knockout, the enemy's AI control and capsule collider are removed, so Get
        // returns null, and its vision object is off.
        Assert.Null(Get<AICharacterControl>("EnemyRanged"));
        Assert.Null(Get<CapsuleCollider>("EnemyRanged"));
        Assert.False(Go("EnemyRanged/EnemyVision").activeSelf);
        // Player movement input is locked during the takedown and is restored within 5 seconds.
        Assert.False(Get<vTopDownController>("Player").receiveLeftStickInput);
        Wait(5);
        Assert.True(Get<vTopDownController>("Player").receiveLeftStickInput);
        Assert.Null(Player.saz.currentTarget);

        // Reloading scene 1 resets every object, so the second takedown runs with the enemy's yaw
        // set to 350 degrees.
        Load(1);
        Wait(1);
        Go("EnemyRanged").transform.eulerAngles = new Vector3(0, 350, 0);
        Sneak(130, -1.5f);
        Host("send GameManager SpecialAttack", "wait 0.1");
        Assert.True(Get<Animator>("EnemyRanged").GetCurrentAnimatorStateInfo(0).IsName("GetKnockOutAnim1"));
    }

    [Fact]
    public void J18_CounterFromTheFront()
    {
        // Standing in front of EnemyMelee for 9 seconds lets it land at least one hit before the
        // counter.
        Host("move Player 100 0 -13", "wait 9");
        Assert.True(Get<vTopDownController>("Player").currentHealth < 100);
        Host("send GameManager SpecialAttack", "wait 0.1");
        Assert.True(Get<Animator>("EnemyMelee").GetCurrentAnimatorStateInfo(0).IsName("GetCounterKnockOutAnim1"));
        Assert.True(Get<Animator>("Player").GetCurrentAnimatorStateInfo(0).IsName("CounterKnockOutAttack1"));
        // Health is recorded right after the counter, and must not change over the next 8 seconds.
        float health = Get<vTopDownController>("Player").currentHealth;
        Wait(3);
        Assert.True(Get<vTopDownController>("Player").receiveLeftStickInput);
        Wait(5);
        Assert.Equal(health, Get<vTopDownController>("Player").currentHealth);
    }

    [Fact]
    public void J20_PatrolSleepAndWake()
    {
        Wait(3);
        // After 3 seconds the patrolling melee enemy has moved past z = -2.
        Assert.True(Go("EnemyMelee").transform.position.z < -2);
        var ranged = Get<EnemyAI_Alternate>("EnemyRanged");
        // With the player far away, EnemyRanged sleeps: both its AI and its animator are disabled.
        // Sneaking to z = -12 wakes it, and moving back to the origin puts it to sleep within 0.2
        // seconds.
        Assert.False(ranged.enabled || Get<Animator>("EnemyRanged").enabled);
        Sneak(130, -12);
        Assert.True(ranged.enabled && Get<Animator>("EnemyRanged").enabled);
        Assert.False(Get<Rigidbody>("EnemyRanged").isKinematic);
        Host("move Player 0 0 0", "wait 0.2");
        Assert.False(ranged.enabled);
    }

    [Fact]
    public void J20_PatrolHiddenAtTheEndOfALapWalksOnWhenShownAgain()
    {
        var enemy = Go("EnemyMelee");
        // With destroy set, the patrol hides at the end of its lap within 8 seconds. Reactivating
        // the enemy must let it walk on past z = -2.
        enemy.GetComponent<RunCirclesNavMesh>().destroy = true;
        Wait(8);
        Assert.False(enemy.activeSelf);
        enemy.SetActive(true);
        Wait(10);
        Assert.True(enemy.transform.position.z < -2);
    }

    [Fact]
    public void J20_RearVisionSeesOnlyAStandingPlayer()
    {
        Sneak(130, -2);
        Assert.False(Get<EnemyAI_Alternate>("EnemyRanged").playerDetected);
        // Pressing C a second time stands the player up, and only then does the rear vision detect
        // it. Detection also turns the vision object off.
        Host("key C", "wait 0.1");
        Assert.True(Get<EnemyAI_Alternate>("EnemyRanged").playerDetected);
        Assert.False(Go("EnemyRanged/EnemyVision").activeSelf);
    }

    [Fact]
    public void J20_GunmanFiresBurstsThenCoolsDown()
    {
        // The player faces 180 and stands, without a crouch. Health goes 70 after 1.5 seconds,
        // still 70 two seconds later, and 40 after two more, so each burst costs 30 and is
        // followed by a cool-down.
        Go("Player").transform.eulerAngles = new Vector3(0, 180, 0);
        Host("move Player 130 0 8", "wait 1.5");
        Assert.True(Get<EnemyAI_Alternate>("EnemyRanged").playerDetected);
        Assert.Equal(70f, Get<vTopDownController>("Player").currentHealth);
        Wait(2);
        Assert.Equal(70f, Get<vTopDownController>("Player").currentHealth);
        Wait(2);
        Assert.Equal(40f, Get<vTopDownController>("Player").currentHealth);
    }

    [Fact]
    public void J20_MeleeEnemyChasesAndStrikes()
    {
        var enemy = Go("EnemyMelee");
        // Standing at (100, 0, -6) for 4 seconds lets EnemyMelee detect, chase and strike the
        // player.
        Host("move Player 100 0 -6", "wait 4");
        Assert.True(enemy.GetComponent<EnemyAI_Alternate>().playerDetected);
        Assert.True(Get<vTopDownController>("Player").currentHealth < 100);
    }

    [Fact]
    public void J20_DeathIsCountedOnceWithEvents()
    {
        var enemy = Get<EnemyAI_Alternate>("EnemyMelee");
        // The first 75-point hit shows the wounded text. Two more hits follow, and the kill is
        // counted once, giving "1 / 3", with the death animation playing.
        enemy.GetHit(75, true);
        Assert.True(Go("EnemyWoundedText").activeSelf);
        enemy.GetHit(75, true);
        enemy.GetHit(75, true);
        Wait(0.1f);
        Assert.True(enemy.isDead);
        Assert.Equal("1 / 3", Get<Text>("PeopleText").text);
        Assert.True(Go("EnemyDownText").activeSelf);
        Assert.True(Get<Animator>("EnemyMelee").GetCurrentAnimatorStateInfo(0).IsName("Die"));
    }
}
