using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Batch wrapper for label changes on projects or groups. Its item type differs from the
/// project-only batch, even though the JSON key is the same.
/// </summary>
public class RequestOptionsSaveTagValuesForMultipleProjectsOrGroups
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsSaveTagValuesForMultipleProjectsOrGroups" /> class.
    /// </summary>
    public RequestOptionsSaveTagValuesForMultipleProjectsOrGroups()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsSaveTagValuesForMultipleProjectsOrGroups" /> class.
    /// </summary>
    /// <param name="options">options</param>
    public RequestOptionsSaveTagValuesForMultipleProjectsOrGroups(IList<RequestOptionsAddOrRemoveLabelToProjectOrGroup> options = default(IList<RequestOptionsAddOrRemoveLabelToProjectOrGroup>))
    {
        // Options is serialized as a JSON array of the item type. A null list goes out as null.
        this.Options = options;
    }

    /// <summary>
    /// Gets or Sets Options
    /// </summary>
    [JsonProperty(PropertyName = "Options")]
    public IList<RequestOptionsAddOrRemoveLabelToProjectOrGroup> Options { get; set; }
}
