// Stand-in for the Unity engine's Object base class (UnityEngine), written for this project's calls only.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Object
{
    internal string _name = "";
    internal bool _destroyed;

    public string name
    {
        get => this is Component c && (object)c._gameObject != null ? c._gameObject._name : _name;
        set { if (this is Component c && (object)c._gameObject != null) c._gameObject._name = value; else _name = value; }
    }

    /// <summary>Copies an object tree into the active scene; for a component, returns the copy's counterpart.</summary>
    public static T Instantiate<T>(T original) where T : Object
    {
        if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
        if (original is GameObject go) return (T)(Object)Engine.Clone(go, null);
        if (original is Component c)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Engine.Clone(c._gameObject, map);
            return (T)map[c];
        }
        var copy = (T)original.MemberwiseClone();
        copy._destroyed = false;
        return copy;
    }

    /// <summary>Queued; the object goes at the end of the frame.</summary>
    public static void Destroy(Object obj)
    {
        if (obj != null) Engine.DestroyQueue.Add(obj);
    }

    public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

    public static void DontDestroyOnLoad(Object target)
    {
        GameObject go = target as GameObject ?? (target as Component)?._gameObject;
        if (go == null) return;
        while ((object)go.transform._parent != null) go = go.transform._parent._gameObject;
        go._dontDestroy = true;
    }

    public static T FindObjectOfType<T>() where T : Object
    {
        foreach (T found in Engine.FindAll<T>()) return found;
        return null;
    }

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = (object)a == null || a._destroyed, bNull = (object)b == null || b._destroyed;
        return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
    }

    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
    public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    /// <summary>
    /// Uses the short type name, as in "Player (GameObject)", while Unity gives the
    /// namespace-qualified name, "Player (UnityEngine.GameObject)".
    /// </summary>
    public override string ToString() => name + " (" + GetType().Name + ")";
}
