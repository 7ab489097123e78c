// Stand-in for the Unity engine's GameObject (UnityEngine), written for this project's calls only.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> _components = new List<Component>();
    internal bool _active = true;
    internal bool _dontDestroy;
    internal bool _isPrefab;

    /// <summary>typeof(RectTransform) among the types makes the transform a RectTransform.</summary>
    public GameObject(string name, params Type[] components)
    {
        _name = name;
        Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
        _isPrefab = Engine.PrefabBuild > 0;
        if (!_isPrefab) Engine.Scene.Add(this);
        foreach (Type t in components)
            if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
    }

    /// <summary>
    /// Any int is stored as the layer here, while Unity accepts only 0 to 31 and logs an error for
    /// other values.
    /// </summary>
    public int layer { get; set; }
    public Transform transform => (Transform)_components[0];
    public bool activeSelf => _active;
    public bool activeInHierarchy => _active && ((object)transform._parent == null || transform._parent._gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (_active == value) return;
        bool before = activeInHierarchy;
        _active = value;
        Engine.ActivationChanged(this, before);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>[RequireComponent] types first; outside a build the component is filled and woken at once.</summary>
    public Component AddComponent(Type type)
    {
        foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (Type needed in req.Types)
                if (needed != null && GetComponent(needed) == null) AddComponent(needed);
        if (type == typeof(RectTransform)) return transform as RectTransform ?? Engine.ReplaceTransform(this);
        var component = (Component)Activator.CreateInstance(type, true);
        Attach(component);
        Engine.Added(component);
        return component;
    }

    internal void Attach(Component component)
    {
        component._gameObject = this;
        _components.Add(component);
    }

    public T GetComponent<T>()
    {
        foreach (Component c in _components)
            if (c is T found && !c._destroyed) return found;
        return default(T);
    }

    public Component GetComponent(Type type)
    {
        foreach (Component c in _components)
            if (type.IsInstanceOfType(c) && !c._destroyed) return c;
        return null;
    }

    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        T[] all = GetComponentsInChildren<T>(includeInactive);
        return all.Length > 0 ? all[0] : default(T);
    }

    /// <summary>Depth first, this object included.</summary>
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var found = new List<T>();
        Collect(this, includeInactive, found);
        return found.ToArray();
    }

    private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
    {
        if (!includeInactive && !go.activeInHierarchy) return;
        foreach (Component c in go._components)
            if (c is T t && !c._destroyed) found.Add(t);
        foreach (Transform child in go.transform._children) Collect(child._gameObject, includeInactive, found);
    }

    /// <summary>Calls the named method (private ones too) on every component of this object that has it.</summary>
    public void SendMessage(string methodName, object value = null)
    {
        // When no component has the method, nothing happens here, while Unity's default
        // SendMessage logs an error that no receiver was found.
        foreach (Component c in _components.ToArray())
            if (!c._destroyed) Engine.Call(c, methodName, value == null ? new object[0] : new[] { value });
    }
}
