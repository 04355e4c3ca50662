using UnityEngine;

public class CaptureScreen : MonoBehaviour
{

	// Use this for initialization
    private int screenshotNumber;
	void Start () {
	    screenshotNumber = PlayerPrefs.GetInt("Screenshot",1);
	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetKeyDown(KeyCode.K))
        {
            // A factor of 4 renders at four times screen resolution. The counter is saved so later
            // runs keep numbering instead of overwriting files.
            Application.CaptureScreenshot("Screenshot" + screenshotNumber++ + ".png", 4);
            PlayerPrefs.SetInt("Screenshot",screenshotNumber);
        }
	}
}
