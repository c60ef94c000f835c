/*
 * Keeps a BoxCollider's x and y center and size proportional to the scale factors of the nearest
 * FITTING_ROOT ancestor, starting from the values captured at Start.
 */
using UnityEngine;

public class FitCollider : MonoBehaviour
{
    BoxCollider collider;
    public bool fitXSize = true, fitYSize = true;

    float initialXCenter, initialYCenter;
    float initialXSize, initialYSize;

    FitMenuSetup fitSetup; //root fitting

    void Awake()
    {
        fitSetup = FitMenuSetup.getRootFitSetup(gameObject);
    }

    void Start()
    {
        // Looked up again because the root tags itself in its own Awake, which may run after this
        // one.
        if (fitSetup == null)
            fitSetup = FitMenuSetup.getRootFitSetup(gameObject);
        collider = GetComponent<BoxCollider>();

        if (collider == null)
            return;

        initialXCenter = collider.center.x;
        initialYCenter = collider.center.y;
        initialXSize = collider.size.x;
        initialYSize = collider.size.y;
    }
     
    void Update()
    {
        // Scaling always starts from the captured values, so factors do not compound across
        // frames; z is kept.
        if (collider != null) {
            var xCenter = initialXCenter; var xSize = initialXSize;
            if (fitXSize) {
                xCenter *= fitSetup.scaleFactorX;
                xSize *= fitSetup.scaleFactorX;
            }
            var yCenter = initialYCenter; var ySize = initialYSize;
            if (fitYSize) {
                yCenter *= fitSetup.scaleFactorY;
                ySize *= fitSetup.scaleFactorY;
            }
            collider.center = new Vector3(xCenter, yCenter, collider.center.z);
            collider.size = new Vector3(xSize, ySize, collider.size.z);
        }
    }
}
