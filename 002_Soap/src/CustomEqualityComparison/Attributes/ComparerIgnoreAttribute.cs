using System;

namespace Soap.CustomEqualityComparison.Attributes
{
    /// <summary>
    /// Methods or Properties with this attribute will be ignored by the custom comparison process
    /// This attribute affording extra conditionals. Use this is you want to have fine grain control of ignoring comparing properties etc
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public class ComparerIgnoreAttribute : Attribute
    {
        /// <summary>
        /// If the given property on the class parent is null then the attribute will be ignored, taking no effect
        /// </summary>
        public string IfPropertyIsNull { get; set; }

        /// <summary>
        /// If the given property on the class parent is Not null then the attribute will be ignored, taking no effect
        /// </summary>
        public string IfPropertyIsNotNull { get; set; }
    }
}
