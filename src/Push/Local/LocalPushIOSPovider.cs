/*
 * Implements the local push interface with empty bodies, so scheduling and cancelling have no
 * effect. The constructor calls the empty Initialize.
 */
namespace Push.Local
{
    public class LocalPushIOSPovider : ILocalPush
    {
        public LocalPushIOSPovider()
        {
            Initialize();
        }

        public void SendPush(LocalPushIDs id, string title, string message, long delay)
        {
        }

        public void SendPush(int id, string title, string message, long delay)
        {
            // The given id is dropped; every integer-id push goes to LocalPushIDs.First, whose
            // overload is also empty.
            SendPush(LocalPushIDs.First, title, message, delay);
        }

        public void SendRepeatPush(LocalPushIDs id, string title, string message, long startDelay, long repeatDelay)
        {
           
        }

        public void SendPushInHour(LocalPushIDs id, string title, string message, int hour)
        {
          
        }
        
        public void CancelPush(LocalPushIDs id)
        {
            
        }

        public void CancelPush(int id)
        {
        }
        
        public void CancelAllPush()
        {
      
        }

        public void Initialize()
        {
        }
    }
}
