/*
 * Gathers Revit built-in parameter identifiers into four shared static lists, each written as raw
 * negative integers cast to BuiltInParameter. The field names tie each list to the storage kind a
 * parameter holds: element id, string or integer. One list is named as ignored and the other three
 * as invalid. All four are built once on first use of the class and can be changed by any code
 * that reaches them.
 */
using Autodesk.Revit.DB;

using System.Collections.Generic;

namespace Soap.WorksetManager.Helpers
{
    /// <summary>
    /// Holds only static fields, so an instance of this class carries no data of its own.
    /// </summary>
    public class PreDefineParameters
    {
        /// <summary>
        /// Two ids whose field name marks text parameters stored as element ids as ones to skip,
        /// kept apart from the three invalid lists below.
        /// </summary>
        public static List<BuiltInParameter> IgnoreTextParameterTypeWithElementIdStorage = new List<BuiltInParameter>
        {
            (BuiltInParameter)(-1005199), (BuiltInParameter)(-1005332),
        };

        /// <summary>
        /// Two ids whose field name marks string-stored parameters as invalid; as with every list
        /// here, an undefined id is kept without error.
        /// </summary>
        public static List<BuiltInParameter> InvalidParameterTypeWithStringStorage
            = new List<BuiltInParameter>
            {
                (BuiltInParameter)(-1002563),
                (BuiltInParameter)(-1114146),
            };

        /// <summary>
        /// Two ids whose field name marks element-id-stored parameters as invalid.
        /// </summary>
        public static List<BuiltInParameter>
            InvalidParameterTypeWithElementIdStorage = new List<BuiltInParameter>
            {
                (BuiltInParameter)(-1012100),
                (BuiltInParameter)(-1012101),
            };

        /// <summary>
        /// This is the longest list. Because it is a List and not a set, each Contains call walks
        /// it entry by entry.
        /// </summary>
        public static List<BuiltInParameter>
            InvalidParameterTypeWithIntegerStorage = new List<BuiltInParameter>
            {
                (BuiltInParameter)(-1001122),
                (BuiltInParameter)(-1002053),
                (BuiltInParameter)(-1019100),
                (BuiltInParameter)(-1001119),
                (BuiltInParameter)(-1006308),
                (BuiltInParameter)(-1001710),
                (BuiltInParameter)(-1151318),
                (BuiltInParameter)(-1150171),
                (BuiltInParameter)(-1001381),
                (BuiltInParameter)(-1152362),
                (BuiltInParameter)(-1001503),
                (BuiltInParameter)(-1152361),
                (BuiltInParameter)(-1152364),
                (BuiltInParameter)(-1001709),
                (BuiltInParameter)(-1150215),
                (BuiltInParameter)(-1150214),
                (BuiltInParameter)(-1011003),
                (BuiltInParameter)(-1005152),
                (BuiltInParameter)(-1154613),
                (BuiltInParameter)(-1011002),
                (BuiltInParameter)(-1005163),
                (BuiltInParameter)(-1140714),
                (BuiltInParameter)(-1140716),
                (BuiltInParameter)(-1140706),
                (BuiltInParameter)(-1007705),
                (BuiltInParameter)(-1013410),
                (BuiltInParameter)(-1013409),
                (BuiltInParameter)(-1005254),
                (BuiltInParameter)(-1151705),
                (BuiltInParameter)(-1151706),
                (BuiltInParameter)(-1151708),
                (BuiltInParameter)(-1001603),
                (BuiltInParameter)(-1002555),
                (BuiltInParameter)(-1005050),
                (BuiltInParameter)(-1013304),
                (BuiltInParameter)(-1001124),
                (BuiltInParameter)(-1013305),
                (BuiltInParameter)(-1001714),
                (BuiltInParameter)(-1005151),
                (BuiltInParameter)(-1001573),
                (BuiltInParameter)(-1155099),
                (BuiltInParameter)(-1114105),
                (BuiltInParameter)(-1114106),
                (BuiltInParameter)(-1013334),
                (BuiltInParameter)(-1013335),
            };
    }
}
