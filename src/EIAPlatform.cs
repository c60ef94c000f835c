/// <summary>
/// Two platforms: iOS is 0 and the default, Android is 1.
/// </summary>
public enum EIAPlatform
{
    iOS,
    Android,
}
