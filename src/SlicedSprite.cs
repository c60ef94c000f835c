/*
 * Draws a nine-slice sprite. The texture is cut into nine pieces once, and each frame the pieces
 * are placed and stretched to fill a box of slicedSize units. Awake creates nine SlicedFrag
 * children, each holding a sprite cut from baseTex by borders. Update rounds borders, places the
 * pieces at the box's corners, edge midpoints and centre, shifted by the anchor offset. It then
 * stretches the edge and centre pieces so the corners keep their pixel size, and applies the tint.
 * Pieces are indexed row by row from the bottom, left to right: 0 to 2 bottom, 3 to 5 middle, 6 to
 * 8 top.
 */
using UnityEngine;

public class SlicedSpriteNG : MonoBehaviour
{
    public Texture2D baseTex;

    public Vector2 slicedSize;
    /// <summary>
    /// Applied to all nine pieces each frame; its alpha is used only while usedByAlphaFader is
    /// false.
    /// </summary>
    public Color32 tint = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Corner size in texture pixels, x horizontal and y vertical, the same on both sides.
    /// </summary>
    public Vector2 borders;

    public EAnchor anchor;
    public enum EAnchor
    {
        TopLeft,
        TopCenter,
        TopRight,
        MidLeft,
        MidCenter,
        MidRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    private SlicedFrag[] frags;
    private Bounds mainBox;

    /// <summary>
    /// Awake resets this to false, so only a setUsedByAlphaFader call made after Awake turns it on.
    /// </summary>
    public bool usedByAlphaFader = false;

    void Awake()
    {
        usedByAlphaFader = false;
        mainBox = new Bounds();
        mainBox.SetMinMax(new Vector3(0, 0, 0), new Vector3(slicedSize.x, slicedSize.y, 0));

        // Pieces are cut only here, so later changes to baseTex or borders affect the scaling in
        // Update but not the sprite rectangles.
        frags = new SlicedFrag[9];

        frags[0] = new SlicedFrag(gameObject, baseTex, borders, 0);
        frags[1] = new SlicedFrag(gameObject, baseTex, borders, 1);
        frags[2] = new SlicedFrag(gameObject, baseTex, borders, 2);
        frags[3] = new SlicedFrag(gameObject, baseTex, borders, 3);
        frags[4] = new SlicedFrag(gameObject, baseTex, borders, 4);
        frags[5] = new SlicedFrag(gameObject, baseTex, borders, 5);
        frags[6] = new SlicedFrag(gameObject, baseTex, borders, 6);
        frags[7] = new SlicedFrag(gameObject, baseTex, borders, 7);
        frags[8] = new SlicedFrag(gameObject, baseTex, borders, 8);
    }

    public void setUsedByAlphaFader()
    {
        usedByAlphaFader = true;
    }

    void Update()
    {
        // Whole-pixel borders keep the stretched edge and centre sizes whole in processScale.
        borders.x = Mathf.Round(borders.x);
        borders.y = Mathf.Round(borders.y);

        float xx1 = slicedSize.x;
        float yy1 = slicedSize.y;
        float xx2 = xx1 * 0.5f;
        float yy2 = yy1 * 0.5f;

        // The anchor fractions are scaled to units; for example, MidCenter with size (200, 100)
        // gives (-100, -50), so the box spans -100..100 and -50..50 around the object's origin.
        Vector3 offsetVector = getAnchorOffset();
        offsetVector.x *= xx1;
        offsetVector.y *= yy1;

        // Each position is a box corner, edge midpoint or centre; setLocalPos then shifts it by
        // the piece's half size so the piece's outer edge lands on the box edge.
        Vector3 pos = new Vector3(-0, -0, 0);
        pos += offsetVector;
        frags[0].setLocalPos(pos);

        pos = new Vector3(xx2, -0, 0);
        pos += offsetVector;
        frags[1].setLocalPos(pos);

        pos = new Vector3(xx1, -0, 0);
        pos += offsetVector;
        frags[2].setLocalPos(pos);

        pos = new Vector3(-0, yy2, 0);
        pos += offsetVector;
        frags[3].setLocalPos(pos);

        pos = new Vector3(xx2, yy2, 0);
        pos += offsetVector;
        frags[4].setLocalPos(pos);

        pos = new Vector3(xx1, yy2, 0);
        pos += offsetVector;
        frags[5].setLocalPos(pos);

        pos = new Vector3(-0, yy1, 0);
        pos += offsetVector;
        frags[6].setLocalPos(pos);

        pos = new Vector3(xx2, yy1, 0);
        pos += offsetVector;
        frags[7].setLocalPos(pos);

        pos = new Vector3(xx1, yy1, 0);
        pos += offsetVector;
        frags[8].setLocalPos(pos);

        // Scale and colour are reapplied every frame, so inspector changes to size, borders or
        // tint show up live.
        for (int i = 0; i < frags.Length; i++)
        {
            frags[i].processScale(slicedSize, borders);
            frags[i].setColor(tint, usedByAlphaFader);
        }
    }

    /// <summary>
    /// Returns fractions of the box size: x is 0 for left, -0.5 for centre and -1 for right; y is
    /// -1 for top, -0.5 for middle and 0 for bottom. This moves the box so the named point sits at
    /// the origin; for example, TopLeft puts the box at x 0..w and y −h..0.
    /// </summary>
    private Vector3 getAnchorOffset()
    {
        Vector3 retV = new Vector3(0, 0, 0);
        switch (anchor)
        {
            case EAnchor.TopLeft:
                retV.x = 0;
                retV.y = -1;
                break;
            case EAnchor.TopCenter:
                retV.x = -0.5f;
                retV.y = -1;
                break;
            case EAnchor.TopRight:
                retV.x = -1;
                retV.y = -1;
                break;
            case EAnchor.MidLeft:
                retV.x = 0;
                retV.y = -0.5f;
                break;
            case EAnchor.MidCenter:
                retV.x = -0.5f;
                retV.y = -0.5f;
                break;
            case EAnchor.MidRight:
                retV.x = -1;
                retV.y = -0.5f;
                break;
            case EAnchor.BottomLeft:
                retV.x = 0;
                retV.y = 0;
                break;
            case EAnchor.BottomCenter:
                retV.x = -0.5f;
                retV.y = 0;
                break;
            case EAnchor.BottomRight:
                retV.x = -1;
                retV.y = 0;
                break;
        }
        return retV;
    }
}

/// <summary>
/// One of the nine pieces: a child GameObject whose SpriteRenderer shows one rectangle of the
/// texture, with a centred pivot and one pixel per unit.
/// </summary>
public class SlicedFrag
{
    public Vector3 pos;
    public Vector3 scale;
    private GameObject body;
    private SpriteRenderer render;
    /// <summary>
    /// w and h are the unscaled piece size in pixels, which equals units here; w2 and h2 are their
    /// halves, used for the offset.
    /// </summary>
    public float w;
    public float h;
    public float w2;
    public float h2;

    private Vector3 fragOffset;
    private int myIndex;

    /// <summary>
    /// The child is placed under the parent with an identity transform and on the parent's layer.
    /// With a null texture it returns early, leaving no sprite, zero size, index 0 and a zero
    /// offset, so it is scaled like a corner.
    /// </summary>
    public SlicedFrag(GameObject _parent, Texture2D s, Vector2 borders, int index)
    {
        body = new GameObject();
        body.name = "Frag" + index.ToString();
        Transform t = body.transform;
        t.parent = _parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        body.layer = _parent.layer;

        render = body.AddComponent("SpriteRenderer") as SpriteRenderer;

        if (s == null)
            return;

        render.sprite = getSpriteFragment(s, borders, index);
        w = render.sprite.rect.width;
        h = render.sprite.rect.height;

        w2 = w * 0.5f;
        h2 = h * 0.5f;
        myIndex = index;

        fragOffset = getFragOffset(myIndex);
    }

    /// <summary>
    /// Rectangles are in texture pixels with a bottom-left origin. Example with a 64×64 texture and
    /// borders (16, 16): piece 0 is (0,0,16,16), piece 4 is (16,16,32,32) and piece 8 is
    /// (48,48,16,16).
    /// </summary>
    private Sprite getSpriteFragment(Texture2D baseTex, Vector2 brds, int i)
    {
        float w = baseTex.width;
        float h = baseTex.height;
        Rect r = new Rect();

        switch (i)
        {
            case 0:
                r = new Rect(0, 0, brds.x, brds.y);
                break;
            case 1:
                r = new Rect(brds.x, 0, w - brds.x * 2, brds.y);
                break;
            case 2:
                r = new Rect(w - brds.x, 0, brds.x, brds.y);
                break;
            case 3:
                r = new Rect(0, brds.y, brds.x, h - brds.y * 2);
                break;
            case 4:
                r = new Rect(brds.x, brds.y, w - brds.x * 2, h - brds.y * 2);
                break;
            case 5:
                r = new Rect(w - brds.x, brds.y, brds.x, h - brds.y * 2);
                break;
            case 6:
                r = new Rect(0, h - brds.y, brds.x, brds.y);
                break;
            case 7:
                r = new Rect(brds.x, h - brds.y, w - brds.x * 2, brds.y);
                break;
            case 8:
                r = new Rect(w - brds.x, h - brds.y, brds.x, brds.y);
                break;
        }

        // A centred pivot and a pixelsPerUnit of 1 make the piece's unit size equal its pixel
        // size, so scale 1 keeps corners pixel-exact.
        Vector2 anchor = new Vector2(0.5f, 0.5f);

        Sprite spr = Sprite.Create(baseTex, r, anchor, 1);
        return spr;
    }

    /// <summary>
    /// Because pieces are centred, corners are shifted inward by half their size on both axes,
    /// edges only on the axis across the edge, and the centre not at all.
    /// </summary>
    private Vector3 getFragOffset(int i)
    {
        Vector3 retV = new Vector3(0, 0, 0);
        switch (i)
        {
            case 0:
                retV.x = w2;
                retV.y = h2;
                break;
            case 1:
                retV.x = 0;
                retV.y = h2;
                break;
            case 2:
                retV.x = -w2;
                retV.y = h2;
                break;
            case 3:
                retV.x = w2;
                retV.y = 0;
                break;
            case 4:
                retV.x = 0;
                retV.y = 0;
                break;
            case 5:
                retV.x = -w2;
                retV.y = 0;
                break;
            case 6:
                retV.x = w2;
                retV.y = -h2;
                break;
            case 7:
                retV.x = 0;
                retV.y = -h2;
                break;
            case 8:
                retV.x = -w2;
                retV.y = -h2;
                break;
        }
        return retV;
    }

    public void setLocalPos(Vector3 p)
    {
        p += fragOffset;

        body.transform.localPosition = new Vector3(p.x, p.y, p.z);
    }

    /// <summary>
    /// With noAlpha, only RGB comes from the tint and the renderer's current alpha is kept, so
    /// alpha set from elsewhere is not overwritten each frame; otherwise the full tint, including
    /// alpha, is applied.
    /// </summary>
    public void setColor(Color32 c, bool noAlpha)
    {
        if (noAlpha)
        {
            render.color = new Color(c.r / 255f, c.g / 255f, c.b / 255f, render.color.a);
        }
        else
        {
            render.color = c;
        }
    }

    /// <summary>
    /// Corners keep scale 1; pieces 1 and 7 stretch in x, 3 and 5 in y, and 4 in both, to fill the
    /// box minus the borders. Example with a 200×100 box, borders of 16 and a 32-pixel centre
    /// piece: x scale is (200−32)/32 = 5.25 and y scale is (100−32)/32 = 2.125.
    /// </summary>
    public void processScale(Vector2 boxSize, Vector2 bord)
    {
        switch (myIndex)
        {
            case 0:
            case 2:
            case 6:
            case 8:
                scale = new Vector3(1, 1, 1);
                break;
            case 1:
            case 7:
                // This local w2, and h2 below, hold the stretched target size and hide the
                // half-size fields of the same names.
                float w2 = boxSize.x - bord.x * 2;
                float xScale = w2 / w;
                scale = new Vector3(xScale, 1, 1);
                break;
            case 3:
            case 5:
                float h2 = boxSize.y - bord.y * 2;
                float yScale = h2 / h;
                scale = new Vector3(1f, yScale, 1);
                break;
            case 4:
                w2 = boxSize.x - bord.x * 2;
                xScale = w2 / w;
                h2 = boxSize.y - bord.y * 2;
                yScale = h2 / h;
                scale = new Vector3(xScale, yScale, 1);
                break;
        }
        body.transform.localScale = new Vector3(scale.x, scale.y, scale.z);
    }
}
