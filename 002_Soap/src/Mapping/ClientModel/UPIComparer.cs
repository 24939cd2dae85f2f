/*
 * Supplies equality and hashing for UniversalPropertyInfo in hashed collections, leaving equality
 * to UniversalPropertyInfo.AreEqual; the static Instance can be shared instead of creating new
 * comparers.
 */
using System.Collections.Generic;

namespace Soap.Mapping.ClientModel
{
    //Where properties can't be compared at the source
    //(i.e. Type Comparer), these offer alternative solutions
    public class UPIComparer : IEqualityComparer<UniversalPropertyInfo>
    {
        public static UPIComparer Instance { get; set; } = new UPIComparer();
        public bool Equals(UniversalPropertyInfo x, UniversalPropertyInfo y)
        {
            // If either side is null the result is false, so two nulls are unequal.
            if (x == null || y == null)
                return false;
            return UniversalPropertyInfo.AreEqual(x, y);
        }

        public int GetHashCode(UniversalPropertyInfo obj)
        {
            // Null items and items without an ElementIdWrapper all hash to -1.
            if (obj?.ElementIdWrapper == null) return -1;

            return (((((11 * 17) + obj.IsCloudProperty.GetHashCode()) * 17) 
                   + obj.PropertyType.GetHashCode()) * 17) 
                   + obj.ElementIdWrapper.GetHashCode();
        }
    }
}
