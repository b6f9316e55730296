using System;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Sets the engine stand-in back before and after each test, puts the difficulty back to its start and drops the
/// handlers that destroyed objects left on the game's static events, as a fresh start of the game would.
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

    protected static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
    }

    protected static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A person as the scenes hold one: pivot at the feet, 1.8 tall.</summary>
    protected static GTAThirdPersonCharacter Person(Vector3 position, bool player = false, float health = 100)
    {
        var go = new GameObject(player ? "Player" : "NPC");
        if (player)
            go.tag = "Player";
        go.transform.position = position;
        go.AddComponent<Rigidbody>();
        var capsule = go.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0, 0.9f, 0);
        capsule.height = 1.8f;
        go.AddComponent<Animator>();
        go.AddComponent<CharLife>().MaxHealth = health;
        go.AddComponent<RagdollHelper>();
        return go.AddComponent<GTAThirdPersonCharacter>();
    }

    /// <summary>A prefab asset built under an inactive root, so no life cycle runs while it is made.</summary>
    protected static GameObject Prefab(string name, Action<GameObject> build = null)
    {
        var go = Child(new GameObject("PrefabRoot"), name);
        go.transform.parent.gameObject.SetActive(false);
        if (build != null)
            build(go);
        return Engine.MakePrefab(go);
    }

    static void Reset()
    {
        Engine.Reset();
        foreach (var type in typeof(CharLife).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, null);
        // A fresh run of the game starts at difficulty 1.
        typeof(CharLife).GetField("_difficultyParam", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 1f);
    }
}
