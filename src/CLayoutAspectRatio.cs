using UnityEngine;
using System.IO;

using SimpleJSON;


using Directory = System.IO.Directory;

using Object = UnityEngine.Object;


//
// \brief Хреновый способ оперирования параметрами, но альтернативы так и не появилось
//
[System.Serializable]
public class CLayoutAspectRatio : CLayoutBase 
{
	public int aspectRatio;

	// \brief конструктор
	public CLayoutAspectRatio()
	{
	}

	// \brief сливает данные в json узел
	public override void ComposeJSON(ref JSONClass node) 
	{
		base.ComposeJSON (ref node);
		
		// The ratio is written under its name, and ParseJSON turns it back with GetAspectRatio.
		node["aspectRatio"] = EditorExtensions.Name(this);
	}
	
	// \brief парсит данные из обычного узла
	public override void ParseJSON(JSONNode node) 
	{
		base.ParseJSON (node);

		aspectRatio = node["aspectRatio"].Value.GetAspectRatio();
	}

	// \brief копируем себя
	public CLayoutAspectRatio Copy()
	{
		// Shallow copy: mesh, clip and other references are shared with the source.
		return MemberwiseClone() as CLayoutAspectRatio;
	}
}
