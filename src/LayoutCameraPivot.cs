/*
 * Moves a point onto an edge or corner of a screen-sized rectangle, chosen by a UIWidget.Pivot.
 * The rectangle comes either from the main camera's viewport or from two anchor transforms. Awake
 * stores the instance in the static PivotCamera, and it does so in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LayoutCameraPivot : MonoBehaviour {

	public static LayoutCameraPivot PivotCamera;
	public Transform TopRight_Anchor;
	public Transform BottomLeft_Anchor;

	public bool useAnchorsInsteadOfRatio = false;
	public float aspectRatioMultiplier = 2.3175f;

	void Awake() {
		PivotCamera = this;
	}

	public Vector3 ApplyPivot(Vector3 p, UIWidget.Pivot pivot) {
        Vector3 offset_tr, offset_bl;
        if (!useAnchorsInsteadOfRatio) 
		{
			offset_tr = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 1f, Camera.main.nearClipPlane));
			offset_bl = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 0f, Camera.main.nearClipPlane));

			offset_tr.Scale (new Vector3 (aspectRatioMultiplier, aspectRatioMultiplier, aspectRatioMultiplier));
			offset_bl.Scale (new Vector3 (aspectRatioMultiplier, aspectRatioMultiplier, aspectRatioMultiplier));
            
            // Centring the pair on its midpoint makes offset_bl equal to -offset_tr. For example,
            // scaled corners (12,6) and (-8,-6) have midpoint (2,0) and become (10,6) and
            // (-10,-6).
            Vector3 offset_delta = (offset_tr + offset_bl)/2f;
            
            offset_tr= offset_tr - offset_delta;
			offset_bl = offset_bl - offset_delta;
		}
		else
		{
			// If either anchor is missing, anchor mode is switched off for good and the call is
			// retried through the viewport branch.
			if (TopRight_Anchor == null || BottomLeft_Anchor == null)
			{
				useAnchorsInsteadOfRatio = false;
				return ApplyPivot(p, pivot);
			}

			offset_tr = TopRight_Anchor.localPosition;
			offset_bl = BottomLeft_Anchor.localPosition;
		}

		// Right and top edges add offset_tr, and left and bottom edges add offset_bl. Center
		// returns p unchanged.
		switch (pivot) {
		case UIWidget.Pivot.Center:
                break;
        case UIWidget.Pivot.Right:
                p.x += offset_tr.x;
                break;
        case UIWidget.Pivot.Left:
                p.x += offset_bl.x;
                break;
		case UIWidget.Pivot.TopLeft:
                p.x += offset_bl.x;
                p.y += offset_tr.y;
                break;
		case UIWidget.Pivot.TopRight:
                p.x += offset_tr.x;
                p.y += offset_tr.y;
                break;
		case UIWidget.Pivot.BottomLeft:
                p.x += offset_bl.x;
                p.y += offset_bl.y;
                break;
		case UIWidget.Pivot.BottomRight:
                p.x += offset_tr.x;
                p.y += offset_bl.y;
                break;
		case UIWidget.Pivot.Top:
                p.y += offset_tr.y;
                break;
		case UIWidget.Pivot.Bottom:
                p.y += offset_bl.y;
                break;
		}

        return p;
	}
}
