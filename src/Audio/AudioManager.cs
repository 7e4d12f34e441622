/*
 * Keeps one persistent audio singleton that builds an AudioSource for each configured music and
 * sound-effect entry, then plays them by name. Awake creates the two child objects that hold the
 * sources, so MusicPlay and SFXPlay work only after it has run; Start then begins the music track.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    public Sound[] musicSounds, sfxSounds;

    public GameObject musicSource, sfxSource;

    public static AudioManager instance;

    public AudioMixer mixer;

    public const float decibelFactor = 20f;
    private void Awake()
    {
        // A second copy destroys itself and returns before building any sources, so only the first
        // instance plays anything.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }



        DontDestroyOnLoad(gameObject);

        musicSource = new GameObject("Music Source");
        musicSource.transform.SetParent(gameObject.transform);

        // Each Sound gets its own AudioSource that is reused on every play, so playing it again
        // restarts the clip rather than layering it.
        foreach (Sound s in musicSounds)
        {
            s.source = musicSource.AddComponent<AudioSource>();

            s.source.clip = s.clip;
            s.source.outputAudioMixerGroup = s.group;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }

        sfxSource = new GameObject("SFX Source");
        sfxSource.transform.SetParent(gameObject.transform);
        foreach (Sound s in sfxSounds)
        {
            s.source = sfxSource.AddComponent<AudioSource>();

            s.source.clip = s.clip;
            s.source.outputAudioMixerGroup = s.group;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
    }

    private void Start()
    {
        MusicPlay("NightTheme");
    }

    public void MusicPlay(string name)
    {
        // Array.Find returns null when no entry has that name, so an unknown name only logs a
        // warning.
        Sound s = Array.Find(musicSounds, sound => sound.name == name);

        if (s == null)
        {
            Debug.LogWarning("Sound:" + name + "is not found");
            return;
        }

        s.source.Play();
    }

    public void SFXPlay(string name)
    {
        Sound s = Array.Find(sfxSounds, sound => sound.name == name);

        if (s == null)
        {
            Debug.LogWarning("Sound:" + name + "is not found");
            return;
        }

        s.source.Play();
    }

    public void SetVolume(string parameter, float value)
    {
        // Converts a linear level to decibels: 1 gives 0 dB, 0.5 about -6 dB and 0.1 gives -20 dB.
        value = Mathf.Log10(value) * decibelFactor;

        mixer.SetFloat(parameter, value);
    }

}
