using Newtonsoft.Json;
namespace Soap.Models;

/// <summary>
/// Pairs one element's identity with a nullable status code; a null code means the field was
/// absent, which is different from zero.
/// </summary>
public class IdDictionaryDTO
{
    /// <summary>
    /// Initializes a new instance of the <see cref="IdDictionaryDTO"
    /// /> class.
    /// </summary>
    public IdDictionaryDTO()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="IdDictionaryDTO"
    /// /> class.
    /// </summary>
    public IdDictionaryDTO(PropertyIdentityInfo elementInfo = default, int? elementStatusCode = default)
    {
        // Both values are stored unchanged; nothing here checks the element against its status
        // code.
        this.ElementInfo = elementInfo;
        ElementStatusCode = elementStatusCode;
    }
    /// <summary>
    /// Gets or sets the element information.
    /// </summary>
    [JsonProperty(PropertyName = "ElementInfo")]
    public PropertyIdentityInfo ElementInfo { get; set; }

    /// <summary>
    /// Gets or sets the element status code.
    /// </summary>
    [JsonProperty(PropertyName = "ElementStatusCode")]
    public int? ElementStatusCode { get; set; }

}
