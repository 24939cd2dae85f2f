/*
 * Bindable UI state for a property-explorer run: whether the progress bar is shown, and an
 * optional progress helper. The progress members forward to that helper. While no helper is set
 * they do nothing or return false, so callers need no null checks. Setters raise change
 * notifications only when the value actually changes.
 */
using Soap.MVVM;
using Soap.ProgressDialogs;

namespace Soap.NewDocLoader.Explorer
{
    public class PropertyExplorerUISettings : NotifyPropertyBase
    {
        private bool _ShowProgressBar = true;
        private ProgressViewHelper _ProgressHelper;

        public bool ShowProgressBar
        {
            get => _ShowProgressBar;
            set
            {
                if (_ShowProgressBar == value)
                    return;
                _ShowProgressBar = value;
                OnPropertyChanged(nameof(ShowProgressBar));
            }
        }

        public ProgressViewHelper ProgressHelper
        {
            get => _ProgressHelper;
            set
            {
                // Replacing the helper also notifies IsActiveAndCancellationRequested. That
                // property is computed from the helper, so bindings would otherwise keep the old
                // answer.
                if (Equals(_ProgressHelper, value))
                    return;
                _ProgressHelper = value;
                OnPropertyChanged(nameof(IsActiveAndCancellationRequested));
                OnPropertyChanged(nameof(ProgressHelper));
            }
        }

        public PropertyExplorerUISettings(bool showProgressBar)
        {
            // Goes through the setter. The field starts true, so passing true raises no
            // notification.
            ShowProgressBar = showProgressBar;
        }

        public void SetDoubleProgressBar(bool turnOn)
        {
            // Does nothing unless both a helper and its view model exist.
            if (ProgressHelper?.ProgressViewModel != null)
                ProgressHelper.ProgressViewModel.ShowDoubleProgressBar = turnOn;
        }

        public void SetProgress(string mainCaptionOrNull, string progress1CaptionOrNull, int? value, int? maxValue,
            string progress2CaptionOrNull = null, int? progress2value = null, int? progress2maxValue = null)
        {
            ProgressHelper?.SetProgress(mainCaptionOrNull, progress1CaptionOrNull, value, maxValue,
                progress2CaptionOrNull, progress2value, progress2maxValue);
        }

        public bool IsActiveAndCancellationRequested => ProgressHelper?.IsActiveAndCancellationRequested ?? false;

        public bool IsCancelledByUser()
        {
            return ProgressHelper?.IsCancelledByUser() ?? false;
        }
    }
}
