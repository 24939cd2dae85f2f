/*
 * Compares PropertyIdentifiers with AreConceptuallyEqual(y, false). Every hash is 1, so hashed
 * collections decide membership through Equals alone.
 */
using Soap.Models;
using System.Collections.Generic;

namespace Soap.Mapping.ClientModel
{
    public class PropertyIndentifierLogicalEqualityComparer : IEqualityComparer<PropertyIdentifier>
    {
        public bool Equals(PropertyIdentifier x, PropertyIdentifier y)
        {
            return x.AreConceptuallyEqual(y, false);
        }

        public int GetHashCode(PropertyIdentifier obj)
        {
            return 1;
        }
    }
}
