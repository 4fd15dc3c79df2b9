using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh world: the stand-in's scene emptied, the game's singletons
/// cleared and an empty persistent-data folder.
/// </summary>
public abstract class World : IDisposable
{
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "trolley-tests", Guid.NewGuid().ToString("N"));

    protected World()
    {
        EngineHost.Reset();
        Steamworks.SteamStandIn.Reset();
        EngineHost.Log = TextWriter.Null;
        ClearSingletons();
        EngineHost.PersistentDataPath = dataPath;
    }

    protected static void ClearSingletons()
    {
        foreach (Type t in typeof(GM_ConfigSystem).Assembly.GetTypes())
        {
            FieldInfo f = t.GetField("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null && !t.ContainsGenericParameters) f.SetValue(null, null);
        }
    }

    /// <summary>Starts the game as the boot scene does and lets the first frame run.</summary>
    protected void Boot()
    {
        BootScene.Build();
        EngineHost.Step();
    }

    /// <summary>A new object with the component, its inspector fields set before it wakes.</summary>
    protected static T Make<T>(string name, params (string field, object value)[] fields) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        T c = go.AddComponent<T>();
        foreach (var (field, value) in fields) EngineHost.SetField(c, field, value);
        go.SetActive(true);
        return c;
    }

    public void Dispose()
    {
        EngineHost.Reset();
        ClearSingletons();
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
