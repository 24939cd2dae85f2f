/*
 * Declares an attribute for an assembly, class, method or constructor, allowed once per target and
 * not inherited. Its four settable properties default to null, false, 1 and 1.
 */
using System;

namespace TelriLio.Fody
{
    [AttributeUsage(
        AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Constructor, Inherited = false, AllowMultiple = false)]
    public sealed class MethodCallAttribute : Attribute
    {
        public string AttributeTargetTypes { get; set; } = null;
        public bool AttributeExclude { get; set; } = false;

        public int AttributePriority { get; set; } = 1;
        public int AspectPriority { get; set; } = 1;
    }
}
