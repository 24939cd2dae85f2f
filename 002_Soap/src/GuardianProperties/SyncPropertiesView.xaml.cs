using System.Windows;
using System.Windows.Input;
using Soap.Windows;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for SyncPropertiesView.xaml: lists the properties to sync and uploads or
    /// downloads them all.
    /// </summary>
    public partial class SyncPropertiesView : SoapWindow
    {
        public SyncPropertiesView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives the keyboard focus back to the buttons after the list changed under them.
        /// </summary>
        public void RefocusOnButtons()
        {
            if (BtnUploadOrDownloadAll.IsEnabled)
                BtnUploadOrDownloadAll.Focus();
            else
                buttonsPanel.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
