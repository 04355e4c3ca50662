/*
 * When an object whose name contains Cousin enters this trigger and changeRotation is set, its
 * local rotation is snapped to (x, y, z) and its Rigidbody made kinematic.
 */
using UnityEngine;

public class Rotate_Axis : MonoBehaviour
{
    public float x;
    public float y;
    public float z;

    public bool isNPCAlone;
    public bool changeRotation;
	// Use this for initialization
	void Start () {
	
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name.Contains("Cousin"))
        {
            if (changeRotation)
            {
                col.gameObject.transform.localEulerAngles = new Vector3(x, y, z);
                col.gameObject.GetComponent<Rigidbody>().isKinematic = true;
            }
        }
    }
}
