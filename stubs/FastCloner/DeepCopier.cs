// Stand-in for the copying engine of the FastCloner library (its FastCloner.Code namespace):
// a reflection-based field-by-field deep copy.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace FastCloner.Code
{
    public static class DeepCopier
    {
        public static T Copy<T>(T obj) => (T)CopyObject(obj, new Dictionary<object, object>(ReferenceComparer.Instance));

        private static object CopyObject(object source, Dictionary<object, object> copies)
        {
            if (source == null) return null;
            var type = source.GetType();
            if (IsShared(type)) return source;
            if (!type.IsValueType && copies.TryGetValue(source, out var done)) return done;

            if (type.IsArray)
            {
                var array = (Array)source;
                var lengths = new int[array.Rank];
                var lowerBounds = new int[array.Rank];
                for (int d = 0; d < array.Rank; d++)
                {
                    lengths[d] = array.GetLength(d);
                    lowerBounds[d] = array.GetLowerBound(d);
                }
                var arrayCopy = Array.CreateInstance(type.GetElementType(), lengths, lowerBounds);
                copies[source] = arrayCopy;
                var index = new int[array.Rank];
                for (long i = 0; i < array.LongLength; i++)
                {
                    long rest = i;
                    for (int d = array.Rank - 1; d >= 0; d--)
                    {
                        index[d] = lowerBounds[d] + (int)(rest % lengths[d]);
                        rest /= lengths[d];
                    }
                    arrayCopy.SetValue(CopyObject(array.GetValue(index), copies), index);
                }
                return arrayCopy;
            }

            var copy = FormatterServices.GetUninitializedObject(type);
            if (!type.IsValueType) copies[source] = copy;
            for (var t = type; t != null; t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(copy, CopyObject(field.GetValue(source), copies));
            }
            return copy;
        }

        /// <summary>
        /// Immutable values, delegates and runtime handles are handed on as they are.
        /// </summary>
        private static bool IsShared(Type type) =>
            type.IsPrimitive || type.IsEnum || type.IsPointer || type == typeof(string) || type == typeof(decimal)
            || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid)
            || typeof(Delegate).IsAssignableFrom(type) || typeof(MemberInfo).IsAssignableFrom(type)
            || type == typeof(IntPtr) || type == typeof(UIntPtr) || type == typeof(DBNull);

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
