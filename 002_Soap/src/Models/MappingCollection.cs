using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Binds a document's information to its list of mappings for one JSON payload.
/// </summary>
public class MappingCollection
{
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="MappingCollection" /> class.
    /// </summary>
    public MappingCollection()
    {
    }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="MappingCollection" /> class.
    /// </summary>
    public MappingCollection(DocumentInformation documentInformation = default, IList<MappingInfo> mappingList = default)
    {
        // "this." distinguishes the property from its type, which has the same name.
        this.DocumentInformation = documentInformation;
        // The list is stored by reference, and a null list stays null rather than becoming empty.
        MappingList = mappingList;
    }
    /// <summary>
    /// Gets or sets the document information.
    /// </summary>
    [JsonProperty(PropertyName = "DocumentInformation")]
    public DocumentInformation DocumentInformation { get; set; }

    /// <summary>
    /// Gets or sets the mapping list.
    /// </summary>
    [JsonProperty(PropertyName = "MappingList")]
    public IList<MappingInfo> MappingList { get; set; }

}
