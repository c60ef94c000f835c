/*
 * Loads assets by file name for callers, trying in turn a Resources asset, items loaded earlier
 * this session, a file in the persistent-data cache folder, and finally a server download. Load
 * starts LoadInternalType, which creates the item for the asset type and runs LoadRawData.
 * Concurrent requests for one name share a CCacheQueue: only the first request loads, and every
 * waiting callback gets the same item, which then joins runtimeCache. ComposePackage builds a
 * CLocalStorageStruct tree from textures and matching text assets and uploads it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

/// <summary>
/// Holds the callbacks waiting on one pending load, and name is the requested file name.
/// </summary>
[Serializable]
public class CCacheQueue
{
	public string name;
	List<System.Action<CLocalStorageItem>> queue;

	public CCacheQueue()
	{
		queue = new List<System.Action<CLocalStorageItem>> ();
	}

	public void AddCallback(System.Action<CLocalStorageItem> callback)
	{
		queue.Add (callback);
	}

	/// <summary>
	/// After the callbacks run, the list is dropped and this object can take no more callbacks.
	/// That is why MoveQueueToRuntimeCache removes it from cacheQueue immediately afterwards.
	/// </summary>
	public void QueueCallback(CLocalStorageItem item)
	{
		foreach (System.Action<CLocalStorageItem> cb in queue) {			
			if (cb != null)
				cb (item);
		}

		queue.Clear ();
		queue = null;
	}
}

[ExecuteInEditMode]
public class LocalStorage : MonoBehaviour 
{
	public string serverURL = "https://storage.example/host/cards/";
	public string fileURL = "extra_card_suit_1024";

	public static LocalStorage _instance;

	/// <summary>
	/// Finds the scene's LocalStorage on first use and caches it. It never creates one, so it
	/// returns null when the scene has none.
	/// </summary>
	public static LocalStorage instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(LocalStorage)) as LocalStorage;
			}
			
			return _instance;
		}
	}

	public string dataPath;
	public List<CCacheQueue> cacheQueue;
	public List<CLocalStorageItem> runtimeCache;
	public string cachePath;
	public bool loadAndCache = false;
	
	void Awake()
	{
		// Both lists start empty on each Awake, so runtimeCache holds only items loaded since
		// then.
		this.dataPath = Application.persistentDataPath + '/';
		this.cachePath = this.dataPath;
		this.runtimeCache = new List<CLocalStorageItem> ();
		this.cacheQueue = new List<CCacheQueue>();
		Application.backgroundLoadingPriority = ThreadPriority.High;
	}

	void Start()
	{
	}
	
	public void LoadTexture(string file_url_with_ext, System.Action<CLocalStorageItem> callback)
	{
		Load (ELocalStorageItemType.texture, serverURL, file_url_with_ext, callback);
	}
	
	public void LoadMaterial(string file_url_with_ext, System.Action<CLocalStorageItem> callback)
	{
		Load (ELocalStorageItemType.material, serverURL, file_url_with_ext, callback);
	}
	
	public void LoadMesh(string file_url_with_ext, System.Action<CLocalStorageItem> callback)
	{
		Load (ELocalStorageItemType.mesh, serverURL, file_url_with_ext, callback);
	}

	public void LoadPrefab(string file_url_with_ext, System.Action<CLocalStorageItem> callback)
	{
		Load (ELocalStorageItemType.prefab, serverURL, file_url_with_ext, callback);
	}
	
	//COMPOSE STRUCTURE
	//===============================
	public void LoadNode(string file_url_with_ext)
	{
		Load (ELocalStorageItemType.structure, serverURL, file_url_with_ext, ProcessNode);
	}

	void ProcessNode(CLocalStorageItem node)
	{
		Debug.Log ("ProcessNode - " + node);
		if (node != null)
			node.ProcessData ();
	}
	
	/// <summary>
	/// Returns true when no load for this name is pending; it creates a queue holding the callback,
	/// and the caller must then do the load. Returns false when a queue exists and only adds the
	/// callback. For example, two LoadTexture calls for one file in a frame start one load.
	/// </summary>
	bool AddToCacheQueue(string file_url_with_ext, System.Action<CLocalStorageItem> callback)
	{
		CCacheQueue queue = GetCacheQueue (file_url_with_ext);
		if (queue == null) {
			queue = new CCacheQueue ();
			queue.name = file_url_with_ext;
			if (callback != null)
				queue.AddCallback (callback);
			this.cacheQueue.Add (queue);
			return true;
		} else {
			if (callback != null)
				queue.AddCallback (callback);
			return false;
		}
	}

	public void Load(ELocalStorageItemType t, string server_url, string file_url_with_ext, System.Action<CLocalStorageItem> callback)
	{
		Load (t, server_url, file_url_with_ext, callback, null);
	}

	public void Load(ELocalStorageItemType t, string server_url, string file_url_with_ext, System.Action<CLocalStorageItem> callback, CLocalStorageStruct optional_struct)
	{
		// An empty URL falls back to serverURL, as it does for entries parsed in
		// CLocalStorageStruct.ParseJSON.
		if (server_url == string.Empty)
			server_url = serverURL;

		StartCoroutine (LoadInternalType (t, server_url, file_url_with_ext, callback, optional_struct));
	}

	/// <summary>
	/// Resources.Load gets the file name without folders or extension, so a resource with that name
	/// takes priority over every cache and the server. Such items go straight to the callback and
	/// never enter runtimeCache.
	/// </summary>
	IEnumerator LoadRawData(CLocalStorageItem item, System.Type resource_type, string server_url, string file_url_with_ext, System.Action<CLocalStorageItem> callback)
	{
		string file_url_without_ext = Path.GetFileNameWithoutExtension (file_url_with_ext);

		// Try to load asset from resource directory
		var res = Resources.Load (file_url_without_ext, resource_type);
		if (res != null) 
		{
			item.name = file_url_with_ext;
			item.CreateData (res);
			
			if (callback != null)
				callback (item);
			
			yield break;
		}

		// Try to load asset from runtime cache
		CLocalStorageItem cache_item = CheckRuntimeCache (file_url_with_ext);
		if (cache_item != null) {
			if (callback != null)
				callback (cache_item);
			
			item = null;
			yield break;
		}

		// Try to add asset request to queue
		if (!AddToCacheQueue (file_url_with_ext, callback)) {
			// A load for this name is already in flight, and its completion will call this
			// callback from the queue.
			yield break;
		}

		// Try to load asset from persistent data storage
		if (isCacheFileExists (file_url_with_ext)) 
		{
			WWW www = LoadLocalCacheFile (file_url_with_ext);
			yield return www;
			
			item.name = file_url_with_ext;
			item.CreateData (www.bytes);
			MoveQueueToRuntimeCache(file_url_with_ext, item);
			www.Dispose ();
			
			yield break;
		}
		
		WWW www_server = new WWW (server_url + file_url_with_ext);
		
		yield return www_server;
		
		// An empty server reply drops the queue entry without calling back, so a later request
		// loads the file again.
		if (www_server.size > 0) {
			item.name = file_url_with_ext;
			item.CreateData (www_server.bytes);
			// The cache file is written before the request is disposed, so a later session finds
			// the file locally.
			WriteToCache (file_url_with_ext, www_server);
			www_server.Dispose ();
			MoveQueueToRuntimeCache(file_url_with_ext, item);
		} else {
			www_server.Dispose ();
			cacheQueue.Remove (GetCacheQueue (file_url_with_ext));
		}
	}

	IEnumerator LoadInternalType(ELocalStorageItemType t, string server_url, string file_url_with_ext, System.Action<CLocalStorageItem> callback, CLocalStorageStruct optional_struct)
	{
		CLocalStorageItem item = null;

		switch (t)
		{
		// Structure items report to ProcessNode instead of to the given callback.
		case ELocalStorageItemType.structure:

			item = new CInternalStructure();
			StartCoroutine(LoadRawData(item, typeof(TextAsset), server_url, file_url_with_ext, ProcessNode));

			break;
		case ELocalStorageItemType.texturepacker:
			{
				item = new CInternalTexturePacker();

				// Needs a structure with exactly two children. Each child loads separately and
				// passes its result to CreateData(CLocalStorageItem), and the item takes its name
				// from the first child's name without extension.
				if (optional_struct != null)
				{
					if (optional_struct.data.Count == 2)
					{
						Load (optional_struct.data [0].type, string.Empty, optional_struct.data [0].remoteUrl, item.CreateData);
						Load (optional_struct.data [1].type, string.Empty, optional_struct.data [1].remoteUrl, item.CreateData);

						item.name = Path.GetFileNameWithoutExtension (optional_struct.data [0].name);
					}
				} else
				{
					item = null;
				}
			}
			break;
		case ELocalStorageItemType.text:
			item = new CInternalText();
			StartCoroutine(LoadRawData(item, typeof(TextAsset), server_url, file_url_with_ext, callback));
			break;
		case ELocalStorageItemType.texture:
			item = new CInternalTexture();
			StartCoroutine(LoadRawData(item, typeof(Texture2D), server_url, file_url_with_ext, callback));
			break;
		case ELocalStorageItemType.material:
			item = new CInternalMaterial();
			StartCoroutine(LoadRawData(item, typeof(Material), server_url, file_url_with_ext, callback));
			break;
		case ELocalStorageItemType.prefab:
			item = new CInternalPrefab();
			StartCoroutine(LoadRawData(item, typeof(GameObject), server_url, file_url_with_ext, callback));
			break;
		case ELocalStorageItemType.mesh:
			item = new CInternalMesh();
			StartCoroutine(LoadRawData(item, typeof(Mesh), server_url, file_url_with_ext, callback));
			break;
		case ELocalStorageItemType.shader:
			break;
		case ELocalStorageItemType.mono_component:
			break;
		}
		
		// This coroutine only starts the real loads and then ends, so waiting on it does not wait
		// for the asset.
		yield break;
	}
	
	CCacheQueue GetCacheQueue(string file_url_with_ext)
	{
		return cacheQueue.FirstOrDefault (c => string.Equals (file_url_with_ext, c.name));
	}

	void MoveQueueToRuntimeCache(string file_url_with_ext, CLocalStorageItem item)
	{
		// Waiting callbacks run before the item is added to runtimeCache. Without a queue, the
		// item is still cached.
		CCacheQueue queue = GetCacheQueue (file_url_with_ext);
		if (queue != null) {
			queue.QueueCallback (item);
			cacheQueue.Remove (queue);
		}

		ManuallyAddItemToRuntimeCache (item);
	}

	public void ManuallyAddItemToRuntimeCache(CLocalStorageItem item)
	{
		if (item != null)
			runtimeCache.Add (item);
	}

	string GetCacheFilePath(string file_name_with_ext)
	{
		// Returns null for names that resolve outside the cache folder: "a.png" stays inside,
		// while "../a.png" lands in the parent folder. The cache methods below treat null as no
		// file.
		string file_path = cachePath + '/' + file_name_with_ext;
		string root = Path.GetFullPath (cachePath + '/').TrimEnd (Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
		string full = Path.GetFullPath (file_path);
		if (!full.StartsWith (root, StringComparison.Ordinal))
			return null;
		return file_path;
	}

	public void WriteToCache(string file_name_with_ext, WWW www)
	{
		string file_path = GetCacheFilePath (file_name_with_ext);
		if (file_path == null)
			return;

		EditorExtensions.debug (file_path, "Cache item: ");

		File.WriteAllBytes(file_path, www.bytes);
	}
	
	public bool isCacheFileExists(string file_name_with_ext)
	{
		string file_path = GetCacheFilePath (file_name_with_ext);
		if (file_path == null)
			return false;
		return File.Exists(file_path);
	}
	
	public WWW LoadLocalCacheFile(string file_name_with_ext)
	{
		string file_path = GetCacheFilePath (file_name_with_ext);
		if (file_path != null && File.Exists(file_path))
		{			
			WWW www = new WWW("file:///" + file_path);
			return www;
		}
		return null;
	}
	
	public CLocalStorageItem CheckRuntimeCache(string item_name)
	{
		return runtimeCache.FirstOrDefault (c => string.Equals (c.name, item_name));
	}

	public void ComposePackage(List<Texture2D> textures, List<AudioClip> audios, List<TextAsset> texts)
	{
		bool have_all_resources_for_structure = false;

		// Requires one text per texture, no audio, and for each texture a text whose name starts
		// with the texture's name; Unity's Object-to-bool conversion turns the found text into
		// that test. With all three lists empty the test passes, so an empty root is still
		// uploaded.
		if (textures.Count == texts.Count && audios.Count == 0) {
			have_all_resources_for_structure = textures.All(t=>texts.FirstOrDefault(tx=>tx.name.StartsWith(t.name)));
		}

		if (have_all_resources_for_structure) 
		{
			CLocalStorageStruct structure = LocalStorageExt.ComposeBase ();
			structure.type = ELocalStorageItemType.structure;

			// TP structures
			foreach (Texture2D t in textures) 
			{
				TextAsset tx = texts.FirstOrDefault(text_item => text_item.name.StartsWith(t.name));
				if (tx != null)
				{
					CLocalStorageStruct tp = LocalStorageExt.ComposeBase();
					tp.type = ELocalStorageItemType.texturepacker;

					tp.AddData(LocalStorageExt.Compose(t));
					tp.AddData(LocalStorageExt.Compose(tx));

					// Add TP node to the root strcture
					structure.AddData(tp);
				}
			}

			// Upload writes each child as a sub-asset first and then writes the root's JSON file.
			structure.Upload();
		} else 
		{
			Debug.LogError (GetType ().ToString () + "::Can't compose package. Not enough data.");
		}
	}
}
