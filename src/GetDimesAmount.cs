/*
 * Shows the bank's total diamonds in a text mesh, refreshed only when the frame counter passes
 * FrameSpeedUpdate: once every 62 frames with the default of 60.
 */
using UnityEngine;

public class GetDimesAmount : BaseObject {
	[SerializeField]
	TextMesh lab;
	int frameCounter = 0;
	public int FrameSpeedUpdate = 60;

	void Update () {
		if (lab != null) {
			if (frameCounter > FrameSpeedUpdate) {
				frameCounter = 0;
				lab.text = BankPanelManager.GetTotalDiamonds ();
			} else
				frameCounter++;
		}
	}
}
