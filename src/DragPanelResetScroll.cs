/*
 * Records a UI panel's starting local position and clip-range origin in Start, then each frame
 * puts X, Y or both back when an inspector flag is raised. Each flag is cleared as soon as it is
 * handled, so one setting triggers exactly one reset. resetAll only raises both axis flags, which
 * are then handled in the same frame.
 */
using UnityEngine;

public class DragPanelResetScroll : MonoBehaviour {

	float iniTX;
	float iniTY;
	float iniPX;
	float iniPY;
    private UIPanel tPan;

	public bool resetX;
	public bool resetY;
	public bool resetAll;

	// Use this for initialization
	void Start () {
        // Without a UIPanel nothing is recorded, and Update returns at once.
        tPan = this.GetComponent<UIPanel>();
        if (tPan == null) return;
		iniTX = transform.localPosition.x;
		iniTY = transform.localPosition.y;
		iniPX = tPan.clipRange.x;
		iniPY = tPan.clipRange.y;
	}
	
	// Update is called once per frame
	void Update () {
        if (tPan == null) return;
		if (resetAll) 
		{
			resetAll = false;
			resetX = resetY = true;
		}
		if (resetX)
		{
			resetX = false;
			// The transform and the clip origin are reset together on the same axis, so both
			// return to their starting values.
			transform.localPosition = new Vector3(iniTX, transform.localPosition.y, transform.localPosition.z);
			tPan.clipRange = new Vector4(iniPX, tPan.clipRange.y, tPan.clipRange.z, tPan.clipRange.w);
		}
		if (resetY)
		{
			resetY = false;
			transform.localPosition = new Vector3(transform.localPosition.x, iniTY, transform.localPosition.z);
			tPan.clipRange = new Vector4(tPan.clipRange.x, iniPY, tPan.clipRange.z, tPan.clipRange.w);
		}
	}
}
