/*
 * Runs a timed choice in a cut scene. If useCoroutine is set, the player has six seconds to press
 * fire before failEvent is raised. Pressing fire cancels that timer, triggers the Fire animation,
 * hides the button and moves the player to this object's position and rotation. strangle plays a
 * failure sequence in which the enemy keeps turning toward this object and the level fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CutSceneFireController : MonoBehaviour {

    public Animator animator;
    public CustomEvents fireEvent;
    public GameObject FireBtn;
    public CustomEvents failEvent;
    public GameObject _enemy;
    public bool useCoroutine;
    public void WeaponFire()
    {
        

    }


    bool lookPlayer;
    void Start ()
    {
        if(useCoroutine)
        StartCoroutine(failWait());
    }

    public void fireButton()
    {
        StopCoroutine(failWait());
        // Cancels the pending failWait timer and every other coroutine on this component, so
        // failEvent is not raised after a successful press.
        StopAllCoroutines();
        animator.SetTrigger("Fire");
        FireBtn.SetActive(false);
        fireEvent.Invoke();
        GameManager.GM.player.transform.position = transform.position;
        GameManager.GM.player.transform.eulerAngles = transform.eulerAngles;

    }

    IEnumerator failWait()
    {
        yield return new WaitForSeconds(6);
        FireBtn.SetActive(false);
        failEvent.Invoke();
    }

    public void strangle()
    {
        StartCoroutine(strangleAttack());
    }

    IEnumerator strangleAttack()
    {
        failEvent.Invoke();
        
        transform.LookAt(_enemy.transform);
        // Switches on the per-frame turn in Update.
        lookPlayer = true;
        animator.SetTrigger("Being_Strangle");
        yield return new WaitForSeconds(0.2f);
        _enemy.GetComponent<Animator>().SetTrigger("Strangle");
        GameManager.GM.LevelFailed_Direct(5);

    }

    void Update()
    {
        if(lookPlayer)
        {

            Vector3 direction = transform.position - _enemy.transform.position;

            Quaternion rotation = Quaternion.LookRotation(direction);
            // With a factor of 0.1, each frame covers a tenth of the remaining angle, so the turn
            // eases out and its speed depends on frame rate.
            _enemy.transform.rotation = Quaternion.Lerp(_enemy.transform.rotation, rotation, 0.1f);

        }
    }

    void CallGetHitFromAnimator()
    {
    }

}
