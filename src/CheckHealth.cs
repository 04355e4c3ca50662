/*
 * Raises HealthEvent once when the sibling HealthManager's health falls to HealthOffset or below,
 * and restarts the enemy AI's detection reset three times.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;

public class CheckHealth : MonoBehaviour {
	public int HealthOffset;
	public CustomEvents HealthEvent;
	HealthManager hm;
	bool EventCalled;
	void Start () {
		hm = GetComponent <HealthManager>();
	}
	public void checkHealth()
	{
		// EventCalled latches after the first match, so later calls never fire the event again,
		// even if health keeps falling.
		if (!EventCalled && hm.health <= HealthOffset) {
			StartCoroutine (_wait ());
			HealthEvent.Invoke ();
            EventCalled = true;
		}
	}

    IEnumerator _wait()
    {
        // Three passes one second apart, so the reset coroutine starts at 0s, 1s and 2s.
        for(int i=0; i<3; i++)
        {
            GetComponent<EnemyAI_Alternate>().StartCoroutine("CustomResetDetection");
            yield return new WaitForSeconds(1f);
        }
        
    }
}
