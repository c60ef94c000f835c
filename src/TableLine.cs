/*
 * One row of a table. Awake shows one of three line sprites, chosen by typeLine; updateValues
 * fills the row's text meshes and looks up values starting with $ as localization keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class TableLine : MonoBehaviour {

    public int typeLine;
    public SpriteRenderer lineBig;
    public SpriteRenderer lineMiddle;
    public SpriteRenderer lineSmall;

    public List<TextMesh> meshItem;
    public List<string> valueItem;

    void Awake () {
        lineBig.enabled = false;
        lineMiddle.enabled = false;
        lineSmall.enabled = false;

        // Values other than 0, 1 or 2 leave all three sprites hidden.
        switch (typeLine)
        {
            case 0:
                lineBig.enabled = true;
                break;
            case 1:
                lineMiddle.enabled = true;
                break;
            case 2:
                lineSmall.enabled = true;
                break;
        }

        updateValues();

	}

    public void updateValues()
    {


        for (int i = 0; i < valueItem.Count; i++)
        {

            string val = valueItem[i];
            // Example: "$RULE" shows Localization Get("RULE"), and an empty value is shown as is.
            // meshItem needs at least as many entries as valueItem.
            if (val.Length > 0 && val[0] == '$')
            {
                meshItem[i].text = Localization.instance.Get(val.Substring(1));
            }
            else
            {
                meshItem[i].text = valueItem[i];
            }
        }
    }
}
