/*
 * An empty marker attribute for enums that may be applied more than once.
 */
using UnityEngine;

namespace UnityEngine
{
    [System.AttributeUsage(System.AttributeTargets.Enum, AllowMultiple = true)]
    public sealed class EnableForEditorAttribute : System.Attribute
    {
    }
}
