using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Passes enter and exit events from colliders with a listed tag to the triggerEnter and
/// triggerExit events. Each event runs either at once or inside a fade through black.
/// </summary>
public class Trigger_Hit : MonoBehaviour {

    public List<string> tagsToDetect = new List<string>();  // Tags that activate effects in the onTriggerEnter events.
    public bool useFade;                                    // Enables a fade effect.
    public CustomEvents triggerEnter;
    public CustomEvents triggerExit;

    // Triggers
    private void OnTriggerEnter(Collider col)
    {
        // Check for tags
        if (tagsToDetect.Contains(col.tag))
        {
            // Each qualifying collider starts its own fade coroutine, so several entering together
            // run overlapping fades.
            if (useFade)
                StartCoroutine(FadeTriggerEnter());
            else
                triggerEnter.Invoke();
        }
    }

    // Fades
    IEnumerator FadeTriggerEnter()
    {
        // The screen fades out, and after two seconds the event runs while the screen is dark,
        // before the fade back starts. WaitForSeconds uses scaled time, so at timeScale 0 this
        // waits indefinitely.
        GameManager.GM.FadeToBlack();
        yield return new WaitForSeconds(2);
        triggerEnter.Invoke();
        GameManager.GM.FadeFromBlack();
    }

    private void OnTriggerExit(Collider col)
    {
        if (tagsToDetect.Contains(col.tag))
        {
            if (useFade)
                StartCoroutine(FadeTriggerExit());
            else
                triggerExit.Invoke();
        }
    }

    IEnumerator FadeTriggerExit()
    {
        GameManager.GM.FadeToBlack();
        // Same order as the enter fade; an enter quickly followed by an exit runs both sequences
        // at the same time.
        yield return new WaitForSeconds(2);
        triggerExit.Invoke();
        GameManager.GM.FadeFromBlack();
    }

}
