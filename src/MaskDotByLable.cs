/*
 * Copies the localized text for mask into a DotsByLabel's base text, at Awake and whenever
 * LocalizationManager refreshes.
 */
using UnityEngine;

public class MaskDotByLable : MonoBehaviour 
{
	public string mask;
	public DotsByLabel dotsByLabel;

	void Awake () 
	{
		updateLocalization ();
	}

	public void updateLocalization()
	{
		if(mask.Length>0 && dotsByLabel!=null) 
		{
			dotsByLabel.Text = Localization.instance.Get (mask);
		}
	}
}
