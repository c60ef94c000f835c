/*
 * Builds a fixed 16-row settings list from a GameSettings object and writes back edits made on the
 * royalty and fantasyland window. Assigning gameSettings runs Init, which rebuilds the rows, fills
 * toggles, inputs and labels from the settings, and wires each arrow row. An arrow fills the
 * controller on Windows[3] with one part of the settings, moves the camera one window forward and
 * records the choice in _lastClicked. OnSaveInput then copies the matching fields from that
 * controller back into _gameSettings, so an arrow must be used before a save has any effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameProfileController : MonoBehaviour {
	public UIGrid GridObject;
	public UIInput GameModeName;
	public GameObject GridItemPrefab;
	public int ListItemsWidth;
	public bool NeedToUpdate;
	/// <summary>
	/// Read by index 0 to 14 in Init, so it needs at least 15 entries.
	/// </summary>
	public List<string> LabelStrings = new List<string> ();

	public List<int> CheckboxStates = new List<int> ();

	/// <summary>
	/// Recorded when an arrow row opens the royalty window; OnSaveInput uses it to pick which
	/// fields to copy back. NONE means there is no pending edit.
	/// </summary>
	public enum LastArrowClicked {
		NONE = -1,
		TOP_ROYALTIES = 0,
		MIDDLE_ROYALTIES,
		BOTTOM_ROYALTIES,
		TOP_ENTER_FANTASYLAND,
		TOP_REMAIN_FANTASYLAND,
		MIDDLE_REMAIN_FANTASYLAND,
		BOTTOM_REMAIN_FANTASYLAND
	};

	/// <summary>
	/// The settings being edited: Init reads from this object and OnSaveInput writes into it in
	/// place.
	/// </summary>
	private GameSettings _gameSettings = new GameSettings();

	private LastArrowClicked _lastClicked = LastArrowClicked.NONE;

	#region public stuff
	/// <summary>
	/// The setter replaces the object and rebuilds the whole list, so assigning is how the view
	/// gets refreshed. The arrow callbacks read this property when clicked, so they always see the
	/// current object.
	/// </summary>
	public GameSettings gameSettings {
		get {
			return _gameSettings;
		}
		set {
			_gameSettings = value;
			Init ();
		}
	}
	#endregion


	/// <summary>
	/// This function is used as an event of save button on royalties and fantasyland screen
	/// </summary>
	public void OnSaveInput() {
		// Fetched from the same window the arrow callbacks fill. UpdateObjects is given the last
		// choice before any of its values are read.
		RoyaltyFantasylandController r = CreateGame_set_controller.instance.Windows [3].GetComponent<RoyaltyFantasylandController> ();
		r.UpdateObjects (_lastClicked);
		// NONE and BOTTOM_ROYALTIES have no case here, so they copy nothing.
		switch(_lastClicked) {
			case LastArrowClicked.BOTTOM_REMAIN_FANTASYLAND:
				// Middle and bottom edits both come back through r.MBroyalties; the case alone
				// decides which line of _gameSettings receives them.
				_gameSettings.BOTTOM_LINE_ROYALTIES.REMAIN_FANTASYLAND = r.MBroyalties.REMAIN_FANTASYLAND;
				break;
			case LastArrowClicked.MIDDLE_REMAIN_FANTASYLAND:
				_gameSettings.MIDDLE_LINE_ROYALTIES.REMAIN_FANTASYLAND = r.MBroyalties.REMAIN_FANTASYLAND;
				break;
			case LastArrowClicked.TOP_REMAIN_FANTASYLAND:
				_gameSettings.TOP_LINE_ROYALTIES.REMAIN_FANTASYLAND = r.TopRoyalties.REMAIN_FANTASYLAND;
				break;
			case LastArrowClicked.TOP_ENTER_FANTASYLAND:
				_gameSettings.TOP_LINE_ROYALTIES.ENTER_FANTASYLAND = r.TopRoyalties.ENTER_FANTASYLAND;
				break;
			// Only the royalty amounts are copied. REMAIN_FANTASYLAND on the same line is left as
			// it was, so the two screens change separate fields.
			case LastArrowClicked.MIDDLE_ROYALTIES:
				_gameSettings.MIDDLE_LINE_ROYALTIES.ROYALTY_ROYAL_FLUSH = r.MBroyalties.ROYALTY_ROYAL_FLUSH;
				_gameSettings.MIDDLE_LINE_ROYALTIES.ROYALTY_STRAIGHT_FLUSH = r.MBroyalties.ROYALTY_STRAIGHT_FLUSH;
				_gameSettings.MIDDLE_LINE_ROYALTIES.ROYALTY_FOUR_OF_A_KIND = r.MBroyalties.ROYALTY_FOUR_OF_A_KIND;
				_gameSettings.MIDDLE_LINE_ROYALTIES.ROYALTY_FULL_HOUSE = r.MBroyalties.ROYALTY_FULL_HOUSE;
				_gameSettings.MIDDLE_LINE_ROYALTIES.ROYALTY_FLUSH = r.MBroyalties.ROYALTY_FLUSH;
				_gameSettings.MIDDLE_LINE_ROYALTIES.ROYALTY_STRAIGHT = r.MBroyalties.ROYALTY_STRAIGHT;
				_gameSettings.MIDDLE_LINE_ROYALTIES.ROYALTY_THREE_OF_A_KIND = r.MBroyalties.ROYALTY_THREE_OF_A_KIND;
				_gameSettings.MIDDLE_LINE_ROYALTIES.ROYALTY_TWO_PAIR = r.MBroyalties.ROYALTY_TWO_PAIR;
				_gameSettings.MIDDLE_LINE_ROYALTIES.ROYALTY_PAIR = r.MBroyalties.ROYALTY_PAIR;
				break;
			// Copies one royalty per pair rank and per trips rank; the fantasyland fields of the
			// top line are untouched.
			case LastArrowClicked.TOP_ROYALTIES:
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_22 = r.TopRoyalties.ROYALTY_22;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_33 = r.TopRoyalties.ROYALTY_33;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_44 = r.TopRoyalties.ROYALTY_44;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_55 = r.TopRoyalties.ROYALTY_55;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_66 = r.TopRoyalties.ROYALTY_66;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_77 = r.TopRoyalties.ROYALTY_77;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_88 = r.TopRoyalties.ROYALTY_88;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_99 = r.TopRoyalties.ROYALTY_99;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_TT = r.TopRoyalties.ROYALTY_TT;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_JJ = r.TopRoyalties.ROYALTY_JJ;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_QQ = r.TopRoyalties.ROYALTY_QQ;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_KK = r.TopRoyalties.ROYALTY_KK;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_AA = r.TopRoyalties.ROYALTY_AA;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_222 = r.TopRoyalties.ROYALTY_222;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_333 = r.TopRoyalties.ROYALTY_333;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_444 = r.TopRoyalties.ROYALTY_444;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_555 = r.TopRoyalties.ROYALTY_555;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_666 = r.TopRoyalties.ROYALTY_666;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_777 = r.TopRoyalties.ROYALTY_777;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_888 = r.TopRoyalties.ROYALTY_888;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_999 = r.TopRoyalties.ROYALTY_999;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_TTT = r.TopRoyalties.ROYALTY_TTT;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_JJJ = r.TopRoyalties.ROYALTY_JJJ;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_QQQ = r.TopRoyalties.ROYALTY_QQQ;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_KKK = r.TopRoyalties.ROYALTY_KKK;
				_gameSettings.TOP_LINE_ROYALTIES.ROYALTY_AAA = r.TopRoyalties.ROYALTY_AAA;
				break;
		}
	}

	/// <summary>
	/// Rebuilds all rows from _gameSettings. It needs GridObject, GameModeName, GridItemPrefab and
	/// the label strings to be set, and it is called from the gameSettings setter.
	/// </summary>
	private void Init() {
		// Destroy is deferred to frame end, so old children are detached to keep them out of
		// Reposition and sorting below.
		for (int i = 0; i < GridObject.transform.childCount; i++) {
			Destroy (GridObject.transform.GetChild (i).gameObject);
		}
		GridObject.transform.DetachChildren ();

		// After a rebuild, a save copies nothing until an arrow is clicked again.
		_lastClicked = LastArrowClicked.NONE;
		items = new List<CreateGameItem> ();
		CreateGameItem item = null;
		GameModeName.label.text = _gameSettings.NAME;
		GameModeName.defaultText = _gameSettings.NAME;

		// Captured by every arrow callback below, so all of them move the same camera.
		CreateGame_CameraControl camControl = CreateGame_set_controller.instance.MovingCamera.GetComponent<CreateGame_CameraControl>();

		// Creates one blank row at ListItemsWidth, adds it to items and parents it under the grid.
		System.Action a = () => {
			GameObject go = Instantiate (GridItemPrefab) as GameObject;
			item = go.GetComponent<CreateGameItem> ();
			item.width = ListItemsWidth;
			item.ShowNone ();
			items.Add(item);
			EditorExtensions.Parent (go, GridObject.gameObject);
		};

		// The row count is fixed at 16; the code below addresses indices 0 to 15 directly.
		for (int i = 0; i < 16; ++i) {
			a ();
		}
		// The grid is laid out first so that the row positions are meaningful. The sort then
		// orders the rows by world y, highest first, so items[0] is the top row.
		GridObject.Reposition ();
		// The comparer returns -1 when x is higher. For example, rows at y 0, -40 and -80 sort
		// into that order. Equal heights return 0.
		items.Sort(new System.Comparison<CreateGameItem>( (CreateGameItem x, CreateGameItem y) => {
			float xy = x.transform.position.y;
			float yy = y.transform.position.y;
			int retVal = 0;
			if (xy > yy) {
				retVal = -1;
			} else if (yy > xy) {
				retVal = 1;
			}
			return retVal;
		}));

		// Rows 0 to 4 are labelled toggles, and each is bound to a boolean setting just below.
		for (int i = 0; i < 5; ++i) {
			items [i].showLeftLabel = true;
			items [i].showToggle = true;
			items [i].showLine = true;
			items [i].leftLabel.text = LabelStrings [i];
		}

		// UpdateItem is called only after the row's flags and values are set.
		items [0].toggle.PositiveState = _gameSettings.HANDS_SET_FACEUP;
		items [0].UpdateItem ();
		items [1].toggle.PositiveState = _gameSettings.HIGH_ONLY;
		items [1].UpdateItem ();
		items [2].toggle.PositiveState = _gameSettings.FANTASYLAND;
		items [2].UpdateItem ();
		items [3].toggle.PositiveState = _gameSettings.CRISS_CROSS;
		items [3].UpdateItem ();
		items [4].toggle.PositiveState = _gameSettings.ONLY_HIGHER_ROYALTY;
		items [4].UpdateItem ();

		//number of rounds
		items[5].showInput = true;
		// The rounds row shows ROUNDS as its default input text, with a fixed note underneath.
		items[5].showLeftLabel = true;
		items[5].showLine = true;
		items[5].showLeftSmallLabel = true;
		items[5].leftLabel.text = LabelStrings[5];
		items[5].leftSmallLabel.text = "Customizable on Paid version";
		items[5].input.defaultText =  _gameSettings.ROUNDS.ToString();
		items[5].UpdateItem();

		//points per round
		items[6].showInput = true;
		items[6].showLeftLabel = true;
		items[6].showLine = true;
		items[6].leftLabel.text = LabelStrings[6];
		// Shows POINTS_PER_LINE as the default text.
		items[6].input.defaultText = _gameSettings.POINTS_PER_LINE.ToString ();
		items[6].UpdateItem();

		// Row 7 is a blank spacer with only a line.
		items [7].ShowNone ();
		items [7].showLine = true;
		items [7].UpdateItem ();

		//top royalties
		items[8].showArrow = true;
		items[8].showLeftLabel = true;
		items[8].showLine = true;
			// Each arrow callback does the same steps: it sets the window's width, loads one
			// settings section, moves the camera to currentWindow + 1 and increments
			// currentWindow, and records _lastClicked.
			items[8].arrowButton.AddCallback(() => {
			RoyaltyFantasylandController contr = CreateGame_set_controller.instance.Windows[3].GetComponent<RoyaltyFantasylandController>();
			contr.ListItemWidth = ListItemsWidth;
			contr.SetTopRoyalties(gameSettings.TOP_LINE_ROYALTIES);
			camControl.MoveTo(camControl.currentWindow + 1);
			camControl.currentWindow++;
			_lastClicked = LastArrowClicked.TOP_ROYALTIES;
			});
		// Row 7 has no label, so from here on the label index is one less than the row index; for
		// example, row 11 uses LabelStrings[10].
		items[8].leftLabel.text = LabelStrings[7];
		items[8].UpdateItem();

		//middle royalties
		items[9].showArrow = true;
		items[9].showLeftLabel = true;
		items[9].showLine = true;
		items[9].arrowButton.AddCallback(() => {
			RoyaltyFantasylandController contr = CreateGame_set_controller.instance.Windows[3].GetComponent<RoyaltyFantasylandController>();
			contr.ListItemWidth = ListItemsWidth;
			contr.SetBottomMiddleRoyalties(gameSettings.MIDDLE_LINE_ROYALTIES);
			camControl.MoveTo(camControl.currentWindow + 1);
			camControl.currentWindow++;
			_lastClicked = LastArrowClicked.MIDDLE_ROYALTIES;
		});
		items[9].leftLabel.text = LabelStrings[8];
		items[9].UpdateItem();

		//royalties room
		items[10].showLeftTitle = true;
		// Row 10 is a section title rather than a setting.
		items[10].showLine = true;
		items[10].leftTitle.text = LabelStrings[9];
		items[10].UpdateItem();

		items[11].showArrow = true;
		items[11].showLeftLabel = true;
		items[11].showLine = true;
		items[11].showRightLabel = true;
		items[11].arrowButton.AddCallback(()=>{
			RoyaltyFantasylandController contr = CreateGame_set_controller.instance.Windows[3].GetComponent<RoyaltyFantasylandController>();
			contr.ListItemWidth = ListItemsWidth;
			contr.SetTopFantasyland(gameSettings.TOP_LINE_ROYALTIES, RoyaltyFantasylandController.RemainTopHandEnum.ENTER);
			camControl.MoveTo(camControl.currentWindow + 1);
			camControl.currentWindow++;
			_lastClicked = LastArrowClicked.TOP_ENTER_FANTASYLAND;
		});
		items[11].leftLabel.text = LabelStrings[10];
		// The right label names the combination found at index ENTER_FANTASYLAND in
		// TopCombinations, so that value must be a valid index.
		items[11].rightLabel.text = CombinationToStringConvertor.TopCombinations[_gameSettings.TOP_LINE_ROYALTIES.ENTER_FANTASYLAND];
		items[11].UpdateItem();

		//fantasyland
		items[12].showLeftTitle = true;
		items[12].showLine = true;
		items[12].leftTitle.text = LabelStrings[11];
		items[12].UpdateItem();

		items[13].showArrow = true;
		items[13].showLeftLabel = true;
		items[13].showLine = true;
		items[13].showRightLabel = true;
		items[13].arrowButton.AddCallback(()=>{
			RoyaltyFantasylandController contr = CreateGame_set_controller.instance.Windows[3].GetComponent<RoyaltyFantasylandController>();
			contr.ListItemWidth = ListItemsWidth;
			// Uses the same window as row 11, but in REMAIN mode.
			contr.SetTopFantasyland(gameSettings.TOP_LINE_ROYALTIES, RoyaltyFantasylandController.RemainTopHandEnum.REMAIN);
			camControl.MoveTo(camControl.currentWindow + 1);
			camControl.currentWindow++;
			_lastClicked = LastArrowClicked.TOP_REMAIN_FANTASYLAND;
		});
		items[13].leftLabel.text = LabelStrings[12];
		items[13].rightLabel.text = CombinationToStringConvertor.TopCombinations[_gameSettings.TOP_LINE_ROYALTIES.REMAIN_FANTASYLAND];
		items[13].UpdateItem();

		items[14].showArrow = true;
		items[14].showLeftLabel = true;
		items[14].showLine = true;
		items[14].showRightLabel = true;
		items[14].arrowButton.AddCallback(()=>{
			RoyaltyFantasylandController contr = CreateGame_set_controller.instance.Windows[3].GetComponent<RoyaltyFantasylandController>();
			contr.ListItemWidth = ListItemsWidth;
			// Middle and bottom use the same setup call; only the settings object passed and the
			// _lastClicked value differ.
			contr.SetBottomMiddleFantasyland(gameSettings.MIDDLE_LINE_ROYALTIES);
			camControl.MoveTo(camControl.currentWindow + 1);
			camControl.currentWindow++;
			_lastClicked = LastArrowClicked.MIDDLE_REMAIN_FANTASYLAND;
		});
		items[14].leftLabel.text = LabelStrings[13];
		// Indexed by REMAIN_FANTASYLAND in the middle and bottom combination table.
		items[14].rightLabel.text = CombinationToStringConvertor.MiddleBottomCombinations[_gameSettings.MIDDLE_LINE_ROYALTIES.REMAIN_FANTASYLAND];
		items[14].UpdateItem();

		items[15].showArrow = true;
		items[15].showLeftLabel = true;
		items[15].showRightLabel = true;
		items[15].showLine = true;
		items[15].arrowButton.AddCallback(()=>{
			RoyaltyFantasylandController contr = CreateGame_set_controller.instance.Windows[3].GetComponent<RoyaltyFantasylandController>();
			contr.ListItemWidth = ListItemsWidth;
			contr.SetBottomMiddleFantasyland(gameSettings.BOTTOM_LINE_ROYALTIES);
			camControl.MoveTo(camControl.currentWindow + 1);
			camControl.currentWindow++;
			_lastClicked = LastArrowClicked.BOTTOM_REMAIN_FANTASYLAND;
		});
		items[15].leftLabel.text = LabelStrings[14];
		items[15].rightLabel.text = CombinationToStringConvertor.MiddleBottomCombinations[_gameSettings.BOTTOM_LINE_ROYALTIES.REMAIN_FANTASYLAND];
		items[15].UpdateItem();
	}

	/// <summary>
	/// Rows in top-to-bottom order, replaced on every Init.
	/// </summary>
	private List<CreateGameItem> items;

	// Use this for initialization
	void Start () {
		// Finds the grid and the input among the children, replacing any references set in the
		// inspector.
		GridObject = GetComponentInChildren<UIGrid> ();
		GameModeName = GetComponentInChildren<UIInput> ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Returns the first child label named "RightLabel", or null if there is none.
	/// </summary>
	private UILabel GetRightLabelFromGO(GameObject someObject) {
		UILabel[] labels = someObject.GetComponentsInChildren<UILabel> ();
		foreach (UILabel l in labels) {
			if(l.name.Equals("RightLabel"))
				return l;
		}
		return null;
	}

	private void _moveCam(int dir) {
		
	}

	/// <summary>
	/// This function is used for back button
	/// </summary>
	public void BACK() {
		// Moves to the previous window index; currentWindow itself is not changed here.
		CreateGame_CameraControl.instance.MoveTo (CreateGame_CameraControl.instance.currentWindow - 1);
	}
}
