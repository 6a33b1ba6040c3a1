/*
 * Plays clips on the attached AudioSource as one-shots, so clips can overlap, and records the name
 * of the last clip started. Null clips are ignored, and PlayConsume plays the serialized consume
 * clip.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Other
{
    [RequireComponent(typeof(AudioSource))]
    public class AudioPlayer : MonoBehaviour
    {
        public string ClipName { get; private set; }
        public bool IsPlay => _source.isPlaying;
        
        [SerializeField] private AudioClip _consume;
        private AudioSource _source;

        public void Awake()
        {
            _source = GetComponent<AudioSource>();
        }

        public void Play(AudioClip clip)
        {
           if(clip != null)
           {
               ClipName = clip.name;
               _source.PlayOneShot(clip);
           }
        }

        public void PlayConsume() => Play(_consume);
    }
}
