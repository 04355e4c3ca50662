/*
 * Turns this trigger zone into a car door. When the player or player car enters, the shared enter
 * and lock-pick buttons are shown and pointed at this object, and the lock state decides which one
 * can be clicked. The enter button then calls EnterExitCar, whose coroutine fades the screen,
 * swaps the configured objects and UI, parents the player to this trigger and calls DriveMode.
 * DriveMode switches cameras, minimap, controllers, physics and scripts between the player and the
 * car, which is this object's parent. GameManager.GM and UIController.UC are read in Start, so
 * both must exist by then.
 */
using UnityEngine;
using System.Collections;

public class EnterCar : MonoBehaviour {

	public UIController uicontroller;
	public GameManager gm;
	/// <summary>
	/// CarDoorButton.PickCarLock clears this. While it is true, the enter button is shown but
	/// cannot be clicked, and only the lock-pick button works.
	/// </summary>
	public bool isLocked;

	/// <summary>
	/// These objects are switched on while driving and off on exit; null slots are skipped.
	/// </summary>
	public GameObject[] carControllers;

	/// <summary>
	/// Entries that have an EasyTween get its open/close animation instead of SetActive, so their
	/// result depends on the tween's current state rather than on the list name.
	/// </summary>
	public GameObject[] enabledObjects_Enter;
	public GameObject[] disabledObjects_Enter;
	public GameObject[] enabledObjects_Exit;
	public GameObject[] disabledObjects_Exit;

	public CustomEvents PlayerEnter;
	public CustomEvents PlayerExit;

	/// <summary>
	/// UIController sets UC in its own Awake, which runs before this Start, so the singleton is
	/// already available here.
	/// </summary>
	void Start () {
		gm = GameManager.GM;
		uicontroller = UIController.UC;
	}

	public void OnTriggerEnter(Collider col){
		if(col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("PlayerCar")){
            if (isLocked)
            {
                uicontroller.LockPick_UI.SetActive(true);
                uicontroller.EnterCarDoor_UI.SetActive(true);
                uicontroller.LockPick_UI.GetComponent<CarDoorButton>().currentCar = gameObject;
                uicontroller.EnterCarDoor_UI.GetComponent<CarDoorButton>().currentCar = gameObject;
                uicontroller.EnterCarDoor_UI.GetComponent<UnityEngine.UI.Button>().interactable = false;
                uicontroller.LockPick_UI.GetComponent<UnityEngine.UI.Button>().interactable = true;

                // The prompt opens only when the player has no lock picks and it is not already
                // showing, so re-entering the trigger does not reset its text.
                if (gm.lockpickCount == 0 && !uicontroller.promptPanel.activeInHierarchy)
                {
                    uicontroller.promptPanel.SetActive(true);
                    uicontroller.promptText.text = "You need a lock pick.";
                }

			} else {
                // When the car is unlocked, both buttons stay visible but only the enter button
                // can be clicked.
                uicontroller.EnterCarDoor_UI.GetComponent<UnityEngine.UI.Button>().interactable = true;
                uicontroller.LockPick_UI.GetComponent<UnityEngine.UI.Button>().interactable = false;

                uicontroller.EnterCarDoor_UI.SetActive (true);
				uicontroller.LockPick_UI.SetActive(true);
                uicontroller.EnterCarDoor_UI.GetComponent<CarDoorButton>().currentCar = gameObject;
                uicontroller.LockPick_UI.GetComponent<CarDoorButton>().currentCar = gameObject;
			}

		}
	}

	/// <summary>
	/// Clears the buttons' target. Leaving the car later does not need it, because
	/// CarDoorButton.enterexit(false) reads gm.currentCar instead.
	/// </summary>
	public void OnTriggerExit(Collider col){
		if(col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("PlayerCar")){
			uicontroller.EnterCarDoor_UI.SetActive(false);
			uicontroller.EnterCarDoor_UI.GetComponent<CarDoorButton>().currentCar = null;
            uicontroller.LockPick_UI.SetActive(false);
            uicontroller.LockPick_UI.GetComponent<CarDoorButton>().currentCar = null;
        }
	}

	public void EnterExitCar(bool enter){
		StartCoroutine("EnterExit_Car_Transition", enter);
	}

	/// <summary>
	/// car is the vehicle root that the transition passes in, which is this object's parent. The
	/// vehicle camera target is also taken from this object's parent.
	/// </summary>
	public void DriveMode(GameObject car, bool enter){

		if(enter){
			gm.player.SetActive(false);
			gm.player_Cam.GetComponent<Camera>().enabled = false;
            // Only one AudioListener should be active, so the player camera's listener is off
            // while the car camera is in use.
            gm.player_Cam.GetComponent<AudioListener>().enabled = false;
            gm.car_Cam.GetComponent<EVP.VehicleCameraController>().target = gameObject.transform.parent;
            gm.minimapCam.GetComponent<miniCameraScript>().MiniMapTarget = car.transform;
			gm.minimapCam.transform.parent = null;
			gm.minimapCam.transform.parent = car.transform;
			gm.minimapCam.transform.localPosition = Vector3.zero;
			gm.minimapCam.transform.localEulerAngles = new Vector3(90, 0,0);
			for(int i = 0; i < carControllers.Length; i++) {
				if(carControllers[i] != null) {
					carControllers[i].SetActive(true);
				}
			}
            GameManager.GM.car_Cam.SetActive(true);
            // Clearing kinematic lets physics move the car; exit sets it again so the parked car
            // stays put.
            car.GetComponent<Rigidbody>().isKinematic = false;
            // Every MonoBehaviour on the car root is switched, with no exceptions, so a script
            // that must keep running while the car is parked cannot live on that object.
            var scripts = car.GetComponents<MonoBehaviour>();
            foreach(var script in scripts)
            {
                script.enabled = true;
            }
		}

		else{
			gm.player.SetActive(true);
			gm.minimapCam.transform.parent = null;
			gm.minimapCam.transform.parent = gm.player_Cam.transform;
			gm.minimapCam.transform.localPosition = new Vector3(0, 0, 15);
			gm.minimapCam.transform.localEulerAngles = new Vector3(34, 0,0);
			gm.minimapCam.GetComponent<miniCameraScript>().MiniMapTarget = gm.player.transform;
			for(int i = 0; i < carControllers.Length; i++) {
				if(carControllers[i] != null) {
					carControllers[i].SetActive(false);
				}
			}
            GameManager.GM.car_Cam.SetActive(false);
            car.GetComponent<Rigidbody>().isKinematic = true;
            var scripts = car.GetComponents<MonoBehaviour>();
            foreach (var script in scripts)
            {
                script.enabled = false;
            }
            gm.player_Cam.GetComponent<Camera> ().enabled = true;
            gm.player_Cam.GetComponent<AudioListener>().enabled = true;
        }
    }

	/// <summary>
	/// Enter and exit share one timeline. Set the fade to 0.7 s and start it, wait 0.7 s, apply the
	/// lists, fade back, switch drive mode, wait another 0.7 s, restore the 3 s duration, then fire
	/// the event.
	/// </summary>
	System.Collections.IEnumerator EnterExit_Car_Transition(bool enter){
		if(enter){
				gm.minimapCam.SetActive(false);
				uicontroller.FadePanel.GetComponent<EasyTween>().SetAnimatioDuration(0.7f);
				uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
				yield return new WaitForSeconds(0.7f);
				gm.minimapCam.SetActive(true);
			foreach(var child in enabledObjects_Enter){
				if(child != null) {
					if (child.GetComponent<EasyTween> () != null) {
						child.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
					} else {
						child.SetActive (true);
					}
				}
			}
            uicontroller.vehicleControls.SetActive(true);
            foreach (var child in disabledObjects_Enter){
				if(child != null) {
					if (child.GetComponent<EasyTween> () != null) {
						child.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
					} else {
						child.SetActive (false);
					}
				}
			}
            uicontroller.InGameUI.SetActive(false);
            uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
			// Parenting the hidden player to this trigger carries it with the car, so on exit it
			// reappears where the car stopped.
			gm.player.transform.parent = transform;
			DriveMode(transform.parent.gameObject, true);
			yield return new WaitForSeconds(0.7f);
			uicontroller.FadePanel.GetComponent<EasyTween>().SetAnimatioDuration(3f);
			PlayerEnter.Invoke ();
			}
		else{
			gm.minimapCam.SetActive(false);
			uicontroller.FadePanel.GetComponent<EasyTween>().SetAnimatioDuration(0.7f);
			uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
			yield return new WaitForSeconds(0.7f);
			gm.minimapCam.SetActive(true);
			foreach(var child in enabledObjects_Exit){
				if(child != null) {
					if (child.GetComponent<EasyTween> () != null) {
						child.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
					} else {
						child.SetActive (true);
					}
				}
			}
            uicontroller.InGameUI.SetActive(true);
            foreach (var child in disabledObjects_Exit){
				if(child != null) {
					if (child.GetComponent<EasyTween> () != null) {
						child.GetComponent<EasyTween> ().OpenCloseObjectAnimation ();
					} else {
						child.SetActive (false);
					}
				}
			}
            uicontroller.vehicleControls.SetActive(false);
            uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
			// The player is unparented before DriveMode reactivates it, so it stays at the
			// position it was carried to.
			gm.player.transform.parent = null;
			DriveMode(transform.parent.gameObject, false);
			yield return new WaitForSeconds(0.7f);
			uicontroller.FadePanel.GetComponent<EasyTween>().SetAnimatioDuration(3f);
			PlayerExit.Invoke ();
		}
	}
}
