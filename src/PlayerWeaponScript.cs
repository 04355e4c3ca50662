/*
 * Gun and throwable logic for one player weapon. Fire spends a round on a raycast from the
 * player's RayCastOrigin child and routes a hit by tag to enemy damage, a homing bullet or a
 * practice target. Ammo is saved to PlayerPrefs per object name and mirrored to the UI count.
 * ThrowBladeAttack spawns projectileWeapon_prefab and launches it straight or in an arc. Start
 * must run first, since both methods rely on gm and fireRaycastOrigin.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerWeaponScript : MonoBehaviour
{
    public List<string> enemyTags;
    public int damage;
    public AudioClip fireSound;
    public int maxRounds;
    public int roundLeft;
    public GameObject muzzleFlash;
    public GameObject hitMark;
    public GameObject projectileWeapon_prefab;
    [HideInInspector]
    public Transform fireRaycastOrigin;
    public int ThrowAnim_ID;
    public int WeaponShootAnim_ID;
    public Sprite weaponSprite;
    public bool isAvailable;

    private GameManager gm;
    private AudioSource audiosource;
    private RaycastHit hit;

    public GameObject bulletPrefab;
    public Transform bulletTransform;
    public bool instantiateBullet;

    void Start()
    {
        // Needs a scene object named GameManager whose player has a child called RayCastOrigin.
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        fireRaycastOrigin = gm.player.transform.FindChild("RayCastOrigin");
        audiosource = GetComponent<AudioSource>();
        // The key is built from the object name, so weapons with the same name share one saved
        // count; on first run it falls back to maxRounds.
        roundLeft = PlayerPrefs.GetInt(gameObject.name + " roundLeft", maxRounds);
        gm.uicontroller.gunAmmo_Count_UI.text = roundLeft.ToString();
    }

    public void Fire()
    {
        // With no rounds left there is no sound, flash or raycast, but the zero is still saved and
        // shown.
        if (roundLeft > 0)
        {
            audiosource.PlayOneShot(fireSound);
            muzzleFlash.SetActive(true);
            // The ray has no length limit and only the first collider it meets counts.
            if (Physics.Raycast(fireRaycastOrigin.position, fireRaycastOrigin.forward, out hit))
            {
                // A tag must be in enemyTags and also match one of the branches below to have any
                // effect.
                if (enemyTags.Contains(hit.collider.tag))
                {
                    // With instantiateBullet set, no damage is applied here; a bullet is spawned
                    // and given the hit transform and its EnemyAI_Alternate.
                    if (hit.collider.CompareTag("Enemy") && instantiateBullet)
                    {
                        GameObject bullet = Instantiate(bulletPrefab, bulletTransform.position, bulletTransform.rotation);
                        bullet.GetComponentInChildren<Bullet_Fallow>().StartLerp(hit.transform, hit.collider.GetComponent<EnemyAI_Alternate>());
                    }
                    else if (hit.collider.CompareTag("Enemy"))
                    {
                        hit.collider.gameObject.GetComponent<EnemyAI_Alternate>().GetHit(damage, true);
                    }
                    else if (hit.collider.CompareTag("Pedestrian"))
                    {
                        hit.collider.gameObject.GetComponent<EnemyAI_Alternate>().GetHit(damage, true);
                    }
                    else if (hit.collider.CompareTag("TargetPractice"))
                    {
                        hit.collider.GetComponent<TargetPractice>().TargetHit();
                    }
                }
            }
            // A round is spent whether the ray hit something or not.
            roundLeft--;
        }
        else
        {
            roundLeft = 0;
        }
        PlayerPrefs.SetInt(gameObject.name + " roundLeft", roundLeft);
        gm.uicontroller.gunAmmo_Count_UI.text = roundLeft.ToString();
    }

    /// <summary>
    /// distance matters only for explosive throwables; blades and smoke bombs ignore it.
    /// </summary>
    public void ThrowBladeAttack(float distance)
    {
        GameObject projectile = Instantiate(projectileWeapon_prefab, fireRaycastOrigin.position, fireRaycastOrigin.rotation);
        if (projectile.GetComponent<NinjaBlades>())
        {
            // Blades fly along the spawn point's forward at 20 units per second.
            projectile.GetComponent<Rigidbody>().velocity = projectile.transform.forward * 20f;
        }
        // Smoke bombs get no push from this method.
        if (projectile.GetComponent<GenericExplosion>() && projectile.GetComponent<GenericExplosion>().itemType != GenericExplosion.ItemType.SmokeBomb)
        {
            // distance 11.5 gives sqrt(9.8 * 10) ≈ 9.9. Below 1.5 the force is 0, as the root of a
            // negative number would be NaN.
            float throwForce = Mathf.Sqrt(9.8f * Mathf.Max(distance - 1.5f, 0f));
            // The origin is pitched up 45 degrees only long enough to read its tilted forward for
            // the impulse, then set back to identity.
            fireRaycastOrigin.localRotation = Quaternion.Euler(-45f, 0f, 0f);
            projectile.GetComponent<Rigidbody>().AddForce(fireRaycastOrigin.forward * throwForce, ForceMode.Impulse);
            fireRaycastOrigin.localRotation = Quaternion.identity;
        }
        // Throws draw on the same roundLeft as the gun, update the throw counter rather than the
        // gun counter, and write nothing to PlayerPrefs.
        roundLeft--;
        gm.uicontroller.throw_Count_UI.text = roundLeft.ToString();
    }
}
