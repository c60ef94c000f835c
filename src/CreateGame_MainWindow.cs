/*
 * Builds the create-game settings list from three row components assigned in the inspector. Awake
 * gives each row the list width, clears its flags, records it in items and parents it under the
 * grid, then fills in its text and visible parts and lays it out; grid.Reposition then arranges
 * the rows. The third row's arrow opens the scoring-multiplier window, which reports the choice
 * back through HideScoringMultiplierList, and scoreMultipliersOpened tracks whether that window is
 * showing. UpdateWidth lays out every recorded row again at a new width.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[RequireComponent(typeof(UIDraggablePanel))]
public class CreateGame_MainWindow : BaseObject
	{

		public GameObject itemPrefab;
		
		public int listItemWidth = 680;
		public string setting1_numberOfRoundsText = "Number of rounds";
		public string setting1_proFeatureText = "Customizable in Paid version";
		public int setting1_numberOfRoundsValue = 2;
		public bool setting1_proFeatureValue = true;
		
		public string setting2_crissCrossText = "CrissCross";
		public string setting2_restrictionText = "two players only";
		public bool setting2_restrictionValue = true;
		public bool setting2_crissCrossValue = false;
	
		public string setting3_scoringMultiplierText = "Scoring multiplier";
		public float setting3_scoringMultiplierValue = 1f;
		public string setting3_scoringMultiplierSuff = "x";
		
		public CreateGame_ScoringMultiplier scoreMultipliers;
		private bool scoreMultipliersOpened = false;
		
		public CreateGameItem_non_ngui setting1;
		public CreateGameItem_non_ngui setting2;
		public CreateGameItem_non_ngui setting3;
		
		public Transform buttonsOffset;

		public UIGrid grid;
		private List<CreateGameItem_non_ngui> items;
		
		private void Awake()
		{
			
			// Without a grid the rows have nowhere to go, so the window logs the problem and
			// deactivates itself before touching anything else.
			if(grid==null)
			{
				Debug.LogError("Attach grid to "+name);
				gameObject.SetActive(false);
				return;
			}
			
			items = new List<CreateGameItem_non_ngui>();
			
			CreateGameItem_non_ngui item = null; 
			// The closure reads item at the moment it is invoked, so each reassignment of item
			// below selects the row it prepares. It must run before the row's own flags are set,
			// because ShowNone would clear them.
			System.Action act = (() =>
				{
					var obj = item.gameObject;
					item.width = listItemWidth;
					item.ShowNone();
					items.Add(item);
					
					obj.Parent(grid.gameObject);
				});
			
			item = setting1;
			act();
			item.leftLabel.text = setting1_numberOfRoundsText;
			item.showLeftLabel = true;
			item.leftSmallLabel.text = setting1_proFeatureText;
			item.showLeftSmallLabel = setting1_proFeatureValue;
			// When setting1_proFeatureValue is true, the round count is shown read-only in the
			// right label; otherwise an input is shown with the count as its default text.
			if(setting1_proFeatureValue)
			{
				item.rightLabel.text = setting1_numberOfRoundsValue.ToString();
				item.showRightLabel = true;
			}else{
				item.input.defaultText = setting1_numberOfRoundsValue.ToString();
				item.showInput = true;
			}
			item.showLine = true;
			item.UpdateItem();
			
			item = setting2;
			act();
			item.leftLabel.text = setting2_crissCrossText;
			item.showLeftLabel = true;
			// In the same way, the restriction text replaces the CrissCross toggle when
			// setting2_restrictionValue is true.
			if(setting2_restrictionValue)
			{
				item.rightLabel.text = setting2_restrictionText;
				item.showRightLabel = true;
			}else{
				item.toggle.PositiveState = setting2_crissCrossValue;
				item.showToggle = true;
			}
			item.showLine = true;
			item.UpdateItem();
			
			item = setting3;
			act();
			item.leftLabel.text = setting3_scoringMultiplierText;
			item.showLeftLabel = true;
			item.rightLabel.text = setting3_scoringMultiplierValue.ToString() + setting3_scoringMultiplierSuff;
			item.showRightLabel = true;
			item.showLine = true;
			item.showArrow = true;
			item.UpdateItem();
			item.arrowButton.AddCallback(()=>
				{
					ShowScoringMultiplierList();
				});
			
			// grid reposition
			grid.Reposition();
			
			// disable elements
			if(scoreMultipliers!=null)scoreMultipliers.gameObject.SetActive(scoreMultipliersOpened);
		}
		
		public void UpdateWidth(int width){
			listItemWidth = width;
			if(items==null)return;
			// All is used only to visit each row. The lambda returns true so enumeration never
			// stops early, and null entries are skipped.
			items.All((CreateGameItem_non_ngui a)=>{
				if(a!=null)
				{
					a.width = width;
					a.UpdateItem();
				}
				return true;
			});
		}
		
		public void ShowScoringMultiplierList()
		{
			// The flag guard means repeated arrow taps while the list is open do not restart its
			// fade-in.
			if(!scoreMultipliersOpened)
			{
				scoreMultipliersOpened = true;
				scoreMultipliers.uiPanel.ShowPanelWithAlphaFadeToOne();
			}
		}
		
		public void HideScoringMultiplierList(float selected_value)
		{
			scoreMultipliersOpened = false;
			setting3_scoringMultiplierValue = selected_value;
			// items[2] is setting3 because Awake adds the rows in the order setting1, setting2,
			// setting3; changing that order would update the wrong label.
			items[2].rightLabel.text = setting3_scoringMultiplierValue.ToString() + setting3_scoringMultiplierSuff;
			
			scoreMultipliers.uiPanel.DisableWithAlphaFadeToZero();
		}

	

		/// <summary>
		/// Repositions again at Start, which runs after the Awake calls of objects active at load.
		/// </summary>
		void Start()
		{
			
			// initial reposition
			grid.Reposition();
			
		}

		
	}
