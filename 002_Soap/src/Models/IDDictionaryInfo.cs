using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Wire wrapper holding one ID dictionary page under the JSON key "IdDictionaryPage"; a missing key
/// leaves the property null after deserialization.
/// </summary>
public class IDDictionaryInfo
{
    /// <summary>
    /// Initializes a new instance of the <see cref="IDDictionaryInfo" />
    /// class.
    /// </summary>
    public IDDictionaryInfo()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="IDDictionaryInfo" />
    /// class.
    /// </summary>
    public IDDictionaryInfo(IdDictionaryPage idDictionaryPage = default)
    {
        // Stored as given, so a call with no argument leaves the page null just like the
        // parameterless constructor.
        this.IdDictionaryPage = idDictionaryPage;
    }
    /// <summary>
    /// Gets or sets the id dictionary page.
    /// </summary>
    [JsonProperty(PropertyName = "IdDictionaryPage")]
    public IdDictionaryPage IdDictionaryPage { get; set; }

}
