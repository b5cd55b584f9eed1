/*
 * Marks classes or fields with an optional group name for inspector display, plus a bare marker
 * for animator state lists. Both attributes are kept only where UNITY_EDITOR is defined.
 */
using System;
using System.Diagnostics;

namespace Jallalio
{
    [Conditional("UNITY_EDITOR")]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, Inherited = true)]
    public class InspectorViewAttribute : Attribute
    {
        public const string HIDE = "_HIDE";

        private string group = string.Empty;

        /// <summary>
        /// Leaves Group empty.
        /// </summary>
        public InspectorViewAttribute()
        {
        }

        public InspectorViewAttribute(string group)
        {
            this.group = group;
        }

        public string Group => group;
    }

    [Conditional("UNITY_EDITOR")]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field, Inherited = true)]
    public class InspectorViewAnimatorStateListAttribute : Attribute
    {
    }
}
