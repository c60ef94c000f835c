/*
 * Holds one CLayoutAspectRatio and, while update is set, applies it to this object every Update
 * and on aspect-ratio notifications. Before applying, it captures the object's transform if the
 * layout has not been initialized. It registers with LayoutManager in Awake. Its JSON stores the
 * layout under a layouts node keyed by the layout's name, and only the first entry is read back.
 */
using UnityEngine;
using System.IO;

using SimpleJSON;


using Directory = System.IO.Directory;

using Object = UnityEngine.Object;


[ExecuteInEditMode]
public class LayoutByAnyAspectRatio : BaseObject 
{
	public CLayoutAspectRatio onAspectRatioLayout;

	public bool update;

	void Awake () 
	{
		LayoutManager.instance.Renotify(this);
	}

	// \brief сливает данные в json узел
	public override void ComposeJSON(ref JSONClass node) 
	{
		base.ComposeJSON (ref node);
		
		node["update"].AsBool = update;
		
		node["layouts"].Add(onAspectRatioLayout.Name(), onAspectRatioLayout.ExportToJSON());
	}
	
	// \brief парсит данные из json узла
	public override void ParseJSON(JSONNode node) 
	{
		base.ParseJSON (node);
		
		update = node["update"].AsBool;

		int size = node["layouts"].Count;
		if (size > 0)
		{
			onAspectRatioLayout = new CLayoutAspectRatio();
			if (node["layouts"].Count > 0)
			{
				var child_node = node["layouts"][0];
				onAspectRatioLayout.ParseJSON(child_node);
			}
		}
	}
	
	void Update () 
	{
		Init();
		
		if (update)
		{
			Apply();
		}
	}
	
	public void NotifyAspectRatioChange(int aspect_ratio)
	{
		Init();
		
		if (update)
		{
			Apply();
		}
	}
		
	void Apply()
	{
		if (onAspectRatioLayout.Apply(this))
		{
			// The base Apply always returns true, so selected is set on every apply.
			onAspectRatioLayout.selected = true;
		}
	}
	
	void Init()
	{
		if (onAspectRatioLayout == null)
		{
			onAspectRatioLayout = new CLayoutAspectRatio();
		}
		if (!onAspectRatioLayout.hasBeenInitialized)
		{
			onAspectRatioLayout.Init(this);
		}
	}
}
