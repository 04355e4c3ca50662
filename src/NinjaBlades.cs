/*
 * Thrown blade that damages what it hits and then destroys itself. A living enemy takes damageAmnt
 * if it has detected the player, or 200 if it has not. A player takes 20. Anything on the
 * IgnoreWallClipping layer just removes the blade.
 */
using UnityEngine;

public class NinjaBlades : MonoBehaviour
{
    public int damageAmnt;

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Enemy"))
        {
            if (!col.gameObject.GetComponent<EnemyAI_Alternate>().isDead)
            {
                if (col.gameObject.GetComponent<EnemyAI_Alternate>().playerDetected)
                {
                    col.gameObject.GetComponent<EnemyAI_Alternate>().GetHit(damageAmnt, true);
                }
                else
                {
                    col.gameObject.GetComponent<EnemyAI_Alternate>().GetHit(200, true);
                }
            }

            // The blade is removed on hitting any enemy, dead or alive.
            Destroy(gameObject);
        }

        if (col.gameObject.CompareTag("Player"))
        {
            col.gameObject.GetComponent<PlayerScript>().vtdc.CustomDamage(20);
            Destroy(gameObject);
        }

        if (col.gameObject.layer == LayerMask.NameToLayer("IgnoreWallClipping"))
        {
            Destroy(gameObject);
        }
    }
}
