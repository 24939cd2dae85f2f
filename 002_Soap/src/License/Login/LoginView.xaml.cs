/*
 * Runs a login dialog that signs a user in against Backendless, may require a six-digit code sent
 * by email, and then either asks for a new password or shows a success panel. Every step switches
 * panels by toggling Visibility and records the active step in CurrentContext, which BtnOk_Click
 * reads. A successful login stores BackendlessUser and companyGuid, and the MFA, new-password and
 * success steps reuse them, so LoginAction has to run before any of those steps. Network calls sit
 * inside try/catch blocks that show the exception message in a dialog. Several handlers move UI
 * updates onto the window's thread through the Dispatcher.
 */
using SOAPBackendlessAPI;
using Soap.CustomControls;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.Properties;
using Soap.SessionCaching;
using Soap.Windows;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Navigation;

namespace Soap.License.Login
{
    /// <summary>
    /// Interaction logic for LoginView.xaml
    /// </summary>
    public partial class LoginView : SoapWindow, IComponentConnector
    {
        /// <summary>
        /// The dialog steps. Only the Set*Context methods change CurrentContext, and BtnOk_Click
        /// acts only in NewPassword.
        /// </summary>
        private enum Context
        {
            Login,
            ForgotPassword,
            NewPassword,
            Success
        }
        /// <summary>
        /// One-shot 60-second timer that brings back the resend-code link. It is created on demand,
        /// and it is disposed and set back to null each time it fires or the code check succeeds.
        /// </summary>
        System.Timers.Timer EnableResendVerificationEmailButtonTimer = null;

        internal LicenseInfo LicenseInfo { get; set; }
        private SOAPBackendlessAPI.BackendlessUser BackendlessUser { get; set; }
        private Context CurrentContext { get; set; }
        private UserInfo UserInfo { get; set; }
        private LicenseViewModel LicenseViewModel { get; set; }
        /// <summary>
        /// Filled from the company objectId on the logged-in user. While it is empty,
        /// SendVerificationEmail sends nothing and the OTP handler never checks a code.
        /// </summary>
        private string companyGuid = string.Empty;

        // Constructors

        public LoginView(LicenseInfo licenseInfo, UserInfo userInfo, LicenseViewModel licenseViewModel, Window parentWindow = null)
            : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();

            UserInfo = userInfo;
            LicenseInfo = licenseInfo;
            LicenseViewModel = licenseViewModel;

            // CurrentContext still holds its default value here, which is Login as the first enum
            // member, so SetLoginContext skips its forgot-password cleanup.
            SetLoginContext();

            // Fills in the credentials that SetSuccessContext saved after an earlier login with
            // remember-me checked. The password is stored encrypted and decrypted here.
            if (!string.IsNullOrEmpty(UserProfileSetting.Instance.LastRememberedAdminEmail))
            {
                EmailTextBox.Text = UserProfileSetting.Instance.LastRememberedAdminEmail;
                ActivationPasswordBox.Password = Utils.StringUtils.Decrypt(UserProfileSetting.Instance.LastRememberedAdminPassword);
                RememberMeCheckbox.IsChecked = true;
            }
        }

        // Override methods

        protected override void SoapWindow_Loaded(object sender, RoutedEventArgs e)
        {
            base.SoapWindow_Loaded(sender, e);
            // The logo loads after the base Loaded handling. If the stream gives no image, the
            // source set in XAML stays.
            GetCompanyLogo();
        }

        // Private methods

        private void GetCompanyLogo()
        {
            System.Windows.Media.ImageSource companyLogo = Utils.UIUtils.GetImageSourceFromStream(SessionLightCache.Instance.GetSquareCompanyLogoStream());
            if (companyLogo != null)
            {
                imgMain.Source = companyLogo;
            }
        }

        // Event Handling

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button press starts dragging the window.
            if (e.ChangedButton == MouseButton.Left)
            {
                DragMove();
            }
        }

        private void ForgotPassword_Click(object sender, MouseButtonEventArgs e)
        {
            SetForgotPasswordContext();
        }

        private async void BtnActivate_Click(object sender, RoutedEventArgs e)
        {
            // An async void handler. LoginAction catches its own exceptions and shows them in a
            // dialog.
            await LoginAction().ConfigureAwait(false);
        }

        private void BtnBack_Click(object sender, RoutedEventArgs e)
        {
            // These controls are visible only in the ForgotPassword context, so SetLoginContext
            // would also collapse them. Collapsing them here as well changes nothing.
            ForgotPasswordPanel.Visibility = Visibility.Collapsed;
            BtnContinue.Visibility = Visibility.Collapsed;
            BtnBack.Visibility = Visibility.Collapsed;
            SetLoginContext();
        }

        private void BtnContinue_Click(object sender, RoutedEventArgs e)
        {
            ResetPasswordAction();
        }

        private async void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Ok does something only in the new-password step. In every other context the click is
            // ignored.
            switch (CurrentContext)
            {
                case Context.NewPassword:
                    await NewPasswordAction().ConfigureAwait(false);
                    break;
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow(false);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // In WPF, setting DialogResult on a window opened with ShowDialog closes it and
            // returns true to the caller.
            this.DialogResult = true;
        }

        // Set form context

        private void SetLoginContext()
        {
            // Hides the forgot-password controls only when returning from that step. Other callers
            // never had them visible.
            if (CurrentContext == Context.ForgotPassword)
            {
                ForgotPasswordPanel.Visibility = Visibility.Collapsed;
                BtnContinue.Visibility = Visibility.Collapsed;
                BtnBack.Visibility = Visibility.Collapsed;
            }
            CurrentContext = Context.Login;
            EmailAndPasswordPanel.Visibility = Visibility.Visible;
            BtnActivate.Visibility = Visibility.Visible;
        }

        private void SetForgotPasswordContext()
        {
            CurrentContext = Context.ForgotPassword;
            EmailAndPasswordPanel.Visibility = Visibility.Collapsed;
            BtnActivate.Visibility = Visibility.Collapsed;

            ForgotPasswordPanel.Visibility = Visibility.Visible;
            BtnContinue.Visibility = Visibility.Visible;
            BtnBack.Visibility = Visibility.Visible;

            // Copies the login email so the reset form starts out filled.
            EmailTextBoxForForgotPassword.Text = EmailTextBox.Text;
        }

        private void SetNewPasswordContext()
        {
            CurrentContext = Context.NewPassword;
            EmailAndPasswordPanel.Visibility = Visibility.Collapsed;
            BtnActivate.Visibility = Visibility.Collapsed;
            // OTPPanel is collapsed too, because this step can follow a successful MFA code check.
            OTPPanel.Visibility = Visibility.Collapsed;

            NewPasswordPanel.Visibility = Visibility.Visible;
            BtnOk.Visibility = Visibility.Visible;
            BtnCancel.Visibility = Visibility.Visible;
        }

        private async Task SetSuccessContext(bool isForLogin)
        {
            // The `== true` test also treats a null LicenseInfo as unauthorized. In that case the
            // window closes without showing the success panel.
            if (LicenseInfo?.IsAuthorized == true)
            {
                CurrentContext = Context.Success;
                // The license update completes before the panels switch to the success view.
                await LicenseViewModel.PerformOnLicenseUpdate().ConfigureAwait(false);
                EmailAndPasswordPanel.Visibility = Visibility.Collapsed;
                BtnActivate.Visibility = Visibility.Collapsed;
                OTPPanel.Visibility = Visibility.Collapsed;
                NewPasswordPanel.Visibility = Visibility.Collapsed;
                BtnOk.Visibility = Visibility.Collapsed;
                BtnCancel.Visibility = Visibility.Collapsed;
                CongratulationsPanel.Visibility = Visibility.Visible;
                BtnClose.Visibility = Visibility.Visible;

                // Only the login path updates remembered credentials. NewPasswordAction passes
                // false, so a password set in the new-password form is never saved here.
                if (isForLogin)
                {
                    if (RememberMeCheckbox.IsChecked == true)
                    {
                        UserProfileSetting.Instance.LastRememberedAdminEmail = EmailTextBox.Text;
                        // The password is trimmed before encryption, matching the trimmed value
                        // LoginAction sent to the server.
                        UserProfileSetting.Instance.LastRememberedAdminPassword = Utils.StringUtils.Encrypt(ActivationPasswordBox.Password?.Trim());
                    }
                    else
                    {
                        // With remember-me unchecked, a chained assignment clears both the stored
                        // email and the stored password.
                        UserProfileSetting.Instance.LastRememberedAdminEmail = UserProfileSetting.Instance.LastRememberedAdminPassword = string.Empty;
                    }

                    // Saves to file whether the credentials were stored or cleared.
                    UserProfileSetting.Instance.SaveToFile();

                }
            }
            else
            {
                this.Close();
            }
        }

        // Credentials actions

        private async Task NewPasswordAction()
        {
            if (!Utils.InternetConnection.IsConnectedToInternet())
            {
                MessageDialog.ShowOKDialog(Properties.Resources.Common_NoInternet, MessageDialogStyle.Warning);
                return;
            }

            // Both entries are trimmed before they are compared, so "abc1 " and "abc1" count as
            // the same password.
            string passwordFirstAttempt = NewPasswordBox1.Password.Trim();
            string passwordSecondAttempt = NewPasswordBox2.Password.Trim();

            if (!Utils.Validate.IsPasswordValid(passwordFirstAttempt))
            {
                MessageDialog.ShowOKDialog(Properties.Resources.Common_PasswordInvalid, MessageDialogStyle.Warning);
                return;
            }

            // The too-short message appears when IsPasswordTooShort returns false. A true result
            // is what lets the password continue.
            if (!Utils.Validate.IsPasswordTooShort(passwordFirstAttempt))
            {
                MessageDialog.ShowOKDialog(Properties.Resources.Common_PasswordTooShort, MessageDialogStyle.Warning);
                return;
            }

            if (passwordFirstAttempt != passwordSecondAttempt)
            {
                MessageDialog.ShowOKDialog(Properties.Resources.Common_PasswordDoNotMatch, MessageDialogStyle.Warning);
                return;
            }

            try
            {
                // Login or re-login to Backendless
                AppManager.ConnectApp();

                // BackendlessUser was set by LoginAction. This method runs only in the NewPassword
                // context, which OnLoginSucceeded enters after a login.
                object[] parameters = { BackendlessUser.ObjectId, passwordFirstAttempt };
                Utils.OperationTracker ot = new();
                // The same message and tracker are logged before and after the call, so the two
                // entries bracket the request.
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - NewPasswordAction() -> Backendless -> admin.setPassword ", () => ot);
                // The returned dictionary is not used. A failure shows up as an exception, and the
                // catch turns it into a warning dialog.
                Backendless.CustomService.Invoke<Dictionary<string, object>>("admin", "setPassword", parameters);
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - NewPasswordAction() -> Backendless -> admin.setPassword ", () => ot);
                // Passes false so the remembered credentials are left as they are.
                await SetSuccessContext(false).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                // Handling of errors
                MessageDialog.ShowOKDialog(e.Message, MessageDialogStyle.Warning);
            }
        }

        private void ResetPasswordAction()
        {
            if (!Utils.InternetConnection.IsConnectedToInternet())
            {
                MessageDialog.ShowOKDialog(Properties.Resources.Common_NoInternet, MessageDialogStyle.Warning);
                return;
            }

            try
            {
                // The email check runs inside the try, so any exception it throws is also shown as
                // an error dialog.
                if (!Utils.Validate.IsEmailValid(EmailTextBoxForForgotPassword.Text))
                {
                    MessageDialog.ShowOKDialog(Properties.Resources.Common_EmailInvalid, MessageDialogStyle.Warning);
                    return;
                }

                // Login or re-login to Backendless
                AppManager.ConnectApp();

                Utils.OperationTracker ot = new();
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - ResetPasswordAction() -> Backendless -> UserService.RestorePassword ", () => ot);
                // Asks Backendless to start a password restore for the entered address. The
                // success message and the return to login follow only if this call does not throw.
                Backendless.UserService.RestorePassword(EmailTextBoxForForgotPassword.Text);
                Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - ResetPasswordAction() -> Backendless -> UserService.RestorePassword ", () => ot);

                MessageDialog.ShowOKDialog(Properties.Resources.Common_ResetPasswordSent, MessageDialogStyle.Success);

                // CurrentContext is still ForgotPassword at this point, so SetLoginContext
                // collapses the reset panel and its buttons.
                SetLoginContext();
            }
            catch (Exception e)
            {
                // Handling of errors
                MessageDialog.ShowOKDialog(e.Message, MessageDialogStyle.Error);
            }

        }

        private async Task LoginAction()
        {
            // Check internet
            if (!Utils.InternetConnection.IsConnectedToInternet())
            {
                MessageDialog.ShowOKDialog(Properties.Resources.Common_NoInternet, MessageDialogStyle.Warning);
                return;
            }

            // Validations
            if (!Utils.Validate.IsEmailValid(EmailTextBox.Text))
            {
                MessageDialog.ShowOKDialog(Properties.Resources.Common_EmailInvalid, MessageDialogStyle.Warning);
                return;
            }

            // The null-conditional means a null Password reaches IsPasswordValid as null rather
            // than throwing here.
            string password = ActivationPasswordBox.Password?.Trim();
            if (!Utils.Validate.IsPasswordValid(password))
            {
                MessageDialog.ShowOKDialog(Properties.Resources.Common_PasswordInvalid, MessageDialogStyle.Warning);
                return;
            }

            try
            {
                var ot = Utils.OperationTracker.NewEntry();
                // If the login returns null, the method ends with no message and the form stays as
                // it is.
                BackendlessUser = LicenseInfo.BackendlessLogin(ot.Forward(), EmailTextBox.Text, password);

                if (BackendlessUser != null)
                {
                    // MFA is required only when the company flag and the user flag are both true.
                    // For example, a company with EnableCustomMFA true and a user with it false
                    // logs in without a code.
                    bool hasCustomMFA = false, prop_hasCustomMFA = false;
                    if (BackendlessUser.GetProperty("company") is Dictionary<object, object> d)
                    {
                        // The explicit (bool) cast throws if the stored value is not a boolean.
                        // The outer catch then shows that error.
                        if (d.ContainsKey("EnableCustomMFA"))
                            hasCustomMFA = (bool)d["EnableCustomMFA"];
                        if (d.ContainsKey("objectId"))
                            companyGuid = d["objectId"].ToString();
                    }
                    if (BackendlessUser.GetProperty("EnableCustomMFA") is bool b)
                    {
                        prop_hasCustomMFA = b;
                    }
                    if (hasCustomMFA && prop_hasCustomMFA)
                    {
                        // The code is sent before the OTP panel appears. With an empty companyGuid
                        // no email is sent, but the panel is still shown.
                        SendVerificationEmail();
                        Dispatcher.Invoke(new Action(() => { ShowMFA(); }));
                        return;
                    }
                    // Runs on the UI thread because OnLoginSucceeded switches panels; its errors come
                    // back here through the inner task.
                    await await Dispatcher.InvokeAsync(async () => await OnLoginSucceeded().ConfigureAwait(false));
                }
            }
            catch (Exception e)
            {
                // Handling of errors
                MessageDialog.ShowOKDialog(e.Message, MessageDialogStyle.Warning);
            }
        }

        private void Back_Click(object sender, RoutedEventArgs e)
        {
            // Hides the code-entry panel and returns to the login form.
            OTPPanel.Visibility = Visibility.Collapsed;
            SetLoginContext();
        }

        // MFA
        private void ShowMFA()
        {
            EmailAndPasswordPanel.Visibility = Visibility.Collapsed;
            BtnActivate.Visibility = Visibility.Collapsed;
            OTPPanel.Visibility = Visibility.Visible;
            // Starts the 60-second wait before the resend link can be used.
            InitAndStartEnableResendVerificationEmailButtonTimer();
        }

        private void HideMFAOnSuccess()
        {
            // Disposing the timer first stops it from showing the resend link after the code has
            // already been accepted.
            DisposeEnableResendVerificationEmailButtonTimer();
            OTPPanel.Visibility = Visibility.Collapsed;
        }

        private void SendVerificationEmail()
        {
            if (!string.IsNullOrWhiteSpace(companyGuid))
            {
                // The returned task is not awaited, so this method returns before the email
                // request finishes.
                Mapping.MelreNixAppHelper.Instance.SendVerificationEmailAsync(companyGuid, EmailTextBox.Text).ConfigureAwait(false);
            }
        }

        private void InitAndStartEnableResendVerificationEmailButtonTimer()
        {
            // A new timer is created only when none exists. Otherwise the existing one is
            // restarted.
            if (EnableResendVerificationEmailButtonTimer == null)
            {
                EnableResendVerificationEmailButtonTimer = new System.Timers.Timer();
                EnableResendVerificationEmailButtonTimer.Elapsed += EnableResendVerificationEmailButtonTimer_Elapsed;
                EnableResendVerificationEmailButtonTimer.Interval = 60 * 1000; //60s
            }
            EnableResendVerificationEmailButtonTimer.Start();

            // The on-screen countdown targets the same 60 seconds as the timer interval, so it
            // reaches zero when the link comes back.
            ResendCountdownTimer.ToValue = System.DateTime.Now.AddSeconds(60);
            ResendCountdownTimer.Visibility = Visibility.Visible;
        }

        private void DisposeEnableResendVerificationEmailButtonTimer()
        {
            if (EnableResendVerificationEmailButtonTimer != null)
            {
                EnableResendVerificationEmailButtonTimer.Stop();
                // Unsubscribing before Dispose and then nulling the field lets InitAndStart build
                // a fresh timer next time.
                EnableResendVerificationEmailButtonTimer.Elapsed -= EnableResendVerificationEmailButtonTimer_Elapsed;
                EnableResendVerificationEmailButtonTimer.Dispose();
                EnableResendVerificationEmailButtonTimer = null;
            }
        }
        private void EnableResendVerificationEmailButtonTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer is disposed on its first Elapsed, so it fires only once even though
            // System.Timers.Timer repeats by default.
            DisposeEnableResendVerificationEmailButtonTimer();
            // Elapsed runs on a thread-pool thread, so the UI changes go through the Dispatcher.
            // The null-conditional skips them if there is no Dispatcher.
            Dispatcher?.Invoke(new Action(() =>
            {
                ResendCountdownTimer.Visibility = Visibility.Collapsed;
                ResendMFACodeTextBlock.Visibility = Visibility.Visible;
            }));
        }

        private void ResendMFACodeTextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SendVerificationEmail();

                Dispatcher.Invoke(new Action(() =>
                {
                    // Hides the link, restarts the 60-second wait, and clears the old code so a
                    // new one can be typed.
                    ResendMFACodeTextBlock.Visibility = Visibility.Collapsed;
                    InitAndStartEnableResendVerificationEmailButtonTimer();
                    MFAOTPInput.Clear();
                    MFAOTPInput.Focus();
                }));
            }
            catch(Exception ex)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    MessageDialog.ShowOKDialog(ex.Message, MessageDialogStyle.Warning);
                    // After a failure the link stays available so the user can try again.
                    ResendMFACodeTextBlock.Visibility = Visibility.Visible;
                }));
            }
        }

        private async void MFAOTPInput_OTPValueChanged(object sender, RoutedPropertyChangedEventArgs<string> e)
        {
            // Runs on every change to the code value but acts only when exactly six characters are
            // present. For example, typing "12345" does nothing, and the sixth digit starts the
            // check.
            if (MFAOTPInput.OTPValue != null && MFAOTPInput.OTPValue.Length == 6
                && !string.IsNullOrWhiteSpace(companyGuid))
            {
                // Disabling the input and the resend link stops a second check or resend from
                // starting while this one is pending.
                MFAOTPInput.IsEnabled = false;
                ResendMFACodeTextBlock.IsEnabled = false;
                try
                {
                    ResponseMFA rm = await Mapping.MelreNixAppHelper.Instance.VerifyEmailCodeAsync(companyGuid, EmailTextBox.Text, MFAOTPInput.OTPValue).ConfigureAwait(false);
                    // A null response or a Result other than true is treated as an invalid code.
                    // The controls are re-enabled so the user can retry.
                    if (rm != null && rm.Result == true)
                    {
                        // InvokeAsync with an async lambda yields a task wrapping the lambda's
                        // task. The outer await gets that inner task, and the second await waits
                        // for it to finish, so its exceptions reach the catch below.
                        await await Dispatcher.InvokeAsync(async () => 
                        {
                            HideMFAOnSuccess();
                            await OnLoginSucceeded().ConfigureAwait(false);
                        });
                    }
                    else
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            MFAOTPInput.IsEnabled = true;
                            ResendMFACodeTextBlock.IsEnabled = true;
                            MessageDialog.ShowOKDialog(Properties.Resources.MFA_Email_Verification_Code_Is_Invalid, MessageDialogStyle.Warning);
                        }));
                    }
                }
                catch (Exception ex)
                {
                    // On any failure the inputs are re-enabled together with the error message.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        MessageDialog.ShowOKDialog(ex.Message, MessageDialogStyle.Warning);
                        MFAOTPInput.IsEnabled = true;
                        ResendMFACodeTextBlock.IsEnabled = true;
                    }));
                }
            }
        }

        private async Task OnLoginSucceeded()
        {
            Utils.OperationTracker ot = Utils.OperationTracker.NewEntry();
            // InitAndValidate sets LicenseInfo.IsAuthorized, which SetSuccessContext later reads
            // to decide between showing success and closing.
            LicenseInfo.InitAndValidate(ot.Forward(), EmailTextBox.Text, BackendlessUser, LicenseInfo.AppVersion, LicenseInfo.RevitVersion, UserInfo);
            if (LicenseInfo.IsAuthorized)
                _ = Revit.Applications.RevitSessionLocal.Instance.LogNewRevitAndUserSessionAsync(UserInfo, LicenseInfo.CompanyId);

            // Verify if reset password is needed
            object prop = BackendlessUser.GetProperty("needsToResetPassword");
            // The value is converted to a string and parsed, so both a boolean true and the text
            // "true" force a new password. A missing or unparsable value goes to the success step.
            if (prop != null && bool.TryParse(prop.ToString(), out bool value) && value)
            {
                SetNewPasswordContext();
            }
            else
            {
                await SetSuccessContext(true).ConfigureAwait(false);
            }
        }

        private void HereHyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Opens the link target outside the app. If that throws, the exception is
                // swallowed and e.Handled stays false.
                Utils.ProcessUtils.Start(e.Uri.AbsoluteUri);
                e.Handled = true;
            }
            catch (Exception)
            {
            }
        }
    }
}
