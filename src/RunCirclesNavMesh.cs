/*
 * Walks a NavMesh character through the waypoint array by retargeting AICharacterControl whenever
 * the agent is within stopping distance. In repeat mode it loops from the last waypoint back to
 * the first. Otherwise it stops at the last one, or heads to stopWaypoint and disables itself when
 * allowStop is set. triggerHit blocks further advances for two seconds after each one, so a single
 * arrival isn't counted across several physics steps.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;
using UnityStandardAssets.Characters.ThirdPerson;

public class RunCirclesNavMesh : MonoBehaviour {

	public bool repeatWaypoints = true;
	public bool destroy;
	public float speed;
	[HideInInspector]
	public float nmaStoppingDistance;
	public bool isClubDancers;
	public bool allowStop;
	public GameObject[] waypoint;
	public int previousWaypoint;
	public int currentWaypoint;
	public int stopWaypoint;
	public bool triggerHit;
	public NavMeshAgent nma;
	public AICharacterControl aicc;

	void Start () {
		nma = GetComponent<NavMeshAgent>();
		aicc = GetComponent<AICharacterControl>();
		previousWaypoint = 0;
		currentWaypoint = 0;
		nma.speed = speed;
		aicc.target = waypoint [currentWaypoint].transform;
	}

	public void isStop(bool no) {
		allowStop = no;
	}

	public void SetStopPoint(int no){
		stopWaypoint = no;
	}

	void OnEnable(){
		if (isClubDancers) {
			GetComponent<Animator> ().SetTrigger ("Run");
		}
		previousWaypoint = 0;
		currentWaypoint = 0;
		triggerHit = false;
		nma.speed = speed;
		nmaStoppingDistance = nma.stoppingDistance;
		// The inspector stopping distance is saved in nmaStoppingDistance and replaced by 1 while
		// the route runs.
		nma.stoppingDistance = 1f;
		aicc.target = waypoint [currentWaypoint].transform;
	}

	void FixedUpdate(){
		if (nma.remainingDistance <= nma.stoppingDistance) {
			if (repeatWaypoints) {
				if (!triggerHit) {
					triggerHit = true;
					// With 3 waypoints, arrivals go from 0 to 1 to 2, then back to 0; when destroy
					// is set, the object is hidden first.
					if (currentWaypoint < waypoint.Length - 1) {
						previousWaypoint = currentWaypoint;
						currentWaypoint += 1;
					} else {
						if (destroy) {
							gameObject.SetActive (false);
						}
						previousWaypoint = waypoint.Length - 1;
						currentWaypoint = 0;
					}
					aicc.target = waypoint [currentWaypoint].transform;
					if (gameObject.activeInHierarchy) StartCoroutine (ResetTriggerHit ());
				}
			} else {
				if (!triggerHit) {
					triggerHit = true;
					if (currentWaypoint < waypoint.Length - 1) {
						if (!allowStop) {
							previousWaypoint = currentWaypoint;
							currentWaypoint += 1;
							aicc.target = waypoint [currentWaypoint].transform;
							StartCoroutine (ResetTriggerHit ());
						} else if(allowStop){
							previousWaypoint = currentWaypoint;
							aicc.target = waypoint [stopWaypoint].transform;
							StartCoroutine (ResetTriggerHit ());
							this.enabled = false;
						}
					} else {
						if (destroy) {
							gameObject.SetActive (false);
						}
						aicc.target = null;
						if (gameObject.activeInHierarchy) StartCoroutine (ResetTriggerHit ());
						this.enabled = false;
						// At the end of a one-way route the target is cleared, this script is
						// disabled and the rigidbody is made kinematic.
						GetComponent <Rigidbody>().isKinematic = true;
					}
				}
			}
		}
	}

	IEnumerator ResetTriggerHit(){
		yield return new WaitForSeconds (2f);
		triggerHit = false;
	}
}
