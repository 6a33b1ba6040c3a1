/*
 * Each call first updates Scheduled, then logs, then forwards to ILocalPush. Scheduled therefore
 * mirrors only the pushes sent or cancelled through this controller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Push.Local
{
    /// <summary>
    /// Hands pushes to the platform's ILocalPush, keeps the scheduled ones by id and logs them.
    /// </summary>
    public class LocalPushController
    {
        public class ScheduledPush
        {
            public string Title;
            public string Text;
            public long Seconds;
        }

        private readonly ILocalPush _push;

        public readonly Dictionary<int, ScheduledPush> Scheduled = new Dictionary<int, ScheduledPush>();

        public LocalPushController(ILocalPush push)
        {
            _push = push;
        }

        public void SendPush(int id, string title, string text, long seconds)
        {
            // Sending again under the same id replaces the earlier entry.
            Scheduled[id] = new ScheduledPush { Title = title, Text = text, Seconds = seconds };
            Debug.Log("[LocalPush] send " + id + " in " + seconds + " s: " + title + " - " + text);
            _push.SendPush(id, title, text, seconds);
        }

        public void CancelPush(int id)
        {
            // Removing an id that is not scheduled does nothing; the cancel is still forwarded.
            Scheduled.Remove(id);
            Debug.Log("[LocalPush] cancel " + id);
            _push.CancelPush(id);
        }
    }
}
