/*
 * An editor tool. When actionScript is ticked, each LayoutByAspectRatioAdvanced under rules gets
 * two sibling copies with the same aspectRatioLayouts. All three are set to apply and then disable
 * themselves rather than be removed. They are stored in a new LayoutRulesUnderLocalization as
 * slots 0 to 2, so that component can enable one layout per language index.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class HangRulesLayouts : MonoBehaviour
{
	public bool actionScript;
	public Transform rules;

	void Update () 
	{
		if(actionScript)
		{
			actionScript=false;
			searchTextMesh(rules);
		}
	}

	void searchTextMesh(Transform parent)
	{
		foreach(Transform child in parent)
		{
			LayoutByAspectRatioAdvanced layout = child.GetComponent<LayoutByAspectRatioAdvanced>();

			if(layout!=null)
			{
				layout.gameObject.AddComponent<LayoutRulesUnderLocalization>();

				// The original and both copies get identical settings, so whichever one
				// LayoutRulesUnderLocalization enables applies once.
				layout.update=true;
				layout.DisableAfterApply=true;
				layout.RemoveAfterApply=false;

				LayoutRulesUnderLocalization layoutUnderLocal = layout.GetComponent<LayoutRulesUnderLocalization>();
				
				LayoutByAspectRatioAdvanced layoutTwo = layout.gameObject.AddComponent<LayoutByAspectRatioAdvanced>();
				LayoutByAspectRatioAdvanced layoutThree = layout.gameObject.AddComponent<LayoutByAspectRatioAdvanced>();

				layoutTwo.aspectRatioLayouts=layout.aspectRatioLayouts;
				layoutTwo.update=true;
				layoutTwo.DisableAfterApply=true;
				layoutTwo.RemoveAfterApply=false;

				layoutThree.aspectRatioLayouts=layout.aspectRatioLayouts;
				layoutThree.update=true;
				layoutThree.DisableAfterApply=true;
				layoutThree.RemoveAfterApply=false;

				layoutUnderLocal.layouts = new LayoutByAspectRatioAdvanced[3];
				layoutUnderLocal.layouts[0] = layout;
				layoutUnderLocal.layouts[1] = layoutTwo;
				layoutUnderLocal.layouts[2] = layoutThree;

			}
			// The added components sit on the same object, not on its children, so this recursion
			// does not visit them again.
			searchTextMesh(child);
		}
	}
}
