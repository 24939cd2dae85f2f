/*
 * Analysis roles with System.ComponentModel Description text and explicit values; the numbers skip
 * 6 and 8, so declaration order does not give the numbers.
 */
using System.ComponentModel;

namespace Soap.Models.Enums
{
    public enum StructureAnalyzeAs
    {
        [Description("Hanger")]
        Hanger = 0,

        [Description("Gravity")]
        Gravity = 1,

        [Description("Lateral")]
        Lateral = 2,

        [Description("One-Way")]
        OneWay = 3,

        [Description("Foundation")]
        Foundation = 4,

        [Description("Slab On Grade")]
        SlabOnGrade = 5,

        /// <summary>
        /// Value 7 follows 5 directly; casting 6 or 8 to this enum gives a value with no name and
        /// no Description.
        /// </summary>
        [Description("Not For Analysis")]
        NotForAnalysis = 7,

        [Description("Two-Way")]
        TwoWay = 9,

        [Description("Gravity and Lateral")]
        GravityAndLateral = 10
    }
}
