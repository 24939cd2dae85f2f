namespace Soap.Models
{
    using Newtonsoft.Json;

    /// <summary>
    /// used for autoregistration purpose to determine if the DESG GUID GOT CATURED INTO Revit Project
    /// stored here BEFORE proceed with AUtoregistration. DESG has no idea of guardian client in binar<
    /// --> it works with Forge API only
    /// </summary>
    public class DocumentGuidVerificationResult
    {
        /// <summary>
        /// Answer used during autoregistration to decide how to proceed for a document.
        /// </summary>
        public DocumentGuidVerificationResult() { }

        public DocumentGuidVerificationResult(int? actionType = null, Soap.Models.ProjectInfo projectInfo = null, Soap.Models.ProjectInfo projectInfoMatchingByPath = null)
        {
            this.ActionType = actionType;
            this.ProjectInfo = projectInfo;
            this.ProjectInfoMatchingByPath = projectInfoMatchingByPath;
        }


        /// <summary>
        /// ActionType is a bare nullable int; its meanings are not defined in this class.
        /// </summary>
        [JsonProperty(PropertyName = "ActionType")]
        public int? ActionType { get; set; }

        [JsonProperty(PropertyName = "ProjectInfo")]
        public ProjectInfo ProjectInfo { get; set; }

        /// <summary>
        /// A second project match found by path, separate from ProjectInfo, so the two can point at
        /// different projects.
        /// </summary>
        [JsonProperty(PropertyName = "ProjectInfoMatchingByPath")]
        public ProjectInfo ProjectInfoMatchingByPath { get; set; }
    }



}
