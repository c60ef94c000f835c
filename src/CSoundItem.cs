/*
 * Plays one named group of audio clips through its own child object and AudioSource, which Init
 * creates under a given parent. Play and Stop return early until Init has run. Fades use a volume
 * tween whose length comes from SoundManager.instance, and the public state string moves through
 * "init", "fadingin", "playing", "fadingout" and "stopped".
 */
using UnityEngine;
using System;

[System.Serializable]
public class CSoundItem
{
    public string name = "audio";
    public AudioClip[] audio = null;
    public bool loopOne = false;
    public bool loopAll = false;
    public float maxVolume = 1;
    public bool fadeIn = false;
    public bool fadeOut = false;
    public string state = "none";
    public bool shuffle = false;

    GameObject holderObject = null;
    AudioSource holderAudio = null;
    Transform parent = null;

    int currentAudio = 0;

    public void Init(Transform set_parent)
    {
        this.parent = set_parent;
        holderObject = new GameObject(name);

        holderObject.transform.Parent(parent);
        holderAudio = holderObject.AddComponent<AudioSource>();

        state = "init";
    }

    public void Play()
    {
        if (audio == null)
            return;

        if (audio.Length <= currentAudio)
            return;

        if (holderAudio == null)
            return;

        holderAudio.clip = audio[currentAudio];

        if (fadeIn)
        {
            state = "fadingin";
            holderAudio.volume = 0;

            TweenVolume tween = TweenVolume.Begin(holderObject, SoundManager.instance.defaultSoundFadeInTime, maxVolume);
            tween.onFinished.Add(new EventDelegate(() =>
                {
                    state = "playing";
                    tween.onFinished.Clear();
                }));
        }
        else
        {
            state = "playing";
        }

        holderAudio.Play();
        holderAudio.loop = loopOne;

        // Example with three clips: after index 2 plays, this becomes 3, and the check below wraps
        // it to 0. With shuffle, Random.Range(0, Length) never returns Length, so any clip can
        // come next, even the one just played.
        currentAudio++;

        if (shuffle)
            currentAudio = UnityEngine.Random.Range(0, audio.Length);

        if (currentAudio >= audio.Length)
            currentAudio = 0;
    }

    public void Stop()
    {
        if (holderAudio == null)
            return;

        if (fadeOut)
        {
            state = "fadingout";

            // The fade-out reuses the fade-in duration; the AudioSource keeps playing until the
            // tween ends and its callback stops it.
            TweenVolume tween = TweenVolume.Begin(holderObject, SoundManager.instance.defaultSoundFadeInTime, 0);
            tween.onFinished.Add(new EventDelegate(() =>
                {
                    state = "stopped";
                    holderAudio.Stop();

                    tween.onFinished.Clear();
                }));
        }
        else
        {
            state = "stopped";
            holderAudio.Stop();
        }
    }
}
