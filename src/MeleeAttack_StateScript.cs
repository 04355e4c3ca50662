/*
 * Animator state behaviour that opens a damage window during a melee animation. Progress comes
 * from normalizedTime. Between startDamage and endDamage the owner's melee hitting flag is set;
 * after endDamage it is cleared. After allowMovementAt, the player's attack is ended or the
 * enemy's flag is cleared again. characterType decides whether the owner is looked up as a
 * PlayerScript or an EnemyAI_Alternate.
 */
using UnityEngine;


public class MeleeAttack_StateScript : StateMachineBehaviour {

    public enum CharacterType
    {
        Player,
        EnemyAlternate_AI
    }

    

    /// <summary>
    /// Measured as a fraction of the state's length. With startDamage 0.3 and endDamage 0.6 on a
    /// one-second clip, hits count from 0.3 s to 0.6 s.
    /// </summary>
    public float startDamage;
    public float endDamage;
    public float allowMovementAt;
    public CharacterType characterType;
    public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if(characterType == CharacterType.Player)
        {
            animator.SetInteger("MeleeAttackID", 0);
            animator.GetComponent<PlayerScript>().currentMeleeWeapon.GetComponent<AudioSource>().Play();

        }
    }
    override public void OnStateUpdate (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Runs every frame in the state, so the flag is set again on each frame inside the window.
        if (stateInfo.normalizedTime >= startDamage && stateInfo.normalizedTime <= endDamage)
        {

            if (characterType == CharacterType.Player)
            {
                animator.GetComponent<PlayerScript>().SetMeleeHittingTrue();
            }
            if(characterType == CharacterType.EnemyAlternate_AI)
            {
                animator.GetComponent<EnemyAI_Alternate>().SetMeleeHittingTrue();
            }
        }
        else if (stateInfo.normalizedTime > endDamage)
        {
            if(characterType == CharacterType.Player)
            {

                animator.GetComponent<PlayerScript>().SetMeleeHittingFalse();
            }
            if (characterType == CharacterType.EnemyAlternate_AI)
            {
                animator.GetComponent<EnemyAI_Alternate>().SetMeleeHittingFalse();
            }

        }

        // This is checked separately from the window above. If allowMovementAt is below endDamage,
        // MeleeAttack_End runs while hits can still land.
        if (stateInfo.normalizedTime > allowMovementAt)
        {
            if(characterType == CharacterType.Player)
            {
                animator.GetComponent<PlayerScript>().MeleeAttack_End();

            }
            
            if(characterType == CharacterType.EnemyAlternate_AI)
            {
                animator.GetComponent<EnemyAI_Alternate>().SetMeleeHittingFalse();
            }

        }
    }
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
            
    }
}
