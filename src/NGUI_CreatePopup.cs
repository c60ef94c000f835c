using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton popup manager. On iPhone and Android it shows native dialogs at once. Elsewhere it
/// queues popups and shows them one at a time from a coroutine, reusing pooled windows chosen by
/// button count.
/// </summary>
public class NGUI_CreatePopup : MonoBehaviour {

	public static NGUI_CreatePopup instance;
	public GameObject prefabPopupWindow;
	public GameObject parentTo;
	public List<NGUI_PopupWindow> popupWindows;
	private List<NGUI_PopupWindow> popupsOpened = new List<NGUI_PopupWindow>();
	private List<CPopupQueue> popupsSaved = new List<CPopupQueue>();
	private List<CPopupQueue> popupQueue = new List<CPopupQueue>();
	private Coroutine popupQueueCorotine;
	public string loadFileName;
	public bool loadFile;
	private bool overrridePopupQueue;

	private float defaultShowTime = 0.2f;
	public bool closePopup;
	public bool createPopup;

	void Awake()
	{
		IOSNative.instance.Init ();	
		instance = this;
		if ( popupWindows == null )
		{
			popupWindows = new List<NGUI_PopupWindow>();
		};
	}

	public void ForceShowNextPopup()
	{
		overrridePopupQueue = true;
	}

	/// <summary>
	/// Strips short bracketed tags so native dialogs get plain text. A '[' whose next ']' is more
	/// than 7 characters ahead is kept as text. Example: "[ff0000]Hi[-]" becomes "Hi". With no
	/// later ']', everything from the '[' on is dropped.
	/// </summary>
	private string FilterForNative(string text)
	{
		string result = string.Empty;
		bool skipChars = false;
		for (int i = 0; i<text.Length; i++) 
		{
			if (text [i] == '[') 
			{
				skipChars = true;
				if ( text.IndexOf(']', i) - i > 7 )
				{
					skipChars = false;			
				}
			}
			
			if (!skipChars) 
			{
				result += text [i];
			}
			
			if (text [i] == ']') 
			{
				skipChars = false;
			}
		}

		return result;
	}

	public void CreatePopup( string set_title, string set_text, string[] button_labels, float[] autoclick_time, System.Action[] callbacks )
	{
		UIInput.HideKeyboard ();


		// Releases a card still being dragged so the drag does not carry on under the dialog.
		if (NGUI_OnHover_Workaround.instance.currentDrag != null) 
		{
			PokerCard p = NGUI_OnHover_Workaround.instance.currentDrag.GetComponent<PokerCard>();
			if ( p != null )
			{
				p.cardDrag.OnPress(false);
			}
		}

		// Native path: only 1 or 2 buttons are shown, other counts show nothing. autoclick_time
		// and the queue are not used here.
		if ( (Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android) )
		{

			set_title = FilterForNative(set_title);
			set_text = FilterForNative(set_text);
			
			if ( button_labels.Length == 1 )
			{
				button_labels[0] = FilterForNative(button_labels[0]);
				MobileNativeMessage m = new MobileNativeMessage( set_title, set_text, button_labels[0] );
				if ( callbacks.Length > 0 )
				{
					UnionAssets.FLE.DataEventHandlerFunction eventHandler = delegate ( UnionAssets.FLE.CEvent e ) {
						if ( callbacks[0] != null )
						{
							callbacks[0]();
						}
					};
						
					m.addEventListener( "complete", eventHandler );
				}
			}
			
			if ( button_labels.Length == 2 )
			{
				button_labels[0] = FilterForNative(button_labels[0]);
				button_labels[1] = FilterForNative(button_labels[1]);
				MobileNativeDialog d = new MobileNativeDialog( set_title, set_text, button_labels[0], button_labels[1] );
				if ( callbacks.Length > 0 )
				{
					UnionAssets.FLE.DataEventHandlerFunction eventHandler = delegate ( UnionAssets.FLE.CEvent e ) {
						// The dialog result arrives as an int in e.data. YES runs callbacks[0], NO
						// runs callbacks[1], so a non-empty callbacks needs two entries.
						IOSDialogResult response = (IOSDialogResult) (int) e.data;
						
						switch ( response ) {
						case IOSDialogResult.YES:
							if ( callbacks[0] != null )
							{
								callbacks[0]();
							}
							break;
						case IOSDialogResult.NO:
							if ( callbacks[1] != null )
							{
								callbacks[1]();
							}
							break;
						};
						
					};
					
					d.addEventListener( "complete", eventHandler );
				}			
			}
			
			return;
		}

		CPopupQueue q = new CPopupQueue ( set_title, set_text, button_labels, autoclick_time, callbacks );
        
		// Set by ForceShowNextPopup. This popup closes every opened one, and those not forced
		// themselves are saved to be shown again later.
		if ( overrridePopupQueue )
		{
			overrridePopupQueue = false;

			q.forceOthersToClose = true;
			foreach (NGUI_PopupWindow popup in popupsOpened) 
			{
				if ( !popup.queueItem.forceOthersToClose )
				{
					popupsSaved.Add(popup.queueItem);
				}
				popup.ForceClose();
			}


			popupsOpened.Clear();
		}

		// The newest popup goes to the front, so it is shown before older queued ones.
		popupQueue.Insert (0, q);
		
		// Only one queue coroutine runs. It clears this field when it ends, and the next call
		// starts a new one.
		if ( popupQueueCorotine == null ) 
		{
			popupQueueCorotine = StartCoroutine (ProcessPopupQueue ());
		}
	}
	
	public void CreatePopup( string set_title, string set_text, string[] button_labels )
	{
		CreatePopup( set_title, set_text, button_labels, new float[] { }, new System.Action [] { } );
	}
	
	public void CreatePopup( string set_title, string set_text, string button_label )
	{
		CreatePopup( set_title, set_text, new string[] { button_label }, new float[] { }, new System.Action [] { } );
	}
	
	/// <summary>
	/// Each pass waits for all windows to close, requeues saved popups, waits for a pooled window
	/// and a queued item, then shows one popup. It polls every 0.04 s.
	/// </summary>
	private IEnumerator ProcessPopupQueue()
	{
		// StartCoroutine returns before the first popup shows, so the field is set before the
		// coroutine can clear it.
		yield return null;
		while ( true )
		{
			while ( popupsOpened.Count > 0 )
			{
				yield return new WaitForSeconds(0.04f);
			}
			
			if ( popupsSaved.Count > 0 )
			{
				popupsOpened.Clear();
				foreach ( CPopupQueue p in popupsSaved )
				{
					// Index 1 keeps the forcing popup at the head. Saved popups follow it in
					// reverse of the order they were saved.
					popupQueue.Insert (1, p);
				}
				popupsSaved.Clear();
			}
			
			while ( popupWindows.Count < 1 )
			{
				yield return new WaitForSeconds(0.04f);
			}
			
			while ( popupQueue.Count < 1 )
			{
				yield return new WaitForSeconds(0.04f);
			}

			CPopupQueue q = popupQueue.PopFirst ();
			if ( q != null )
			{
				while ( q.button_labels.Length < 1 )
				{
					yield return new WaitForSeconds(0.04f);
				}

				NGUI_PopupWindow window = null;
				// The first window with exactly as many buttons as labels is used. If none
				// matches, the popup is dropped.
				for ( int i=0; i<popupWindows.Count; ++i )
				{
					if ( popupWindows[i].buttons.Count == q.button_labels.Length )
					{
						window = popupWindows[i];
						break;
					}
				}
				
				if ( window != null )
				{
					window.queueItem = q;
					window.gameObject.SetActive(true);
					window.SetTitle(q.title);
					window.SetLabel(q.text);
					
					for ( int i=0; i<q.button_labels.Length; ++i )
					{
						// Autoclick is always 0 here. Buttons beyond the callbacks array get a
						// null callback.
						window.SetButton(i, q.button_labels[i], 0, ( q.callbacks.Length > i ? q.callbacks[i] : null ) );
					}

					popupsOpened.Add(window);
					// Removing the window from popupsOpened on close lets the coroutine show the
					// next popup.
					window.SetOnCloseCallback( () => 
					{
						popupsOpened.Remove(window);
					} );
				}
			}

			// The coroutine ends only when nothing is queued or saved.
			if ( popupQueue.Count > 0 || popupsSaved.Count > 0 )
			{
				continue;
			}
			else
			{
				popupQueueCorotine = null;
				yield break;
			}
		}
	}

	public NGUI_PopupWindow CreatePopup(string p_title, string p_text, string b_yes, string b_no, System.Action onYes, System.Action onNo)
	{
		return null;
	}

	/// <summary>
	/// Inspector toggles. loadFile imports layout loadFileName into a new window from the prefab,
	/// which is pooled inactive on success and destroyed on failure.
	/// </summary>
	void Update()
	{
		if ( loadFile )
		{
			loadFile = false;
			GameObject popupWindowClone = (GameObject)Instantiate( prefabPopupWindow );
			NGUI_PopupWindow popupWindow = popupWindowClone.GetComponent<NGUI_PopupWindow>();

			popupWindowClone.name = loadFileName;

			if ( popupWindow.DebugImport (loadFileName) )
			{
				popupWindows.Add(popupWindow);
				popupWindowClone.transform.parent = parentTo.transform;
				popupWindowClone.transform.localPosition = Vector3.zero;
				popupWindowClone.transform.localScale = Vector3.one;
				popupWindowClone.SetActive(false);
			}
			else
			{
				popupWindow = null;
				// Destroy cannot be used outside play mode, so edit mode uses DestroyImmediate.
				if ( Application.isPlaying )
				{
					Destroy (popupWindowClone);
				}
				else
				{
					DestroyImmediate(popupWindowClone);
				}
			}
		}

		if (closePopup) 
		{
			closePopup = false;
			CloseOpenedPopup();
		}

		if (createPopup) 
		{
			createPopup = false;
			CreatePopup("TITTLE", "TEXT", "OK");
		}
	}

	/// <summary>
	/// Closes only the oldest opened popup. It is removed here because ForceClose does not run the
	/// close callback.
	/// </summary>
	public static void CloseOpenedPopup()
	{
		if ((instance != null) && (instance.popupsOpened != null) && (instance.popupsOpened.Count != 0))
		{
			instance.popupsOpened[0].ForceClose();		
			instance.popupsOpened.RemoveAt(0);
		}
	}
}
