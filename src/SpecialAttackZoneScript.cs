/*
 * Trigger zone on a child of the player that tracks what the player can act on. A tagged enemy
 * inside makes Special_button interactable and becomes currentTarget. An object whose name
 * contains D_ shows Action_button, stores currentTarget_Dynamic and sets allowPick. Exiting the
 * zone, or calling RemoveObj, undoes the pick offer unless the player is in a dynamic action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpecialAttackZoneScript : MonoBehaviour
{
    public List<string> targetTags;

    private Button Special_button;
    private Button Action_button;

    public GameObject currentTarget;
    public GameObject currentTarget_Dynamic;
    [HideInInspector]
    public GameObject Player_parent;

    public enum InteractionType { None, allowPick };
    public InteractionType interactionType;
    // Use this for initialization
    void Start()
    {
        Special_button = GameManager.GM.uicontroller.Special_button;
        Action_button = GameManager.GM.uicontroller.Action_button;

        // The zone must be parented directly to the object holding PlayerScript, which the pick
        // checks read.
        Player_parent = this.transform.parent.gameObject;
    }
    private void OnTriggerEnter(Collider col)
    {
        // A second enemy entering replaces currentTarget, and the earlier one's exit no longer
        // clears the button.
        if (targetTags.Contains(col.gameObject.tag))
        {
            if (col.gameObject.GetComponent<EnemyAI_Alternate>())
            {
                currentTarget = col.gameObject;
                Special_button.interactable = true;
            }
        }
        else
        {
            // Names are only checked when the tag is not in targetTags, so a tagged object never
            // offers a pick.
            if (col.gameObject.name.Contains("D_"))
            {
                // No pick is offered while crouching, during a dynamic action, or while another
                // pick is already on offer.
                if (interactionType != InteractionType.allowPick && !Player_parent.GetComponent<PlayerScript>().inDynamicAction && !Player_parent.GetComponent<PlayerScript>().vtdc.crouch)
                {
                    interactionType = InteractionType.allowPick;
                    Action_button.gameObject.SetActive(true);
                    currentTarget_Dynamic = col.gameObject;
                }
            }
        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject == currentTarget)
        {
            currentTarget = null;
            Special_button.interactable = false;
        }

        if (col.gameObject.name.Contains("D_"))
        {

            // During a dynamic action the offer stays up even after the object leaves.
            if (interactionType == InteractionType.allowPick && !Player_parent.GetComponent<PlayerScript>().inDynamicAction)
            {

                Action_button.gameObject.SetActive(false);
                interactionType = InteractionType.None;
                currentTarget_Dynamic = null;
            }
        }
    }
    /// <summary>
    /// Applies the same reset as leaving the zone, for callers that need to cancel the pick without
    /// a trigger exit.
    /// </summary>
    public void RemoveObj()
    {
        if (interactionType == InteractionType.allowPick && !Player_parent.GetComponent<PlayerScript>().inDynamicAction)
        {

            Action_button.gameObject.SetActive(false);
            interactionType = InteractionType.None;
            currentTarget_Dynamic = null;
        }
    }
}
