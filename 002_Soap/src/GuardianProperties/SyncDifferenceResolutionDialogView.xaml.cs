/*
 * Code-behind for the sync difference resolution window: each click handler reaches the view model
 * through the DataContext and does nothing with it when none is set. OK runs the proceed command
 * only if it can execute but closes the window either way, the image button flips the source side
 * for admins only, and the link opens the type-specific compare window.
 */
using System;
using System.Windows;
using Soap.Utils;
using Soap.Windows;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for SyncDifferenceResolutionDialogView.xaml
    /// </summary>
    public partial class SyncDifferenceResolutionDialogView : SoapWindow
    {
        public SyncDifferenceResolutionDialogView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        public SyncDifferenceResolutionDialogViewModel ViewModel
        {
            get
            {
                return DataContext as SyncDifferenceResolutionDialogViewModel;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null && (ViewModel?.ProceedWithActionCommand?.CanExecute(null) == true))
            {
                ViewModel?.ProceedWithActionCommand.Execute(null);
            }
            this.Close();
        }

        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                if (ViewModel.IsAdminLoggedIn)
                {
                    ViewModel.IsUseCloud = !ViewModel.IsUseCloud;
                }
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from opening the compare window is caught and shown in the
                // exception dialog instead of escaping the click handler.
                SyncDifferenceCompareHandler.OpenCompareDialog(ViewModel?.PrimaryPropertyItem, ViewModel?.CounterpartItem.Item);
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex);
            }
        }
    }
}
