/*
 * Drives a create-game window whose four setting rows show nt_value, nr_value, sm_value and the
 * game mode, and each row's arrow opens its own selection list. At most one list is open at a
 * time, because every Show method calls HideAll first. A list reports back through HideList or
 * HideScoringMultiplierList, which clear its open flag, store the chosen value, refresh the row's
 * right label and fade the list out. Awake also stores this object in instance and hands the four
 * rows to CreateGame.Instance, so that singleton must already exist.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[RequireComponent(typeof(UIDraggablePanel))]
public class CreateGame_MainWindow_c : BaseObject
	{
		/// <summary>
		/// Set to this object in Awake; null until an instance has woken.
		/// </summary>
		public static CreateGame_MainWindow_c instance = null;
		public GameObject itemPrefab;
		
		public int listItemWidth = 680;

		/// <summary>
		/// A right label shows the value followed by its mark: nt_value 1 with nt_mark "x" gives
		/// "1x", and nr_mark is empty, so 10 shows as "10".
		/// </summary>
		public int nt_value = 1;
		public string nt_mark = "x"; 
		public CreateGame_ListParams numberTable;
		private bool numberTableOpened = false;
		public int nr_value = 10;
		public string nr_mark = string.Empty;
		public CreateGame_ListParams numberRound;
		private bool numberRoundOpened = false;
		public float sm_value = 1f;
		public string sm_mark = "x";
		public CreateGame_ScoringMultiplier_c scoreMultipliers;
		private bool scoreMultipliersOpened = false;
		public string gm_value = "Open Face";
		/// <summary>
		/// gm_number fills the small label only in Awake and UpdateSetting; SetGameModeText derives
		/// that label from the mode name instead.
		/// </summary>
		public int gm_number = 1;
		public CreateGame_ListParams gameMode;
		private bool gameModeOpened = false;
		
		public CreateGameItem_non_ngui_c setting1;
		public CreateGameItem_non_ngui_c setting2;
		public CreateGameItem_non_ngui_c setting3;
		public CreateGameItem_non_ngui_c setting4;
		
		void Awake ()
		{	
			instance = this;
			
			// Left label text is not assigned here, only made visible. The right value, line and
			// arrow are enabled before layout, and each arrow callback opens the matching list.
			setting1.showLeftLabel = true;
			setting1.rightLabel.text = nt_value.ToString() + nt_mark;
			setting1.showRightLabel = true;
			setting1.showLine = true;
			setting1.showArrow = true;
			setting1.UpdateItem();
			setting1.arrowButton.AddCallback(()=>
				{
					ShowNumberTable();
				});
			
			setting2.showLeftLabel = true;
			setting2.rightLabel.text = nr_value.ToString() + nr_mark;
			setting2.showRightLabel = true;
			setting2.showLine = true;
			setting2.showArrow = true;
			setting2.UpdateItem();
			setting2.arrowButton.AddCallback(()=>
				{
					ShowNumberRound();
				});
			
			setting3.showLeftLabel = true;
			setting3.rightLabel.text = sm_value.ToString() + sm_mark;
			setting3.showRightLabel = true;
			setting3.showLine = true;
			setting3.showArrow = true;
			setting3.UpdateItem();
			setting3.arrowButton.AddCallback(()=>
				{
					ShowScoringMultiplierList();
				});
			
			setting4.showLeftLabel = true;
			setting4.leftSmallLabel.text = gm_number.ToString();
			setting4.rightLabel.text = gm_value.ToString();
			setting4.showRightLabel = true;
			setting4.showLine = true;
			setting4.showArrow = true;
			setting4.UpdateItem();
			setting4.arrowButton.AddCallback(()=>
				{
					ShowGameMode();
				});
			
			// disable elements
			if(numberTable!=null)numberTable.gameObject.SetActive(numberTableOpened);
			if(numberRound!=null)numberRound.gameObject.SetActive(numberRoundOpened);
			if(scoreMultipliers!=null)scoreMultipliers.gameObject.SetActive(scoreMultipliersOpened);
			if(gameMode!=null)gameMode.gameObject.SetActive(gameModeOpened);

			// Registers the rows with the CreateGame singleton; this throws if CreateGame.Instance
			// is null when this Awake runs.
			CreateGame.Instance.setting1_numberOfTables_c = setting1;
			CreateGame.Instance.setting2_numberOfRound_c = setting2;
			CreateGame.Instance.setting3_scoringMultiplier_c = setting3;
			CreateGame.Instance.setting4_gameMode_c = setting4;

		}

		public void UpdateWidth(int width){			
			// Each row is null-checked on its own, so any missing row is skipped while the rest
			// are resized.
			if(setting1!=null)
			{
				setting1.width = width;
				setting1.UpdateItem();
			}
			
			if(setting2!=null)
			{
				setting2.width = width;
				setting2.UpdateItem();
			}
			
			if(setting3!=null)
			{
				setting3.width = width;
				setting3.UpdateItem();
			}
			
			if(setting4!=null)
			{
				setting4.width = width;
				setting4.UpdateItem();
			}
		}
		
		/// <summary>
		/// Rewrites all four rows from the stored fields and then closes any open list through
		/// HideAll.
		/// </summary>
		public void UpdateSetting() {
			setting1.rightLabel.text = nt_value.ToString() + nt_mark;
			setting2.rightLabel.text = nr_value.ToString() + nr_mark;
			setting3.rightLabel.text = sm_value.ToString() + sm_mark;
			setting4.leftSmallLabel.text = gm_number.ToString();
			setting4.rightLabel.text = gm_value;
			
			HideAll();
		}

		#region ListParamsOpenClose
		public void ShowNumberTable()
		{
			// Opening the same list again while it is open does nothing; opening a different one
			// first fades out all the others.
			if(!numberTableOpened)
			{
				HideAll();
				numberTableOpened = true;
				numberTable.uiPanel.ShowPanelWithAlphaFadeToOne();
			}
		}
		
		/// <summary>
		/// Private; reached through HideList with toParam 1.
		/// </summary>
		private void HideNumberTable(int value)
		{
			numberTableOpened = false;
			nt_value = value;
			setting1.rightLabel.text = nt_value.ToString() + nt_mark;
			
			numberTable.uiPanel.DisableWithAlphaFadeToZero();
		}
		
		public void ShowNumberRound()
		{
			if(!numberRoundOpened)
			{
				HideAll();
				numberRoundOpened = true;
				numberRound.uiPanel.ShowPanelWithAlphaFadeToOne();
			}
		}
		
		private void HideNumberRound(int value)
		{
			numberRoundOpened = false;
			nr_value = value;
			setting2.rightLabel.text = nr_value.ToString() + nr_mark;
			
			numberRound.uiPanel.DisableWithAlphaFadeToZero();
		}
		
		public void ShowScoringMultiplierList()
		{
			if(!scoreMultipliersOpened)
			{
				HideAll();
				scoreMultipliersOpened = true;
				scoreMultipliers.uiPanel.ShowPanelWithAlphaFadeToOne();
			}
		}
		
		public void HideScoringMultiplierList(float selected_value)
		{
			scoreMultipliersOpened = false;
			sm_value = selected_value;
			setting3.rightLabel.text = sm_value.ToString() + sm_mark;
			
			scoreMultipliers.uiPanel.DisableWithAlphaFadeToZero();
		}
		
		public void ShowGameMode()
		{
			if(!gameModeOpened)
			{
				HideAll();
				gameModeOpened = true;
				gameMode.uiPanel.ShowPanelWithAlphaFadeToOne();
			}
		}
		
		public void SetGameModeText(string gm_temp_value) {
			gm_value = gm_temp_value;
			setting4.rightLabel.text = gm_temp_value;
            // The small label uses the mapped index rather than gm_number; "Pineapple" gives "2",
            // and an unknown name gives "0".
            setting4.leftSmallLabel.text = "" + getNumberGameType(gm_temp_value);
		}
		
		private void HideGameMode(string value)
		{
			gameModeOpened = false;

            gameMode.uiPanel.DisableWithAlphaFadeToZero();
            // The list fades out whatever the result. The row changes only when
            // CreateGame.Instance.ModeChage, given the new and current mode names, returns true.
            if (CreateGame.Instance.ModeChage(value, gm_value)) {
                SetGameModeText(value);
            }			
		}

        private int getNumberGameType(string gameType) {
            switch (gameType) {
                case "Standard": return 0;
                case "Open Face": return 1;
                case "Pineapple": return 2;
            }
            // Unmatched names, including null, fall through to 0, the same result as "Standard".
            return 0;
        }
		#endregion
		
		public void HideList(int toParam, string selected_value) {
			// toParam 1 and 2 parse the value as an int, so non-numeric text throws
			// FormatException; 4 passes the name through. Any other value, including 3, does
			// nothing, because the scoring list calls HideScoringMultiplierList directly.
			switch(toParam){
				case 1:HideNumberTable(int.Parse(selected_value));break;
				case 2:HideNumberRound(int.Parse(selected_value));break;
				case 4:HideGameMode(selected_value);break;
			}
		}
		
		private void HideAll()
		{
			// Clears every flag and fades out all four lists whether or not each was open, so all
			// four list references must be set.
			numberTableOpened = false;
			numberRoundOpened = false;
			scoreMultipliersOpened = false;
			gameModeOpened = false;
			
			
			scoreMultipliers.uiPanel.DisableWithAlphaFadeToZero();
			numberTable.uiPanel.DisableWithAlphaFadeToZero();
			numberRound.uiPanel.DisableWithAlphaFadeToZero();
			gameMode.uiPanel.DisableWithAlphaFadeToZero();
		}

		void Start()
		{
		}

	}
