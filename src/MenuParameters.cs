/*
 * Picks one serialized Parameters layout, by aspect index or by a (diagonal, dpi) pair, and copies
 * its menu sizes into instance fields. It then publishes them in static fields, which other menu
 * components read, for example when their Start runs. Both setup paths use the same steps: select
 * a layout, or fall back to fixed defaults and log an error; optionally replace the right menu
 * width with a share of the screen width; copy values to statics; then move every bottom button
 * vertically to sit just above the bottom edge of the left white background.
 */
using UnityEngine;

public class MenuParameters : BaseObject
{
    public Parameters layout_0_200;
    public Parameters layout_9_200;
    public Parameters layout_0_0;
    public Parameters layout_6_0;
    public Parameters layout_9_0;
    public Parameters layout_iPhone4;
    public Parameters layout_iPhone5;
    public Parameters layout_iPad;
    public Parameters layout_16_10;
    public Parameters layout_5_3;

    private int leftMenuWidth;
    private int rightMenuWidth;
    private int buttonHeight;
    private int tabsButtonHeight;
    private int gridItemHeight;
    public UISprite leftMenuWhiteBackground;
    public UISprite rightMenuWhiteBackground;
    public GameObject[] bottomButtons;

    /// <summary>
    /// When true, the chosen layout's right menu width is discarded and replaced by simulateResW *
    /// rmWidthFactor, for example 640 * 0.85 = 544.
    /// </summary>
    public bool rmWidthFromScreenWidth = true;
    public float rmWidthFactor = 0.85f;

    //***********************************************
	//** supposed you're using 2 menus in the scene **
    //***********************************************
	public static int sLeftMenuWidth;
	public static int sRightMenuWidth;
	public static int sLeftMenuAnimationStep;
	public static int sRightMenuAnimationStep;
    public static int sButtonHeight;
    public static int sTabsButtonHeight;
    public static int sGridItemHeight;
    public static int sWhiteMenuBackgroundHeight;
    public static string sDeviceString;
    /// <summary>
    /// Counts how many times either setup method has run on this component.
    /// </summary>
    public int setupCount;

    /// <summary>
    /// Copies exactly five sizes from p into the instance fields; the static fields stay unchanged
    /// until the setup method copies them over.
    /// </summary>
    private void SetParametersFrom(Parameters p)
    {
        leftMenuWidth           = p.leftMenuWidth;
        rightMenuWidth          = p.rightMenuWidth;
        buttonHeight            = p.buttonHeight;
        gridItemHeight          = p.gridItemHeight;
        tabsButtonHeight        = p.tabsButtonHeight;
    }

    private void Awake()
    {
    }

    /// <summary>
    /// The five wrappers map to indices 0 to 4 in SetupByAspect, in the same order as the layout
    /// fields.
    /// </summary>
    public void SetupByAspect_iPhone4()
    {
        SetupByAspect(0);
    }

    public void SetupByAspect_iPhone5()
    {
        SetupByAspect(1);
    }

    public void SetupByAspect_iPad()
    {
        SetupByAspect(2);
    }

    public void SetupByAspect_16_10()
    {
        SetupByAspect(3);
    }

    public void SetupByAspect_5_3()
    {
        SetupByAspect(4);
    }

    /// <summary>
    /// Any index outside 0..4 uses the built-in defaults 220/440/58/40/66 and logs an error, but
    /// the rest of the setup still runs.
    /// </summary>
    public void SetupByAspect(int ar_num)
    {
        Debug.Log("SetupByAspect: " + ar_num);
        // Debug
        setupCount++;

        //Scale set up
        if (ar_num == 0)
        {
            SetParametersFrom(layout_iPhone4);
        }
        else if (ar_num == 1)
        {
            SetParametersFrom(layout_iPhone5);
        }
        else if (ar_num == 2)
        {
            SetParametersFrom(layout_iPad);
        }
        else if (ar_num == 3)
        {
            SetParametersFrom(layout_16_10);
        }
        else if (ar_num == 4)
        {
            SetParametersFrom(layout_5_3);
        }
        else
        {
            leftMenuWidth = 220;
            rightMenuWidth = 440;
            buttonHeight = 58;
            tabsButtonHeight = 40;
            gridItemHeight = 66;

            Debug.LogError("No proper layout found!");
        }
        Debug.Log("Menu parameters:\n leftMenuWidth: " + leftMenuWidth +
            "\n rightMenuWidth: " + rightMenuWidth +
            "\n buttonHeight: " + buttonHeight +
            "\n gridItemHeight: " + gridItemHeight +
            "\n tabsButtonHeight: " + tabsButtonHeight);

        // The left width is published before the right-width override, so only the right menu is
        // affected by rmWidthFromScreenWidth.
        sLeftMenuWidth = leftMenuWidth;
        if (rmWidthFromScreenWidth)
        {
            rightMenuWidth = Mathf.RoundToInt(LayoutManager.instance.simulateResW * rmWidthFactor);
        }
        sRightMenuWidth = rightMenuWidth;
        sLeftMenuAnimationStep = leftMenuWidth;
        // The right animation step takes the published right width, after the override, while the
        // left step uses the layout value.
        sRightMenuAnimationStep = sRightMenuWidth;
        sButtonHeight = buttonHeight;
        sTabsButtonHeight = tabsButtonHeight;
        sGridItemHeight = gridItemHeight;

        // The && chain tests the two backgrounds before reading bottomButtons.Length, so
        // bottomButtons only has to be assigned when both backgrounds are linked.
        if (leftMenuWhiteBackground != null && rightMenuWhiteBackground != null && bottomButtons.Length > 0)
        {
            for (int j = 0; j < bottomButtons.Length; j++)
            {
                if (bottomButtons[j] != null)
                {
                    Vector3 v = bottomButtons[j].transform.localPosition;
                    // Integer arithmetic: with a background height of 1136 and buttonHeight 58, y
                    // = -568 + 29 + 14 = -525, placing the button centre three quarters of a
                    // button height above the bottom edge.
                    v.y = -leftMenuWhiteBackground.height / 2 + buttonHeight / 2 + buttonHeight / 4;
                    bottomButtons[j].transform.localPosition = v;
                }
            }
        }
    }

    public void SetupByDiagonalRange_0_200()
    {
        SetupByDiagonalRange(0, 200);
    }

    public void SetupByDiagonalRange_9_200()
    {
        SetupByDiagonalRange(9, 200);
    }

    public void SetupByDiagonalRange_0_0()
    {
        SetupByDiagonalRange(0, 0);
    }

    public void SetupByDiagonalRange_6_0()
    {
        SetupByDiagonalRange(6, 0);
    }

    public void SetupByDiagonalRange_9_0()
    {
        SetupByDiagonalRange(9, 0);
    }

    /// <summary>
    /// Only the five exact pairs (0,200), (9,200), (0,0), (6,0) and (9,0) match a layout; any other
    /// pair falls back to the defaults. Unlike SetupByAspect, this path logs an error when the
    /// backgrounds or bottom buttons are not linked.
    /// </summary>
    public void SetupByDiagonalRange(int diagonal, int dpi)
    {
        Debug.Log("SetupByDiagonalRange: " + diagonal + "/" + dpi);
        // Debug
        setupCount++;

        //Scale set up
        if (diagonal == 0 && dpi == 200)
        {
            SetParametersFrom(layout_0_200);
        }
        else if (diagonal == 9 && dpi == 200)
        {
            SetParametersFrom(layout_9_200);
        }
        else if (diagonal == 0 && dpi == 0)
        {
            SetParametersFrom(layout_0_0);
        }
        else if (diagonal == 6 && dpi == 0)
        {
            SetParametersFrom(layout_6_0);
        }
        else if (diagonal == 9 && dpi == 0)
        {
            SetParametersFrom(layout_9_0);
        }
        else
        {
            leftMenuWidth = 220;
            rightMenuWidth = 440;
            buttonHeight = 58;
            tabsButtonHeight = 40;
            gridItemHeight = 66;

            Debug.LogError("No proper layout found!");
        }
        Debug.Log("Menu parameters:\n leftMenuWidth: " + leftMenuWidth +
            "\n rightMenuWidth: " + rightMenuWidth +
            "\n buttonHeight: " + buttonHeight +
            "\n gridItemHeight: " + gridItemHeight +
            "\n tabsButtonHeight: " + tabsButtonHeight);

        sLeftMenuWidth = leftMenuWidth;
        if (rmWidthFromScreenWidth)
        {
            rightMenuWidth = Mathf.RoundToInt(LayoutManager.instance.simulateResW * rmWidthFactor);
        }
        sRightMenuWidth = rightMenuWidth;
        sLeftMenuAnimationStep = leftMenuWidth;
        sRightMenuAnimationStep = sRightMenuWidth;
        sButtonHeight = buttonHeight;
        sTabsButtonHeight = tabsButtonHeight;
        sGridItemHeight = gridItemHeight;

        if (leftMenuWhiteBackground != null && rightMenuWhiteBackground != null && bottomButtons.Length > 0)
        {
            for (int j = 0; j < bottomButtons.Length; j++)
            {
                if (bottomButtons[j] != null)
                {
                    Vector3 v = bottomButtons[j].transform.localPosition;
                    v.y = -leftMenuWhiteBackground.height / 2 + buttonHeight / 2 + buttonHeight / 4;
                    bottomButtons[j].transform.localPosition = v;
                }
            }
        }
        else
        {
            Debug.LogError("Error: Not all elements are linked. Menu won't be working correctly.");
        }
    }
}
