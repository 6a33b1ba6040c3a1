// Plain stand-in for the Unity engine, used to build and run the game's scripts outside Unity: audio clips, audio sources and the
// audio mixer. Nothing is heard: an AudioSource keeps its playing state over game time (Time.time), so isPlaying is true from
// Play/PlayOneShot until the clip's length has passed (forever for a looping clip), stops at Pause/Stop and resumes at UnPause.
// A source with playOnAwake and a clip starts playing at the first frame it is active and enabled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        /// <summary>Seconds: samples (per channel) over frequency.</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        private static readonly List<AudioSource> _waking = new List<AudioSource>();

        private float _volume = 1f;
        private bool _paused;
        private float _pausedAt;
        private float _pausedTotal;
        private bool _mainPlaying;
        private float _mainStart;
        private float _seek;
        private readonly List<float> _oneShotEnds = new List<float>();

        private AudioSource()
        {
            _waking.Add(this);
        }

        public AudioClip clip { get; set; }
        public float volume { get => _volume; set => _volume = Mathf.Clamp01(value); }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>Stand-in only: the clip last started by Play or PlayOneShot, and how many clips were started.</summary>
        public AudioClip LastPlayed { get; private set; }
        public int PlayedCount { get; private set; }

        // Game time with the paused stretches left out.
        private float Clock => (_paused ? _pausedAt : Time.time) - _pausedTotal;

        private bool MainActive => _mainPlaying && clip != null && (loop || Clock - _mainStart < Duration(clip));

        public bool isPlaying => isActiveAndEnabled && !_paused && (MainActive || _oneShotEnds.Any(end => end > Clock));

        /// <summary>Playback position in seconds of the clip; set while stopped, it is where the next Play starts.</summary>
        public float time
        {
            get
            {
                if (!MainActive) return 0f;
                float elapsed = (Clock - _mainStart) * Math.Abs(pitch);
                return loop && clip.length > 0f ? elapsed % clip.length : elapsed;
            }
            set
            {
                if (MainActive) _mainStart = Clock - value / Speed;
                else _seek = value;
            }
        }

        private float Speed => Math.Abs(pitch) > 1e-6f ? Math.Abs(pitch) : 1e-6f;

        private float Duration(AudioClip c) => c.length / Speed;

        public void Play()
        {
            UnPause();
            _mainPlaying = true;
            _mainStart = Clock - _seek / Speed;
            _seek = 0f;
            Played(clip);
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            _oneShotEnds.RemoveAll(end => end <= Clock);
            _oneShotEnds.Add(Clock + Duration(clip));
            Played(clip);
        }

        public void Stop()
        {
            UnPause();
            _mainPlaying = false;
            _oneShotEnds.Clear();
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

        private static void WakeNewSources()
        {
            foreach (AudioSource source in _waking.ToArray())
            {
                if (source._destroyed) _waking.Remove(source);
                else if (source.isActiveAndEnabled)
                {
                    _waking.Remove(source);
                    if (source.playOnAwake && source.clip != null) source.Play();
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
        private readonly Dictionary<string, float> _defaults = new Dictionary<string, float>();

        /// <summary>Stand-in only: declares an exposed parameter with its snapshot value.</summary>
        public void Expose(string name, float value)
        {
            _defaults[name] = value;
            _values[name] = value;
        }

        public bool SetFloat(string name, float value)
        {
            if (!_values.ContainsKey(name)) return false;
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);

        /// <summary>Back to the snapshot value.</summary>
        public bool ClearFloat(string name)
        {
            if (!_defaults.TryGetValue(name, out float value)) return false;
            _values[name] = value;
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; set; }
    }
}
