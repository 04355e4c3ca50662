using UnityEngine;

/// <summary>
/// Keeps the pool of pedestrians and their route of nodes. Shoot places an inactive pedestrian at
/// a node that came into the player's view and sends it walking.
/// </summary>
public class PedestrianManager : MonoBehaviour
{
    public static PedestrianManager Instance;
    public GameObject[] pedestrians;
    public GameObject[] nodes;

    void Awake()
    {
        Instance = this;
    }

    public void Shoot(GameObject node)
    {
        foreach (GameObject pedestrian in pedestrians)
        {
            if (!pedestrian.activeSelf)
            {
                pedestrian.transform.position = node.transform.position;
                pedestrian.GetComponent<PedestrianBehaviour>().ParentNode = node;
                pedestrian.SetActive(true);
                return;
            }
        }
    }

    public GameObject NextNode(GameObject node)
    {
        int index = System.Array.IndexOf(nodes, node);
        return nodes[(index + 1) % nodes.Length];
    }
}
