using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to delete a bulk of labels.
    ///Calling service DeleteLabels
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForDeleteLabels
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. LabelGuidList starts as null.
        /// </summary>
        public RequestOptionsForDeleteLabels()
        { }
        /// <summary>
        /// Shares the "LabelCateogryId" field name with the single-label delete, so both reach the
        /// service under the same key.
        /// </summary>
        public RequestOptionsForDeleteLabels(int? labelCateogryId = default(int?),
                                             IList<string> labelGuidList = default(IList<string>),
                                             string username = default(string)
                                             )
        {
            this.LabelCateogryId = labelCateogryId;
            this.LabelGuidList = labelGuidList;
            // The list is kept by reference. An empty list is sent as an empty array, not as null.
            this.Username = username;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets LabelCateogryId
        /// </summary>
        [JsonProperty(PropertyName = "LabelCateogryId")]
        public int? LabelCateogryId { get; set; }

        /// <summary>
        /// Gets or Sets LabelGuidList
        /// </summary>
        [JsonProperty(PropertyName = "LabelGuidList")]
        public IList<string> LabelGuidList { get; set; }

        /// <summary>
        /// Gets or Sets Username
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }
        #endregion
    }
}
