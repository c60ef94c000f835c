/// <summary>
/// none takes 0, and length equals 5, counting every member before it.
/// </summary>
public enum EChipSkinApplyCondition
{
    none,
    ifTypeEquals,
    ifColorEquals,
    findName_ifTypeEquals,
    findName_ifColorEquals,
    length
}
