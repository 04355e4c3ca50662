/*
 * Runs an enemy's gun. Equipping picks an owned WeaponScript and sets the agent's stopping
 * distance to its range. FireButton sets the animator's Fire trigger, and Fire starts FireWeapon.
 * FireWeapon plays the weapon's effects, sphere-casts forward and damages the player on a hit. It
 * then repeats until the burst is spent and pauses three seconds before refilling.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class RangedWeapons : MonoBehaviour {

	private EnemyAI_Alternate eai;
	public List<WeaponScript> AvailableRangedWeapons;
	public WeaponScript Current_Equipped_Weapon;
	public GameObject RayCast_Pos;
	private LineRenderer weaponAimLineRenderer;

	public List<string> captiveTags;
	public List<string> enemyTags;
	public bool lookingAtCaptive;
	public bool lookingAtEnemy = true;
	public bool isFiring;

	public GameObject lastTarget;

	private RaycastHit hit;

	void Awake () {
		eai = GetComponent<EnemyAI_Alternate> ();
	}

	/// <summary>
	/// If several weapons are owned, the last one in the list ends up equipped, and earlier ones
	/// are put away.
	/// </summary>
	public void EquipRangedWeapon(){
		if (eai.Current_Attack_Type != EnemyAI_Alternate.ATTACK_TYPE.RangedWeapon) {
			eai.Current_Attack_Type = EnemyAI_Alternate.ATTACK_TYPE.RangedWeapon;
		}

		for (int i = 0; i < AvailableRangedWeapons.Count; i++) {
			if (AvailableRangedWeapons [i].hasWeapon) {
				if (Current_Equipped_Weapon) Current_Equipped_Weapon.gameObject.SetActive (false);
				Current_Equipped_Weapon = AvailableRangedWeapons [i];
				Current_Equipped_Weapon.gameObject.SetActive (true);
				// The agent stops at the weapon's range, so the enemy halts once within shooting
				// distance.
				eai.nma.stoppingDistance = Current_Equipped_Weapon.Weapon_Attack_Range;
			}
		}
	}

	public IEnumerator ResetBurstLimit(){
		yield return new WaitForSeconds (3f);
		Current_Equipped_Weapon.attack_Per_Busts = 1;
		if (lookingAtEnemy) lastTarget = null;
		lookingAtEnemy = false;
	}

	IEnumerator StillLookingAtCaptive(RaycastHit hit){
		yield return new WaitForSeconds (2f);
		if (lookingAtCaptive) {
			LookingAtCaptiveAction (hit);
		}
	}

	public void LookingAtCaptiveAction(RaycastHit hit){

	}

	public void FireButton() {
		GetComponent<Animator> ().SetTrigger ("Fire");
	}

	public void Fire() {
		StartCoroutine ("FireWeapon");
	}

	public IEnumerator FireWeapon(){
		
		if(Current_Equipped_Weapon){
			Current_Equipped_Weapon.Fire ();
			// A cast of radius 0.2, up to 100 units, counts only colliders whose tag is in
			// enemyTags; damage applies only when that tag is Player.
			if (Physics.SphereCast(RayCast_Pos.transform.position, 0.2f, RayCast_Pos.transform.forward, out hit, 100f) && enemyTags.Contains(hit.collider.tag)) {
				if (hit.collider.CompareTag ("Player")) {
					hit.transform.GetComponent<PlayerScript> ().vtdc.CustomDamage (Current_Equipped_Weapon.damage);
					// remainingBurst drops only on a player hit. With remainingBurst 3 and every
					// shot hitting, there are three shots fireRate apart, then a 3 s pause.
					Current_Equipped_Weapon.remainingBurst -= 1;
				}
			}
		}
		// With no weapon equipped there is no burst to count.
		if(!Current_Equipped_Weapon) yield break;
		if(Current_Equipped_Weapon.remainingBurst > 0){
			yield return new WaitForSeconds (Current_Equipped_Weapon.fireRate);
			StartCoroutine ("FireWeapon");
		}else{
			yield return new WaitForSeconds (3f);
			isFiring = false;
			// Refills from attack_Per_Busts, which ResetBurstLimit sets to 1 three seconds after
			// it starts.
			Current_Equipped_Weapon.remainingBurst = Current_Equipped_Weapon.attack_Per_Busts;
		}
	}

	public void Instantiate_Projectile(){
		GameObject projectile = Instantiate (Current_Equipped_Weapon.projectile_prefab, RayCast_Pos.transform.position, RayCast_Pos.transform.rotation);
		projectile.GetComponent<Rigidbody> ().velocity = projectile.transform.forward * 20;
	}

	public void SetAnimatorFireBoolFalse(){

	}
}
