/*
 * Sets a widget's height to the current UI camera's pixel height. When no camera is current yet,
 * it retries on each FixedUpdate until one is.
 */
using UnityEngine;

public class SideMenuBackground : MonoBehaviour {

    public UIWidget widget;

    bool updateLater = false;

    public void MatchBackgroundHeight()
    {
        Debug.Log("MatchBackgroundHeight");
        if (widget != null)
        {
            updateLater = false;
            if (UICamera.currentCamera != null)
            {
                widget.height = (int)UICamera.currentCamera.pixelHeight;
            }
            else
            {
                updateLater = true;
            }
        }
    }

    void FixedUpdate()
    {
        if (updateLater)
        {
            Debug.Log(name + " - Updated.Later");
            updateLater = false;
            MatchBackgroundHeight();
        }
    }
}
