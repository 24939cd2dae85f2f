using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// One filter term sent as JSON; every field is nullable and a missing field deserializes as null.
/// </summary>
public class FilterExpression
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FilterExpression"
    /// /> class.
    /// </summary>
    public FilterExpression()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="FilterExpression"
    /// /> class.
    /// </summary>
    public FilterExpression(string memberpath = default, string displayText = default, string value = default, bool? isValueFilter = default)
    {
        // Each value is stored as given; the filter value is always a string here, so typed values
        // must be formatted by the caller.
        Memberpath = memberpath;
        DisplayText = displayText;
        Value = value;
        // Null for IsValueFilter stays distinct from false when serialized.
        IsValueFilter = isValueFilter;
    }
    /// <summary>
    /// Gets or sets the memberpath.
    /// </summary>
    [JsonProperty(PropertyName = "Memberpath")]
    public string Memberpath { get; set; }

    /// <summary>
    /// Gets or sets the display text.
    /// </summary>
    [JsonProperty(PropertyName = "DisplayText")]
    public string DisplayText { get; set; }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    [JsonProperty(PropertyName = "Value")]
    public string Value { get; set; }

    /// <summary>
    /// Gets or sets the is value filter.
    /// </summary>
    [JsonProperty(PropertyName = "IsValueFilter")]
    public bool? IsValueFilter { get; set; }

}
