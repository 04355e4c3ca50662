/*
 * Tag-filtered trigger zone that raises inspector-wired events on enter and exit, and steps a
 * dialog panel through the PointText lines. GameManager's ConversationUpdate and
 * ConversationComplete reach it through currentAreaOfBreak.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TriggerActionScript_Old : MonoBehaviour
{
    public GameObject PointUI;
    public string[] PointText;
    private int storyIndex;
    public List<string> activatorTags;
    [SerializeField]
    public TriggerEvents TriggerEnter_Events, TriggerExit_Events, Trigger_ConversationDone_OK;
    public UIController uicontroller;

    [System.Serializable]
    public class TriggerEvents : UnityEvent { }

    void Start()
    {
        uicontroller = FindObjectOfType<UIController>();

        if (PointUI)
        {
            // PointText must have at least one entry whenever PointUI is set.
            PointUI.transform.GetComponentInChildren<AutoType>().story = PointText[0]; //show first text

            PointUI.transform.Find("OK").GetComponent<Button>().interactable = true;

            // With a single line, every Next button (inactive ones included) is hidden; otherwise
            // all buttons under the panel are activated.
            if (PointText.Length == 1)
            {
                Button[] buttons = PointUI.transform.GetComponentsInChildren<Button>(true);

                foreach (Button button in buttons)
                {
                    if (button.gameObject.name == "Next")
                        button.gameObject.SetActive(false);
                }
                PointUI.transform.Find("OK").GetComponent<Button>().interactable = true;
            }
            else
            {
                Button[] buttons = PointUI.transform.GetComponentsInChildren<Button>(true);
                foreach (Button button in buttons)
                {
                    button.gameObject.SetActive(true);
                }
            }
        }
        storyIndex++;
    }

    public void UpdatePointText()
    {
        if (storyIndex < PointText.Length)
        {
            PointUI.transform.GetComponentInChildren<AutoType>().story = string.Empty;
            PointUI.transform.GetComponentInChildren<Text>().text = string.Empty;
            PointUI.transform.GetComponentInChildren<AutoType>().StopCoroutine("PlayText");
            PointUI.transform.GetComponentInChildren<AutoType>().story = PointText[storyIndex];
            PointUI.transform.GetComponentInChildren<AutoType>().StartCoroutine("PlayText");
            storyIndex++;
            if (storyIndex == PointText.Length)
            {
                PointUI.transform.Find("Next").gameObject.SetActive(false);
            }
        }
    }


    public void OnTriggerEnter(Collider col)
    {
        // Only colliders whose tag is in activatorTags raise the events; the AudioSource is
        // optional.
        if (activatorTags.Contains(col.gameObject.tag))
        {
            TriggerEnter_Events.Invoke();

            if (gameObject.GetComponent<AudioSource>())
                gameObject.GetComponent<AudioSource>().Play();
        }

    }
    public void OnTriggerExit(Collider col)
    {
        if (activatorTags.Contains(col.gameObject.tag))
        {
            TriggerExit_Events.Invoke();
        }
    }


    public void ConversationCompleted_OK()
    {
        Trigger_ConversationDone_OK.Invoke();
    }

}
