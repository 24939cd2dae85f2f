/*
 * IFC type export choices with explicit values, Default 0, Yes 1 and No 2, so an unset field means
 * Default.
 */
using Soap.Extensions;

namespace Soap.Models.Enums;

public enum ExportTypeToIfcOption
{
    [LocalizedDescription("ExportTypeToIfcOption_Default")]
    Default = 0,

    [LocalizedDescription("ExportTypeToIfcOption_Yes")]
    Yes = 1,

    [LocalizedDescription("ExportTypeToIfcOption_No")]
    No = 2,
}
