/*
 * Pickup that adds amount to the GameManager's cash when the player enters it, then hides itself
 * and is destroyed two seconds later.
 */
using UnityEngine;

public class MoneyScript : MonoBehaviour
{
    public float amount;

    GameManager gm;
    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Player"))
        {
            gm.AddCash(amount);
            gameObject.GetComponent<Renderer>().enabled = false;
            // Turning off the collider prevents a second pickup during the two seconds before
            // destruction.
            gameObject.GetComponentInParent<Collider>().enabled = false;
            Destroy(gameObject, 2f);
        }
    }
}
