/*
 * Builds a vertical list of rows for one poker line, letting the user either type royalty values
 * or pick one fantasyland combination with toggles. Each Set method first calls GenerateElements,
 * which clears the grid, nulls both edited objects and creates 26 rows for the top line or 9 for a
 * middle or bottom line, ordered top to bottom. The Set method then keeps the object passed in and
 * fills each row through a fixed index-to-field mapping. UpdateObjects later reads the rows back
 * through the same mapping, so it must get a case for the same line kind as the last Set call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RoyaltyFantasylandController : MonoBehaviour
{
	/// <summary>
	/// Row count for the top line, one row per entry of TopCombinations.
	/// </summary>
	private static int NUMBER_OF_TOP_OBJECTS = 26;
	/// <summary>
	/// Row count for a middle or bottom line.
	/// </summary>
	private static int NUMBER_OF_BM_OBJECTS = 9;

	/// <summary>
	/// Filled in Awake with 10 to 35. Each value is both an index into
	/// CombinationToStringConvertor.TopCombinations and the number stored in ENTER_FANTASYLAND or
	/// REMAIN_FANTASYLAND.
	/// </summary>
	private int[] TopCombinations = new int[26];
	/// <summary>
	/// Identity map for the nine middle and bottom rows: a row index equals its label index and its
	/// stored fantasyland value.
	/// </summary>
	private int[] BMCombinations = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };

	/// <summary>
	/// Width given to every row when it is created.
	/// </summary>
	public int ListItemWidth = 780;

	//контейнер со всеми элементами (его наследники - CreateGameItem)
	private List<CreateGameItem> items = new List<CreateGameItem>(9);

	/// <summary>
	/// Template instantiated once per row by GenerateElements.
	/// </summary>
	public GameObject LinePrefab;
    /// <summary>
    /// Overwritten in Awake with the first UIGrid found among the children.
    /// </summary>
    public UIGrid GridObject;

	private void Awake()
	{
		// Row i gets i + 10; for example row 0 gets 10, row 12 gets 22 and row 25 gets 35.
		for(int i = 0, res = 10; res < 36; ++res, ++i)
			TopCombinations[i] = res;

		GridObject = GetComponentInChildren<UIGrid>();
		// Looked up among the children, replacing whatever was assigned beforehand.
		SaveButton = GetComponentInChildren<NGUI_BaseButton>();

		// The camera controller is captured once here, so CreateGame_set_controller.instance must
		// already exist when Awake runs.
		var camControl = CreateGame_set_controller.instance.MovingCamera.GetComponent<CreateGame_CameraControl>();
		// The pre-decrement lowers currentWindow first and passes the new value, moving the camera
		// back one window per press.
		SaveButton.AddCallback(() => { camControl.MoveTo(--camControl.currentWindow); });
	}

	/// <summary>
	/// Middle or bottom line object being edited; null after a top-line Set call.
	/// </summary>
	public CMBLineRoyalities MBroyalties{ get; private set; }

	/// <summary>
	/// Top-line object being edited; null after a middle or bottom Set call.
	/// </summary>
	public CTopLineRoyalities TopRoyalties{ get; private set; }

	public NGUI_BaseButton SaveButton{ get; private set; }

	/// <summary>
	/// Each of the 26 input rows is preset with the current value as both its default text and its
	/// displayed text.
	/// </summary>
	public void SetTopRoyalties(CTopLineRoyalities royalties)
	{
		GenerateElements(NUMBER_OF_TOP_OBJECTS);
		// Assigned after GenerateElements, which nulls it.
		TopRoyalties = royalties;

		for (var i = 0; i < NUMBER_OF_TOP_OBJECTS; i++)
		{
			items[i].showLine = true;
			items[i].showLeftLabel = true;
			items[i].showInput = true;
			// Row 0 shows the label at index 10, row 25 the label at index 35.
			items[i].leftLabel.text = CombinationToStringConvertor.TopCombinations[TopCombinations[i]];
			items[i].UpdateItem();
		}
		// Row 0 is pairs of 2s and row 25 trips of aces, the same order UpdateObjects uses for
		// TOP_ROYALTIES.
		items[0].input.defaultText = items[0].input.label.text = royalties.ROYALTY_22.ToString();
		items[0].UpdateItem();
		items[1].input.defaultText = items[1].input.label.text = royalties.ROYALTY_33.ToString();
		items[1].UpdateItem();
		items[2].input.defaultText = items[2].input.label.text = royalties.ROYALTY_44.ToString();
		items[2].UpdateItem();
		items[3].input.defaultText = items[3].input.label.text = royalties.ROYALTY_55.ToString();
		items[3].UpdateItem();
		items[4].input.defaultText = items[4].input.label.text = royalties.ROYALTY_66.ToString();
		items[4].UpdateItem();
		items[5].input.defaultText = items[5].input.label.text = royalties.ROYALTY_77.ToString();
		items[5].UpdateItem();
		items[6].input.defaultText = items[6].input.label.text = royalties.ROYALTY_88.ToString();
		items[6].UpdateItem();
		items[7].input.defaultText = items[7].input.label.text = royalties.ROYALTY_99.ToString();
		items[7].UpdateItem();
		items[8].input.defaultText = items[8].input.label.text = royalties.ROYALTY_TT.ToString();
		items[8].UpdateItem();
		items[9].input.defaultText = items[9].input.label.text = royalties.ROYALTY_JJ.ToString();
		items[9].UpdateItem();
		items[10].input.defaultText = items[10].input.label.text = royalties.ROYALTY_QQ.ToString();
		items[10].UpdateItem();
		items[11].input.defaultText = items[11].input.label.text = royalties.ROYALTY_KK.ToString();
		items[11].UpdateItem();
		items[12].input.defaultText = items[12].input.label.text = royalties.ROYALTY_AA.ToString();
		items[12].UpdateItem();
		items[13].input.defaultText = items[13].input.label.text = royalties.ROYALTY_222.ToString();
		items[13].UpdateItem();
		items[14].input.defaultText = items[14].input.label.text = royalties.ROYALTY_333.ToString();
		items[14].UpdateItem();
		items[15].input.defaultText = items[15].input.label.text = royalties.ROYALTY_444.ToString();
		items[15].UpdateItem();
		items[16].input.defaultText = items[16].input.label.text = royalties.ROYALTY_555.ToString();
		items[16].UpdateItem();
		items[17].input.defaultText = items[17].input.label.text = royalties.ROYALTY_666.ToString();
		items[17].UpdateItem();
		items[18].input.defaultText = items[18].input.label.text = royalties.ROYALTY_777.ToString();
		items[18].UpdateItem();
		items[19].input.defaultText = items[19].input.label.text = royalties.ROYALTY_888.ToString();
		items[19].UpdateItem();
		items[20].input.defaultText = items[20].input.label.text = royalties.ROYALTY_999.ToString();
		items[20].UpdateItem();
		items[21].input.defaultText = items[21].input.label.text = royalties.ROYALTY_TTT.ToString();
		items[21].UpdateItem();
		items[22].input.defaultText = items[22].input.label.text = royalties.ROYALTY_JJJ.ToString();
		items[22].UpdateItem();
		items[23].input.defaultText = items[23].input.label.text = royalties.ROYALTY_QQQ.ToString();
		items[23].UpdateItem();
		items[24].input.defaultText = items[24].input.label.text = royalties.ROYALTY_KKK.ToString();
		items[24].UpdateItem();
		items[25].input.defaultText = items[25].input.label.text = royalties.ROYALTY_AAA.ToString();
		items[25].UpdateItem();
	}

	/// <summary>
	/// Shows nine input rows for a middle or bottom line, each preset like the top-line rows.
	/// </summary>
	public void SetBottomMiddleRoyalties(CMBLineRoyalities royalties)
	{
		GenerateElements(NUMBER_OF_BM_OBJECTS);
		MBroyalties = royalties;

		for (var i = 0; i < NUMBER_OF_BM_OBJECTS; i++)
		{
			items[i].showLine = true;
			items[i].showLeftLabel = true;
			items[i].showInput = true;
			items[i].leftLabel.text = CombinationToStringConvertor.MiddleBottomCombinations[BMCombinations[i]];
			items[i].UpdateItem();
		}
		// These rows run from royal flush at row 0 down to pair at row 8, the reverse of
		// RoyaltyController's list order. UpdateObjects reads them back in this same order.
		items[0].input.defaultText = items[0].input.label.text = royalties.ROYALTY_ROYAL_FLUSH.ToString();
		items[0].UpdateItem();
		items[1].input.defaultText = items[1].input.label.text = royalties.ROYALTY_STRAIGHT_FLUSH.ToString();
		items[1].UpdateItem();
		items[2].input.defaultText = items[2].input.label.text = royalties.ROYALTY_FOUR_OF_A_KIND.ToString();
		items[2].UpdateItem();
		items[3].input.defaultText = items[3].input.label.text = royalties.ROYALTY_FULL_HOUSE.ToString();
		items[3].UpdateItem();
		items[4].input.defaultText = items[4].input.label.text = royalties.ROYALTY_FLUSH.ToString();
		items[4].UpdateItem();
		items[5].input.defaultText = items[5].input.label.text = royalties.ROYALTY_STRAIGHT.ToString();
		items[5].UpdateItem();
		items[6].input.defaultText = items[6].input.label.text = royalties.ROYALTY_THREE_OF_A_KIND.ToString();
		items[6].UpdateItem();
		items[7].input.defaultText = items[7].input.label.text = royalties.ROYALTY_TWO_PAIR.ToString();
		items[7].UpdateItem();
		items[8].input.defaultText = items[8].input.label.text = royalties.ROYALTY_PAIR.ToString();
		items[8].UpdateItem();
	}

	/// <summary>
	///  Выводит комбинации верхнего ряда и отмечает комбинацию входа или удержания фентазиленда
	/// </summary>
	public void SetTopFantasyland(CTopLineRoyalities fantasyland, RemainTopHandEnum remain)
	{
		// The rows carry toggles instead of inputs; remain decides which stored value is marked.
		GenerateElements(NUMBER_OF_TOP_OBJECTS);
		TopRoyalties = fantasyland;

		for (var i = 0; i < NUMBER_OF_TOP_OBJECTS; i++)
		{
			items[i].showLine = true;
			items[i].showLeftLabel = true;
			items[i].showToggle = true;
			items[i].leftLabel.text = CombinationToStringConvertor.TopCombinations[TopCombinations[i]];
			// Cleared first, so with NONE, or with a stored value outside 10 to 35, no row is
			// marked.
			items[i].toggle.PositiveState = false;

			//если какая-то комба - то выделяем ее
			if (remain == RemainTopHandEnum.REMAIN)
			{
				// A row is marked when its combination number equals the stored one; for example a
				// REMAIN_FANTASYLAND of 22 marks row 12.
				items[i].toggle.PositiveState = (int) TopCombinations[i] == fantasyland.REMAIN_FANTASYLAND;
			}else if (remain == RemainTopHandEnum.ENTER)
			{
				items[i].toggle.PositiveState = (int) TopCombinations[i] == fantasyland.ENTER_FANTASYLAND;
			}
			items[i].UpdateItem();
		}
	}

	/// <summary>
	///  Выводит комбинации среднего и нижнего ряда и отмечает комбинацию удержания фентазиленда
	/// </summary>
	public void SetBottomMiddleFantasyland(CMBLineRoyalities fantasyland)
	{
		// Marks the row whose index equals REMAIN_FANTASYLAND; a value outside 0 to 8 marks none.
		GenerateElements(NUMBER_OF_BM_OBJECTS);
		MBroyalties = fantasyland;

		for (var i = 0; i < NUMBER_OF_BM_OBJECTS; i++)
		{
			items[i].showLine = true;
			items[i].showLeftLabel = true;
			items[i].showToggle = true;
			items[i].leftLabel.text = CombinationToStringConvertor.MiddleBottomCombinations[BMCombinations[i]];
			items[i].toggle.PositiveState = (int)BMCombinations[i] == fantasyland.REMAIN_FANTASYLAND;
			items[i].UpdateItem();
		}
	}

	/// <summary>
	/// Writes the rows back into whichever object the last Set call kept. A case for the other line
	/// kind reaches a reference that GenerateElements set to null.
	/// </summary>
	public void UpdateObjects(GameProfileController.LastArrowClicked clicked)
	{
		switch (clicked)
		{
				// Middle and bottom share one path; which line changes depends on the object
				// passed to the Set call.
				case GameProfileController.LastArrowClicked.MIDDLE_REMAIN_FANTASYLAND:
				case GameProfileController.LastArrowClicked.BOTTOM_REMAIN_FANTASYLAND:
				for (int i = 0; i < NUMBER_OF_BM_OBJECTS; i++)
				{
					// The loop does not stop at the first marked row: with several marked the last
					// wins, and with none the stored value stays as it was.
					if (items[i].toggle.PositiveState)
					{
						// Here i equals BMCombinations[i], so storing the index matches what
						// SetBottomMiddleFantasyland compares against.
						MBroyalties.REMAIN_FANTASYLAND = i;
					}
				}
				break;
				case GameProfileController.LastArrowClicked.TOP_ENTER_FANTASYLAND:
				for (int i = 0; i < NUMBER_OF_TOP_OBJECTS; i++)
				{
					if (items[i].toggle.PositiveState)
					{
						// Stores the combination number, not the row index; for example row 3
						// stores 13.
						TopRoyalties.ENTER_FANTASYLAND = TopCombinations[i];
					}
				}
				break;
				case GameProfileController.LastArrowClicked.TOP_REMAIN_FANTASYLAND:
				for (int i = 0; i < NUMBER_OF_TOP_OBJECTS; i++)
				{
					if (items[i].toggle.PositiveState)
					{
						TopRoyalties.REMAIN_FANTASYLAND = TopCombinations[i];
					}
				}
				break;
				case GameProfileController.LastArrowClicked.MIDDLE_ROYALTIES:
			case GameProfileController.LastArrowClicked.BOTTOM_ROYALTIES:
				// Convert.ToInt32 throws FormatException for text that is not an integer, such as
				// an empty field. The fields assigned before that row keep their new values.
				MBroyalties.ROYALTY_ROYAL_FLUSH = Convert.ToInt32(items[0].input.label.text);
				MBroyalties.ROYALTY_STRAIGHT_FLUSH = Convert.ToInt32(items[1].input.label.text);
				MBroyalties.ROYALTY_FOUR_OF_A_KIND = Convert.ToInt32(items[2].input.label.text);
				MBroyalties.ROYALTY_FULL_HOUSE = Convert.ToInt32(items[3].input.label.text);
				MBroyalties.ROYALTY_FLUSH = Convert.ToInt32(items[4].input.label.text);
				MBroyalties.ROYALTY_STRAIGHT = Convert.ToInt32(items[5].input.label.text);
				MBroyalties.ROYALTY_THREE_OF_A_KIND = Convert.ToInt32(items[6].input.label.text);
				MBroyalties.ROYALTY_TWO_PAIR = Convert.ToInt32(items[7].input.label.text);
				MBroyalties.ROYALTY_PAIR = Convert.ToInt32(items[8].input.label.text);
				break;
			case GameProfileController.LastArrowClicked.TOP_ROYALTIES:
				// The displayed label text is what gets stored, not the default text set when the
				// rows were filled.
				TopRoyalties.ROYALTY_22 =  Convert.ToInt32(items[0].input.label.text);
				TopRoyalties.ROYALTY_33 =  Convert.ToInt32(items[1].input.label.text);
				TopRoyalties.ROYALTY_44 =  Convert.ToInt32(items[2].input.label.text);
				TopRoyalties.ROYALTY_55 =  Convert.ToInt32(items[3].input.label.text);
				TopRoyalties.ROYALTY_66 =  Convert.ToInt32(items[4].input.label.text);
				TopRoyalties.ROYALTY_77 =  Convert.ToInt32(items[5].input.label.text);
				TopRoyalties.ROYALTY_88 =  Convert.ToInt32(items[6].input.label.text);
				TopRoyalties.ROYALTY_99 =  Convert.ToInt32(items[7].input.label.text);
				TopRoyalties.ROYALTY_TT =  Convert.ToInt32(items[8].input.label.text);
				TopRoyalties.ROYALTY_JJ =  Convert.ToInt32(items[9].input.label.text);
				TopRoyalties.ROYALTY_QQ =  Convert.ToInt32(items[10].input.label.text);
				TopRoyalties.ROYALTY_KK =  Convert.ToInt32(items[11].input.label.text);
				TopRoyalties.ROYALTY_AA =  Convert.ToInt32(items[12].input.label.text);
				TopRoyalties.ROYALTY_222 =  Convert.ToInt32(items[13].input.label.text);
				TopRoyalties.ROYALTY_333 =  Convert.ToInt32(items[14].input.label.text);
				TopRoyalties.ROYALTY_444 =  Convert.ToInt32(items[15].input.label.text);
				TopRoyalties.ROYALTY_555 =  Convert.ToInt32(items[16].input.label.text);
				TopRoyalties.ROYALTY_666 =  Convert.ToInt32(items[17].input.label.text);
				TopRoyalties.ROYALTY_777 =  Convert.ToInt32(items[18].input.label.text);
				TopRoyalties.ROYALTY_888 =  Convert.ToInt32(items[19].input.label.text);
				TopRoyalties.ROYALTY_999 =  Convert.ToInt32(items[20].input.label.text);
				TopRoyalties.ROYALTY_TTT =  Convert.ToInt32(items[21].input.label.text);
				TopRoyalties.ROYALTY_JJJ =  Convert.ToInt32(items[22].input.label.text);
				TopRoyalties.ROYALTY_QQQ =  Convert.ToInt32(items[23].input.label.text);
				TopRoyalties.ROYALTY_KKK =  Convert.ToInt32(items[24].input.label.text);
				TopRoyalties.ROYALTY_AAA =  Convert.ToInt32(items[25].input.label.text);
				break;
				
		}
	}


    /// <summary>
    /// Chooses which top-line value SetTopFantasyland marks; NONE marks nothing.
    /// </summary>
    public enum RemainTopHandEnum
    {
        NONE=-1, ENTER, REMAIN,
    }

	//генерация гридов
	private void GenerateElements(int count)
	{
		// Only the object passed to the Set call that follows is kept; the other stays null.
		TopRoyalties = null;
		MBroyalties = null;

		// Destroy is deferred until the end of the frame, so the old children are still counted
		// here and the loop sees every one of them; then they are detached so Reposition lays out
		// only the new rows.
		for (int i = 0; i < GridObject.transform.childCount; i++)
		{
			Destroy(GridObject.transform.GetChild(i).gameObject);
		}
		GridObject.transform.DetachChildren();
		// Old rows leave the list so the new rows start at index 0.
		items.Clear();
		
		// Each row gets the configured width and is reset with ShowNone; the Set methods then
		// switch on only the line, label and input or toggle they need.
		Action generateElement = () => {
			var go = Instantiate(LinePrefab) as GameObject;
			var item = go.GetComponent<CreateGameItem>();
			item.width = ListItemWidth;
			item.ShowNone();
			items.Add(item);
			go.Parent(GridObject.gameObject);
		};

		for (int i=0;i<count;i++)
		{
			generateElement();
		}
		// Reposition lays out the new rows before the sort, which reads their y positions.
		GridObject.Reposition();

		//сортируем элементы по убыванию позиции по y координате
		//ибо игнорит сортировку из инспектора
		items.Sort((a, b) =>
		{
			// Compared in world space; a larger y sorts earlier.
			float aPos = a.transform.position.y;
			float bPos = b.transform.position.y;

			int comparisonResult = 0;
			// Higher rows come first, so items[0] is the top row and index i is the i-th row down,
			// which every fixed row-to-field mapping depends on. Equal heights compare as 0.
			if (aPos > bPos) comparisonResult = -1;
			else if (bPos > aPos) comparisonResult = 1;
			return comparisonResult;
		});
	}

	private void ClearAll()
	{
		foreach (CreateGameItem item in items)
		{
			item.toggle.PositiveState = false;
		}
	}

}
