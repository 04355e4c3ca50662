/*
 * Shows the entries of PointText one character at a time in a UI Text, then ends the cut scene
 * with an optional fade. OnEnable can fade in from black and starts waitToStart, which waits a
 * second, plays the tween and begins PlayText on the first entry. PlayText types the entry,
 * pauses, then calls UpdatePointText, which loads the next entry and restarts PlayText until every
 * entry has been shown. After the last entry it runs CutSceneEnd. storyIndex always holds the
 * index of the next entry to play.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CutSceneDialogues : MonoBehaviour
{
    public Text _text;
    public string[] PointText;
    int storyIndex = 0;
    string story;
    public CustomEvents CutSceneEndEvent;
    public Image FadeImage;
    public bool useFade = true;
    public bool initialFade = true;
    void OnEnable()
    {
        _text = GetComponentInChildren<Text>();
        if(initialFade)
        {
            FadeFromBlack();
        }
        StartCoroutine(waitToStart());
    }

    IEnumerator waitToStart()
    {
        yield return new WaitForSeconds(1);
        GetComponent<EasyTween>().OpenCloseObjectAnimation();
        // PointText needs at least one entry, or this index throws.
        story = PointText[0];
        storyIndex++;
        // Started by name so that UpdatePointText can stop it with StopCoroutine("PlayText").
        StartCoroutine("PlayText");
    }

    public void UpdatePointText()
    {
        if (storyIndex < PointText.Length)
        {
            story = string.Empty;
            _text.text = string.Empty;
            // Stops any typing still in progress, so a call from outside skips to the next entry
            // instead of mixing two entries in the text.
            StopCoroutine("PlayText");

           
            
                story = PointText[storyIndex];

            
            
                


                StartCoroutine("PlayText");
            storyIndex++;
        }
        else
        {


           
            StartCoroutine(CutSceneEnd());

        }

    }

    public IEnumerator PlayText()
    {
        foreach (char c in story)
        {
            _text.text += c;
            yield return new WaitForSeconds(0.03f);
        }

        // Reading pause: a 20-character entry takes about 20 × 0.03 = 0.6 s to type, then 1 s more
        // before the next entry.
        yield return new WaitForSeconds(1f);

        UpdatePointText();
    }

    IEnumerator CutSceneEnd()
    {

        if (useFade)
        {
            FadeToBlack();
            yield return new WaitForSeconds(1f);
            // Runs once the one-second fade to black has finished, then the screen fades back in.
            CutSceneEndEvent.Invoke();

            FadeFromBlack();
        }
        else
            CutSceneEndEvent.Invoke();



    }

    public void FadeToBlack()
    {
        FadeImage.color = Color.black;

        FadeImage.canvasRenderer.SetAlpha(0f);

        FadeImage.CrossFadeAlpha(1f, 1f, false);
    }

    public void FadeFromBlack()
    {
        FadeImage.color = Color.black;

        FadeImage.canvasRenderer.SetAlpha(1f);

        FadeImage.CrossFadeAlpha(0f, 1f, false);
    }
}
