using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in's state is shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared scene and cleared PlayerPrefs, and reads what the game logs.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    protected readonly StringWriter log = new StringWriter();

    protected SceneTest()
    {
        Engine.Clear();
        PlayerPrefs.DeleteAll();
        MNPopup.Current = null;
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    /// <summary>A new object holding T, under parent if one is given.</summary>
    protected static T Make<T>(GameObject parent = null, string name = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        if (parent != null) go.transform.parent = parent.transform;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}
