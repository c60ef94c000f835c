using UnityEngine;
using System.IO;
using SimpleJSON;
using System;
using System.Linq;

/// <summary>
/// Helps to create the base GUI element.
///
/// Also should be the base for any of custom edited GUI. There is default fields:
///		transform, 
///		render,
///		meshfilter,
///
///	Also make possible to Export the object as JSON-node, each objects add it's own fields.
///	Made on purpose to parse the JSON nodes either as JSONNode.Parse(raw_data) from string or as JSONClass/JSONArray from root JSONClass
/// </summary>
public class BaseObject : MonoBehaviour, IBaseExport
{
	// fields
	Transform m_trans;
	/// <summary>
	/// The cached parts below are filled lazily; a null cache makes the getter call Init again.
	/// </summary>
	Renderer m_render;
	MeshFilter m_mf;
	TextMesh m_meshText;
	AudioSource m_audioSource;
	GUIText m_guiText;
	UIPanel m_uiPanel;
	UIWidget m_uiWidget;
	Sprite2D_Collect m_spritesCollector;
	SpriteRenderer m_spriteRenderer;

	public Transform trans { get { if (m_trans == null) Init(); return m_trans; } }

	public Renderer render { get { if (m_render == null) Init(); return m_render; } }

	public MeshFilter mf { get { if (m_mf == null) Init(); return m_mf; } }

	public AudioSource audioSource { get { if (m_audioSource == null) Init(); return m_audioSource; } }

	public GUIText text { get { if (m_guiText == null) Init(); return m_guiText; } }

	/// <summary>
	/// Setter only; does nothing when the object has no GUIText.
	/// </summary>
	public string textSet { set { if (m_guiText == null) Init(); if (m_guiText != null) m_guiText.text = value; } }

	public UIPanel uiPanel
	{
		get
		{
			// Passing an empty name means the fallback scene search by name is also tried with an
			// empty name.
			if (m_uiPanel == null)
				m_uiPanel = EditorExtensions.FindUIPanel(gameObject, string.Empty);

			return m_uiPanel;
		}
	}

	public UIWidget uiWidget
	{
		get
		{
			if (m_uiWidget == null)
				m_uiWidget = EditorExtensions.FindUIWidget(gameObject);

			return m_uiWidget;
		}
	}

	public Sprite2D_Collect spritesCollector
	{
		get
		{
			if (m_spritesCollector == null)
				m_spritesCollector = gameObject.GetComponent<Sprite2D_Collect>();
			return m_spritesCollector;
		}
	}

	public SpriteRenderer spriteRenderer
	{
		get
		{
			if (m_spriteRenderer == null)
				m_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			return m_spriteRenderer;
		}
	}

	public TextMesh textMesh
	{
		get
		{
			if (m_meshText == null)
				m_meshText = gameObject.GetComponent<TextMesh>();

			return m_meshText;
		}
	}

	// methods
	void Awake()
	{
		Init();
	}

	void Start()
	{
		Init();
	}

	// withot edit mode this system is useless
	// every new object has already this states because awake call :D
	public void InitBase()
	{
		Init();
	}

	public void CreateBase()
	{
		gameObject.AddComponent<MeshFilter>();
		gameObject.AddComponent<MeshRenderer>();
	}

	public void CreateSpriteBase()
	{
		gameObject.AddComponent<SpriteRenderer>();
	}

	/// <summary>
	/// Each field is fetched only while still null, so repeated calls from Awake, Start and the
	/// getters are cheap after the first.
	/// </summary>
	void Init()
	{
		if (m_trans == null) m_trans = gameObject.transform;
		if (m_render == null) m_render = gameObject.renderer;
		if (m_mf == null) m_mf = gameObject.GetComponent<MeshFilter>();
		if (m_audioSource == null) m_audioSource = gameObject.audio;
		if (m_guiText == null) m_guiText = gameObject.guiText;
	}

	// export section
	public JSONClass ExportToJSON()
	{
		JSONClass node = new JSONClass();

		// The "type" key is what the exporter's import uses to find or add the component, so it
		// must stay the runtime type name.
		node["type"] = GetType().ToString();

		ComposeJSON(ref node);

		return node;
	}

	// overload that	
	public virtual void ComposeJSON(ref JSONClass node)
	{ 
		//business
	}

	public virtual void ParseJSON(JSONNode node)
	{ 
		//business
	}

	/// <summary>
	/// Writes one JSON object with this export under the given name key, to
	/// persistentDataPath/name.txt, replacing any file there.
	/// </summary>
	public void DebugExport(string export_name)
	{
		// lets also save it in file
		JSONClass file = new JSONClass();
		// just save it 
		file.Add(export_name, ExportToJSON()); 

		string save_to = (Application.persistentDataPath + "/" + export_name + ".txt"); 
		{ 
			Debug.Log("Debug.Export( " + save_to + " )");
			File.WriteAllText(save_to, file.ToString()); 
		}
	}

	// Have more troubles with Parse or ParseJSON next methods

	// import's from Persistent 
	public bool DebugImport(string import_name)
	{
		// get the right file
		string from = (Application.persistentDataPath + "/" + import_name + ".txt"); 
		if (!File.Exists(from))
			return false;

		string results = File.ReadAllText(from);
		// A file of zero or one character is treated as empty and nothing is parsed.
		if (results.Length > 1)
		{
			JSONNode parsed = JSONNode.Parse(results);
			// Takes the first child, matching the single wrapping key written by DebugExport.
			ParseJSON(parsed[0]);

			return true;
		}

		return false;
	}

	// Actions to attach to CStorages

	// Textures
	public void Action_ApplyTextureShared(CLocalStorageItem item)
	{
		// Exact type match only; subclasses of the storage item type are ignored.
		if (item.GetType() == typeof(CInternalTexture))
			render.sharedMaterial.mainTexture = (Texture)((CInternalTexture)item).GetData();
	}

	// Materials
	public void Action_ApplyMaterialShared(CLocalStorageItem item)
	{
		Debug.Log("Action_ApplyMaterialShared");
		if (item.GetType() == typeof(CInternalMaterial))
			render.sharedMaterial = ((CInternalMaterial)item).GetData();
	}

	// Mesh
	public void Action_ApplyMeshShared(CLocalStorageItem item)
	{
		Debug.Log("Action_ApplyMeshShared");
		if (item.GetType() == typeof(CInternalMesh))
			mf.sharedMesh = ((CInternalMesh)item).GetData();
	}

	public void Action_ApplyMesh(CLocalStorageItem item)
	{
		Debug.Log("Action_ApplyMesh");
		if (item.GetType() == typeof(CInternalMesh))
			mf.mesh = ((CInternalMesh)item).GetData();
	}
	public void DestroyInEditor(GameObject go)
	{
		if (Application.isPlaying)
			UnityEngine.Object.Destroy(go);
		else
			UnityEngine.Object.DestroyImmediate(go);
	}
}
