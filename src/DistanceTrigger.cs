/*
 * When a Pedestrian-tagged collider enters, the level fails if that pedestrian is more than 20
 * units from the player; otherwise this trigger object is destroyed.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class DistanceTrigger : MonoBehaviour {
    public CustomEvents LevelFailedEvent;

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Pedestrian")
        {
            if (Vector3.Distance(col.gameObject.transform.position, GameManager.GM.player.transform.position) > 20)
            {
                LevelFailedEvent.Invoke();
            }
            else
            {
                Destroy(gameObject);
            }
            
        }
    }

   

}
