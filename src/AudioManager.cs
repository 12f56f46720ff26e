/*
 * Keeps a scene-wide registry of named sounds. It gives each sound its own AudioSource at Awake,
 * so other scripts can start or stop a clip by name through the static Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Header("Sounds")]
    [SerializeField] private List<Sound> Sounds;

    public static AudioManager Instance { get; private set; }

    private void Awake()
    {
        // A second copy removes only its own component and leaves the first Instance in place.
        if (Instance != null && Instance != this)
        {
            Destroy(this);
            return;
        }
        Instance = this;

        foreach (Sound sound in Sounds)
        {
            // Settings are copied once here, so editing a Sound's fields afterwards does not
            // change its source.
            sound.source = gameObject.AddComponent<AudioSource>();
            sound.source.clip = sound.clip;
            sound.source.volume = sound.volume;
            sound.source.pitch = sound.pitch;
            sound.source.loop = sound.loop;
        }
    }

    /// <summary>
    /// Returns the name on success and null when no Sound matches; callers store the result so they
    /// can stop the clip later.
    /// </summary>
    public string Play(string name)
    {
        Sound sound = Sounds.Find(clip => clip.name == name);
        if (sound == null)
        {
            Console.Warn("Audio Clip not found");
            return null;
        }

        sound.source.Play();
        return name;
    }

    public string Stop(string name)
    {
        Sound sound = Sounds.Find(clip => clip.name == name);
        if (sound == null)
        {
            Console.Warn("Audio Clip not found");
            return null;
        }
        
        if (sound.source.isPlaying)
        {
            sound.source.Stop();
        }
        return name;
    }
}
