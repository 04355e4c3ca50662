/*
 * After StartBeep, waits TimeToWait seconds, then hands the truck over to physics, launches it
 * along its up axis with a spin, and shows Fire two seconds later.
 */
using UnityEngine;
using System.Collections;

public class TruckExplode : MonoBehaviour {
	public float TimeToWait;
	private Rigidbody R_body;
	public GameObject Fire;
	public int forceFactor =7,TorqueX=7,TorqueZ=7,TorqueY;


	void Start ()
	{
		R_body=GetComponent <Rigidbody>();
	}
	public void StartBeep()
	{
		StartCoroutine ("_Wait");
	}
	IEnumerator _Wait()
	{
		yield return new WaitForSeconds (TimeToWait);
		StartCoroutine ("Car_Explosion");
	}
	IEnumerator Car_Explosion()
	{
		R_body.isKinematic = false ;
		R_body.useGravity=true;
		// VelocityChange ignores mass, so with forceFactor 7 the truck instantly gains 7 units per
		// second upward.
		R_body.AddForce(transform.up * forceFactor  , ForceMode.VelocityChange);
		R_body.AddTorque (new Vector3(TorqueX,TorqueY,TorqueZ) , ForceMode.VelocityChange);
		yield return new WaitForSeconds (2);
		if(Fire!=null)
		Fire.SetActive (true);
	}
}
