// Plain stand-in for the Unity engine: audio clips, sources (nothing is heard; they keep their playing state) and the mixer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        /// <summary>Seconds: samples (per channel) over frequency.</summary>
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> _waking = new List<AudioSource>();

        private bool _paused;
        private bool _mainPlaying;
        private float _mainStart;
        private float _oneShotsEnd;

        private AudioSource()
        {
            _waking.Add(this);
        }

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        private bool MainActive => _mainPlaying && clip != null && (loop || Time.time - _mainStart < clip.length);

        public bool isPlaying => isActiveAndEnabled && !_paused && (MainActive || _oneShotsEnd > Time.time);

        public void Play()
        {
            _paused = false;
            _mainPlaying = true;
            _mainStart = Time.time;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            _oneShotsEnd = Math.Max(_oneShotsEnd, Time.time + clip.length);
        }

        public void Pause() => _paused = true;

        public void UnPause() => _paused = false;

        internal static void Reset() => _waking.Clear();

        // Play on awake: a new source starts its clip at the first frame it is active and enabled.
        internal static void WakeNewSources()
        {
            foreach (AudioSource source in _waking.ToArray())
            {
                if (source._destroyed) _waking.Remove(source);
                else if (source.isActiveAndEnabled)
                {
                    _waking.Remove(source);
                    if (source.clip != null) source.Play();
                }
            }
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Holds the exposed parameters (declared with the stand-in's Expose); unknown names are refused, as in Unity.</summary>
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        /// <summary>Stand-in only: declares an exposed parameter with its snapshot value.</summary>
        public void Expose(string name, float value)
        {
            _values[name] = value;
        }

        public bool SetFloat(string name, float value)
        {
            if (!_values.ContainsKey(name)) return false;
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}
