/*
 * Start gathers the Enemy-tagged objects once, and each Update rebuilds offsets so that offsets[i]
 * is radarObjects[i]'s position minus the target of this object's miniCameraScript.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks the scene's Enemy-tagged objects as radar blips, each with its offset from the minimap's
/// target.
/// </summary>
public class Radar : MonoBehaviour
{
    public List<GameObject> radarObjects = new List<GameObject>();
    public List<Vector3> offsets = new List<Vector3>();
    private miniCameraScript miniCamera;

    void Start()
    {
        miniCamera = GetComponent<miniCameraScript>();
        radarObjects = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
    }

    void Update()
    {
        offsets.Clear();
        // Unity's == treats destroyed objects as null, so this drops destroyed enemies before the
        // offsets are rebuilt.
        radarObjects.RemoveAll(o => o == null);
        foreach (GameObject o in radarObjects)
        {
            offsets.Add(o.transform.position - miniCamera.MiniMapTarget.position);
        }
    }

    public void RemoveRadarObject(GameObject o)
    {
        int index = radarObjects.IndexOf(o);
        if (index >= 0)
        {
            radarObjects.RemoveAt(index);
            if (index < offsets.Count)
                offsets.RemoveAt(index);
        }
    }
}
