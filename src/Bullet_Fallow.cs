/*
 * Drives a slow-motion bullet shot. StartLerp hides the player camera and UI and slows time. After
 * a brief muzzle wait, the bullet moves from its start to the target over duration seconds. Near
 * an enemy it releases the camera to a free look-at, and on touching one it deals 250 damage and
 * removes itself.
 */
using UnityEngine;
using System.Collections;

public class Bullet_Fallow : MonoBehaviour {

	public float duration = 0.1F;  // Time in second it should take to lerp
	public EnemyAI_Alternate enemyAI;
	private Vector3 initial; // initial position
	private Transform final; // Final transform

	private float startTime;  // Time the lerping started
	private bool isLerping;	// True while lerping
	public GameObject bulletParent;
	public GameObject _Camera;
	public LerpTime lerpTime;

	private RaycastHit hit;
	private bool bulletReached;
	public GameObject Muzzle;

	void OnEnable () {
		lerpTime = GameObject.FindObjectOfType<LerpTime> ();
	}

	public void StartLerp(Transform target, EnemyAI_Alternate eai) {
		enemyAI = eai;
		final = target;
		initial = bulletParent.transform.position;
		GameManager.GM.player_Cam.SetActive (false);
		GameManager.GM.uicontroller.InGameUI.SetActive (false);
		GameManager.GM.uicontroller.PointOfObjective_UI.SetActive (false);
		if (GameManager.GM.player) {
			// When a player exists, the slowdown goes through the motor's own timeScale; otherwise
			// the global Time.timeScale is cut.
			GameManager.GM.player.GetComponent <Invector.vThirdPersonMotor>().timeScale = 0.001f;
		} else {
			Time.timeScale = 0.001f;
		}
		StartCoroutine (waitFallow ());
	}

	IEnumerator waitFallow(){
		Muzzle.SetActive (true);
		yield return new WaitForSeconds (0.0001f);
		startTime = Time.time;
		isLerping = true;
	}
	void Update () {
		transform.Rotate (0, 0, 50);
		bulletParent.transform.LookAt (final);
		if(isLerping) {
			float timeSinceStarted = Time.time - startTime;
			// With duration 0.1 and 0.05 s elapsed, the value is 0.5, halfway to the target; Lerp
			// clamps anything above 1.
			float percentageComplete = timeSinceStarted / duration;
			bulletParent.transform.position = Vector3.Lerp (initial, final.position, percentageComplete);
			if (percentageComplete >= 1.0f)
			{
				isLerping = false;
				Debug.Log ("LerpComplete");
			}
		}
		// Runs once, when the line to the target first hits an Enemy-tagged collider within 4.5
		// units. The camera is unparented so it no longer moves with the bullet.
		if (!bulletReached && Physics.Linecast (transform.position, final.position, out hit) && hit.collider.tag == "Enemy" && Vector3.Distance (transform.position, final.position) < 4.5f) {
			lerpTime.StartLerp (0.001f, 1f, 0.05f);
			_Camera.transform.parent = null;
			_Camera.GetComponent<CameraLookAt> ().enabled = true;
			bulletReached = true;
		}
	}

	void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag == "Enemy") {
			_Camera.GetComponent<AutoDestroy> ().enabled = true;
			enemyAI.GetHit(250, true);
			Destroy (gameObject);
		}
	}
}
