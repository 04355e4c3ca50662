/*
 * Handles the first hit on a target. Physics knocks the target over, it may add one to the
 * defeated count, it reports its death if it has OnEnemyDeadAlternate, and it gets a hit camera.
 */
using UnityEngine;

public class TargetPractice : MonoBehaviour {

	public bool isDead;
	public bool increaseScore;
	Transform _transform;

	public void Start() {
			_transform = transform;
	}

	public void TargetHit () {
        if (!isDead)
        {
            // isDead ignores repeat hits, and clearing increaseScore also stops the score from
            // being counted twice.
            isDead = true;
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<Rigidbody>().AddTorque(new Vector3(100, 0, -100), ForceMode.Force);
            GetComponent<Rigidbody>().useGravity = true;
            if (increaseScore)
            {
                GameManager.GM.enemiesDefeated++;
                increaseScore = false;
            }
            if (GetComponent<OnEnemyDeadAlternate>())
            {
                GetComponent<OnEnemyDeadAlternate>().EnemyDead();
            }

            GameManager.GM.CreateHitCam(_transform);
            tag = "Untagged";
        }

    }


}
