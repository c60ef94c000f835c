/// <summary>
/// Default is value 0, so an unset field of this type means Default.
/// </summary>
public enum ESkinType{Default,NPL}
