/*
 * PlayNewSound takes the first idle entry from a growing pool, adding a new AudioSource only when
 * all are busy. Update counts each non-looping entry down in real time, then stops it, marks it
 * idle and runs its callback. SetVolume writes one shared volume to every source, and new sounds
 * pick it up when they start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Plays the named clips under Resources/Sounds/ through AudioSources on its own
// DontDestroyOnLoad object, made on first use: one looping background source and one source
// per effect playing at the same time.
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// One pooled AudioSource; left holds the seconds still to play and busy keeps the entry from
    /// being handed out again.
    /// </summary>
    private class Sound
    {
        public AudioSource source;
        public bool busy;
        public bool loop;
        public float left;
        public Action callback;
    }

    private static AudioManager instance;
    private readonly List<Sound> sounds = new List<Sound>();
    private AudioSource background;
    private string backgroundName;
    private float volume = 1f;

    public static AudioManager Instance
    {
        get
        {
            if (null == instance)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<AudioManager>();
            }
            return instance;
        }
    }

    // callback runs when a sound that does not loop has played to its end.
    public void PlayNewSound(string name, bool loop = false, Action callback = null)
    {
        AudioClip clip = LoadClip(name);
        if (null == clip)
        {
            return;
        }
        // Update never marks a looping entry idle, so each looping call keeps its source busy.
        Sound sound = sounds.Find(s => !s.busy);
        if (null == sound)
        {
            sound = new Sound { source = gameObject.AddComponent<AudioSource>() };
            sounds.Add(sound);
        }
        sound.busy = true;
        sound.loop = loop;
        // Update counts with unscaledDeltaTime, so a 2 s clip frees its entry after about 2 s of
        // real time even while Time.timeScale is 0.
        sound.left = clip.length;
        sound.callback = callback;
        sound.source.clip = clip;
        sound.source.loop = loop;
        sound.source.volume = volume;
        sound.source.Play();
    }

    // Switches the looping music; the music already playing is not restarted.
    public void PlayBackgroundSound(string name)
    {
        // The same name returns before any loading, so the playing music goes on without a
        // restart.
        if (name == backgroundName)
        {
            return;
        }
        AudioClip clip = LoadClip(name);
        if (null == clip)
        {
            return;
        }
        if (null == background)
        {
            background = gameObject.AddComponent<AudioSource>();
        }
        backgroundName = name;
        background.clip = clip;
        background.loop = true;
        background.volume = volume;
        background.Play();
    }

    public void SetVolume(float value)
    {
        volume = value;
        if (null != background)
        {
            background.volume = value;
        }
        foreach (Sound sound in sounds)
        {
            sound.source.volume = value;
        }
    }

    private void Update()
    {
        // Iterates over a copy, so a callback that starts a new sound and adds to the list does
        // not break the loop.
        foreach (Sound sound in sounds.ToArray())
        {
            if (!sound.busy || sound.loop)
            {
                continue;
            }
            sound.left -= Time.unscaledDeltaTime;
            if (sound.left <= 0f)
            {
                sound.busy = false;
                sound.source.Stop();
                // The callback is cleared and the entry already freed before the call, so it runs
                // once and may reuse this same entry.
                Action callback = sound.callback;
                sound.callback = null;
                if (null != callback)
                {
                    callback();
                }
            }
        }
    }

    private void OnDestroy()
    {
        // Only the current instance clears the static field.
        if (instance == this)
        {
            instance = null;
        }
    }

    private static AudioClip LoadClip(string name)
    {
        // A missing clip logs a warning and returns null; both play methods then do nothing.
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
        if (null == clip)
        {
            Debug.LogWarning("AudioManager: no sound " + name);
        }
        return clip;
    }
}
