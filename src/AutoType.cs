/*
 * Each time this object is enabled, clears its Text and types out story one character every 0.03
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AutoType : MonoBehaviour
{
    public string story;

    void OnEnable ()
    {
        GetComponent<Text>().text = string.Empty;
        StartCoroutine("PlayText");
    }
    public IEnumerator PlayText()
    {
        foreach (char c in story)
        {
            GetComponent<Text>().text += c;
            yield return new WaitForSeconds(0.03f);
            
        }
    }
}
