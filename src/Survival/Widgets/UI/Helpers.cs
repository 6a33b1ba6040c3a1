using System.Text;

namespace Survival.Widgets.UI
{
    /// <summary>Text helpers of the UI widgets.</summary>
    public static class Helpers
    {
        /// <summary>
        /// Groups the digits by thousands with spaces, counting from the right: "1234567" gives
        /// "1 234 567".
        /// </summary>
        public static string SetSpaces(string value)
        {
            var builder = new StringBuilder();
            for (var i = 0; i < value.Length; i++)
            {
                if (i > 0 && (value.Length - i) % 3 == 0)
                {
                    builder.Append(' ');
                }
                builder.Append(value[i]);
            }
            return builder.ToString();
        }
    }
}
