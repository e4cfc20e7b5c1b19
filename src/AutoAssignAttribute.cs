using System;
using UnityEngine;

#if UNITY_EDITOR
#endif

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false)]
public class AutoAssignAttribute : Attribute
{
    public enum Scope
    {
        Children,
        Parent,
        Global
    }
    public Scope scope;
    public AutoAssignAttribute(Scope scope = Scope.Children)
    {
        this.scope = scope;
    }
}
