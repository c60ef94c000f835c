using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Right menu tab.
/// </summary>
public class RMTabButton : MonoBehaviour
{
	/// <summary>
	/// The sprite.
	/// </summary>
	public GameObject sprite;
	/// <summary>
	/// The label.
	/// </summary>
	public GameObject label;
	/// <summary>
	/// The icon.
	/// </summary>
	public GameObject icon;
	
	/// <summary>
	/// The _sprite.
	/// </summary>
	private SpriteRenderer _sprite;
	/// <summary>
	/// The _icon.
	/// </summary>
	private SpriteRenderer _icon;
	/// <summary>
	/// The _label.
	/// </summary>
	private TextMesh _label;
	
	/// <summary>
	/// The activated pad.
	/// </summary>
	public Color activatedPad;
	/// <summary>
	/// The deactivated pad.
	/// </summary>
	public Color deactivatedPad;
	/// <summary>
	/// The activated label.
	/// </summary>
	public Color activatedLabel;
	/// <summary>
	/// The deactivated label.
	/// </summary>
	public Color deactivatedLabel;
	/// <summary>
	/// The activated icon.
	/// </summary>
	public Color activatedIcon;
	/// <summary>
	/// The deactivated icon.
	/// </summary>
	public Color deactivatedIcon;

	/// <summary>
	/// The sprite color to.
	/// </summary>
	private Color sprColorTo;
	/// <summary>
	/// The label color to.
	/// </summary>
	private Color labelColorTo;
	/// <summary>
	/// The icon color to.
	/// </summary>
	private Color iconColorTo;

	/// <summary>
	/// Unitys the Start function.
	/// </summary>
	void Start()
	{
		if ( sprite == null )
			_sprite = null;
		else
			_sprite = sprite.GetComponent<SpriteRenderer>();

		if ( icon == null )
			_icon = null;
		else
			_icon = icon.GetComponent<SpriteRenderer>();

		if ( label == null )
			_label = null;
		else
			_label = label.GetComponent<TextMesh>();
	}

	/// <summary>
	/// Unitys the Update function.
	/// </summary>
	void Update()
	{
		colorController();
	}

	/// <summary>
	/// Colors the controller.
	/// </summary>
	void colorController()
	{
		// This is a fixed fraction per frame, not per second, so the fade speed depends on the
		// frame rate; each frame closes 60% of the gap.
		float _rate = 0.6f;
		
		if ( _sprite != null )
		{
			_sprite.color = Color.Lerp( _sprite.color, sprColorTo, _rate );
		}
		if ( _label != null )
		{
			_label.color = Color.Lerp( _label.color, labelColorTo, _rate );
		}
		if ( _icon != null )
		{
			_icon.color = Color.Lerp( _icon.color, iconColorTo, _rate );
		}
	}
	
	/// <summary>
	/// Activate this instance.
	/// </summary>
	public bool activate()
	{
		sprColorTo = activatedPad;
		labelColorTo = activatedLabel;
		iconColorTo = activatedIcon;
		
		return true;
	}
	
	/// <summary>
	/// Deactivate this instance.
	/// </summary>
	public bool deactivate()
	{
		sprColorTo = deactivatedPad;
		labelColorTo = deactivatedLabel;
		iconColorTo = deactivatedIcon;
		
		return true;
	}
	
	/// <summary>
	/// This instance is pressed.
	/// </summary>
	public void pressed()
	{
		RightMenuTabController.instance.pressButton(gameObject);
	}

	public void PressedBuddies()
	{
		RightMenuTabController.instance.pressButton(gameObject);
		
		KontagentBinding.customEvent("OPEN", string.Empty, new string[] { "RIGHT_MENU", "BUDDIES", null });
	}

	public void PressedInvites()
	{
		RightMenuTabController.instance.pressButton(gameObject);

		KontagentBinding.customEvent("OPEN", string.Empty, new string[] { "RIGHT_MENU", "INVITES", null });
	}

	public void PressedSearch()
	{
		RightMenuTabController.instance.pressButton(gameObject);

		KontagentBinding.customEvent("OPEN", string.Empty, new string[] { "RIGHT_MENU", "SEARCH", null });
	}

	public void PressedAddFaceBookFriend()
	{
		RightMenuTabController.instance.pressButton(gameObject);

		KontagentBinding.customEvent("OPEN", string.Empty, new string[] { "RIGHT_MENU", "ADD_FACEBOOK_FRIEND", null });
	}
}


/// <summary>
/// Right menu tab controller.
/// </summary>
public class RightMenuTabController : MonoBehaviour
{
	/// <summary>
	/// The instance.
	/// </summary>
	public static RightMenuTabController instance;
	
	//initial setup
	/// <summary>
	/// The buttons.
	/// </summary>
	public GameObject [] buttons;
	/// <summary>
	/// The contents.
	/// </summary>
	public GameObject [] contents;
	/// <summary>
	/// The drag panels.
	/// </summary>
	public UIDraggablePanel [] dragPanels;
	/// <summary>
	/// The common back.
	/// </summary>
	public UIDragPanelContents commonBack;
	/// <summary>
	/// The menu contain tabs.
	/// </summary>
	public GameObject MenuContainTabs;
	
	/// <summary>
	/// The active tab.
	/// </summary>
	public int activeTab;

	private const int INVITES_TAB = 1;

	[HideInInspector]
	public bool needToRestrictWithinBounds;
	
	/// <summary>
	/// The previous N eed RW.
	/// </summary>
	private bool prevNeedRWB;

	/// <summary>
	/// The restponing_ dela.
	/// </summary>
	private const float REPOSTIOIN_DELAY = 0.1f;

	/// <summary>
	/// Unitys the Start function.
	/// </summary>
	void Start()
	{
		instance = this;
		// The first button is the default tab; Start must set instance before this, because the
		// buttons call back through it.
		pressButton(buttons[0]);
	}

	/// <summary>
	/// Unitys the Update function.
	/// </summary>
	void Update()
	{
		processInvitesRestrictor();
	}

	/// <summary>
	/// Processes the invites restrictor.
	/// </summary>
	void processInvitesRestrictor()
	{
		// The check fires once, on the frame the flag turns true, then clears the flag.
		if ( needToRestrictWithinBounds && !prevNeedRWB )
		{
			needToRestrictWithinBounds = false;
				
			SoftUIGrid grid = dragPanels[INVITES_TAB].GetComponentInChildren<SoftUIGrid>();
			UIPanel _panelForWidget = dragPanels[INVITES_TAB].gameObject.GetComponent<UIPanel>();

			SoftGridPos [] invitesGridElements = grid.GetComponentsInChildren<SoftGridPos>();

			int _visibleItemsCounter = 0;
				
			for ( int i = 0; i < invitesGridElements.Length; i++ )
			{
				UIWidget _widgetOfInivte = invitesGridElements[i].gameObject.GetComponent<UIWidget>();

				bool _isVisibleElement = false;
					
				if ( _widgetOfInivte != null )
				{
					_isVisibleElement = _panelForWidget.IsVisible( _widgetOfInivte );
				}
					
				if ( _isVisibleElement )
				{
					_visibleItemsCounter++;
				}
			}
				
			// With 3 or fewer visible invites the list is clamped into bounds, so a short list
			// cannot be left scrolled off-screen.
			if ( _visibleItemsCounter <= 3 )
			{
				dragPanels[INVITES_TAB].RestrictWithinBounds( false );
			}
		}

		prevNeedRWB = needToRestrictWithinBounds;
	}

	/// <summary>
	/// Presses the button.
	/// </summary>
	/// <param name="g">The pressed button.</param>
	public void pressButton( GameObject g )
	{
		int _targ = -1;
		for ( int i = 0; i < buttons.Length && _targ < 0; i++ )
		{
			if ( g == buttons[i] )
				_targ = i;
		}

		if ( _targ < 0 )
			return;
		
		activeTab = _targ;

		// All stops at the first false; deactivate always returns true, so every button is reset.
		buttons.All( ( GameObject b ) =>
		            {
			return b.GetComponent<RMTabButton>().deactivate();
		} );

		buttons[ activeTab ].GetComponent<RMTabButton>().activate();
		
		for ( int i = 0; i < contents.Length; i++ )
		{
			if ( i == activeTab )
				contents[i].SetActive(true);
			else
				contents[i].SetActive(false);
		}
		
		if ( dragPanels != null && dragPanels.Length > 0 )
		{
			// The shared background drag goes to the active tab's panel; this assumes dragPanels
			// lines up index-for-index with buttons.
			commonBack.draggablePanel = dragPanels[ activeTab ];
		}

		repositionInvitesGrid();
	}

	/// <summary>
	/// Repositions the invites grid.
	/// </summary>
	public void repositionInvitesGrid()
	{
		if ( MenuContainTabs.activeSelf )
		{
			// The repositioning is delayed so tab contents enabled just above are active first;
			// index 1 is the invites tab, the same as INVITES_TAB.
			StartCoroutine( gridRepostitionAfterDelay( dragPanels[1].GetComponentInChildren<SoftUIGrid>(), REPOSTIOIN_DELAY ) );
		}
	}

	/// <summary>
	/// Gridreps the ostitionafter delay.
	/// </summary>
	/// <returns>The ostitionafter delay.</returns>
	/// <param name="targ">Target.</param>
	/// <param name="time">Time.</param>
	IEnumerator gridRepostitionAfterDelay( SoftUIGrid targ, float time )
	{
		yield return new WaitForSeconds( time );
		
		if ( targ != null )
		{
			targ.SoftReposition( true );
		}
	}
}
