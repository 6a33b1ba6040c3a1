/*
 * Schedules, repeats and cancels local notifications, addressed either by LocalPushIDs or by a
 * plain int id. Delays are longs, and SendPushInHour takes an hour.
 */
namespace Push.Local
{
    /// <summary>The platform's local push service.</summary>
    public interface ILocalPush
    {
        void SendPush(LocalPushIDs id, string title, string message, long delay);

        void SendPush(int id, string title, string message, long delay);

        void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay);

        void SendPushInHour(LocalPushIDs id, string title, string message, int hour);

        void CancelPush(LocalPushIDs id);

        void CancelPush(int id);

        void CancelAllPush();
    }
}
