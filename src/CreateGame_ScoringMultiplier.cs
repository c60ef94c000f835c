/*
 * Builds a list of scoring multiplier choices at Awake: after destroying any existing grid
 * children, it instantiates one row from itemPrefab for each value in scoringMultipliers and
 * parents it under the grid. Tapping a row sends its value to CreateGame_MainWindow. A value above
 * maxNonProMultiplier first raises a confirmation popup, and accepting it raises that limit to the
 * chosen value.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[RequireComponent(typeof(UIDraggablePanel))]
public class CreateGame_ScoringMultiplier : BaseObject
	{

		public GameObject itemPrefab;
		public float[] scoringMultipliers;
		public float maxNonProMultiplier = 5f;
		public string proOnlyFeature = "Pro only";
		public string multiplierSuffix = "x";
		public CreateGame_MainWindow mainWindow;
		
		public int listItemWidth = 155;

		public UIGrid grid;
		
		private List<CreateGameItem_non_ngui> items;
		
		private void Awake()
		{
			
			if(grid==null)
			{
				Debug.LogError("Attach grid to "+name);
				gameObject.SetActive(false);
				return;
			}
			
			// clear items
			for(var a=0;a<grid.transform.childCount;a++)
			{
				// Destroy is deferred to the end of the frame, so childCount and child indices
				// stay fixed while this loop runs.
				Destroy(grid.transform.GetChild(a).gameObject);
			}
			
			items = new List<CreateGameItem_non_ngui>();
			
			// All visits each value because the lambda always returns true. m and item are fresh
			// on each call, so each button callback keeps its own row and value.
			scoringMultipliers.All((float m)=>{
				var obj = (GameObject)Instantiate(itemPrefab);
				var item = obj.GetComponent <CreateGameItem_non_ngui>();
				item.ShowNone();
				item.width = listItemWidth;
				item.leftSmallLabel.text = proOnlyFeature;
				item.rightLabel.text = m.ToString() + multiplierSuffix;
				item.showLine = true;
				item.showRightLabel = true;
				// The comparison is strict: with the default limit of 5, the 5 row has no label
				// but a 6 row does.
				item.showLeftSmallLabel = (m>maxNonProMultiplier);
				item.UpdateItem();
				item.selfButton.AddCallback(()=>{
					ReturnDataToMainWindow(m,(show_pro_feature)=>{
						item.showLeftSmallLabel = show_pro_feature;
					});
				});
				items.Add(item);
				
				obj.Parent(grid.gameObject);
				
				return true;
			});
			
			// grid reposition
			grid.Reposition();
			
		}
		
		private string getString(string mask){
			return Localization.instance.Get(mask);
		}
		
		private void ReturnDataToMainWindow(float value, System.Action<bool> act = null)
		{
			// With no main window assigned, a tap has no effect.
			if(mainWindow!=null)
			{
				if(value>maxNonProMultiplier)
				{
					NGUI_CreatePopup.instance.CreatePopup(
						getString("POP_UP_TITLE_PRO_FEATURE_ONLY"),
						string.Format( getString("POP_UP_TEXT_WANT_UNLOCK_MULTI"), value),
						new string[]{getString("POP_UP_BUTTON_YES"),getString("POP_UP_BUTTON_NO")},
						new float[]{},
						new System.Action[]{()=>{
							// Raising the limit to the value makes the recursive call take the
							// else branch and close the list with that value; act then receives
							// false, which clears the row's flag.
							maxNonProMultiplier = value;
							ReturnDataToMainWindow(value,act);
							if(act!=null)act(value>maxNonProMultiplier);
						}}
						);
				}else
					mainWindow.HideScoringMultiplierList(value);
			}
		}

		void Start()
		{			
			// initial reposition
			grid.Reposition();
		}

		
	}
