using UnityEngine;

public class PooledTrack : MonoBehaviour
{
    public int trackSpeed;
    public float moveDelta;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // At local z 100 the car is recycled, and the overshoot carries over. z 102.3 respawns at
        // 2.3 in the same lane x.
        transform.Translate(0, 0, trackSpeed * Time.deltaTime);
	    if (transform.localPosition.z >= 100)
	    {
            moveDelta = transform.localPosition.z - 100;
	        gameObject.SetActive(false);
            TrafficPool.SharedInstance.Shoot(moveDelta,transform.localPosition.x);
	    }
	}
}
