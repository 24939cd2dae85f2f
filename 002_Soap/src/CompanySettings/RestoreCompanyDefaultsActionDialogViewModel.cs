using Soap.MVVM;

namespace Soap.CompanySettings
{
    /// <summary>
    /// The choice made in the restore-company-defaults dialog; null when it was cancelled.
    /// </summary>
    public class RestoreCompanyDefaultsActionDialogViewModel : ViewModelBase
    {
        private RestoreCompanySettingsAction? restoreActionResult;

        public RestoreCompanySettingsAction? RestoreActionResult
        {
            get => restoreActionResult;
            set
            {
                if (restoreActionResult == value) return;
                restoreActionResult = value;
                RefreshProperty(nameof(RestoreActionResult));
            }
        }
    }
}
