/*
 * On enable, starts one chosen state on each Animator layer and applies animatorSpeed. It can also
 * keep the object turned toward the player on the horizontal plane.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationPlay : MonoBehaviour {

	public string baseLayer;
	public string underBody;
	public string rightArm;
	public string leftArm;
	public string upperBody;
	public string fullBody;

	private Animator animator;
	public bool useLookAt;
	/// <summary>
	/// The list index is the Animator layer index, from baseLayer at 0 to fullBody at 5.
	/// </summary>
	private List<string> selectedAnims = new List<string> ();
	public float animatorSpeed = 1f;

	// Use this for initialization
	void OnEnable () {
		selectedAnims.Clear ();
		selectedAnims.Add (baseLayer);
		selectedAnims.Add (underBody);
		selectedAnims.Add (rightArm);
		selectedAnims.Add (leftArm);
		selectedAnims.Add (upperBody);
		selectedAnims.Add (fullBody);

		if (GetComponent<Animator> ()) {
			animator = GetComponent<Animator> ();
		}

		if (animator) {
			PlayAnims ();
		}
	}

	public void PlayAnims(){
		for(int i=0;i<selectedAnims.Count;i++){
			// An empty name plays the state "Null" on that layer, so the layer still gets an
			// explicit state.
			if (selectedAnims [i] == string.Empty) {
				animator.Play ("Null", i);
			} else {
				animator.Play (selectedAnims [i], i);
			}
		}
		animator.speed = animatorSpeed;
	}

	void Update(){
		if (useLookAt) {
			// Uses this object's own height for the look point, so only yaw changes and the
			// player's y is ignored.
			transform.LookAt (new Vector3(GameManager.GM.player.transform.position.x, transform.position.y, GameManager.GM.player.transform.position.z));
		}
	}

	void CounterKnockOutAttack1End(){
	}
}
