/*
 * Holds one weapon's tuning and burst counters. Fire only plays the shot sound and shows the
 * muzzle flash, each when present.
 */
using UnityEngine;

public class WeaponScript : MonoBehaviour {

	public int damage;
	public float Weapon_Attack_Range;
	public int attack_Per_Busts;
	public int remainingBurst;
	public float fireRate;
	public bool hasWeapon;
	public GameObject projectile_prefab;
	public AudioClip fireSound;
	public GameObject muzzleFlash;

	void Start () {
		
	}
		
	public void Fire(){
		if (GetComponent<AudioSource> ())
			GetComponent<AudioSource> ().PlayOneShot (fireSound);
		if (muzzleFlash)
			muzzleFlash.SetActive (true);
	}
}
