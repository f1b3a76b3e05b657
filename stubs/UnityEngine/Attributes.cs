// Stands in for the inspector attributes: [SerializeField] (Instantiate copies such a non-public field) and [HideInInspector] (src/ marks fields with it).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
