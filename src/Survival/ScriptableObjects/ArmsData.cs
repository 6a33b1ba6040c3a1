using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.ScriptableObjects
{
    /// <summary>
    /// Sounds of the tools held in hand, by the tool's item uid.
    /// </summary>
    public class ArmsData
    {
        [Serializable]
        public class Clips
        {
            public string Uid;
            public List<AudioClip> In = new List<AudioClip>();
            public List<AudioClip> Out = new List<AudioClip>();
            public List<AudioClip> Action = new List<AudioClip>();
            public List<AudioClip> Attack = new List<AudioClip>();
        }

        public List<Clips> Arms = new List<Clips>();

        /// <summary>
        /// Returns null for a tool that has no sounds.
        /// </summary>
        public Clips Get(string uid)
        {
            return Arms.Find(a => a.Uid == uid);
        }
    }
}
