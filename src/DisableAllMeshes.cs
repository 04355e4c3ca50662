/*
 * On start, hides each renderer on this object and its active children, keeping them in renderers.
 */
using UnityEngine;

public class DisableAllMeshes : MonoBehaviour
{
    public Renderer[] renderers;
	// Use this for initialization
	void Start () {
        renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer ren in renderers)
        {
            ren.enabled = false;
        }
	}

}
