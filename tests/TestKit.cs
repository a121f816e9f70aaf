using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its scene in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The one shared helper for building objects. Every test class derives from it: each test starts
/// with an empty scene and its own persistent data folder.
/// </summary>
public abstract class TestKit
{
    protected TestKit()
    {
        EngineHost.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        EngineHost.Reset();
    }

    /// <summary>Makes an inactive GameObject with a component; activate it (or its root) to wake it.</summary>
    public static T Make<T>(string name = null, GameObject parent = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    // region framework

    // region dress-up

    // region make-up

    // region payments

    // region locks

    // region promo
}
