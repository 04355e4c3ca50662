/*
 * Tracks objects whose names contain "D_" while they are inside this trigger. An object is added
 * on entry and removed on exit. On entry, TriggerEnterEvents fires when the crate count equals
 * Requiredcrates and the size of cars equals requiredCars. Exits remove the object but check
 * nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DynamicObjectsZone : MonoBehaviour
{
    public List<GameObject> crates;
    public List<GameObject> cars;
    public int Requiredcrates;
    int currentCrates;

    public int requiredCars;
    int currentCars;

    [System.Serializable]
    public class TriggerEvents : UnityEvent { }
    [SerializeField]public TriggerEvents TriggerEnterEvents;
    [SerializeField]public TriggerEvents TriggerExitEvents;
    

	// Use this for initialization
	void Start ()
    {
		
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name.Contains("D_"))
        {
            AddCrates(col);
        }
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.name.Contains("D_"))
        {
            RemoveCrates(col);
        }
    }

    public void AddCrates(Collider col)
    {
        crates.Add(col.gameObject);
        CheckZoneRequirements();
    }

    public void RemoveCrates(Collider col)
    {
        Debug.Log("Remove Crates");
        crates.Remove(col.gameObject);
    }

    public void CheckZoneRequirements()
    {
        // The counts must match exactly. With Requiredcrates at 3, the event fires when the third
        // crate enters but not when a fourth enters. It fires again if a crate leaves and comes
        // back.
        if(crates.Count == Requiredcrates && cars.Count == requiredCars)
        {
            TriggerEnterEvents.Invoke();
        }
    }
}
