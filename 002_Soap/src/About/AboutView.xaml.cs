/*
 * Code-behind for the About window: on load it fills the version text from the executing
 * assembly's version number and description attribute, and it wires up the links, a support dialog
 * and two hidden gestures. Escape closes the dialog with a false result. Ctrl+Alt+D toggles the
 * diagnostic logging singleton and reports the new state. A mouse press on the main image while
 * Ctrl, Shift and Alt are held flips the application-wide secret mode flag, then raises a change
 * notification so the bound SecretModeTextForegroundBrush is read again.
 */
using UIFramework;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using Soap.Utils;
using Soap.Properties;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Windows;

namespace Soap.About
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : SoapWindow, System.ComponentModel.INotifyPropertyChanged
    {
        public AboutView() : base(null, false, true)
        {
            InitializeComponent();
        }

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for one name so bindings re-read that property; when no handler
        /// is attached the null-conditional call does nothing.
        /// </summary>
        public void RefreshProperty(string propertyName) => this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));

        public void RefreshAllProperties()
        {
            // GetProperties returns every public property of the runtime type, inherited window
            // properties included, so this raises one notification per public property, not only
            // for those declared in this class.
            var myPropertyInfo = this.GetType().GetProperties();
            foreach (var t in myPropertyInfo)
            {
                RefreshProperty(t.Name);
            }
        }

        private void txtFeedback_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ProcessUtils.Start("https://roadmap.example");
        }

        private void txtSupport_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Passes this window as the owner; ShowDialog blocks until the support dialog is
            // closed.
            var view = new ContactSupportView(this);
            view.ShowDialog();
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Setting DialogResult closes a window that was opened with ShowDialog; the return
                // skips the remaining key checks.
                this.DialogResult = false;
                return;
            }

            if(e.Key == Key.D)
            {
                // Key.D comes from the event while the modifiers are polled from the current
                // keyboard state, so a Ctrl key and an Alt key must both be held at the moment D
                // goes down.
                if(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                    {
                        // The message reads IsEnabled after the toggle, so it reports the new
                        // state.
                        DiagnosticLogging.Instance.ToggleEnabled();
                        if (DiagnosticLogging.Instance.IsEnabled)
                        {
                            MessageDialogs.MessageDialog.ShowOKDialog("Guardian Diagnostic logging enabled", MessageDialogs.MessageDialogStyle.Information);
                        }
                        else
                        {
                            MessageDialogs.MessageDialog.ShowOKDialog("Guardian Diagnostic logging disabled", MessageDialogs.MessageDialogStyle.Information);
                        }
                    }
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            version = version.Substring(0, version.Length - 2);
            var bld = string.Empty;
            // The description attribute is optional; without it the build suffix stays empty.
            var attribute = thisAssembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false).OfType<AssemblyDescriptionAttribute>().FirstOrDefault();
            if (attribute != null)
            {
                bld = attribute.Description;
            }

            this.txtVersion.Text = $"{Properties.Resources.Common_Version_WithColon} {version} {bld}";
        }

        private void WhatsNewHyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            ProcessUtils.Start(e.Uri.AbsoluteUri);
            // Marking the event handled after opening the URI stops other handlers up the tree
            // from processing the same request.
            e.Handled = true;
        }

        private void ImgMain_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                if(Keyboard.IsKeyDown(Key.RightCtrl) || Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                    {
                        if(Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftAlt))
                        {
                            // The flag is static on the application, so the change outlives this
                            // window; raising the notification by name makes the bound brush
                            // re-evaluate at once.
                            SoapApplication.IsSecretModeOn = !SoapApplication.IsSecretModeOn;
                            RefreshProperty("SecretModeTextForegroundBrush");
                        }
                    }
                }
            }
        }

        public System.Windows.Media.Brush SecretModeTextForegroundBrush
        {
            get
            {

                // A new brush is built on every read: a custom RGB colour while secret mode is on,
                // and black otherwise.
                if (SoapApplication.IsSecretModeOn)
                {
                    return new SolidColorBrush(System.Windows.Media.Color.FromRgb(46, 48, 146));
                }
                else
                {
                    return new SolidColorBrush(System.Windows.Media.Colors.Black);
                }
            }
        }
    }
}
