/*
 * Tracks in a static flag whether the player is inside the drop zone, and lets boxes that arrive
 * while the player is there count as done and settle in place.
 */
using UnityEngine;

public class DropPosition : MonoBehaviour {
	
	/// <summary>
	/// Static, so every DropPosition shares one flag, and leaving any of them clears it.
	/// </summary>
	public static bool isDropPosition = false;

	void OnTriggerEnter(Collider col) {
		if (col.gameObject.tag == "Player") {
			isDropPosition = true;

		} else if (col.gameObject.tag == "Box" && isDropPosition && col.GetComponent<ItemOnDead>()) {
			col.GetComponent<ItemOnDead>().ItemDone();
		}
	}

	void OnTriggerExit(Collider col) {
		if (col.gameObject.tag == "Player") {
			isDropPosition = false;

		}
	}

	/// <summary>
	/// Freezes the box, then retags, renames and reparents it beside this zone; once it is
	/// Untagged, the Box branches here no longer match it.
	/// </summary>
	void OnCollisionEnter(Collision col) {
		if (col.gameObject.tag == "Box") {
			col.gameObject.GetComponent<Rigidbody> ().isKinematic = true;
			col.gameObject.tag = "Untagged";
			col.gameObject.layer = LayerMask.NameToLayer ("Manhoos");
			col.gameObject.name = "1";
			col.gameObject.transform.parent = transform.parent;
			GameManager.GM.player.GetComponentInChildren<SpecialAttackZoneScript> ().RemoveObj ();
		}
	}


}
