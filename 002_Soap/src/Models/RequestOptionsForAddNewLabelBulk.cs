using System.Collections.Generic;
using Newtonsoft.Json;

namespace Soap.Models
{
    /// <summary>
    /// Request options class used to add new label in bulk.
    ///Calling service AddNewLabelBulk
    ///Corresponding controller method to call
    /// </summary>
    public class RequestOptionsForAddNewLabelBulk
    {
        #region [-Constructors-]
        /// <summary>
        /// Parameterless constructor for JSON deserialization. Labels starts as null.
        /// </summary>
        public RequestOptionsForAddNewLabelBulk()
        {}
        public RequestOptionsForAddNewLabelBulk(IList<Label> labels = default(IList<Label>)
                                                )
        {
            // The caller's list is kept by reference, not copied.
            this.Labels = labels;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets or Sets Labels
        /// </summary>
        [JsonProperty(PropertyName = "Labels")]
        public IList<Label> Labels { get; set; }
        #endregion
    }
}
