using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models;

/// <summary>
/// Batch wrapper that sends several single-project tag saves in one call.
/// </summary>
public class RequestOptionsSaveTagValuesForMultipleProjects
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsSaveTagValuesForMultipleProjects" /> class.
    /// </summary>
    public RequestOptionsSaveTagValuesForMultipleProjects()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsSaveTagValuesForMultipleProjects" /> class.
    /// </summary>
    /// <param name="options">options</param>
    public RequestOptionsSaveTagValuesForMultipleProjects(IList<RequestOptionsSaveTagValues> options = default(IList<RequestOptionsSaveTagValues>))
    {
        // The list is stored by reference. A null list and an empty list serialize differently, as
        // null and [].
        this.Options = options;
    }

    /// <summary>
    /// Gets or Sets Options
    /// </summary>
    [JsonProperty(PropertyName = "Options")]
    public IList<RequestOptionsSaveTagValues> Options { get; set; }
}
