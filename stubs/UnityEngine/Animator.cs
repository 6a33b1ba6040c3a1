// Plain stand-in for the Unity engine, used to build and run the game's scripts outside Unity: the Animator. There is no state machine
// and nothing is animated; the animator holds its parameters (bools, triggers, floats, integers) and the state last played, so code and
// tests can read back what was set. A trigger stays set until ResetTrigger, since no transition consumes it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();

        public float speed { get; set; } = 1f;

        /// <summary>Stand-in only: hash of the state last started by Play (0 before any).</summary>
        public int CurrentStateHash { get; private set; }

        /// <summary>32-bit FNV-1a of the name: the same name always gives the same id.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name ?? "")
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }

        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => _bools[id] = value;
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => _bools.TryGetValue(id, out bool value) && value;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));
        public void SetTrigger(int id) => _bools[id] = true;
        public void ResetTrigger(string name) => ResetTrigger(StringToHash(name));
        public void ResetTrigger(int id) => _bools[id] = false;

        public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
        public void SetFloat(int id, float value) => _floats[id] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => _floats.TryGetValue(id, out float value) ? value : 0f;

        public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
        public void SetInteger(int id, int value) => _ints[id] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => _ints.TryGetValue(id, out int value) ? value : 0;

        public void Play(string stateName) => Play(StringToHash(stateName));
        public void Play(string stateName, int layer) => Play(StringToHash(stateName));
        public void Play(int stateNameHash) => CurrentStateHash = stateNameHash;
        public void Play(int stateNameHash, int layer) => CurrentStateHash = stateNameHash;
    }
}
