/*
 * Drives a raft's rigidbody from a touch stick while the player object is active. Vertical input
 * pushes the raft forward and also drives the player's Speed animation. Horizontal input turns it,
 * and splash sounds play while it moves. Touching a LevelCompleteTarget completes the level and
 * hides the target.
 */
using UnityEngine;

public class RaftController : MonoBehaviour
{

	public TouchController leftStick;

	public GameObject player;

	private Animator playerAnimator;

	public int inputMultiplier = 100;

	public AudioClip[] splashAudio;

	private float speed;

	private Rigidbody myRigidbody;

	private AudioSource myAudio;


	private bool onShore;

	void Start()
	{
		myAudio = GetComponent<AudioSource>();
		playerAnimator = player.GetComponent<Animator>();
		myRigidbody = GetComponent<Rigidbody>();
	}

	void Update()
	{
		if (player.activeInHierarchy)
		{
			speed = leftStick.GetAxis ("Vertical");
			playerAnimator.SetFloat ("Speed", speed);

			// Force grows with frame time. Speed 1, inputMultiplier 100 and a 0.016 s frame give
			// 120 × 100 × 0.016 = 192 units of forward force for that frame.
			myRigidbody.AddRelativeForce (new Vector3 (0, 0, speed * 120 * inputMultiplier * Time.deltaTime));
			myRigidbody.AddRelativeTorque (new Vector3 (0, leftStick.GetAxis ("Horizontal") * 25 * inputMultiplier * Time.deltaTime,0));

			// A new random splash starts only after the last one ends, and only while there is
			// vertical input.
			if (!myAudio.isPlaying && speed != 0)
			{
				myAudio.PlayOneShot (splashAudio[Random.Range(0,splashAudio.Length)]);
			}
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.CompareTag ("LevelCompleteTarget"))
		{
			GameObject.Find ("GameManager").GetComponent<GameManager>().LevelComplete_Direct (1);
			// Hiding the target prevents a second completion call.
			col.gameObject.SetActive (false);
		}
	}
}
