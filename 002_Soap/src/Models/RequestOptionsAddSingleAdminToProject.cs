using Newtonsoft.Json;


namespace Soap.Models
{
    /// <summary>
    /// Request options class used to pass information during AddSingleAdminToProject call
    ///Calling service AddSingleAdminToProject
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsAddSingleAdminToProject
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsAddSingleAdminToProject()
        {}
        /// <summary>
        /// Both bool parameters are nullable, so omitting one sends null rather than false. Pass
        /// false explicitly where that is what is meant.
        /// </summary>
        public RequestOptionsAddSingleAdminToProject(ProjectAdministrator admin = default(ProjectAdministrator),
                                                     string projectGuid = default(string),
                                                     bool? includeSharedParameterTransitiveMappings = default(bool?),
                                                     bool? isVersion3O3OrLater = default(bool?)
                                                     )
        {
            this.Admin = admin;
            this.ProjectGuid = projectGuid;
            this.IncludeSharedParameterTransitiveMappings = includeSharedParameterTransitiveMappings;
            // The property name IsVersion3O3OrLater is also its JSON field name. Renaming the C#
            // property is safe only because JsonProperty pins the wire name.
            this.IsVersion3O3OrLater = isVersion3O3OrLater;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets Admin
        /// </summary>
        [JsonProperty(PropertyName = "Admin")]
        public ProjectAdministrator Admin { get; set; }

        /// <summary>
        /// Gets or Sets ProjectGuid
        /// </summary>
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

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
        #endregion
    }
}
