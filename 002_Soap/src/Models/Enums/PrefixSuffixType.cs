/*
 * Prefix or suffix choice with LocalizedDescription keys; Prefix is 0 and Suffix is 1 by order.
 */
#region Namespaces

using Soap.Mapping;

#endregion

namespace Soap.Models.Enums
{
    public enum PrefixSuffixType
    {
        [LocalizedDescription("PrefixSuffixType_Prefix")]
        Prefix,

        [LocalizedDescription("PrefixSuffixType_Suffix")]
        Suffix
    }
}
