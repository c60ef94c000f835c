/*
 * When addIfEmpty is ticked, an editor pass prepares per-aspect-ratio layouts for every TextMesh
 * and SpriteRenderer on this object and its children. An object without a
 * LayoutByAspectRatioAdvanced gets one with three layouts, one per ASPECT_RATIO value, each
 * overriding the font size or sprite with the current one. An object that already has one gets
 * that override written into all of its existing layouts.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The values are stored as ints in aspectRatio: BASE_1024x768 is 0, ASPECT_RATIO_16x9 is 1 and
/// BASE_1280x768 is 2. Reordering them changes the stored numbers.
/// </summary>
public enum ASPECT_RATIO { BASE_1024x768, ASPECT_RATIO_16x9, BASE_1280x768 }

[ExecuteInEditMode()]
public class ScreenCreatorAddAspectAdvanced : MonoBehaviour
{
    public bool addIfEmpty = false;

    void Update()
    {
        // Cleared first so the work runs once per tick of the checkbox, even though Update runs
        // every frame in the editor.
        if (addIfEmpty)
        {
            addIfEmpty = false;
            


			// GetComponentsInChildren includes this object itself and, with no argument, skips
			// inactive children.
			TextMesh[] list = gameObject.GetComponentsInChildren<TextMesh>();
			if (list != null) {
				foreach (TextMesh t in list) {
					LayoutByAspectRatioAdvanced lByAspectRation = t.GetComponent<LayoutByAspectRatioAdvanced> ();
					if (lByAspectRation == null) {
						LayoutByAspectRatioAdvanced layoutByAspootRatio = (LayoutByAspectRatioAdvanced)t.gameObject.AddComponent (typeof(LayoutByAspectRatioAdvanced));
						layoutByAspootRatio.aspectRatioLayouts = new List<CLayoutAspectRatioAdvanced> ();

						CLayoutAspectRatioAdvanced layoutAspectRatio;

						layoutAspectRatio = new CLayoutAspectRatioAdvanced ();
						layoutAspectRatio.aspectRatio = (int)ASPECT_RATIO.BASE_1024x768;
						layoutAspectRatio.overrideMeshTextFontSize = true;
						layoutAspectRatio.meshTextFontSize = t.fontSize;
						layoutByAspootRatio.aspectRatioLayouts.Add (layoutAspectRatio);

						layoutAspectRatio = new CLayoutAspectRatioAdvanced ();
						layoutAspectRatio.aspectRatio = (int)ASPECT_RATIO.ASPECT_RATIO_16x9;
						layoutAspectRatio.overrideMeshTextFontSize = true;
						layoutAspectRatio.meshTextFontSize = t.fontSize;
						layoutByAspootRatio.aspectRatioLayouts.Add (layoutAspectRatio);

						layoutAspectRatio = new CLayoutAspectRatioAdvanced ();
						layoutAspectRatio.aspectRatio = (int)ASPECT_RATIO.BASE_1280x768;
						layoutAspectRatio.overrideMeshTextFontSize = true;
						layoutAspectRatio.meshTextFontSize = t.fontSize;
						layoutByAspootRatio.aspectRatioLayouts.Add (layoutAspectRatio);

						layoutByAspootRatio.update = true;
						layoutByAspootRatio.RemoveAfterApply = true;
					} else {
						LayoutByAspectRatioAdvanced layoutByAspootRatio = t.gameObject.GetComponent<LayoutByAspectRatioAdvanced> ();
						foreach (CLayoutAspectRatioAdvanced layoutAspectRatio in layoutByAspootRatio.aspectRatioLayouts) {
							layoutAspectRatio.overrideMeshTextFontSize = true;
							layoutAspectRatio.meshTextFontSize = t.fontSize;
						}
					}
				}
			}

			// This runs after the text pass. An object with both a TextMesh and a SpriteRenderer
			// therefore finds the component added there, takes the else branch, and gets the
			// sprite override added to those same three layouts.
			SpriteRenderer[] spList = gameObject.GetComponentsInChildren<SpriteRenderer>();
			if (list != null) {
				foreach (SpriteRenderer s in spList) {
					LayoutByAspectRatioAdvanced lByAspectRation = s.GetComponent<LayoutByAspectRatioAdvanced> ();
					if (lByAspectRation == null) {
						LayoutByAspectRatioAdvanced layoutByAspootRatio = (LayoutByAspectRatioAdvanced)s.gameObject.AddComponent (typeof(LayoutByAspectRatioAdvanced));
						layoutByAspootRatio.aspectRatioLayouts = new List<CLayoutAspectRatioAdvanced> ();

						CLayoutAspectRatioAdvanced layoutAspectRatio;

						layoutAspectRatio = new CLayoutAspectRatioAdvanced ();
						layoutAspectRatio.aspectRatio = (int)ASPECT_RATIO.BASE_1024x768;
						layoutAspectRatio.overrideSprite = true;
						layoutAspectRatio.sprite = s.sprite;
						layoutByAspootRatio.aspectRatioLayouts.Add (layoutAspectRatio);

						layoutAspectRatio = new CLayoutAspectRatioAdvanced ();
						layoutAspectRatio.aspectRatio = (int)ASPECT_RATIO.ASPECT_RATIO_16x9;
						layoutAspectRatio.overrideSprite = true;
						layoutAspectRatio.sprite = s.sprite;
						layoutByAspootRatio.aspectRatioLayouts.Add (layoutAspectRatio);

						layoutAspectRatio = new CLayoutAspectRatioAdvanced ();
						layoutAspectRatio.aspectRatio = (int)ASPECT_RATIO.BASE_1280x768;
						layoutAspectRatio.overrideSprite = true;
						layoutAspectRatio.sprite = s.sprite;
						layoutByAspootRatio.aspectRatioLayouts.Add (layoutAspectRatio);

						layoutByAspootRatio.update = true;
						layoutByAspootRatio.RemoveAfterApply = true;
					} else {
						LayoutByAspectRatioAdvanced layoutByAspootRatio = s.gameObject.GetComponent<LayoutByAspectRatioAdvanced> ();
						// Every existing layout is overwritten with the current sprite, whatever
						// its aspectRatio value.
						foreach (CLayoutAspectRatioAdvanced layoutAspectRatio in layoutByAspootRatio.aspectRatioLayouts) {
							layoutAspectRatio.overrideSprite = true;
							layoutAspectRatio.sprite = s.sprite;
						}
					}
				}
			}
			
        }
    }    
}
