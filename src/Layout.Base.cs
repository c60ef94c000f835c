/*
 * Holds optional overrides for an object's transform, mesh, audio clip and text, each gated by its
 * own flag. ParseJSON and ComposeJSON round-trip the flagged values. Init and SetupFrom capture
 * values from a transform or from another layout, and Lerp blends two layouts into this one. Apply
 * pushes the flagged values onto a BaseObject through the virtual ApplyInternal, which subclasses
 * extend. Meshes load from LocalStorage by name through a callback, so mesh may still be null
 * after parsing.
 */
using UnityEngine;
using System.IO;

using SimpleJSON;


using Directory = System.IO.Directory;

using Object = UnityEngine.Object;

// Работает с Transform

//
// \brief общий базовый класс
//
[System.Serializable]
public class CLayoutBase : CBaseExport {
	/// <summary>
	/// Apply clears dirtyLayout. hasBeenInitialized stops Init from overwriting parsed or captured
	/// values with the transform's current ones.
	/// </summary>
	[HideInInspector]
	public bool dirtyLayout;
	[HideInInspector]
	public bool selected;
	[HideInInspector]
	public bool hasBeenInitialized;

	public bool overridePosition;
	public bool normalizePosition;
	public bool worldSpace;
	/// <summary>
	/// When normalizePosition is set, this is read as percent and ApplyInternal multiplies it by
	/// 0.01. Otherwise it is read as units in world or local space, depending on worldSpace.
	/// </summary>
	public Vector3 position;

	public bool overrideRotation;
	public Vector3 rotation;

	public bool overrideScale;
	/// <summary>
	/// For UI widgets and clipped panels, scale.x and scale.y are used as pixel width and height or
	/// as the clip size, not as a transform scale.
	/// </summary>
	public Vector3 scale;

	public bool overrideMesh;
	public Mesh mesh;
	string meshName;

	public bool overrideAudioClip;
	public AudioClip audioClip;

	public bool overrideGUIText;
	public string guiText;

	public UIWidget.Pivot pivot = UIWidget.Pivot.Center;

	// \brief конструктор
	public CLayoutBase()
	{
		scale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	public void Action_SetLayoutMesh(CLocalStorageItem item)
	{
		Debug.Log ("Action_SetLayoutMesh");
		
		if (item.GetType() == typeof(CInternalMesh))
		{
			mesh = ((CInternalMesh)item).GetData();
		}
	}
	
	/// <summary>
	/// Converts percent to a fraction: position (50, 25, 0) becomes (0.5, 0.25, 0).
	/// </summary>
	Vector3 to_percent = new Vector3(0.01f, 0.01f, 0.01f);

	// \brief сливает данные в json узел
	public override void ComposeJSON(ref JSONClass node) 
	{
		base.ComposeJSON (ref node);

		// Only flagged groups are written. normalizePosition, worldSpace and a non-Center pivot
		// are written only when set, so absent keys read back as false or Center.
		if (overridePosition)
		{
			node["overridePosition"].AsBool = overridePosition;
			if (normalizePosition)
			{
				node["normalizePosition"].AsBool = normalizePosition;
			}
			if (worldSpace)
			{
				node["worldSpace"].AsBool = worldSpace;
			}
			node["position"] = position.ToNode();
			if (pivot != UIWidget.Pivot.Center)
			{
				node["pivot"] = pivot.ToString();
			}
		}

		if (overrideScale)
		{
			node["overrideScale"].AsBool = overrideScale;
			node["scale"] = scale.ToNode();
		}

		if (overrideRotation)
		{
			node["overrideRotation"].AsBool = overrideRotation;
			node["rotation"] = rotation.ToNode();
		}

		// Mesh and audio clip are stored by asset name only. An override with a null asset is not
		// written at all, so it parses back as off.
		if (overrideMesh && mesh != null)
		{
			node["overrideMesh"].AsBool = overrideMesh;

			node["mesh"] = (mesh.name);
		}

		if (overrideAudioClip && audioClip != null)
		{
			node["overrideAudioClip"].AsBool = overrideAudioClip;

			node["audioClip"] = (audioClip.name);
		}

		if (overrideGUIText && !string.IsNullOrEmpty(guiText))
		{
			node["overrideGUIText"].AsBool = overrideGUIText;

			node["guiText"] = (guiText);
		}
	}

	// \brief парсит данные из json узла
	public override void ParseJSON(JSONNode node) 
	{
		base.ParseJSON (node);

		// Parsing counts as initialization, so Init will not later replace the parsed values with
		// the object's transform.
		hasBeenInitialized = true;

		overridePosition = node["overridePosition"].AsBool;
		if (overridePosition)
		{
			normalizePosition = node["normalizePosition"].AsBool;
			worldSpace = node["worldSpace"].AsBool;
			position = (node["position"] as JSONArray).ToVector3();

			// Resetting to Center first keeps a reused layout from holding a pivot from earlier
			// data when the key is absent.
			pivot = UIWidget.Pivot.Center;
			if (node["pivot"] != null)
			{
				pivot = (UIWidget.Pivot)System.Enum.Parse(typeof(UIWidget.Pivot), node["pivot"]);
			}
		}

		overrideRotation = node["overrideRotation"].AsBool;
		if (overrideRotation)
		{
			rotation = (node["rotation"] as JSONArray).ToVector3();
		}

		overrideScale = node["overrideScale"].AsBool;
		if (overrideScale)
		{
			scale = (node["scale"] as JSONArray).ToVector3();
		}

		overrideMesh = node["overrideMesh"].AsBool;
		if (overrideMesh)
		{
			meshName = node["mesh"].Value;
			if (meshName != string.Empty)
			{
				LocalStorage.instance.LoadMesh(meshName, Action_SetLayoutMesh);
			}
		}

		overrideAudioClip = node["overrideAudioClip"].AsBool;
		if (overrideAudioClip)
		{
		}

		overrideGUIText = node["overrideGUIText"].AsBool;
		if (overrideGUIText)
		{
			guiText = (node["guiText"] as JSONData);
		}
	}

	// \brief запускает инициализацию
	public void Init(BaseObject o)
	{
		// Captures the current local transform only once. Clear hasBeenInitialized to capture it
		// again.
		if (!hasBeenInitialized)
		{
			hasBeenInitialized = true;
			position = o.trans.localPosition;
			rotation = o.trans.localEulerAngles;
			scale = o.trans.localScale;
		}
	}

	// \brief запускает инициализацию
	public void Init(GameObject o)
	{
		if (!hasBeenInitialized)
		{
			hasBeenInitialized = true;
			position = o.transform.localPosition;
			rotation = o.transform.localEulerAngles;
			scale = o.transform.localScale;
		}
	}

	// 
	// \brief Система отмечает компонентов к применению данных
	//
	public bool Apply(System.Object o)
	{
		// Both paths return true. A BaseObject gets the overload that applies the overrides. Any
		// other object goes to the System.Object overload, which this class leaves empty.
		dirtyLayout = false;
		if (typeof(BaseObject).IsAssignableFrom(o.GetType()))
		{
			ApplyInternal(o as BaseObject);
			return true;
		}
		ApplyInternal(o);
		return true;
	}

	// \brief лерпит позиции
	public virtual void Lerp(CLayoutBase a, CLayoutBase b, float w) 
	{
		// The pivot is taken only when both ends share it; otherwise this layout keeps its current
		// pivot. Each override flag is on only when it is on at both ends.
		if (a.pivot == b.pivot)
		{
			pivot = a.pivot;
		}
		overridePosition = a.overridePosition && b.overridePosition;
		worldSpace = a.worldSpace && b.worldSpace;
		overrideRotation = a.overrideRotation && b.overrideRotation;
		overrideScale = a.overrideScale && b.overrideScale;

		if (overridePosition)
		{
			position = Vector3.Lerp(a.position, b.position, w);
		}

		if (overrideRotation)
		{
			// Rotation is blended as quaternions rather than per Euler component. The result is
			// read back through eulerAngles, so a value such as -10 can come back as 350.
			Quaternion from = new Quaternion();
			from.eulerAngles = a.rotation;
			Quaternion to = new Quaternion();
			to.eulerAngles = b.rotation;
			Quaternion.Lerp (from, to, w);
			rotation = Quaternion.Lerp (from, to, w).eulerAngles;
		}

		if (overrideScale)
		{
			scale = Vector3.Lerp(a.scale, b.scale, w);
		}
	}

	// \brief записывает инфу из другого трансформа
	public virtual void SetupFrom(BaseObject o)
	{
		// worldSpace selects which position is captured. Rotation and scale are always captured as
		// local values.
		if (worldSpace) 
		{
			position = o.trans.position;
		}
		else
		{
			position = o.trans.localPosition;
		}
		rotation = o.trans.localEulerAngles;
		scale = o.trans.localScale;

		if (o.text != null)
		{
			guiText = o.text.text;
		}
	}

	public virtual void SetupFrom(Transform t)
	{
		if (worldSpace) 
		{
			position = t.position;
		}
		else
		{
			position = t.localPosition;
		}
		rotation = t.localEulerAngles;
		scale = t.localScale;
	}

	// \brief записывает инфу из другого трансформа
	public virtual void SetupFrom(CLayoutBase l)
	{
		// Copies values only. This layout's override flags, pivot and worldSpace stay as they
		// were.
		position = l.position;
		rotation = l.rotation;
		scale = l.scale;

		guiText = l.guiText;
	}

	protected virtual void ApplyInternal(System.Object o)
	{

	}

	//
	// \brief Компоненты реализуют сам дальнейший метод применения данных
	//
	protected virtual void ApplyInternal(BaseObject o)
	{
		// Position precedence: normalized percent, then world position, then local position. For a
		// local position on a panel with alpha or soft clipping, x and y go into the clip range
		// center instead of moving the transform.
		if (overridePosition)
		{
			if (normalizePosition)
			{
				if (worldSpace)
				{
					o.trans.position = Vector3.Scale(position, to_percent);
				}
				else
				{
					o.trans.localPosition = Vector3.Scale(position, to_percent);
				}
			}
			else
				if (worldSpace)
			{
				o.trans.position = position;
			}
			else
			{
				if (o.uiPanel != null)
				{
					if (o.uiPanel.clipping == UIDrawCall.Clipping.AlphaClip || o.uiPanel.clipping == UIDrawCall.Clipping.SoftClip)
					{
						Vector4 cr = o.uiPanel.clipRange;
						cr.x = position.x;
						cr.y = position.y;
						o.uiPanel.clipRange = cr;
					}
					else
					{	
						o.trans.localPosition = ApplyPivot(position);
					}
				}
				else
				{
					o.trans.localPosition = ApplyPivot(position);
				}
			}
		}

		if (overrideScale)
		{
			if (o.uiWidget != null)
			{
				// The cast truncates, so a scale.x of 120.7 gives a width of 120.
				o.uiWidget.width = (int)scale.x;
				o.uiWidget.height = (int)scale.y;
			}
			else
			{
				if (o.uiPanel != null)
				{
					if (o.uiPanel.clipping == UIDrawCall.Clipping.AlphaClip || o.uiPanel.clipping == UIDrawCall.Clipping.SoftClip)
					{
						Vector4 cr = o.uiPanel.clipRange;
						cr.z = scale.x;
						cr.w = scale.y;
						o.uiPanel.clipRange = cr;
					}
					else
					{
						o.trans.localScale = scale;
					}
				}
				else
				{
					o.trans.localScale = scale;
				}
			}
		}

		if (overrideRotation)
		{
			o.trans.eulerAngles = rotation;
		}

		if (overrideMesh)
		{
			if (o.uiWidget != null && o.uiWidget.GetType() == typeof(UITexture))
			{
				UITexture texture = o.uiWidget as UITexture;
				texture.useMesh = mesh;
				texture.MarkAsChanged();
			}

			if (o.mf != null)
			{
				if (mesh != null)
				{
					o.mf.mesh = mesh;
				}
				else if (meshName != string.Empty)
				{
					// The mesh has not loaded yet, so it is requested again by name, and the
					// object's own callback assigns it.
					LocalStorage.instance.LoadMesh(meshName, o.Action_ApplyMesh);
				}
			}
		}

		if (overrideAudioClip)
		{
			// A missing AudioSource is added and InitBase is called before o.audioSource is
			// checked again.
			if (o.audioSource == null)
			{
				o.gameObject.AddComponent<AudioSource>();
				o.InitBase();
			}

			if (o.audioSource != null && audioClip != null)
			{
				o.audioSource.clip = audioClip;
			}
		}
		
		if (overrideGUIText)
		{
			if (o.text != null)
			{
				o.textSet = guiText;
			}
		}
	}

	/// <summary>
	/// Offsets a position by half the camera's pixel size toward the pivot's edge or corner, unless
	/// LayoutCameraPivot.PivotCamera exists, in which case that camera does the offset. Example:
	/// with a 1024x768 camera and TopLeft, (10, 20) becomes (-502, 404).
	/// </summary>
	Vector3 ApplyPivot(Vector3 p)
	{
		Camera camera = Camera.main != null ? Camera.main : LayoutManager.instance.defaultCamera;
		float width = camera.pixelWidth;
		float height = camera.pixelHeight;

		if (LayoutCameraPivot.PivotCamera != null)
		{
			p = LayoutCameraPivot.PivotCamera.ApplyPivot(p, pivot);
		}
		else
		{
			switch (pivot)
			{
			case UIWidget.Pivot.Center :
				break;
			case UIWidget.Pivot.Right :
				p.x += width / 2.0f;
				break;
			case UIWidget.Pivot.Left :
				p.x += -width / 2.0f;
				break;
			case UIWidget.Pivot.Top :
				p.y += height / 2.0f;
				break;
			case UIWidget.Pivot.Bottom :
				p.y += -height / 2.0f;
				break;
			case UIWidget.Pivot.TopLeft :
				p.x += -width / 2.0f;
				p.y += height / 2.0f;
				break;
			case UIWidget.Pivot.TopRight :
				p.x += width / 2.0f;
				p.y += height / 2.0f;
				break;
			case UIWidget.Pivot.BottomLeft :
				p.x += -width / 2.0f;
				p.y += -height / 2.0f;
				break;
			case UIWidget.Pivot.BottomRight :
				p.x += width / 2.0f;
				p.y += -height / 2.0f;
				break;
			}
		}

		return p;
	}
}
