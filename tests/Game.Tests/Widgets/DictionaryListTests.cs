/*
 * Checks a dictionary of value lists. Values collect under their key, removing an absent value
 * changes nothing, removing the last value drops the key, and removing under an unknown key
 * throws.
 */
using System.Collections.Generic;
using Other;
using Xunit;

namespace Game.Tests.Widgets
{
    public class DictionaryListTests
    {
        [Fact]
        public void ValuesGroupByKeyAndTheKeyGoesWithItsLastValue()
        {
            var lists = new DictionaryList<string, int>();
            lists.Add("a", 1);
            lists.Add("a", 2);
            lists.Add("b", 3);
            Assert.Equal(new[] { 1, 2 }, lists["a"]);

            lists.Remove("a", 1);
            // Removing 9 has no effect, because 9 is not in the list.
            lists.Remove("a", 9);
            Assert.Equal(new[] { 2 }, lists["a"]);
            lists.Remove("a", 2);
            Assert.False(lists.ContainsKey("a"));
            // Key lists only the keys that still hold values.
            Assert.Equal(new[] { "b" }, lists.Key);
            Assert.Throws<KeyNotFoundException>(() => lists.Remove("a", 2));
        }
    }
}
