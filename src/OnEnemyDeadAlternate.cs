/*
 * Waits a given time, then raises kill events for this enemy by comparing the shared defeated
 * count with the level total and with NoOfEnemiesKilled. Finally it removes the enemy from the
 * minimap radar.
 */
using UnityEngine;
using System.Collections;
public class OnEnemyDeadAlternate : MonoBehaviour {

    public enum DisableAfter
    {
        AllEnemiesKilledDisableAfter = -1,
        ThisEnemyKilledDisableAfter = 0,
        NumberOfEnemiesDisableAfter = 1
    }

    public enum EnableAfter
    {
        AllEnemiesKilled = -1,
        ThisEnemyKilled = 0,
        NumberOfEnemies = 1
    }


    [SerializeField]
    public CustomEvents ThisKilled;
    [SerializeField]
    public CustomEvents AllKilled;
    [SerializeField]
    public CustomEvents NoOfKilled;
    public int NoOfEnemiesKilled;
    
	// Enemy Death Interface

	public void EnemyDead(float WaitTime)
	{
		StartCoroutine ("WaitForFunction", WaitTime);
	}

	public void EnemyDead()
	{
		StartCoroutine ("WaitForFunction", 0f);
	}

	/// <summary>
	/// The defeated count is only read here, not changed; TargetPractice increments it before
	/// calling EnemyDead().
	/// </summary>
	IEnumerator WaitForFunction(float WaitTime)
	{
		yield return new WaitForSeconds (WaitTime);
        if (GameManager.GM.enemiesDefeated == GameManager.GM.levelEnemies)
        {
            AllKilled.Invoke();
        }
        if(GameManager.GM.enemiesDefeated == NoOfEnemiesKilled)
        {
            NoOfKilled.Invoke();
        }
		ThisKilled.Invoke();
        // Runs after the events, so the minimap camera must still carry a Radar when the wait
        // ends.
        GameManager.GM.minimapCam.GetComponent<Radar>().RemoveRadarObject(gameObject);
    }
}
