/*
 * Work activates one object and deactivates another, and skips either one when it is unassigned.
 */
using UnityEngine;

public class NGUI_EnableDisable_Button : MonoBehaviour {

	public GameObject enable;
	public GameObject disable;

	void Work()
	{
		if ( enable != null )
		{
			enable.SetActive(true);
		}
		
		if ( disable != null )
		{
			disable.SetActive(false);
		}
	}

}
