/// <summary>
/// none takes 0, and length equals 3, counting none and both conditions.
/// </summary>
public enum ECardSkinApplyCondition
{
    none,
    ifRankExists,
    ifSuitExists,
    length
}
