/*
 * Lists four parameter label kinds, each with a LocalizedDescription key; no values are given, so
 * they number 0 to 3 in declaration order, and inserting a member shifts the later numbers.
 */
#region Namespaces

using Soap.Mapping;

#endregion

namespace Soap.Models.Enums
{
    public enum ParameterLabelType
    {
        [LocalizedDescription("ParameterLabelType_NumberofWitnessLines")]
        NumberOfWitnessLines,

        [LocalizedDescription("ParameterLabelType_NumberofSegments")]
        NumberOfSegments,

        [LocalizedDescription("ParameterLabelType_LengthofSegment")]
        LengthOfSegment,

        [LocalizedDescription("ParameterLabelType_TotalLength")]
        TotalLength
    }
}
