using UnityEngine;

/// <summary>
/// On-screen stick. GetAxis gives the stick's value for "Horizontal" or "Vertical" in -1..1.
/// </summary>
public class TouchController : MonoBehaviour
{
    public float GetAxis(string axisName)
    {
        return Mathf.Clamp(Input.GetAxis(axisName), -1f, 1f);
    }
}
