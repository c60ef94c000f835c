/*
 * Sizes NGUI widgets from the shared menu dimensions in MenuParameters, scaled by
 * relativeProportions. Start looks up only the grid, sprite or panel that the flags require and
 * applies each resize once. FixedUpdate repeats the resizes when resizeInUpdate is set. With
 * useRelativeProportions off, each computed size stays 0 and is written as 0.
 */
using UnityEngine;

public class FollowMenuParameters : MonoBehaviour 
{
	public bool itIsLeftMenuComponent = true;
	public bool itIsLeftMenuPanel;

	public bool resizeSprite = true;
	public bool resizePanel;
	public bool resizeButtonHieght;
	public bool resizeTabsButtonHieght;
	public bool resizeGridItemHeight;
	public bool resizeGridCellHeight;

	public bool resizeInUpdate;

	public bool useRelativeProportions = true;
	public Vector2 relativeProportions = Vector2.one;

	private UISprite sprite;
	private UIPanel panel;
	private UIGrid grid;



	void Start () 
	{
		if (resizeGridCellHeight)
		{
			grid = GetComponent<UIGrid>();
			
			if (grid == null)
			{
				Debug.LogError("" + this.gameObject.name + " has no grid component");
			}
			
			ResizeGridCellHeight();
		}

		if (resizeButtonHieght || resizeSprite || resizeGridItemHeight || resizeTabsButtonHieght)
		{
			sprite = GetComponent<UISprite>();

			if (sprite == null)
			{
				Debug.LogError("" + this.gameObject.name + " has no sprite component");
			}

			if (resizeButtonHieght || resizeGridItemHeight || resizeTabsButtonHieght)
			{
				ResizeButton();
			}

			if (resizeSprite)
			{
				ResizeSprite();
			}
		}
		
		if (resizePanel || itIsLeftMenuPanel)
		{
			panel = GetComponent<UIPanel>();
			
			if (panel == null)
			{
				Debug.LogError("" + this.gameObject.name + " has no panel component.");
			}
			
			if (resizePanel)
			{
				ResizePanel();
			}
		}
	}
	
	void FixedUpdate () 
	{
		if (resizeInUpdate)
		{
			if (resizeSprite)
			{
				ResizeSprite();
			}
			
			if (resizePanel)
			{
				ResizePanel();
			}
			
			// Unlike Start, the tabs-button flag alone does not trigger a resize here.
			if (resizeButtonHieght || resizeGridItemHeight)
			{
				ResizeButton();
			}
			
			if (resizeGridCellHeight)
			{
				ResizeGridCellHeight();
			}
		}
	}

	void ResizeSprite()
	{
		int width = 0;

		if (useRelativeProportions)
		{
			if (itIsLeftMenuComponent)
			{
				width = (int)(MenuParameters.sLeftMenuWidth * relativeProportions.x);
			}
			else
			{
				width = (int)(MenuParameters.sRightMenuWidth * relativeProportions.x);
			}
		}

		if (sprite != null)
		{
			sprite.width = width;
		}
	}

	/// <summary>
	/// Cells get 3 extra units above the item height, so an item height of 40 at proportion 1 gives
	/// a cell height of 43. Repositioning is then requested so the grid re-lays out with the new
	/// spacing.
	/// </summary>
	void ResizeGridCellHeight() 
	{
		int height = 0;

		if (useRelativeProportions)
		{
			height = (int)(MenuParameters.sGridItemHeight * relativeProportions.y + 3f);
		}

		grid.cellHeight = height;
		grid.repositionNow = true;
	}

	/// <summary>
	/// When several flags are set, the grid-item height wins over the tabs-button height, which
	/// wins over the plain button height.
	/// </summary>
	void ResizeButton()
	{
		int height = 0;

		if (useRelativeProportions)
		{
			if (resizeGridItemHeight)
			{
				height = (int)(MenuParameters.sGridItemHeight * relativeProportions.y);
			}
			else if (resizeTabsButtonHieght)
			{
				height = (int)(MenuParameters.sTabsButtonHeight * relativeProportions.y);
			}
			else
			{
				height = (int)(MenuParameters.sButtonHeight * relativeProportions.y);
			}
		}
		
		sprite.height = height;
	}

	/// <summary>
	/// Only the clip width (z) follows the menu width. For a left-menu panel, the clip height (w)
	/// becomes 98% of the white background height (500 gives 490) and y is set to the screen
	/// height.
	/// </summary>
	void ResizePanel()
	{
		Vector4 clipRange = panel.clipRange;

		if (useRelativeProportions)
		{
			if (itIsLeftMenuComponent)
			{
				clipRange.z = (int)(MenuParameters.sLeftMenuWidth * relativeProportions.x);
			}
			else
			{
				clipRange.z = (int)(MenuParameters.sRightMenuWidth * relativeProportions.x);
			}
		}
		
		if (itIsLeftMenuPanel)
		{
			clipRange.w = (int)(MenuParameters.sWhiteMenuBackgroundHeight * 0.98f);
			clipRange.y = Screen.height;
		}

		panel.clipRange = clipRange;
	}
}
