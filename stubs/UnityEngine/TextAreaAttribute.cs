// Stand-in for Unity's UnityEngine.TextAreaAttribute: an editor hint for long text fields.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }
}
