// Stand-in for NGUI 3.0 (Tasharen): UICamera event state, and the entry points through which the console device clicks, drags and types.
using System.Collections.Generic;
using UnityEngine;

// Put on the camera that draws the UI. The static members describe the event being handled.
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 delta;
        public GameObject current;
        public GameObject pressed;
    }

    static List<UICamera> mList = new List<UICamera>();
    static GameObject mSel;

    public static Camera currentCamera;
    public static MouseOrTouch currentTouch;
    public static RaycastHit lastHit;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static GameObject hoveredObject;
    public static UICamera current;

    // Steps in which a console drag moves from one object to the other.
    const int DragSteps = 4;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    // Changing the selection sends OnSelect(false) to the old and OnSelect(true) to the new object.
    public static GameObject selectedObject
    {
        get { return mSel; }
        set
        {
            if (mSel == value)
                return;
            GameObject old = mSel;
            mSel = value;
            if (old != null)
                Notify(old, "OnSelect", false);
            if (mSel == value && value != null)
                Notify(value, "OnSelect", true);
        }
    }

    void OnEnable()
    {
        if (!mList.Contains(this))
            mList.Add(this);
    }

    void OnDisable()
    {
        mList.Remove(this);
    }

    // The first UICamera handles events, as NGUI's event handler does; its camera is the current one between events.
    void Update()
    {
        if (mList.Count > 0 && mList[0] == this)
        {
            current = this;
            currentCamera = cachedCamera;
        }
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (NGUITools.GetActive(go))
        {
            if (obj == null)
                go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
            else
                go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }

    // A press and release on target: OnPress(true), the selection moves to it, OnPress(false), OnClick.
    public static void Click(GameObject target)
    {
        Press(target);
        Notify(target, "OnPress", false);
        Notify(target, "OnClick", null);
        currentTouch.pressed = null;
    }

    // Press on from, OnDrag in a few steps towards to, release (OnPress(false)), then OnDrop(from) on to
    // when the pointer reaches it: only an enabled collider is hit at the end of the drag. False when it is not.
    public static bool Drag(GameObject from, GameObject to)
    {
        Press(from);
        Vector2 start = currentTouch.pos;
        Vector2 end = ScreenPosition(to);
        Collider target = to.GetComponent<Collider>();
        bool reached = false;
        for (int i = 1; i <= DragSteps; ++i)
        {
            Vector2 p = Vector2.Lerp(start, end, (float)i / DragSteps);
            currentTouch.delta = p - currentTouch.pos;
            currentTouch.pos = p;
            lastTouchPosition = p;
            if (i == DragSteps && (reached = target != null && target.enabled))
                Hover(to);
            Notify(from, "OnDrag", currentTouch.delta);
        }
        Notify(from, "OnPress", false);
        if (reached)
            Notify(to, "OnDrop", from);
        currentTouch.pressed = null;
        return reached;
    }

    // Focuses the input on go (or its children) and sets its text.
    public static void Type(GameObject go, string text)
    {
        UIInput input = go.GetComponent<UIInput>();
        if (input == null)
            input = go.GetComponentInChildren<UIInput>();
        if (input == null)
            return;
        Prepare(input.gameObject);
        input.isSelected = true;
        input.value = text;
    }

    static void Press(GameObject go)
    {
        Prepare(go);
        currentTouch.pressed = go;
        Notify(go, "OnPress", true);
        selectedObject = go;
    }

    static void Prepare(GameObject go)
    {
        mList.RemoveAll(c => c == null);
        if (mList.Count > 0)
        {
            current = mList[0];
            currentCamera = current.cachedCamera;
        }
        else if (currentCamera == null)
            currentCamera = Camera.main;

        currentTouch = new MouseOrTouch();
        currentTouch.pos = ScreenPosition(go);
        lastTouchPosition = currentTouch.pos;
        Hover(go);
    }

    static void Hover(GameObject go)
    {
        currentTouch.current = go;
        hoveredObject = go;
        RaycastHit hit = new RaycastHit();
        hit.collider = go.GetComponent<Collider>();
        hit.point = go.transform.position;
        if (currentCamera != null)
            hit.distance = Vector3.Distance(currentCamera.transform.position, hit.point);
        lastHit = hit;
    }

    static Vector2 ScreenPosition(GameObject go)
    {
        if (currentCamera == null)
            return Vector2.zero;
        Vector3 p = currentCamera.WorldToScreenPoint(go.transform.position);
        return new Vector2(p.x, p.y);
    }
}
