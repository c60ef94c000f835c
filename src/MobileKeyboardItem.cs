/*
 * Holds per-field settings for the mobile keyboard. Start replaces caret with the component on the
 * same GameObject. OnClick does nothing.
 */
using UnityEngine;


public class MobileKeyboardItem : BaseObject{
	public TextMesh inputTextMesh;
	public NGUI_Caret caret = null;

	public bool isPassword;

	public EventDelegate notify;
	public MobileKeyboardItem nextItem;
	public string defaultText = "none";
	public string saveKey = "saveMeIn";
	
	
	// Use this for initialization
	void Start () {
		caret = gameObject.GetComponent<NGUI_Caret>();
	}


	public void OnClick(){
	}
}
