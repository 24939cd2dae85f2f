using System;
using System.Windows.Threading;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using Soap.Windows;

namespace Soap.ProgressDialogs
{
    /// <summary>
    /// Threading-Parameters are scattered over multiple places as there is no possiblility to use "await"
    /// when the callers are running in their own threads (Revit Command Exec., IDisposable with "using(...)" etc.).
    /// </summary>
    public class GuardianProgressViewModel : ViewModelBase
    {
        private Dispatcher? UIDispatcher;
        private Func<bool>? CancelFunc;
        private bool AutoCloseWhenFinishedInternal;
        private bool _processFinished;
        private bool _showDoubleProgressBar;
        private ProcessStats _cancellationRequestedState;
        private ProcessStats _cancelledState;
        private ProcessStats _currentState;
        private bool IsCancellationRequestedInternal;
        private bool _processCancelled;
        private Action PrimaryProcessingActionInternal;
        private string _dialogTitle;
        private ProcessStats _workerState = new ProcessStats();

        public ActionRelayCommand CancelProcessCommand { get; }

        //===========================================================

        /// <summary>
        /// Determines if the dialog should close immediately when teh process gets cancelled (or finished)
        /// </summary>
        public bool AutoCloseWhenFinished
        {
            get => AutoCloseWhenFinishedInternal;
            set
            {
                if (this.AutoCloseWhenFinishedInternal == value)
                {
                    return;
                }

                this.AutoCloseWhenFinishedInternal = value;

                this.OnPropertyChanged(nameof(this.ShowOKButton));
                this.OnPropertyChanged();
            }
        }

        public bool ProcessFinished
        {
            get => this._processFinished;
            private set
            {
                if (this._processFinished == value)
                {
                    return;
                }

                this._processFinished = value;

                this.OnPropertyChanged();
                // The finished-state handling runs after notification and may block inside
                // ShowDialog until the user confirms.
                this.RefreshProperty(nameof(this.ProcessFinished));

                this.HandleFinishedStateChanged();
            }
        }

        /// <summary>
        /// If this is set to <see langword="true"/>, an second progressbar will be displayed.
        /// </summary>
        public bool ShowDoubleProgressBar
        {
            get => _showDoubleProgressBar;
            set
            {
                if (this._showDoubleProgressBar == value)
                {
                    return;
                }

                this._showDoubleProgressBar = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.ShowDoubleProgressBar));

                // Pumps pending messages so the second bar appears at once, even while the calling
                // thread is busy working.
                SoapCommonUtils.DoEvents(10);
            }
        }

        //------------------------------

        /// <summary>
        /// Initial State of <see cref="CurrentState"/> when the cancellation is requested.
        /// Will not bi set into <see cref="WorkerState"/> to make sure, if by any chance the process will not be terminated;
        /// The caller can restore the last working state, so it will not be cut off by just a text update.
        /// </summary>
        private ProcessStats CancellationRequestedState
        {
            get => this._cancellationRequestedState;
            set
            {
                // Reference equality; a freshly created state object always replaces the previous
                // one.
                if (Equals(this._cancellationRequestedState, value))
                {
                    return;
                }

                this._cancellationRequestedState = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Initial State of <see cref="CurrentState"/> when the process is cancelled.
        /// Will not bi set into <see cref="WorkerState"/> to make sure, if by any chance the process will not be terminated;
        /// The caller can restore the last working state, so it will not be cut off by just a text update.
        /// </summary>
        private ProcessStats CancelledState
        {
            get => this._cancelledState;
            set
            {
                if (Equals(this._cancelledState, value))
                {
                    return;
                }

                this._cancelledState = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// This are either the current state (if the worker has not received any cancel request yet), or
        /// the state of the last case when a cancel request was received.
        /// </summary>
        public ProcessStats WorkerState
        {
            get => this._workerState;
            set
            {
                // Reference equality; setting the same instance again is a no-op, while changes
                // inside it notify through the instance itself.
                if (Equals(this._workerState, value))
                {
                    return;
                }

                this._workerState = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The state shown by the dialog. This is the "WorkerState" until a cancellation is requested or the process
        /// got cancelled; then it contains the "CancellationRequestedState" or the "CancelledState", so the progressbar
        /// is frozen and later changes to the "WorkerState" are not displayed.
        /// </summary>
        public ProcessStats CurrentState
        {
            get => this._currentState;
            set
            {
                // Reference equality; swapping in a snapshot freezes the display, because later
                // changes to WorkerState no longer reach the shown object.
                if (Equals(this._currentState, value))
                {
                    return;
                }

                this._currentState = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.CurrentState));
            }
        }

        /// <summary>
        /// Indicates if the process is cancellable.
        /// </summary>
        public bool IsCancellable => this.CancelFunc != null;

        /// <summary>
        /// Indicates that the user has requested the cancellation of the process.
        /// </summary>
        public bool IsCancellationRequested
        {
            get => this.IsCancellationRequestedInternal;
            set
            {
                if (this.IsCancellationRequestedInternal == value)
                {
                    return;
                }

                this.IsCancellationRequestedInternal = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Indicates, if the process was cancelled. Cancelled means stopped unexpectangly or through user request. This will be displayed to
        /// the user.
        /// </summary>
        public bool ProcessCancelled
        {
            get => this._processCancelled;
            set
            {
                if (this._processCancelled == value)
                {
                    return;
                }

                this._processCancelled = value;

                this.OnPropertyChanged();
                this.RefreshProperty(nameof(this.ProcessCancelled));
            }
        }
        
        public bool ShowOKButton => this.AutoCloseWhenFinished == false;

        public Action PrimaryProcessingAction
        {
            get => this.PrimaryProcessingActionInternal;
            set
            {
                if (Equals(this.PrimaryProcessingActionInternal, value))
                {
                    return;
                }

                this.PrimaryProcessingActionInternal = value;

                this.OnPropertyChanged();
            }
        }

        public string DialogTitle
        {
            get => this._dialogTitle;
            set
            {
                if (String.Equals(_dialogTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._dialogTitle = value;

                this.OnPropertyChanged();
            }
        }

        //===========================================================

        public GuardianProgressViewModel(string dialogTitle, string? maincaption, int maxValue, Func<bool>? cancelCallback, bool autoCloseWhenFinished, Action primaryProcessingAction, bool showDoubleProgresbars)
        {
            // Captures the dispatcher of the constructing thread, so the view model must be
            // created on the UI thread for asynchronous refreshes to reach the dialog.
            this.UIDispatcher = Dispatcher.FromThread(System.Threading.Thread.CurrentThread);

            // Until a cancellation is requested, the dialog shows the live worker object itself,
            // so SetProcessDetails updates are visible immediately.
            this.CurrentState = this.WorkerState;

            ShowDoubleProgressBar = showDoubleProgresbars;
            
            this.DialogTitle = dialogTitle;
            // Resets the first bar to 0 of maxValue; with maxValue 50 the bar starts at 0/50.
            this.SetProcessDetails(maincaption, null, 0, maxValue);

            // A null callback makes the dialog non-cancellable, so the cancel command is disabled
            // and closing is never intercepted.
            this.CancelFunc = cancelCallback;
            this.AutoCloseWhenFinished = autoCloseWhenFinished;

            this.PrimaryProcessingAction = primaryProcessingAction;

            // Cancel is allowed only once, and never after the process has finished.
            this.CancelProcessCommand = new ActionRelayCommand(this.AttemptCancel, () =>
            {
                return this.IsCancellable && this.IsCancellationRequested == false && this.ProcessFinished == false;
            });
        }

        private void AttemptCancel()
        {
            if (this.CancelFunc != null)
            {
                // Takes the snapshot before setting the flag and calling back, so the dialog
                // freezes on the last real progress values, such as 30/100, with the cancellation
                // caption.
                this.CancellationRequestedState = ProcessStats.GetCancelRequestedState(this.WorkerState);
                this.CurrentState = this.CancellationRequestedState;

                this.IsCancellationRequested = true;
                // The callback's bool result is ignored; the worker must still call
                // SetProcessSuccessFullyCancelled or SetProcessSuccessFullyFinished to end the
                // dialog.
                this.CancelFunc();
            }
        }

        public void SetDialogTitleAndCaption(string dialogTitle, string? mainCaptionOrNull)
        {
            this.DialogTitle = dialogTitle;

            if (mainCaptionOrNull != null && this.WorkerState != null)
            {
                this.WorkerState.MainCaption = mainCaptionOrNull;
            }
        }

        /// <summary>
        /// Null arguments leave the corresponding values unchanged; a max value is applied only
        /// together with its current value.
        /// </summary>
        public void SetProcessDetails(string? mainCaptionOrNull, string? progress1CaptionOrNull, int? progress1value,
            int? progress1maxValue, string? progress2CaptionOrNull = null, int? progress2value = null, int? progress2maxValue = null)
        {
            if (mainCaptionOrNull != null || progress1CaptionOrNull != null || progress2CaptionOrNull != null)
            {
                SetStatsCaptions(mainCaptionOrNull, progress1CaptionOrNull, progress2CaptionOrNull, this.WorkerState);
            }

            if(progress1value != null)
            {
                SetStatsForProgressbar1(progress1value.Value, progress1maxValue, this.WorkerState);
            }
            
            if(progress2value != null)
            {
                SetStatsForProgressbar2(progress2value.Value, progress2maxValue, this.WorkerState);
            }

            // Refreshes on the UI thread when called from a worker, and also refreshes directly
            // below so a caller on the UI thread sees the change without waiting for the queued
            // call.
            this.UIDispatcher?.InvokeAsync(() =>
            {
                this.CurrentState?.RefreshAllProperties();
            });
            
            this.CurrentState.RefreshAllProperties();
            
            this.RefreshProperty(nameof(this.CurrentState));
        }

        private static void SetStatsCaptions(string? mainCaptionOrNull, string? progress1CaptionOrNull, string? progress2CaptionOrNull, ProcessStats processStats)
        {
            if (mainCaptionOrNull != null)
            {
                processStats.MainCaption = mainCaptionOrNull;
            }

            if (progress1CaptionOrNull != null)
            {
                processStats.Progress1Caption = progress1CaptionOrNull;
            }

            if (progress2CaptionOrNull != null)
            {
                processStats.Progress2Caption = progress2CaptionOrNull;
            }
        }

        private static void SetStatsForProgressbar1(int progress1value, int? progress1maxValue, ProcessStats processStats)
        {
            processStats.Progress1CurrentValue = progress1value;

            if (progress1maxValue != null)
            {
                processStats.Progress1MaxValue = progress1maxValue.Value;
            }
        }

        private static void SetStatsForProgressbar2(int progress2value, int? progress2maxValue, ProcessStats processStats)
        {
            processStats.Progress2CurrentValue = progress2value;

            if (progress2maxValue != null)
            {
                processStats.Progress2MaxValue = progress2maxValue.Value;
            }
        }

        //-----

        public void SetProcessSuccessFullyCancelled()
        {
            this.ProcessCancelled = true;
            // Current values are reset to 0 in the cancelled snapshot, while the max values are
            // kept; 30/100 becomes 0/100.
            this.CancelledState = ProcessStats.GetCancelledState(this.WorkerState);

            this.CurrentState = this.CancelledState;
            // Set last so the finished handling closes or shows the dialog with the cancelled
            // state already displayed.
            this.ProcessFinished = true;
        }

        /// <summary>
        /// Indicate that a process is finished.
        /// </summary>
        public void SetProcessSuccessFullyFinished()
        {
            this.ProcessFinished = true;
        }
        
        /// <summary>
        /// Receive notification when the worker is finished and close the window or show it until the user confirms.
        /// This is safe to be called in all states. So we don not have to wait for successfully finding the associated window.
        /// </summary>
        private void HandleFinishedStateChanged()
        {
            // Tolerates a missing window, so this runs safely even before a window is associated.
            var window = this.AssociatedWindow?.GetWindow();

            if (this.AutoCloseWhenFinished)
            {
                window?.Close();
            }
            else
            {
                // Hide followed by ShowDialog turns the dialog modal, blocking the caller here
                // until the user presses OK.
                window?.Hide();

                window?.ShowDialog();
            }
            
            /* in all cases, regardless if the window is closed by the user or the worker has closed the window, this needs to be called to
             * release the references to the "WorkerAction" (the delegate of the caller) to prevent memory leaks. */
            
            if (window != null)
            {
                // Clearing DataContext drops the window's reference to this view model and,
                // through it, to the caller's delegate.
                window.DataContext = null;
            }
        }

        public void EnsureProgressDialogIsClosed()
        {
            var window = this.AssociatedWindow?.GetWindow();

            // Only a visible window is closed; if the process is still running and cancellable,
            // the closing handler turns this into a cancel request instead.
            if (window != null && window.IsVisible)
            {
                window?.Close();
            }
        }
    }
}
