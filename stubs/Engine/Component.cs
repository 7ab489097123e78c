// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour (UnityEngine), written for this project's calls only.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject _gameObject;

    public GameObject gameObject => _gameObject;
    public Transform transform => _gameObject.transform;
    public T GetComponent<T>() => _gameObject.GetComponent<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
}

public class Behaviour : Component
{
    internal bool _behaviourEnabled = true;
    internal bool _awoken;
    internal bool _onEnabled;
    internal bool _started;

    /// <summary>A change on an awake, active object sends OnEnable/OnDisable.</summary>
    public bool enabled
    {
        get => _behaviourEnabled;
        set
        {
            if (_behaviourEnabled == value) return;
            _behaviourEnabled = value;
            if (!_awoken || _destroyed || !_gameObject.activeInHierarchy || _onEnabled == value) return;
            _onEnabled = value;
            Engine.Call(this, value ? "OnEnable" : "OnDisable");
        }
    }

    public bool isActiveAndEnabled => _behaviourEnabled && _gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    /// <summary>Runs the routine at once up to its first yield; null when the object is inactive.</summary>
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);

    public Coroutine StartCoroutine(string methodName)
    {
        MethodInfo method = Engine.FindMethod(GetType(), methodName, 0) ?? throw new MissingMethodException(GetType().Name, methodName);
        return Engine.StartRoutine(this, (IEnumerator)method.Invoke(this, null), methodName);
    }

    public void StopCoroutine(Coroutine routine) => routine?.Stop();
    public void StopCoroutine(string methodName) => Engine.StopRoutines(this, c => c._methodName == methodName);
    public void StopAllCoroutines() => Engine.StopRoutines(this, c => true);
}
