using System;
using System.Windows;

namespace Soap.ProgressDialogs
{
    /// <summary>
    /// Shows the program's progress view for a process and hands the process the calls to report
    /// progress, see a cancel request and end the view. With no primary action the view opens at
    /// once beside the caller; with one, InvokeActionAndShowDialog opens it modally and runs the
    /// action inside it.
    /// </summary>
    public class ProgressViewHelper
    {
        private readonly GuardianProgressView progressView;

        private ProgressViewHelper(GuardianProgressView progressView, GuardianProgressViewModel progressViewModel)
        {
            this.progressView = progressView;
            ProgressViewModel = progressViewModel;
        }

        public GuardianProgressViewModel ProgressViewModel { get; }

        /// <summary>
        /// The view is cancellable only with a cancel callback; canCancel is handed to the view.
        /// </summary>
        public static ProgressViewHelper SetupNewProgressDialog(Window ownerWindow, string title, string mainCaption, int maxValue,
            Func<bool> cancelCallback = null, bool canCancel = true, bool showDoubleProgressBar = false,
            Action primaryProcessingAction = null, bool autoCloseWhenFinished = true)
        {
            var progressViewModel = new GuardianProgressViewModel(title, mainCaption, maxValue, cancelCallback, autoCloseWhenFinished, primaryProcessingAction, showDoubleProgressBar);
            var progressView = new GuardianProgressView(ownerWindow, canCancel) { DataContext = progressViewModel };
            progressViewModel.AssociatedWindow = progressView;

            if (primaryProcessingAction == null)
            {
                progressView.Show();
            }

            return new ProgressViewHelper(progressView, progressViewModel);
        }

        public bool IsCancelledByUser()
        {
            return ProgressViewModel.IsCancellationRequested;
        }

        /// <summary>
        /// A cancel request on a process that is still running.
        /// </summary>
        public bool IsActiveAndCancellationRequested => ProgressViewModel.IsCancellationRequested && !ProgressViewModel.ProcessFinished;

        /// <summary>
        /// Opens the view modally and, once it shows, runs the primary action; the view ends as
        /// finished when the action returns, unless the action ended it itself.
        /// </summary>
        public void InvokeActionAndShowDialog()
        {
            progressView.ContentRendered += RunPrimaryProcessingAction;
            progressView.ShowDialog();
        }

        private void RunPrimaryProcessingAction(object sender, EventArgs e)
        {
            progressView.ContentRendered -= RunPrimaryProcessingAction;
            try
            {
                ProgressViewModel.PrimaryProcessingAction?.Invoke();
            }
            finally
            {
                if (!ProgressViewModel.ProcessFinished)
                {
                    ProgressViewModel.SetProcessSuccessFullyFinished();
                }
            }
        }
    }

    /// <summary>
    /// Progress calls that also take a null helper (a process run without a progress view), which then shows nothing.
    /// </summary>
    public static class ProgressViewHelperExtensions
    {
        /// <summary>
        /// Null arguments leave the shown values as they are.
        /// </summary>
        public static void SetProgress(this ProgressViewHelper helper, string mainCaptionOrNull = null, string progress1CaptionOrNull = null, int? value = null, int? maxValue = null,
            string progress2CaptionOrNull = null, int? progress2value = null, int? progress2maxValue = null)
        {
            helper?.ProgressViewModel.SetProcessDetails(mainCaptionOrNull, progress1CaptionOrNull, value, maxValue, progress2CaptionOrNull, progress2value, progress2maxValue);
        }

        /// <summary>
        /// Shows progressText over the first bar at currentIndex of totalNumber.
        /// </summary>
        public static void SetProgress(this ProgressViewHelper helper, string progressText, int? currentIndex, int? totalNumber)
        {
            helper.SetProgress(null, progressText, currentIndex, totalNumber);
        }
    }
}
