/*
 * Tests of the text produced by JsonData.ToString and JSON.ToJSON: nesting, the switch from object
 * to array, string escaping, culture-independent numbers, enum names and [SkipOnNull].
 */
using System.Globalization;
using Xunit;

namespace fastJSON.Tests {
    public enum Color { Red, Green }

    public class Marked
    {
        [SkipOnNull] public string Skipped;
        public string Plain;
        [SkipOnNull] public string Set { get; set; }
    }

    public class JsonTextTests
    {
        [Fact]
        public void ToStringWritesNestedDataAndTheListWins()
        {
            JsonData list = new JsonData();
            list.Add(1);
            list.Add(new JsonData());
            JsonData inner = new JsonData();
            inner.Add("b", true);
            JsonData data = new JsonData();
            data.Add("a", list);
            data.Add("o", inner);
            data.Add("n", null);
            // An empty JsonData prints as {} and a null value prints as null.
            Assert.Equal("{\"a\":[1,{}],\"o\":{\"b\":true},\"n\":null}", data.ToString());

            // Once the list has an entry, ToString prints only the list and the keyed entries drop
            // out of the text.
            data.Add("x");
            Assert.Equal("[\"x\"]", data.ToString());
        }

        [Fact]
        public void StringsAreEscaped()
        {
            Assert.Equal("\"q\\\" s\\\\ \\b\\f\\n\\r\\t\\u0001 é\"", JSON.ToJSON("q\" s\\ \b\f\n\r\t\u0001 é"));
        }

        [Fact]
        public void NumbersAreInvariantAndEnumsAreNames()
        {
            CultureInfo saved = CultureInfo.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so this catches numbers formatted with
            // the current culture; the finally block restores the saved culture.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try {
                JsonData data = new JsonData();
                data.Add("f", 2.5f);
                data.Add("d", 1.25m);
                data.Add("c", Color.Green);
                Assert.Equal("{\"f\":2.5,\"d\":1.25,\"c\":\"Green\"}", data.ToString());
            } finally {
                CultureInfo.CurrentCulture = saved;
            }
        }

        [Fact]
        public void SkipOnNullLeavesOutOnlyMarkedNullMembers()
        {
            // Fields come before the property; a marked member is left out only while it is null,
            // and the unmarked Plain is written as null.
            Assert.Equal("{\"Plain\":null,\"Set\":\"s\"}", JSON.ToJSON(new Marked { Set = "s" }));
            Assert.Equal("{\"Skipped\":\"k\",\"Plain\":null}", JSON.ToJSON(new Marked { Skipped = "k" }));
        }
    }
}
