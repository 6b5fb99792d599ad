// The tests' helper: starts the game afresh, as a new run of the example, and plays its input lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    static StringWriter console;
    static Dictionary<FieldInfo, object> firstValues;

    /// <summary>
    /// Every static of the engine and the scripts back to a new run's (collections new and empty), then the example's start
    /// </summary>
    public static void Start(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        // Read once, on the first Start, so these are a fresh run's values. Constants and readonly
        // fields are skipped because they cannot be set. Fields of open generic types are skipped
        // because they cannot be read without type arguments.
        firstValues ??= new[] { typeof(GameManager), typeof(Engine) }.SelectMany(t => t.Assembly.GetTypes())
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.DeclaringType.IsGenericTypeDefinition).ToDictionary(f => f, f => f.GetValue(null));
        foreach (var (field, value) in firstValues)
        {
            // The first run's arrays and collections are the same objects that run went on to
            // fill, so each gets a new empty one. An array is rebuilt at its first length. A
            // collection needs a parameterless constructor.
            field.SetValue(null, value is Array array ? Array.CreateInstance(array.GetType().GetElementType(), array.Length)
                : value is IEnumerable and not string ? Activator.CreateInstance(value.GetType()) : value);
        }
        // A new writer each run, so Output holds only this run's text.
        Console.SetOut(console = new StringWriter());
        Application.platform = platform;
        Program.Start();
    }

    /// <summary>
    /// Plays the lines and gives what the console printed meanwhile
    /// </summary>
    public static string Play(params string[] lines)
    {
        // Marks where this call's text begins, so earlier output is left out.
        int from = console.GetStringBuilder().Length;
        foreach (string line in lines)
        {
            Program.Line(line);
        }
        return console.ToString().Substring(from);
    }

    public static string Output => console.ToString();

    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    public static T Get<T>(string name) => Find(name).GetComponent<T>();

    /// <summary>
    /// Where a camera shows a world point on the screen, as "X Y"
    /// </summary>
    public static string On(string camera, Vector3 world)
    {
        Vector3 p = Get<Camera>(camera).WorldToScreenPoint(world);
        return string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.x, p.y);
    }

    public static string Over(float x, float z) => On("TopViewCam", new Vector3(x, 0, z));

    /// <summary>
    /// Home, then the game scene with Map1 chosen
    /// </summary>
    public static void ChooseMap()
    {
        Start();
        Play("click Play", "click Map1");
    }

    /// <summary>
    /// Map1 chosen and its track laid up to the environment panel
    /// </summary>
    public static void Environment()
    {
        ChooseMap();
        Play("click Next", "frames 1");
    }
}
