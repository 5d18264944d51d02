/*
 * On a 1280x800 screen with two processor cores, switches to fullscreen at 640 wide, keeping the
 * aspect ratio.
 */
using UnityEngine;

public class LoginStartup : MonoBehaviour
{
    void Awake()
    {
	    int cx = Screen.width;
	    int cy = Screen.height;

	    if (cx == 1280 && cy == 800 && SystemInfo.processorCount == 2)
	    {
		    float xyRate = (float)cy / (float)cx;

		    // The 0.625 ratio gives 640x400.
		    Screen.SetResolution(640, (int)(640 * xyRate), true);
	    }
    }
}
