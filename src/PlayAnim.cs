/*
 * Plays the animator state named animName at start. Fire and Shoot both show the Muzzle object and
 * play the attached AudioSource when one exists.
 */
using UnityEngine;


public class PlayAnim : MonoBehaviour
{
    public string animName;
    public GameObject Muzzle;

    void Start()
    {
        GetComponent<Animator>().Play(animName);
    }

    public void Fire ()
    {
        Muzzle.SetActive(true);

        // The AudioSource is optional, but Muzzle must be assigned.
        if (GetComponent<AudioSource>())
            GetComponent<AudioSource>().Play();
    }

    public void ChangeAnim()
    {

    }

    public void Shoot()
    {
        Muzzle.SetActive(true);

        if (GetComponent<AudioSource>())
            GetComponent<AudioSource>().Play();
    }

}
