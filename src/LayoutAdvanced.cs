/*
 * Runs in edit and play mode and applies a CLayoutAdvanced to a target object. It applies on Awake
 * and Start, once from Update when update is set and the layout is dirty, on aspect-ratio
 * notifications, and after parsing JSON. Setting reinit clears hasBeenInitialized, so the next
 * Update recaptures the target's transform.
 */
using UnityEngine;
using System.IO;

using SimpleJSON;


using Directory = System.IO.Directory;

using Object = UnityEngine.Object;

[ExecuteInEditMode]
public class LayoutAdvanced : BaseObject 
{
	public BaseObject target;
	public CLayoutAdvanced layout;

	public bool update;
	public bool reinit;

	public bool notifyOnAspectRatioChange;

	bool alreadyApplied;

	void OnEnable()
	{
		LayoutManager.instance.Renotify(this);
	}

	void Awake () 
	{
		if (target != null)
		{
			Apply();
		}
	}

	void Start() 
	{
		if (target != null)
		{
			Apply();
		}
	}

	void Update () 
	{
		if (target != null)
		{
			layout.Init(target.gameObject);
			
			// alreadyApplied limits this Update-driven apply to once per component.
			if (!alreadyApplied && update && layout.dirtyLayout)
			{
				alreadyApplied = true;
				Apply();
			}
		}
		if (reinit)
		{
			reinit = false;
			layout.hasBeenInitialized = false;
		}
	}

	public void NotifyAspectRatioChange(int aspect_ratio)
	{
		if (target != null)
		{
			Init();
			if (update)
			{
				Apply();
			}
		}
	}

	void Apply()
	{
		if (enabled)
		{
			layout.Apply(target);
		}
	}

	void Init()
	{
		if (layout == null)
		{
			layout = new CLayoutAdvanced();
		}
		if (!layout.hasBeenInitialized)
		{
			layout.Init(target);
		}
	}

	// \brief сливает данные в json узел
	public override void ComposeJSON(ref JSONClass node) 
	{
		base.ComposeJSON (ref node);

		node["layout"] = layout.ExportToJSON();
	}

	// \brief парсит данные из json узла
	public override void ParseJSON(JSONNode node) 
	{
		base.ParseJSON (node);

		layout.ParseJSON(node["layout"]);
		
		if (target != null)
		{
			Apply();
		}
	}
}
