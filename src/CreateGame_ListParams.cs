/*
 * Builds a pickable list of scoring multipliers. Awake clears the grid, creates one item per entry
 * in scoringMultipliers labelled with the value and suffix, and wires each click to send the value
 * to the main window through HideList with typeParam. The grid is repositioned in Awake and again
 * in Start.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UIPanel), typeof(UIDraggablePanel))]
public class CreateGame_ListParams : BaseObject
{
    public GameObject itemPrefab;
    public string[] scoringMultipliers;
	public CreateGame_MainWindow_c mainWindow;
    public UIGrid grid;
    
    private List<CreateGameItem_non_ngui_c> items;
    
    public int typeParam = 1;

    public string proOnlyFeature = "Pro only";
    public string multiplierSuffix = "x";

    public int listItemWidth = 155;

    /// <summary>
    /// Without a grid, the component logs an error and disables its object.
    /// </summary>
    private void Awake()
    {
        if (grid == null)
        {
            Debug.LogError("Attach grid to " + name);
            gameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < grid.transform.childCount; i++)
        {
            // Unity's Destroy takes effect at the end of the frame, so childCount stays the same
            // while this loop runs.
            Destroy(grid.transform.GetChild(i).gameObject);
        }
        
        items = new List<CreateGameItem_non_ngui_c>();

        for (int i = 0; i < scoringMultipliers.Length; i++)
        {
            // Declared inside the loop so each click handler captures its own value.
            string curMulti = scoringMultipliers[i];

            GameObject item_go = Instantiate(itemPrefab) as GameObject;

            CreateGameItem_non_ngui_c item = item_go.GetComponent<CreateGameItem_non_ngui_c>();
            item.ShowNone();

            item.width = listItemWidth;
            item.leftSmallLabel.text = proOnlyFeature;
            item.rightLabel.text = curMulti + multiplierSuffix;
            item.showLine = true;
            item.showRightLabel = true;
            item.UpdateItem();
            item.selfButton.AddCallback(()=>
            {
                Debug.Log(curMulti);
                ReturnDataToMainWindow(curMulti, (show_pro_feature)=>
                {
                    item.showLeftSmallLabel = show_pro_feature;
                });
            });

            items.Add(item);

            item_go.Parent(grid.gameObject);
        }

        grid.Reposition();
    }

    void ReturnDataToMainWindow(string value, System.Action<bool> act)
    {   
        if (mainWindow != null)
		{         
            // Nothing happens when mainWindow is unset.
            mainWindow.HideList(typeParam, value);
        }
		
    }
    
    void Start()
    {
        grid.Reposition();
    }
}
