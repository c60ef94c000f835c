// Stand-in for NGUI 3.0 (Tasharen): widgets (UIWidget, UILabel, UISprite, UITexture), UIPanel, UIRoot, UIStretch, UIAnchor.
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour
{
}

// Base of everything drawn: colour, size, pivot and depth. Nothing is rendered; the values are kept.
public class UIWidget : MonoBehaviour
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth = 0;
    [SerializeField] protected Material mMat;

    protected Transform mTrans;
    protected bool mChanged = true;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor != value)
            {
                mColor = value;
                mChanged = true;
            }
        }
    }

    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            color = c;
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                mChanged = true;
            }
        }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            if (mWidth != value)
            {
                mWidth = value;
                mChanged = true;
            }
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            if (mHeight != value)
            {
                mHeight = value;
                mChanged = true;
            }
        }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                mChanged = true;
            }
        }
    }

    public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

    // Fraction of the size that lies left of / below the transform's origin (0,0 is bottom-left).
    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
                mTrans = transform;
            return mTrans;
        }
    }

    public virtual Material material
    {
        get { return mMat; }
        set
        {
            if (mMat != value)
            {
                mMat = value;
                mChanged = true;
            }
        }
    }

    public virtual Texture mainTexture
    {
        get { return material != null ? material.mainTexture : null; }
        set { throw new System.NotImplementedException(GetType() + " has no mainTexture setter"); }
    }

    public bool hasChanged { get { return mChanged; } }

    public void MarkAsChanged()
    {
        mChanged = true;
    }

    // The four corners of the widget rectangle in the widget's own space: bottom-left, top-left, top-right, bottom-right.
    public Vector3[] localCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            Transform t = cachedTransform;
            for (int i = 0; i < 4; ++i)
                corners[i] = t.TransformPoint(corners[i]);
            return corners;
        }
    }

    // Geometry of the widget; the base widget draws nothing.
    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mMaxLineCount = 0;

    public string text
    {
        get { return mText; }
        set
        {
            if (value == null)
                value = "";
            if (mText != value)
            {
                mText = value;
                mChanged = true;
            }
        }
    }

    public int maxLineCount
    {
        get { return mMaxLineCount; }
        set
        {
            if (mMaxLineCount != value)
            {
                mMaxLineCount = Mathf.Max(0, value);
                mChanged = true;
            }
        }
    }
}

public class UISprite : UIWidget
{
    // A single quad covering the widget rectangle, full UV range, tinted with the widget colour.
    public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        Vector3[] c = localCorners;
        for (int i = 0; i < 4; ++i)
            verts.Add(c[i]);

        // The UVs always cover the full 0..1 texture. NGUI's UISprite takes the UV rectangle of
        // its sprite from the atlas and builds sliced, tiled or filled geometry by sprite type,
        // none of which this stub does.
        uvs.Add(new Vector2(0f, 0f));
        uvs.Add(new Vector2(0f, 1f));
        uvs.Add(new Vector2(1f, 1f));
        uvs.Add(new Vector2(1f, 0f));

        Color32 col = color;
        for (int i = 0; i < 4; ++i)
            cols.Add(col);
    }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;

    // Project addition: a mesh whose geometry replaces the quad.
    public Mesh useMesh;

    public override Texture mainTexture
    {
        get { return mTexture != null ? mTexture : base.mainTexture; }
        set
        {
            if (mTexture != value)
            {
                mTexture = value;
                mChanged = true;
            }
        }
    }
}

public class UIDrawCall
{
    public enum Clipping
    {
        None,
        HardClip,
        AlphaClip,
        SoftClip,
    }
}

// Groups widgets; with clipping on, only what lies inside clipRange (centre x, y and size z, w in the panel's space) is seen.
public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = Vector4.zero;
    [SerializeField] Vector2 mClipSoftness = new Vector2(40f, 40f);

    Transform mTrans;

    public float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    public Vector4 clipRange
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipSoftness
    {
        get { return mClipSoftness; }
        set { mClipSoftness = value; }
    }

    public Transform cachedTransform
    {
        get
        {
            if (mTrans == null)
                mTrans = transform;
            return mTrans;
        }
    }

    // Visible: panel and widget not faded out, widget enabled and active, and (when clipping) overlapping the clip area.
    public bool IsVisible(UIWidget w)
    {
        if (mAlpha < 0.001f)
            return false;
        if (w == null || !w.enabled || !NGUITools.GetActive(w.gameObject) || w.alpha < 0.001f)
            return false;
        if (mClipping == UIDrawCall.Clipping.None)
            return true;

        Vector3[] corners = w.worldCorners;
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        for (int i = 0; i < 4; ++i)
        {
            Vector3 p = cachedTransform.InverseTransformPoint(corners[i]);
            minX = Mathf.Min(minX, p.x);
            minY = Mathf.Min(minY, p.y);
            maxX = Mathf.Max(maxX, p.x);
            maxY = Mathf.Max(maxY, p.y);
        }
        Vector4 cr = mClipRange;
        float hw = cr.z * 0.5f;
        float hh = cr.w * 0.5f;
        return maxX >= cr.x - hw && minX <= cr.x + hw && maxY >= cr.y - hh && minY <= cr.y + hh;
    }

    // Offset that brings the rectangle min..max (panel space) inside the clip area, as far as it fits.
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector4 cr = mClipRange;
        Vector2 minArea = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
        Vector2 maxArea = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
        if (mClipping == UIDrawCall.Clipping.SoftClip)
        {
            minArea += mClipSoftness;
            maxArea -= mClipSoftness;
        }
        return NGUIMath.ConstrainRect(min, max, minArea, maxArea);
    }
}

public class UIRoot : MonoBehaviour
{
    static List<UIRoot> mRoots = new List<UIRoot>();

    /// <summary>
    /// This value is only stored here. NGUI's UIRoot uses it when it sets its transform's scale
    /// each frame, which this stub never does.
    /// </summary>
    public int manualHeight = 720;

    void OnEnable()
    {
        if (!mRoots.Contains(this))
            mRoots.Add(this);
    }

    void OnDisable()
    {
        mRoots.Remove(this);
    }

    // BroadcastMessage to every UI hierarchy (used for "OnLocalize").
    public static void Broadcast(string funcName, object param)
    {
        foreach (UIRoot root in mRoots.ToArray())
        {
            if (root != null)
                root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class UIStretch : MonoBehaviour
{
    /// <summary>
    /// Only the field exists here. NGUI's UIStretch resizes its object each frame by this fraction
    /// of its container, while this stub changes nothing.
    /// </summary>
    public Vector2 relativeSize = Vector2.one;
}

public class UIAnchor : MonoBehaviour
{
    /// <summary>
    /// Only the field exists here. NGUI's UIAnchor keeps moving its object to a side of the screen
    /// or container, shifted by this fraction, while this stub never moves anything.
    /// </summary>
    public Vector2 relativeOffset = Vector2.zero;
}

static class NGUIMath
{
    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        Vector2 v = Vector2.zero;
        if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
            v.x = 0.5f;
        else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
            v.x = 1f;
        if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
            v.y = 0.5f;
        else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
            v.y = 1f;
        return v;
    }

    public static Vector3 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        Vector3 offset = Vector3.zero;
        float contentX = maxRect.x - minRect.x;
        float contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x;
        float areaY = maxArea.y - minArea.y;

        // Content larger than the area may move so far that its edge reaches the area's opposite edge.
        if (contentX > areaX)
        {
            float diff = contentX - areaX;
            minArea.x -= diff;
            maxArea.x += diff;
        }
        if (contentY > areaY)
        {
            float diff = contentY - areaY;
            minArea.y -= diff;
            maxArea.y += diff;
        }

        if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
        return offset;
    }

    // NGUI's frame-rate independent spring: the same result as lerping by strength/1000 once per millisecond.
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
    {
        if (deltaTime > 1f)
            deltaTime = 1f;
        int ms = Mathf.RoundToInt(deltaTime * 1000f);
        float t = 1f - Mathf.Pow(1f - Mathf.Clamp01(0.001f * strength), ms);
        return Vector3.Lerp(from, to, t);
    }
}
