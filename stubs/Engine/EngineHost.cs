// Stand-in only (no Unity counterpart): the host's handle on the engine stand-in: reset, scenes, prefabs, frames, input.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class EngineHost
{
    /// <summary>Forgets every object, prefab, scene, coroutine, touch, preference (in memory) and the time.</summary>
    public static void Reset(string persistentDataPath)
    {
        Engine.Clear();
        Resources.Clear();
        SceneManager.Clear();
        Input.Clear();
        PlayerPrefs.Clear();
        Time.Reset();
        Application.targetFrameRate = -1;
        Application.persistentDataPath = persistentDataPath;
    }

    public static void SetBuildList(params string[] sceneNames)
    {
        SceneManager.BuildList.Clear();
        SceneManager.BuildList.AddRange(sceneNames);
    }

    public static void RegisterScene(string sceneName, Action build) => SceneManager.Builds[sceneName] = build;

    /// <summary>Builds a prefab root outside the scene, fills its blank fields and registers it for Resources.Load.</summary>
    public static GameObject RegisterPrefab(string resourcePath, Action<GameObject> build)
    {
        GameObject root = null;
        Engine.PrefabBuild++;
        try
        {
            Engine.Build(() =>
            {
                root = new GameObject(resourcePath?.Substring(resourcePath.LastIndexOf('/') + 1) ?? "Prefab");
                build?.Invoke(root);
            });
        }
        finally { Engine.PrefabBuild--; }
        Engine.Prefabs.Add(root);
        if (resourcePath != null) Resources.Prefabs[resourcePath] = root;
        return root;
    }

    public static void Step(float frameSeconds = 1f / 60f) => Engine.Step(frameSeconds);

    /// <summary>Frames of frameSeconds until that much unscaled time has passed.</summary>
    public static void Run(float seconds, float frameSeconds = 1f / 60f)
    {
        for (double passed = 0; passed < seconds - 1e-6; passed += frameSeconds) Engine.Step(frameSeconds);
    }

    public static void Tap(Vector2 screenPosition) => Input.Tap(screenPosition);

    public static void SetApplicationPause(bool paused)
    {
        foreach (GameObject go in Engine.Scene.ToArray())
            if (!go._destroyed && go.activeInHierarchy)
                foreach (Component c in go._components.ToArray())
                    if (c is Behaviour b && b._awoken && !b._destroyed) Engine.Call(b, "OnApplicationPause", paused);
    }

    /// <summary>The application quits normally: the engine writes PlayerPrefs to disk.</summary>
    public static void Quit() => PlayerPrefs.Save();

    /// <summary>Every live scene object, inactive and kept-across-loads ones included; prefabs are not.</summary>
    public static IEnumerable<GameObject> SceneObjects => Engine.Scene.FindAll(go => !go._destroyed);
}
