/*
 * Animator state behaviour that times a player's throw by the clip's normalized time. On entry it
 * plays the thrown weapon's sound, calls ThrowBladesFire while inside the fire window, and calls
 * ThrowWeaponAttack_End after the window or once movement is allowed. The EnemyAlternate_AI type
 * does nothing in this script.
 */
using UnityEngine;

public class RangeThrowAttack_StateScript : StateMachineBehaviour
{
    public float startFire;
    public float endFire;
    public float allowMovementAt;


    public enum CharacterType { Player, EnemyAlternate_AI }
    public CharacterType characterType;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (characterType == CharacterType.Player)
        {
            // The sound plays only when the current throwable carries an AudioSource.
            if (animator.GetComponent<PlayerScript>().currentThrowWeapon.GetComponent<AudioSource>())
                animator.GetComponent<PlayerScript>().currentThrowWeapon.GetComponent<AudioSource>().Play();
        }
    }
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // normalizedTime is the fraction of the clip played, for example 0.4 at 40 percent.
        // ThrowBladesFire is called on every frame that falls in the inclusive window, not just
        // once.
        if (stateInfo.normalizedTime >= startFire && stateInfo.normalizedTime <= endFire)
        {
            if (characterType == CharacterType.Player)
            {
                animator.GetComponent<PlayerScript>().ThrowBladesFire();
            }
        }
        else if (stateInfo.normalizedTime > endFire)
        {
            if (characterType == CharacterType.Player)
            {
                animator.GetComponent<PlayerScript>().ThrowWeaponAttack_End();
            }
        }

        // This check is separate from the ones above, so ThrowWeaponAttack_End can run twice in
        // one frame and again on every later frame.
        if (stateInfo.normalizedTime > allowMovementAt)
        {
            if (characterType == CharacterType.Player)
            {
                animator.GetComponent<PlayerScript>().ThrowWeaponAttack_End();
            }
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
