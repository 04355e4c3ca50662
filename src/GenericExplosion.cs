/*
 * A thrown item that detonates after detonateDelay seconds: it spawns ExplosionParticle, opens its
 * sphere trigger for 0.1 seconds, then destroys itself. Living enemies with a listed tag caught in
 * that window take damage or have their detection reset, depending on itemType.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class GenericExplosion : MonoBehaviour
{
    public enum ItemType { Grenade, SmokeBomb, Moltov, C4 }
    public ItemType itemType;

    public GameObject ExplosionParticle;
    public int damage;
    public float detonateDelay;
    public List<string> HitObjectTags;

    private Transform _transform;
	// Use this for initialization
	void Start ()
    {
        // Detonate's first step is a wait, so _transform is already assigned on the next line
        // before the coroutine reads it.
        StartCoroutine("Detonate", detonateDelay);
        _transform = transform;
    }

    IEnumerator Detonate(float delay)
    {
        yield return new WaitForSeconds(delay);
        Instantiate(ExplosionParticle, _transform.position, Quaternion.identity);
        // Enabling the sphere collider here is what makes OnTriggerEnter fire for objects inside
        // the blast radius.
        _transform.GetComponent<SphereCollider>().enabled = true;
        yield return new WaitForSeconds(0.1f);
        Destroy(gameObject);
    }
    void OnTriggerEnter(Collider col)
    {
        if (HitObjectTags.Contains(col.gameObject.tag))
        {
            // Dead enemies are skipped, so a corpse is not hit again.
            if (col.GetComponent<EnemyAI_Alternate>() && !col.GetComponent<EnemyAI_Alternate>().isDead)
            {
                if (itemType == ItemType.Grenade || itemType == ItemType.C4)
                    col.GetComponent<EnemyAI_Alternate>().GetHit(damage, true);
                if (itemType == ItemType.SmokeBomb)
                {
                    col.GetComponent<EnemyAI_Alternate>().StartCoroutine("ResetDetection");
                }
            }
        }
    }
}
