/*
 * When a collider with one of activatorTags enters or leaves, each listed object is enabled or
 * disabled according to the matching entry in a parallel action array. The trigger can then switch
 * itself off. Enter objects that have an EasyTween are animated instead and pause the player's
 * motor. UpdatePointText steps a text panel through PointText.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TriggerActionScript : MonoBehaviour {

	public GameObject PointUI;
	public string[] PointText;
	private int text_Index;
	public List<string> activatorTags = new List<string>();
	public GameObject[] triggerEnterActionObjects;
	public enum Action {
		Enable,
		Disable
	}
	public Action[] trtriggerEnterActionList;
	public bool disableOnTriggerEnter;

	public GameObject[] triggerExitActionObjects;
	public Action[] trtriggerExitActionList;
	public bool disableOnTriggerExit;

	public GameManager gameManager;



	void Start () {
	}

	public void UpdatePointText()
	{
		gameManager.uicontroller.GetComponent<AudioSource>().PlayOneShot(gameManager.uicontroller.buttonPress);
		// With three texts, presses move the index from 0 to 1 to 2 and hide Next on reaching 2;
		// further presses only play the sound.
		if (text_Index < PointText.Length - 1)
		{
			text_Index++;
			PointUI.transform.FindChild("PointText").GetComponent<Text>().text = PointText[text_Index];
			if (text_Index == PointText.Length - 1)
			{
				PointUI.transform.FindChild("Next").gameObject.SetActive(false);
			}
		}
	}
	
	public void OnTriggerEnter(Collider col)
	{
		if (activatorTags.Contains (col.gameObject.tag)) {

			// Actions are read by index, so trtriggerEnterActionList needs at least as many
			// entries as triggerEnterActionObjects.
			for (int i = 0; i < triggerEnterActionObjects.Length; i++) {
				// An EasyTween takes precedence over the object's Action entry, and the player's
				// motor timeScale is set to 0 before the panel animates.
				if (triggerEnterActionObjects[i].GetComponent<EasyTween>() != null)
				{
					gameManager.player.GetComponent<Invector.vThirdPersonMotor>().timeScale = 0;
					triggerEnterActionObjects[i].GetComponent<EasyTween>().OpenCloseObjectAnimation();
					Debug.Log(col.gameObject.name);
				}
				else if (trtriggerEnterActionList [i] == Action.Enable) {
					triggerEnterActionObjects [i].SetActive (true);
				} 
				else if (trtriggerEnterActionList [i] == Action.Disable) {
					triggerEnterActionObjects [i].SetActive (false);
				}
			}
			if (disableOnTriggerEnter) {
				gameObject.SetActive (false);
			}
		}
	}

	void OnTriggerExit (Collider col) {
		if (activatorTags.Contains (col.gameObject.tag)) {

			// Exit uses its own arrays, which are also paired by index; EasyTween gets no special
			// case here.
			for (int i = 0; i < triggerExitActionObjects.Length; i++) {
				if (trtriggerExitActionList [i] == Action.Enable) {
					triggerExitActionObjects [i].SetActive (true);
				} else if (trtriggerExitActionList [i] == Action.Disable) {
					triggerExitActionObjects [i].SetActive (false);
				}
			}
			if (disableOnTriggerExit) {
				gameObject.SetActive (false);
			}
		}
	}

}
