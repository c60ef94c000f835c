/*
 * Defines a rectangle from the local positions of child transforms named min and max. Each frame
 * it scales that rectangle about a chosen anchor, using factors set by the owning FitMenuSetup.
 * Other fitting components read the unscaled box through getBox and the scaled one through
 * scaledBox.
 */
using UnityEngine;
using System.Linq;


public class FitBounds : MonoBehaviour {
    public enum EAnchor {
        SameAsOriginal,

        BottomLeft,
        BottomCenter,
        BottomRight,

        MidLeft,
        MidCenter,
        MidRight,

        TopLeft,
        TopCenter,
        TopRight
    }

    /// <summary>
    /// Point the box is scaled about; SameAsOriginal uses the local origin (0, 0).
    /// </summary>
    public EAnchor anchor = EAnchor.SameAsOriginal;

    Bounds box;
    Vector2 scales;

    [HideInInspector]
    public Bounds scaledBox;

    void Awake() {
        var children = GetComponentsInChildren<Transform>();
        scales = new Vector2(1, 1); //default

        // GetComponentsInChildren includes this object's own transform, so fewer than three means
        // min and max cannot both be present; box then stays empty at the origin.
        if (children.Length<3) {
            return;
        }

        // All serves only as a loop, since each lambda returns true. The min pass runs first, so
        // max is added to a box that already starts at min.
        children.All(t => {
            if (t.gameObject.name == "min")
                box = new Bounds(t.localPosition, Vector3.zero); 
            return true;
        });

        children.All(t => {
            if (t.gameObject.name == "max")
                box.Encapsulate(t.localPosition);
            return true; //continue to next transform in children
        });
    }

    public void setScales(float sx, float sy) {
        scales.x = sx;
        scales.y = sy;
    }

    void Update() {
        computeScaledBox();
    }

    void computeScaledBox() {
        Vector2 anchorPoint = getAnchorPoint();
        // Each edge moves away from the anchor by the scale. Example: x from 0 to 100 with scale
        // 1.5 gives 0 to 150 for MidLeft, and -25 to 125 for MidCenter.
        Vector3 mi = new Vector3((box.min.x - anchorPoint.x) * scales.x + anchorPoint.x, (box.min.y - anchorPoint.y) * scales.y + anchorPoint.y, 0.0f);
        Vector3 ma = new Vector3((box.max.x - anchorPoint.x) * scales.x + anchorPoint.x, (box.max.y - anchorPoint.y) * scales.y + anchorPoint.y, 0.0f);
        scaledBox = new Bounds();
        scaledBox.SetMinMax(mi, ma);
    }

    Vector2 getAnchorPoint() {
        Vector2 res = new Vector2(0, 0); //EAnchor.SameAsOriginal
        switch (anchor) {
            case EAnchor.SameAsOriginal:
                break;

            case EAnchor.TopLeft:
                res.x = box.min.x;
                res.y = box.max.y;
                break;
            case EAnchor.TopCenter:
                res.x = box.center.x;
                res.y = box.max.y;
                break;
            case EAnchor.TopRight:
                res.x = box.max.x;
                res.y = box.max.y;
                break;

            case EAnchor.MidLeft:
                res.x = box.min.x;
                res.y = box.center.y;
                break;
            case EAnchor.MidCenter:
                res.x = box.center.x;
                res.y = box.center.y;
                break;
            case EAnchor.MidRight:
                res.x = box.max.x;
                res.y = box.center.y;
                break;

            case EAnchor.BottomLeft:
                res.x = box.min.x;
                res.y = box.min.y;
                break;
            case EAnchor.BottomCenter:
                res.x = box.center.x;
                res.y = box.min.y;
                break;
            case EAnchor.BottomRight:
                res.x = box.max.x;
                res.y = box.min.y;
                break;
        }
        return res;
    }

    public Bounds getBox() {
        return box;
    }
}
