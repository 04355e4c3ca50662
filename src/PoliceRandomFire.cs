/*
 * Drives one police officer. The animator speed is re-rolled every 10 to 19 seconds, and after a
 * random 100 to 179 seconds the officer dies. When the static death count reaches TotalPolice, the
 * level fails one second later. AllEnemiesDead sets a living officer to idle and stops both
 * coroutines.
 */
using UnityEngine;
using System.Collections;

public class PoliceRandomFire : MonoBehaviour {
	Animator anim;
	public int dieTime;
	/// <summary>
	/// Static, so it counts deaths across all instances; reset when the officers start.
	/// </summary>
	public static int NoOfPoliceKilled;
	public bool isDead;
	public CustomEvents LevelFailedEvent;
	public GameObject Muzzle;
	public float RandomSpeed;
	public int TotalPolice = 4;
	Coroutine speedRoutine, waitRoutine;
    void Start () 
	{
		NoOfPoliceKilled = 0;
		dieTime = Random.Range (100, 180);
		anim = GetComponent <Animator>();
		speedRoutine = StartCoroutine (_speed());
		waitRoutine = StartCoroutine (_wait ());
	}
	IEnumerator _speed()
	{
		yield return new WaitForSeconds(Random.Range(10,20));
		anim.speed = Random.Range(1.0f,1.5f);
		// Restarts itself and stores the new handle, so StopCoroutine in AllEnemiesDead halts the
		// link of the chain that is currently running.
		speedRoutine = StartCoroutine (_speed());
	}
	IEnumerator _wait()
	{
		yield return new WaitForSeconds (dieTime);
		isDead = true;
		anim.Play ("Die");
		NoOfPoliceKilled++;
		if (NoOfPoliceKilled == TotalPolice) {
			yield return new WaitForSeconds (1.0f);
			LevelFailedEvent.Invoke();
		}
	}
    public void AllEnemiesDead()
    {
        if (!isDead)
        {
            anim.Play("Breathing_idle");
            if (speedRoutine != null)
                StopCoroutine(speedRoutine);
            if (waitRoutine != null)
                StopCoroutine(waitRoutine);
        }
    }

    public void WeaponFire()
	{
		Muzzle.SetActive (true);
	}

}
