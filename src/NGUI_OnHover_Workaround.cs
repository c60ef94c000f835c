/*
 * While a drag is simulated, sends OnHover false to the object the UI camera hit last frame and
 * OnHover true to the new one whenever that hit changes; stopping sends a final OnHover false.
 * NGUI_CreatePopup reads currentDrag to end a drag.
 */
using UnityEngine;

public class NGUI_OnHover_Workaround : MonoBehaviour {

	public static NGUI_OnHover_Workaround instance;
	public bool simulateOnHover;
	public GameObject hit;
	public RaycastHit previous, current;
	public GameObject currentDrag;

	void Awake()
	{
		instance = this;
	}

	public void StartSimulateOnHover( GameObject drag )
	{
		currentDrag = drag;
		simulateOnHover = true;
	}

	public void StopSimulateOnHover()
	{
		currentDrag = null;
		simulateOnHover = false;
		if ( previous.transform != null )
		{
			previous.transform.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
		}
	}

	void Update()
	{
		previous = current;
		current = UICamera.lastHit;

		if ( simulateOnHover && previous.transform != current.transform )
		{
			if ( previous.transform != null )
			{
				previous.transform.SendMessage("OnHover", false, SendMessageOptions.DontRequireReceiver);
			}
			
			if ( current.transform != null )
			{
				current.transform.SendMessage("OnHover", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
