// Plain stand-in for the Unity engine: the Animator. There is no state machine and nothing is animated; it holds its bools.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();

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

        public void SetBool(int id, bool value) => _bools[id] = value;
    }
}
