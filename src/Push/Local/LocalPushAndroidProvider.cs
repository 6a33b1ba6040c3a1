/*
 * Passes local push requests to native code as named bridge calls: StartPush, StartRepeatPush,
 * StartPushInTime and StopPush. Each call puts the integer id first and the title and message
 * last. Enum ids are cast to int, so both overloads of SendPush and CancelPush make the same call.
 * The bridge is an EditorBridge created in the constructor.
 */
using Extentons.Bridge;
using Extentons.NativeBridge;

namespace Push.Local
{
    public class LocalPushAndroidProvider : ILocalPush
    {
        private const int ID_COUNT = 6;
        
        private readonly INativeBridge _bridge;

        public LocalPushAndroidProvider()
        {
            _bridge = new EditorBridge();
        }

        public void SendPush(LocalPushIDs id, string title, string message, long delay)
        {
            _bridge.Invoke("StartPush", (int) id, delay, title, message);
        }
        
        public void SendPush(int id, string title, string message, long delay)
        {
            _bridge.Invoke("StartPush", id, delay, title, message);
        }

        public void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay)
        {
            // The argument order differs from StartPush: both delays come before the title.
            _bridge.Invoke("StartRepeatPush", (int)id, startDelay, repeatDelay, title, message);

        }

        public void SendPushInHour(LocalPushIDs id, string title, string message, int hour)
        {
            _bridge.Invoke("StartPushInTime", (int)id, hour, title, message);
        }
        
        public void CancelPush(LocalPushIDs id)
        {
            _bridge.Invoke("StopPush", (int) id);
        }
        
        public void CancelPush(int id)
        {
            _bridge.Invoke("StopPush", id);
        }

        public void CancelAllPush()
        {
            // Stops only ids 1 through ID_COUNT, so any larger integer ids stay scheduled.
            for (var i = 1; i <= ID_COUNT; i++)
            {
                _bridge.Invoke("StopPush", i);
            }
        }
    }
}
