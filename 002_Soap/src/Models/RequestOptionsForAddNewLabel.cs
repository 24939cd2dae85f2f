using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to add new label.
    ///Calling service AddNewLabel
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForAddNewLabel
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization and object initializers.
        /// </summary>
        public RequestOptionsForAddNewLabel()
        { }
        public RequestOptionsForAddNewLabel(string companyLicenseGuid = default(string),
                                            Label label = default(Label)
                                            )
        {
            this.CompanyLicenseGuid = companyLicenseGuid;
            // The label is stored by reference, so edits before sending appear in the request.
            this.Label = label;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets CompanyLicenseGuid
        /// </summary>
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        /// <summary>
        /// Gets or Sets Label
        /// </summary>
        [JsonProperty(PropertyName = "Label")]
        public Label Label { get; set; }
        #endregion
    }
}
