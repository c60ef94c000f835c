/*
 * Saves the current culture's currency symbol to PlayerPrefs under "currencySymbol", turning six
 * three-letter codes into their signs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class CurrencyWrapper : MonoBehaviour
{
    static Dictionary<string, int> ls;

    void Start() {
    }

    private static void requestCurencySymbol() {
        CultureInfo ci = CultureInfo.CurrentCulture;
        string s = ci.NumberFormat.CurrencySymbol;

        // A symbol longer than one character is read as a code, so "USD" becomes "$", while a
        // one-character "€" is logged and saved as is.
        if (s.Length > 1) {
            SetCurencySymbol(s);
        } else {
            Debug.Log("Currency symbol is now " + s);
            PlayerPrefs.SetString("currencySymbol", s);
        }
    }

    public static void SetCurencySymbol(string currencyCode)
    {
        string retVal;
        switch (currencyCode) {
            case "UAH":
                retVal = "₴";
                break;

            case "EUR":
                retVal = "€";
                break;

            case "USD":
                retVal = "$";
                break;

            case "GBP":
                retVal = "£";
                break;

            case "JPY":
                retVal = "¥";
                break;

            case "RUB":
                retVal = "₽";
                break;

            // Unmapped input, such as "CHF", is saved unchanged.
            default:
                retVal = currencyCode;
                break;
        }

        // Overwrites any value already saved under this key.
        PlayerPrefs.SetString("currencySymbol", retVal);
    }

}
