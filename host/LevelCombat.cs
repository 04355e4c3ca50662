// The level's fighting pieces: enemies (a melee patroller and a sleeping gunman) with their vision
// zones, a security camera, a run-on-sight witness, a practice target and a breakable prop.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.ThirdPerson;
using static GameHost.Build;

namespace GameHost
{
    public static partial class LevelScene
    {
        static void Combat()
        {
            // Combat pieces run along x: melee enemy at 100, ranged at 130, camera at 160, witness
            // at 175, target at 190, barrel at 220. Marker needs ui and the target needs gm, so
            // Interface and Managers must run first.
            var melee = Enemy("EnemyMelee", 100, 0, false);
            // The patrol reuses the NavMeshAgent and AICharacterControl that Enemy added through
            // Character. Its two root waypoints sit at x 100, z 0 and z -10.
            var patrol = melee.Add<RunCirclesNavMesh>(r =>
            {
                r.speed = 1.5f;
                r.waypoint = new[] { Obj("WaypointA", null, 100, 0, 0), Obj("WaypointB", null, 100, 0, -10) };
                r.nma = melee.GetComponent<NavMeshAgent>();
                r.aicc = melee.GetComponent<AICharacterControl>();
            });
            var wounded = Marker("EnemyWoundedText");
            melee.Add<CheckHealth>(c => { c.HealthOffset = 30; c.HealthEvent.AddListener(() => wounded.SetActive(true)); });
            var down = Marker("EnemyDownText");
            // Enemy has already added OnEnemyDeadAlternate, so GetComponent finds it here.
            melee.GetComponent<OnEnemyDeadAlternate>().ThisKilled.AddListener(() => down.SetActive(true));

            var ranged = Enemy("EnemyRanged", 130, 0, true);
            // The ranged enemy is built with its gun first, then its movement and AI components
            // are switched off.
            Sleep(ranged);

            var cam = Obj("SecurityCamera", null, 160, 2, 0);
            var caught = Marker("CaughtText");
            // The camera gets no Character; Vision gives it an EnemyVision holder with one size-10
            // zone at its own position.
            Vision(cam, "CameraVision", PlayerDetected.VisionType.Camera, 0, 10).caughtText = caught;

            var witness = Obj("Witness", null, 175, 0, 0);
            // A null controller makes Character fall back to a new EnemyController.
            Character(witness, null);
            var runTarget = Obj("AlarmPoint", null, 175, 0, 30);
            Vision(witness, "RunVision", PlayerDetected.VisionType.RunOnSight, 6, 10).runOnSightTarget = runTarget.transform;

            var target = Obj("Target", null, 190, 0, 0, tag: "TargetPractice");
            target.Add<Rigidbody>(r => { r.isKinematic = true; r.useGravity = false; });
            target.Add<BoxCollider>(b => b.center = new Vector3(0, 1, 0));
            target.Add<TargetPractice>(t => t.increaseScore = true);
            // levelEnemies is 3, the number of objects this method gives an OnEnemyDeadAlternate:
            // both enemies and the target. The target's AllKilled listener calls
            // LevelComplete_Direct(2).
            target.Add<OnEnemyDeadAlternate>(o => o.AllKilled.AddListener(() => gm.LevelComplete_Direct(2)));
            gm.levelEnemies = 3;

            var barrel = Obj("Barrel", null, 220, 0, 0, tag: "Prop");
            barrel.Add<BoxCollider>(b => b.center = new Vector3(0, 1, 0));
            barrel.Add<AudioSource>();
            barrel.Add<TweenRotation>(t => t.enabled = false);
            // The debris starts inactive at the barrel's spot; AfterDestroyed shows it.
            var debris = Obj("BarrelDebris", null, 220, 0, 0, active: false);
            barrel.Add<PropHealth>(p =>
            {
                // Effect turns HitSparks into a prefab whose AutoDestroy time is 1.
                p.propHealth = 50; p.hitSound = Clip("BarrelHit", 0.2f); p.hitParticle = Effect("HitSparks", 1f);
                p.particleOffset = new Vector3(0, 1, 0);
                p.AfterDestroyed.AddListener(() => debris.SetActive(true));
            });
        }

        /// <summary>An Enemy-tagged fighter with AI, health, an enemy controller and front and rear vision.</summary>
        static GameObject Enemy(string name, float x, float z, bool ranged)
        {
            var go = Obj(name, null, x, 0, z, tag: "Enemy");
            // Character runs before the Rigidbody and collider are added, so Sleep and the patrol
            // can rely on its components being present.
            Character(go, EnemyController());
            go.Add<Rigidbody>(r => { r.useGravity = false; r.freezeRotation = true; });
            go.Add<CapsuleCollider>(c => c.center = new Vector3(0, 1, 0));
            if (ranged)
            {
                // The gun is an inactive child at local (0.3, 1.2, 0.3). It fires bursts of 3 at a
                // fireRate of 0.3, with remainingBurst starting full.
                var gun = Obj(name + "Gun", go, 0.3f, 1.2f, 0.3f, active: false);
                gun.Add<AudioSource>();
                var weapon = gun.Add<WeaponScript>(w =>
                {
                    w.damage = 10; w.Weapon_Attack_Range = 12; w.attack_Per_Busts = 3; w.remainingBurst = 3;
                    w.fireRate = 0.3f; w.hasWeapon = true; w.fireSound = Clip("EnemyShot", 0.2f);
                    w.muzzleFlash = Obj(name + "Muzzle", gun, active: false);
                });
                go.Add<RangedWeapons>(r =>
                {
                    r.AvailableRangedWeapons = new List<WeaponScript> { weapon };
                    // The ray origin is a child at height 1.2, 0.6 ahead of the enemy.
                    r.RayCast_Pos = Obj("RayCast_Pos", go, 0, 1.2f, 0.6f);
                    r.enemyTags = new List<string> { "Player" };
                });
            }
            go.Add<OnEnemyDeadAlternate>();
            // The front zone is a size-10 box centred 6 ahead; the rear zone is a size-3 box
            // centred 2 behind.
            Vision(go, "FrontVision", PlayerDetected.VisionType.FrontVision, 6, 10);
            Vision(go, "RearVision", PlayerDetected.VisionType.RearVision, -2, 3);
            return go;
        }

        static void Character(GameObject go, AnimatorController controller)
        {
            // A null controller argument builds a fresh EnemyController, so callers passing null
            // still get the full state set.
            go.Add<Animator>(a => a.runtimeAnimatorController = controller ?? EnemyController());
            go.Add<NavMeshAgent>(n => { n.speed = 1.5f; n.stoppingDistance = 1f; });
            go.Add<ThirdPersonCharacter>();
            go.Add<AICharacterControl>();
            go.Add<HealthManager>(h => h.health = 100);
            go.Add<EnemyAI_Alternate>();
        }

        /// <summary>Out of the player's view an enemy sleeps, as the scene leaves it.</summary>
        static void Sleep(GameObject go)
        {
            // Every component touched here must already exist on the object, as Character and
            // Enemy add them. The object itself stays active.
            go.GetComponent<Animator>().enabled = false;
            go.GetComponent<NavMeshAgent>().enabled = false;
            go.GetComponent<ThirdPersonCharacter>().enabled = false;
            go.GetComponent<AICharacterControl>().enabled = false;
            go.GetComponent<EnemyAI_Alternate>().enabled = false;
            go.GetComponent<Rigidbody>().isKinematic = true;
        }

        static PlayerDetected Vision(GameObject owner, string zone, PlayerDetected.VisionType type, float ahead, float size)
        {
            // Reuses an existing EnemyVision child, so both zones of one enemy share a single
            // holder. The first call creates it on the Ignore Raycast layer.
            var vision = owner.transform.Find("EnemyVision")?.gameObject ?? Obj("EnemyVision", owner, layer: IgnoreRaycast);
            // The zone sits at height 1 and ahead units along local z within the holder.
            var go = Obj(zone, vision, 0, 1, ahead, layer: IgnoreRaycast);
            go.Box(size, true);
            return go.Add<PlayerDetected>(p => { p.visionType = type; p.parentEnemyObject = owner.transform; });
        }

        static AnimatorController EnemyController()
        {
            var c = new AnimatorController();
            c.AddState("Locomotion");
            // Fire has length 0.5, returns to Locomotion and carries a "Fire" event at 0.2. Attack
            // returns to Locomotion with a damage window from 0.4 to 0.6 and allowMovementAt 0.9.
            c.AddState("Fire", 0.5f, false, "Locomotion").events.Add((0.2f, "Fire"));
            c.AddState("Attack", 1f, false, "Locomotion").behaviours.Add(new MeleeAttack_StateScript
            { startDamage = 0.4f, endDamage = 0.6f, allowMovementAt = 0.9f, characterType = MeleeAttack_StateScript.CharacterType.EnemyAlternate_AI });
            foreach (var s in new[] { "Die", "Alert", "GetKnockOutAnim1", "GetCounterKnockOutAnim1", "GetCounterKnockOut2Anim1", "Breathing_idle", "Null" })
                c.AddState(s, 1f, s == "Alert" || s == "Breathing_idle");
            // Both transitions pass a null source and are keyed by a trigger of the same name as
            // their target state.
            When(c, null, "Fire", trigger: "Fire");
            When(c, null, "Attack", trigger: "Attack");
            return c;
        }
    }
}
