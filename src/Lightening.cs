/*
 * Flashes the scene's ambient light white and grey twice every five seconds, forever, by
 * restarting its own coroutine at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Lightening : MonoBehaviour {

	// Use this for initialization
	void Start () {
        StartCoroutine(Thunder());
	}

    IEnumerator Thunder()
    {
        // Real-time waits keep the flashes running even when Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(5);
        RenderSettings.ambientLight = Color.white;
        yield return new WaitForSecondsRealtime(0.1f);
        RenderSettings.ambientLight = Color.grey;
        yield return new WaitForSecondsRealtime(0.1f);
        RenderSettings.ambientLight = Color.white;
        yield return new WaitForSecondsRealtime(0.1f);
        RenderSettings.ambientLight = Color.grey;

        StartCoroutine("Thunder");

    }

}
