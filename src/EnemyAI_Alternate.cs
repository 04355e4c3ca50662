using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using UnityStandardAssets.Characters.ThirdPerson;

/// <summary>
/// Enemy (and pedestrian) brain: takes hits through HealthManager, dies once, and once it has
/// detected the player chases it, firing bursts through RangedWeapons or attacking in melee.
/// </summary>
public class EnemyAI_Alternate : MonoBehaviour
{
    public enum ATTACK_TYPE
    {
        Melee,
        RangedWeapon
    }

    public ATTACK_TYPE Current_Attack_Type;
    public bool isDead;
    public bool playerDetected;
    public bool canBeHit = true;
    public float meleeRange = 1.5f;
    public int meleeDamage = 10;
    public float runSpeed = 4f;
    [HideInInspector]
    public NavMeshAgent nma;

    private HealthManager hm;
    private Animator animator;
    private AICharacterControl aicc;
    private RangedWeapons rangedWeapons;
    private bool meleeHitting;
    private bool attacking;

    void Awake()
    {
        nma = GetComponent<NavMeshAgent>();
        hm = GetComponent<HealthManager>();
        animator = GetComponent<Animator>();
        aicc = GetComponent<AICharacterControl>();
        rangedWeapons = GetComponent<RangedWeapons>();
    }

    void Update()
    {
        if (isDead || !playerDetected)
            return;

        // A takedown (PlayerScript) destroys the AICharacterControl: the enemy acts no more.
        if (!aicc)
        {
            if (rangedWeapons)
                rangedWeapons.StopAllCoroutines();
            enabled = false;
            return;
        }

        GameObject player = GameManager.GM.player;
        if (!player || !player.activeInHierarchy)
            return;

        aicc.target = player.transform;
        float distance = Vector3.Distance(transform.position, player.transform.position);

        if (rangedWeapons)
        {
            if (Current_Attack_Type != ATTACK_TYPE.RangedWeapon)
                rangedWeapons.EquipRangedWeapon();

            if (rangedWeapons.Current_Equipped_Weapon && distance <= rangedWeapons.Current_Equipped_Weapon.Weapon_Attack_Range && !rangedWeapons.isFiring)
            {
                LookAtPlayer(player);
                rangedWeapons.isFiring = true;
                rangedWeapons.FireButton();
            }
        }
        else if (distance <= meleeRange && !attacking)
        {
            LookAtPlayer(player);
            attacking = true;
            animator.SetTrigger("Attack");
            Invoke("AttackDone", 2f);
        }
    }

    void LookAtPlayer(GameObject player)
    {
        transform.LookAt(new Vector3(player.transform.position.x, transform.position.y, player.transform.position.z));
    }

    void AttackDone()
    {
        attacking = false;
    }

    /// <summary>
    /// One swing hits once: canBeHit stays off for a moment after a hit.
    /// </summary>
    public void SetCanBeHit()
    {
        canBeHit = false;
        Invoke("ResetCanBeHit", 0.5f);
    }

    void ResetCanBeHit()
    {
        canBeHit = true;
    }

    public void GetHit(int damage, bool showBlood)
    {
        if (isDead)
            return;

        hm.health -= damage;
        if (GetComponent<CheckHealth>())
            GetComponent<CheckHealth>().checkHealth();

        if (hm.health <= 0)
        {
            Die();
        }
        else
        {
            PlayerDetected();
        }
    }

    void Die()
    {
        hm.health = 0;
        isDead = true;
        playerDetected = false;
        StopAllCoroutines();
        CancelInvoke();
        if (animator)
        {
            animator.enabled = true;
            animator.Play("Die");
        }
        if (aicc)
            aicc.target = null;
        if (nma)
            nma.enabled = false;
        if (rangedWeapons)
            rangedWeapons.StopAllCoroutines();

        if (CompareTag("Enemy"))
            GameManager.GM.EnemyKilled();
        if (GetComponent<OnEnemyDeadAlternate>())
            GetComponent<OnEnemyDeadAlternate>().EnemyDead();
    }

    /// <summary>
    /// Called by the PlayerDetected zones: from now on the enemy chases and attacks the player.
    /// </summary>
    public void PlayerDetected()
    {
        if (isDead)
            return;

        playerDetected = true;
        enabled = true;
        if (animator)
            animator.enabled = true;
        Run();
    }

    public void RunToPoint(Transform point)
    {
        if (isDead)
            return;

        Run();
        aicc.target = point;
    }

    /// <summary>
    /// Leaves any patrol and gets the agent running.
    /// </summary>
    void Run()
    {
        if (GetComponent<RunCirclesNavMesh>())
            GetComponent<RunCirclesNavMesh>().enabled = false;
        nma.enabled = true;
        nma.speed = runSpeed;
        aicc.enabled = true;
    }

    /// <summary>
    /// The melee window of the attack state hurts a player in reach once.
    /// </summary>
    public void SetMeleeHittingTrue()
    {
        if (meleeHitting || isDead || !aicc)
            return;

        meleeHitting = true;
        GameObject player = GameManager.GM.player;
        if (player && player.activeInHierarchy && Vector3.Distance(transform.position, player.transform.position) <= meleeRange)
        {
            player.GetComponent<PlayerScript>().vtdc.CustomDamage(meleeDamage);
        }
    }

    public void SetMeleeHittingFalse()
    {
        meleeHitting = false;
    }

    /// <summary>
    /// Smoke bomb: the enemy loses the player and, a while later, looks out again.
    /// </summary>
    public IEnumerator ResetDetection()
    {
        DropDetection();
        yield return new WaitForSeconds(5f);
        Transform vision = transform.Find("EnemyVision");
        if (vision && !isDead)
            vision.gameObject.SetActive(true);
    }

    public IEnumerator CustomResetDetection()
    {
        DropDetection();
        yield return null;
    }

    void DropDetection()
    {
        playerDetected = false;
        if (aicc)
            aicc.target = null;
        if (nma && nma.enabled)
            nma.ResetPath();
        if (rangedWeapons && rangedWeapons.Current_Equipped_Weapon)
            rangedWeapons.StartCoroutine("ResetBurstLimit");
    }
}
