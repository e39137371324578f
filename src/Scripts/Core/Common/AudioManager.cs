/*
 * Keeps one background AudioSource and, for every other clip, adds a fresh AudioSource to the same
 * object, tracked in _sources under a new GUID. play adds the source and hands it to playSource,
 * which waits out the delay, fades it in and destroys it when it stops. StopMusicByGUID and
 * StopAll remove and destroy sources early. The path overloads load clips from Resources, and an
 * empty path or a missing clip plays nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Background music, sound effects and music by GUID, played through AudioSources; clips from Resources.
public class AudioManager : MonoBehaviour
{
    static AudioManager _instance;

    public static AudioManager Instance
    {
        get
        {
            // Created lazily on first access and kept across scene loads, so its sources survive
            // scene changes.
            if (_instance == null)
            {
                _instance = new GameObject("AudioManager").AddComponent<AudioManager>();
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    AudioSource _bgSource;
    Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();

    AudioClip loadClip(string path)
    {
        return string.IsNullOrEmpty(path) ? null : Resources.Load<AudioClip>(path);
    }

    public void PlayBgMusic(AudioClip clip, bool loop = true)
    {
        if (clip == null)
            return;
        if (_bgSource == null)
            _bgSource = gameObject.AddComponent<AudioSource>();
        // Asking for the clip that is already playing leaves it running instead of restarting it.
        if (_bgSource.clip == clip && _bgSource.isPlaying)
            return;
        _bgSource.Stop();
        _bgSource.clip = clip;
        _bgSource.loop = loop;
        _bgSource.volume = 1;
        _bgSource.Play();
    }

    // flag, the last bool of the path overloads: callers pass true; nothing reveals its use, so it is accepted only.
    public void PlayBgMusic(string path, bool loop = true, bool flag = false)
    {
        PlayBgMusic(loadClip(path), loop);
    }

    public void StopBgMusic()
    {
        if (_bgSource != null)
            _bgSource.Stop();
    }

    public void PlaySoundEffect(string path, float volume = 1, float delay = 0, bool flag = false)
    {
        // The path overload never fades in; the clip overload below passes its fadeTime through.
        play(loadClip(path), volume, false, delay, 0);
    }

    public void PlaySoundEffect(AudioClip clip, float volume = 1, float delay = 0, float fadeTime = 0)
    {
        play(clip, volume, false, delay, fadeTime);
    }

    // option: callers pass false; nothing reveals its use, so it is accepted only.
    public string PlayMusic(AudioClip clip, float volume = 1, bool loop = false, bool option = false)
    {
        return play(clip, volume, loop, 0, 0);
    }

    public string PlayMusic(string path, float volume = 1, bool loop = false, bool option = false, bool flag = false)
    {
        return play(loadClip(path), volume, loop, 0, 0);
    }

    public void StopMusicByGUID(string guid)
    {
        AudioSource source;
        // An unknown or finished GUID, or the empty string returned for a missing clip, is
        // ignored.
        if (string.IsNullOrEmpty(guid) || !_sources.TryGetValue(guid, out source))
            return;
        _sources.Remove(guid);
        if (source != null)
        {
            source.Stop();
            Destroy(source);
        }
    }

    public void StopAll(bool includeBgMusic)
    {
        // The keys are copied first because StopMusicByGUID removes entries during the loop.
        foreach (string guid in new List<string>(_sources.Keys))
            StopMusicByGUID(guid);
        if (includeBgMusic)
            StopBgMusic();
    }

    string play(AudioClip clip, float volume, bool loop, float delay, float fadeTime)
    {
        if (clip == null)
            return string.Empty;
        // Each call gets its own source and GUID, so the same clip can overlap itself.
        string guid = Guid.NewGuid().ToString();
        AudioSource source = gameObject.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = loop;
        source.volume = volume;
        _sources[guid] = source;
        StartCoroutine(playSource(guid, source, volume, delay, fadeTime));
        return guid;
    }

    IEnumerator playSource(string guid, AudioSource source, float volume, float delay, float fadeTime)
    {
        if (delay > 0)
            yield return new WaitForSeconds(delay);
        // If the sound was stopped during the delay, its entry is gone and it never starts.
        if (!_sources.ContainsKey(guid))
            yield break;
        source.Play();
        for (float t = 0; t < fadeTime && source != null; t += Time.deltaTime)
        {
            // Linear fade-in; for example, with volume 0.8 and fadeTime 2, the volume is 0.4 at t
            // = 1.
            source.volume = volume * t / fadeTime;
            yield return null;
        }
        if (source != null)
            source.volume = volume;
        while (source != null && source.isPlaying)
            yield return null;
        AudioSource current;
        // The entry is removed only if it still holds this source; a sound stopped early was
        // already removed and destroyed.
        if (_sources.TryGetValue(guid, out current) && current == source)
        {
            _sources.Remove(guid);
            Destroy(source);
        }
    }
}
