/*
 * Switches the right menu tabs so that exactly the chosen button is active, and clears the search
 * text and all three invite and search menus whenever Backspace is pressed.
 */
using UnityEngine;

public class TabsController : MonoBehaviour
{
    public BuddiesMenuSetup buddiesMenu;
    public FriendsInvitesMenu friendsInvitesMenu;
    public RoomInvitesInMenu roomInvitesMenu;
    public FriendsSearch searchMenu;
    public UILabel seacrhInputLabel;
    public RightMenuTabButton[] tabButtons = new RightMenuTabButton[4];

    public void ShowTab(RightMenuTabButton tb)
    {
        for (int i = 0; i < tabButtons.Length; i++)
        {
            // Buttons are compared by reference; a tb not in the array leaves every tab
            // deactivated.
            if (tabButtons[i] != tb)
            {
                tabButtons[i].Deactivate();
            }
            else
            {
                tabButtons[i].Activate();
            }
        }
    }

    void Update()
    {
        // This is checked every frame, so each Backspace press clears the lists even when the
        // search field does not have focus.
        if (UnityEngine.Input.GetKeyDown(KeyCode.Backspace))
        {
            ClearUpAllElements();
        }
    }

    private void ClearUpAllElements()
    {
        seacrhInputLabel.text = string.Empty;
        friendsInvitesMenu.ClearUpAllElements();
        roomInvitesMenu.ClearUpAllElements();
        searchMenu.ClearUpAllElements();
    }
}
