// Stand-in for the sound manager asset the game uses (global namespace): nothing is heard. A sound
// gets an id and an Audio with an AudioSource; a one-shot sound is let go (audioSource null) once
// its clip has played, a looped one stays until stopped.
using System.Collections.Generic;
using UnityEngine;

public static class SoundManager
{
    static readonly Dictionary<int, Audio> audios = new Dictionary<int, Audio>();
    static int nextId;
    static GameObject holder;

    public static int PlaySound(AudioClip clip, float volume, bool loop, Transform sourceTransform)
    {
        if (holder == null) holder = new GameObject("SoundManager");
        AudioSource source = holder.AddComponent<AudioSource>();
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
        Audio audio = new Audio(++nextId, source, sourceTransform);
        audios[audio.audioID] = audio;
        return audio.audioID;
    }

    public static Audio GetSoundAudio(int audioID)
    {
        Audio audio;
        return audios.TryGetValue(audioID, out audio) ? audio : null;
    }
}

public class Audio
{
    public int audioID { get; private set; }
    public bool paused { get; private set; }
    AudioSource source;
    float endTime;

    public Audio(int id, AudioSource source, Transform sourceTransform)
    {
        audioID = id;
        this.source = source;
        endTime = Time.unscaledTime + (source.clip != null ? source.clip.length : 0f);
    }

    public AudioSource audioSource
    {
        get
        {
            if (source != null && !source.loop && !paused && Time.unscaledTime >= endTime)
            {
                Object.Destroy(source);
                source = null;
            }
            return source;
        }
    }

    public void Pause()
    {
        if (paused || source == null) return;
        paused = true;
        endTime -= Time.unscaledTime;
        source.Pause();
    }

    public void Resume()
    {
        if (!paused || source == null) return;
        paused = false;
        endTime += Time.unscaledTime;
        source.UnPause();
    }
}
