using UnityEngine;

/// <summary>
/// Level-side rate-us offer, reached through the static SC_Instance set when it wakes.
/// </summary>
public class SC_Manager : MonoBehaviour
{
    public static SC_Manager SC_Instance;
    public GameObject RateUsPanel;

    void Awake()
    {
        SC_Instance = this;
    }

    /// <summary>
    /// Opens the rate-us panel on the same terms as the menu: while the offer stands and the
    /// RatePanel pref is still 0.
    /// </summary>
    public void RateUsPanelEvent()
    {
        if (MainMenuController.ShowRateUs && PlayerPrefs.GetInt("RatePanel", 0) == 0)
        {
            RateUsPanel.GetComponent<EasyTween>().OpenCloseObjectAnimation();
        }
    }
}
