using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using System.Security.Cryptography;
using Facebook;
using SimpleJSON;

#if UNITY_EDITOR
using UnityEditor;
#endif

[System.Serializable]
public class CLocalStorageItem
{
	public string name;
	[HideInInspector]public CLocalStorageStruct info;
	public virtual void CreateData (object data) { }
	public virtual void CreateData(WWW www) { }
	public virtual void CreateData(byte[] bytes) { }
	public virtual void CreateData(CLocalStorageItem item) { }
	public virtual void ProcessData () { }
	public virtual void GetData () { }
}

[System.Serializable]
public class CLocalStorageStruct : CBaseExport
{
	public string remoteUrl;
	public string name;
	public string localPath;
	public System.DateTime dateStamp;
	public string copyright;
	public string version;
	public ELocalStorageItemType type;
	[System.NonSerialized]
	public List<CLocalStorageStruct> data;

	public CLocalStorageStruct()
	{
		data = null;
		localPath = string.Empty;
		name = string.Empty;
	}

	public void AddData(CLocalStorageStruct item)
	{
		if (data == null) 
		{
			data = new List<CLocalStorageStruct>();
			name = "node";
		}
		data.Add (item);
	}

	public override void ComposeJSON(ref JSONClass node)
	{
		base.ComposeJSON (ref node);
		node ["name"] = name;
		node ["remoteUrl"] = remoteUrl;
		node ["dateStamp"] = dateStamp.ToString();
		node ["copyright"] = copyright;
		node ["version"] = version;
		node ["type"] = System.Enum.GetName(typeof(ELocalStorageItemType), type);
		if (data != null)
		{
			foreach (var item in data) {
				node ["data"].Add (item.ExportToJSON ());
			}
		}
	}
	
	public override void ParseJSON(JSONNode node)
	{
		base.ParseJSON (node);
		name = node ["name"];
		remoteUrl = node ["remoteUrl"];
		dateStamp = System.DateTime.Parse(node ["dateStamp"]);
		copyright = node ["copyright"];
		version = node ["version"];
		type = (ELocalStorageItemType)System.Enum.Parse (typeof(ELocalStorageItemType), node ["type"]);
		var nodes = node ["data"];
		if (nodes.Count > 0)
		{
			data = new List<CLocalStorageStruct>();
			JSONArray arr = node["data"].AsArray;	
			for (int i = 0; i < arr.Count; ++i) {
				CLocalStorageStruct item = new CLocalStorageStruct ();
				item.ParseJSON (arr[i]);
				LocalStorage.instance.Load(item.type, string.Empty, item.remoteUrl, null, item);
				data.Add(item);
			}
		}
	}
	
	public void ProcessJSON(string json)
	{
		var local = JSONNode.Parse (json);
		ParseJSON (local);
	}

	public void Upload()
	{
		Upload (false);
	}

	public void Upload(bool as_sub_asset)
	{
		Debug.Log ("localPath: " + localPath);
		if (data != null)
		{
			data.All(d => {d.Upload(true);return true;});
			remoteUrl = "/" + name + ".txt";
			localPath = "d:/upload" + remoteUrl;

			if (File.Exists (localPath))
				File.Delete (localPath);

			if (!as_sub_asset) File.WriteAllText (localPath, ExportToJSON ().ToString ());
		}
		else if (localPath != string.Empty)
		{
			string f_name = Path.GetFileName (localPath);
			string l_dpath = Application.persistentDataPath + "/" + f_name;
			string l_fpath = Application.persistentDataPath + "/" + f_name + ".txt";

			Debug.Log ("f_name: " + f_name);

			if (File.Exists (l_dpath))
			{
				File.Delete (l_dpath);
				File.Delete (l_fpath);
			}

			FileStream fs_upload = new FileStream (localPath, FileMode.Open);
			long len = fs_upload.Length;

			byte[] bts = new byte[len];
			fs_upload.Read (bts, 0, (int)len);
			File.WriteAllBytes (l_dpath, bts);
			fs_upload.Close ();

			remoteUrl = "/" + f_name;
			if (!as_sub_asset) File.WriteAllText (l_fpath, ExportToJSON ().ToString ());
		}
	}
}
