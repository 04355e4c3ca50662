/*
 * Runs a timed job while the player stands in this trigger and the static isWorking flag is on.
 * The player turns to face lookPosition and a UI progress image fills. When it is full, the work
 * ends, events fire and the bomb button and bar are hidden. Once itemDone is set, entering again
 * no longer shows the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class Working : MonoBehaviour {
    UIController UC;
    float timeSinceStarted;
    bool duration;
    float percentageCompleted;
	/// <summary>
	/// Static, so one flag gates every Working instance at once.
	/// </summary>
	public static bool isWorking=false;
	public CustomEvents workEndEvent;
	Image progressImage;

	public bool isTriggered;
    public Transform lookPosition;
	public bool itemDone;

	void Start() {
        UC = FindObjectOfType<UIController>();
        progressImage = UC.progressFill;
	}


	void FixedUpdate () {
		if (isWorking && isTriggered) {
            GameManager.GM.player.transform.LookAt(new Vector3(lookPosition.position.x, GameManager.GM.player.transform.position.y, lookPosition.position.z));

			// Lerp(0,1,t) returns t, so each physics step adds 0.2 × deltaTime, and the bar fills
			// after about 5 seconds of active work.
			progressImage.fillAmount += Mathf.Lerp(0, 1, 0.2f * Time.deltaTime);

			if (progressImage.fillAmount >= 1) {
				UC.Btn_Bomb_Up();

				workEnd ();
			}
		}



	}

	void workEnd() {
		workEndEvent.Invoke ();

		if (GetComponent<ItemOnDead> ()) {
			GetComponent<ItemOnDead>().ItemDone();
		}
		itemDone = true;
		UC.progressBar.SetActive (false);
		UC.Btn_Bomb.SetActive (false);
		progressImage.fillAmount = 0;
		isTriggered = false;


	}

	void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag == "Player" && !itemDone) {
			UC.Btn_Bomb.SetActive (true);
			isTriggered = true;
		}
	}

	void OnTriggerExit(Collider col) {
		if (col.gameObject.tag == "Player") {
			UC.Btn_Bomb_Up();
			UC.Btn_Bomb.SetActive (false);
			isTriggered = false;
		}
	}


}
