// Stand-in for the Unity engine's Transform and RectTransform (UnityEngine), written for this project's calls only.
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>Positions only add up: world position = parent's world position + local position.</summary>
public class Transform : Component
{
    internal Transform _parent;
    internal readonly List<Transform> _children = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Vector3 localScale { get; set; } = Vector3.one;
    public Quaternion rotation { get; set; } = Quaternion.identity;
    public int childCount => _children.Count;

    public Vector3 position
    {
        get => (object)_parent == null ? localPosition : _parent.position + localPosition;
        set => localPosition = (object)_parent == null ? value : value - _parent.position;
    }

    public Transform parent
    {
        get => _parent;
        set => SetParent(value, true);
    }

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        if ((object)newParent == _parent) return;
        Vector3 world = position;
        bool before = _gameObject.activeInHierarchy;
        _parent?._children.Remove(this);
        _parent = newParent;
        newParent?._children.Add(this);
        if (worldPositionStays) position = world;
        Engine.ActivationChanged(_gameObject, before);
    }
}

/// <summary>The anchored position is the local position; sizeDelta is the rectangle's size.</summary>
public class RectTransform : Transform
{
    public Vector2 sizeDelta { get; set; }

    public Vector2 anchoredPosition
    {
        get => localPosition;
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }
}
