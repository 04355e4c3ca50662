using UnityEngine;

public class LerpTime : MonoBehaviour {

	float initialTimeScale;
	float finalTimeScale;
	float durationOfLerp;
	float startTime;

	public bool isLerping;

	Invector.vThirdPersonMotor thirdPersonAnimator;

	public void StartLerp(float initiaValue, float finalValue, float duration) {
		initialTimeScale = initiaValue;
		finalTimeScale = finalValue;
		durationOfLerp = duration;

		if(GameManager.GM.player){
			thirdPersonAnimator = GameManager.GM.player.GetComponent<Invector.vThirdPersonMotor>();
		}
		startTime = Time.time;

		isLerping = true;

	}

	void Update() {
		if (isLerping) {
			// Time.time is scaled, so while Time.timeScale is being lowered the lerp lasts longer
			// in real seconds.
			float timeSinceStarted = Time.time - startTime;
			float percentCompleted = timeSinceStarted / durationOfLerp;

            // With a player present, only the motor's timeScale changes. Otherwise the global
            // Time.timeScale does.
            if (GameManager.GM.player)
            {
                thirdPersonAnimator.timeScale = Mathf.Lerp(initialTimeScale, finalTimeScale, percentCompleted);
            }
            else
            {
                Time.timeScale = Mathf.Lerp(initialTimeScale, finalTimeScale, percentCompleted);
            }
			
			// Lerp clamps t, so the final value holds once percentCompleted passes 1.
			if (percentCompleted >=1) {
				isLerping = false;
			}
		}
	}

}
