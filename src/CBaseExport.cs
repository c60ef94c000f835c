using UnityEngine;
using SimpleJSON;
using System.IO;

// The base for all ext classes.
// We has:
//			interface IBaseExport
//			class CBaseExport (<- this class) : IBaseExport
//			class BaseObject : Monobehave, IBaseExport
/// <summary>
/// The base export class.
/// 
/// Derive to any non monobehave class who want it's export to json
/// </summary>
public class CBaseExport : IBaseExport
{

	#region IBaseExport implementation

	// The Base. CBaseExport
	public CBaseExport()
	{
	}

	//  To export CLASS
	// make a JSON class descriptor of the class 
	public JSONClass ExportToJSON()
	{
		// Unlike BaseObject, no "type" key is written, so these nodes cannot be matched back to a
		// type by the exporter.
		JSONClass node = new JSONClass();
		
		ComposeJSON(ref node);
		
		return node;
	}
	
	// overload to export any derived class
	public virtual void ComposeJSON(ref JSONClass node)
	{ 
		//business
	}

	// overload to import any derived class
	public virtual void ParseJSON(JSONNode node)
	{ 
		//business
	}
	
	/// <summary>
	/// Saves to persistentDataPath/name.txt, wrapping the export under the given name key and
	/// overwriting any existing file.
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
		// Content of one character or less counts as empty and returns false without parsing.
		if (results.Length > 1)
		{
			JSONNode parsed = JSONNode.Parse(results);
			// Reads the first child, which is the single wrapping key DebugExport writes.
			ParseJSON(parsed[0]);
			
			return true;
		}
		
		return false;
	}
	
	#endregion implemented abstract members of IBaseExport
}
