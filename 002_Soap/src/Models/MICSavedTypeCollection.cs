using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// A list of saved type infos together with one identification token that covers the whole
/// collection.
/// </summary>
public class MICSavedTypeCollection
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MICSavedTypeCollection" />
    /// class.
    /// </summary>
    public MICSavedTypeCollection()
    {
    }
    /// <summary>
    /// Initializes a new instance of the <see cref="MICSavedTypeCollection" />
    /// class.
    /// </summary>
    public MICSavedTypeCollection(IList<MICSavedTypeInfo> typeInfos = default, string identificationToken = default)
    {
        // The list is kept by reference; a null list stays null in JSON instead of becoming an
        // empty array.
        TypeInfos = typeInfos;
        IdentificationToken = identificationToken;
    }
    /// <summary>
    /// Gets or sets the type infos.
    /// </summary>
    [JsonProperty(PropertyName = "TypeInfos")]
    public IList<MICSavedTypeInfo> TypeInfos { get; set; }

    /// <summary>
    /// Gets or sets the identification token.
    /// </summary>
    [JsonProperty(PropertyName = "IdentificationToken")]
    public string IdentificationToken { get; set; }

}
