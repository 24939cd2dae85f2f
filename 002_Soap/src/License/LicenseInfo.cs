using System.Collections.Generic;
using Soap.Models;

namespace Soap.License
{
    /// <summary>
    /// The signed-in user's licence as the add-in holds it. IsAuthorized and IsInPeriod are only
    /// read here; nothing in this class sets them.
    /// </summary>
    public class LicenseInfo
    {
        public string CompanyId { get; set; }

        public string DefaultCompanyId { get; set; }

        public string CompanyName { get; set; }

        public string UserName { get; set; }

        public string UserEmail { get; set; }

        public string RevitUserName { get; set; }

        public string RevitVersion { get; set; }

        public string AppVersion { get; set; }

        public string MotherboardId { get; set; }

        public string Privilege { get; set; }

        public bool HasAdminPriviledges { get; set; }

        public bool IsAdminLogged { get; set; }

        public bool IsProjectAdminLogged { get; set; }

        public bool AutoAddAsAdminToProjects { get; set; }

        public bool AllowAddAsAdminToProjects { get; set; }

        public int TotalAdminLicenses { get; set; }

        public List<BackendlessAdminInfo> BackendlessAdminsInfoList { get; set; }

        public bool IsAuthorized { get; private set; }

        public bool IsInPeriod { get; private set; }
    }
}
