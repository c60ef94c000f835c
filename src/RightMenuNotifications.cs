/*
 * Keeps badge counts for friend and room invites and shows them on three labels, one per type plus
 * a total. Showing or hiding a badge toggles the label's parent object. The Set methods re-enable
 * badges, store the count and redraw. UpdateNotifications only hides badges whose count is zero;
 * it never shows them. Other scripts reach the component through the static Instance, which is
 * assigned in Start.
 */
using UnityEngine;

public class RightMenuNotifications : MonoBehaviour
{
    public UILabel totalNotifications;
    public UILabel roomNotifications;
    public UILabel friendsNotifications;
    public AudioClip notificationAudio;

    public static RightMenuNotifications Instance;
    private int fInv;
    private int rInv;

    void Start()
    {
        Instance = this;
        UpdateNotifications();
    }

    private void UpdateNotifications()
    {
        // For example, fInv = 2 and rInv = 0 shows "2" on friends, hides the room badge and shows
        // a total of "2".
        if (fInv + rInv > 0)
        {
            if (fInv > 0)
            {
                friendsNotifications.text = fInv.ToString();
            }
            else
            {
                Disable(friendsNotifications.gameObject);
            }

            if (rInv > 0)
            {
                roomNotifications.text = rInv.ToString();
            }
            else
            {
                Disable(roomNotifications.gameObject);
            }

            totalNotifications.text = (fInv + rInv).ToString();
        }
        else
        {
            Disable(totalNotifications.gameObject);
            Disable(roomNotifications.gameObject);
            Disable(friendsNotifications.gameObject);
        }
    }

    private void Disable(GameObject go)
    {
        go.transform.parent.gameObject.SetActive(false);
    }

    private void Enable(GameObject go)
    {
        go.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// The button's GameObject name selects the counter: "AddFriendButton" clears friend invites,
    /// "InvitesButton" clears room invites, and any other name changes nothing.
    /// </summary>
    public void DisableNotification(string buttonName)
    {
        if (buttonName == "AddFriendButton")
        {
            fInv = 0;
            Disable(friendsNotifications.gameObject);
            UpdateNotifications();
        }
        else
        {
            if (buttonName == "InvitesButton")
            {
                rInv = 0;
                Disable(roomNotifications.gameObject);
                UpdateNotifications();
            }
        }
    }

    /// <summary>
    /// Plays the sound at the world origin on each call, even if the count does not change. A
    /// number of 0 re-enables the badges only for UpdateNotifications to hide them again.
    /// </summary>
    public void SetRoomInvites(int number)
    {
        AudioSource.PlayClipAtPoint(notificationAudio, new Vector3(0, 0, 0));
        Enable(totalNotifications.gameObject);
        Enable(roomNotifications.gameObject);
        rInv = number;
        UpdateNotifications();
        Debug.Log("In room invites notifications were updated.");
    }

    public void SetFriendsInvites(int number)
    {
        AudioSource.PlayClipAtPoint(notificationAudio, new Vector3(0, 0, 0));
        Enable(totalNotifications.gameObject);
        Enable(friendsNotifications.gameObject);
        fInv = number;
        UpdateNotifications();
        Debug.Log("In friends invites notifications were updated.");
    }
}
