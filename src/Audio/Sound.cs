/*
 * Serializable settings for one named clip; AudioManager copies them onto the AudioSource it
 * creates and stores in source.
 */
using UnityEngine;
using UnityEngine.Audio;

[System.Serializable]
public class Sound
{
    public string name;

    public AudioClip clip;

    public AudioMixerGroup group;

    [Range(0f, 1f)] public float volume;

    [Range(0.1f, 3f)] public float pitch;

    public bool loop;

    [HideInInspector] public AudioSource source;
}
