/*
 * Drives the player character's combat and interaction: cycling melee, ranged and throw weapons,
 * aiming at the nearest live enemy while firing, close-range knockout takedowns, swimming blends
 * and carrying crates. Start caches components and UI buttons from the UIController object and
 * unlocks weapons whose PlayerPrefs entry is 1. Attacks are split into a start method, which locks
 * left-stick input on vTopDownController and starts its animation, and an end method, which
 * restores input and is scheduled with Invoke. The cycling methods keep the current-weapon fields,
 * index counters and buttons in step, so equipping melee drops the ranged weapon and the other way
 * round. Shared flags such as isAttacking, inDynamicAction and the swim blend value decide which
 * actions may start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Invector.CharacterController;
using UnityEngine.AI;
using UnityEngine.Purchasing;

public class PlayerScript : MonoBehaviour {

	/// <summary>
	/// Controller that the actions here drive: they read its health and crouch, switch its
	/// receiveLeftStickInput and isWalkOnly, and call its animation start and end methods.
	/// </summary>
	[HideInInspector]
	public vTopDownController vtdc;

	public enum WeaponState
	{
		None,
		Melee,
	}

	public WeaponState weaponState = WeaponState.None;

	/// <summary>
	/// Equipped weapons, null when none. Equipping melee through NextMeleeWeapon clears the ranged
	/// weapon, and NextRangedWeapon clears the melee one.
	/// </summary>
	public PlayerAttackCheck currentMeleeWeapon;
	public PlayerWeaponScript currentRangedWeapon;
	public PlayerWeaponScript currentThrowWeapon;

	/// <summary>
	/// Child zone component that supplies the takedown target (currentTarget), the carry target
	/// (currentTarget_Dynamic) and the interaction type.
	/// </summary>
	[HideInInspector]
	public SpecialAttackZoneScript saz;

	public bool isGunEquipped;
	/// <summary>
	/// Set by Firing and cleared by StopFiring; while true, FixedUpdate re-aims on every physics
	/// step.
	/// </summary>
	public bool isFiring = false;
	public bool meleeHitting = false;
	/// <summary>
	/// Set only by ThrowBladesFire and cleared by ThrowWeaponAttack_End; it blocks new throws and
	/// SpecialMeleeAttack.
	/// </summary>
	public bool isAttacking = false;

	private AudioSource audioSource;
	private Animator animator;

	/// <summary>
	/// Button objects copied from UIController in Start; the weapon methods show, hide and enable
	/// them to match the equipped weapons.
	/// </summary>
	private GameObject Attack_Button;
	private GameObject SpecialAttack_Button;
	private GameObject CrouchButton;
	private GameObject switchMelee;
	private GameObject FireGun_Butt;
	private GameObject MeleeAttack_Butt;
	private GameObject ThrowAttack_Butt;


	/// <summary>
	/// Weapon sets cycled in array order; a weapon can be equipped only when its isAvailable is
	/// true.
	/// </summary>
	public PlayerAttackCheck[] MeleeWeaponMeshes;
	public PlayerWeaponScript[] RangedWeaponMeshes;
	public PlayerWeaponScript[] ThrowWeaponPrefabs;


	/// <summary>
	/// Each index is one past the equipped slot, and 0 means nothing is equipped: index 2 means
	/// slot 1 is in hand.
	/// </summary>
	public int currentMeleeIndex = 0;
	public int currentRangedWeaponsIndex = 0;
	public int currentThrowWeaponIndex = 0;

	/// <summary>
	/// Candidate targets read by CheckDistance, which also removes dead entries.
	/// </summary>
	public List<GameObject> enemiesInSight;
	public GameObject currentFireTarget;


	/// <summary>
	/// True while a crate is carried; it blocks firing and melee and makes the action button drop
	/// instead of pick.
	/// </summary>
	public bool inDynamicAction = false;

	public GameObject swim_lineRenderer;
	private UIController uicontroller;
	private GameManager gm;
	private Transform _transform;

	/// <summary>
	/// Both GameObject.Find calls need objects named exactly "UIController" and "GameManager" in
	/// the scene, or the following GetComponent calls fail.
	/// </summary>
	void Start()
	{
		vtdc = GetComponent<vTopDownController>();

		audioSource = GetComponent<AudioSource>();
		animator = GetComponent<Animator>();
		saz = GetComponentInChildren<SpecialAttackZoneScript>();
		uicontroller = GameObject.Find("UIController").GetComponent<UIController>();
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		_transform = transform;

		Cursor.visible = true;

		Attack_Button = uicontroller.Attack_Button;
		SpecialAttack_Button = uicontroller.SpecialAttack_Button;
		CrouchButton = uicontroller.CrouchButton;
		switchMelee = uicontroller.switchMelee;
		FireGun_Butt = uicontroller.FireGun_Butt;
		MeleeAttack_Butt = uicontroller.MeleeAttack_Butt;
		ThrowAttack_Butt = uicontroller.ThrowAttack_Butt;

		// PlayerPrefs.GetInt returns 0 for a missing key, so a weapon stays locked unless a key
		// equal to its object name holds 1.
		for(int i=0; i<MeleeWeaponMeshes.Length; i++)
		{
			if(PlayerPrefs.GetInt(MeleeWeaponMeshes[i].name) == 1)
			{
				MeleeWeaponMeshes[i].isAvailable = true;
			}
		}


		for(int i=0; i<RangedWeaponMeshes.Length; i++)
		{
			if(PlayerPrefs.GetInt(RangedWeaponMeshes[i].name) == 1)
			{
				RangedWeaponMeshes[i].isAvailable = true;

				// Ammo is restored from a second key, the weapon name followed by " roundLeft",
				// only for unlocked ranged weapons.
				RangedWeaponMeshes[i].roundLeft = PlayerPrefs.GetInt (RangedWeaponMeshes[i].name + " roundLeft");
			}
		}
	}

	void FixedUpdate()
	{
		// While the player is dead and the takedown target is still alive, the target is pushed
		// into its "Alert" state on every physics step.
		if(saz.currentTarget != null && vtdc.currentHealth <= 0 && saz.currentTarget.GetComponent<HealthManager>().health > 0)
		{
			saz.currentTarget.GetComponent<Animator>().CrossFade("Alert", 0.07f);
		}
		
		if(isFiring)
		{
			CheckDistance();
		}
	}

	/// <summary>
	/// Advances to the next available ranged weapon, with one empty step after the last. Example
	/// with three weapons where only slot 1 is unlocked and index 0: index 1 finds slot 0 locked
	/// and recurses, index 2 equips slot 1. The next call reaches index 3, slot 2 is locked, and
	/// the recursion hits index 3 == Length, which unequips and resets to 0.
	/// </summary>
	public void NextRangedWeapon()
	{
		if(currentRangedWeaponsIndex < RangedWeaponMeshes.Length)
		{
			currentRangedWeaponsIndex++;

			// Locked slots are skipped by recursion; each call moves one step, so the depth is at
			// most the array length.
			if(RangedWeaponMeshes[currentRangedWeaponsIndex-1].isAvailable)
			{
				// If the slot reached is already the current weapon, nothing changes.
				if(currentRangedWeapon != RangedWeaponMeshes[currentRangedWeaponsIndex-1] || 
					currentRangedWeapon == null)
				{
					foreach(PlayerWeaponScript p in RangedWeaponMeshes)
					{
						p.gameObject.SetActive(false);
					}

					// Equipping a gun puts the melee weapon away and brings the plain attack
					// button back.
					if(currentMeleeWeapon)
					{
						currentMeleeWeapon.gameObject.SetActive(false);
						MeleeAttack_Butt.SetActive(false);
						Attack_Button.SetActive(true);
						currentMeleeIndex = 0;
						currentMeleeWeapon = null;
						uicontroller.Detail_Section[0].sprite = uicontroller.noWeaponImage;
					}

					RangedWeaponMeshes[currentRangedWeaponsIndex-1].gameObject.SetActive(true);
					currentRangedWeapon = RangedWeaponMeshes[currentRangedWeaponsIndex-1];
					
					// With a gun in hand the fire button is live and the plain attack button stops
					// taking clicks, raycasts included.
					FireGun_Butt.GetComponent<Button>().interactable = true;
					Attack_Button.GetComponent<Button>().interactable = false;
					Attack_Button.GetComponent<Image>().raycastTarget = false;
					uicontroller.gunAmmo_Count_UI.gameObject.SetActive(true);
					uicontroller.gunAmmo_Count_UI.text = RangedWeaponMeshes[currentRangedWeaponsIndex-1].roundLeft.ToString();
					uicontroller.Detail_Section[1].sprite = currentRangedWeapon.weaponSprite;
				}
			}
			else
			{
				NextRangedWeapon();
			}
		}
		else
		{
			// Past the last slot: hide every gun, restore the attack button, and reset ammo text,
			// icon and index to the empty state.
			foreach(PlayerWeaponScript p in RangedWeaponMeshes)
			{
				p.gameObject.SetActive(false);
			}

			if(currentMeleeWeapon == null)
			{
				Attack_Button.SetActive(true);
			}

			Attack_Button.GetComponent<Button>().interactable = true;
			Attack_Button.GetComponent<Image>().raycastTarget = true;

			FireGun_Butt.GetComponent<Button>().interactable = false;
			uicontroller.gunAmmo_Count_UI.gameObject.SetActive(false);
			currentRangedWeapon = null;
			currentRangedWeaponsIndex = 0;
			uicontroller.gunAmmo_Count_UI.text = "0";
			uicontroller.Detail_Section[1].sprite = uicontroller.noWeaponImage;
		}
	}

	/// <summary>
	/// Same cycling as NextRangedWeapon over MeleeWeaponMeshes: locked slots are skipped by
	/// recursion, and stepping past the last slot unequips and resets the index to 0.
	/// </summary>
	public void NextMeleeWeapon()
	{
		if(currentMeleeIndex < MeleeWeaponMeshes.Length)
		{
			currentMeleeIndex++;

			if(MeleeWeaponMeshes[currentMeleeIndex-1].isAvailable)
			{
				if(currentMeleeWeapon != MeleeWeaponMeshes[currentMeleeIndex-1] || 
				   currentMeleeWeapon == null)
				{
					foreach(PlayerAttackCheck p in MeleeWeaponMeshes)
					{
						p.gameObject.SetActive(false);
					}

					// The dedicated melee button replaces the plain attack button while a melee
					// weapon is held.
					Attack_Button.SetActive(false);

					// Equipping melee puts any gun away and resets the ranged index and ammo
					// display.
					if(currentRangedWeapon)
					{
						currentRangedWeapon.gameObject.SetActive(false);
						FireGun_Butt.GetComponent<Button>().interactable = false;
						Attack_Button.GetComponent<Button>().interactable = true;
						Attack_Button.GetComponent<Image>().raycastTarget = true;

						currentRangedWeapon = null;
						currentRangedWeaponsIndex = 0;
						uicontroller.gunAmmo_Count_UI.gameObject.SetActive(false);
						uicontroller.gunAmmo_Count_UI.text = "0";
						uicontroller.Detail_Section[1].sprite = uicontroller.noWeaponImage;
					}

					MeleeWeaponMeshes[currentMeleeIndex-1].gameObject.SetActive(true);

					MeleeAttack_Butt.SetActive(true);

					currentMeleeWeapon = MeleeWeaponMeshes[currentMeleeIndex-1];
					uicontroller.Detail_Section[0].sprite = currentMeleeWeapon.weaponSprite;
				}
			}
			else
			{
				NextMeleeWeapon();
			}
		}
		else
		{
			// Past the last slot: hide all melee weapons, restore the attack button, and clear any
			// gun as well.
			foreach(PlayerAttackCheck p in MeleeWeaponMeshes)
			{
				p.gameObject.SetActive(false);
			}

			Attack_Button.SetActive(true);
			Attack_Button.GetComponent<Button>().interactable = true;
			Attack_Button.GetComponent<Image>().raycastTarget = true;

			MeleeAttack_Butt.SetActive(false);

			if(currentRangedWeapon != null)
			{
				currentRangedWeapon.gameObject.SetActive(false);
				uicontroller.gunAmmo_Count_UI.gameObject.SetActive(false);
				
				FireGun_Butt.GetComponent<Button>().interactable = false;
				currentRangedWeapon = null;
				currentRangedWeaponsIndex = 0;
			}

			currentMeleeWeapon = null;
			currentMeleeIndex = 0;
			uicontroller.Detail_Section[0].sprite = uicontroller.noWeaponImage;
		}
	}

	/// <summary>
	/// Cycles throw weapons the same way, independent of melee and ranged; only the throw button,
	/// icon and count change. Start unlocks none of these, so isAvailable must be set elsewhere.
	/// </summary>
	public void NextThrowableWeapon()
	{
		if(currentThrowWeaponIndex < ThrowWeaponPrefabs.Length)
		{
			currentThrowWeaponIndex++;

			if(ThrowWeaponPrefabs[currentThrowWeaponIndex-1].isAvailable)
			{
				if(currentThrowWeapon != ThrowWeaponPrefabs[currentThrowWeaponIndex-1] || 
				   currentThrowWeapon == null)
				{
					foreach(PlayerWeaponScript w in ThrowWeaponPrefabs)
					{
						w.gameObject.SetActive(false);
					}

					ThrowWeaponPrefabs[currentThrowWeaponIndex-1].gameObject.SetActive(true);
					currentThrowWeapon = ThrowWeaponPrefabs[currentThrowWeaponIndex-1];

					ThrowAttack_Butt.GetComponent<Button>().interactable = true;
					uicontroller.Detail_Section[2].sprite = currentThrowWeapon.weaponSprite;
					uicontroller.throw_Count_UI.text = ThrowWeaponPrefabs[currentThrowWeaponIndex-1].roundLeft.ToString();
				}
			}
			else
			{
				NextThrowableWeapon();
			}
		}
		else
		{
			foreach(PlayerWeaponScript w in ThrowWeaponPrefabs)
			{
				w.gameObject.SetActive(false);
			}

			ThrowAttack_Butt.GetComponent<Button>().interactable = false;
			uicontroller.throw_Count_UI.text = "0";
			currentThrowWeapon = null;
			currentThrowWeaponIndex = 0;
			uicontroller.Detail_Section[2].sprite = uicontroller.noWeaponImage;
		}
	}

	/// <summary>
	/// Toggles a gun mode that always uses RangedWeaponMeshes[0], so the array needs at least one
	/// entry. Equipping hides melee meshes and the melee, special and crouch buttons and forces
	/// crouch off; unequipping brings those buttons back but leaves the melee meshes hidden.
	/// </summary>
	public void Equip_Unequip_Gun()
	{
		if(isGunEquipped == false)
		{
			isGunEquipped = true;
			SpecialAttack_Button.SetActive(false);
			Attack_Button.SetActive(false);
			switchMelee.SetActive(false);
			for(int i=0; i<MeleeWeaponMeshes.Length; i++)
			{
				MeleeWeaponMeshes[i].gameObject.SetActive(false);
			}
			MeleeAttack_Butt.SetActive(false);
			FireGun_Butt.SetActive(true);
			CrouchButton.SetActive(false);
			RangedWeaponMeshes[0].gameObject.SetActive(true);
			vtdc.crouch = false;
		}
		else if(isGunEquipped == true)
		{
			isGunEquipped = false;
			SpecialAttack_Button.SetActive(true);
			Attack_Button.SetActive(true);
			CrouchButton.SetActive(true);
			switchMelee.SetActive(true);
			currentMeleeIndex = 0;
			FireGun_Butt.SetActive(false);
			RangedWeaponMeshes[0].gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Search limit reset to 100 after every pass, so an enemy 100 units or farther away is never
	/// picked.
	/// </summary>
	public float closestDistance = 100f;
	/// <summary>
	/// Picks the nearest live enemy or practice target and turns the player toward it. Example:
	/// enemies at 30 and 12 units; the first sets closestDistance to 30 and becomes the target,
	/// then the second replaces it at 12. A target from an earlier pass stays unless it dies or a
	/// closer live one is found.
	/// </summary>
	public void CheckDistance()
	{
		// The loop runs over a copy, so dead entries can be removed from the list during it.
		foreach(GameObject g in enemiesInSight.ToArray())
		{
			if(g.GetComponent<EnemyAI_Alternate>())
			{
				if(!g.GetComponent<EnemyAI_Alternate>().isDead)
				{
					float distance = Vector3.Distance(g.transform.position, _transform.position);
					
					if(distance < closestDistance)
					{
						closestDistance = distance;
						currentFireTarget = g;
					}
				}
				else
				{
					enemiesInSight.RemoveAt(enemiesInSight.IndexOf(g));
					// Only a dead target is cleared, so a closer target found earlier in this pass
					// stays.
					if(currentFireTarget == g) currentFireTarget = null;
				}
			}
			else if(g.GetComponent<TargetPractice>())
			{
				if(!g.GetComponent<TargetPractice>().isDead)
				{
					float distance = Vector3.Distance(g.transform.position, _transform.position);
					
					if(distance < closestDistance)
					{
						closestDistance = distance;
						currentFireTarget = g;
					}
				}
				else
				{
					enemiesInSight.RemoveAt(enemiesInSight.IndexOf(g));
					if(currentFireTarget == g) currentFireTarget = null;
				}
			}
		}
		
		// The target's height is swapped for the player's, so the player turns only around the
		// vertical axis.
		if(currentFireTarget != null)
		{
			_transform.LookAt(new Vector3(currentFireTarget.transform.position.x, _transform.position.y, currentFireTarget.transform.position.z));
		}

		closestDistance = 100f;
	}

	/// <summary>
	/// Starts firing only when a gun is equipped and no crate is carried; the animation ID comes
	/// from the weapon.
	/// </summary>
	public void Firing()
	{
		if(!inDynamicAction && currentRangedWeapon)
		{
			isFiring = true;
			vtdc.SetFiringStart(currentRangedWeapon.WeaponShootAnim_ID);
		}
	}

	/// <summary>
	/// Clears the target and the search limit so the next firing session searches from scratch.
	/// </summary>
	public void StopFiring()
	{
		isFiring = false;
		closestDistance = 100f;
		currentFireTarget = null;
		
		vtdc.SetFiringStop();
		animator.SetInteger("WeaponShootID", 0);
	}
	
	public void WeaponFire()
	{
		if(currentRangedWeapon)
		{
			currentRangedWeapon.Fire();
		}
	}

	/// <summary>
	/// Sets isAttacking so a second throw cannot start until ThrowWeaponAttack_End runs.
	/// </summary>
	public void ThrowBladesFire()
	{
		if(currentThrowWeapon && !isAttacking)
		{
			isAttacking = true;

			if(currentFireTarget != null)
			{
				currentThrowWeapon.ThrowBladeAttack(Vector3.Distance(currentFireTarget.transform.position, _transform.position));
			}
			else
			{
				// Without a target the throw uses a fixed range of 10.
				currentThrowWeapon.ThrowBladeAttack(10f);
			}
		}
	}

	/// <summary>
	/// Starts a throw only with ammo left and only from the "Free Movement" or "Free Crouch" states
	/// of animator layer 0. It aims first through CheckDistance.
	/// </summary>
	public void ThrowWeaponAttack_Start()
	{
		if(!isAttacking && currentThrowWeapon && currentThrowWeapon.roundLeft > 0)
		{
			if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Movement") ||
				animator.GetCurrentAnimatorStateInfo(0).IsName("Free Crouch"))
			{
				vtdc.receiveLeftStickInput = false;
				
				vtdc.ThrowBladesAnimationStart(currentThrowWeapon.ThrowAnim_ID);
				CheckDistance();
				// A timer ends the throw after 2 seconds, so input comes back even if nothing else
				// calls the end method.
				Invoke("ThrowWeaponAttack_End", 2f);
			}
		}
	}
	
	public void ThrowWeaponAttack_End()
	{
		// Cancelling the pending timer stops a second end from running when this method is called
		// directly.
		CancelInvoke("ThrowWeaponAttack_End");
		isAttacking = false;
		vtdc.ThrowBladesAnimationEnd();

		vtdc.receiveLeftStickInput = true;
	}

	public void SpecialAttack()
	{
		if(vtdc.currentHealth > 0 && saz.currentTarget != null)
		{
			_transform.LookAt(saz.currentTarget.transform);
			
			// The two Y angles are compared across the 0/360 wrap. Within ±90 degrees means the
			// target faces roughly the same way as the player, which leads to the knockout from
			// behind. Otherwise the counter knockout is used.
			if(Mathf.Abs(Mathf.DeltaAngle(saz.currentTarget.transform.localEulerAngles.y, _transform.localEulerAngles.y)) <= 90)
			{
				KnockOutAttackStart();
			}
			else
			{
				CounterKnockOutAttack();
			}
		}
	}
	
	/// <summary>
	/// Knockout from behind. The player faces the target, the target is turned to face away from
	/// the player, its vision child is hidden, and the player steps forward to a set gap before
	/// both animations start.
	/// </summary>
	public void KnockOutAttackStart()
	{
		if(saz.currentTarget != null && saz.currentTarget.GetComponent<HealthManager>().health > 0)
		{
			if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Movement") || 
			   animator.GetCurrentAnimatorStateInfo(0).IsName("Free Crouch"))
			{
				vtdc.receiveLeftStickInput = false;
				

				
				// After LookAt at the player, subtracting 180 from the yaw leaves the target
				// facing directly away from the player.
				_transform.LookAt(saz.currentTarget.transform);
				saz.currentTarget.transform.LookAt(_transform);
				saz.currentTarget.transform.localEulerAngles = new Vector3(saz.currentTarget.transform.localEulerAngles.x,
				                                                           saz.currentTarget.transform.localEulerAngles.y-180f, 
				                                                           saz.currentTarget.transform.localEulerAngles.z);
				if(saz.currentTarget.transform.FindChild("EnemyVision"))
				{
					saz.currentTarget.transform.FindChild("EnemyVision").gameObject.SetActive(false);
				}


				// The step is the horizontal gap minus a stance margin. Example: target 2.0 units
				// away standing, the player moves 1.6 forward and ends 0.4 from the target;
				// crouched it ends 0.25 away.
				if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Movement"))
				{
					_transform.Translate(0,0, Vector3.Distance(
						new Vector3(_transform.localPosition.x,
					            0,
					            _transform.localPosition.z),
						new Vector3(saz.currentTarget.transform.localPosition.x,
					            0,
					            saz.currentTarget.transform.localPosition.z))-0.4f);
				}
				else if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Crouch"))
				{
					_transform.Translate(0,0, Vector3.Distance(
						new Vector3(_transform.localPosition.x,
					            		0,
					            		_transform.localPosition.z),
						new Vector3(saz.currentTarget.transform.localPosition.x,
					            		0,
					            		saz.currentTarget.transform.localPosition.z))-0.25f);
				}


				// With speed at 0 and its AI, character, collider and rigidbody components
				// destroyed, the target can no longer move or collide. Destroy takes effect at the
				// end of the frame.
				saz.currentTarget.GetComponent<NavMeshAgent>().speed = 0f;

				Destroy(saz.currentTarget.GetComponent<AICharacterControl>());
				Destroy(saz.currentTarget.GetComponent<ThirdPersonCharacter>());
				Destroy(saz.currentTarget.GetComponent<CapsuleCollider>());
				Destroy(saz.currentTarget.GetComponent<Rigidbody>());

				saz.currentTarget.GetComponent<Animator>().applyRootMotion = false;
				saz.currentTarget.GetComponent<Animator>().Play("GetKnockOutAnim1");

				vtdc.SetKnockoutStart();
				
				// Input returns and the target is released 5 seconds later.
				Invoke("KnockOutAttackEnd", 5f);
			}
		}
	}

	/// <summary>
	/// Clearing saz.currentTarget stops FixedUpdate and later takedowns from using the knocked-out
	/// enemy.
	/// </summary>
	public void KnockOutAttackEnd()
	{
		vtdc.SetKnockoutEnd();
		vtdc.receiveLeftStickInput = true;
		
		if(saz.currentTarget != null)
		{
			saz.currentTarget = null;
		}
	}
	
	public void CounterKnockOutAttack()
	{
		CounterKnockOutAttack1Start();
	}

	/// <summary>
	/// Front counter takedown: like the knockout, but the target ends turned 30 degrees from facing
	/// the player, the gap uses full 3D distance, and the end runs after 3 seconds.
	/// </summary>
	public void CounterKnockOutAttack1Start()
	{
		if(saz.currentTarget != null && saz.currentTarget.GetComponent<HealthManager>().health > 0)
		{
			if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Movement") || 
			   animator.GetCurrentAnimatorStateInfo(0).IsName("Free Crouch"))
			{
				vtdc.receiveLeftStickInput = false;
				
				
				
				_transform.LookAt(saz.currentTarget.transform);
				saz.currentTarget.transform.LookAt(_transform);
				saz.currentTarget.transform.localEulerAngles = new Vector3(saz.currentTarget.transform.localEulerAngles.x,
				                                                           saz.currentTarget.transform.localEulerAngles.y-30f, 
				                                                           saz.currentTarget.transform.localEulerAngles.z);
				if(saz.currentTarget.transform.FindChild("EnemyVision"))
				{
					saz.currentTarget.transform.FindChild("EnemyVision").gameObject.SetActive(false);
				}


				// Standing and crouched stances use different stand-off gaps before the step.
				if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Movement"))
				{
					_transform.Translate(0,0,Vector3.Distance(_transform.localPosition, 
					                                  saz.currentTarget.transform.localPosition)-0.5932034f);
				}
				else if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Crouch"))
				{
					_transform.Translate(0,0,Vector3.Distance(_transform.localPosition, 
					                                  saz.currentTarget.transform.localPosition)-0.3f);
				}
				
				saz.currentTarget.GetComponent<NavMeshAgent>().speed = 0f;

				Destroy(saz.currentTarget.GetComponent<AICharacterControl>());
				Destroy(saz.currentTarget.GetComponent<ThirdPersonCharacter>());
				Destroy(saz.currentTarget.GetComponent<CapsuleCollider>());
				Destroy(saz.currentTarget.GetComponent<Rigidbody>());

				saz.currentTarget.GetComponent<Animator>().applyRootMotion = false;
				saz.currentTarget.GetComponent<Animator>().CrossFade("GetCounterKnockOutAnim1", 0.3f);

				vtdc.SetCounterKnockoutStart();
				
				Invoke("CounterKnockOutAttack1End", 3f);
			}
		}
	}

	public void CounterKnockOutAttack1End()
	{
		vtdc.SetCounterKnockoutEnd();
		vtdc.receiveLeftStickInput = true;
		
		if(saz.currentTarget != null)
		{
			saz.currentTarget = null;
		}
	}

	/// <summary>
	/// Second counter variant: the target faces the player directly, its front vision child is
	/// hidden, the gap is 1 standing or 0.8 crouched, the animation starts with no blend, and the
	/// end runs after 2 seconds.
	/// </summary>
	public void CounterKnockOutAttack2Start()
	{
		if(saz.currentTarget != null && saz.currentTarget.GetComponent<HealthManager>().health > 0)
		{
			if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Movement") || 
			   animator.GetCurrentAnimatorStateInfo(0).IsName("Free Crouch"))
			{
				vtdc.receiveLeftStickInput = false;

				_transform.LookAt(saz.currentTarget.transform);
				saz.currentTarget.transform.LookAt(_transform);
				
				if(saz.currentTarget.transform.FindChild("EnemyVisionFront"))
				{
					saz.currentTarget.transform.FindChild("EnemyVisionFront").gameObject.SetActive(false);
				}
				
				
				if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Movement"))
				{
					_transform.Translate(0,0,Vector3.Distance(_transform.localPosition, 
					    saz.currentTarget.transform.localPosition)-1f);
				}
				else if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Crouch"))
				{
					_transform.Translate(0, 0, Vector3.Distance(_transform.localPosition, 
											saz.currentTarget.transform.localPosition)-0.8f);
				}
				
				saz.currentTarget.GetComponent<NavMeshAgent>().speed = 0f;

				Destroy(saz.currentTarget.GetComponent<AICharacterControl>());
				Destroy(saz.currentTarget.GetComponent<ThirdPersonCharacter>());
				Destroy(saz.currentTarget.GetComponent<CapsuleCollider>());
				Destroy(saz.currentTarget.GetComponent<Rigidbody>());

				saz.currentTarget.GetComponent<Animator>().applyRootMotion = false;
				saz.currentTarget.GetComponent<Animator>().CrossFade("GetCounterKnockOut2Anim1", 0f);
				
				vtdc.SetCounterKnockout2Start();
				
				Invoke("CounterKnockOutAttack2End", 2f);
			}
		}
	}
	
	public void CounterKnockOutAttack2End()
	{
		vtdc.SetCounterKnockout2End();
		vtdc.receiveLeftStickInput = true;

		if(saz.currentTarget != null)
		{
			saz.currentTarget = null;
		}
	}


	/// <summary>
	/// Melee attack is allowed only while alive and while no throw is in progress.
	/// </summary>
	public void SpecialMeleeAttack()
	{
		if(vtdc.currentHealth > 0)
		{
			if(!isAttacking)
			{
				MeleeAttack_Start();
			}
		}
	}


	/// <summary>
	/// Needs currentMeleeWeapon to be set, because its attack ID is read once the state check
	/// passes.
	/// </summary>
	public void MeleeAttack_Start()
	{
		// Requires the swim blend to be exactly 0; SetSwimTo0 clamps it to 0 so this holds on
		// land.
		if(swimAnimatorValue == 0)
		{
			if(!inDynamicAction)
			{
				CheckDistance();
		
				// "AttackB" is accepted so an attack can start again while the previous one is
				// still playing.
				if(animator.GetCurrentAnimatorStateInfo(0).IsName("Free Movement") ||
					animator.GetCurrentAnimatorStateInfo(0).IsName("Free Crouch") ||
					animator.GetCurrentAnimatorStateInfo(0).IsName("AttackB"))
				{
					vtdc.receiveLeftStickInput = false;


					vtdc.SetMeleeAttack_Start(currentMeleeWeapon.MeleeAttack_ID);
					// Restarting the timer gives each chained attack a full 2 seconds before
					// MeleeAttack_End restores input.
					CancelInvoke("MeleeAttack_End");
					Invoke("MeleeAttack_End", 2);
				}
			}
		}
	}
	
	public void MeleeAttack_End()
	{
		CancelInvoke("MeleeAttack_End");
		
		meleeHitting = false;


		vtdc.SetMeleeAttack_End();

		vtdc.receiveLeftStickInput = true;
	}

	/// <summary>
	/// The flag makes repeated calls do nothing; the weapon's trail, if it has one, shows only
	/// while hitting.
	/// </summary>
	public void SetMeleeHittingTrue()
	{
		if(!meleeHitting)
		{
			meleeHitting = true;
			
			if(currentMeleeWeapon.GetComponentInChildren<TrailRenderer>())
			{
				currentMeleeWeapon.GetComponentInChildren<TrailRenderer>().enabled = true;
			}
		}
	}
	
	public void SetMeleeHittingFalse()
	{
		if(meleeHitting)
		{
			meleeHitting = false;
			
			if(currentMeleeWeapon.GetComponentInChildren<TrailRenderer>())
			{
				currentMeleeWeapon.GetComponentInChildren<TrailRenderer>().enabled = false;
			}
		}
	}

	/// <summary>
	/// Touching a "blockedArea" object shows the blocked-area text filled with that object's name.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.CompareTag("blockedArea"))
		{
			uicontroller.blockedAreaText.SetActive(true);
			uicontroller.blockedAreaText.transform.FindChild("Text").GetComponent<Text>().text = col.gameObject.name;
		}

		if(col.gameObject.CompareTag("Water"))
		{
			vtdc.crouch = false;

			// Both swim ramps are stopped first so only one coroutine changes the blend. Stopping
			// by string name works here because they are started by string name.
			StopCoroutine("SetSwimTo0");
			StopCoroutine("SetSwimTo1");
			StartCoroutine("SetSwimTo1");
		}
	}

	/// <summary>
	/// Leaving the collider hides the blocked-area text or ramps the swim blend back to 0.
	/// </summary>
	void OnCollisionExit(Collision col)
	{
		if(col.gameObject.CompareTag("blockedArea"))
		{
			uicontroller.blockedAreaText.SetActive(false);
			uicontroller.blockedAreaText.transform.FindChild("Text").GetComponent<Text>().text = string.Empty;
		}

		if(col.gameObject.CompareTag("Water"))
		{
			vtdc.crouch = false;

			StopCoroutine("SetSwimTo0");
			StopCoroutine("SetSwimTo1");
			StartCoroutine("SetSwimTo0");
		}
	}

	/// <summary>
	/// Last value written to the animator's "Swim" float, read by MeleeAttack_Start.
	/// </summary>
	float swimAnimatorValue;
	/// <summary>
	/// Raises "Swim" by 0.1 per wait of at least 0.01 seconds, so at least 10 steps from 0.
	/// Walk-only movement is turned off at each step.
	/// </summary>
	IEnumerator SetSwimTo1()
	{
		swimAnimatorValue = animator.GetFloat("Swim");

		while(swimAnimatorValue < 1.0f)
		{
			yield return new WaitForSeconds(0.01f);

			swimAnimatorValue += 0.1f;
			animator.SetFloat("Swim", swimAnimatorValue);
			vtdc.isWalkOnly = false;
		}

		// Float steps can overshoot: 0.95 becomes 1.05, which is clamped back to 1.
		if(swimAnimatorValue > 1.0f)
		{
			swimAnimatorValue = 1.0f;
			animator.SetFloat("Swim", swimAnimatorValue);
		}
	}

	IEnumerator SetSwimTo0()
	{
		swimAnimatorValue = animator.GetFloat("Swim");
		
		while(swimAnimatorValue > 0.0f)
		{
			yield return new WaitForSeconds(0.01f);
			
			swimAnimatorValue -= 0.1f;
			animator.SetFloat("Swim", swimAnimatorValue);
		}
		
		// Overshoot below zero is clamped, so the ramp ends at exactly 0.
		if(swimAnimatorValue < 0.0f)
		{
			swimAnimatorValue = 0.0f;
			animator.SetFloat("Swim", swimAnimatorValue);
		}
	}

	/// <summary>
	/// Picks up when not carrying and not crouched, and drops when carrying, in both cases only
	/// when the zone allows picking.
	/// </summary>
	public void DynamicActionButton()
	{
		if(!inDynamicAction && !vtdc.crouch)
		{
			if(saz.interactionType == SpecialAttackZoneScript.InteractionType.allowPick)
			{
				CratePickDrop(true);
			}
		}
		else if(inDynamicAction)
		{
			if(saz.interactionType == SpecialAttackZoneScript.InteractionType.allowPick)
			{
				CratePickDrop(false);
			}
		}
	}

	private void CratePickDrop(bool isPicked)
	{
		if(isPicked)
		{
			// While carried, the crate is kinematic, has no collider and is parented to the
			// player, so physics cannot push it apart from the player.
			saz.currentTarget_Dynamic.GetComponent<Rigidbody>().isKinematic = true;
			saz.currentTarget_Dynamic.GetComponent<Collider>().enabled = false;
			saz.currentTarget_Dynamic.transform.parent = _transform;

			// Held 1.5 units up and 0.2 forward of the player, tilted 12 degrees back around X.
			saz.currentTarget_Dynamic.transform.localPosition = new Vector3(0, 1.5f, 0.2f);
			saz.currentTarget_Dynamic.transform.localRotation = Quaternion.Euler(-12, 0, 0);

			// The carried crate is shared through GameManager.GM, and cleared there on drop.
			GameManager.GM.CurrentPicked = saz.currentTarget_Dynamic.gameObject;

			inDynamicAction = true;
			animator.SetBool("InDynamicAction", true);
			animator.SetFloat("PickCrate", 1f);

			// Carrying limits the player to walking until the crate is dropped.
			vtdc.isWalkOnly = true;
		}
		else
		{
			// Dropping reverses each pickup step, so the crate falls under physics again where it
			// is.
			saz.currentTarget_Dynamic.GetComponent<Rigidbody>().isKinematic = false;
			saz.currentTarget_Dynamic.GetComponent<Collider>().enabled = true;
			saz.currentTarget_Dynamic.transform.parent = null;
			GameManager.GM.CurrentPicked = null;
			
			inDynamicAction = false;
			animator.SetBool("InDynamicAction", false);
			animator.SetFloat("PickCrate", 0f);

			vtdc.isWalkOnly = false;
		}
	}

	/// <summary>
	/// Stores the entered trigger on the GameManager found in Start.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		if(col.GetComponent<TriggerActionScript_Old>())
		{
			gm.currentAreaOfBreak = col.GetComponent<TriggerActionScript_Old>();
		}
	}

	/// <summary>
	/// Leaving any such trigger clears the stored area, whichever trigger was stored.
	/// </summary>
	void OnTriggerExit(Collider col)
	{
		if(col.GetComponent<TriggerActionScript_Old>())
		{
			gm.currentAreaOfBreak = null;
		}
	}
}
