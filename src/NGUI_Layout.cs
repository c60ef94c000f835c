/*
 * Applies a saved layout to an NGUI widget: CNGUI_Layout copies each overridden property onto a
 * UIWidget and ignores any other object. NGUI_Layout also runs in edit mode, applies on Awake and
 * after JSON parsing, and when update is set it reapplies whenever the layout reports itself
 * dirty.
 */
using UnityEngine;
using SimpleJSON;

[System.Serializable]
public class CNGUI_Layout : CLayoutAdvanced
{
	protected override void ApplyInternal( System.Object o )
	{
		if ( typeof(UIWidget).IsAssignableFrom(o.GetType()) )
		{
			UIWidget widget = o as UIWidget;
			if ( overridePosition )
			{
				widget.pivot = pivot;
				widget.cachedTransform.localPosition = position;
			}
			if ( overrideRotation )
			{
				// eulerAngles sets world rotation, not rotation relative to the parent.
				widget.cachedTransform.eulerAngles = rotation;
			}
			if ( overrideScale )
			{
				widget.cachedTransform.localScale = scale;
			}
			// Text is set only when the widget's exact type is UILabel, not a subclass.
			if ( widget.GetType() == typeof(UILabel) && overrideGUIText )
			{
				((UILabel)widget).text = guiText;
			}
			if ( overrideColor )
			{
				widget.color = color;
			}
			if ( isGameObjectDisabled )
			{
				widget.gameObject.SetActive(false);
			}
		}
	}
}


[ExecuteInEditMode]
public class NGUI_Layout : BaseObject
{
	public UIWidget target;
	public CNGUI_Layout layout;
	public bool update;
	
	void Awake()
	{
		if ( target != null )
		{
			Apply();
		}
	}

	void Update()
	{
		if ( target != null )
		{
			layout.Init( target.gameObject );
			if ( update )
			{
				if ( layout.dirtyLayout )
				{
					Apply();
				}
			}
		}
	}

	void Apply()
	{
		layout.Apply( target );
	}
	
	public override void ComposeJSON ( ref JSONClass node )
	{
		base.ComposeJSON (ref node);
		
		node["layout"] = layout.ExportToJSON();
	}
	
	public override void ParseJSON ( JSONNode node )
	{
		base.ParseJSON (node);

		layout.ParseJSON( node["layout"] );

		if ( target != null )
		{
			Apply ();
		}
	}
}
