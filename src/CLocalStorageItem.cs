/*
 * Wraps each kind of loaded asset (JSON text, texture, material, prefab, mesh, plain text) in a
 * CLocalStorageItem subclass that receives raw data through CreateData overloads (a WWW response,
 * a byte array, an existing object or another item) and hands it back through GetData.
 * CInternalTexturePacker waits until it has been given both a texture item and a text item, then
 * adds itself once to the LocalStorage runtime cache. Its ProcessData turns the text description
 * into meshes at two sizes and caches each mesh as its own CInternalMesh.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class CInternalStructure : CLocalStorageItem
{
	string json;

	public CInternalStructure()
	{
	}

	public string GetData()
	{
		return json;
	}

	public override void CreateData(WWW www)
	{
		this.json = www.text;
	}

	public override void CreateData(byte[] bytes)
	{
		this.json = Encoding.Default.GetString (bytes);
	}

	/// <summary>
	/// Parses the stored JSON into a new CLocalStorageStruct held in the inherited info field; if
	/// no CreateData call has stored text yet, info is left as it was.
	/// </summary>
	public override void ProcessData()
	{
		if (this.json != null) {
			this.info = new CLocalStorageStruct ();
			this.info.ProcessJSON (this.json);
		}
	}
}

public class CInternalTexturePacker : CLocalStorageItem
{
	bool addedToCache = false;
	CInternalTexture atlasTexture;
	CInternalText atlasData;

	public CInternalTexturePacker()
	{
	}

	public string GetData()
	{
		return null;
	}

	/// <summary>
	/// Called once per incoming part. The type checks need an exact match, so an instance of a
	/// subclass of either type is ignored. Once both parts are present, addedToCache makes sure the
	/// packer enters the cache only once, even if parts arrive again later.
	/// </summary>
	public override void CreateData(CLocalStorageItem item)
	{
		if (item.GetType() == typeof(CInternalTexture))
			this.atlasTexture = item as CInternalTexture;

		if (item.GetType() == typeof(CInternalText))
			this.atlasData = item as CInternalText;

		if (addedToCache == false) {
			if (atlasTexture != null && atlasData != null) {
				addedToCache = true;
				LocalStorage.instance.ManuallyAddItemToRuntimeCache(this);
			}
		} 
	}

	public override void ProcessData()
	{
		// Empty or null atlas text produces no meshes and caches nothing.
		if (atlasData.GetData () == string.Empty) {
			return;
		}

		if (atlasData.GetData () == null) {
			return;
		}

		// The same description is turned into meshes twice, with 1f and 0.4f as the third
		// argument, matching the "_100" and "_40" name suffixes below.
		Mesh[] array = TexturePacker.ProcessToMeshes (atlasData.GetData (), Quaternion.identity, 1f);

		Mesh[] array2 = TexturePacker.ProcessToMeshes (atlasData.GetData (), Quaternion.identity, 0.4f);

		for (int i = 0; i < array.Length; i++)
		{
			// Strips the folder and extension before adding the suffix, so "icons/star.png"
			// becomes "star_100" here and "star_40" in the second loop.
			array[i].name = Path.GetFileNameWithoutExtension(array[i].name);
			array[i].name += "_100";

			CInternalMesh mesh = new CInternalMesh ();
			mesh.name = array [i].name; 
			mesh.CreateData (array[i]);

			LocalStorage.instance.ManuallyAddItemToRuntimeCache (mesh);
		}

		for (int i = 0; i < array2.Length; i++)
		{
			array2[i].name = Path.GetFileNameWithoutExtension(array2[i].name);
			array2[i].name += "_40";

			CInternalMesh mesh = new CInternalMesh ();
			mesh.name = array2 [i].name; 
			mesh.CreateData (array2[i]);

			LocalStorage.instance.ManuallyAddItemToRuntimeCache (mesh);
		}
	}
}

public class CInternalTexture : CLocalStorageItem
{
	Texture2D texture;
	public CInternalTexture()
	{
	}

	public Texture2D GetData()
	{
		return texture;
	}

	public override void CreateData (object data)
	{
		if (data == null)
			return;
		
		// Exact type comparison, so a subclass of Texture2D is rejected and only logged.
		if (data.GetType () == typeof(Texture2D)) {
			texture = data as Texture2D;
		} else {
			Debug.Log ("CreateData failed. Incorrect data type: " + data.GetType().ToString());
		}
	}

	public override void CreateData(WWW www)
	{
		Debug.Log ("CreateData.WWW: " + GetType().ToString());

		// Copies the downloaded texture into a new ARGB32 texture with mipmaps. Apply(true, true)
		// builds the mipmaps and drops the CPU-side pixel copy. The temporary texture is destroyed
		// so it does not stay in memory.
		Texture2D temporaryTexture = www.texture;
		texture = new Texture2D(temporaryTexture.width, temporaryTexture.height, TextureFormat.ARGB32, true);
		this.texture.SetPixels(temporaryTexture.GetPixels());
		this.texture.Apply(true, true);
		UnityEngine.Object.Destroy(temporaryTexture);
	}

	public override void CreateData(byte[] bytes)
	{
		Debug.Log ("CreateData.bytes[]: " + GetType().ToString());

		// The 4x4 size is only a starting size; LoadImage resizes the texture to the decoded image
		// before its width and height are read.
		Texture2D temporaryTexture = new Texture2D(4, 4, TextureFormat.ARGB32, true);
		temporaryTexture.LoadImage(bytes);
		texture = new Texture2D(temporaryTexture.width, temporaryTexture.height, TextureFormat.ARGB32, true);
		this.texture.SetPixels(temporaryTexture.GetPixels());
		this.texture.Apply(true, true);
		UnityEngine.Object.Destroy(temporaryTexture);
	}
}

public class CInternalMaterial : CLocalStorageItem
{
	Material material;

	public CInternalMaterial()
	{
	}
	
	public Material GetData()
	{
		return material;
	}
	
	public override void CreateData (object data)
	{
		if (data == null)
			return;
		
		if (data.GetType () == typeof(Material)) {
			Debug.Log ("CreateData.FromResource: " + GetType().ToString());
			this.material = data as Material;
		} else {
			Debug.Log ("CreateData failed. Incorrect data type: " + data.GetType().ToString());
		}
	}

	/// <summary>
	/// Only logs; the material is set only through the object overload above.
	/// </summary>
	public override void CreateData(WWW www)
	{
		Debug.Log ("CreateData.WWW: " + GetType().ToString());
	}
	
	public override void CreateData(byte[] bytes)
	{
		Debug.Log ("CreateData.bytes[]: " + GetType().ToString());
	}
}

public class CInternalPrefab : CLocalStorageItem
{
	GameObject prefab;
	
	public CInternalPrefab()
	{
	}
	
	public GameObject GetData()
	{
		return prefab;
	}
	
	public override void CreateData (object data)
	{
		if (data == null)
			return;
		
		if (data.GetType () == typeof(GameObject)) {
			Debug.Log ("CreateData.FromResource: " + GetType().ToString());
			this.prefab = data as GameObject;
		} else {
			Debug.Log ("CreateData failed. Incorrect data type: " + data.GetType().ToString());
		}
	}
}

public class CInternalMesh : CLocalStorageItem
{
	Mesh mesh;
	
	public CInternalMesh()
	{
	}
	
	public Mesh GetData()
	{
		return mesh;
	}
	
	public override void CreateData (object data)
	{
		if (data == null)
			return;
		
		if (data.GetType () == typeof(Mesh)) {
			Debug.Log ("CreateData.FromResource: " + GetType().ToString());
			this.mesh = data as Mesh;
		} else {
			Debug.Log ("CreateData failed. Incorrect data type: " + data.GetType().ToString());
		}
	}
}

public class CInternalText : CLocalStorageItem
{
	string text;
	
	public CInternalText()
	{
	}
	
	public string GetData()
	{
		return text;
	}
	
	public override void CreateData(WWW www)
	{
		Debug.Log ("CreateData: " + GetType().ToString());
		this.text = www.text;
	}

	public override void CreateData(byte[] bytes)
	{
		this.text = Encoding.Default.GetString(bytes);
	}
}

public class CInternalLayout : CLocalStorageItem
{
	public CInternalLayout()
	{
	}
	
	public string GetData()
	{
		return string.Empty;
	}
}
