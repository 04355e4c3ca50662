/*
 * Public entry point that runs the EasyTween open/close animation on this same object.
 */
using UnityEngine;

public class PlayUIAnim : MonoBehaviour
{
    public float delay;
    // Use this for initialization
    void Start ()
    {
    }

    public void PlayAnim()
    {
        
        gameObject.GetComponent<EasyTween>().OpenCloseObjectAnimation();
    }
}
