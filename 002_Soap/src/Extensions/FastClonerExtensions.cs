using System.Diagnostics.CodeAnalysis;
using FastCloner;

namespace Soap.Extensions
{
    /// <summary>
    /// Generic deep copy helper.
    /// </summary>
    public static class FastClonerExtensions
    {
        /// <summary>
        /// Extension method to perform deep cloning using FastCloner library.
        /// </summary>
        /// <typeparam name="T">Type of object to clone.</typeparam>
        /// <param name="obj">Object to clone.</param>
        /// <returns>Deep clone of the provided object.</returns>
        [return: NotNullIfNotNull("obj")]
        public static T DeepClone<T>(this T obj)
        {
            // The return attribute states that a non-null input gives a non-null result.
            return FastCloner.FastCloner.DeepClone<T>(obj);
        }
    }
}
