/*
 * Static extension helpers used across the layout and GUI code. They cover null-tolerant position,
 * scale and activation setters, list popping, colour-string parsing and timing. They also map
 * layout parameter entries in LayoutManager.instance to display names and back to indices, and
 * convert Vector3, Keyframe and AnimationCurve to and from SimpleJSON arrays. The rest edit mesh
 * colours and vertices, reparent objects, copy box colliders and prepare LayoutAnimation
 * components.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public static class EditorExtensions
{
    public static void SetActiveNotNull(this GameObject g, bool set_active)
    {
        // For UnityEngine.Object the overloaded == also treats destroyed objects as null, so a
        // destroyed GameObject is skipped too.
        if (g != null)
            g.SetActive(set_active);
    }

	public static void SetX(this GameObject g, float x)
	{
		if (g != null)
			SetX(g.transform, x);
	}

	public static void SetX(this Transform t, float x)
	{
		if (t != null)
		{
			// localPosition returns a struct copy, so the changed copy must be assigned back;
			// assigning to t.localPosition.x directly does not compile.
			Vector3 pos = t.localPosition;
			pos.x = x;
			t.localPosition = pos;
		}
	}

	public static void SetY(this Transform t, float y)
	{
		if (t != null)
		{
			Vector3 pos = t.localPosition;
			pos.y = y;
			t.localPosition = pos;
		}
	}

	public static void PlusY(this Transform t, float y)
	{
		if(t != null)
		{
			// Adds to the current local Y instead of replacing it, e.g. y = 2 with PlusY(3) gives
			// 5.
			Vector3 pos = t.localPosition;
			pos.y += y;
			t.localPosition = pos;
		}
	}

	public static void SetScaleX(this GameObject g, float x)
	{
		if (g != null)
			SetScaleX(g.transform, x);
	}

	public static void SetScaleX(this Transform t, float x)
	{
		if (t != null)
		{
			Vector3 scale = t.localScale;
			scale.x = x;
			t.localScale = scale;
		}
	}

	public static object DebugNull(this object obj)
	{
		// Lets log strings show "null" for a missing value; otherwise the object itself is passed
		// through.
		if (obj == null)
			return "null";

		return obj;
	}

	public static TResult NoNull<TObject, TResult>(this TObject obj, Func<TObject, TResult> accessor, [Optional]TResult defaultingTo)
	{
		// ReferenceEquals bypasses Unity's overloaded ==, so a destroyed but still referenced
		// Unity object reaches the accessor. When the optional argument is omitted, the fallback
		// is default(TResult).
		if (ReferenceEquals(obj, null))
			return defaultingTo;
		else
			return accessor (obj);
	}

	public static System.Collections.Generic.IEnumerable<TResult> DefaultForNull<TObject, TResult>(this TObject obj, Func<TObject, System.Collections.Generic.IEnumerable<TResult>> accessor, 
																									System.Collections.Generic.IEnumerable<TResult> defaultingTo = null)
	{
		if (ReferenceEquals(obj, null))
			return defaultingTo ?? System.Linq.Enumerable.Empty<TResult> ();
		else
			return accessor (obj);
	}

	// to throw away some of the list's data
	public static T PopFirst<T>(this System.Collections.Generic.List<T> list)
	{
		// An empty list returns default(T), null for reference types, and does not throw.
		// RemoveAt(0) shifts every remaining element down one place.
		if(list.Count > 0)
		{
			T element = list[0];
			list.RemoveAt(0);
			return element;
		}
		
		return default(T);
	}

    // to throw away some of the list's data
    public static T Pop<T>(this System.Collections.Generic.List<T> list)
    {
        // Takes from the end, so no elements are shifted; an empty list again gives default(T).
        if (list.Count > 0)
        {
            T element = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return element;
        }

        return default(T);
    }

	// just parse the color
	public static Color ParseColor(this string color)
	{
		// Input without parentheses yields white. For example, "RGBA(1.0, 0.5, 0.0, 1.0)" splits
		// to tmp[1] = "1.0, 0.5, 0.0, 1.0", whose four comma parts fill r, g, b and a through the
		// Color indexer.
		Color result = Color.white;
		string[] tmp;
		tmp = color.Split(new char[]{'(',')'});
		if(tmp.Length > 1)
		{
			string[] s;
			s = tmp[1].Split(",".ToCharArray());
			result = new Color(0,0,0,0);
			// Indices 0 to 3 are read, so the text between the parentheses must hold at least four
			// comma-separated numbers.
			for(int i=0;i<4;i++)
				result[i] = float.Parse(s[i]);
		}
		
		return result;
	}

	// debug 
	public static void debug(this string me)
	{
		Debug.Log(me);
	}

	// debug
	public static void debug(this string me, string log)
	{
		Debug.Log(log + me);
	}

	// childrend set active
	public static int SetActiveChildren(this GameObject me, bool bActive)
	{
		// Returns -1 for a null object, otherwise the child count, which equals the number of
		// children toggled.
		if(me == null) return -1;
		foreach (Transform child in me.transform)
		{
			child.gameObject.SetActive(bActive);
		}
		return me.transform.childCount;

	}

	// find first UIPanel
	public static UIPanel FindUIPanel(this GameObject go, string panelName)
	{
		// A UIPanel on the object itself wins. Only then is a scene object looked up by panelName
		// and its UIPanel taken.
		UIPanel uiPanel = go.GetComponent<UIPanel>();
		if (uiPanel != null)
			return uiPanel;

		// try panel find
		GameObject panel = GameObject.Find(panelName);

		if (panel != null)
			uiPanel = panel.GetComponent<UIPanel>();

		return uiPanel;
	}

	// find first UIWidget-derived component
	public static UIWidget FindUIWidget(this GameObject go)
	{
		Component[] components = go.GetComponents<UIWidget>();
		// IsSubclassOf is false for the exact UIWidget type, so only a component of a derived type
		// is returned, or null if there is none.
		UIWidget widget = (UIWidget)System.Linq.Enumerable.FirstOrDefault<Component>(components, (m) => m.GetType().IsSubclassOf(typeof(UIWidget)));

		return widget;
	}

	// time
	public static double StartMeasure(this double t)
	{
		// The receiver is ignored; e.g. double t = 0.0.StartMeasure() stores the current time, and
		// a later t.EndMeasure() returns elapsed seconds, such as 12.5 - 10.0 = 2.5.
		return Time.realtimeSinceStartup;
	}

	public static double EndMeasure(this double time_passed)
	{
		return Time.realtimeSinceStartup - time_passed;
	}

	public static string Name(this CLayoutAspectRatioParam ar)
	{
		// For example w = 16, h = 9, dpi = 320 gives "16*9 @ 320dpi". The Get* lookups below
		// compare against this exact text.
		return string.Format("{0}*{1} @ {2}dpi", ar.w, ar.h, ar.dpi);
	}

	public static string Name(this CLayoutResolutionRangeParam rp)
	{
		return string.Format("{0}*{1}", rp.w, rp.h);
	}

	public static string Name(this CLayoutDpiRangeParam dp)
	{
		return string.Format("{0}", dp.dpi);
	}

	public static string Name(this CLayoutDiagonalRangeParam dp)
	{
		return string.Format("{0}", dp.diagonal);
	}

	public static string Name(this CLayoutDiagonalRangeAndAspectRatioParam dp)
	{
		return string.Format("{0}", dp.diagonal);
	}

	public static string Name(this CLayoutAspectRatio ar)
	{
		// The stored value is an index into the manager's aspectRatios; a null entry yields an
		// empty name.
		CLayoutAspectRatioParam param = LayoutManager.instance.aspectRatios[ar.aspectRatio];
		if(param != null)
			return param.Name();

		return string.Empty;
	}

	public static string Name(this CLayoutAspectRatioAdvanced ar)
	{
		CLayoutAspectRatioParam param = LayoutManager.instance.aspectRatios[ar.aspectRatio];
		if (param != null)
			return param.Name();

		return string.Empty;
	}

	public static string Name(this CLayoutResolutionRange rr)
	{
		CLayoutResolutionRangeParam param = LayoutManager.instance.resolutionRanges[rr.resolutionRange];
		if (param != null)
			return param.Name();

		return string.Empty;
	}

	public static string Name(this CLayoutDpiRange dr)
	{
		CLayoutDpiRangeParam param = LayoutManager.instance.dpiRanges[ dr.dpiRange ];
		if (param != null)
			return param.Name();

		return string.Empty;
	}

	public static string Name(this CLayoutDiagonalRange dr)
	{
		CLayoutDiagonalRangeParam param = LayoutManager.instance.diagonalRanges[dr.diagonalRange];
		if (param != null)
			return param.Name();

		return string.Empty;
	}

	public static string Name(this CLayoutDiagonalRangeAndAspectRatio drar)
	{
		CLayoutDiagonalRangeAndAspectRatioParam param = LayoutManager.instance.diagonalRangesAndAspectRatio[drar.diagonalRange];
		if (param != null)
			return param.Name();

		return string.Empty;
	}

	public static int GetAspectRatio(this string ar_name)
	{
		// The reverse of Name(): it finds the first entry whose formatted name equals the string
		// and returns its position. With no match, FirstOrDefault gives null and the position of
		// null is looked up instead.
		int ar = LayoutManager.instance.aspectRatios.IndexOf(System.Linq.Enumerable.FirstOrDefault(LayoutManager.instance.aspectRatios, (a) => string.Equals(a.Name(), ar_name)));
		return ar;
	}

	public static int GetResolutionRange(this string rr_name)
	{
		int rr = LayoutManager.instance.resolutionRanges.IndexOf(System.Linq.Enumerable.FirstOrDefault(LayoutManager.instance.resolutionRanges, (r) => string.Equals(r.Name(), rr_name)));
		return rr;
	}

	public static int GetDpiRange(this string dr_name)
	{
		int dr = LayoutManager.instance.dpiRanges.IndexOf(System.Linq.Enumerable.FirstOrDefault(LayoutManager.instance.dpiRanges, (d) => string.Equals(d.Name(), dr_name)));
		return dr;
	}

	public static int GetDiagonalRange(this string dr_name)
	{
		int dr = LayoutManager.instance.diagonalRanges.IndexOf(System.Linq.Enumerable.FirstOrDefault(LayoutManager.instance.diagonalRanges, (d) => string.Equals(d.Name(), dr_name)));
		return dr;
	}

	public static int GetDiagonalRangeAndAspectRatio(this string drar_name)
	{
		// Names are compared against the diagonalRanges entries.
		int dr = LayoutManager.instance.diagonalRanges.IndexOf(System.Linq.Enumerable.FirstOrDefault(LayoutManager.instance.diagonalRanges, (d) => string.Equals(d.Name(), drar_name)));
		return dr;
	}

	public static Texture2D Create(this Texture2D tex, int w, int h, Color color)
	{
		// The receiver is unused. A new RGBA32 texture without mipmaps is filled, then
		// Apply(false, true) uploads it and makes it no longer readable, so GetPixels and Fill
		// fail on the result afterwards.
		Texture2D new_tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
		new_tex.Fill(color);
		new_tex.Apply(false, true);
		return new_tex;
	}

	public static void Fill(this Texture2D tex, Color color)
	{
		// GetPixels is read only to get an array of the right size. The caller must call Apply to
		// upload the change.
		Color[] c = tex.GetPixels();
		for(int i = 0; i < c.Length; i++)
		{
			c[i] = color;
		}
		tex.SetPixels(c);
	}

	public static NGUI_Layout Layout(this UIWidget widget)
	{
		return widget.GetComponent<NGUI_Layout>();
	}

	public static LayoutAdvanced Layout(this GameObject go)
	{
		return go.GetComponent<LayoutAdvanced>();
	}

	public static SimpleJSON.JSONArray ToNode(this Vector3 vec)
	{
		SimpleJSON.JSONArray a = new SimpleJSON.JSONArray();
		// In SimpleJSON, indexing a JSONArray at -1 and assigning appends a new element, so the
		// order here fixes the layout [x, y, z] that ToVector3 reads by position.
		a[-1].AsFloat = vec.x;
		a[-1].AsFloat = vec.y;
		a[-1].AsFloat = vec.z;
		return a;
	}

	public static SimpleJSON.JSONArray ToNode(this Keyframe key)
	{
		SimpleJSON.JSONArray a = new SimpleJSON.JSONArray();
		// Layout is [time, value, inTangent, outTangent, tangentMode]; ToKeyframe reads these same
		// five positions back.
		a[-1].AsFloat = key.time;
		a[-1].AsFloat = key.value;
		a[-1].AsFloat = key.inTangent;
		a[-1].AsFloat = key.outTangent;
		a[-1].AsInt = key.tangentMode;
		return a;
	}

	public static SimpleJSON.JSONArray ToNode(this AnimationCurve curve)
	{
		SimpleJSON.JSONArray a = new SimpleJSON.JSONArray();
		for(int i = 0; i < curve.keys.Length; i++)
			a.Add(curve.keys[i].ToNode());
		return a;
	}

	public static Vector3 ToVector3(this SimpleJSON.JSONArray node)
	{
		Vector3 vec = Vector3.zero;
		// Any count other than 3 yields Vector3.zero and not an error.
		if(node.Count == 3)
		{
			vec = new Vector3(node[0].AsFloat,
			                  node[1].AsFloat,
				              node[2].AsFloat);
		}
		return vec;
	}

	public static Keyframe ToKeyframe(this SimpleJSON.JSONArray node)
	{
		Keyframe key = new Keyframe(0, 0);
		// Any other element count leaves the default Keyframe(0, 0).
		if (node.Count == 5)
		{
			key.time = node[0].AsFloat;
			key.value = node[1].AsFloat;
			key.inTangent = node[2].AsFloat;
			key.outTangent = node[3].AsFloat;
			key.tangentMode = node[4].AsInt;
		}
		return key;
	}

	public static AnimationCurve ToAnimationCurve(this SimpleJSON.JSONArray node)
	{
		// Each element must itself be a five-item array as written by ToNode(Keyframe); the keys
		// keep their file order.
		Keyframe[] keys = new Keyframe[node.Count];
		for (int i = 0; i < node.Count; i++)
			keys[i] = node[i].AsArray.ToKeyframe();

		return new AnimationCurve(keys);
	}

	// Encapsulated action on the mesh
	public static Mesh SetRandomColor(this Mesh mesh)
	{
		// Alpha is randomised as well as RGB.
		Color rnd = new Color(UnityEngine.Random.value, 
	                      UnityEngine.Random.value, 
	                      UnityEngine.Random.value,
	                      UnityEngine.Random.value);
		return SetColor(mesh, rnd);
	}

	public static Mesh SetColor(this Mesh mesh, Color color)
	{
		if (mesh != null)
		{
			// Mesh.colors needs one entry per vertex, so every vertex gets the same colour.
			Color[] colors = new Color[mesh.vertexCount];
			for (int i = 0; i < mesh.vertexCount; i++)
				colors[i] = color;
			mesh.colors = colors;

			return mesh;
		}

		return null;
	}

	public static Mesh Move(this Mesh mesh, Vector3 amount)
	{
		if (mesh != null)
		{
			// Mesh.vertices returns a copy; the offset array must be assigned back to change the
			// mesh.
			Vector3[] vertices = mesh.vertices;
			for (int i = 0; i < vertices.Length; i++)
				vertices[i] = vertices[i] + amount;
			mesh.vertices = vertices;

			return mesh;
		}

		return null;
	}

	public static void SetAlpha(this Mesh mesh, float a)
	{
		if (mesh != null)
		{
			Color[] colors = mesh.colors;
			// An existing colour array of the wrong length, for example empty, is replaced with a
			// new one of vertexCount entries.
			if (colors.Length != mesh.vertexCount)
				colors = new Color[mesh.vertexCount];
			// Existing RGB is kept; a mesh without colours starts at black. Only alpha takes the given value.
			for (int i = 0; i < mesh.vertexCount; i++)
				colors[i].a = a;
			mesh.colors = colors;
		}
	}

	public static bool Approximately(this float me, float check)
	{
		return Mathf.Approximately(me, check);
	}

	public static void Parent(this GameObject whom, GameObject toWho)
	{
		whom.transform.Parent(toWho.transform);
	}

	public static void Parent(this Transform whom, Transform toWho)
	{
		// After reparenting, local scale is reset to one and local position to zero, so the child
		// sits at the parent's origin at the parent's scale. Rotation is left as it was.
		whom.parent = toWho;
		whom.localScale = Vector3.one;
		whom.localPosition = Vector3.zero;
	}

	public static LayoutAnimation SetupLayoutAnimation(this BaseObject bo, BaseObject anim_to, CLayoutAnimation anim)
	{
		// An existing LayoutAnimation is reused, but this overload always re-runs Init. It copies
		// the animation settings through an export and parse round trip, then starts AnimFromTo
		// toward the target.
		LayoutAnimation la = bo.gameObject.GetComponent<LayoutAnimation>();
		if (la == null)
		{
			la = bo.gameObject.AddComponent<LayoutAnimation>();
		}

		la.Init(bo);
		la.anim.ParseJSON(anim.ExportToJSON());
		la.anim.AnimFromTo(bo, anim_to);

		return la;
	}

	public static BoxCollider Box(this Collider collider)
	{
		// The exact type comparison returns null for any subclass of BoxCollider, so the cast that
		// follows always succeeds.
		if (collider != null && collider.GetType() == typeof(BoxCollider))
				return collider as BoxCollider;
		return null;
	}

	public static void CopyBoxToBox(this BoxCollider copy_to, BoxCollider copy_from)
	{
		// Only center and size are copied; neither collider is checked for null.
		copy_to.center = copy_from.center;
		copy_to.size = copy_from.size;
	}

	public static LayoutAnimation SetupLayoutAnimation(this BaseObject bo, CLayoutAnimation anim)
	{
		// A newly added component is initialised, given the settings through JSON, and started
		// with Anim(). An existing one is tuned in place and continues with AnimFromCurrent,
		// passing anim.b.
		LayoutAnimation la = bo.gameObject.GetComponent<LayoutAnimation>();
		if (la == null)
		{
			la = bo.gameObject.AddComponent<LayoutAnimation>();
			la.Init(bo);
			la.anim.ParseJSON(anim.ExportToJSON());
			la.Anim();
		}
		else
		{ 
			la.anim.Tune(anim);
			la.anim.AnimFromCurrent(anim.b);
		}

		return la;
	}
}
