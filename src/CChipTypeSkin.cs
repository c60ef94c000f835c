/*
 * Adds a chip type to the base layout's JSON round trip: ComposeJSON writes the type's name under
 * "chipType" after the base fields, and ParseJSON converts that string back.
 */
using SimpleJSON;
using System;

[Serializable]
public class CChipTypeSkin : CLayoutAdvanced
{
    public EChipType chipType;

    //////////////////////////////////////////////////////////////////////////
    public override void ComposeJSON(ref JSONClass node)
    {
        base.ComposeJSON(ref node);
        node[@"chipType"] = PlayingChipExt.Name(chipType);
    }

    public override void ParseJSON(JSONNode node)
    {
        base.ParseJSON(node);
        chipType = PlayingChipExt.GetEChipType(node[@"chipType"].Value);
    }
}
