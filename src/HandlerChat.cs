/*
 * Runs in-game chat. HandlerChat receives messages from the room manager, records the server time
 * at login and forwards new messages for the current game to ChatScreen while it is open.
 * ChatScreen stacks one ChatMessageElement per message in a grid, keeps the scroll panel aimed at
 * the newest one and marks messages read. It also slides the input area up while an on-screen
 * keyboard is active. Show must run before NewMessageIncome, because it creates the element list
 * and resets the layout counters.
 */
using System;
using System.Collections.Generic;
using Engine.Wrapper;
using Sfs2X.Entities;
using UnityEngine;

[ExecuteInEditMode]
public class ChatScreen : BaseObject {

	[SerializeField] UIInput InputLabel;
	[SerializeField] GameObject ToCenterDrag;
	[SerializeField] UIPanel ToCenterPanel;
	[SerializeField] UIGrid Grid;
	[SerializeField] GameObject MesageElement;

	bool isFirst = true;
	public bool Opened = false;
	public float chatY = 150f;
	public int centerOffset = 217;
	public int panelOffset = 28;
	private List<GameObject> listElements;

	int currentSize = 0;
	/// <summary>
	/// Incremented for each element, and the element receives the value after the increment.
	/// Numbering therefore starts at 1, and the first message has no background stripe.
	/// </summary>
	int namePart2 = 0;

	//keyboard
	public float desiredYCurrent = 0f;
	public float desiredY = 0;
	public Transform objectToMove = null;

	void Start() {
		tKeyboardClose = new CTimer(delegate {
			desiredY = 0f;
		});
	}

	CTimer tKeyboardClose;

	public void Show() {
		PokerGame game = HandlerGames.GetGame();
		if (game == null) {
			return;
		}
		TestLogoOnTables.Instance.NextLogo();

		isFirst = true;
		currentSize = 0;
		namePart2 = 0;
		listElements = new List<GameObject>();
		Opened = true;
		NewMessageIncome(HandlerGames.GetGame().Chat);
		this.gameObject.SetActive(true);

		game.NewMessagesContain = false;
		// Marks everything up to the last message's id as read.
		if (game.Chat.Count != 0) {
			WrapperManager.Instance.ROOM_MANAGER.ChatMessagesReaded(game.RoomName, game.Chat[game.Chat.Count - 1].MgsID);
		}
	}

	private void DestroyElements() {
		Debug.Log("DestroyElements");
		foreach (GameObject go in listElements) {
			if (go != null) {
				Destroy(go);
			}
		}
		listElements.Clear();
	}

	public void Hide() {
		Debug.Log("Hide");
		DestroyElements();

		InputLabel.value = string.Empty;
		InputLabel.isSelected = false;

		Opened = false;
		this.gameObject.SetActive(false);

		ToCenterDrag.transform.localPosition = Vector3.zero;
		// Restores the offsets that NewMessageIncome shifts, keeping drag y plus clip y equal to
		// panelOffset.
		ToCenterPanel.clipRange = new Vector4(ToCenterPanel.clipRange.x, panelOffset, ToCenterPanel.clipRange.z, ToCenterPanel.clipRange.w);
	}

	public void SendMessage() {
		Debug.Log("SendMessage");
		if (InputLabel.value.Trim() != string.Empty) {
			HandlerChat.Instance.ChatSendMessage(InputLabel.value);
			if (UIInput.mKeyboard != null) {
				UIInput.mKeyboard.text = string.Empty;
			}
			InputLabel.value = string.Empty;
			InputLabel.meshLabel.text = InputLabel.defaultText;
			InputLabel.isSelected = false;
		}
	}

	public void NewMessageIncome(List<ChatMessageClass> messages) {
		Debug.Log("NewMessageIncome");
		foreach (var sms in messages) {
			GameObject go = NGUITools.AddChild(Grid.gameObject, MesageElement);
			listElements.Add(go);
			go.transform.localScale = Vector3.one;
			
			// Rows stack downward: heights 40 then 60 place them at 0 and -65 and leave
			// currentSize at 150.
			go.transform.localPosition = new Vector3(0f, -currentSize, 0f);
			go.name = HelpFunc.IdFormat((namePart2++).ToString());
			ChatMessageElement createElement = go.GetComponent<ChatMessageElement>();
			if (createElement != null) {
				createElement.SetMessage(sms, namePart2, (sms.Sender == Wrapper.currentUserDname) ? ChatMessageElement.ETextPosition.Right : ChatMessageElement.ETextPosition.Left, HandlerGames.GetGame().InitGameTime);
				currentSize += createElement.GetHeight() + 25;
			}
			else {
				Debug.LogError("PREFAB CHAT BROKEN");
			}			
		}

		if (isFirst) {
			isFirst = false;
			// The first build jumps straight to the bottom. With currentSize 150, centerOffset 217
			// and panelOffset 28, drag y = -67 and clip y = 28 - 150 + 217 = 95. The two still sum
			// to panelOffset, so the clip window stays in place.
			ToCenterDrag.transform.localPosition = new Vector3(ToCenterDrag.transform.localPosition.x, currentSize - centerOffset, ToCenterDrag.transform.localPosition.z);
			ToCenterPanel.clipRange = new Vector4(ToCenterPanel.clipRange.x, panelOffset - currentSize + centerOffset, ToCenterPanel.clipRange.z, ToCenterPanel.clipRange.w);
		}
		else {
			// Later batches scroll smoothly by letting the spring animate to the new bottom.
			SpringPanel sp = ToCenterDrag.GetComponent<SpringPanel>();
			if (sp != null) {
				sp.target = new Vector3(0f, currentSize - centerOffset, 0f);
				sp.enabled = true;
			}
			else {
				Debug.LogError("Spring dont find!");
			}
		}
	}

	void Update() {
		// While a keyboard is up, the close timer is cancelled and a small nonzero desiredYCurrent
		// starts the slide below. Once the keyboard goes, desiredY drops to 0 after a 0.4 second
		// delay.
		tKeyboardClose.Update(Time.deltaTime);

		/// anims holders and keyboard
		if ((UIInput.mKeyboard != null && UIInput.mKeyboard.active) || simulateKeyboard == true) {
			if (tKeyboardClose.enabled) {
				tKeyboardClose.Stop();
			}
			if (UIInput.selection == InputLabel) {
				desiredY = chatY;
			}
			if (desiredYCurrent <= 0) {
				desiredYCurrent = 0.01f;
			}			
		}
		else {
			if (tKeyboardClose.enabled == false) {
				tKeyboardClose.Start(0.4f);
			}
		}

		if (desiredYCurrent > 0) {
			// Eases toward desiredY at eight times the frame time, then snaps to 0 when close,
			// which stops the slide.
			desiredYCurrent = Mathf.Lerp(desiredYCurrent, desiredY, Time.deltaTime * 8f);
			
			if (desiredYCurrent.Approximately(0) == true) {
				desiredYCurrent = 0;
				desiredY = 0;
			}
			if (objectToMove != null) {
				var cache = objectToMove.localPosition;
				// objectToMove moves down by the offset; without it, trans moves up instead.
				cache.y = -desiredYCurrent;
				objectToMove.localPosition = cache;
			} else {
				var cache = trans.localPosition;
				cache.y = desiredYCurrent;
				trans.localPosition = cache;
			}
		}
	}

	public bool simulateKeyboard = false;
}

public class HandlerChat : BaseObject {
	public static HandlerChat Instance;

	public ChatScreen ChatScreenObj;

	
	public static DateTime ServerTimeByLogin;

	private void Awake() {
		Instance = this;
		WrapperManager.Instance.ROOM_MANAGER.OnNewMessage(NewMessages);

		Preloader.instance.OnPreloadFinish += delegate(){
			// ChatMessageElement shows messages dated at or after this moment as new.
			ServerTimeByLogin = HelpFunc.GetGameDateTime(Wrapper.ServerTime);
		};
	}

	public static void Logout() {
		if (Instance != null && Instance.ChatScreenObj != null && Instance.ChatScreenObj.Opened) {
			Instance.ChatScreenObj.Hide();
		}
	}

	void NewMessages(ErrorWrapper error, Room room, List<ChatMessageClass> messages) {
		if (error.IsSuccess == true) {

			PokerGame game = HandlerGames.GetGame(room.Name);

			if (game != null) {
				// Only the list that LoadToChat returns is displayed.
				messages = game.LoadToChat(messages);
			}

			if (HandlerGames.GetGame() != null && HandlerGames.GetGame().RoomName == room.Name && messages.Count > 0 && ChatScreenObj.Opened) {

				// A lone message of one's own is marked read straight away.
				if (messages.Count == 1 && messages[0].IsMe) {
					WrapperManager.Instance.ROOM_MANAGER.ChatMessagesReaded(room.Name, messages[0].MgsID);
				}

				ChatScreenObj.NewMessageIncome(messages);
			}
		} else {
			Debug.LogError("NewMessages - " + error.ErrorMessage);
		}
	}

	public void ChatSendMessage(string text) {
		WrapperManager.Instance.ROOM_MANAGER.SendChatMessage(HandlerGames.GetGame().RoomName, text);
	}

	public void LoadHistory(string roomName) {
		if (AISelectGameMode.Instance.IsOffline == false) {
			WrapperManager.Instance.ROOM_MANAGER.GetChatHistory(roomName);	
		}
	}
}
