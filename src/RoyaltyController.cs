/*
 * Lets a user edit three sets of royalty values, one for the top line and one each for the middle
 * and bottom lines, through two grids. The three value lists live in RoyaltiesList. They are
 * filled from the test object in Start, or from a GameSettings object when GameSettingsObject is
 * assigned. ShowGrid pushes one list into its grid and remembers which one. The Save button first
 * pulls that grid's edits back into RoyaltiesList, then stores all three lists on the test object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoyaltyController : BaseObject
{
    
    /// <summary>
    /// Row labels handed to the top-line grid when grid 0 is shown.
    /// </summary>
    public List<string> TopRoyaltiesNames;

    /// <summary>
    /// Row labels shared by grids 1 and 2, which both use the middle-and-bottom grid.
    /// </summary>
    public List<string> MiddleBottomRoyaltiesNames;
    
	/// <summary>
	/// Index 0 holds the top-line values, 1 the middle and 2 the bottom. ShowGrid, the Save path
	/// and _saveRoyaltiesToObject all rely on this order and on there being at least three entries.
	/// </summary>
	private List<List<int>> RoyaltiesList = new List<List<int>>(3);
	/// <summary>
	/// Index of the grid whose edits are still to be read back. -1 means none, so Save then copies
	/// nothing from the grids.
	/// </summary>
	private int _currGrid = -1;
	
	public GameSettings GameSettingsObject
	{
		get { return _gameSettings; }
		// Assigning settings replaces all three lists in RoyaltiesList at once, discarding edits
		// that have not been saved.
		set
		{
			_gameSettings = value;
			_setRoyalties();
		}
	}
	
    /// <summary>
    /// Both the source of the lists in _formRoyalList and the target of _saveRoyaltiesToObject.
    /// </summary>
    public GameModeListItem JUST_FOR_TEST_OBJECT;

	void Start()
	{
		_formRoyalList();
		
		//событие нажатия кнопки Save
		SaveButton.AddCallback(() => {
			// The grid is read before saving so the stored values include what the user just
			// typed.
			_getRoyaltiesFromGrid();
			_saveRoyaltiesToObject();
		});
	}
	

	private GameSettings _gameSettings;
	public GridItemsGenerator TopRoyalties;
	public GridItemsGenerator MiddleAndBottomRoyalties;
    public NGUI_BaseButton SaveButton;

	//показываем grid с роялти
	public virtual void ShowGrid(int gridNumber)
	{
		// Fills the list if ShowGrid runs before Start has done so; the check keeps a second fill
		// from appending three more entries.
		if (RoyaltiesList.Count < 1)
		{
			_formRoyalList();
		}

		switch (gridNumber)
		{
			case 0:
				TopRoyalties.gameObject.SetActive(true);
				MiddleAndBottomRoyalties.gameObject.SetActive(false);
				TopRoyalties.CreatePrefabs(true);
				TopRoyalties.SetNames(TopRoyaltiesNames);
				TopRoyalties.SetRoyalties(RoyaltiesList, 0);
				break;
			// Grids 1 and 2 share the middle-and-bottom grid and differ only in which entry of
			// RoyaltiesList they show and later read back.
			case 1:
				MiddleAndBottomRoyalties.gameObject.SetActive(true);
				TopRoyalties.gameObject.SetActive(false);
				MiddleAndBottomRoyalties.CreatePrefabs(true);
				MiddleAndBottomRoyalties.SetNames(MiddleBottomRoyaltiesNames);
				MiddleAndBottomRoyalties.SetRoyalties(RoyaltiesList, 1);
				break;
			case 2:
				MiddleAndBottomRoyalties.gameObject.SetActive(true);
				TopRoyalties.gameObject.SetActive(false);
				MiddleAndBottomRoyalties.CreatePrefabs(true);
				MiddleAndBottomRoyalties.SetNames(MiddleBottomRoyaltiesNames);
				MiddleAndBottomRoyalties.SetRoyalties(RoyaltiesList, 2);
				break;
		}
		// Recorded even for a number outside 0 to 2. Such a number shows nothing, and
		// _getRoyaltiesFromGrid later copies nothing for it.
		_currGrid = gridNumber;
	}
	
	
	//формируем Royalties List -- наш основной обобщенный список с роялти
	private void _formRoyalList()
	{
		RoyaltiesList.Add(JUST_FOR_TEST_OBJECT.TopRoyalties);
		RoyaltiesList.Add(JUST_FOR_TEST_OBJECT.MiddleRoyalties);
		RoyaltiesList.Add(JUST_FOR_TEST_OBJECT.BottomRoyalties);
	}
	
	public void ShowSettings()
	{

	}

	private void _setRoyalties()
	{
		// The lists start zeroed at fixed sizes, 26 top entries and 9 for each other line, so the
		// indexed writes below stay in range.
		List<int> TopLineRoyalties = new List<int>(new int[26]);
		List<int> MiddleLineRoyalties = new List<int>(new int[9]);
		List<int> BottomLineRoyalties = new List<int>(new int[9]);
		
		//заливаем все
		TopLineRoyalties[0] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_22;
		// Top entries run through pairs from index 0 (22) to 12 (AA), then trips from 13 (222) to
		// 25 (AAA).
		TopLineRoyalties[1] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_33;
		TopLineRoyalties[2] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_44;
		TopLineRoyalties[3] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_55;
		TopLineRoyalties[4] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_66;
		TopLineRoyalties[5] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_77;
		TopLineRoyalties[6] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_88;
		TopLineRoyalties[7] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_99;
		TopLineRoyalties[8] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_TT;
		TopLineRoyalties[9] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_JJ;
		TopLineRoyalties[10] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_QQ;
		TopLineRoyalties[11] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_KK;
		TopLineRoyalties[12] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_AA;
		TopLineRoyalties[13] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_222;
		TopLineRoyalties[14] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_333;
		TopLineRoyalties[15] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_444;
		TopLineRoyalties[16] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_555;
		TopLineRoyalties[17] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_666;
		TopLineRoyalties[18] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_777;
		TopLineRoyalties[19] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_888;
		TopLineRoyalties[20] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_999;
		TopLineRoyalties[21] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_TTT;
		TopLineRoyalties[22] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_JJJ;
		TopLineRoyalties[23] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_QQQ;
		TopLineRoyalties[24] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_KKK;
		TopLineRoyalties[25] = GameSettingsObject.TOP_LINE_ROYALTIES.ROYALTY_AAA;
		
		// Middle and bottom entries run from pair at index 0 up to royal flush at index 8.
		MiddleLineRoyalties[0] = GameSettingsObject.MIDDLE_LINE_ROYALTIES.ROYALTY_PAIR;
		MiddleLineRoyalties[1] = GameSettingsObject.MIDDLE_LINE_ROYALTIES.ROYALTY_TWO_PAIR;
		MiddleLineRoyalties[2] = GameSettingsObject.MIDDLE_LINE_ROYALTIES.ROYALTY_THREE_OF_A_KIND;
		MiddleLineRoyalties[3] = GameSettingsObject.MIDDLE_LINE_ROYALTIES.ROYALTY_STRAIGHT;
		MiddleLineRoyalties[4] = GameSettingsObject.MIDDLE_LINE_ROYALTIES.ROYALTY_FLUSH;
		MiddleLineRoyalties[5] = GameSettingsObject.MIDDLE_LINE_ROYALTIES.ROYALTY_FULL_HOUSE;
		MiddleLineRoyalties[6] = GameSettingsObject.MIDDLE_LINE_ROYALTIES.ROYALTY_FOUR_OF_A_KIND;
		MiddleLineRoyalties[7] = GameSettingsObject.MIDDLE_LINE_ROYALTIES.ROYALTY_STRAIGHT_FLUSH;
		MiddleLineRoyalties[8] = GameSettingsObject.MIDDLE_LINE_ROYALTIES.ROYALTY_ROYAL_FLUSH;
		
		BottomLineRoyalties[0] = GameSettingsObject.BOTTOM_LINE_ROYALTIES.ROYALTY_PAIR;
		BottomLineRoyalties[1] = GameSettingsObject.BOTTOM_LINE_ROYALTIES.ROYALTY_TWO_PAIR;
		BottomLineRoyalties[2] = GameSettingsObject.BOTTOM_LINE_ROYALTIES.ROYALTY_THREE_OF_A_KIND;
		BottomLineRoyalties[3] = GameSettingsObject.BOTTOM_LINE_ROYALTIES.ROYALTY_STRAIGHT;
		BottomLineRoyalties[4] = GameSettingsObject.BOTTOM_LINE_ROYALTIES.ROYALTY_FLUSH;
		BottomLineRoyalties[5] = GameSettingsObject.BOTTOM_LINE_ROYALTIES.ROYALTY_FULL_HOUSE;
		BottomLineRoyalties[6] = GameSettingsObject.BOTTOM_LINE_ROYALTIES.ROYALTY_FOUR_OF_A_KIND;
		BottomLineRoyalties[7] = GameSettingsObject.BOTTOM_LINE_ROYALTIES.ROYALTY_STRAIGHT_FLUSH;
		BottomLineRoyalties[8] = GameSettingsObject.BOTTOM_LINE_ROYALTIES.ROYALTY_ROYAL_FLUSH;

		// Replaces the entries of RoyaltiesList rather than appending to them.
		RoyaltiesList.Clear();
		RoyaltiesList.Add(TopLineRoyalties);
		RoyaltiesList.Add(MiddleLineRoyalties);
		RoyaltiesList.Add(BottomLineRoyalties);
	}

	private void _getRoyaltiesFromGrid()
	{
		
		//переносим данные пользователя в основной объект
		switch (_currGrid)
		{
			case 0:
				TopRoyalties.SetRoyaltiesToList(RoyaltiesList, 0);
				break;
			case 1:
				MiddleAndBottomRoyalties.SetRoyaltiesToList(RoyaltiesList, 1);
				break;
			case 2:
				MiddleAndBottomRoyalties.SetRoyaltiesToList(RoyaltiesList, 2);
				break;
		}
		// Reset so a second Save without a new ShowGrid does not read the grid again.
		_currGrid = -1;
	}


	/// <summary>
	/// Needs RoyaltiesList to hold at least three entries, taken as top, middle and bottom in that
	/// order.
	/// </summary>
	private void _saveRoyaltiesToObject()
	{
		JUST_FOR_TEST_OBJECT.TopRoyalties = RoyaltiesList[0];
		JUST_FOR_TEST_OBJECT.MiddleRoyalties = RoyaltiesList[1];
		JUST_FOR_TEST_OBJECT.BottomRoyalties = RoyaltiesList[2];
	}
}
