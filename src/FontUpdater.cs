/*
 * An editor tool. When install is ticked it walks every level under ui and gives each TextMesh
 * needFont and its renderer the chosen material. It then clears the flag so the pass runs once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FontUpdater : MonoBehaviour
{
	public Font needFont;
	public Material material;
	public bool install;
	public Transform ui;

	void Update ()
	{
		if(install)
		{
			install=false;
			searchTextMesh(ui);
		}
	}

	void searchTextMesh(Transform parent)
	{
		foreach(Transform child in parent)
		{
			TextMesh text = child.GetComponent<TextMesh>();
			if(text!=null)
			{
				text.font=needFont;
				text.gameObject.renderer.material=material; 
			}
			searchTextMesh(child);
		}
	}
}
