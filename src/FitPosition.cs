/*
 * Repositions an object inside the root's FitBounds box as that box scales, axis by axis.
 * StretchFIT keeps the same fraction of the box, the fixed modes keep the distance to one edge,
 * and DoNotTouch leaves the axis alone. Start records the object's place in the unscaled box;
 * Update maps it into the scaled box, both in this object's parent space. Unless doNotDestroy is
 * set, the component removes itself after three updates.
 */
using UnityEngine;

public class FitPosition : MonoBehaviour {
    public enum FitEnumX {
        StretchFIT,
        fixedLEFT,
        fixedRIGHT,
        DoNotTouch
    };
    public enum FitEnumY {
        StretchFIT,
        fixedBOTTOM,
        fixedTOP,
        DoNotTouch
    };

    public FitPosition.FitEnumX _xJob;
    public FitPosition.FitEnumY _yJob;

    Vector3 initial;

    float rcX; //relative center x
    float rcY;
    float centeredX;
    float centeredY;
    float xFromLeft, xFromRight;
    float yFromTop, yFromBottom;

    FitMenuSetup fitSetup;

    /// <summary>
    /// Ancestors between this object and the FITTING_ROOT, excluding the root; their summed local
    /// positions form hOffset.
    /// </summary>
    Transform[] parents;
    Vector2 hOffset;
    Bounds lbRaw; //local bounds derived from fit economy
    Bounds lbFry; //local bounds derived from fit economic after scaling
    Vector2 relative;

    public bool doNotDestroy;

    /// <summary>
    /// Number of Update calls before the component destroys itself when doNotDestroy is off.
    /// </summary>
    int updateCount = 3;

	void Start () {
        initParents();
        fitSetup = FitMenuSetup.getRootFitSetup(gameObject);
        updateLocalBox();

        initial = new Vector2(transform.localPosition.x, transform.localPosition.y);

        computeRelativeCoords();
        // Edge offsets used by the fixed modes; xFromRight and yFromTop are negative when the
        // object lies inside the box.
        xFromLeft = transform.localPosition.x - lbRaw.min.x;
        xFromRight = transform.localPosition.x - lbRaw.max.x;
        yFromBottom = transform.localPosition.y - lbRaw.min.y;
        yFromTop = transform.localPosition.y - lbRaw.max.y;
	}

    void computeRelativeCoords()
    {
        float cx = transform.localPosition.x;
        float cy = transform.localPosition.y;
        // Fraction of the way across the unscaled box. Example: a box from -100 to 100 and x of 50
        // give 0.75.
        float relx = (cx - lbRaw.min.x) / lbRaw.size.x;
        float rely = (cy - lbRaw.min.y) / lbRaw.size.y;

        relative = new Vector2(relx, rely);
    }

    void initParents() {
        var plist = new System.Collections.Generic.List<Transform>();
        var found = false;
        var tf = transform;
        while (!found) {
            var par = tf.parent;
            if (par == null)
                break; //we reached the root of the game
            if (par.gameObject.tag == "FITTING_ROOT") {
                found = true;
            }
            else {
                plist.Add(par);
            }
            tf = par;
        }
        parents = new Transform[plist.Count];
        for (int i = 0; i < parents.Length; ++i)
            parents[i] = plist[i];
        hOffset = new Vector2(0, 0);
        updateHOffset();
    }

    /// <summary>
    /// Adds local positions only, so mapping root coordinates into this space holds when the
    /// intermediate parents have unit scale and no rotation.
    /// </summary>
    void updateHOffset() {
        hOffset.x = 0;
        hOffset.y = 0;
        for (int i = 0; i < parents.Length; ++i) {
            hOffset.x += parents[i].localPosition.x;
            hOffset.y += parents[i].localPosition.y;
        }
    }

    void updateLocalBox() {
        updateHOffset();
        lbRaw = new Bounds();

        if (fitSetup == null) {
            // Falls back to the parent of the outermost collected ancestor, which is the tagged
            // root.
            fitSetup = parents[parents.Length - 1].parent.gameObject.GetComponent<FitMenuSetup>();
        }
        Bounds box = fitSetup.fitBounds.getBox();

        Vector3 mi = new Vector3(); mi.x = box.min.x - hOffset.x; mi.y = box.min.y - hOffset.y; mi.z = 0;
        Vector3 ma = new Vector3(); ma.x = box.max.x - hOffset.x; ma.y = box.max.y - hOffset.y; ma.z = 0;
        lbRaw.SetMinMax(mi, ma);

        lbFry = new Bounds();
        Bounds boxS = fitSetup.fitBounds.scaledBox;
        mi.x = boxS.min.x - hOffset.x; mi.y = boxS.min.y - hOffset.y; mi.z = 0;
        ma.x = boxS.max.x - hOffset.x; ma.y = boxS.max.y - hOffset.y; ma.z = 0;
        lbFry.SetMinMax(mi, ma);
    }
	
	void Update () {
        updateLocalBox();

        //computed new coordinates
        float nx = initial.x;
        switch (_xJob) {
            case FitEnumX.StretchFIT:
                // Continuing the example: a scaled box from -150 to 150 gives -150 + 300 * 0.75 =
                // 75; fixedRIGHT with xFromRight -50 gives 150 - 50 = 100.
                nx = lbFry.min.x + lbFry.size.x * relative.x;
                break;
            case FitEnumX.DoNotTouch:
                nx = transform.localPosition.x;
                break;
            case FitEnumX.fixedLEFT:
                nx = lbFry.min.x + xFromLeft;
                break;
            case FitEnumX.fixedRIGHT:
                nx = lbFry.max.x + xFromRight;
                break;
            default:
                break;
        }

        float ny = initial.y;
        switch (_yJob) {
            case FitEnumY.StretchFIT:
                ny = lbFry.min.y + lbFry.size.y * relative.y;
                break;
            case FitEnumY.DoNotTouch:
                ny = transform.localPosition.y;
                break;
            case FitEnumY.fixedTOP:
                ny = lbFry.max.y + yFromTop;
                break;
            case FitEnumY.fixedBOTTOM:
                ny = lbFry.min.y + yFromBottom;
                break;
            default:
                break;
        }

        if (fitSetup.halhPixelOffset) {
            // Snaps to a pixel center, e.g. 74.8 becomes 75.5.
            nx = Mathf.Round(nx) + 0.5f;
            ny = Mathf.Round(ny) + 0.5f;
        }
        

        transform.localPosition = new Vector3(nx, ny, transform.localPosition.z);

        if (!doNotDestroy) {
            //only do it for as long as it takes to do the initial setup
            updateCount--;
            if (updateCount <= 0) {
                // Removes only this component; the object keeps its last position.
                Destroy(this);
            }
        }
    }
}
