/*
 * Shows or hides the rules object and logs a matching open or close event.
 */
using UnityEngine;

public class CallGameRules : MonoBehaviour {

	public GameObject objectRules;	


	public void callGameRules()
	{
		KontagentBinding.customEvent("OPEN", string.Empty, new[] { "LEFT_MENU", "MAIN", "RULES" }); 
		objectRules.SetActive(true);
	}

	public void Hide()
	{	
		Debug.Log("Hide Object");
		KontagentBinding.customEvent("CLOSE", string.Empty, new[] { "LEFT_MENU", "MAIN", "RULES" }); 
		objectRules.SetActive(false);
	}
}
