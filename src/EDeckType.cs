/// <summary>
/// Four deck kinds, with StandardDeck as 0 and so the default.
/// </summary>
public enum EDeckType
{
    StandardDeck,
    FourColorDeck,
    AllinDeck,
    AldeMexDeck,
}
