/*
 * Extends the base layout with optional color, vertex color, sprite, material, text-mesh font
 * size, texture resource, a notification message and a disable switch, each gated by a flag. These
 * are added to the JSON round trip. Lerp blends the two color kinds on top of the base blend.
 * ApplyInternal applies them after the base transform overrides. Material and texture arrive
 * through LocalStorage callbacks, so material may be null until its load completes.
 */
using UnityEngine;
using System.IO;

using SimpleJSON;


using Directory = System.IO.Directory;

using Object = UnityEngine.Object;

//
// \brief Хранит параметры для возможности изменять дополнительные параметры кроме трансформа
//
[System.Serializable]
public class CLayoutAdvanced : CLayoutBase {

	public bool overrideColor;
	public Color color;

	public bool overrideVertexColor;
	public Color vertexColor;

	public bool overrideSprite;
	public Sprite sprite;

	public bool overrideMaterial;
	public bool useSharedMaterial;
	public Material material;
	/// <summary>
	/// The name read from JSON. It is kept so ComposeJSON and ApplyInternal can still refer to the
	/// material before it has loaded.
	/// </summary>
	string materialName;

	public bool overrideTextureResource;
	public string textureResourceName;

	public bool overrideMeshTextFontSize;
	public int meshTextFontSize;

	/// <summary>
	/// Name of a message sent to the object on each apply in play mode. onNotifyInt is passed only
	/// when it is non-zero, so zero means no argument.
	/// </summary>
	public string onNotify;
	public int onNotifyInt;

	public bool isGameObjectDisabled;

	// \brief конструктор
	public CLayoutAdvanced()
	{
		color = Color.white;
		vertexColor = Color.white;
	}

	public void Action_SetLayoutMaterial(CLocalStorageItem item)
	{
		Debug.Log ("Action_SetLayoutMaterial");

		if (item.GetType() == typeof(CInternalMaterial))
		{
			material = ((CInternalMaterial)item).GetData();
		}
	}

	// \brief сливает данные в json узел
	public override void ComposeJSON(ref JSONClass node) 
	{
		base.ComposeJSON (ref node);

		if (overrideColor)
		{
			node["overrideColor"].AsBool = overrideColor;
			// Colors are stored with Color.ToString and read back with ParseColor, so the two
			// formats must stay compatible.
			node["color"] = (color.ToString());
		}

		if (overrideVertexColor)
		{
			node["overrideVertexColor"].AsBool = overrideVertexColor;
			node["vertexColor"] = (vertexColor.ToString());
		}

		if (overrideMaterial)
		{
			node["overrideMaterial"].AsBool = overrideMaterial;
			node["useSharedMaterial"].AsBool = useSharedMaterial;

			// A material not loaded yet is written by the name ParseJSON read, or empty when there is none.
			node["material"] = (material != null ? material.name : (materialName ?? string.Empty));
		}

		if (overrideMeshTextFontSize)
		{
			node["overrideMeshTextFontSize"].AsBool = overrideMeshTextFontSize;
			node["meshTextFontSize"].AsInt = meshTextFontSize;
		}

		if (overrideTextureResource)
		{
			node["overrideTextureResource"].AsBool = overrideTextureResource;
			node["textureResourceName"] = (textureResourceName);
		}

		if (isGameObjectDisabled)
		{
			node["isGameObjectDisabled"].AsBool = isGameObjectDisabled;
		}
	}

	// \brief парсит данные из json узла
	public override void ParseJSON(JSONNode node) 
	{
		base.ParseJSON (node);

		// A missing key reads as false, so each parse resets every flag instead of keeping earlier
		// values.
		overrideColor = node["overrideColor"].AsBool;
		if (overrideColor)
		{
			color = node["color"].Value.ParseColor();
		}

		overrideVertexColor = node["overrideVertexColor"].AsBool;
		if (overrideVertexColor)
		{
			vertexColor = node["vertexColor"].Value.ParseColor();
		}

		overrideMaterial = node["overrideMaterial"].AsBool;
		if (overrideMaterial)
		{
			useSharedMaterial = node["useSharedMaterial"].AsBool;

			materialName = node["material"].Value;
			if (materialName != string.Empty)
			{
				LocalStorage.instance.LoadMaterial(materialName, Action_SetLayoutMaterial);
			}
		}

		overrideTextureResource = node["overrideTextureResource"].AsBool;
		if (overrideTextureResource)
		{
			textureResourceName = (node["textureResourceName"] as JSONData);
		}

		overrideMeshTextFontSize = node["overrideMeshTextFontSize"].AsBool;
		if (overrideMeshTextFontSize)
		{
			meshTextFontSize = node["meshTextFontSize"].AsInt;
		}

		isGameObjectDisabled = node["isGameObjectDisabled"].AsBool;
	}

	
	//
	// \brief Более подробно с параметрами, используется для анимации элементов
	//
	public override void Lerp(CLayoutBase abase, CLayoutBase bbase, float w) 
	{
		// Only colors are blended here. Sprite, material and the other non-color fields keep this
		// layout's values.
		CLayoutAdvanced a = abase as CLayoutAdvanced;
		CLayoutAdvanced b = bbase as CLayoutAdvanced;

		base.Lerp (a, b, w);

		overrideColor = a.overrideColor && b.overrideColor;
		overrideVertexColor = a.overrideVertexColor && b.overrideVertexColor;

		if (overrideColor)
		{
			color = Color.Lerp(a.color, b.color, w);
		}

		if (overrideVertexColor)
		{
			vertexColor = Color.Lerp(a.vertexColor, b.vertexColor, w);
		}
	}

	//
	// \brief Записывает инфу из другого трансформа
	//
	public override void SetupFrom(BaseObject o)
	{
		base.SetupFrom (o);
	}

	public override void SetupFrom(CLayoutBase l)
	{
		base.SetupFrom (l);

		// Colors are copied only when the source has exactly the same runtime type, so a source of
		// a derived type leaves them unchanged.
		if (l.GetType() == GetType())
		{
			CLayoutAdvanced l2 = l as CLayoutAdvanced;

			color = l2.color;
			vertexColor = l2.vertexColor;
		}
	}

	protected override void ApplyInternal(BaseObject o)
	{
		base.ApplyInternal(o);

		// Color goes to the first component present, in the order widget, sprite renderer, GUI
		// text, renderer material. Only that one component receives it.
		if (overrideColor)
		{
			if (o.uiWidget != null)
			{
				o.uiWidget.color = color;
			}
			else
				if (o.spriteRenderer != null)
			{
				o.spriteRenderer.color = color;
			}
			else
				if (o.guiText != null)
			{
				o.guiText.color = color;
			}
			else
				if (o.render != null && o.render.material != null)
			{
				o.render.material.color = color;
			}
		}

		if (overrideVertexColor)
		{
			if (o.mf != null && o.mf.mesh != null)
			{
				// Reading MeshFilter.mesh gives the filter its own mesh instance, so vertex colors
				// change on this object only, not on a shared asset.
				o.mf.mesh = o.mf.mesh.SetColor(vertexColor);
			}
		}

		if (overrideSprite)
		{
			if (o.spriteRenderer != null)
			{
				o.spriteRenderer.sprite = sprite;
			}
		}

		if (overrideMaterial)
		{
			if (o.uiWidget != null)
			{
				o.uiWidget.material = material;
			}

			if (o.render != null)
			{
				if (material != null)
				{
					// useSharedMaterial chooses between the renderer's shared material and its
					// per-renderer material. Until the material loads, it is requested by name
					// with the shared-material callback.
					if (useSharedMaterial)
					{
						o.render.sharedMaterial = material;
					}
					else
					{
						o.render.material = material;
					}
				}
				else if (materialName != string.Empty)
				{
					LocalStorage.instance.LoadMaterial(materialName, o.Action_ApplyMaterialShared);
				}
			}
		}

		if (overrideMeshTextFontSize)
		{
			if (o.textMesh != null)
			{
				o.textMesh.fontSize = meshTextFontSize;
			}
		}

		if (overrideTextureResource)
		{
			// The texture is requested only when the renderer already has a shared material to
			// receive it.
			if (o.render != null && o.render.sharedMaterial != null)
			{
				LocalStorage.instance.LoadTexture(textureResourceName, o.Action_ApplyTextureShared);
			}
		}

		if (!string.IsNullOrEmpty(onNotify) && Application.isPlaying)
		{
			if (onNotifyInt != 0)
			{
				o.gameObject.SendMessage(onNotify, onNotifyInt, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				o.gameObject.SendMessage(onNotify, SendMessageOptions.DontRequireReceiver);
			}
		}

		// This runs after every other override, so deactivating the object does not skip any of
		// them.
		if (isGameObjectDisabled)
		{
			o.gameObject.SetActive(false);
		}
	}
}
