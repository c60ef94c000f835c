/*
 * An editor tool. When update is ticked it walks every level under parentTransform, adds a
 * MaskLocalization to each TextMesh, and links it to that TextMesh and to any WrappingLine on the
 * same object.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class HangMaskLocalization : MonoBehaviour
{
	public Transform parentTransform;
	public bool update;

	void Update ()
	{
		if(update)
		{
			hangMasks();
			update = false;
		}	
	}

	public void hangMasks()
	{
		searchTextMesh(parentTransform);
	}

	void searchTextMesh(Transform parent)
	{
		foreach(Transform child in parent)
		{
			TextMesh text = child.GetComponent<TextMesh>();

			if(text!=null)
			{
				text.gameObject.AddComponent<MaskLocalization>();

				// GetComponent returns the first MaskLocalization on the object. That is the one
				// just added only when the object had none before.
				MaskLocalization maskLocal = text.GetComponent<MaskLocalization>();
				maskLocal.textMesh = text;
				maskLocal.searchWrappingLine();
			}
			searchTextMesh(child);
		}
	}

	/// <summary>
	/// Recursively removes MaskLocalization components. DestroyImmediate is used because deferred
	/// Destroy is not available in edit mode.
	/// </summary>
	void removeMaskLocalization(Transform parent)
	{
		foreach(Transform child in parent)
		{
			MaskLocalization text = child.GetComponent<MaskLocalization>();
			if(text!=null)
			{
				DestroyImmediate(child.GetComponent<MaskLocalization>());
			}
			removeMaskLocalization(child);
		}
	}
}
