using UnityEngine;




/// <summary>
/// Logs every enable and disable of its object, to trace what switches it.
/// </summary>
public class CheckForUnknownForce : MonoBehaviour {
	private void OnEnable() 
	{
		Debug.Log ("Was enabled: "+this.name);
	}
	private void OnDisable() 
	{
		Debug.Log ("Was disabled: "+this.name);
	}
}
