/*
 * Applies the layout whose DPI range equals the value passed to NotifyAspectRatioChange to the
 * object it sits on. CLayoutDpiRange saves its range as a name string and reads it back through
 * GetDpiRange. The component hands itself to LayoutManager's Renotify on Awake, and Update
 * re-applies the chosen layout every frame while update is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON ;
using ClipperLib ;


[System.Serializable]
	public class CLayoutDpiRange : CLayoutBase
	{
		public int dpiRange ;

		public CLayoutDpiRange ()
		{
		
	}

		public override void ComposeJSON (ref JSONClass node)
		{
		base.ComposeJSON (ref node) ;

		// The range is written as the layout's Name() string, which ParseJSON converts back to a
		// number.
		node["dpiRange"] = this.Name();
}
public override void ParseJSON (JSONNode node)
		{
		base.ParseJSON (node) ;

		dpiRange = node["dpiRange"].Value.GetDpiRange() ;
	}
}

[ExecuteInEditMode]
public class LayoutByDpiRange : BaseObject
{
   private CLayoutDpiRange curDpiRangeLayout ;
	public List<CLayoutDpiRange> dpiRangeLayouts ;
	public bool update ;
public LayoutByDpiRange ()
	{
	
		}

	private void Awake ()
	{
		var lm = LayoutManager.instance ;
		lm.Renotify(this);
	}

	public override void ComposeJSON (ref JSONClass node)
	{
		base.ComposeJSON (ref node) ;

		node["update"].AsBool = update ;
		foreach(CLayoutDpiRange l in dpiRangeLayouts)
		{
			node["dpiRangeLayouts"].Add (l.Name(), l.ExportToJSON());
		}
		
	}
	public override void ParseJSON (JSONNode node)
	{
		base.ParseJSON (node) ;

		update = node["update"].AsBool; 
		var dpiRangeLayoutJson = node["dpiRangeLayouts"] ;
		if (dpiRangeLayoutJson.Count > 0)
		{
			dpiRangeLayouts = new List<CLayoutDpiRange>();
			for(int i=0 ; i < node["dpiRangeLayouts"].Count ; i++)
			{
				dpiRangeLayoutJson = node["dpiRangeLayouts"][i] ;
				CLayoutDpiRange l = new CLayoutDpiRange() ;
				l.ParseJSON(dpiRangeLayoutJson) ;
				dpiRangeLayouts.Add(l) ;
			}
		}
	}

	private void Update ()
	{
		Init() ;
		if (update)
		{
			dpiRangeLayouts.All ((l) =>
     {
     	l.selected = false ;
     	return true ;
     }) ;
			Apply() ;
		}
	}

	public void NotifyAspectRatioChange(int dpi_range) 
	{
		Init() ;

		dpiRangeLayouts.All ((l) =>
     {
     	l.selected = false ;
     	return true ;
     }) ;
		
		if (update)
		{
			// There is no fallback here: with no matching range the current layout becomes null,
			// so neither this call nor later Update calls apply anything until a matching range is
			// notified.
			curDpiRangeLayout = dpiRangeLayouts.FirstOrDefault (l => l.dpiRange == dpi_range) ;
			Apply() ;
		}
	}

	private void Apply () 
	{
		// Selected is set only when the layout's Apply reports success; there are no remove or
		// disable options in this component.
		if (curDpiRangeLayout != null && curDpiRangeLayout.Apply (this))
			curDpiRangeLayout.selected = true ; 
	}

	private void Init ()
	{
		// Creating the list here lets Update run before ParseJSON or inspector setup, and
		// hasBeenInitialized keeps each entry from being initialized twice.
		if (dpiRangeLayouts == null) { dpiRangeLayouts = new List<CLayoutDpiRange>() ; }
		
		dpiRangeLayouts.All((l) => {
			if (!l.hasBeenInitialized)
				l.Init(this) ;
			return true ;
		}) ;
	}
}
