using System.Collections.Generic;
using Other;
using Survival.ScriptableObjects;
using UnityEngine;

namespace Survival.Activities
{
    /// <summary>
    /// Base of the activities with a tool in hand: plays a random clip of the held tool's kind
    /// (in, out, action, attack) through the player's AudioPlayer.
    /// </summary>
    public class AudioActivity
    {
        private readonly ArmsData _armsData;
        private readonly AudioPlayer _audioPlayer;
        private ArmsData.Clips _clips;

        protected AudioActivity(ArmsData armsData, AudioPlayer audioPlayer)
        {
            _armsData = armsData;
            _audioPlayer = audioPlayer;
        }

        /// <summary>
        /// Takes the clips of the tool with this uid; a tool without clips plays nothing.
        /// </summary>
        protected void UpdateAudioData(string uid)
        {
            _clips = _armsData.Get(uid);
        }

        protected void PlayRandomInAudio()
        {
            PlayRandom(_clips?.In);
        }

        protected void PlayRandomOutAudio()
        {
            PlayRandom(_clips?.Out);
        }

        protected void PlayRandomActionAudio()
        {
            PlayRandom(_clips?.Action);
        }

        protected void PlayRandomAttack()
        {
            PlayRandom(_clips?.Attack);
        }

        private void PlayRandom(List<AudioClip> clips)
        {
            if (clips == null || clips.Count == 0)
            {
                return;
            }

            _audioPlayer.Play(clips[Random.Range(0, clips.Count)]);
        }
    }
}
