/*
 * Asks a helper for a one-time password and shows the result, its status and a tooltip through
 * bindable properties. The constructor wires GenerateOTP into an async command, wires CopyOTP into
 * a relay command and sets the status to New. GenerateOTP clears the previous password and
 * tooltip, marks the status Busy and awaits the helper. A non-empty password sets a copy tooltip,
 * marks Success and copies the password to the clipboard on the UI dispatcher. An empty result or
 * an exception marks Failed, with a message in the tooltip.
 */
using Soap.CustomControls;
using Soap.Models;
using Soap.MVVM;
using Soap.MVVM.AyncCommand;
using Soap.Utils;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;


namespace Soap.CompanySettings
{
    class GenerateOTPViewModel : ViewModelBase
    {
        private AsyncCommand<object> _generateOTPCommand;
        private ActionRelayCommand _copyOTPCommand;


        #region Public Properties

        public AsyncCommand<object> GenerateOTPCommand
        {
            get { return _generateOTPCommand; }
            set { SetProperty(ref _generateOTPCommand, value, propertyName: nameof(GenerateOTPCommand)); }
        }

        public ActionRelayCommand CopyOTPCommand
        {
            get { return _copyOTPCommand; }
            set { SetProperty(ref _copyOTPCommand, value, propertyName: nameof(CopyOTPCommand)); }
        }

        /// <summary>
        /// Moves from New to Busy, then to Success or Failed, on each generation.
        /// </summary>
        private AsyncOperationStatus generateOTPStatus;

        public AsyncOperationStatus GenerateOTPStatus
        {
            get { return generateOTPStatus; }
            set
            {
                if (this.generateOTPStatus != value)
                {
                    this.generateOTPStatus = value;
                    NotifyPropertyChanged("GenerateOTPStatus");
                    RefreshProperty("GenerateOTPStatus");
                }
            }
        }


        private string password;
        public string Password
        {
            get { return password; }
            set
            {
                if (!string.Equals(this.password, value, StringComparison.Ordinal))
                {
                    this.password = value;
                    NotifyPropertyChanged("Password");
                    RefreshProperty("Password");
                }
            }
        }
        private string tooltipMessage;
        public string TooltipMessage
        {
            get { return tooltipMessage; }
            set
            {
                if (!string.Equals(this.tooltipMessage, value, StringComparison.Ordinal))
                {
                    this.tooltipMessage = value;
                    NotifyPropertyChanged("TooltipMessage");
                    RefreshProperty("TooltipMessage");
                }
            }
        }

        #endregion


        #region Constructors

        public GenerateOTPViewModel()
            : base()
        {
            this.GenerateOTPCommand = AsyncCommand.Create(GenerateOTP);
            this.CopyOTPCommand = new ActionRelayCommand(CopyOTP);
            this.GenerateOTPStatus = AsyncOperationStatus.New;
        }

        #endregion


        #region Command Methods

        /// <summary>
        /// Copies whatever Password holds at the moment. The copy command and the automatic copy
        /// after a successful generation both call it.
        /// </summary>
        private void CopyOTP()
        {
            Clipboard.SetText(this.Password);
        }

        private async Task GenerateOTP()
        {
            // The old password is cleared before the status turns Busy, so a stale value is not
            // shown or copied while the new request runs.
            this.Password = string.Empty;
            this.GenerateOTPStatus = AsyncOperationStatus.Busy;
            TooltipMessage = string.Empty;
            SoapCommonUtils.DoEvents(10);
            try
            {
                // ConfigureAwait(false) lets the rest of the method run off the UI thread. The
                // property setters below may therefore fire from a pool thread.
                string otp = await Mapping.MelreNixAppHelper.Instance.CreateOTPAsync().ConfigureAwait(false);
                // Null and empty results both count as failure and fall through to the generic
                // message.
                if (!string.IsNullOrEmpty(otp))
                {
                    this.Password = otp;

                    TooltipMessage = Properties.Resources.Common_Copy;
                    this.GenerateOTPStatus = AsyncOperationStatus.Success;

                    // The clipboard must be reached from the UI thread, which the await above may
                    // have left, so the copy goes through the dispatcher.
                    UIUtils.UIDispatcher.Invoke(() => { CopyOTP(); });

                    // Returning here skips the failure assignments that follow.
                    return;
                }

                TooltipMessage = "Unknown error occured";
                this.GenerateOTPStatus = AsyncOperationStatus.Failed;
            }
            catch (Exception ex)
            {
                // The tooltip shows the exception type and its message separated by a tab, for
                // example the type name, a tab, then the message text.
                TooltipMessage = ex.GetType().Name + "\t" + ex.Message;
                this.GenerateOTPStatus = AsyncOperationStatus.Failed;
            }
        }

        #endregion



    }
}
