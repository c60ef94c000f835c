/*
 * Adds a chip colour to the base layout's JSON round trip: ComposeJSON writes the colour's name
 * under "chipColor" after the base fields, and ParseJSON converts that string back to the enum.
 */
using SimpleJSON;
using System;

[Serializable]
public class CChipColorSkin : CLayoutAdvanced
{
    public EChipColor chipColor;

    //////////////////////////////////////////////////////////////////////////
    public override void ComposeJSON(ref JSONClass node)
    {
        base.ComposeJSON(ref node);
        node[@"chipColor"] = PlayingChipExt.Name(chipColor);
    }

    public override void ParseJSON(JSONNode node)
    {
        base.ParseJSON(node);
        chipColor = PlayingChipExt.GetEChipColor(node[@"chipColor"].Value);
    }
}
