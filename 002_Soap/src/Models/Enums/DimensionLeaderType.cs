using Soap.Extensions;

namespace Soap.Models.Enums;

public enum DimensionLeaderType
{
    /// <summary>
    /// Line is 0 and so is the default; the labels are localized.
    /// </summary>
    [LocalizedDescription("DimensionLeaderType_Line")]
    Line = 0,

    [LocalizedDescription("DimensionLeaderType_Arc")]
    Arc = 1,
}
