/*
 * Classifies the screen by aspect ratio, pixel resolution, dpi and physical diagonal against
 * editable threshold lists, and pushes the chosen list index to the layout components in the
 * scene. EditorUpdate is the hub: it reads the pixel size from a camera and the dpi from the
 * screen, derives inches, runs the searches, and notifies each layout group whose index moved or
 * when the raw size changed. Every Get...Number search returns the first matching entry and flags
 * only that one as selected. It returns -1 when the list is null or nothing matches, and -2 when
 * the search throws. The lists round-trip through JSON, and Renotify forces or replays
 * notifications.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One aspect-ratio entry. A screen matches it when the screen's width/height ratio lies within
/// LayoutManager.threshold of w/h.
/// </summary>
[System.Serializable]
public class CLayoutAspectRatioParam : CBaseExport
{
	[HideInInspector]public bool selected = false;
	public float w = 0f;
	public float h = 0f;
	public float dpi = 0f;

	/// <summary>
	/// The ratio is computed on every read, and the setter ignores assignments. An h of 0 gives
	/// infinity or NaN instead of throwing, and such a value never passes the threshold test.
	/// </summary>
	public float ratio { 
		get {
			return w/h;
		}
		private set {
		}
	}

	public override void ComposeJSON(ref JSONClass node)
	{
		base.ComposeJSON (ref node);
		node ["w"].AsFloat = w;
		node ["h"].AsFloat = h;
		node ["dpi"].AsFloat = dpi;
	}

	public override void ParseJSON(JSONNode node)
	{
		base.ParseJSON (node);
		w = node["w"].AsFloat;
		h = node["h"].AsFloat;
		dpi = node["dpi"].AsFloat;
	}
}

/// <summary>
/// One resolution entry. It matches when w and h are both at most the screen's pixel size, and a
/// value below 1 matches any size on that axis.
/// </summary>
[System.Serializable]
public class CLayoutResolutionRangeParam : CBaseExport
{
	[HideInInspector]public bool selected = false;
	public float w = 0f;
	public float h = 0f;

	public override void ComposeJSON(ref JSONClass node)
	{
		base.ComposeJSON (ref node);
		node ["w"].AsFloat = w;
		node ["h"].AsFloat = h;
	}
	
	public override void ParseJSON(JSONNode node)
	{
		base.ParseJSON (node);
		w = node["w"].AsFloat;
		h = node["h"].AsFloat;
	}
}

/// <summary>
/// One dpi entry. It matches when its dpi is at most the screen's dpi.
/// </summary>
[System.Serializable]
public class CLayoutDpiRangeParam : CBaseExport
{
	[HideInInspector]public bool selected = false;
	public float dpi = 0f;

	public override void ComposeJSON(ref JSONClass node)
	{
		base.ComposeJSON (ref node);
		node ["dpi"].AsFloat = dpi;
	}
	
	public override void ParseJSON(JSONNode node)
	{
		base.ParseJSON (node);
		dpi = node["dpi"].AsFloat;
	}
}

/// <summary>
/// One diagonal entry, in inches. It matches when the screen's diagonal is at least this value.
/// </summary>
[System.Serializable]
public class CLayoutDiagonalRangeParam : CBaseExport
{
	[HideInInspector]public bool selected = false;
	public float diagonal = 0f;
	
	public override void ComposeJSON(ref JSONClass node)
	{
		base.ComposeJSON (ref node);
		node ["diagonal"].AsFloat = diagonal;
	}
	
	public override void ParseJSON(JSONNode node)
	{
		base.ParseJSON (node);
		diagonal = node["diagonal"].AsFloat;
	}
}

/// <summary>
/// An entry that needs both conditions at once: a diagonal no larger than the screen's, and an
/// aspect ratio within threshold of w/h.
/// </summary>
[System.Serializable]
public class CLayoutDiagonalRangeAndAspectRatioParam : CBaseExport
{
	[HideInInspector]public bool selected = false;
	public float w = 0f;
	public float h = 0f;
	public float diagonal = 0f;
	
	public float ratio { 
		get {
			return w/h;
		}
		private set {
		}
	}
	
	public override void ComposeJSON(ref JSONClass node)
	{
		base.ComposeJSON (ref node);
		node ["w"].AsFloat = w;
		node ["h"].AsFloat = h;
		node ["diagonal"].AsFloat = diagonal;
	}
	
	public override void ParseJSON(JSONNode node)
	{
		base.ParseJSON (node);
		w = node["w"].AsFloat;
		h = node["h"].AsFloat;
		diagonal = node["diagonal"].AsFloat;
	}
}

[System.Serializable]
public class CSiezesForEditor
{
	[HideInInspector]public string ElementName = "ElementName";
	public string Name;
	public float Sw;
	public float Sh;
	public float Dpi;
	public bool Apply;
	[HideInInspector]public bool ShowName = true;

	/// <summary>
	/// Builds the editor label. For example, Name "Tab", Sw 2048, Sh 1536, a 4:3 parameter and Dpi
	/// 264 give "Tab [2048x1536 4:3 | 264]".
	/// </summary>
	public void UpdateName(CLayoutAspectRatioParam prm)
	{
		ElementName = Name + " [" + Sw + "x" + Sh + " " + prm.w + ":" + prm.h + " | " + Dpi + "]";
	}
}

[System.Serializable]
public class CEmulateFamiles
{
	public string Name;
	public List<CSiezesForEditor> Devices;
}

[ExecuteInEditMode]
public class LayoutManager : BaseObject
{
	private static LayoutManager m_instance;
	
	public Camera defaultCamera;

	//aspeсt ratios
	public List<CLayoutAspectRatioParam> aspectRatios;
	//resolutions
	public List<CLayoutResolutionRangeParam> resolutionRanges;
	public List<CLayoutDpiRangeParam> dpiRanges;
	public List<CLayoutDiagonalRangeParam> diagonalRanges;
	public List<CLayoutDiagonalRangeAndAspectRatioParam> diagonalRangesAndAspectRatio;
	
	/// <summary>
	/// The current index is the one chosen by the last EditorUpdate, and the previous index is the
	/// one chosen before it. A difference between the two is what triggers notifications.
	/// </summary>
	private int currentAspectRatio;
	private int previousAspectRatio;
	
	private int currentResolution;
	private int previousResolution;
	
	private int currentDpi;
	private int previousDpi;
	
	private int currentDiagonal;
	private int previousDiagonal;
	
	/// <summary>
	/// Set when the camera size or dpi differs from the last update. Each notification block that
	/// runs also sets it, so every later block in EditorUpdate runs too.
	/// </summary>
	private bool resolutionChanged;
	
	private CLayoutAspectRatioParam iterator;
	private CLayoutResolutionRangeParam iteratorResolution;
	private CLayoutDpiRangeParam iteratorDpi;
	private CLayoutDiagonalRangeParam iteratorDiagonal;
	private CLayoutDiagonalRangeAndAspectRatioParam iteratorDiagonalAndAspect;
	
	/// <summary>
	/// The largest ratio difference that still counts as a match. For example, 16:10 (1.6) against
	/// a 16:9 entry (1.778) differs by 0.178 and fails.
	/// </summary>
	public float threshold = 0.01f;
	public float defaultDpi = 96f;
	
	/// <summary>
	/// Written by EditorUpdate: pixel width and height from the camera, and the effective dpi. The
	/// inch fields are derived from these.
	/// </summary>
	public float sw;
	public float sh;
	public float dpi;
	
	public bool simulateResolution = false;
	public float simulateResW = 2048f;
	public float simulateResH = 1536f;

	public List<CEmulateFamiles> Emulates;

	public float sw_inch;
	public float sh_inch;
	public float sd_inch;

	/// <summary>
	/// Finds the scene's LayoutManager on first access and caches it, creating a GameObject with
	/// one if none exists. With more than one in the scene it logs an error and returns null
	/// without caching, so each access searches again.
	/// </summary>
	public static LayoutManager instance{
		get{
			if( m_instance == null )
			{
				object[] tmpLayoutManagerCollection = FindObjectsOfType(typeof( LayoutManager ));
				if( tmpLayoutManagerCollection.Length > 1 )
				{
					Debug.LogError( "Scene should have only one LayoutManager scripts, but not " + tmpLayoutManagerCollection.Length + ", delete some." );
					return null; 
				}
				
				m_instance = (LayoutManager)FindObjectOfType( typeof(LayoutManager) );
				
				if( m_instance == null ){
					GameObject container = new GameObject( "LayoutManager" );
					m_instance = container.AddComponent<LayoutManager>();
				}
				else
				{
					m_instance.gameObject.name = "LayoutManager";
				}
			}
			
			return m_instance;
		}
	}

	void Awake()
	{
		Debug.Log ("LayoutManager: " + instance);
		Application.targetFrameRate = 60;

		// These searches use the sw, sh and dpi values saved on the component. EditorUpdate then
		// refreshes those values from the camera and recomputes, and RegisterUpdate runs
		// EditorUpdate a second time.
		currentAspectRatio = GetAspectRatioNumber ();
		currentResolution = GetResolutionRangeNumber ();
		currentDpi = GetDpiRangeNumber ();
		EditorUpdate ();
		RegisterUpdate ();
	}

	void Start()
	{
		// Resetting previousResolution to -1 makes the resolution group notify whenever a range
		// matches. Through the resolutionChanged cascade, the dpi and diagonal groups are then
		// notified as well.
		previousResolution = -1;
		EditorUpdate ();

		TestFlightUnity.PassCheckpoint ("Resolution: " + sw + "*" + sh);
		TestFlightUnity.PassCheckpoint ("Dpi: " + dpi);
		TestFlightUnity.PassCheckpoint ("Diagonal: " + sd_inch);
		TestFlightUnity.PassCheckpoint ("Device: " + SystemInfo.deviceModel);
	}

	public string GetName_AspectRatio(int num)
	{
		// Indices of -1 and -2, and any index out of range, give "Not found".
		if (num >= 0 && num < aspectRatios.Count)
			return aspectRatios [num].Name ();
		return "Not found";
	}

	public string GetName_ResolutionRange(int num)
	{
		if (num >= 0)
		{
			// Labels a band running from entry num to entry num+1. The last entry gets a trailing
			// "+".
			if (num+1 < resolutionRanges.Count)
				return resolutionRanges [num].Name () + " - " + resolutionRanges [num+1].Name () + " pixels";
			if (num < resolutionRanges.Count)
				return resolutionRanges [num].Name () + "+ pixels";
		}
		return "Not found";
	}

	public string GetName_DpiRange(int num)
	{
		if (num >= 0 && num < dpiRanges.Count)
		{
			// Labels a band from entry num up to entry num-1, and index 0 is the open-ended top
			// band. This matches the first-match search in GetDpiRangeNumber when the list runs
			// from the highest dpi to the lowest.
			if (num-1 >= 0)
				return dpiRanges [num].Name () + " - " + dpiRanges [num-1].Name () + " dpi";
			else return dpiRanges [num].Name () + "+ dpi";
		}
		return "Not found";
	}

	public string GetName_DiagonalRange(int num)
	{
		if (num >= 0 && num < diagonalRanges.Count)
		{
			if (num-1 >= 0)
				return diagonalRanges [num].Name () + " - " + diagonalRanges [num-1].Name () + " inch";
			else return diagonalRanges [num].Name () + "+ inch";
		}
		return "Not found";
	}

	public string GetName_DiagonalRangeAndAspectRatio(int num)
	{
		if (num >= 0 && num < diagonalRangesAndAspectRatio.Count)
		{
			if (num-1 >= 0)
				return diagonalRangesAndAspectRatio [num].Name () + " - " + diagonalRangesAndAspectRatio [num-1].Name () + " inch";
			else return diagonalRangesAndAspectRatio [num].Name () + "+ inch";
		}
		return "Not found";
	}
	
	private void RegisterUpdate()
	{
		EditorUpdate();
	}

	public override void ComposeJSON(ref JSONClass node)
	{
		base.ComposeJSON (ref node);
		// Each list becomes a JSON object whose entries are keyed by Name(). ParseJSON reads them
		// back by position.
		foreach (var item in aspectRatios) {
			node["aspectRatios"].Add(item.Name(), item.ExportToJSON());
		}
		
		foreach (var item in resolutionRanges) {
			node["resolutionRanges"].Add(item.Name(), item.ExportToJSON());
		}

		foreach (var item in dpiRanges) {
			node["dpiRanges"].Add(item.Name(), item.ExportToJSON());
		}

		foreach (var item in diagonalRanges) {
			node["diagonalRanges"].Add(item.Name(), item.ExportToJSON ());
		}

		foreach (var item in diagonalRangesAndAspectRatio) {
			node["diagonalRangesAndAspectRatio"].Add(item.Name(), item.ExportToJSON());
		}
	}
	
	public override void ParseJSON(JSONNode node)
	{
		base.ParseJSON (node);
		
		var nodes = node["aspectRatios"];
		// A list is replaced only when its JSON node has entries. A missing or empty node leaves
		// the current list untouched.
		if (nodes.Count > 0)
		{
			aspectRatios = new List<CLayoutAspectRatioParam>();
			for (int i=0; i<node["aspectRatios"].Count; ++i)
			{
				nodes = node["aspectRatios"][i];
				CLayoutAspectRatioParam newElem = new CLayoutAspectRatioParam();
				newElem.ParseJSON(nodes);
				aspectRatios.Add(newElem);
			}
		}

		nodes = node["resolutionRanges"];
		if (nodes.Count > 0)
		{
			resolutionRanges = new List<CLayoutResolutionRangeParam>();
			for (int i=0; i<node["resolutionRanges"].Count; ++i)
			{
				CLayoutResolutionRangeParam newElem = new CLayoutResolutionRangeParam();
				newElem.ParseJSON(node["resolutionRanges"][i]);
				resolutionRanges.Add(newElem);
			}
		}

		nodes = node["dpiRanges"];
		if (nodes.Count > 0)
		{
			dpiRanges = new List<CLayoutDpiRangeParam>();
			for (int i=0; i<node["dpiRanges"].Count; ++i)
			{
				CLayoutDpiRangeParam newElem = new CLayoutDpiRangeParam();
				newElem.ParseJSON(node["dpiRanges"][i]);
				dpiRanges.Add(newElem);
			}
		}

		nodes = node["diagonalRanges"];
		if (nodes.Count > 0)
		{
			diagonalRanges = new List<CLayoutDiagonalRangeParam>();
			for (int i=0; i<node["diagonalRanges"].Count; ++i)
			{
				CLayoutDiagonalRangeParam newElem = new CLayoutDiagonalRangeParam();
				newElem.ParseJSON(node["diagonalRanges"][i]);
				diagonalRanges.Add(newElem);
			}
		}

		nodes = node["diagonalRangesAndAspectRatio"];
		if (nodes.Count > 0)
		{
			diagonalRangesAndAspectRatio = new List<CLayoutDiagonalRangeAndAspectRatioParam>();
			for (int i=0; i<node["diagonalRangesAndAspectRatio"].Count; ++i)
			{
				CLayoutDiagonalRangeAndAspectRatioParam newElem = new CLayoutDiagonalRangeAndAspectRatioParam();
				newElem.ParseJSON(node["diagonalRangesAndAspectRatio"][i]);
				diagonalRangesAndAspectRatio.Add(newElem);
			}
		}
	}

	//ASPECT RATIO
	public int GetAspectRatioNumber()
	{
		if (aspectRatios == null)
			return -1;

		// Any exception in the search, for example from a null entry in the list, turns into a
		// return of -2.
		try
		{
			CLayoutAspectRatioParam currentRatio = new CLayoutAspectRatioParam();
			currentRatio.w = sw;
			currentRatio.h = sh;
			currentRatio.dpi = Screen.dpi;

			int i;
			int result = -1;
			
			for (i=0; i<aspectRatios.Count; ++i)
			{
				iterator = (CLayoutAspectRatioParam)aspectRatios[i];
				
				// The flag is cleared on every entry, even after a match, so at most one entry
				// ends up selected.
				iterator.selected = false;
				
				// Only the first entry within threshold is taken. A 2048x1536 screen has ratio
				// 1.333, so a 4:3 entry matches with a difference of 0, while a 16:9 entry (1.778)
				// is skipped.
				if (result < 0 && Mathf.Abs(iterator.ratio - currentRatio.ratio) < threshold)
				{
					result = i;
					iterator.selected = true;
				}
			}
			return result;
		}
		catch{return -2;}
	}

	//RESOLUTION RANGE
	public int GetResolutionRangeNumber()
	{
		if (resolutionRanges == null)
			return -1;

		try
		{
			CLayoutResolutionRangeParam currentRatio = new CLayoutResolutionRangeParam();
			currentRatio.w = sw;
			currentRatio.h = sh;

			int i;
			int result = -1;
			
			for (i=0; i<resolutionRanges.Count; ++i)
			{
				iteratorResolution = resolutionRanges[i];
				
				iteratorResolution.selected = false;
				
				if (result < 0)
				{
					// Neither size of the entry may exceed the screen's, and a size below 1 means
					// no limit. For example, with entries 2048x1536, 1024x768 and 0x0 on a
					// 1280x800 screen, the first fails on width, so index 1 is returned.
					if ((iteratorResolution.w <= currentRatio.w || iteratorResolution.w < 1) && (iteratorResolution.h <= currentRatio.h || iteratorResolution.h < 1))
					{		
						result = i;
						iteratorResolution.selected = true;
					}
				}
			}
			return result;
		}
		catch{return -2;}
	}

	//DPI RANGE
	public int GetDpiRangeNumber()
	{
		if (dpiRanges == null)
			return -1;

		try
		{
			CLayoutDpiRangeParam currentRatio = new CLayoutDpiRangeParam();
			currentRatio.dpi = dpi;

			int i;
			int result = -1;
			
			for (i=0; i<dpiRanges.Count; ++i)
			{
				iteratorDpi = dpiRanges[i];
				
				iteratorDpi.selected = false;
				
				// The first entry whose dpi does not exceed the screen's wins. For example,
				// entries 320, 240 and 160 with a screen at 264 dpi give index 1.
				if (result < 0 && iteratorDpi.dpi <= currentRatio.dpi)
				{
					result = i;
					iteratorDpi.selected = true;
				}
			}
			return result;
		}
		catch{return -2;}
	}

	//DIAGONAL RANGE
	public int GetDiagonalRangeNumber()
	{
		if (diagonalRanges == null)
			return -1;

		try
		{
			CLayoutDiagonalRangeParam currentRatio = new CLayoutDiagonalRangeParam();
			currentRatio.diagonal = sd_inch;

			int i;
			int result = -1;
			
			for (i=0; i<diagonalRanges.Count; ++i)
			{
				iteratorDiagonal = diagonalRanges[i];
				
				iteratorDiagonal.selected = false;
				
				// Applies the same first-match rule to sd_inch. For example, entries 10, 7 and 4
				// with a 9.7-inch diagonal give index 1.
				if (result < 0 && iteratorDiagonal.diagonal <= currentRatio.diagonal)
				{
					result = i;
					iteratorDiagonal.selected = true;
				}
			}
			return result;
		}
		catch{return -2;}
	}
	
	//DIAGONAL RANGE AND ASPECT RATIO
	public int GetDiagonalRangeAndAspectRatioNumber()
	{
		if (diagonalRangesAndAspectRatio == null)
			return -1;
		
		try
		{
			CLayoutDiagonalRangeAndAspectRatioParam currentRatio = new CLayoutDiagonalRangeAndAspectRatioParam();
			currentRatio.diagonal = sd_inch;
			currentRatio.w = sw;
			currentRatio.h = sh;
			
			int i;
			int result = -1;
			
			for (i=0; i<diagonalRangesAndAspectRatio.Count; ++i)
			{
				iteratorDiagonalAndAspect = diagonalRangesAndAspectRatio[i];
				
				iteratorDiagonalAndAspect.selected = false;
				
				// Both the diagonal bound and the ratio threshold must hold for the same entry.
				if (result < 0 && iteratorDiagonalAndAspect.diagonal <= currentRatio.diagonal && Mathf.Abs(iteratorDiagonalAndAspect.ratio - currentRatio.ratio) < threshold)
				{
					result = i;
					iteratorDiagonalAndAspect.selected = true;
				}
			}
			return result;
		}
		catch{return -2;}
	}

	public void Renotify()
	{
		// With every previous index at -1, any matched index counts as changed. Once one group
		// fires, the cascade notifies all groups after it.
		previousResolution = -1;
		previousAspectRatio = -1;
		previousDpi = -1;
		previousDiagonal = -1;
		EditorUpdate ();
	}

	/// <summary>
	/// The single-layout overloads push the current index straight to one component and leave the
	/// previous values alone.
	/// </summary>
	public void Renotify(LayoutAdvanced l)
	{
		l.NotifyAspectRatioChange (currentAspectRatio);
	}

	public void Renotify(LayoutByAspectRatioAdvanced l)
	{
		l.NotifyAspectRatioChange (currentAspectRatio);
	}

	public void Renotify(LayoutByAspectRatio l)
	{
		l.NotifyAspectRatioChange (currentAspectRatio);
	}

	public void Renotify(LayoutByAnyAspectRatio l)
	{
		l.NotifyAspectRatioChange (currentAspectRatio);
	}

	public void Renotify(LayoutByResolutionRange l)
	{
		l.NotifyResolutionRangeChange (currentResolution);
	}

	public void Renotify(LayoutByDpiRange l)
	{
		l.NotifyAspectRatioChange (currentDpi);
	}

	/// <summary>
	/// Diagonal-range layouts receive the dpi index alongside the diagonal index.
	/// </summary>
	public void Renotify(LayoutByDiagonalRange l)
	{
		l.NotifyAspectRatioChange (currentDiagonal, currentDpi);
	}

	public void Renotify(LayoutByDiagonalRangeAndAspectRatio l)
	{
		l.NotifyDiagonalRangeOrAspectRatioChange (currentDiagonal, currentAspectRatio);
	}

	private int countFrame = 0;

	/// <summary>
	/// Every 30 fixed steps, compares the screen size with the size first saved in PlayerPrefs, and
	/// calls DisableSystemUI.DisableNavUI when they differ. The saved size is written once and not
	/// updated afterwards.
	/// </summary>
	void FixedUpdate()
	{
		countFrame++;
		if (countFrame >= 30)
		{
			if (PlayerPrefs.HasKey ("PokerFace.Screen.width"))
			{
				countFrame = 0;

				int w = PlayerPrefs.GetInt ("PokerFace.Screen.width");
				int h = PlayerPrefs.GetInt ("PokerFace.Screen.height");

				if (w != Screen.width || h != Screen.height)
				{
					DisableSystemUI.DisableNavUI();
				}
			}
			else 
			{
				// The counter is not reset here, so the next fixed step re-enters the check and
				// finds the saved keys.
				PlayerPrefs.SetInt ("PokerFace.Screen.width", Screen.width);
				PlayerPrefs.SetInt ("PokerFace.Screen.height", Screen.height);
			}
		}
	}

	private void EditorUpdate()
	{
		// Without any camera, nothing is measured and the stored indices stay as they were.
		if (defaultCamera == null) defaultCamera = Camera.main;
		if (defaultCamera == null) return;

		// Pixel sizes are read from Camera.main when one exists, even when defaultCamera
		// was assigned separately; otherwise from defaultCamera.
		Camera sizeCamera = Camera.main != null ? Camera.main : defaultCamera;
		float newW = (float)sizeCamera.pixelWidth;
		float newH = (float)sizeCamera.pixelHeight;
		float newDpi = (float)Screen.dpi;
		if (newDpi <= 0f) newDpi = defaultDpi;

		// This must be computed before sw, sh and dpi are overwritten, because it compares the new
		// measurement with the values from the previous run.
		resolutionChanged = !sw.Approximately(newW) || !sh.Approximately(newH) || !dpi.Approximately(newDpi);

		sw = newW;
		sh = newH;
		dpi = newDpi;

		// The sizes are converted to inches and the diagonal follows from them. For example,
		// 2048x1536 at 264 dpi gives 7.76 by 5.82 inches and a diagonal of 9.70. A reported dpi of 0
		// falls back to defaultDpi.
		sw_inch = sw * 1f / dpi;
		sh_inch = sh * 1f / dpi;

		sd_inch = Mathf.Sqrt (sw_inch * sw_inch + sh_inch * sh_inch);

		// The searches read sw, sh, dpi and sd_inch, so they must run after those fields are
		// updated.
		currentAspectRatio = GetAspectRatioNumber ();
		currentResolution = GetResolutionRangeNumber ();
		currentDpi = GetDpiRangeNumber ();
		currentDiagonal = GetDiagonalRangeNumber ();
				
		// The blocks run in a fixed order: aspect ratio, resolution, dpi, diagonal, then diagonal
		// with aspect ratio. Each block that runs sets resolutionChanged, so every block after it
		// runs too.
		if (previousAspectRatio != currentAspectRatio || resolutionChanged)
		{
			resolutionChanged = true;
			LayoutByAspectRatio[] layoutAspectRatios = FindObjectsOfType(typeof(LayoutByAspectRatio)) as LayoutByAspectRatio[];
			LayoutByAspectRatioAdvanced[] layoutAspectRatiosAdvanced = FindObjectsOfType(typeof(LayoutByAspectRatioAdvanced)) as LayoutByAspectRatioAdvanced[];

			layoutAspectRatios.All(l => {l.NotifyAspectRatioChange(currentAspectRatio); return true;});
			layoutAspectRatiosAdvanced.All(l => {l.NotifyAspectRatioChange(currentAspectRatio); return true;});
			
			LayoutAdvanced[] layouts = FindObjectsOfType(typeof(LayoutAdvanced)) as LayoutAdvanced[];
			layouts.All(l => 
            {
				// LayoutAdvanced components are told only when notifyOnAspectRatioChange is set.
				if (l.notifyOnAspectRatioChange)
				{
                	l.NotifyAspectRatioChange(currentAspectRatio);
				}
                return true;
            });
		}
		
		if (previousResolution != currentResolution || resolutionChanged)
		{
			resolutionChanged = true;
			LayoutByResolutionRange[] layoutResolutionRanges = FindObjectsOfType(typeof(LayoutByResolutionRange)) as LayoutByResolutionRange[];
			layoutResolutionRanges.All(l => {l.NotifyResolutionRangeChange(currentResolution); return true;});
		}
		
		if (previousDpi != currentDpi || resolutionChanged)
		{
			resolutionChanged = true;
			LayoutByDpiRange[] layoutDpiRanges = FindObjectsOfType(typeof(LayoutByDpiRange)) as LayoutByDpiRange[];
			layoutDpiRanges.All(l => {l.NotifyAspectRatioChange(currentDpi); return true;});
		}

		if (previousDiagonal != currentDiagonal || resolutionChanged)
		{
			resolutionChanged = true;
			LayoutByDiagonalRange[] layoutDiagonalRanges = FindObjectsOfType(typeof(LayoutByDiagonalRange)) as LayoutByDiagonalRange[];
			layoutDiagonalRanges.All(l => {l.NotifyAspectRatioChange(currentDiagonal, currentDpi); return true;});

			// Once this block has run, resolutionChanged is true, so the next block also runs and
			// these layouts get the same call a second time in this update.
			LayoutByDiagonalRangeAndAspectRatio[] layoutDiagonalRangesAndAspectRatio = FindObjectsOfType(typeof(LayoutByDiagonalRangeAndAspectRatio)) as LayoutByDiagonalRangeAndAspectRatio[];
			layoutDiagonalRangesAndAspectRatio.All(l => {l.NotifyDiagonalRangeOrAspectRatioChange(currentDiagonal, currentAspectRatio); return true;});
		}
		
		if (previousDiagonal != currentDiagonal || previousAspectRatio != currentAspectRatio || resolutionChanged)
		{
			resolutionChanged = true;
			LayoutByDiagonalRangeAndAspectRatio[] layoutDiagonalRangesAndAspectRatio = FindObjectsOfType(typeof(LayoutByDiagonalRangeAndAspectRatio)) as LayoutByDiagonalRangeAndAspectRatio[];
			layoutDiagonalRangesAndAspectRatio.All(l => {l.NotifyDiagonalRangeOrAspectRatioChange(currentDiagonal, currentAspectRatio); return true;});
			// Reached whenever the diagonal or aspect index or the raw size changed, or any
			// earlier block ran.
			ScinControl.NotifyScreenSizeChange();
		}
		
		// The previous indices are updated only after every block has run, so all blocks compare
		// against the last update's values.
		previousAspectRatio = currentAspectRatio;
		previousResolution = currentResolution;
		previousDpi = currentDpi;
		previousDiagonal = currentDiagonal;
		
		if (resolutionChanged) Debug.Log ("Update.AspectRatio.Notify. W: " + sw + ", H: " + sh + ", Dpi: " + dpi + "/" + Screen.dpi +", Diagonal: " + sd_inch);
    }
}
