/*
 * Read-only hand view: a hand type, five parallel integer lists, a state, and a debug hook.
 */
using System.Collections.Generic;

public interface IHand
{
    EHandType HAND_TYPE { get; }
    List<int> CARD_VALUE { get; }
    List<int> CARD_DOUBLE { get; }
    List<int> CARD_SUIT { get; }
    List<int> CARD_HAND { get; }
    List<int> CARD_INDEX { get; }
    int STATE { get; }

    void _Debug();
}
