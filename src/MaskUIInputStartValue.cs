/*
 * Sets a UIInput's starting value to the localized text for mask, at Awake and whenever
 * LocalizationManager refreshes.
 */
using UnityEngine;

public class MaskUIInputStartValue : MonoBehaviour 
{
	public string mask;
	public UIInput uiInput;
	
	void Awake () 
	{
		updateLocalization ();
	}

	public void updateLocalization()
	{
		if(uiInput!=null && mask.Length>0) 
		{
			uiInput.value = Localization.instance.Get(mask);
		}
	}
}
