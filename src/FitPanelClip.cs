/*
 * Once at Start, sets an NGUI panel's clip to the unscaled FitBounds box, with the center made
 * relative to the panel's local position.
 */
using UnityEngine;

public class FitPanelClip : MonoBehaviour
{
    public FitBounds clipBox;
    UIPanel panel;

	void Start () {
        panel = GetComponent<UIPanel>();

        if (panel == null || clipBox == null)
            return;

        Bounds bx = clipBox.getBox();
        float relativeX = bx.center.x - panel.transform.localPosition.x;
        float relativeY = bx.center.y - panel.transform.localPosition.y;
        float sx = bx.size.x;
        float sy = bx.size.y;

        //now set the panel clip
        panel.clipRange = new Vector4(relativeX, relativeY, sx, sy);
	}
	
	void Update () {
	    
	}
}
