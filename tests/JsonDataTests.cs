/*
 * xUnit tests of how JsonData behaves: keyed entries beside a positional list, typed getters,
 * filling objects by member name, merging and cloning. Inputs are built with Add, and object
 * results are often compared through their JSON.ToJSON text. The Color enum used by Target is
 * declared with the text tests in the same namespace.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace fastJSON.Tests {
    public class Inner { public int V; }

    public class Target
    {
        public string S;
        public int I;
        public float F;
        public bool B;
        public Color C;
        public List<string> Names;
        public int[] Numbers;
        public Inner Child;
        public List<Inner> Children;
        /// <summary>
        /// Kept has an initial value and gets no key in FillingObjects, which shows that members
        /// without a matching key are left alone.
        /// </summary>
        public string Kept = "kept";
    }

    public struct Pair { public int A; }

    public class JsonDataTests
    {
        [Fact]
        public void KeyedEntries()
        {
            JsonData data = new JsonData();
            data.Add("k", 1);
            // A second Add under the same key replaces the first, so data["k"] reads 2.
            data.Add("k", 2);
            data["s"] = "v";
            Assert.Equal(2, data["k"]);
            Assert.Equal("v", data["s"]);
            Assert.Null(data["missing"]);
            Assert.Null(data.GetValue("missing"));
            data.RemoveKey("k");
            Assert.False(data.ContainsKey("k"));
            Assert.True(data.ContainsKey("s"));
            // Init is expected to clear both the keyed entries and the list entry added just
            // before.
            data.Add("x");
            data.Init();
            Assert.False(data.ContainsKey("s"));
            Assert.Equal(0, data.Count);
        }

        [Fact]
        public void TheList()
        {
            JsonData data = new JsonData();
            data.Add("key", 9);
            // A null added to the list is expected to be dropped: Count is 2 and index 0 holds
            // "a".
            data.Add(null);
            data.Add("a");
            data.Add(5);
            Assert.Equal(2, data.Count);
            Assert.Equal("a", data[0]);
            Assert.Equal(5, data[1]);
            Assert.Null(data[2]);
            Assert.Null(data["a"]);
        }

        [Fact]
        public void TypedReads()
        {
            JsonData inner = new JsonData();
            JsonData data = new JsonData();
            data.Add("s", "text");
            data.Add("i", 7);
            data.Add("l", 8L);
            data.Add("f", 1.5f);
            data.Add("fs", "3");
            data.Add("b", true);
            data.Add("o", inner);
            Assert.Equal("text", data.GetString("s"));
            Assert.Equal(7, data.GetInt("i"));
            Assert.Equal(8L, data.GetLong("l"));
            // GetLong widens an int, and GetFloat accepts both the int 7 and the numeric string
            // "3".
            Assert.Equal(7L, data.GetLong("i"));
            Assert.Equal(1.5f, data.GetFloat("f"));
            Assert.Equal(7f, data.GetFloat("i"));
            Assert.Equal(3f, data.GetFloat("fs"));
            Assert.True(data.GetBool("b"));
            Assert.Same(inner, data.GetObject("o"));
            Assert.Same(inner, data.GetArray("o"));

            // A type mismatch throws InvalidDataException whose message names the key; a missing
            // key gives null from the reference getters but throws from GetInt.
            Assert.Contains("s", Assert.Throws<InvalidDataException>(() => data.GetInt("s")).Message);
            Assert.Throws<InvalidDataException>(() => data.GetString("i"));
            Assert.Throws<InvalidDataException>(() => data.GetObject("s"));
            Assert.Throws<InvalidDataException>(() => data.GetBool("s"));
            Assert.Null(data.GetString("missing"));
            Assert.Null(data.GetObject("missing"));
            Assert.Throws<InvalidDataException>(() => data.GetInt("missing"));
        }

        [Fact]
        public void FillingObjects()
        {
            JsonData names = new JsonData();
            names.Add("x");
            names.Add("y");
            JsonData numbers = new JsonData();
            numbers.Add(1);
            numbers.Add(2);
            JsonData child = new JsonData();
            child.Add("V", 3);
            JsonData children = new JsonData();
            children.Add(child);
            JsonData data = new JsonData();
            data.Add("S", "s");
            data.Add("I", 4);
            // The int 5 goes into the float F, and the string "Green" goes into the enum C by
            // name.
            data.Add("F", 5);
            data.Add("B", true);
            data.Add("C", "Green");
            data.Add("Names", names);
            data.Add("Numbers", numbers);
            data.Add("Child", child);
            data.Add("Children", children);

            Target t = data.ToObject<Target>();
            Assert.Equal("s", t.S);
            Assert.Equal(4, t.I);
            Assert.Equal(5f, t.F);
            Assert.True(t.B);
            Assert.Equal(Color.Green, t.C);
            Assert.Equal(new List<string> { "x", "y" }, t.Names);
            Assert.Equal(new[] { 1, 2 }, t.Numbers);
            Assert.Equal(3, t.Child.V);
            Assert.Equal(3, Assert.Single(t.Children).V);
            Assert.Equal("kept", t.Kept);

            JsonData nulls = new JsonData();
            // Null values for list, array and object members are expected to give null members
            // without throwing.
            nulls.Add("Names", null);
            nulls.Add("Numbers", null);
            nulls.Add("Child", null);
            Target empty = nulls.ToObject<Target>();
            Assert.Null(empty.Names);
            Assert.Null(empty.Numbers);
            Assert.Null(empty.Child);

            // The static ToObject and FillObject on an existing instance must give the same JSON
            // as the instance ToObject.
            Assert.Equal(JSON.ToJSON(t), JSON.ToJSON(JsonData.ToObject<Target>(data)));
            Target existing = new Target();
            data.FillObject(existing);
            Assert.Equal(JSON.ToJSON(t), JSON.ToJSON(existing));

            Assert.Throws<InvalidDataException>(() => data.ToObject<Pair>());
            data.Add("I", "four");
            Assert.Throws<InvalidDataException>(() => data.ToObject<Target>());
            Assert.Throws<ArgumentNullException>(() => JsonData.ToObject<Target>(null));
        }

        [Fact]
        public void MergeFromAndClone()
        {
            JsonData data = new JsonData();
            data.Add("a", 1);
            data.Add("b", 2);
            data.Add("x");
            JsonData from = new JsonData();
            from.Add("a", 3);
            from.Add("y");
            // MergeFrom overwrites matching keys (a becomes 3), keeps the rest (b) and appends
            // list entries (y after x); a null source changes nothing.
            data.MergeFrom(from);
            data.MergeFrom(null);
            // Data exposes the keyed entries alone, while ToString prints the list because the
            // list is not empty.
            Assert.Equal("{\"a\":3,\"b\":2}", JSON.ToJSON(data.Data));
            Assert.Equal("[\"x\",\"y\"]", data.ToString());

            // The copy's text is an object, so Clone is expected to carry the keyed entries and
            // not data's list; adding to the copy leaves data unchanged.
            JsonData copy = data.Clone();
            copy.Add("c", 4);
            Assert.Equal("{\"a\":3,\"b\":2,\"c\":4}", copy.ToString());
            Assert.False(data.ContainsKey("c"));

            JsonData listCopy = JsonData.Clone(from.Clone());
            Assert.Equal("{\"a\":3}", listCopy.ToString());
            // With no keys left, the clone carries the list instead, and appending z to it leaves
            // from with one entry.
            from.RemoveKey("a");
            listCopy = JsonData.Clone(from);
            listCopy.Add("z");
            Assert.Equal("[\"y\",\"z\"]", listCopy.ToString());
            Assert.Equal(1, from.Count);
        }
    }
}
