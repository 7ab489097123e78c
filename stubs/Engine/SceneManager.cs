// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement), written for this project's calls only.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement;

public struct Scene
{
    public string name { get; internal set; }
    public int buildIndex { get; internal set; }
}

/// <summary>Scenes are the host's build actions; a load switches at the start of a later frame.</summary>
public static class SceneManager
{
    internal static readonly List<string> BuildList = new List<string>();
    internal static readonly Dictionary<string, Action> Builds = new Dictionary<string, Action>();
    private static Scene _active = new Scene { name = "", buildIndex = -1 };
    private static int _pending = -1;
    private static AsyncOperation _operation;

    public static Scene GetActiveScene() => _active;
    public static void LoadScene(string sceneName) => LoadScene(BuildList.IndexOf(sceneName));

    public static void LoadScene(int sceneBuildIndex)
    {
        if (!Known(sceneBuildIndex)) return;
        _pending = sceneBuildIndex;
        _operation = null;
    }

    /// <summary>progress is 0.9 from the next frame on; the switch waits for allowSceneActivation.</summary>
    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
    {
        if (!Known(sceneBuildIndex)) return null;
        _pending = sceneBuildIndex;
        return _operation = new AsyncOperation();
    }

    private static bool Known(int index)
    {
        if (index >= 0 && index < BuildList.Count) return true;
        Debug.LogError("Scene with build index " + index + " is not in the build list.");
        return false;
    }

    internal static void Update()
    {
        AsyncOperation operation = _operation;
        if (_pending < 0) return;
        if (operation != null)
        {
            operation.progress = 0.9f;
            if (!operation.allowSceneActivation) return;
        }
        int index = _pending;
        _pending = -1;
        _operation = null;
        Switch(index);
        if (operation == null) return;
        operation.progress = 1f;
        operation.isDone = true;
    }

    /// <summary>Destroys every root object not kept across loads, builds the new scene, fills blanks, wakes it.</summary>
    private static void Switch(int index)
    {
        foreach (GameObject go in Engine.Scene.ToArray())
            if (!go._destroyed && (object)go.transform._parent == null && !go._dontDestroy) Engine.DestroyNow(go);
        _active = new Scene { name = BuildList[index], buildIndex = index };
        Builds.TryGetValue(_active.name, out Action build);
        Engine.Build(build);
        foreach (GameObject go in Engine.Scene.ToArray())
            if ((object)go.transform._parent == null) Engine.Wake(go);
    }

    internal static void Clear()
    {
        BuildList.Clear();
        Builds.Clear();
        _active = new Scene { name = "", buildIndex = -1 };
        _pending = -1;
        _operation = null;
    }
}
