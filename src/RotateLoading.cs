using UnityEngine;

public class RotateLoading : MonoBehaviour
{
    public float speed;
	
	// Update is called once per frame
	void Update () {
        // The rotation is per frame, not per second. Speed 150 turns 2° a frame, so the spin
        // follows the frame rate.
        transform.Rotate(0, 0, speed/75);
	}
}
