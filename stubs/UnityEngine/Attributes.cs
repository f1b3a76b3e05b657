// Stands in for the inspector attributes src/ uses: [SerializeField] (the field is copied by Instantiate) and [HideInInspector].
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
