// Plain stand-in for the Unity engine: audio clips, sources (nothing is heard; they keep their playing state) and the mixer.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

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
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public sealed class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> _waking = new List<AudioSource>();

        private bool _paused;
        private float _pausedAt;
        private float _pausedTotal;
        private bool _mainPlaying;
        private float _mainStart;
        private readonly List<float> _oneShotEnds = new List<float>();

        private AudioSource()
        {
            _waking.Add(this);
        }

        public AudioClip clip { get; set; }
        public bool loop { get; set; }

        /// <summary>Stand-in only: the clip last started by Play or PlayOneShot, and how many clips were started.</summary>
        public AudioClip LastPlayed { get; private set; }
        public int PlayedCount { get; private set; }

        // Game time with the paused stretches left out.
        private float Clock => (_paused ? _pausedAt : Time.time) - _pausedTotal;

        private bool MainActive => _mainPlaying && clip != null && (loop || Clock - _mainStart < clip.length);

        public bool isPlaying => isActiveAndEnabled && !_paused && (MainActive || _oneShotEnds.Any(end => end > Clock));

        public void Play()
        {
            UnPause();
            _mainPlaying = true;
            _mainStart = Clock;
            Played(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            _oneShotEnds.RemoveAll(end => end <= Clock);
            _oneShotEnds.Add(Clock + clip.length);
            Played(clip);
        }

        public void Pause()
        {
            if (_paused) return;
            _pausedAt = Time.time;
            _paused = true;
        }

        public void UnPause()
        {
            if (!_paused) return;
            _pausedTotal += Time.time - _pausedAt;
            _paused = false;
        }

        private void Played(AudioClip c)
        {
            if (c == null) return;
            LastPlayed = c;
            PlayedCount++;
        }

#pragma warning disable CA2255 // the stand-in's own hook into its frame loop
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void HookIntoLoop()
        {
            Engine.BeforeUpdate += WakeNewSources;
            Engine.Resetting += () => _waking.Clear();
        }

        // Play on awake: a new source starts its clip at the first frame it is active and enabled.
        private static void WakeNewSources()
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
