/*
 * Ramps a time scale between two values over a span of real seconds. It acts on the player's
 * third-person motor when a player exists, and on the global Time.timeScale otherwise. StartLerp
 * sets the range and the start time, and Update applies the ramp each frame.
 */
using UnityEngine;

public class LerpTime : MonoBehaviour {

	float initialTimeScale;
	float finalTimeScale;
	float durationOfLerp;
	float startTime;

	public bool isLerping;

	Invector.vThirdPersonMotor thirdPersonMotor;

	public void StartLerp(float initialValue, float finalValue, float duration) {
		initialTimeScale = initialValue;
		finalTimeScale = finalValue;
		durationOfLerp = duration;

		if(GameManager.GM.player){
			thirdPersonMotor = GameManager.GM.player.GetComponent<Invector.vThirdPersonMotor>();
		}
		startTime = Time.unscaledTime;

		isLerping = true;

	}

	void Update() {
		if (isLerping) {
			// Unscaled time, so lowering Time.timeScale does not hold back the lerp itself.
			float timeSinceStarted = Time.unscaledTime - startTime;
			// With a duration of 2, one real second gives 0.5 and a halfway scale. Mathf.Lerp
			// clamps t above 1, so the last frame lands exactly on the final value.
			float percentCompleted = timeSinceStarted / durationOfLerp;

            if (GameManager.GM.player)
            {
                thirdPersonMotor.timeScale = Mathf.Lerp(initialTimeScale, finalTimeScale, percentCompleted);
            }
            else
            {
                Time.timeScale = Mathf.Lerp(initialTimeScale, finalTimeScale, percentCompleted);
            }
			
			if (percentCompleted >=1) {
				isLerping = false;
			}
		}
	}

}
