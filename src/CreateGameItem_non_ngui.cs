/*
 * Lays out one settings row built from TextMesh and SpriteRenderer parts: each show flag turns a
 * part's GameObject on or off, and UpdateItem places it by x relative to the row width and sizes
 * the collider. The layout changes only when UpdateItem runs, whether called directly, through
 * UpdateWidth, or on the next Update after updateItem is set; ExecuteInEditMode makes that Update
 * run in the editor as well. ShowNone clears every flag so callers can enable just the parts a row
 * needs.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CreateGameItem_non_ngui : BaseObject {
	
	public BoxCollider boxCollider;
	public int width = 960;
	public int height = 100;
		
	public NGUI_BaseButton selfButton;
	public TextMesh leftLabel;
	public TextMesh leftSmallLabel;
	public TextMesh leftTitle;
	public TextMesh rightLabel;
	public CheckBoxSwitch toggle;
	public UIInput input;
	public SpriteRenderer arrow;
		public NGUI_BaseButton arrowButton;
	public SpriteRenderer line;
	public SpriteRenderer selected;
	
	public bool showLeftLabel = true;
	public bool showLeftSmallLabel = false;
	public bool showLeftTitle = false;
	public bool showRightLabel = false;
	public bool showToggle = false;
	public bool showInput = false;
	public bool showArrow = false;
	public bool showLine = true;
	public bool showSelected = false;
	
	public bool updateItem;
	
	public System.Action <int> customMethod = null;
	
	public void UpdateItem(){
		
		System.Action <GameObject, bool, float> d_func = delegate(GameObject o, bool e, float x) {
			if(o!=null)
			{
				o.SetActive(e);
				o.SetX(x);
			}
		};
		
        if(boxCollider != null) boxCollider.size = new Vector3(width, height, 1);
        var hw = width / 2f;
		
		// update all items if they are exist
		if(leftLabel != null)d_func(leftLabel.gameObject,showLeftLabel,-hw);
		if(leftSmallLabel != null)d_func(leftSmallLabel.gameObject, showLeftSmallLabel, -hw + 32);
		if(leftTitle != null)d_func(leftTitle.gameObject,showLeftTitle,-hw);
		if(rightLabel != null)d_func(rightLabel.gameObject,showRightLabel,hw-50);
		if(toggle != null)d_func(toggle.gameObject,showToggle,hw);
		if(input != null)d_func(input.gameObject,showInput,hw);
		if(arrow != null)d_func(arrow.gameObject,showArrow,hw);
		if(line != null)d_func(line.gameObject,showLine,0);
		if(selected != null)d_func(selected.gameObject,showSelected,0);
		
		// section for backgrounds
		if(line!=null) line.transform.SetScaleX(width/200f);
		if(selected!=null) selected.transform.SetScaleX(width/20f);
		
	}
	
	public void ShowNone(){
		showLeftLabel = false;
		showLeftSmallLabel = false;
		showLeftTitle = false;
		showRightLabel = false;
		showToggle = false;
		showInput = false;
		showArrow = false;
		showLine = false;
		showSelected = false;
	}
	
	void Update(){
		if(updateItem)
		{
			updateItem = false;
			UpdateItem();
		}
	}
	
	/// <summary>
	/// Stores the width and lays the row out immediately, instead of waiting for the updateItem
	/// flag.
	/// </summary>
	public void UpdateWidth(int _width) {
		width = _width;
		UpdateItem();
	}

}
