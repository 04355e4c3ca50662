/*
 * Trigger around the player that wakes enemies as they come near and puts them to sleep as they
 * leave, tracking them in the player's enemiesInSight. Practice targets are tracked the same way.
 * Pedestrian nodes entering it ask PedestrianManager to spawn at that node, and pedestrians
 * leaving it are deactivated. It expects a PlayerScript on a parent and a PedestrianManager in the
 * scene at Start.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.Characters.ThirdPerson;
public class enemyInSight : MonoBehaviour
{
    [HideInInspector]
    public PlayerScript playerscript;

    private PedestrianManager pm;
    // Use this for initialization
    void Start()
    {
        playerscript = GetComponentInParent<PlayerScript>();
        pm = FindObjectOfType<PedestrianManager>();
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Enemy"))
        {
            if (col.gameObject.GetComponent<EnemyAI_Alternate>())
            {
                // Enemies with RunCirclesNavMesh keep their components as they are in both
                // directions.
                if (!col.GetComponent<RunCirclesNavMesh>())
                {
                    col.GetComponent<Animator>().enabled = true;
                    col.GetComponent<NavMeshAgent>().enabled = true;
                    col.GetComponent<ThirdPersonCharacter>().enabled = true;
                    col.GetComponent<AICharacterControl>().enabled = true;
                    col.GetComponent<EnemyAI_Alternate>().enabled = true;

                    // Turning off kinematic hands the body back to physics while the AI runs.
                    col.GetComponent<Rigidbody>().isKinematic = false;
                }
                if (playerscript != null)
                {
                    // The list never holds an enemy twice, and dead enemies are not added.
                    if (!playerscript.enemiesInSight.Contains(col.gameObject) &&
                        !col.gameObject.GetComponent<EnemyAI_Alternate>().isDead)
                    {
                        playerscript.enemiesInSight.Add(col.gameObject);
                    }
                }
            }
        }

        if (col.CompareTag("PedestrianNode"))
        {
            // Each node that comes within range triggers one spawn request at that node.
            pm.Shoot(col.gameObject);
        }

        if (col.gameObject.CompareTag("TargetPractice"))
        {
            // Unlike the enemy branch, this path does not guard against a missing playerscript.
            if (!playerscript.enemiesInSight.Contains(col.gameObject))
            {
                playerscript.enemiesInSight.Add(col.gameObject);
            }
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.CompareTag("Enemy"))
        {
            if (col.gameObject.GetComponent<EnemyAI_Alternate>())
            {
                // An enemy that has detected the player stays fully active after leaving, but is
                // still removed from enemiesInSight below.
                if (!col.gameObject.GetComponent<EnemyAI_Alternate>().playerDetected && !col.GetComponent<RunCirclesNavMesh>())
                {
                    col.GetComponent<Animator>().enabled = false;
                    col.GetComponent<NavMeshAgent>().enabled = false;
                    col.GetComponent<ThirdPersonCharacter>().enabled = false;
                    col.GetComponent<AICharacterControl>().enabled = false;
                    col.GetComponent<EnemyAI_Alternate>().enabled = false;

                    col.GetComponent<Rigidbody>().isKinematic = true;
                }

                if (playerscript != null && playerscript.enemiesInSight.Contains(col.gameObject))
                {
                    playerscript.enemiesInSight.Remove(col.gameObject);
                }
            }
        }
        if (col.gameObject.CompareTag("Pedestrian"))
        {
            // Pedestrians leaving range are hidden and their node references cleared.
            col.gameObject.SetActive(false);
            col.gameObject.GetComponent<PedestrianBehaviour>().ParentNode = null;
            col.gameObject.GetComponent<PedestrianBehaviour>().currentTargetNode = null;
        }

        if (col.gameObject.CompareTag("TargetPractice"))
        {
            if (playerscript.enemiesInSight.Contains(col.gameObject))
            {
                playerscript.enemiesInSight.Remove(col.gameObject);
            }
        }
    }
}
