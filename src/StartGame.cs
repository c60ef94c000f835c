/*
 * Prepares the main screen once preloading finishes and controls the new-game button. Start
 * disables the component. When preloading finishes, it re-enables the component, shows the games
 * view, wires the left-menu buttons, checks for a linked account and listens for game-create timer
 * updates. SetActive_btnNewGame lets forced calls change the button at any time, while
 * timer-driven calls are ignored during a HandlerCreateGames batch. LogoutButtonWasPushed builds a
 * cleanup action. It runs that action directly when offline, or passes it to the login screen's
 * logout when online.
 */
using System;
using UnityEngine;
using Engine.Wrapper;

public class StartGame : BaseObject
{
	public static StartGame Instance;

	public bool SmartFoxDebug = true;

	void Awake()
	{
		StartGame.Instance = this;

		// The stored IsChangeMode preference is reset to 0 and saved on every Awake.
		PlayerPrefs.SetInt("IsChangeMode", 0);
		PlayerPrefs.Save();

		// This overrides the inspector value, so the flag is false at runtime.
		this.SmartFoxDebug = false;
	}

	void Start()
	{
		this.enabled = false;
		
		// Without a Preloader nothing is subscribed, and the component stays disabled.
		if(Preloader.instance == null)
		{
			return;
		}

		Preloader.instance.OnPreloadFinish += ()=>{

			this.enabled = true;

			GameViewManager.Instance.Show();

			// The logout handler is assigned, which replaces any previous one, while the home and
			// list handlers are added to their existing delegates.
			LeftMenuButtons.onLogoutButtonWasPushed = () => LogoutButtonWasPushed();
			DelegateManager.AddDelegate<Action>(LeftMenuButtons.onHomeButtonWasPushed, HomeButtonWasPushed);
			DelegateManager.AddDelegate<Action>(LeftMenuButtons.onGamesListButtonWasPushed, ListButtonWasPushed);

			Engine.Wrapper.WrapperManager.Instance.BUDDY_MANAGER.UserHasLinkFB((error, val)=>{
				if(error.IsSuccess && val)
				{
					BuddiesMenuSetup.Instance.UILoginFBAndLinkAcc();
				}
			});

			Engine.Wrapper.WrapperManager.Instance.ROOM_MANAGER.SetListener_GameCreateTimer(GameCreateTimer);
		};
	}

	void ButtonCGState(bool val)
	{
		if(GameViewManager.Instance.btnNewGame != null)
		{
			GameViewManager.Instance.btnNewGame.SetEnableCollider(val);
			// The enabled state uses the skin's positive color, and the disabled state uses grey.
			GameViewManager.Instance.btnNewGame.UpdateColor((val ? ScinControl.Instance.ColorPositive : Color.grey));
		}
	}

	private void GameCreateTimer(ErrorWrapper error, float time_passed, int state)
	{
		// State 1 disables the button, state 2 enables it, and any other value does nothing.
		// Because show is false, a running batch keeps the button locked.
		if(state == 0) return;

		if(state == 1)
		{
			this.SetActive_btnNewGame(false, false);
		}
		if(state == 2)
		{
			this.SetActive_btnNewGame(true, false);
		}
	}

	void HomeButtonWasPushed()
	{
		Debug.LogError("Callback: HomeButtonWasPushed");
	}

	void ListButtonWasPushed()
	{
		GameViewManager.Instance.Show();
	}

	public void LogoutButtonWasPushed(bool act = false)
	{
		// With act false, the mode screen appears at once. With act true, it appears inside the
		// cleanup action, so after the online logout hands control back.
		if(!act)
		{
			AISelectGameMode.Instance.Show();
		}

		System.Action idAction = ()=>{
			if(act)
			{
				AISelectGameMode.Instance.Show();
			}

			// скрываем стол с игрой
			if(Table2D.Instance != null)
			{
				Table2D.Instance.Hide();
			}
			// скрываем меню друзей в левом окне
			BuddiesMenuSetup.Logout();
			// удаляем информацию о всех игрвых столах в HandlerRenderCards
			if(HandlerRenderCards.Instance != null)
			{
				HandlerRenderCards.instance.CleanRenderTextures();
			}
			if(FriendsInvitesMenu.Instance != null)
			{
				FriendsInvitesMenu.Instance.ClearUpAllElements();
			}
			if(RoomInvitesInMenu.Instance != null)
			{
				RoomInvitesInMenu.Instance.ClearUpAllElements();
			}
			if(FriendsSearch.Instance != null)
			{
				FriendsSearch.Instance.ClearUpAllElements();
			}
			if(GameViewManager.Instance != null)
			{
				GameViewManager.Instance.Hide();
			}
			GameViewManager.Logaut();
		};

		// Online, the cleanup runs through the login screen's logout flow; offline, it runs
		// immediately.
		if(!AISelectGameMode.Instance.IsOffline)
		{
			LoginScreen.Instance.LogoutAndShowLoginScreen(idAction);
		}
		else
		{
			idAction();
		}
	}

	public void SetActive_btnNewGame(bool is_active, bool show = false)
	{
		if(GameViewManager.Instance != null && GameViewManager.Instance.btnNewGame != null)
		{	
			// A forced call ignores HandlerCreateGames.InProgress. Otherwise the button is changed
			// only while no batch is running.
			if(show)
			{
				this.ButtonCGState(is_active);
			}
			else if(!HandlerCreateGames.Instance.InProgress)
			{
				this.ButtonCGState(is_active);
			}
		}
	}
}
