/*
 * Plays a foul or fantasy sound once when this object is enabled, but only for the zone of the
 * local player. Flags on the game's TableAce record that the sound has played, so other zones or
 * later enables skip it until those flags are cleared.
 */
#pragma warning disable 0612
using System.Linq;
using UnityEngine;

public class PlayerMISSET : BaseObject
{
    public int ZoneNumber;
    public enum ESoundPlay
    {
        None = 0,

        Fantasy,
        Misset
    }

    AudioSource aso;

    public ESoundPlay esp;

    void Awake()
    {
        // Awake runs before OnEnable, so the source exists by the time OnEnable plays a clip.
        if (aso == null)
        {
            aso = gameObject.AddComponent<AudioSource>();
            aso.loop = false;
            aso.playOnAwake = false;
        }
    }

    void OnEnable()
    {
        if (HandlerGames.GetGame() == null)
            return;

        switch (esp)
        {
            case ESoundPlay.Misset:
                if (!HandlerGames.GetGame().TableAce.FoluPlay)
                {
                    PokerPlayer local = HandlerGames.GetGame().Participants.FirstOrDefault(p => p.ItIsMe);
                    // The flag is set only when the sound actually plays, so a non-local zone
                    // enabled first does not block the local one.
                    if (local != null && ZoneNumber == local.IdPlayer)
                    {
                        HandlerGames.GetGame().TableAce.FoluPlay = true;
                        aso.clip = AAGP.Instance.ChipsAnimation.SoundFoul;
                        aso.Play();
                    }
                }
                break;
            case ESoundPlay.Fantasy:
                if (!HandlerGames.GetGame().TableAce.FantPlay)
                {
                    PokerPlayer local = HandlerGames.GetGame().Participants.FirstOrDefault(p => p.ItIsMe);
                    if (local != null && ZoneNumber == local.IdPlayer)
                    {
                        HandlerGames.GetGame().TableAce.FantPlay = true;
                        aso.clip = AAGP.Instance.ChipsAnimation.SoundFantathy;
                        aso.Play();
                    }
                }
                break;
        }

    }
}
