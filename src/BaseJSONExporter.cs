/*
 * Saves and restores the BaseObject components on its GameObject as JSON, in a text file named
 * after the object under Application.persistentDataPath. Two inspector flags are polled in Update
 * to trigger this. Import reads the file's "name" entry, then gives each listed entry to the
 * component whose type name it holds, through ParseJSON.
 */
using UnityEngine;
using System.IO;

// lets use the SimpleJSON lib
using SimpleJSON;

[ExecuteInEditMode] 
public class BaseJSONExporter : MonoBehaviour
{
	public bool export = false;
	public bool import = false;

	void Update()
	{
		if (export)
		{
			// Clearing the flag first makes one toggle run the export once; otherwise every later
			// Update would write the file again.
			export = false;

			// lets find all components derived from BaseObject
			BaseObject[] content = gameObject.GetComponents<BaseObject>();

			// Okay, lets create the JSON node with the mixed data 
			if (content.Length > 0)
			{
				JSONClass fata = new JSONClass();
				fata["name"] = name;
            
				// lets fill it 
				foreach (BaseObject go in content)
				{
					fata[name].Add(go.GetType().ToString(), go.ExportToJSON());	
				}

				File.WriteAllText(Application.persistentDataPath + "/" + name + ".txt", fata.ToString()); 
			}
		}

		if (import)
		{
			import = false;

			string results = File.ReadAllText(Application.persistentDataPath + "/" + name + ".txt");

			// lets parse it
			JSONNode parsed = JSONNode.Parse(results);

			if (parsed.Count > 0)
			{
				string _name = parsed["name"];
				bool bFoundAndParsed = false;

				for (int i = 0; i < parsed[_name].Count; i++)
				{ 
					BaseObject _component = (BaseObject)gameObject.GetComponent(parsed[_name][i]["type"]);
					if (_component != null)
					{
						_component.ParseJSON(parsed[_name][i]);
						bFoundAndParsed = true;
					}
				}

				// When no component here matched a stored type, a new GameObject is created, and
				// the listed types are added to it by name and filled.
				if (bFoundAndParsed == false)
				{
					// create empty
					GameObject go = new GameObject(_name + "(import)");
					for (int i = 0; i < parsed[_name].Count; i++)
					{
						Debug.Log(parsed[_name][i]["type"]);
						BaseObject _component = (BaseObject)go.AddComponent(parsed[_name][i]["type"]);
						if (_component != null)
						{
							_component.ParseJSON(parsed[_name][i]);
						}
					}
				}
			}
		} 
	}
}
