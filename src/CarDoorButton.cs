using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button handler for entering, leaving and unlocking a car or raft whose target is set by EnterCar
/// and EnterRaft triggers.
/// </summary>
public class CarDoorButton : MonoBehaviour {

	public GameObject currentCar;
	private GameManager gm;

	void Start () {
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
	}
	
	public void enterexit(bool val){
		if(val == true) {
			// Entering stores the car in the GameManager so the exit press can find it after the
			// trigger has cleared currentCar.
			gm.currentCar = currentCar;
			currentCar.transform.parent.GetComponent<AudioSource>().Play();
		} else if(val == false) {
			currentCar = gm.currentCar;
		}
		if (currentCar.GetComponent<EnterRaft>())
			currentCar.GetComponent<EnterRaft>().EnterExitRaft(val);
		else
			currentCar.GetComponent<EnterCar>().EnterExitCar(val);
    }
	
	public void PickCarLock() {
		if(gm.lockpickCount > 0) {
			gm.RemoveLockPick(1);
			// One lock pick is spent only when at least one is held; with none the press does
			// nothing.
			currentCar.GetComponent<EnterCar>().isLocked = false;
			currentCar.GetComponent<AudioSource>().Play();
			gm.uicontroller.LockPick_UI.SetActive(false);
			gm.uicontroller.EnterCarDoor_UI.GetComponent<Button>().interactable = true;
		}
	}
}
