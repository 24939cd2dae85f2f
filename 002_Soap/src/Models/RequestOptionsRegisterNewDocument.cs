using Newtonsoft.Json;

namespace Soap.Models;

/// <summary>
/// Request body for registering a newly opened or created document with the service.
/// </summary>
public class RequestOptionsRegisterNewDocument
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsRegisterNewDocument" /> class.
    /// </summary>
    public RequestOptionsRegisterNewDocument()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="RequestOptionsRegisterNewDocument" /> class.
    /// </summary>
    /// <param name="userName">userName, required=false.</param>
    /// <param name="isAcopyofExistingProject">isAcopyofExistingProject</param>
    /// <param name="useMapsetFromAnotherProject">useMapsetFromAnotherProject</param>
    /// <param name="projectGuidForMapsetReference">projectGuidForMapsetReference, required=false.</param>
    /// <param name="workspaceGuid">workspaceGuid, required=false.</param>
    /// <param name="activeAdminEmailAddress">activeAdminEmailAddress, required=false.</param>
    /// <param name="docInfo">docInfo.</param>
    /// <param name="includeSharedParameterTransitiveMappings">includeSharedParameterTransitiveMappings</param>
    /// <param name="isVersion3O3OrLater">isVersion3O3OrLater</param>
    public RequestOptionsRegisterNewDocument(string userName = default(string), bool? isAcopyofExistingProject = default(bool?), bool? useMapsetFromAnotherProject = default(bool?), string projectGuidForMapsetReference = default(string), string workspaceGuid = default(string), string activeAdminEmailAddress = default(string), DocumentInformation docInfo = default(DocumentInformation), bool? includeSharedParameterTransitiveMappings = default(bool?), bool? isVersion3O3OrLater = default(bool?))
    {
        // Only the key casing given in the JsonProperty attributes is used on the wire, so the odd
        // casing of IsAcopyofExistingProject has to stay as it is.
        this.UserName = userName;
        this.IsAcopyofExistingProject = isAcopyofExistingProject;
        // UseMapsetFromAnotherProject and ProjectGuidForMapsetReference are related, but they are
        // not checked against each other. Either one can be set without the other.
        this.UseMapsetFromAnotherProject = useMapsetFromAnotherProject;
        this.ProjectGuidForMapsetReference = projectGuidForMapsetReference;
        this.WorkspaceGuid = workspaceGuid;
        // The admin email address is user data and goes into the body without any change.
        this.ActiveAdminEmailAddress = activeAdminEmailAddress;
        // DocInfo is documented as required, yet it defaults to null like the other arguments.
        // Nothing here enforces its presence.
        this.DocInfo = docInfo;
        this.IncludeSharedParameterTransitiveMappings = includeSharedParameterTransitiveMappings;
        this.IsVersion3O3OrLater = isVersion3O3OrLater;
    }

    /// <summary>
    /// Gets or Sets UserName
    /// </summary>
    [JsonProperty(PropertyName = "UserName")]
    public string UserName { get; set; }

    /// <summary>
    /// Gets or Sets IsAcopyofExistingProject
    /// </summary>
    [JsonProperty(PropertyName = "IsAcopyofExistingProject")]
    public bool? IsAcopyofExistingProject { get; set; }

    /// <summary>
    /// Gets or Sets UseMapsetFromAnotherProject
    /// </summary>
    [JsonProperty(PropertyName = "UseMapsetFromAnotherProject")]
    public bool? UseMapsetFromAnotherProject { get; set; }

    /// <summary>
    /// Gets or Sets ProjectGuidForMapsetReference
    /// </summary>
    [JsonProperty(PropertyName = "ProjectGuidForMapsetReference")]
    public string ProjectGuidForMapsetReference { get; set; }

    /// <summary>
    /// Gets or Sets WorkspaceGuid
    /// </summary>
    [JsonProperty(PropertyName = "WorkspaceGuid")]
    public string WorkspaceGuid { get; set; }

    /// <summary>
    /// Gets or Sets ActiveAdminEmailAddress
    /// </summary>
    [JsonProperty(PropertyName = "ActiveAdminEmailAddress")]
    public string ActiveAdminEmailAddress { get; set; }

    /// <summary>
    /// Gets or Sets DocInfo
    /// </summary>
    [JsonProperty(PropertyName = "DocInfo")]
    public DocumentInformation DocInfo { get; set; }

    /// <summary>
    /// Gets or Sets IncludeSharedParameterTransitiveMappings
    /// </summary>
    [JsonProperty(PropertyName = "IncludeSharedParameterTransitiveMappings")]
    public bool? IncludeSharedParameterTransitiveMappings { get; set; }

    /// <summary>
    /// Gets or Sets IsVersion3O3OrLater
    /// </summary>
    [JsonProperty(PropertyName = "IsVersion3O3OrLater")]
    public bool? IsVersion3O3OrLater { get; set; }
}
