namespace Acme.Debug
{
    /// <summary>
    /// A log line, green when asked, written with the console's rich text colour tag.
    /// </summary>
    public class Message
    {
        private readonly string _text;
        private bool _green;

        public Message(string text)
        {
            _text = text;
        }

        public Message Green
        {
            get
            {
                _green = true;
                return this;
            }
        }

        public void Log()
        {
            UnityEngine.Debug.Log(_green ? "<color=green>" + _text + "</color>" : _text);
        }
    }
}
