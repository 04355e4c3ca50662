/*
 * Destroys an object named exactly Van when it enters this trigger, then disables this collider so
 * later entries are ignored.
 */
using UnityEngine;

public class DestroyObjectCollision : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "Van")
        {
            Destroy(col.gameObject);
            gameObject.GetComponent<Collider>().enabled = false;
        }
    }

}
