namespace Soap.Models
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This class is used by the LINQ Except() extension method.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class MainDocumentChangeRecordEqualityComparer<T> : IEqualityComparer<T> where T : ChangeRecordV2
    {
        /// <summary>
        /// Since this class derives off <see cref="IEqualityComparer{T}"/> we override these methods.
        /// </summary>
        #region IEqualityComparer methods 
        
        /// <summary>
        ///  Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="x">A <see cref="ChangeRecordV2"/> to compare.</param>
        /// <param name="y">A <see cref="ChangeRecordV2"/> to compare.</param>
        /// <returns>Returns if the specified <see cref="ChangeRecordV2"/>'s are equal.</returns>
        public bool Equals(T x, T y)
        {
            //Check whether the records are null.
            if (x is null || y is null)
                return false;

            //Check whether the records' identity infos are null.
            if ((x.PIII is null) && (y.PIII is null))
                return false;

			// If one has the key default and other doesn't,
			// it's likely the default was given after being saved locally but before the server returned it.
			// In that case, compare by RevitElementId instead.
			if (x.RevitElementUniqueId == ChangeRecordV2.RevitElementUniqueId_NA_Value ||
				y.RevitElementUniqueId == ChangeRecordV2.RevitElementUniqueId_NA_Value)
			{
				// Once either side has the not-available unique id, only the numeric element ids
				// decide, so two records that both lack a unique id still match when their element
				// ids agree.
				return x.RevitElementId == y.RevitElementId;
			}

			//Check whether the records' Uids are equal.
			return string.Equals(x.RevitElementUniqueId, y.RevitElementUniqueId);
        }

        /// <summary>
        /// The constant hash puts every record in one bucket, so Except() and other hashed LINQ
        /// calls fall back to Equals for every pair, which is quadratic on large change lists. A
        /// real hash would have to agree with the element-id fallback in Equals.
        /// </summary>
        public int GetHashCode(T obj)
        {
            // Currently, no sort order is needed so we return a constant.
            return 1;
        }
        #endregion
    }

    public class SubFamilyChangeRecordEqualityComparer<T> : IEqualityComparer<T> where T : SubFamilyChangeRecord
    {
        /// <summary>
        /// Lazily created without locking, so two threads may each build one. Both behave the same
        /// because the class holds no state.
        /// </summary>
        private static SubFamilyChangeRecordEqualityComparer<T> _instance;
        public static SubFamilyChangeRecordEqualityComparer<T> Instance => _instance ??= new SubFamilyChangeRecordEqualityComparer<T>();

        /// <summary>
        /// Equals is not reflexive for null: a null record never equals anything, including another
        /// null, so Except() keeps nulls from both lists.
        /// </summary>
        public bool Equals(T x, T y)
        {
            //Check whether the records are null.
            if (x is null || y is null)
                return false;

            // Only the family name in the main document is compared, so two records for the same
            // family count as one change whatever else differs.
            SubFamily xSFD = x.OSFInfo;
            SubFamily ySFD = y.OSFInfo;

            //Check whether the records' sub family infos are null.
            if (xSFD is null || ySFD is null)
                return false;

            //Check whether the records' family names are equal.
            return string.Equals(xSFD.FamilyNameInMainDoc, ySFD.FamilyNameInMainDoc);
        }

        /// <summary>
        /// Same constant-hash trade-off as the main-document comparer, which keeps it consistent
        /// with the name-only Equals.
        /// </summary>
        public int GetHashCode(T obj)
        {
            //Since we aren't storing the results, we don't need to logic through any particular order.
            //Thus, constant is fine.

            return 1;
        }
    }
}
