using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Pair of integer config IDs, one to delete and one to replace it; both are nullable and
/// unchecked, so either may be absent or the same value.
/// </summary>
public class MappingConfigReplacementInfo
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="MappingConfigReplacementInfo" /> class.
    /// </summary>
    public MappingConfigReplacementInfo()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="MappingConfigReplacementInfo" /> class.
    /// </summary>
    public MappingConfigReplacementInfo(int? deleteConfigId = default, int? replaceConfigId = default)
    {
        // Stored as given; order of arguments matters because both are int? and swapping them
        // compiles.
        DeleteConfigId = deleteConfigId;
        ReplaceConfigId = replaceConfigId;
    }
    /// <summary>
    /// Gets or sets the delete configuration identifier.
    /// </summary>
    [JsonProperty(PropertyName = "DeleteConfigId")]
    public int? DeleteConfigId { get; set; }

    /// <summary>
    /// Gets or sets the replace configuration identifier.
    /// </summary>
    [JsonProperty(PropertyName = "ReplaceConfigId")]
    public int? ReplaceConfigId { get; set; }

}
