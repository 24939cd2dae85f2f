using System.Threading.Tasks;
using Soap.MVVM;
using Soap.SessionCaching;

namespace Soap.License
{
    /// <summary>The licence as the sign-in window shows it.</summary>
    public class LicenseViewModel : ViewModelBase
    {
        public LicenseViewModel(LicenseInfo licenseInfo)
        {
            LicenseInfo = licenseInfo;
        }

        public LicenseInfo LicenseInfo { get; }

        /// <summary>
        /// After a sign-in, on the caller's (UI) thread: a licensed user's company data starts
        /// loading and an admin is added to the open projects; the ribbon and the bindings read the
        /// licence again.
        /// </summary>
        public Task PerformOnLicenseUpdate()
        {
            if (LicenseInfo?.IsAuthorized == true)
            {
                SessionLightCache.Instance.InitBasicCacheLoading();
                Revit.Applications.SoapApplication.AddAdminToProjectOnLoginEvent.Raise();
            }
            Revit.Applications.SoapApplication.IsLicenseInitialized = true;
            Revit.Applications.SoapApplication.SetCommandButtonVisibilityForLicense();
            RefreshAllProperties();
            return Task.CompletedTask;
        }
    }
}
