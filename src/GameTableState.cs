/*
 * Serializable per-table state shared by game logic and rendering: cards queued for the server,
 * names of set and received cards, round and preview flags, and a square render texture. The
 * constructor creates that texture and registers the instance with HandlerRenderCards when the
 * singleton exists; ClearTexture releases and destroys the texture and leaves the field null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class GameTableState {
	public List<PokerCard> SendToServer = new List<PokerCard>();
	public List<Card> LatSendToServer = new List<Card>();

	public Action SetCallBack;
	public bool ButtonSet;
	public string SetCardsName = string.Empty; //или приходят фишки или карты
	public string SetRecieveCardsName = string.Empty; //или приходят фишки или карты

	public string PAPPlayername = string.Empty;
	public bool AnySettedCards;
	public bool AnyRecieveCards;

	public bool NewRound;
	public bool CommingCardsToSet;
	public bool PreviewMessageShow = false;

	public DateTime TimeLastAction = DateTime.Now;

	public string PreviewMask = string.Empty;

	private string _previewMessage = string.Empty;
	public string PreviewMessage {
		get {
			// A non-empty mask wins, so the localized mask text is returned and any stored message
			// stays hidden until the mask is emptied.
			if (PreviewMask != null && PreviewMask.Length > 0)
				return Localization.instance.Get(PreviewMask);
			else
				return _previewMessage;
		}
		// Assigning a message also raises PreviewMessageShow.
		set { _previewMessage = value; PreviewMessageShow = true; }
	}

	public bool UpdateCardsRender = false;
	public RenderTexture TextureRenders = null;
	public bool TextureIsEmpty = true;

	public bool AnimationShow = false;	//отображается анимация

	public bool FirstEndRound = true;
	public bool FirstSet = true;

	public bool FoluPlay = false;
	public bool FantPlay = false;

	public bool CardsOpened = false; //выбрана ли опция ВСКРЫТИЯ КАРТ

	public bool TableSetCards = false;

	public GameTableState() {
		if (TextureRenders == null) {
			// Screens wider than 1136 pixels get a 256x256 texture and others get 128x128, each
			// with a 16-bit depth buffer.
			int sz = Screen.width > 1136 ? 256 : 128;
			TextureRenders = new RenderTexture(sz, sz, 16);
			if (HandlerRenderCards.instance != null)
				HandlerRenderCards.instance.AddRT(this);
		}
	}

	public bool MustReset = false;

	public List<Card> inzone = new List<Card>();
	public List<Card> inset =  new List<Card>();

	public void DoneButton (bool val) {
		this.ButtonSet = val;
	}

	public void ClearTexture(MonoBehaviour mb) {
		if (TextureRenders == null)
			Debug.Log ("ClearTexture.TextureRenders == null");
		else {
			if (TextureRenders.IsCreated ())
				TextureRenders.Release ();
			MonoBehaviour.DestroyObject(TextureRenders);
			TextureRenders = null;
		}
	}
}
