/*
 * Turns the hardware back key (reported to Unity as Escape) into a close-one-layer action for the
 * lobby UI. Each frame, Update checks whether Escape was released and then walks a fixed priority
 * list of panels and menus. It closes only the first one found open and returns, so one press
 * never closes two layers. Panels with a controller are closed through it, and the rest by
 * deactivating the GameObject. Each referenced field up to the matching panel is dereferenced, so
 * those fields must be assigned in the inspector.
 */
using UnityEngine;

public class AndroidButtonBack : MonoBehaviour {

    //create game or set
    public CreateGame createGame;
    //find friends
    public FindFriends findFriends;
    //chatWindow
    public ChatScreen chatScreen;
    //game Rules
    public GameObject gameRules;
    //settingsScreen
    public GameObject gameSettings;
    //changeColorBG
    public GameObject feltColor;
    //deck selection screen
    public GameObject selectDeck;
    //deck selection screen - controller
    public HandlerDeckScreenControl handlerDeck;
    //top right menu userProfile
    public GameObject userProfile;
    //top right menu userProfile - streak
    public GameObject userProfileSelect;
    //top right menu userProfile - controller
    public UserProfileController userProfileController;
    // bankPanel
    public GameObject bankPanel;
    //leftMenu
    public OpenSideMenu menuLeft;
    //rightMenu
    public OpenSideMenu menuRight;
    // tableList
    public Table2D table2D;

    // Update is called once per frame
    void Update ()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (chatScreen.gameObject.activeSelf)
            {
                chatScreen.Hide();
                return;
            }
            if (table2D.gameObject.activeSelf)
            {
                table2D.OnShowGameList();
                return;
            }
            if (findFriends.gameObject.activeSelf)
            {
                findFriends.Hide();
                return;
            }
            //close create game or set window
            if (createGame.transform.parent.gameObject.activeSelf)
            {
                // Cancels the form, hides the set panel through CreateGame_set_controller, then
                // hides the shared parent window. The open check uses the parent, so both forms
                // count as one layer.
                createGame.CancelClick();
                CreateGame_set_controller.instance.HideSet();
                createGame.transform.parent.gameObject.SetActive(false);
                return;
            }
            // The bank panel counts as open whenever it has any child. The press is consumed even
            // when the first child has no BankPanelWindow and nothing gets hidden.
            if (bankPanel.transform.childCount > 0)
            {
                BankPanelWindow bpw = bankPanel.transform.GetChild(0).GetComponent<BankPanelWindow>();
                if (bpw != null)
                {
                    bpw.hide();
                }
                return;
            }
            if (userProfile.activeSelf)
            {
                userProfileController.Hide();
                return;
            }
            // This is checked after the profile itself, so with both open the first press closes
            // the profile.
            if (userProfileSelect.activeSelf)
            {
                userProfileController.HideStatistic();
                return;
            }
            if (gameRules.activeSelf)
            {
                gameRules.SetActive(false);
                return;
            }
            if (feltColor.activeSelf)
            {
                feltColor.SetActive(false);
                return;
            }
            if (selectDeck.activeSelf)
            {
                // Back on the deck screen goes through ChangeDeckScreen, which applies the
                // highlighted deck rather than discarding it.
                handlerDeck.ChangeDeckScreen();
                return;
            }
            if (gameSettings.activeSelf)
            {
                gameSettings.SetActive(false);
                return;
            }
            // Side menus come last, right before left, so any window above them closes first.
            if (menuRight.menuOpened)
            {
                menuRight.ToggleMenu();
                return;
            }
            if (menuLeft.menuOpened)
            {
                menuLeft.ToggleMenu();
                return;
            }
        }
	}
}
