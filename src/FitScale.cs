/*
 * Multiplies the object's initial x and y scale by the root fitting factors every frame,
 * optionally applying one axis's factor to both axes.
 */
using UnityEngine;

public class FitScale : MonoBehaviour
{
    public bool fitX;
    public bool fitY;
    public bool keepUniform;

    FitMenuSetup fitSetup; //root fitting

    float initialXScale, initialYScale;

    BoxCollider collider;
     
    void Awake()
    {
        initialXScale = transform.localScale.x;
        initialYScale = transform.localScale.y;
    }

    void Start()
    {
        fitSetup = FitMenuSetup.getRootFitSetup(gameObject);
    }

    void Update()
    {
        if (fitSetup == null)
            fitSetup = FitMenuSetup.getRootFitSetup(gameObject);

        if (fitSetup == null)
            return;

        if (keepUniform && fitX && fitY)
        {
            // With both axes fitted, each already gets its own factor, so the flag is cleared for
            // good.
            keepUniform = false; //because it does not make sense
        }

        float sx = initialXScale;
        float sy = initialYScale;
        // Example: initial scale (2, 2), fitX with keepUniform and factor 0.8 give (1.6, 1.6).
        if (fitX) {
            sx *= fitSetup.scaleFactorX;
            if (keepUniform)
                sy *= fitSetup.scaleFactorX;
        }
        if (fitY) {
            sy *= fitSetup.scaleFactorY;
            if (keepUniform)
                sx *= fitSetup.scaleFactorY;
        }
        transform.localScale = new Vector3(sx, sy, transform.localScale.z);
    }
}
