// Stand-in for NGUI 3.0 (Tasharen): UIGrid layout, scrolling panels (UIDraggablePanel, UIDragPanelContents, SpringPanel) and UIDragObject.
using System.Collections.Generic;
using UnityEngine;

// Lays its children out in cells, row by row (Horizontal) or column by column (Vertical).
public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool sorted = false;
    public bool hideInactive = true;

    // Set to have the grid reposition itself at the end of the frame.
    public bool repositionNow = false;

    public static int SortByName(Transform a, Transform b)
    {
        return string.Compare(a.name, b.name);
    }

    void Start()
    {
        Reposition();
    }

    void LateUpdate()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            if (t && (!hideInactive || NGUITools.GetActive(t.gameObject)))
                list.Add(t);
        }
        if (sorted)
            list.Sort(SortByName);

        int x = 0;
        int y = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            t.localPosition = (arrangement == Arrangement.Horizontal) ?
                new Vector3(cellWidth * x, -cellHeight * y, depth) :
                new Vector3(cellWidth * y, -cellHeight * x, depth);

            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }

        UIDraggablePanel drag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
        if (drag != null)
            drag.UpdateScrollbars(true);
    }
}

// Scrolls the contents of a clipped UIPanel on the same object: moving the transform and the clip range the opposite way.
public class UIDraggablePanel : MonoBehaviour
{
    public enum DragEffect
    {
        None,
        Momentum,
        MomentumAndSpring,
    }

    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;

    // Axes along which dragging moves the contents.
    public Vector3 scale = Vector3.one;

    UIPanel mPanel;
    Plane mPlane;
    Vector3 mLastPos;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null)
                mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    // Rectangle of all active child widgets, in the panel's space.
    public Bounds bounds
    {
        get
        {
            Transform root = transform;
            bool any = false;
            Bounds b = new Bounds();
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                if (!w.enabled)
                    continue;
                foreach (Vector3 corner in w.worldCorners)
                {
                    Vector3 p = root.InverseTransformPoint(corner);
                    p.z = 0f;
                    if (!any)
                    {
                        b = new Bounds(p, Vector3.zero);
                        any = true;
                    }
                    else
                        b.Encapsulate(p);
                }
            }
            return b;
        }
    }

    // Pulls the contents back inside the clip area: at once, or with a SpringPanel.
    public bool RestrictWithinBounds(bool instant)
    {
        UIPanel p = panel;
        if (p == null)
            return false;
        Bounds b = bounds;
        Vector3 constraint = p.CalculateConstrainOffset(b.min, b.max);
        if (scale.x == 0f)
            constraint.x = 0f;
        if (scale.y == 0f)
            constraint.y = 0f;

        if (constraint.magnitude > 0.001f)
        {
            if (!instant && dragEffect == DragEffect.MomentumAndSpring)
                SpringPanel.Begin(gameObject, transform.localPosition + constraint, 13f);
            else
                MoveRelative(constraint);
            return true;
        }
        return false;
    }

    // There are no scroll bars in this stand-in; the bounds are measured afresh whenever they are needed.
    public void UpdateScrollbars(bool recalculateBounds)
    {
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector4 cr = p.clipRange;
            cr.x -= relative.x;
            cr.y -= relative.y;
            p.clipRange = cr;
        }
        UpdateScrollbars(false);
    }

    // Press/Drag come from UIDragPanelContents on the panel's children; the touch is followed on a plane through the pressed point.
    public void Press(bool pressed)
    {
        if (!enabled || !NGUITools.GetActive(gameObject))
            return;
        if (pressed)
        {
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null)
                sp.enabled = false;
            mLastPos = UICamera.lastHit.point;
            mPlane = new Plane(transform.rotation * Vector3.back, mLastPos);
        }
        else if (restrictWithinPanel && panel != null && panel.clipping != UIDrawCall.Clipping.None)
            RestrictWithinBounds(dragEffect == DragEffect.None);
    }

    public void Drag()
    {
        if (!enabled || !NGUITools.GetActive(gameObject) || UICamera.currentCamera == null)
            return;
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
        float dist;
        if (!mPlane.Raycast(ray, out dist))
            return;
        Vector3 currentPos = ray.GetPoint(dist);
        Vector3 offset = currentPos - mLastPos;
        mLastPos = currentPos;

        Transform t = transform;
        offset = t.InverseTransformDirection(offset);
        offset.Scale(scale);
        offset = t.TransformDirection(offset);
        MoveRelative(t.InverseTransformPoint(offset) - t.InverseTransformPoint(Vector3.zero));

        if (restrictWithinPanel && panel != null && panel.clipping != UIDrawCall.Clipping.None && dragEffect != DragEffect.MomentumAndSpring)
            RestrictWithinBounds(true);
    }
}

// Put on the widgets inside a draggable panel: pressing and dragging them scrolls the panel.
public class UIDragPanelContents : MonoBehaviour
{
    public UIDraggablePanel draggablePanel;

    void Start()
    {
        if (draggablePanel == null)
            draggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
    }

    void OnPress(bool pressed)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
            draggablePanel.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
            draggablePanel.Drag();
    }
}

// Moves a panel towards target frame by frame (shifting its clip range along), then switches itself off.
public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        UIPanel panel = GetComponent<UIPanel>();
        Transform t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
        if ((after - target).sqrMagnitude < 0.01f)
        {
            after = target;
            enabled = false;
        }
        t.localPosition = after;

        Vector3 offset = after - before;
        if (panel != null)
        {
            Vector4 cr = panel.clipRange;
            cr.x -= offset.x;
            cr.y -= offset.y;
            panel.clipRange = cr;
        }
    }

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null)
            sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
}

// Drags target along a plane facing the camera. mPlane and lastRay are public in the project's copy of NGUI.
public class UIDragObject : MonoBehaviour
{
    public Transform target;
    public Vector3 scale = Vector3.one;

    public Plane mPlane;
    public Ray lastRay;

    Vector3 mLastPos;

    void OnPress(bool pressed)
    {
        if (!enabled || !NGUITools.GetActive(gameObject) || target == null || UICamera.currentCamera == null)
            return;
        if (pressed)
        {
            lastRay = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
            mLastPos = UICamera.lastHit.collider != null ? UICamera.lastHit.point : target.position;
            mPlane = new Plane(UICamera.currentCamera.transform.rotation * Vector3.back, mLastPos);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!enabled || !NGUITools.GetActive(gameObject) || target == null || UICamera.currentCamera == null)
            return;
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
        lastRay = ray;
        float dist;
        if (mPlane.Raycast(ray, out dist))
        {
            Vector3 currentPos = ray.GetPoint(dist);
            Vector3 offset = currentPos - mLastPos;
            mLastPos = currentPos;
            offset = target.InverseTransformDirection(offset);
            offset.Scale(scale);
            offset = target.TransformDirection(offset);
            target.position += offset;
        }
    }
}
