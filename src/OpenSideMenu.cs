/*
 * Drives a sliding side menu and its inner layers through named layout animations. CSideMenuLayer
 * shows or hides one layer, either at once or with a label fade over a given time. OpenSideMenu
 * resolves its animations in Start, hides every layer, and takes its slide distance from the
 * widths that MenuParameters publishes. Opening a menu first toggles every other open menu closed,
 * so at most one stays open. Opening a layer fades the top bar title out while the chosen layer
 * fades in. Closing layers reverses this and hides every layer once the title has faded back in.
 */
using System.Linq;
using UnityEngine;

[System.Serializable]
public class CSideMenuLayer
{
    public string layerName;
    public UILabel layerTitleLabel;
    public GameObject layerParentObject;

    /// <summary>
    /// With time &gt; 0, showing activates the parent first so the fade is visible; hiding only
    /// fades the label and leaves the parent active. With time &lt;= 0, alpha and the parent's
    /// active state are set at once.
    /// </summary>
    public void ShowLabel(bool show, float time)
    {
        if (time > 0)
        {
            if (show)
            {
                layerParentObject.SetActive(show);
                if (layerTitleLabel != null)
                {
                    layerTitleLabel.EnableWithAlphaFadeToOne(0f, time, null);
                }
            }
            else
            {
                if (layerTitleLabel != null)
                {
                    layerTitleLabel.DisableWithAlphaFadeToZero(0f, time, null);
                }
            }
        }
        else
        {
            if (layerTitleLabel != null)
            {
                layerTitleLabel.alpha = show ? 1.0f : 0.0f;
            }
            layerParentObject.SetActive(show);
        }
    }
}

public class OpenSideMenu : BaseObject {
	
	[SerializeField]
    private bool leftSide;
    private CLayoutAnimation aMenuOpen;
    private CLayoutAnimation aMenuClose;
    public string animMenuOpen;
    public string animMenuClose;

    private CLayoutAnimation aLayerMenuOpen;
    private CLayoutAnimation aLayerMenuClose;
    public string animLayerOpen;
    public string animLayerClose;

    /// <summary>
    /// Index of the last layer passed to OpenLayer; it stays set after CloseLayers, where it
    /// selects which layer fades out.
    /// </summary>
    public int openedLayer = -1;

    public bool closeMenu;
    public bool openMenu;
    /// <summary>
    /// Overwritten in Start and by SideMenuItemsList.SetBuddyItem; the open animation uses it as
    /// its multiplier.
    /// </summary>
    public Vector3 menuSlideDistance = new Vector3(256, 0, 0);

    public bool itIsLeftMenu = true;

    public UIButton toggleButton;
    public GameObject buttonArrow;
    public LayoutAdvanced layoutToDisable;

    public BaseObject layersOpenObject;
    public UILabel topBarMenuLabel;

    public bool menuOpened = false;

    public CSideMenuLayer[] layers;

    public LayoutAdvanced offset;

    public string onCloseTutorialName;

    /// <summary>
    /// Set once by RecognizeMenuSide to the first menu opened in the scene, whichever side it is
    /// on.
    /// </summary>
    protected static OpenSideMenu m_sLeftMenu;

    public TutorialItem onCloseTutorial;

    /// <summary>
    /// The animation names must match entries in LayoutAnimationList. The widths are read from
    /// MenuParameters only here, so a later MenuParameters setup does not change this menu's slide
    /// distance.
    /// </summary>
    private void Start()
    {
        aMenuOpen = LayoutAnimationList.instance.Find(animMenuOpen);
        aMenuClose = LayoutAnimationList.instance.Find(animMenuClose);
        aLayerMenuOpen = LayoutAnimationList.instance.Find(animLayerOpen);
        aLayerMenuClose = LayoutAnimationList.instance.Find(animLayerClose);

        DisableLayers();
        if (offset != null)
        {
            if (itIsLeftMenu)
            {
                menuSlideDistance.x = MenuParameters.sLeftMenuWidth;
                Vector3 off = offset.layout.position;
                // Integer division: a width of 220 shifts the offset layout to x = -110, and a
                // right menu shifts by +width/2 instead.
                off.x = -MenuParameters.sLeftMenuWidth / 2;
                offset.layout.position = off;
            }
            else
            {
                menuSlideDistance.x = MenuParameters.sRightMenuWidth;
                Vector3 off = offset.layout.position;
                off.x = MenuParameters.sRightMenuWidth / 2;
                offset.layout.position = off;
            }
            offset.layout.Apply(offset);
        }
        else
        {
            if (itIsLeftMenu)
            {
                menuSlideDistance.x = MenuParameters.sLeftMenuWidth;
            }
            else
            {
                menuSlideDistance.x = MenuParameters.sRightMenuWidth;
            }
        }
    }

    /// <summary>
    /// The event call must come before CloseMenu or OpenMenu, because it reads menuOpened to decide
    /// between CLOSE and OPEN.
    /// </summary>
    public void ToggleMenu()
    {
        UIInput.HideKeyboard();
        if (layoutToDisable != null)
        {
            layoutToDisable.enabled = false;
        }

        if (menuOpened)
        {
            SentKontagentMessageOnOpen();
            CloseMenu();
        }
        else
        {
            SentKontagentMessageOnOpen();
            OpenMenu();
        }
    }

    private void SentKontagentMessageOnOpen()
    {
        // Reports CLOSE when the menu is currently open and OPEN otherwise, tagged with LEFT_MENU
        // or RIGHT_MENU according to leftSide, not itIsLeftMenu.
        if (menuOpened)
        {
            //Menu opend already, set the close item to message
            if (leftSide)
            {
                KontagentBinding.customEvent("CLOSE", string.Empty, new string[] { "LEFT_MENU", "MAIN", string.Empty });
            }
            else
            {
                KontagentBinding.customEvent("CLOSE", string.Empty, new string[] { "RIGHT_MENU", "MAIN", null });
            }
        }
        else
        {
            //Menu will be opened
            if (leftSide)
            {
                KontagentBinding.customEvent("OPEN", string.Empty, new string[] { "LEFT_MENU", "MAIN", string.Empty });
            }
            else
            {
                KontagentBinding.customEvent("OPEN", string.Empty, new string[] { "RIGHT_MENU", "MAIN", null });
            }
        }
    }

    private void RotateButtonArrow()
    {
        if (buttonArrow == null)
        {
            return;
        }

        Vector3 e = buttonArrow.transform.localEulerAngles;
        e = new Vector3(0, 0, buttonArrow.transform.localEulerAngles.z + 180);
        buttonArrow.transform.localEulerAngles = e;
    }

    /// <summary>
    /// Returns the first side menu that was opened in the scene
    /// </summary>
    public static OpenSideMenu GetLeftMenu()
    {
        return m_sLeftMenu;
    }

    /// <summary>
    /// Only the first call in the scene stores the menu and refreshes the diamond count; later
    /// calls do nothing.
    /// </summary>
    protected void RecognizeMenuSide()
    {
        if (null == m_sLeftMenu)
        {
            m_sLeftMenu = this;
            BankPanelManager.instance.UpdateDiamonds();
        }
    }

    /// <summary>
    /// The open animation gets menuSlideDistance as its multiplier, while CloseMenu resets it to
    /// Vector3.one.
    /// </summary>
    public void OpenMenu()
    {
        closeOpened();
        RecognizeMenuSide();

        LayoutAnimation ladvn = this.SetupLayoutAnimation(aMenuOpen);
        ladvn.anim.multiplier = menuSlideDistance;
        menuOpened = true;
    }

    private void closeOpened()
    {
        // All is used only to visit every menu: the lambda always returns true, so iteration never
        // stops early. Each open menu is closed through ToggleMenu, which also sends its CLOSE
        // event.
        OpenSideMenu[] menus = FindObjectsOfType(typeof(OpenSideMenu)) as OpenSideMenu[];
        menus.All(a =>
        {
            if (a.menuOpened)
            {
                a.ToggleMenu();
            }
            return true;
        });
        
    }

    public void CloseMenu()
    {
        CloseMenu(null);
    }

    /// <summary>
    /// menuOpened becomes false at once, not when the animation ends. Callbacks are added to the
    /// close animation, the caller's first, then the tutorial display.
    /// </summary>
    public void CloseMenu(System.Action<GameObject> callback)
    {
        LayoutAnimation ladvn = this.SetupLayoutAnimation(aMenuClose);
        ladvn.anim.multiplier = Vector3.one;
        // The lookup by onCloseTutorialName runs only when a tutorial is already assigned, and
        // replaces it only if an object with that name is found.
        if (onCloseTutorial != null)
        {
            GameObject go = GameObject.Find(onCloseTutorialName);
            if (go != null)
            {
                onCloseTutorial = go.GetComponent<TutorialItem>();
            }
        }

        if (callback != null)
        {
            ladvn.AddCallback(callback);
        }

        if (onCloseTutorial != null)
        {
            ladvn.AddCallback(delegate(GameObject go)
            {
                onCloseTutorial.Show();
            });
        }

        menuOpened = false;
    }

    /// <summary>
    /// Any num from layers.Length upward returns without change. A negative num matches no layer,
    /// so every layer fades out.
    /// </summary>
    public void OpenLayer(int num)
    {
        if (layers.Length <= num)
        {
            return;
        }

        LayoutAnimation ladvnOpen = layersOpenObject.SetupLayoutAnimation(aLayerMenuOpen);
        ladvnOpen.anim.multiplier = menuSlideDistance;

        // The title fade lasts as long as the layer animation, so the title and the new layer
        // cross-fade.
        topBarMenuLabel.DisableWithAlphaFadeToZero(0f, ladvnOpen.anim.time, null);
        for (int i = 0; i < layers.Length; i++)
        {
            Debug.Log("ShowLabel_" + i + ": " + (i == num).ToString() + " - " + ladvnOpen.anim.time);
            layers[i].ShowLabel(i == num, ladvnOpen.anim.time);
        }
        openedLayer = num;
    }

    /// <summary>
    /// Instant hide: each layer's label alpha is set to 0 and its parent is deactivated.
    /// </summary>
    private void DisableLayers()
    {
        layers.All(l =>
        {
            l.ShowLabel(false, 0f);
            return true;
        });
    }

    public void CloseLayers()
    {
        // Only the previously opened layer fades out over the animation time; the others are
        // hidden at once with time 0. DisableLayers runs after the title fade-in completes and
        // deactivates all layer parents.
        LayoutAnimation ladvnClose = layersOpenObject.SetupLayoutAnimation(aLayerMenuClose);
        ladvnClose.anim.multiplier = Vector3.one;

        topBarMenuLabel.EnableWithAlphaFadeToOne(0f, ladvnClose.anim.time, new System.Action(this.DisableLayers));
        for (int i = 0; i < layers.Length; i++)
        {
            Debug.Log("ShowLabel_" + i + ": false - " + ((i == openedLayer) ? ladvnClose.anim.time : 0f));
            layers[i].ShowLabel(false, i == openedLayer ? ladvnClose.anim.time : 0f);
        }
    }

    /// <summary>
    /// closeMenu and openMenu act as one-shot triggers and are cleared before use. If both are set,
    /// the menu closes and then opens in the same step.
    /// </summary>
    private void FixedUpdate()
    {
        if (closeMenu)
        {
            closeMenu = false;
            CloseMenu();
        }
        if (openMenu)
        {
            openMenu = false;
            OpenMenu();
        }
    }
}
