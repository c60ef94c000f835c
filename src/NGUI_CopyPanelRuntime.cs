/*
 * On every physics step, copies the clip position (x, y) and/or the clip size (z, w) from another
 * panel into this object's UIPanel. If either panel is missing, it disables itself.
 */
using UnityEngine;

public class NGUI_CopyPanelRuntime : MonoBehaviour 
{
	UIPanel currentPanel = null;

	public UIPanel copyFrom = null;

	public bool copyClipPos;
	public bool copyClipSize;

	void FixedUpdate () 
	{
		if (currentPanel == null) 
		{
			currentPanel = this.gameObject.GetComponent<UIPanel>();
		}

		if(copyFrom != null && currentPanel != null)
		{
			Vector4 curPanel = currentPanel.clipRange;

			if(copyClipPos)
			{
				curPanel.x = copyFrom.clipRange.x;
				curPanel.y = copyFrom.clipRange.y;
			}
			if(copyClipSize)
			{
				curPanel.z = copyFrom.clipRange.z;
				curPanel.w = copyFrom.clipRange.w;
			}

			currentPanel.clipRange = curPanel;
		}
		else
		{
			// Once disabled, it makes no further copies until it is enabled again.
			this.enabled = false;
		}
		
	}
}
