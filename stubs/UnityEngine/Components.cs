// Stands in for Unity's Animator, ParticleSystem, SpriteRenderer, Camera and audio: they remember
// their state and print what a player would see and hear; nothing is drawn or sounded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<int, string> states;

        /// <summary>
        /// Remembers the state of the layer; layer -1 is the base layer.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Engine.Print($"anim {name} {stateName} {layer}");
            states ??= new Dictionary<int, string>();
            states[Math.Max(layer, 0)] = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(states != null && states.TryGetValue(layerIndex, out string state) ? state : null);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name)
        {
            return state == name;
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Engine.Print($"particles {name} play");
        }

        public void Stop()
        {
            Engine.Print($"particles {name} stop");
        }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
    }

    /// <summary>
    /// A blank clip: only its name and length.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays from Play until the clip's length has passed, unless it loops, or until Stop.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        private bool playing;
        private float startTime;

        public bool isPlaying => playing && (loop || Time.time < startTime + clip.length);

        public void Play()
        {
            Engine.Print("play " + clip.name);
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            Engine.Print("stop " + clip.name);
            playing = false;
        }
    }
}
