/*
 * Builds equality comparers that judge two objects by a projected key, for example comparing items
 * by an Id property in Distinct or a HashSet. CompareBy wraps the selector and a key comparer in a
 * private implementation that handles null items itself before calling the selector. When no key
 * comparer is given, it uses EqualityComparer<TValue>.Default.
 */
namespace Soap.Extensions
{
    using System;
    using System.Collections.Generic;

    public static class ProjectionComparer<TSource>
    {
        public static IEqualityComparer<TSource> CompareBy<TValue>(Func<TSource, TValue> selector)
        {
            return CompareBy(selector, EqualityComparer<TValue>.Default);
        }

        public static IEqualityComparer<TSource> CompareBy<TValue>
            (Func<TSource, TValue> selector, IEqualityComparer<TValue> comparer)
        {
            return new ComparerImpl<TValue>(selector, comparer);
        }

        private sealed class ComparerImpl<TValue> : IEqualityComparer<TSource>
        {
            private readonly Func<TSource, TValue> selector;
            private readonly IEqualityComparer<TValue> comparer;

            public ComparerImpl(Func<TSource, TValue> selector, IEqualityComparer<TValue> comparer)
            {
                // The arguments are validated here, so a missing selector or comparer fails when
                // the comparer is built rather than at the first comparison.
                if (selector == null)
                {
                    throw new ArgumentNullException("selector");
                }
                if (comparer == null)
                {
                    throw new ArgumentNullException("comparer");
                }
                this.selector = selector;
                this.comparer = comparer;
            }

            bool IEqualityComparer<TSource>.Equals(TSource x, TSource y)
            {
                // Two null items count as equal and a single null counts as unequal, so the
                // selector is never called with null.
                if ((object)x == null && (object)y == null)
                {
                    return true;
                }
                if ((object)x == null || (object)y == null)
                {
                    return false;
                }
                return comparer.Equals(selector(x), selector(y));
            }

            int IEqualityComparer<TSource>.GetHashCode(TSource obj)
            {
                // Null hashes to 0, which is consistent with nulls being equal to each other.
                if ((object)obj == null)
                {
                    return 0;
                }
                return comparer.GetHashCode(selector(obj));
            }
        }
    }

}
