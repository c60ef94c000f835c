/*
 * Static helpers for UI and card code. They fade panels or sprite groups in and out while
 * switching colliders off, place a card into a zone slot, and tween a camera along X. Small
 * routines format colors, names, ids and dates. Others subtract cards already on the table from a
 * card list, check the offline or not-logged-in state, solve proportions, read the Android SDK
 * level and reverse strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

using UnityEngine;

public class HelpFunc : BaseObject
{
    /// <summary>
    /// Starts the fade-in after dalay, lasting time seconds, and switches the listed colliders off.
    /// If a timer is given, it is started with the delay plus the fade duration.
    /// </summary>
    public static void Show(UIPanel ui, float dalay, float time, Collider[] coll, UIWidget[] widg, CTimer timer = null)
    {
        ui.ShowPanelWithAlphaFadeToOne(dalay, time, true);
        SetActiveCollider(false, coll, widg); 
        if (timer != null)
            timer.Start(time + dalay);

    }
    public static void Hide(UIPanel ui, float dalay, float time, Collider[] coll, UIWidget[] widg, Action act = null)
    {
        ui.DisableWithAlphaFadeToZero(dalay, time, act);
        SetActiveCollider(false, coll, widg);
    }

    /// <summary>
    /// This overload passes only time to the fade; dalay is used only to size the timer.
    /// </summary>
    public static void Show(Sprite2D_Collect ui, float dalay, float time, Collider[] coll, UIWidget[] widg, CTimer timer = null)
    {
        ui.ShowWithAlphaFadeToOne(time);
        SetActiveCollider(false, coll, widg);
        if (timer != null)
            timer.Start(time + dalay);

    }
    public static void Hide(Sprite2D_Collect ui, float dalay, float time, Collider[] coll, UIWidget[] widg, Action act = null)
    {
        ui.DisableWithAlphaFadeToZero(time,act);
        SetActiveCollider(false, coll, widg);
    }

    /// <summary>
    /// Sets enabled to val on each non-null collider and on the collider of each non-null widget
    /// that has one; null arrays are skipped.
    /// </summary>
    public static void SetActiveCollider(bool val, Collider[] coll, UIWidget[] widg)
    {
        if (coll != null)
            for (int i = 0; i < coll.Length; i++)
                if (coll[i] != null)
                    coll[i].enabled = val;
        if (widg != null)
            for (int i = 0; i < widg.Length; i++)
                if (widg[i] != null && widg[i].collider != null)
                    widg[i].collider.enabled = val;

    }

    /// <summary>
    /// Reparents the card next to the holder's background. It records the holder, the zone's layout
    /// manager, the zone index and the slot index. The card counts as set only in a play zone.
    /// CardSet runs after all of these fields are assigned, and the optional callback runs last.
    /// </summary>
    public static void SetCardInPlaceholder(CCardsZonePlaceholder holder, PokerCard card, System.Action callBack = null)
    {
        card.trans.parent = holder.Background.trans.parent;
        card.CurrentPlaceholder = holder;
        card.LastCardsZoneLayout = holder.ParentZone.ZoneManager;
        card.handIndex = holder.ParentZone.Index;
        card.posIndex = holder.Index;
        card.CardIsSetNow = holder.ParentZone.TypeZone == CCardsZone.ZoneType.PlayZone;
        card.CardSet();
        if (callBack != null)
            callBack();
    }

    public static void CameraMove(GameObject cam, float distance)
    {
        // Tweens only X to distance over 0.125 seconds, keeping the current Y and Z.
        TweenPosition.Begin(cam, 0.125f, new Vector3(distance, cam.transform.localPosition.y, cam.transform.localPosition.z));
    }
    /// <summary>
    /// Maps 0 to 15 to one uppercase hex digit; any other value is outside the string and throws
    /// IndexOutOfRangeException.
    /// </summary>
    static private string GetHex(int num)
    {
        string hexString = string.Empty + "0123456789ABCDEF"[num];
        return hexString;
    }

    /// <summary>
    /// Returns six hex digits with no leading '#'. For example, color (1, 0.5, 0) gives channels
    /// 255, 128 and 0, which format as "FF8000". A channel that rounds outside 0 to 255 gives a
    /// digit index outside 0 to 15 and throws.
    /// </summary>
    public static string RGBToHex(Color color)
    {
        float r = color.r * 255;
        float g = color.g * 255;
        float b = color.b * 255;

        // Both digits come from the rounded channel value, so a channel of 255 gives "FF".
        string r0 = GetHex(Mathf.RoundToInt(r) / 16);
        string r1 = GetHex(Mathf.RoundToInt(r) % 16);
        string g0 = GetHex(Mathf.RoundToInt(g) / 16);
        string g1 = GetHex(Mathf.RoundToInt(g) % 16);
        string b0 = GetHex(Mathf.RoundToInt(b) / 16);
        string b1 = GetHex(Mathf.RoundToInt(b) % 16);
        return r0 + r1 + g0 + g1 + b0 + b1;
    }

    /// <summary>
    /// Strings of at least length characters are cut to length - 2 and end in "..", so the result
    /// is exactly length long. For example, a 20-character name with length 15 becomes 13
    /// characters plus "..". A length of 3 or less returns s unchanged.
    /// </summary>
    public static string GetShortName(string s, int length = 15)
    {
        if (length <= 3)
            return s;

        return (s.Length >= length ? s.Substring(0, length - 2) + ".." : s);
    }

    /// <summary>
    /// Treats l as milliseconds since the Unix epoch in UTC, then converts the result to the
    /// device's local time zone.
    /// </summary>
    public static DateTime GetGameDateTime(long l)
    {
        System.DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        date = date.AddMilliseconds(l).ToLocalTime();

        return date;
    }

    /// <summary>
    /// Adds '#' and left-pads with zeros to seven characters, e.g. "42" becomes "#0000042". Strings
    /// of seven or more characters are kept whole.
    /// </summary>
    public static string IdFormat(string str)
    {
        string s = "#";

        int cnt = 7 - str.Length;
        if (cnt > 0)
            s += new string('0', cnt);

        s += str;
        return s;
    }

    /// <summary>
    /// Works on a copy, so hashedCards is not changed. For each table card, the first entry with
    /// matching server rank and suit is removed. The break limits this to one removal per table
    /// card.
    /// </summary>
    public static List<Card> ListMinus(List<Card> hashedCards, List<PokerCard> pCardsOnTable)
    {
        List<Card> arrH = new List<Card>(hashedCards);

        for (int j = 0; j < pCardsOnTable.Count; j++)
            for (int i = 0; i < arrH.Count; i++)
                if (PokerCard.GetRankForServer(pCardsOnTable[j].rank) == arrH[i].Rank &&
                    PokerCard.GetSuitForServer(pCardsOnTable[j].suit) == arrH[i].Suit)
                {
                    arrH.RemoveAt(i);
                    break;
                }
        return arrH;
    }

    public static List<PokerCard> ListMinus(List<PokerCard> pCards, List<Card> cards)
    {
        return null;
    }
    


    /// <summary>
    /// Pads day and month to two digits and joins them with the year as day.month.year. For
    /// example, day 5 of month 3 starts with "05.03.".
    /// </summary>
    public static string FormatDateTime(DateTime dat, bool showTime = false)
    {
        string Day;
        string Month;
        string Time;
        if (dat.Day.ToString().Length == 1)
            Day = "0" + dat.Day;
        else
            Day = dat.Day.ToString();

        if (dat.Month.ToString().Length == 1)
            Month = "0" + dat.Month;
        else
            Month = dat.Month.ToString();

        Time = String.Empty;
        if (showTime)
            Time += " " + dat.Hour + ":" + dat.Minute + ":" + dat.Second;

        return Day + '.' + Month + '.' +  dat.Year;
    }

    /// <summary>
    /// Keeps at most the first three space-separated words, with a newline after each of the first
    /// two. For example, "a b c d" gives "a\nb\nc", and "a b" gives "a\nb\n".
    /// </summary>
    public static string NameOnlyTreeWords(string origin)
    {
        string[] parts = origin.Split(' ');

        string res = string.Empty;
        for (int i = 0; (i < parts.Length && i < 3); i++)
            res += parts[i] + (i < 2 ? "\n" : string.Empty);

        return res;
    }

    /// <summary>
    /// True when offline mode is chosen, when the SCSelectMode screen flag is set, or when the
    /// wrapper reports no login.
    /// </summary>
    public static bool ChekOff()
    {
        return (AISelectGameMode.Instance.IsOffline || WindowMaster.Instance.Screens.SCSelectMode || !Engine.Wrapper.Wrapper.Instance.LOGGED);
    }

    /// <summary>
    /// Solves a1 : a2 = b1 : b2 for b2, e.g. (4, 2, 10) gives 2 × 10 / 4 = 5. An a1 of zero yields
    /// infinity or NaN under float division.
    /// </summary>
    public static float GetProportion(float a1, float a2, float b1)
    {
        return (a2 * b1) / a1;
    }

    /// <summary>
    /// Reads android.os.Build.VERSION.SDK_INT through Unity's AndroidJNI bridge, so it only has
    /// meaning on an Android device.
    /// </summary>
    public static Int32 GetAndroidSDKLevel()
    {
        IntPtr version_class = AndroidJNI.FindClass("android.os.Build$VERSION");
        IntPtr sdk_field = AndroidJNI.GetStaticFieldID(version_class, "SDK_INT", "I");
        Int32 sdk_level = AndroidJNI.GetStaticIntField(version_class, sdk_field);
        return sdk_level;
    }

    /// <summary>
    /// Reverses UTF-16 code units, so surrogate pairs and combining marks come out split.
    /// </summary>
    public static string Reverse(string s)
    {
        char[] charArray = s.ToCharArray();

        Array.Reverse(charArray);

        return new string(charArray);
    }
    
}
