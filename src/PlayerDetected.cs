/*
 * Turns a trigger volume into an enemy sense. Front, camera and run-on-sight volumes only arm
 * castLine while the player is inside. FixedUpdate then calls AlertEnemy if the player is the
 * first thing the line hits. Rear volumes skip the line and detect a standing player on contact.
 * Each handled detection disables this volume's parent, so it fires once.
 */
using UnityEngine;

public class PlayerDetected : MonoBehaviour {

	public Transform parentEnemyObject;
	public VisionType visionType;
	public GameObject caughtText;
	public Transform runOnSightTarget;

	private PlayerScript playerScript;

	public bool castLine;

	private Transform _transform;

	public RaycastHit hit;

	public enum VisionType{
		FrontVision,
		RearVision,
		Camera,
		RunOnSight
	}

	void Start(){
		playerScript = GameObject.Find ("GameManager").GetComponent<GameManager>().player.GetComponent<PlayerScript> ();
		_transform = transform;
	}
	void FixedUpdate(){
		if (castLine) {
			// The line runs from 1.3 above the enemy's origin to 0.6 above the player's; any
			// collider hit before the player blocks detection.
			if (Physics.Linecast (new Vector3 (parentEnemyObject.position.x, parentEnemyObject.position.y + 1.3f, parentEnemyObject.position.z), new Vector3 (playerScript.transform.position.x, playerScript.transform.position.y + 0.6f, playerScript.transform.position.z), out hit)) {
				if (hit.collider.CompareTag ("Player")) {
					AlertEnemy ();
				}
			}
		}
	}

	public void AlertEnemy(){
		if (visionType == VisionType.FrontVision) {
			parentEnemyObject.GetComponent<EnemyAI_Alternate> ().PlayerDetected ();
			transform.parent.gameObject.SetActive (false);
		} 
		if (visionType == VisionType.Camera) {
			// Camera sight fails the level through GameManager's LevelFailed coroutine with
			// argument 1; run-on-sight uses 2.
			GameObject.Find ("GameManager").GetComponent<GameManager> ().StartCoroutine ("LevelFailed", 1);
			caughtText.SetActive (true);
			if (parentEnemyObject.GetComponent<UnityStandardAssets.Characters.ThirdPerson.AICharacterControl> ()) {
				parentEnemyObject.GetComponent<EnemyAI_Alternate> ().PlayerDetected ();
				transform.parent.gameObject.SetActive (false);
			}else{
				transform.parent.gameObject.SetActive (false);
			}
		}
		if (visionType == VisionType.RunOnSight) {
			GameObject.Find ("GameManager").GetComponent<GameManager> ().StartCoroutine ("LevelFailed", 2);
			if (caughtText) {
				caughtText.SetActive (true);
			}
			parentEnemyObject.GetComponent<EnemyAI_Alternate> ().RunToPoint (runOnSightTarget);
			transform.parent.gameObject.SetActive (false);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		//Check Collision
		if (col.gameObject.CompareTag ("Player") && visionType != VisionType.RearVision) {
			castLine = true;
		}
	}


	void OnTriggerExit(Collider col)
	{
		//Check Collision
		if (col.gameObject.CompareTag ("Player") && visionType != VisionType.RearVision) {
			castLine = false;
		}
	}


	void OnTriggerStay(Collider col)
	{
		//Check Collision
		if (col.gameObject.CompareTag ("Player") && visionType == VisionType.RearVision) {
			// A crouching player is never noticed from behind, and neither is an object named
			// PoliceDisguise.
			if (playerScript.vtdc.crouch) {
				
			} else {
				if (col.gameObject.name != "PoliceDisguise") {
					parentEnemyObject.GetComponent<EnemyAI_Alternate> ().PlayerDetected ();
					transform.parent.gameObject.SetActive (false);
				}
			}
		}
	}
}
