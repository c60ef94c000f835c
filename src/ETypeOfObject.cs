/// <summary>
/// Four object kinds, with BtnDefault as value 0 and so the default.
/// </summary>
public enum ETypeOfObject
{
    BtnDefault,
    BtnChat,
    BtnFB,
    InputChat
}
