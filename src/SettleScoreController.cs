/*
 * Shows settle-score invites and notifications in one grid. Start registers wrapper handlers for
 * invite lists and for accept and decline replies, and refetches invites after each preload
 * finish. New invites become RMSettleScoreItem rows, skipping dbids already shown. Accepting or
 * declining sends a confirmation and deletes the row. Accept and decline replies add
 * SSNotification rows to the same list, so both kinds are tracked together.
 */
using UnityEngine;
using System.Collections.Generic;
using Engine.Wrapper;
using Poker;

public class SettleScoreController : MonoBehaviour {
    public static SettleScoreController instance;

    public GameObject ssPrefab;
    public GameObject ssNotifyPrefab;
    public SoftUIGrid grid;

    /// <summary>
    /// Holds both invite rows and notification rows; getAlreadyExisting and getSSAmount walk this
    /// list.
    /// </summary>
    private List<GameObject> ssInvitesList = new List<GameObject>();

    private void Awake() {
        instance = this;
    }

    private void Start() {
        Wrapper.Instance.AddEventUserSS(onGetSettleScoreMessage);
        Preloader.instance.OnPreloadFinish += getSSMessagesAfterLogin;
        Wrapper.Instance.AddEventUserSS_Accept(onSSAccepted);
        Wrapper.Instance.AddEventUserSS_Decline(onSSDeclined);
    }


    /// <summary>
    /// Success adds a notification row, resets the stored score on the user's profile entry and
    /// refreshes that buddy and the notification count. Failure is only logged.
    /// </summary>
    void onSSAccepted(ErrorWrapper error, string userName, string dname) {
        if(error.IsSuccess) {
            GameObject tmpGO = NGUITools.AddChild(this.grid.gameObject, ssNotifyPrefab);
            tmpGO.SetActive(true);
            ssInvitesList.Add(tmpGO);

            tmpGO.GetComponent<SSNotification>().setText("Score with " + dname +
                "\nhas been settled.");

            grid.SoftReposition();

            Wrapper.Instance.PROFILES[userName].ResetSS();
            BuddiesMenuSetup.Instance.UpdateBuddy(userName);
            RoomInvitesInMenu.Instance.UpdateNotificatios();
        } else {
            Debug.LogError("onSSAccepted - " + error.ErrorMessage);
        }
    }

    /// <summary>
    /// Like onSSAccepted but leaves the profile untouched.
    /// </summary>
    void onSSDeclined(ErrorWrapper error, string name, string dname) {
        if(error.IsSuccess) {
            GameObject tmpGO = NGUITools.AddChild(this.grid.gameObject, ssNotifyPrefab);
            tmpGO.SetActive(true);
            ssInvitesList.Add(tmpGO);

            tmpGO.GetComponent<SSNotification>().setText("Settle score with " + dname + 
                "\n<size=40>has been declined</size>");

            grid.SoftReposition();
            RoomInvitesInMenu.Instance.UpdateNotificatios();
        } else {
            Debug.LogError("onSSDeclined - " + error.ErrorMessage);
        }
    }

    public void settleScore(string userToSettle) {
        WrapperManager.Instance.Call_User_SS_Send(userToSettle);
    }

    /// <summary>
    /// Destroys every tracked row, starts a fresh list and asks the server for the current invites,
    /// which come back through onGetSettleScoreMessage.
    /// </summary>
    public void getSSMessagesAfterLogin() {
        if(ssInvitesList != null) {
            for(int i=0; i<ssInvitesList.Count; i++) {
                if(ssInvitesList[i].gameObject != null) {
                    Destroy(ssInvitesList[i].gameObject);
                }
            }
            ssInvitesList.Clear();
        }

        ssInvitesList = new List<GameObject>();
        WrapperManager.Instance.Call_User_SS();
    }

    /// <summary>
    /// Invites whose dbid is already shown are skipped. With dbids 5 and 7 arriving while 5 is on
    /// screen, only a row for 7 is added. onSSInvite is still called when nothing new was added.
    /// </summary>
    void onGetSettleScoreMessage(ErrorWrapper error, List<SettleScore> listSS) {
        if(error.IsSuccess) {
            for(int i=0; i<listSS.Count; i++) {
                SettleScore tmpSS = listSS[i];

                bool isExist = getAlreadyExisting(tmpSS.dbid);
                if(isExist) {
                    continue;
                } else {
                    GameObject go = NGUITools.AddChild(this.grid.gameObject, ssPrefab);
                    go.SetActive(true);
                    ssInvitesList.Add(go);
                    go.name = "ssInvite";

                    RMSettleScoreItem ssItem = go.GetComponent<RMSettleScoreItem>();
                    ssItem.setup(tmpSS);
                }
            }
            RoomInvitesInMenu.Instance.onSSInvite();
        } else {
            Debug.LogError("onGetSettleScoreMessage - " + error.ErrorMessage);
        }
    }

    /// <summary>
    /// Notification rows have no RMSettleScoreItem and are passed over through the null check.
    /// </summary>
    bool getAlreadyExisting(long dbid) {
        for(int i=0; i<ssInvitesList.Count; i++) {
            RMSettleScoreItem item = ssInvitesList[i].GetComponent<RMSettleScoreItem>();
            if(item != null && item.data.dbid == dbid) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The profile reset and buddy refresh happen only for names present in PROFILES; the
    /// confirmation and row removal always happen.
    /// </summary>
    public void acceptSettleScore(RMSettleScoreItem ss) {
        sendConfirmSettle(ss.data, true);
        Debug.Log("acceptSettleScore: " + ss.data.name);

        if(Wrapper.Instance.PROFILES.ContainsKey(ss.data.name)) {
            Wrapper.Instance.PROFILES[ss.data.name].ResetSS();
            BuddiesMenuSetup.Instance.UpdateBuddy(ss.data.name);
        }

        deleteItem(ss.gameObject);
    }

    public void declineSettleScore(RMSettleScoreItem ss) {
        sendConfirmSettle(ss.data, false);
        deleteItem(ss.gameObject);
    }

    void sendConfirmSettle(SettleScore ss, bool decision) {
        WrapperManager.Instance.Call_User_SS_Cfm(ss.dbid, decision);
    }

    /// <summary>
    /// Removes the row from the list before destroying it, then lays out the invites grid again and
    /// refreshes the notification count.
    /// </summary>
    public void deleteItem(GameObject go) {
        ssInvitesList.Remove(go);
        Destroy(go);

        RightMenuTabController.instance.repositionInvitesGrid();
        RoomInvitesInMenu.Instance.UpdateNotificatios();
    }

    /// <summary>
    /// Counts entries Unity does not report as destroyed, including notification rows, not only
    /// invites.
    /// </summary>
    public int getSSAmount() {
        int amount = 0;
        for(int i=0; i<ssInvitesList.Count; i++) {
            if(null != ssInvitesList[i]) {
                amount++;
            }
        }
        return amount;
    }
}
