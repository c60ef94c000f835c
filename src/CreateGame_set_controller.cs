/*
 * Wires up the create-game screen. On Start it hands its Windows to the camera control, moves to
 * the first one and hooks the forward, back and leave buttons. It hides itself whenever the
 * preloader finishes. ShowSet reactivates the screen, refreshes CreateGame and resets the camera.
 */
using System.Collections.Generic;
using System.Linq;
using Elvinex.Helpers.ExtensionMethods;
using Engine.Wrapper;
using UnityEngine;


public class CreateGame_set_controller : BaseObject {

    public static CreateGame_set_controller instance;

    public GameObject MovingCamera;
    public List<Transform> Windows;
	public List<NGUI_BaseButton> MoveCameraButtons;
	public List<NGUI_BaseButton> MoveBackwardButtons;
	
	public NGUI_BaseButton CreateGameButton;
	public NGUI_BaseButton LeaveMenuButton;
	
	void Start() {
		Debug.Log ("Start");
		CreateGame_CameraControl moveComp = MovingCamera.GetComponent< CreateGame_CameraControl >();
		moveComp.windows = Windows.ToArray();
		moveComp.MoveTo(0);
		moveComp.currentWindow = 0;
		
		foreach (NGUI_BaseButton button in MoveCameraButtons) {
		    button.AddCallback(delegate {
				// Each press moves one window forward from currentWindow and then records the new
				// index.
				moveComp.MoveTo( moveComp.currentWindow + 1 );
				moveComp.currentWindow = moveComp.currentWindow + 1;
			});
		}

		foreach (NGUI_BaseButton button in MoveBackwardButtons) {
		    button.AddCallback(delegate {
				moveComp.MoveTo( moveComp.currentWindow - 1 );
				moveComp.currentWindow = moveComp.currentWindow - 1;
			});
		}

		if (LeaveMenuButton != null) {
			LeaveMenuButton.AddCallback(delegate {
				HideSet();
			});
		}
		
		Preloader.instance.OnPreloadFinish += HideSet;
	}	

	public void ShowSet() {
		Debug.Log("ShowSet.start: " + this.name);
		this.gameObject.SetActive(true);		
		CreateGame.Instance.Refresh();
		// Resets to the origin rather than to the first window's stored position.
		MovingCamera.transform.localPosition = Vector3.zero;
	}

	public void HideSet() {
		Debug.Log("HideSet.start: " + this.name);
		this.gameObject.SetActive(false);		
	}
}
