using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Sets the engine stand-in back before and after each test, and drops the handlers that destroyed objects left on the
/// game's static events, as a fresh start of the game would.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        Reset();
    }

    public void Dispose()
    {
        Reset();
    }

    static void Reset()
    {
        Engine.Reset();
        foreach (var type in typeof(CharLife).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, null);
    }
}
