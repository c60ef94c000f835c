/*
 * Forwards an integer offset to the linked chat screen's panelOffset field.
 */
using UnityEngine;

public class ChatScreenList : MonoBehaviour {
	public ChatScreen cs;
	public void SetPanelOffset(int u)
	{
		cs.panelOffset = u;
	}

}
