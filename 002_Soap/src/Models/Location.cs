using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Count paired with a path; the JSON keys are lowercase.
/// </summary>
public class Location
{
    /// <summary>
    /// Initializes a new instance of the <see cref="Location" /> class.
    /// </summary>
    public Location()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="Location" /> class.
    /// </summary>
    public Location(int? count = default, string path = default)
    {
        // Count is nullable, so a missing count deserializes as null rather than 0.
        Count = count;
        Path = path;
    }
    /// <summary>
    /// Gets or sets the count.
    /// </summary>
    [JsonProperty(PropertyName = "count")]
    public int? Count { get; set; }

    /// <summary>
    /// Gets or sets the path.
    /// </summary>
    [JsonProperty(PropertyName = "path")]
    public string Path { get; set; }

}
