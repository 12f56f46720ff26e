/*
 * Inspector-editable settings for one named clip; AudioManager fills source at Awake and copies
 * these values into it.
 */
using System;
using UnityEngine;

[Serializable]
public class Sound
{
    [Header("Sound Parameters")]
    public string name;
    
    [Space]
    public AudioClip clip;
    public bool loop;

    [Space]
    [Range(0.0f, 1.0f)] public float volume = 1.0f;
    [Range(0.1f, 3.0f)] public float pitch = 1.0f;

    [Header("Source")]
    [Space]
    [ReadOnly] public AudioSource source;
}
