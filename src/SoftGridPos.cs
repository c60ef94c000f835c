/*
 * Moves its object to a target local position, either at once or by easing each frame at the
 * parent SoftUIGrid's eK rate. A soft move stores the target and sets a flag. Update then closes a
 * fraction of the remaining X/Y gap each frame and snaps into place once within 0.01. On arrival
 * it tells the right menu tab controller to restrict within bounds.
 */
using UnityEngine;

public class SoftGridPos : MonoBehaviour {

	const float THRESHOLD = 0.01f;

	[HideInInspector]
	public Vector3 localTo;
	private SoftUIGrid sgrid;
	private bool moveFlag;

	public void moveTo(Vector3 pos, bool soft){
		if(soft){
			localTo = pos;
			moveFlag = true;
		}	else{
			this.gameObject.transform.localPosition = new Vector3(pos.x, pos.y, pos.z);
			moveFlag = false;
		}
	}
		
	// Use this for initialization
	void Start () {
		moveFlag = false;

		// The grid is looked up on the parent only; without it, a soft move never advances.
		sgrid = this.gameObject.transform.parent.gameObject.GetComponent<SoftUIGrid>();
	}
	
	// Update is called once per frame
	void Update () {
		if(null == sgrid || ! moveFlag)
			return;

		float dist = Vector3.Distance(localTo, this.gameObject.transform.localPosition);
		if(dist < THRESHOLD){
			moveFlag = false;
			this.gameObject.transform.localPosition = new Vector3 (localTo.x, localTo.y, localTo.z);

			RightMenuTabController.instance.needToRestrictWithinBounds = true;

		}	else{
			// The fraction is eK × deltaTime, e.g. eK 5 at 60 fps closes about 8% of the gap per
			// frame. Z changes only on the final snap.
			float v = sgrid.eK * Time.deltaTime;

			float dx = (localTo.x - this.gameObject.transform.localPosition.x) * v;
			float dy = (localTo.y - this.gameObject.transform.localPosition.y) * v;

			this.gameObject.transform.localPosition = new Vector3 (
				this.gameObject.transform.localPosition.x + dx, 
				this.gameObject.transform.localPosition.y + dy, 
				this.gameObject.transform.localPosition.z
			);
		}
	}
}
