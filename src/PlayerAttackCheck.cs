/*
 * Melee hit detector on a player body part or weapon. A hit needs a collider whose tag is in
 * targetTags, this part set to specialMelee, and the player's meleeHitting flag on. ApplyDamage
 * then damages an EnemyAI_Alternate or, if there is none, a PropHealth. The player is looked up
 * from GameManager in Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerAttackCheck : MonoBehaviour
{

    public enum HittingObject
    {
        rightHand,
        leftHand,
        rightFoot,
        leftFoot,
        specialMelee
    }

    public HittingObject hittingObject;

    [HideInInspector]
    public PlayerScript ps;

    public int damage = 50;

    public List<string> targetTags;
    public int MeleeAttack_ID;
    public bool isAvailable;
    public bool showBlood = true;
    public bool activateRagdoll;
    public Sprite weaponSprite;
    public AudioClip[] attackClips;

    void Start()
    {
        ps = GameManager.GM.player.GetComponent<PlayerScript>();
    }

    public void ApplyDamage(Collider col)
    {
        if (col.gameObject.GetComponent<EnemyAI_Alternate>())
        {
            if (col.gameObject.GetComponent<EnemyAI_Alternate>().canBeHit)
            {
                // Runs only while the enemy reports canBeHit, and calls SetCanBeHit before the
                // damage is applied.
                col.gameObject.GetComponent<EnemyAI_Alternate>().SetCanBeHit();
                col.gameObject.GetComponent<EnemyAI_Alternate>().GetHit(damage, showBlood);
            }
        }
        else if (col.gameObject.GetComponent<PropHealth>())
        {
            col.gameObject.GetComponent<PropHealth>().GetDamage();
        }

    }

    public void AttackSound()
    {
        // Does not restart a clip that is still playing when calls come quickly.
        if (!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().Play();
            Debug.Log("Sound");
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // Only the specialMelee part deals damage through this trigger; hand and foot parts have
        // no effect here.
        if (targetTags.Contains(col.gameObject.tag) && hittingObject == HittingObject.specialMelee && ps.meleeHitting)
        {
            ApplyDamage(col);
        }
    }
}
