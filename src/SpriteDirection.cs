/// <summary>
/// Two directions plus None, which is value 2, not the default.
/// </summary>
public enum SpriteDirection{ ToRight, ToLeft, None }
