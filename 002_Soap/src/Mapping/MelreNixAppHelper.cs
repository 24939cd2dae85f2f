/*
 * Holds the state shared by the other parts of this partial class: a static singleton, two API
 * clients and user details that are read from SoapApplication each time they are accessed.
 */
using Soap.Revit.Applications;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        ISoapProdApiApp ApiClient { get; set; }
        ISoapProdApiApp ApiClientWithHigherTimeout { get; set; }
        public static MelreNixAppHelper Instance { get; } = new MelreNixAppHelper();
        /// <summary>
        /// The other parts call through the static Instance for the clients but read these virtual
        /// values from the current object, so a subclass can supply its own company and user.
        /// </summary>
        internal virtual string CompanyId { get { return SoapApplication.CompanyLicenseGuid; } }
        public virtual string Username { get { return SoapApplication.Username; } }
        public virtual string UserEmail { get { return SoapApplication.UserEmail; } }
        public bool IsAdminUser => SoapApplication.HasAdminAccess;
    }
}
