/*
 * Holds inspector references to the screens and views and, on Awake, publishes them through each
 * type's static instance field so other code can reach them.
 */
using UnityEngine;

public class WindowMaster : BaseObject {

	[System.Serializable]
	public class ScreensInfo {

		public bool SCSelectMode;

		public bool SCLogin;
		public bool SCRegister;
		public bool SCPasswordForgot;

		public bool SCFBLogin;

		public bool SCGameManager;
		public bool SCGameTable;

	/// <summary>
	/// Only SCSelectMode starts true; the other flags keep their default of false.
	/// </summary>
	public ScreensInfo(){
		SCSelectMode=true;
		}
	}

	public FindFriends WindowFindFriends;
	public CreateGame ScreenCreateGame;	
	public UserProfileController ScreenUserProfileController;
	public CreateGame_set_controller ScreenCreateGame_set_controller;
	public GameViewManager gameViewManager;
    public AISelectGameMode aISelectGameMode;
    public LoginScreen loginScreen;
    public Table2D table2D;
    public T2D t2d;
    public PlayingCardSetup Deck;

	public ScreensInfo Screens;

	public static WindowMaster Instance;


	/// <summary>
	/// Sets the box count first, then regenerates the pool so the new count takes effect.
	/// </summary>
	public void UICountOfBox (int c){

		gameViewManager.BoxOnPage = c;
		gameViewManager.GeneratePull();

	}

	/// <summary>
	/// Awake runs before the Start methods of objects already in the scene, so these static fields
	/// are set before those Start methods run.
	/// </summary>
	void Awake(){

		Debug.Log ("Window Master Awake");
        Instance = this;

		// Replaces any values set in the inspector with a fresh ScreensInfo.
		Screens=new ScreensInfo();

        T2D.Data = t2d;
        Table2D.Instance = table2D;
        LoginScreen.Instance = loginScreen;

        AISelectGameMode.Instance = aISelectGameMode;
		UserProfileController.Instance = ScreenUserProfileController;
		CreateGame.Instance = ScreenCreateGame;
		FindFriends.Instance = WindowFindFriends;
		CreateGame_set_controller.instance = ScreenCreateGame_set_controller;
		GameViewManager.Instance = gameViewManager;
	
	}


}
