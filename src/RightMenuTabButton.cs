/*
 * Represents one tab in the right menu. Activate and Deactivate switch the tab's content objects
 * on or off, and each frame the label, background sprite and icon colours ease toward the active
 * or inactive colours. Pressing the button clears the matching notification badge and asks
 * TabsController to activate this tab and deactivate the rest. Start applies the initial isActive
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

public class RightMenuTabButton : MonoBehaviour {

    public TabsController tabsController;
    public GameObject whiteBackMenu;
    public List<GameObject> tabLayerElemets;
    public bool isActive = false;

    public UILabel label;
    public UISprite iconSprite;

    private UISprite btnSprite;
    private UIButton button;
    private int buttonHeight;

    public Color activatedPad = new Color(1f, 1f, 1f);
    public Color deactivatedPad = new Color(1f, 1f, 1f);
    public Color activatedLabel = new Color(1f, 1f, 1f);
    public Color deactivatedLabel = new Color(1f, 1f, 1f);
    public Color activatedIcon = new Color(1f, 1f, 1f);
    public Color deactivatedIcon = new Color(1f, 1f, 1f);
    public float tweenSpeedActivate = 1f;
    public float tweenSpeedDeactivate = 1f;

    void Start () {

        btnSprite = GetComponent<UISprite>();
        if(btnSprite == null)
        {
            Debug.LogError("No UISprite attached");
        }
        buttonHeight = (int)(MenuParameters.sTabsButtonHeight * 0.7);
        if (isActive)
        {
            Activate();
        }
        else
        {
            Deactivate();
        }
    }

    public void Activate()
    {
        isActive = true;
        // A "ConnectToFacebook" element is only shown while FB.IsLoggedIn is false; when the user
        // is logged in it is left as it was, not hidden.
        for (int i = 0; i < tabLayerElemets.Count; i++)
        {
            if (tabLayerElemets[i].name != "ConnectToFacebook")
            {
                tabLayerElemets[i].SetActive(true);
            }
            else
            {
                if (!FB.IsLoggedIn)
                {
                    tabLayerElemets[i].SetActive(true);
                }
            }
        }
    }

    public void Deactivate()
    {
        isActive = false;
        for (int i = 0; i < tabLayerElemets.Count; i++)
        {
            tabLayerElemets[i].SetActive(false);
        }
    }

    void Update () {
        colorController();
    }

    private void colorController()
    {
        Color toLabel = deactivatedLabel;
        if (isActive)
        {
            toLabel = activatedLabel;
        }

        if (label != null)
        {
            label.color = colorTo(label.color, toLabel);
        }

        toLabel = deactivatedPad;
        if (isActive)
        {
            toLabel = activatedPad;
        }

        if (btnSprite != null)
        {
            btnSprite.color = colorTo(btnSprite.color, toLabel);
        }

        toLabel = deactivatedIcon;
        if (isActive)
        {
            toLabel = activatedIcon;
        }
        if (iconSprite != null)
        {
            iconSprite.color = colorTo(iconSprite.color, toLabel);
        }
    }

    /// <summary>
    /// Moves a fixed share of the remaining distance each frame. With speed 1 and deltaTime 0.02,
    /// the colour moves 2% closer, so it approaches the target without reaching it exactly; a
    /// product of 1 or more snaps straight to the target.
    /// </summary>
    private Color colorTo(Color col, Color to)
    {
        float speed = tweenSpeedDeactivate;
        if (isActive)
        {
            speed = tweenSpeedActivate;
        }

        float perc = speed * Time.deltaTime;
        perc = Mathf.Clamp01(perc);
        return Color.Lerp(col, to, perc);
    }

    /// <summary>
    /// The object's own name is the key that RightMenuNotifications matches, so renaming the object
    /// changes which badge is cleared.
    /// </summary>
    public void PressButton()
    {
        RightMenuNotifications.Instance.DisableNotification(gameObject.name);
        tabsController.ShowTab(GetComponent<RightMenuTabButton>());
    }

}
