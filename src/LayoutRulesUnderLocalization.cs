/*
 * Holds one layout per language and enables only the one at the given index, disabling all the
 * others.
 */
using UnityEngine;

public class LayoutRulesUnderLocalization : MonoBehaviour
{
	private int numberLang;
	public LayoutByAspectRatioAdvanced[] layouts;

	void Start () 
	{
		// At Start numberLang is 0 unless updateLayoutUnderLocal already ran. The index must be
		// below layouts.Length.
		updateLayoutUnderLocal(numberLang);	
	}

	public void updateLayoutUnderLocal(int numberLang)
	{
		this.numberLang=numberLang;

		for(int i=0;i<layouts.Length;i++)
		{
			layouts[i].enabled=false;
		} 
		layouts[numberLang].enabled=true;
	}
}
