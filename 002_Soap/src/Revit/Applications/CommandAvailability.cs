using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Soap.Revit.Applications
{
    // The availability classes the ribbon buttons name in SoapApplication; Revit asks them
    // whether a button can be pressed. Every one but AvailabilityAlways and AvailabilityAboutUs
    // needs an authorized licence.

    /// <summary>
    /// Always pressable, also without a licence (licence, workset manager, developer tools).
    /// </summary>
    public class AvailabilityAlways : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => true;
    }

    /// <summary>
    /// The About dialog opens whatever the licence state.
    /// </summary>
    public class AvailabilityAboutUs : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => true;
    }

    public class AvailableOnlyIfLicenseAuthorized : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories) => SoapApplication.LicenseInfo_IsAuthorized;
    }

    /// <summary>
    /// Company or project administrators.
    /// </summary>
    public class AvailableOnlyToAdmins : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
            => SoapApplication.LicenseInfo_IsAuthorized && (SoapApplication.LicenseInfo.IsAdminLogged || SoapApplication.LicenseInfo.IsProjectAdminLogged);
    }

    public class AvailableOnlyToCompanyAdmins : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
            => SoapApplication.LicenseInfo_IsAuthorized && SoapApplication.LicenseInfo.IsAdminLogged;
    }

    /// <summary>
    /// Administrators, while the Guardian features are not paused.
    /// </summary>
    public class AvailableOnlyToAdminsWithActiveFeature : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
            => new AvailableOnlyToAdmins().IsCommandAvailable(applicationData, selectedCategories) && GuardianPausedFeatureFlags.IsMessagesAndPromptsActive;
    }

    /// <summary>
    /// A message goes to the project of the active document, so one must be open.
    /// </summary>
    public class AvailabilityForSendMessage : IExternalCommandAvailability
    {
        public bool IsCommandAvailable(UIApplication applicationData, CategorySet selectedCategories)
            => SoapApplication.LicenseInfo_IsAuthorized && applicationData?.ActiveUIDocument?.Document != null;
    }
}
