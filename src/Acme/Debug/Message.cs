namespace Acme.Debug
{
    /// <summary>
    /// A log line with an optional colour, written with the console's rich text colour tag.
    /// </summary>
    public class Message
    {
        public readonly string Text;
        public string Color { get; private set; }

        public Message(string text)
        {
            Text = text;
        }

        public Message Green
        {
            get
            {
                Color = "green";
                return this;
            }
        }

        public override string ToString()
        {
            return Color == null ? Text : "<color=" + Color + ">" + Text + "</color>";
        }

        public void Log()
        {
            UnityEngine.Debug.Log(ToString());
        }
    }
}
