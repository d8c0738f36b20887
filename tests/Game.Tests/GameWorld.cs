using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the game for one test: an empty data folder, an empty engine and no static state
/// left from an earlier test. Restart() starts the game again on the same data folder. An exception
/// the engine caught in a script (logged, as Unity does) fails the test when the world is disposed.
/// </summary>
public sealed class GameWorld : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    public GameWorld()
    {
        Start();
    }

    public void Restart()
    {
        ThrowIfAScriptThrew();
        Start();
    }

    void Start()
    {
        ClearStatics(typeof(Game).Assembly);
        ClearStatics(typeof(IxviRo).Assembly);
        Engine.Reset(DataPath);
    }

    /// <summary>What a new process would have: the singletons and events of the game and of the SDK stand-ins unset.</summary>
    static void ClearStatics(Assembly assembly)
    {
        foreach (Type type in assembly.GetTypes())
        {
            if (type.Namespace == "UnityEngine" || type.IsGenericTypeDefinition) continue;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
            }
        }
    }

    public void Dispose()
    {
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        ThrowIfAScriptThrew();
    }

    static void ThrowIfAScriptThrew()
    {
        string error = Engine.log.Find(l => l.StartsWith("Exception: "));
        if (error != null) throw new Xunit.Sdk.XunitException("A script threw: " + error);
    }
}
