using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for a test: an empty world and fresh prefs for each test, the stand-ins' printed output
/// captured, and the inspector's values set before a component wakes.
/// </summary>
public abstract class HostTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected HostTest() {
        Engine.Reset();
        Console.SetOut(output);
    }

    public void Dispose() {
        Console.SetOut(console);
        Directory.Delete(Application.persistentDataPath, true);
    }

    protected string Output { get { return output.ToString(); } }

    protected static T Add<T>(string name = null) where T : Component {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    /// <summary>Adds T to a new object with the inspector's values set before Awake.</summary>
    protected static T Scene<T>(Action<T> inspector, Transform parent = null) where T : Component {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        go.transform.SetParent(parent, false);
        T c = go.AddComponent<T>();
        inspector(c);
        go.SetActive(true);
        return c;
    }

    /// <summary>Sets a field the inspector sets (public or [SerializeField]).</summary>
    protected static void Set(object target, string field, object value) {
        Field(target.GetType(), field).SetValue(target, value);
    }

    protected static T Get<T>(object target, string field) {
        return (T)Field(target.GetType(), field).GetValue(target);
    }

    static FieldInfo Field(Type type, string name) {
        for (Type t = type; t != null; t = t.BaseType) {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) {
                return f;
            }
        }
        throw new MissingFieldException(type.Name, name);
    }
}
