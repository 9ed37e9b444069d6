/*
 * Builds a JsonData from keyed entries and positional lists, prints its JSON, turns it into a
 * Shape with ToObject, prints the filled members, then writes the Shape back out with JSON.ToJSON.
 */
using System;
using System.Collections.Generic;
using fastJSON;

public class Point { public int X; public int Y; }

public class Shape
{
    public string Name;
    public float Scale;
    public List<string> Tags;
    public Point Origin;
    [SkipOnNull] public string Note;
}

public static class Program
{
    public static void Main()
    {
        // tags holds only positional entries and origin only keyed ones, so they fill Shape's list
        // Tags and its Point Origin.
        JsonData tags = new JsonData();
        tags.Add("red");
        tags.Add("round");
        JsonData origin = new JsonData();
        origin.Add("X", 3);
        origin.Add("Y", 4);
        JsonData data = new JsonData();
        data.Add("Name", "circle");
        data.Add("Scale", 2.5f);
        data.Add("Tags", tags);
        data.Add("Origin", origin);
        Console.WriteLine(data.ToString());

        Shape shape = data.ToObject<Shape>();
        Console.WriteLine("Name={0} Scale={1} Tags={2} Origin=({3},{4})",
            shape.Name, shape.Scale, string.Join("|", shape.Tags), shape.Origin.X, shape.Origin.Y);

        // Note is null and marked [SkipOnNull], so it is left out.
        Console.WriteLine(JSON.ToJSON(shape));
    }
}
