/*
 * Handles profile-screen actions. buyPlayerStatistic asks for the diamond price and shows a yes/no
 * popup. Choosing the action buys the product; success sets BOUGHT.oppstat and unlocks the label,
 * and failure shows a localized error popup. Each info method passes a fixed index from 0 to 8 to
 * showPopup. showPopup then uses the index to pick an anchor and a localization key.
 */
using UnityEngine;
using Engine.Wrapper;
using static Engine.Wrapper.CallbackWrapper;

public class UserProfileBuyInfo : MonoBehaviour
{
    public UserProfileController userProfileController;
    public UserProfileDialog userProfileDialog;
    /// <summary>
    /// Parallel to keysDialog, and indexed 0 to 8 by the info methods, so both need at least nine
    /// entries.
    /// </summary>
    public Transform[] questPositionList;
    public string[] keysDialog;
    private const string TITLE = "_TITLE";
    private const string BODY = "_BODY" ;

    public void buyPlayerStatistic()
    {
       int buyPrice = BankPanelManager.getDiamondPrice("INAPP_UPGRADE_OPPONENTSTAT");
       Debug.Log("buyPlayerStatistic " +buyPrice);
       string messageAsking = string.Empty;

	    // A negative price selects the message without a price; a price of 0 still uses the
	    // diamond text.
	    if (buyPrice >= 0) {
		    messageAsking = string.Format(getString("POP_UP_TEXT_BUY_STATISTIC_DIAMOND"), buyPrice.ToString());
	    } else {
		    messageAsking = getString("POP_UP_TEXT_BUY_STATISTIC");
	    }
		NGUI_CreatePopup.instance.CreatePopup (string.Empty, messageAsking, new string[]{getString("POP_UP_BUTTON_YES"), getString("POP_UP_BUTTON_NO")} , new float[]{}, 
			new System.Action[] { 
				()=>{
					        // Buys the same product id that was priced above.
					        WrapperManager.Instance.STORE_MANAGER.Buy("INAPP_UPGRADE_OPPONENTSTAT", err =>{
                            if (err.IsSuccess)
                            {
                                        Wrapper.Instance.BOUGHT.oppstat = true;
                                        userProfileController.UnLockLabel();
								    } else {
									    var mes = err.ErrorMessage;
									    // Error messages other than these two are shown unchanged.
									    switch (mes) {
                                            case "BANKING_NOT_ENOUGH_FONDS":
											    mes = getString("NOT_ENOUGHT_FOUNDS");
											    break;
										    case "BANKING_PURCHASE_QTY_EXCEED":
											    mes = getString("PURCHASE_QTY_EXCEED");
											    break;
									    }
									    NGUI_CreatePopup.instance.CreatePopup(getString("POP_UP_TITLE_PURCHASE_ERR"), mes, getString("POP_UP_BUTTON_OK"));
								    }
					        }, 1);
				}
			});
    }

    public void infoHandsTotal()
    {
        showPopup(0);
    }

    public void infoHandsWon()
    {
        showPopup(1);
    }

    public void infoTotalPoints()
    {
        showPopup(2);
    }

    public void infoAveragePoints()
    {
        showPopup(3);
    }

    public void infoFouledHand()
    {
        showPopup(4);
    }

    public void infoScoops()
    {
        showPopup(5);
    }

    public void infoScooped() 
    {
        showPopup(6);
    }

    public void infoFantasyLand()
    {
        showPopup(7);
    }

    public void infoRoyaltyPoints()
    {
        showPopup(8);
    }

    private void showPopup(int number)
    {
        // For example, if keysDialog[2] is "X", the title key is "X_TITLE" and the body key is
        // "X_BODY".
        userProfileDialog.showDialog(questPositionList[number], getString(keysDialog[number] + TITLE), getString(keysDialog[number] + BODY));
    }

    private string getString(string mask) 
    {
        return Localization.instance.Get(mask);
    }
}
