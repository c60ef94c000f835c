/*
 * Holds plain display data for a buddy menu entry, with the constructor supplying defaults such as
 * "Name" and the string "1 week" as last-played text.
 */
using UnityEngine;

public class BuddyMenuItem : MonoBehaviour
{
    public BuddyMenuItem()
    {
        this.name = "Name";
        this.id = 0;
        this.fbid = 0;
        this.isOnline = false;
        this.score = 0;
        this.lastTimePlayed = "1 week";
        this.numberOfMessages = 0;
        this.numberOfNewMessages = 0;
        this.isTemp = false;
    }

    public string name { get; set; }

    public int id { get; set; }

    public int fbid { get; set; }

    public bool isOnline { get; set; }

    public int score { get; set; }

    public string lastTimePlayed { get; set; }

    public int numberOfMessages { get; set; }

    public int numberOfNewMessages { get; set; }

    public bool isTemp { get; set; }
}
