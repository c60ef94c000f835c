/*
 * Holds the shared state of an on-screen text entry. Open and Next point inputTextMesh at the
 * active field, and SetupCaret passes that mesh to the caret. FixedUpdate turns
 * UIInput.useAutoDeselect off while either watched object is active. Open reads the stored text
 * under the literal key "saveKey", not under the saveKey field's value.
 */
using UnityEngine;

public class MobileKeyboard : MonoBehaviour {

	public static MobileKeyboard instance;
	public string defaultText = "none";
	public string saveKey = "saveMeIn";
	public string currentTex = "123";
	public bool opened = false;

	
	public TextMesh inputTextMesh = null;

	private void Awake(){
		instance = this;
	}

	public void HideKeyboard(){
		UIInput.HideKeyboard();	
	}

	public NGUI_Caret caret = null;

	public GameObject disableAutoDeselectIfActive1 = null;
	public GameObject disableAutoDeselectIfActive2 = null;

	/// <summary>
	/// Detaches the caret first, so a null inputTextMesh leaves it detached and not in
	/// mobile-keyboard mode.
	/// </summary>
	void SetupCaret(){
		if(caret != null){
			caret.usedInMobileKeyboard = false;
			caret.textMesh = null;
			if(inputTextMesh != null){
				caret.textMesh = inputTextMesh;
				caret.usedInMobileKeyboard = true;
			}
		}
	}
	/// <summary>
	/// The second object is consulted only when the first left auto-deselect on, so either object
	/// being active turns it off. With the first object null, the flag keeps its previous value.
	/// </summary>
	void FixedUpdate(){
		if(disableAutoDeselectIfActive1 != null)
			UIInput.useAutoDeselect = !disableAutoDeselectIfActive1.activeInHierarchy;

		if(UIInput.useAutoDeselect && disableAutoDeselectIfActive2 != null){
		
				UIInput.useAutoDeselect = !disableAutoDeselectIfActive2.activeInHierarchy;
		}
	}

	public void Open(bool isPassword,TextMesh textMeshObject,NGUI_Caret set_caret){
		
		Debug.Log("MobileKeyboard.Open");
		caret = set_caret;

		string tex = PlayerPrefs.GetString("saveKey", defaultText);
		currentTex = tex;
		inputTextMesh = textMeshObject;
		SetupCaret();

	}
	/// <summary>
	/// A null item keeps the current inputTextMesh but still re-runs SetupCaret.
	/// </summary>
	public void Next(MobileKeyboardItem item){
		Debug.Log("MobileKeyboard.Next");
		if(item != null) 
			inputTextMesh = item.inputTextMesh;
		SetupCaret();
	}
	public void Close(){
		Debug.Log("MobileKeyboard.Close");
		
	}
	public System.Action onDone = null;
}
