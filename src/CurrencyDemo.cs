/*
 * Builds a 24-point, black, centered GUI label style in Start for OnGUI to use.
 */
using UnityEngine;

public class CurrencyDemo : MonoBehaviour
{
    GUIStyle labelStyle = new GUIStyle();

    /// <summary>
    /// Integer division, so a 1023-pixel-wide screen gives 511.
    /// </summary>
    float centerX = Screen.width / 2;

    // Use this for initialization
    void Start() {
        labelStyle.fontSize = 24;
        labelStyle.normal.textColor = Color.black;
        labelStyle.alignment = TextAnchor.MiddleCenter;
    }

    void OnGUI()
    {

    }

}
