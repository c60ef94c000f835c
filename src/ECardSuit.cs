/// <summary>
/// any takes 0, suits take 1 to 4, and length equals 5.
/// </summary>
public enum ECardSuit
{
    any,
    heart, diamond, club, spade,
    length
}
