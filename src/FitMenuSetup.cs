/*
 * Tags its object as a fitting root and, each frame, derives scale factors from the object's layer
 * and passes them to its FitBounds. Child Fit components find it through getRootFitSetup and read
 * scaleFactorX and scaleFactorY.
 */
using UnityEngine;

public class FitMenuSetup : MonoBehaviour
{
    public FitBounds fitBounds; //should be attached somewhere in this object hierarchy
    [HideInInspector]
    public float scaleFactorX = 1.0f, scaleFactorY = 1.0f; //can be used for scaling

    void Awake()
    {
        gameObject.tag = "FITTING_ROOT";
    }

    public Vector2 baseRes = new Vector2(1136, 640);
    public bool halhPixelOffset = true;


    void Start()
    {
        updateScales();
    }

    void Update()
    {
        updateScales();
    }

    /// <summary>
    /// Starts at the parent, so the object itself is never matched. Returns the first tagged
    /// ancestor's FitMenuSetup, or null if no ancestor is tagged.
    /// </summary>
    public static FitMenuSetup getRootFitSetup(GameObject go) { //root is marked using the FITTING_ROOT tag;
        FitMenuSetup fitSetup = null;
        var found = false;
        var tf = go.transform;
        while (!found) {
            var par = tf.parent;
            if (par == null)
                break; //we reached the root of the game
            if (par.gameObject.tag == "FITTING_ROOT") {
                fitSetup = par.gameObject.GetComponent<FitMenuSetup>();
                found = true;
            }
            tf = par;
        }
        return fitSetup;
    }

    void updateScales()
    {
        if (fitBounds == null)
            return;

        Bounds box = fitBounds.getBox();

        float sx = 1.0f, sy = 1.0f;
        // Layer 21 stretches the box to the right-menu width. Layer 23 compares the screen aspect
        // with baseRes, e.g. 960x640 gives 1.5 / 1.775 ≈ 0.85. Other layers keep 1, and sy is
        // always 1.
        switch (gameObject.layer) {
            case 21:
                sx = MenuParameters.sRightMenuWidth / box.size.x;
                break;
            case 23:
                    float wdRatio = LayoutManager.instance.sw / LayoutManager.instance.sh;
                    float resRatio = baseRes.x / baseRes.y; 
                sx = wdRatio / resRatio;
                break;
        }
        scaleFactorX = sx;
        scaleFactorY = sy;
        fitBounds.setScales(scaleFactorX, scaleFactorY);
    }
}
