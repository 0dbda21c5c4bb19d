using System;
using UnityEngine;
using Xunit;

// The engine's scene is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a new run on a fresh machine and builds the objects its job looks up.
public abstract class GameTest
{
    protected GameTest() => Host.Reset();

    protected static GameObject Make(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    protected static T Make<T>(string name, GameObject parent = null) where T : Component => Make(name, parent).AddComponent<T>();
}
