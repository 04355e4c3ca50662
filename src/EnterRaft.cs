/*
 * Raft version of the car door, with no lock. Entering the trigger shows only the enter button and
 * points both the enter and exit buttons at this object. The transition coroutine uses the same
 * 0.7 s fade timing as EnterCar but fires no events and leaves the control UI alone. DriveMode
 * switches from the player's third-person camera to a SmoothFollow car camera aimed at the raft's
 * CameraFollowTransform child, and moves the minimap onto the raft, which here is this object's
 * root.
 */
using UnityEngine;
using System.Collections;

public class EnterRaft : MonoBehaviour {

	/// <summary>
	/// Start assigns neither field, so both must be set in the Inspector.
	/// </summary>
	public UIController uicontroller;
	public GameManager gm;

	/// <summary>
	/// Entries here and in the four lists below are not null-checked, so every slot must be filled.
	/// </summary>
	public GameObject[] raftControllers;

	public GameObject[] enabledObjects_Enter;
	public GameObject[] disabledObjects_Enter;
	public GameObject[] enabledObjects_Exit;
	public GameObject[] disabledObjects_Exit;

	void Start () {

	}

	public void OnTriggerEnter(Collider col){
		if(col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("PlayerCar")){
			uicontroller.EnterCarDoor_UI.SetActive (true);
			uicontroller.EnterCarDoor_UI.GetComponent<CarDoorButton>().currentCar = gameObject;
			uicontroller.ExitCarDoor_UI.GetComponent<CarDoorButton>().currentCar = gameObject;
		}
	}

	public void OnTriggerExit(Collider col){
		if(col.gameObject.CompareTag("Player") || col.gameObject.CompareTag("PlayerCar")){
			uicontroller.EnterCarDoor_UI.SetActive(false);
			uicontroller.EnterCarDoor_UI.GetComponent<CarDoorButton>().currentCar = null;

		}
	}

	public void EnterExitRaft(bool enter){
		StartCoroutine("EnterExit_Car_Transition", enter);
	}

	public void DriveMode(GameObject car, bool enter){
		
		if(enter){
		gm.player.SetActive(false);
		gm.player_Cam.GetComponent<v3rdPersonCamera>().enabled = false;
		// FindChild looks up a child named CameraFollowTransform, and the raft root must have one
		// because both the camera and the minimap target use it.
		gm.car_Cam.GetComponent<UnityStandardAssets.Utility.SmoothFollow>().target = car.transform.FindChild("CameraFollowTransform");
		gm.car_Cam.GetComponent<UnityStandardAssets.Utility.SmoothFollow>().enabled = true;
		gm.minimapCam.GetComponent<miniCameraScript>().MiniMapTarget = car.transform.FindChild("CameraFollowTransform");
		gm.minimapCam.transform.parent = null;
		gm.minimapCam.transform.parent = car.transform;
		gm.minimapCam.transform.localPosition = Vector3.zero;
		gm.minimapCam.transform.localEulerAngles = new Vector3(90, 0,0);
		for(int i = 0; i < raftControllers.Length; i++) {
			raftControllers[i].SetActive(true);
		}
		
		}else{
			
			gm.player.SetActive(true);
			gm.minimapCam.transform.parent = null;
			gm.minimapCam.transform.parent = gm.player_Cam.transform;
			gm.minimapCam.transform.localPosition = new Vector3(0, 0, 15);
			gm.minimapCam.transform.localEulerAngles = new Vector3(34, 0,0);
			gm.minimapCam.GetComponent<miniCameraScript>().MiniMapTarget = gm.player.transform;
			for(int i = 0; i < raftControllers.Length; i++) {
				raftControllers[i].SetActive(false);
			}
			// On exit, the car camera's SmoothFollow is disabled and the third-person camera is
			// enabled again; the car camera object itself stays active.
			gm.car_Cam.GetComponent<UnityStandardAssets.Utility.SmoothFollow>().enabled = false;
			gm.player_Cam.GetComponent<v3rdPersonCamera> ().enabled = true;
		}
    }

	System.Collections.IEnumerator EnterExit_Car_Transition(bool enter){
		if(enter){
			gm.minimapCam.SetActive(false);
			uicontroller.FadePanel.GetComponent<EasyTween>().SetAnimatioDuration(0.7f);
			uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
			yield return new WaitForSeconds(0.7f);
			gm.minimapCam.SetActive(true);
			foreach(var child in enabledObjects_Enter){
				
				if(child.GetComponent<EasyTween>()!= null){
					child.GetComponent<EasyTween>().OpenCloseObjectAnimation();
				}
				else{
					child.SetActive(true);
				}
			}
			foreach(var child in disabledObjects_Enter){
				
				if(child.GetComponent<EasyTween>()!= null){
					child.GetComponent<EasyTween>().OpenCloseObjectAnimation();
				}
				else{
					child.SetActive(false);
				}
			}
			uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
			// While hidden, the player is parented to this trigger so it moves with the raft.
			gm.player.transform.parent = transform;
			// transform.root is used here, so the raft must be the top of this hierarchy.
			DriveMode(transform.root.gameObject, true);
			yield return new WaitForSeconds(0.7f);
			uicontroller.FadePanel.GetComponent<EasyTween>().SetAnimatioDuration(3f);


		}
		else{
			gm.minimapCam.SetActive(false);
			uicontroller.FadePanel.GetComponent<EasyTween>().SetAnimatioDuration(0.7f);
			uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
			yield return new WaitForSeconds(0.7f);
			gm.minimapCam.SetActive(true);
			foreach(var child in enabledObjects_Exit){

				if(child.GetComponent<EasyTween>()!= null){
					child.GetComponent<EasyTween>().OpenCloseObjectAnimation();
				}
				else{
					child.SetActive(true);
				}
			}
			foreach(var child in disabledObjects_Exit){

				if(child.GetComponent<EasyTween>()!= null){
					child.GetComponent<EasyTween>().OpenCloseObjectAnimation();
				}
				else{
					child.SetActive(false);
				}
			}
			uicontroller.FadePanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
			gm.player.transform.parent = null;
			DriveMode(transform.root.gameObject, false);
			yield return new WaitForSeconds(0.7f);
			uicontroller.FadePanel.GetComponent<EasyTween>().SetAnimatioDuration(3f);

		}

	}


}
