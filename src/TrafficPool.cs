/*
 * Pool of traffic cars spread round-robin across objectsToPool and kept inactive under this
 * object. When a PooledTrack car passes local z 100 it deactivates itself and calls Shoot, which
 * reactivates a free car in the same lane near the start. InitialTracks activates up to six cars
 * at staggered x offsets.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrafficPool : MonoBehaviour
{

    public static TrafficPool SharedInstance;
    public List<GameObject> pooledObjects;
    public GameObject[] objectsToPool;
    public int amountToPool;
    public GameObject poolStartPos;

    private int prefabIndex;
    void Awake()
    {
        // Set in Awake so other scripts can reach the pool from their Start; with several pools
        // the last one to wake wins.
        SharedInstance = this;
    }
    void Start ()
    {
        pooledObjects = new List<GameObject>();
        for (int i = 0; i < amountToPool; i++)
        {
            // prefabIndex wraps, so 3 prefabs and amountToPool 5 give prefabs 0, 1, 2, 0, 1.
            GameObject go = Instantiate(objectsToPool[prefabIndex], transform.position, transform.rotation);
            prefabIndex++;
            if (prefabIndex >= objectsToPool.Length)
                prefabIndex = 0;
            go.transform.parent = transform;
            go.SetActive(false);
            pooledObjects.Add(go);
        }
	}

    /// <summary>
    /// Returns the first inactive car in list order, or null when all are in use.
    /// </summary>
    public GameObject GetPooledObject()
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }
        return null;
    }
    public void Shoot(float moveDelta, float lanePosition)
    {
        GameObject pooledCar = GetPooledObject();
        if (pooledCar != null)
        {
            // z is the overshoot past 100, so a car moving 2 units past the end restarts at z 2
            // and keeps its spacing; y comes from poolStartPos.
            pooledCar.transform.localPosition = new Vector3(lanePosition, poolStartPos.transform.position.y, moveDelta);
            // Activating it here takes it out of GetPooledObject's free set.
            pooledCar.SetActive(true);
        }
    }
    public void InitialTracks()
    {
        // Each car found is activated before the next lookup, so the six calls get different cars,
        // shifted 50, 100 up to 300 along x.
        for (int i = 0; i < 6; i++)
        {
            GameObject pooledObject = GetPooledObject();
            if (pooledObject != null)
            {
                pooledObject.transform.position = new Vector3(pooledObject.transform.position.x + ((i+1) * 50), pooledObject.transform.position.y,
                    pooledObject.transform.position.z);
                pooledObject.SetActive(true);
            }
        }
    }
}
