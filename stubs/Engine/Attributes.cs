// Stand-in for the Unity engine's script attributes (UnityEngine), written for this project's calls only.
using System;

namespace UnityEngine;

/// <summary>A private field the engine serializes (so one the stand-in fills when a build leaves it blank).</summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public sealed class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class TooltipAttribute : Attribute
{
    public TooltipAttribute(string tooltip) { }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

/// <summary>AddComponent adds these types first when the object lacks them.</summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public RequireComponent(Type type, Type type2 = null, Type type3 = null) { Types = new[] { type, type2, type3 }; }
    public Type[] Types { get; }
}
