/*
 * Asks the attached UIGrid to reposition each time timeInterval seconds of frame time have passed.
 * The first four ticks always reposition. After that, the grid repositions only while the buddies
 * menu is open. A missing grid or a non-positive interval stops all work.
 */
using UnityEngine;

public class GridRepositionByTimer : MonoBehaviour {

	public float timeInterval;
	private float timeCounter;
	private UIGrid target;

	private int updateCount = 0;
	private int maxUpdateCount = 5; 

	// Use this for initialization
	void Start () {
		timeCounter = 0.0f;
		target = GetComponent<UIGrid>();
	}
	
	// Update is called once per frame
	void Update () {
		if (null == target || timeInterval <= 0)
			return;

		timeCounter += Time.deltaTime;
		if(timeCounter > timeInterval) {
			timeCounter = 0.0f;
			// updateCount reaches 1 on the first tick, so values 1 to 4 take the unconditional
			// branch.
			updateCount++;
			if (updateCount < maxUpdateCount)
                target.repositionNow = true;
			else
			{
				if (BuddiesMenuSetup.Instance.MenuWithBuddy.menuOpened)
					target.repositionNow = true;
			}
		}
	}
}
