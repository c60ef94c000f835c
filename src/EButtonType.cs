/// <summary>
/// Positive is value 0, so an unset field defaults to Positive.
/// </summary>
public enum EButtonType
{
    Positive,
    Negative
}
