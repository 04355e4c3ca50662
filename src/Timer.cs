/*
 * While enabled, counts TimeRemaining down once a second as minutes and seconds text, and invokes
 * levelFailedEvent once zero has been shown for a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{

    public Text Timer_Text;
    public int TimeRemaining;
    public CustomEvents levelFailedEvent;

    private void OnEnable()
    {
        StartCoroutine("Timer_");
    }
    private IEnumerator Timer_()
    {
        // For example 125 seconds shows as 02 : 05.
        Timer_Text.text = (TimeRemaining / 60).ToString("00") + " : " + (TimeRemaining % 60).ToString("00");
        yield return new WaitForSeconds(1);
        if (TimeRemaining <= 0)
        {
            levelFailedEvent.Invoke();
            yield break;
        }
        else
            TimeRemaining--;

        // Each tick starts a new coroutine under the same name, so StopTimer's name-based stop
        // halts whichever one is running.
        StartCoroutine("Timer_");
    }
    public void StopTimer()
    {
        StopCoroutine("Timer_");
    }

}
