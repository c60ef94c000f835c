/*
 * Drives the mode-selection screen, which sends the player either into an offline game (against
 * the computer or another local player) or into the online login flow. Each frame, Update copies
 * the connection state into startConnect. Its setter dims the online button and shows the
 * no-connection item only when the value actually changes. Both offline buttons set IsBot and then
 * share CallOfflineGame, while the online button goes through LoginScreen. Every path ends in
 * CPUMode, which switches the game view, friends and create-game panels and toggles
 * ElementsToDisable together.
 */
using System.Collections.Generic;
using UnityEngine;

public class AISelectGameMode : BaseObject
{
    [SerializeField] Sprite2D_Collect Self;

    public enum AItype
    {
        Pass,
        Easy,
        Normal,
        Hard
    }

    public static AISelectGameMode Instance;
    [SerializeField]
    private List<GameObject> ElementsToDisable;

    [HideInInspector]
    public bool IsOffline = false;

    /// <summary>
    /// Set just before CallOfflineGame runs: true from the AI button, false from the local
    /// two-player button.
    /// </summary>
    public bool IsBot = false;

#region OfflineConnectedPop_up

	[SerializeField] TextMesh LabelConnect;
	[SerializeField] GameObject NoConnectItem;
	[SerializeField] BoxCollider NoConnectItemCollider;
	[SerializeField] SpriteRenderer OnlineButton;

    bool _startConnect = false;
    bool startConnect
    {
        get
        {
            return _startConnect;
        }
        set
        {
            // Update assigns this every frame, so the guard keeps the alpha and activation calls
            // from repeating on every tick.
            if(_startConnect != value)
            {
                if (value)
                {
                    AlphaWork.Instance.Show(OnlineButton.material);
                    NoConnectItem.SetActive(true);
                    NoConnectItemCollider.enabled = false;
                }
                else
                {
                    AlphaWork.Instance.Disable(OnlineButton.material);
                    NoConnectItem.SetActive(false);
                    NoConnectItemCollider.enabled = true;
                }
            }
            _startConnect = value;
        }
    }

    private void Update()
    {
        startConnect = !ManagerConnection.Instance.IsConnected;
    }

#endregion

    public void Hide()
    {
		WindowMaster.Instance.Screens.SCSelectMode = false;
		gameObject.SetActive(false);
		ManagerConnection.Instance.ResetPopups();
	}

	public void Show()
	{
		// Inverting the stored value forces the setter into one branch and reapplies that visual
		// state. The next Update then resets it from the real connection state.
		startConnect = !startConnect;
		WindowMaster.Instance.Screens.SCSelectMode = true;
		if (LoginScreen.Instance != null)
		{
			LoginScreen.Instance.Hide();
			LoginScreen.Instance.signup.Hide();
			LoginScreen.Instance.password.Hide();
        }
        if (HandlerAI.Instance != null)
        {
            HandlerAI.Instance.CheckAnimCardsAndSerializeCPUGame();
        }
        gameObject.SetActive(true);
	}

    public void SelesctOfflinePAPFromUI()
    {
        IsBot = false;
        CallOfflineGame();
    }

    public void SelectOfflineAIFromUI()
	{
        IsBot = true;
        CallOfflineGame();
	}

    /// <summary>
    /// Logs out and marks the run offline before switching views. CPUMode(true) runs before the
    /// saved CPU game is restored.
    /// </summary>
    private void CallOfflineGame()
    {
        HandlerGames.Logout();
        IsOffline = true;
        PreloaderScreen.instance.offlineRun = true;
        Hide();
        GameViewManager.Instance.Show();
        HandlerFeltColor.Instance.SelectedColor(HandlerFeltColor.Instance.DefaultColor);
        HandlerDeckControl.Instance.SetDeck(EDeckType.AldeMexDeck);
        CPUMode(true);
        HandlerAI.Instance.DeSerializeCPUGame();
    }

    string getString(string mask)
    {
        return Localization.instance.Get(mask);
    }

	public void SelectOnlineFromUI()
	{
		PreloaderScreen.instance.offlineRun = false;
		IsOffline = false;

		// Any stored value other than 1, including the default 0 for a missing key, sends the
		// player to the manual login screen.
		if (PlayerPrefs.GetInt("isLogged") != 1)
		{
			LoginScreen.Instance.Show();
		}
		else
		{
			LoginScreen.Instance.TryAutoLogin();
		}
		Hide();
		Preloader.instance.OnPreloadFinish += () =>
		{
			LoginScreen.Instance.Hide();
			GameViewManager.Instance.Show();
		};
		StartGame.Instance.SetActive_btnNewGame(true, false);
		GameViewManager.Instance.Show();
        CPUMode(false);
        HandlerGames.RemoveGameFinish(AIParams.Instance.AIRoomName);
	}

    private void CPUMode(bool b)
    {
        GameViewManager.Instance.CPUMode(b);
        FindFriends.Instance.CPUMode(b);
        CreateGame.Instance.CPUMode(b);
        // Null entries are skipped. With b true every listed object is deactivated; with b false
        // each one is reactivated.
        foreach (GameObject go in ElementsToDisable)
        {
            if (go != null)
            {
                go.SetActive(!b);
            }
        }
    }
}
