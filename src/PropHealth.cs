using UnityEngine;
using UnityEngine.Events;

public class PropHealth : MonoBehaviour {

	public float propHealth;
	public bool isDestroyed;
	public AudioClip hitSound;
	public GameObject hitParticle;
	public Vector3 particleOffset;

	[SerializeField]
	public TriggerEvents AfterDestroyed;
	[System.Serializable]
	public class TriggerEvents : UnityEvent {}

	void Start () {
		
	}

	/// <summary>
	/// Each hit above 1 health takes 25 and plays effects; the prop only breaks on a later call
	/// once health is 1 or below, so 100 health needs four hits and a fifth call to break.
	/// </summary>
	public void GetDamage(){
		if (!isDestroyed) {
			if (propHealth > 1f) {
				propHealth += -25f;
				Instantiate (hitParticle, transform.position + particleOffset, Quaternion.identity);
				GetComponent<AudioSource> ().PlayOneShot (hitSound);
			} else if (propHealth <= 1f && !isDestroyed) {
				propHealth = 0;
				isDestroyed = true;
				GetComponent<TweenRotation> ().enabled = true;
				AfterDestroyed.Invoke ();
			}
		}
	}
}
