/*
 * Lays out one settings row built from NGUI widgets. Each optional part is switched on or off by
 * its show flag and placed horizontally relative to the row width. Callers set the flags and
 * width, then call UpdateItem directly or set updateItem so the next Update does it;
 * ExecuteInEditMode makes that Update run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CreateGameItem : BaseObject {
	
	public BoxCollider boxCollider;
	public int width = 960;
	public int height = 100;
		
	public NGUI_BaseButton selfButton;
	public UILabel leftLabel;
	public UILabel leftSmallLabel;
	public UILabel leftTitle;
	public UILabel rightLabel;
	public CheckBoxSwitch toggle;
	public UIInput input;
	public UIWidget arrow;
		public NGUI_BaseButton arrowButton;
	public UIWidget line;
	public UIWidget selected;
	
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
		
		// The null check inside the helper lets a row whose prefab lacks some parts still be laid
		// out; each part that is present is activated or deactivated and moved to x.
		System.Action <MonoBehaviour, bool, float> d_func = delegate(MonoBehaviour o, bool e, float x) {
			if(o!=null)
			{
				o.gameObject.SetActive(e);
				o.gameObject.SetX(x);
			}
		};
		
        if(boxCollider != null) boxCollider.size = new Vector3(width, height, 1);
        // Positions are offsets from the row centre. With width 960, hw is 480, so the left label
        // sits at -480, the small label at -448, the right label at 430, and the toggle, input and
        // arrow at 480.
        var hw = width / 2f;
		
		// update all items if they are exist
		d_func(leftLabel,showLeftLabel,-hw);
		d_func(leftSmallLabel, showLeftSmallLabel, -hw + 32);
		d_func(leftTitle,showLeftTitle,-hw);
		d_func(rightLabel,showRightLabel,hw-50);
		d_func(toggle,showToggle,hw);
		d_func(input,showInput,hw);
		d_func(arrow,showArrow,hw);
		d_func(line,showLine,0);
		d_func(selected,showSelected,0);
		
		// section for backgrounds
		if(line!=null) line.width = width;
		if(selected!=null) selected.width = width;
		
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
			// The flag is cleared before the layout runs, so setting it once triggers exactly one
			// UpdateItem.
			updateItem = false;
			UpdateItem();
		}
	}

}
