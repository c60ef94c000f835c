/*
 * Holds the named sound items, creates each item's AudioSource object under this transform in
 * Start, and plays or stops items by name. Its static instance also supplies the fade duration the
 * items read.
 */
using UnityEngine;
using System.Linq;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;
    public CSoundItem[] gameAudio;
    public float defaultSoundFadeInTime = 0.5f;
    
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        gameAudio.All(a =>
            {
                a.Init(transform);
                return true;
            });
    }

    public void Play(string playName)
    {
        if (gameAudio == null)
            return;

        // Only the first item with a matching name is used; an unknown name does nothing.
        var item = gameAudio.FirstOrDefault(a => a.name == playName);

        if (item != null)
            item.Play();
    }

    public void Stop(string stopName)
    {
        if (gameAudio == null)
            return;

        var item = gameAudio.FirstOrDefault(a => a.name == stopName);

        if (item != null)
            item.Stop();
    }
}
