// Stand-in for the Unity engine's inner workings (object lists, lifecycle calls, blank fields, copies, frames), written for this project's calls only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UnityEngine;

internal static class Engine
{
    internal static readonly List<GameObject> Scene = new List<GameObject>();
    internal static readonly List<GameObject> Prefabs = new List<GameObject>();
    internal static readonly List<Object> DestroyQueue = new List<Object>();
    internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
    internal static List<Component> PendingFill = new List<Component>();
    internal static int PrefabBuild, Suspend, Pass;

    private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
    private static readonly Dictionary<Type, List<FieldInfo>> _serialized = new Dictionary<Type, List<FieldInfo>>();
    private static readonly Dictionary<Type, List<FieldInfo>> _copied = new Dictionary<Type, List<FieldInfo>>();

    #region Lifecycle

    internal static MethodInfo FindMethod(Type type, string name, int parameters)
    {
        if (_methods.TryGetValue((type, name, parameters), out MethodInfo found)) return found;
        for (Type t = type; t != null && found == null; t = t.BaseType)
            found = Array.Find(t.GetMethods(Declared), m => m.Name == name && m.GetParameters().Length == parameters);
        return _methods[(type, name, parameters)] = found;
    }

    /// <summary>Calls a method by name (private and inherited too); a returned IEnumerator runs as a coroutine.</summary>
    internal static bool Call(object target, string name, params object[] args)
    {
        MethodInfo method = FindMethod(target.GetType(), name, args.Length);
        if (method == null && args.Length == 1)
        {
            method = FindMethod(target.GetType(), name, 0);
            args = new object[0];
        }
        if (method == null) return false;
        object result = null;
        try { result = method.Invoke(target, args); }
        catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        if (result is IEnumerator routine && target is MonoBehaviour owner) StartRoutine(owner, routine, name);
        return true;
    }

    internal static void Added(Component component)
    {
        PendingFill.Add(component);
        if (Suspend > 0) return;
        Suspend++;
        try { FillPending(); }
        finally { Suspend--; }
        Wake(component._gameObject);
    }

    /// <summary>Awake, then OnEnable, for each behaviour of an active object and its children that still needs them.</summary>
    internal static void Wake(GameObject go)
    {
        if (Suspend > 0 || go._destroyed || go._isPrefab || !go.activeInHierarchy) return;
        foreach (Component c in go._components.ToArray())
        {
            if (!(c is Behaviour b) || b._destroyed || !go.activeInHierarchy) continue;
            if (!b._awoken) { b._awoken = true; Call(b, "Awake"); }
            if (b._behaviourEnabled && !b._onEnabled && !b._destroyed && go.activeInHierarchy) { b._onEnabled = true; Call(b, "OnEnable"); }
        }
        foreach (Transform child in go.transform._children.ToArray()) Wake(child._gameObject);
    }

    private static void Sleep(GameObject go, bool destroy)
    {
        foreach (Component c in go._components.ToArray())
        {
            if (!(c is Behaviour b) || b._destroyed) continue;
            if (b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable"); }
            if (b is MonoBehaviour m) StopRoutines(m, r => true);
            if (destroy && b._awoken) Call(b, "OnDestroy");
        }
        foreach (Transform child in go.transform._children.ToArray())
            if (destroy || child._gameObject._active) Sleep(child._gameObject, destroy);
        if (!destroy) return;
        MarkDestroyed(go, false);
        Scene.Remove(go);
    }

    internal static void ActivationChanged(GameObject go, bool before)
    {
        bool after = go.activeInHierarchy;
        if (before == after || go._isPrefab) return;
        if (after) Wake(go); else Sleep(go, false);
    }

    /// <summary>OnDisable and OnDestroy (for awoken behaviours), children too; coroutines stop.</summary>
    internal static void DestroyNow(Object obj)
    {
        // Destroying a Transform is silently ignored in this stub, while Unity refuses it with an
        // error message.
        if ((object)obj == null || obj._destroyed || obj is Transform) return;
        if (obj is GameObject go)
        {
            Sleep(go, true);
            go.transform._parent?._children.Remove(go.transform);
        }
        else if (obj is Component c)
        {
            if (c is Behaviour b && b._onEnabled) { b._onEnabled = false; Call(b, "OnDisable"); }
            if (c is MonoBehaviour m) StopRoutines(m, r => true);
            if (c is Behaviour a && a._awoken) Call(a, "OnDestroy");
            c._destroyed = true;
            c._gameObject._components.Remove(c);
        }
        else obj._destroyed = true;
    }

    internal static void MarkDestroyed(GameObject go, bool children)
    {
        go._destroyed = true;
        foreach (Component c in go._components) c._destroyed = true;
        if (children) foreach (Transform child in go.transform._children) MarkDestroyed(child._gameObject, true);
    }

    internal static IEnumerable<T> FindAll<T>() where T : Object
    {
        foreach (GameObject go in Scene.ToArray())
        {
            if (go._destroyed || !go.activeInHierarchy) continue;
            if (go is T self) yield return self;
            foreach (Component c in go._components.ToArray())
                if (c is T found && !c._destroyed) yield return found;
        }
    }

    internal static RectTransform ReplaceTransform(GameObject go)
    {
        Transform old = go.transform;
        var rect = new RectTransform { localPosition = old.localPosition, localScale = old.localScale, rotation = old.rotation };
        rect._gameObject = go;
        rect._parent = old._parent;
        rect._children.AddRange(old._children);
        rect._children.ForEach(child => child._parent = rect);
        if ((object)old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = rect;
        go._components[0] = rect;
        old._destroyed = true;
        return rect;
    }

    #endregion

    #region Builds and blank fields

    /// <summary>Runs a scene or prefab build with Awake/OnEnable held back, then fills blank fields.</summary>
    internal static void Build(Action action)
    {
        List<Component> saved = PendingFill;
        PendingFill = new List<Component>();
        Suspend++;
        try
        {
            action?.Invoke();
            FillPending();
        }
        finally
        {
            Suspend--;
            PendingFill = saved;
        }
    }

    private static void FillPending()
    {
        for (int i = 0; i < PendingFill.Count; i++)
            if (!PendingFill[i]._destroyed) Fill(PendingFill[i], PendingFill[i]._gameObject, new HashSet<Type>());
        PendingFill.Clear();
    }

    private static void Fill(object target, GameObject owner, HashSet<Type> path)
    {
        if (!path.Add(target.GetType())) return;
        foreach (FieldInfo f in SerializedFields(target.GetType()))
            if (f.GetValue(target) == null && Blank(f.FieldType, f.Name, owner, path) is object blank) f.SetValue(target, blank);
        path.Remove(target.GetType());
    }

    private static object Blank(Type t, string field, GameObject owner, HashSet<Type> path)
    {
        if (t == typeof(string)) return "";
        if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
        // A null GameObject or component field gets a new child object, named after the field
        // without its leading underscores and carrying that component, unless the owner or a
        // parent already has that type; Unity leaves such references null until they are assigned.
        if (t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !CarriedAbove(owner, t)))
        {
            bool rect = t == typeof(RectTransform) || owner.transform is RectTransform;
            var child = new GameObject(field.TrimStart('_'), rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            child.transform.SetParent(owner.transform, false);
            if (t == typeof(GameObject)) return child;
            return typeof(Transform).IsAssignableFrom(t) ? child.transform : child.AddComponent(t);
        }
        if (!IsPlainSerializable(t) || path.Contains(t) || t.GetConstructor(Type.EmptyTypes) == null) return null;
        object plain = Activator.CreateInstance(t);
        Fill(plain, owner, path);
        return plain;
    }

    // A component type the owner or a parent already carries is not made again (no endless chains).
    private static bool CarriedAbove(GameObject owner, Type t)
    {
        for (Transform at = owner.transform; (object)at != null && !typeof(Transform).IsAssignableFrom(t); at = at._parent)
            if (at._gameObject.GetComponent(t) != null) return true;
        return false;
    }

    private static bool IsPlainSerializable(Type t) =>
        t.IsClass && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
        && Attribute.IsDefined(t, typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

    // Fields the engine would serialize, declared on the project's own classes (stand-in types keep their own state).
    private static List<FieldInfo> SerializedFields(Type type)
    {
        if (_serialized.TryGetValue(type, out List<FieldInfo> fields)) return fields;
        fields = new List<FieldInfo>();
        for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(Declared))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly) fields.Add(f);
        return _serialized[type] = fields;
    }

    #endregion

    #region Copies

    /// <summary>Copies an object tree into the scene; references into the original point into the copy.</summary>
    internal static GameObject Clone(GameObject original, Dictionary<object, object> map)
    {
        map ??= new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var pairs = new List<Component[]>();
        GameObject root = CopyTree(original, null, map, pairs);
        foreach (Component[] pair in pairs) CopyFields(pair[0], pair[1], map);
        Wake(root);
        return root;
    }

    private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component[]> pairs)
    {
        Transform from = src.transform;
        var go = new GameObject(src._name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
        Transform to = go.transform;
        go._active = src._active;
        go.layer = src.layer;
        map[src] = go;
        map[from] = to;
        to.localPosition = from.localPosition;
        to.localScale = from.localScale;
        to.rotation = from.rotation;
        if (from is RectTransform rect) ((RectTransform)to).sizeDelta = rect.sizeDelta;
        to._parent = parent;
        parent?._children.Add(to);
        foreach (Component c in src._components)
        {
            if (c is Transform || c._destroyed) continue;
            var copy = (Component)Activator.CreateInstance(c.GetType(), true);
            go.Attach(copy);
            map[c] = copy;
            pairs.Add(new[] { c, copy });
            if (c is Behaviour b) ((Behaviour)copy)._behaviourEnabled = b._behaviourEnabled;
        }
        foreach (Transform child in from._children) CopyTree(child._gameObject, to, map, pairs);
        return go;
    }

    private static void CopyFields(object src, object dst, Dictionary<object, object> map)
    {
        foreach (FieldInfo f in CopiedFields(src.GetType()))
            if (TryCopy(f.GetValue(src), f.FieldType, map, out object value)) f.SetValue(dst, value);
    }

    // Values and strings as they are, engine objects mapped into the copy, lists/arrays/[Serializable] classes
    // copied deeply; delegates and other reference types keep the copy's own value.
    private static bool TryCopy(object value, Type type, Dictionary<object, object> map, out object result)
    {
        result = value;
        if (typeof(Delegate).IsAssignableFrom(type)) return false;
        if (value == null || value is string || value.GetType().IsValueType) return true;
        // The map keeps shared references shared, so two fields pointing at one list, array or
        // [Serializable] object point at one copy, whereas Unity's serialization gives each field
        // its own copy of a plain serializable object.
        if (map.TryGetValue(value, out object done)) { result = done; return true; }
        if (value is Object) return true;
        Type vt = value.GetType();
        if (value is Array array)
        {
            Array copy = Array.CreateInstance(vt.GetElementType(), array.Length);
            map[value] = result = copy;
            for (int i = 0; i < array.Length; i++)
                if (TryCopy(array.GetValue(i), vt.GetElementType(), map, out object item)) copy.SetValue(item, i);
            return true;
        }
        if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
        {
            Type element = vt.GetGenericArguments()[0];
            if (typeof(Delegate).IsAssignableFrom(element)) return false;
            var copy = (IList)Activator.CreateInstance(vt);
            map[value] = result = copy;
            foreach (object item in (IList)value) copy.Add(TryCopy(item, element, map, out object mapped) ? mapped : null);
            return true;
        }
        if (!IsPlainSerializable(vt)) return false;
        object plain = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
        map[value] = result = plain;
        CopyFields(value, plain, map);
        return true;
    }

    private static List<FieldInfo> CopiedFields(Type type)
    {
        if (_copied.TryGetValue(type, out List<FieldInfo> fields)) return fields;
        fields = new List<FieldInfo>();
        // Every declared field is copied here, private and non-serialized ones included, up to the
        // Unity base classes; Unity's Instantiate copies only serialized fields and leaves the
        // others at their initial values.
        for (Type t = type; t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            fields.AddRange(t.GetFields(Declared));
        return _copied[type] = fields;
    }

    #endregion

    #region Coroutines and frames

    internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
    {
        if (routine == null) return null;
        if (owner._destroyed || !owner._gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var coroutine = new Coroutine(owner, routine, name);
        Coroutines.Add(coroutine);
        coroutine.Advance();
        return coroutine;
    }

    internal static void StopRoutines(MonoBehaviour owner, Predicate<Coroutine> which)
    {
        foreach (Coroutine c in Coroutines.ToArray())
            if (c._owner == (object)owner && which(c)) c.Stop();
    }

    /// <summary>Resumes at once the coroutines that wait for one that has just finished.</summary>
    internal static void Finished(Coroutine done)
    {
        foreach (Coroutine c in Coroutines.ToArray())
            if (c._wait == done && !c._done) c.Advance();
    }

    private static void RunRoutines(bool endOfFrame)
    {
        Pass++;
        foreach (Coroutine c in Coroutines.ToArray())
            if (c.Ready(endOfFrame)) c.Advance();
    }

    // Start (once, before the first Update), then the named method, on every running behaviour.
    private static void Each(string method)
    {
        var running = new List<Behaviour>();
        foreach (GameObject go in Scene.ToArray())
            if (!go._destroyed && go.activeInHierarchy)
                foreach (Component c in go._components)
                    if (c is Behaviour b) running.Add(b);
        foreach (Behaviour b in running)
        {
            if (Runnable(b) && !b._started) { b._started = true; Call(b, "Start"); }
            if (method != null && Runnable(b)) Call(b, method);
        }
    }

    private static bool Runnable(Behaviour b) => b._onEnabled && !b._destroyed && b._gameObject.activeInHierarchy;

    /// <summary>One frame, in the engine's order.</summary>
    internal static void Step(float seconds)
    {
        Time.BeginFrame(seconds);
        Input.BeginFrame();
        SceneManagement.SceneManager.Update();
        Each(null);
        Each("Update");
        RunRoutines(false);
        Each("LateUpdate");
        // Trigger callbacks run here after LateUpdate, and no FixedUpdate is ever sent; in Unity
        // the physics step and its trigger messages come before Update in the frame.
        Physics2D.StepTriggers();
        RunRoutines(true);
        while (DestroyQueue.Count > 0)
        {
            Object[] queued = DestroyQueue.ToArray();
            DestroyQueue.Clear();
            Array.ForEach(queued, DestroyNow);
        }
        Time.EndFrame(seconds);
        Input.EndFrame();
    }

    internal static void Clear()
    {
        Scene.ForEach(go => MarkDestroyed(go, false));
        Prefabs.ForEach(go => MarkDestroyed(go, true));
        Scene.Clear();
        Prefabs.Clear();
        DestroyQueue.Clear();
        Coroutines.Clear();
        PendingFill = new List<Component>();
        PrefabBuild = Suspend = 0;
    }

    #endregion
}
