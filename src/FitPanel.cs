/*
 * Scales an NGUI panel by the root fitting factors. The x position and clip offset are scaled once
 * at Start; the clip size is scaled every frame from the size captured at Start.
 */
using UnityEngine;

public class FitPanel : MonoBehaviour
{
    UIPanel panel;
    float initialClipW, initialClipH;
    FitMenuSetup fitSetup;
     
    void Start()
    {
        fitSetup = FitMenuSetup.getRootFitSetup(gameObject);

        panel = GetComponent<UIPanel>();
        initialClipW = panel.clipRange.z;
        initialClipH = panel.clipRange.w;

        transform.localPosition = new Vector3(transform.localPosition.x * fitSetup.scaleFactorX, transform.localPosition.y, transform.localPosition.z);

        var clip = new Vector4(panel.clipRange.x * fitSetup.scaleFactorX, panel.clipRange.y, initialClipW * fitSetup.scaleFactorX, initialClipH * fitSetup.scaleFactorY);
        panel.clipRange = clip;
    }
    void Update()
    {
        // Size is recomputed from the initial values, so it follows factor changes without
        // compounding.
        var clip = new Vector4(panel.clipRange.x, panel.clipRange.y, initialClipW * fitSetup.scaleFactorX, initialClipH * fitSetup.scaleFactorY);
        panel.clipRange = clip;
    }
}
