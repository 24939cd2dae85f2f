using System.Threading.Tasks;
using Soap.MVVM;
using Soap.SessionCaching;

namespace Soap.License
{
    /// <summary>The licence as the sign-in window shows it.</summary>
    public class LicenseViewModel : ViewModelBase
    {
        /// <summary>The view model of the signed-in user's licence.</summary>
        public LicenseViewModel() : this(Revit.Applications.SoapApplication.LicenseInfo)
        {
        }

        public LicenseViewModel(LicenseInfo licenseInfo)
        {
            LicenseInfo = licenseInfo;
        }

        public LicenseInfo LicenseInfo { get; }

        /// <summary>
        /// After a sign-in: a licensed user's company data starts loading, and the bindings read
        /// the licence again.
        /// </summary>
        public Task PerformOnLicenseUpdate()
        {
            return Task.Run(() =>
            {
                if (LicenseInfo?.IsAuthorized == true)
                    SessionLightCache.Instance.InitBasicCacheLoading();
                RefreshAllProperties();
            });
        }
    }
}
