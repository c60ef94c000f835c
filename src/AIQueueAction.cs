/*
 * Marked serializable so fields of this enum type can be serialized.
 */
using System;

[System.Serializable]
public enum AIQueueAction
{
    SendCards,
    WaitCards,
    WaitUser,
    Check,
    NextItr
}
