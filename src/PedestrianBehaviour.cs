using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// A pedestrian walking from node to node: ParentNode is the node it came from, currentTargetNode
/// the one it walks to, then the next one on the manager's route.
/// </summary>
public class PedestrianBehaviour : MonoBehaviour
{
    public GameObject ParentNode;
    public GameObject currentTargetNode;
    public float arriveDistance = 0.5f;

    private NavMeshAgent nma;

    void Awake()
    {
        nma = GetComponent<NavMeshAgent>();
    }

    void OnEnable()
    {
        if (ParentNode != null)
        {
            WalkTo(PedestrianManager.Instance.NextNode(ParentNode));
        }
    }

    void Update()
    {
        if (currentTargetNode != null && nma.enabled && nma.remainingDistance <= arriveDistance)
        {
            WalkTo(PedestrianManager.Instance.NextNode(currentTargetNode));
        }
    }

    void WalkTo(GameObject node)
    {
        currentTargetNode = node;
        nma.SetDestination(node.transform.position);
    }
}
