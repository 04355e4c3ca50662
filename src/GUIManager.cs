using UnityEngine;

/// <summary>
/// Shows the minimap overlay while enabled; CutSceneManager_New enables it when the intro ends.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public GameObject minimapOverlay;

    void OnEnable()
    {
        minimapOverlay.SetActive(true);
    }

    void OnDisable()
    {
        minimapOverlay.SetActive(false);
    }
}
