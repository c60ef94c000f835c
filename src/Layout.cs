using UnityEngine;
using System.IO;

using SimpleJSON;


using Directory = System.IO.Directory;

using Object = UnityEngine.Object;

// Работает с Transform
public class Layout : MonoBehaviour 
{
}
