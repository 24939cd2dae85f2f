/*
 * Code-behind for a settings window that, on load, fills two logo images from the session cache,
 * falls back to packaged images when a stream can't be shown, and passes usable streams to the
 * view model. Confirming starts the view model's asynchronous save and stores that task in a
 * static property so other code can wait on it. It then closes the window with a true dialog
 * result without waiting. Closing any other way asks the session cache to clear an unused,
 * non-default mapset. The other handlers keep grid selection visible, copy unmasked password text
 * into the password box, open links, and forward row double-clicks and tab changes to the view
 * model.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using System.Windows.Threading;
using Autodesk.Revit.ApplicationServices;
using Soap.CustomControls;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.Windows;

namespace Soap.CompanySettings
{
    /// <summary>
    /// This is for Company settings view
    /// </summary>
    public partial class CompanySettingsView : SoapWindow
    {
        /// <summary>
        /// Dispatcher of the thread that built the window, captured in the constructor; the
        /// handlers use null-conditional calls because it may be null.
        /// </summary>
        private Dispatcher UIDispatcher;

        public CompanySettingsView(Window parentWindow = null) 
            : base(true, parentWindow, false)
        {
            
            this.InitializeComponent();
            // Only German, French or Spanish Revit languages widen the window to 780; other
            // languages keep the XAML width.
            if (Global.REVIT_LANGUAGE == LanguageType.German ||
                Global.REVIT_LANGUAGE == LanguageType.French ||
                Global.REVIT_LANGUAGE == LanguageType.Spanish)
            {
                Width = 780;
            }
            // Both handlers unsubscribe on first run, so logo loading and the cache cleanup each
            // happen at most once per window instance.
            this.Loaded += LoadIntersepterView_Loaded;
            this.Closing += LoadIntersepterView_Closing;
            this.UIDispatcher = Dispatcher.FromThread(Thread.CurrentThread);

        }

        public CompanySettingsViewModel ViewModel
        {
            // Null when DataContext is unset or of another type.
            get { return DataContext as CompanySettingsViewModel; }
        }


        private void LoadIntersepterView_Loaded(object sender, RoutedEventArgs e)
        {
            this.Loaded -= LoadIntersepterView_Loaded;

            SetCompanyLogoFromCache();
            SetSquareCompanyLogoFromCache();

        }

        private void LoadIntersepterView_Closing(object sender, CancelEventArgs e)
        {
            this.Closing -= LoadIntersepterView_Closing;
            // Only BtnOk_Click sets DialogResult to true, so every other way of closing triggers
            // the cleanup.
            if (DialogResult != true)
            {
                SessionLightCache.Instance.ClearMapsetIfNotUsedByProjectsAndNotADefault();
            }
        }

        /// <summary>
        /// Static, so it is shared by all instances and keeps the last save started by OK until the
        /// next one replaces it.
        /// </summary>
        public static Task<bool> UpdateComanyInfoTask { get; set; }

        public static void AwaitUpdateComanyInfoTask()
        {
            // Blocks the calling thread until the stored save completes; an exception from that
            // save surfaces here.
            AwaitUpdateComanyInfoTaskAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        public static async Task AwaitUpdateComanyInfoTaskAsync()
        {
            // A null, faulted or cancelled task returns at once, so an earlier failed save is not
            // rethrown; a task that faults while awaited still throws.
            if (UpdateComanyInfoTask != null && !UpdateComanyInfoTask.IsFaulted && !UpdateComanyInfoTask.IsCanceled)
            {
                await UpdateComanyInfoTask.ConfigureAwait(false);
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var vm = ViewModel;
            try
            {
                if (vm != null)
                {
                    UpdateComanyInfoTask = vm.perform_ConfirmAllChangesAsync();
                    // Nothing waits on this, so the window closes while the save may still be
                    // running.
                    _ = UpdateComanyInfoTask.ConfigureAwait(false);
                }

                // Only exceptions thrown synchronously, before the save's first await or while
                // closing, reach the catch; later save failures stay inside the stored task.
                UIDispatcher?.Invoke(() =>
                {
                    DialogResult = true;
                    Close();
                });
            }
            catch (Exception exception)
            {
                DiagnosticLogging.Instance.LogException(exception);
                UIDispatcher?.Invoke(() =>
                {

                    StringUtils.ShowGuardianExceptionDialog(exception, vm?.document);
                });
            }
        }

        private void SetCompanyLogoFromCache()
        {
            var stream = SessionLightCache.Instance.GetCompanyLogoStream();
            SetCompanyLogo( stream );
        }

        private void SetSquareCompanyLogoFromCache()
        {
            var stream = SessionLightCache.Instance.GetSquareCompanyLogoStream();
            SetSquareCompanyLogo(stream);
        }

        internal void SetCompanyLogo(MemoryStream stream)
        {
            // When no image can be built, the packaged vertical logo is shown and the view model's
            // stream is left unchanged.
            var imageSource = UIUtils.GetImageSourceFromStream(stream);
            if (imageSource != null)
            {
                this.companyLogoImage.Source = imageSource;
                if (ViewModel != null)
                {
                    ViewModel.ResizedLogoStream = stream;
                }
            }
            else
            {
                this.companyLogoImage.Source = new BitmapImage(new Uri("/Guardian;component/Resources/GuardianLogoFullVertical.png", UriKind.Relative));
            }
        }

        internal void SetSquareCompanyLogo(MemoryStream stream)
        {
            // Same rule as SetCompanyLogo, with the 32-pixel packaged logo as the fallback.
            var imageSource = UIUtils.GetImageSourceFromStream(stream);
            if (imageSource != null)
            {
                this.companySquareLogoImage.Source = imageSource;
                if (ViewModel != null)
                {
                    ViewModel.ResizedSquareLogoStream = stream;
                }
            }
            else
            {
                this.companySquareLogoImage.Source = new BitmapImage(new Uri("/Guardian;component/Resources/GuardianLogo32.png", UriKind.Relative));
            }
        }

        private void EnhancedDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var senderDataGrid = sender as EnhancedDataGrid;
            if (senderDataGrid != null && senderDataGrid.SelectedItem != null)
            {

                // Keeps the newly selected row scrolled into view.
                senderDataGrid.ScrollIntoView(senderDataGrid.SelectedItem);
            }
        }

        private void EnhancedDataGrid_KeyUp(object sender, KeyEventArgs e)
        {
            if (ViewModel != null)
            {

                switch (e.Key)
                {
                    case Key.Space:
                        break;
                    case Key.F2:
                        break;
                }

                // With a view model present, every key release on the grid is marked handled,
                // Space and F2 included, so it does not bubble further.
                e.Handled = true;
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // Marking the event handled stops the default navigation after the link opens.
            ProcessUtils.Start(e.Uri.AbsoluteUri);
            e.Handled = true;
        }

        private void unmaskPasswordTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Copying runs one way only; the equality check skips redundant writes when both boxes
            // already match.
            if (!this.sqlPasswordTextBox.Password.Equals(this.unmaskPasswordTextBox.Text))
            {
                this.sqlPasswordTextBox.Password = this.unmaskPasswordTextBox.Text;
            }
        }

        private void DataGridRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var viewModel = ViewModel;
            var editCommand = viewModel.EditBackendlessAdminCommand;
            // The command receives the selected admin entries and runs only if it allows them.
            if (editCommand != null && editCommand.CanExecute(viewModel.SelectedBackendlessAdminInfos))
            {
                editCommand.Execute(viewModel.SelectedBackendlessAdminInfos);
            }
        }


        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var srcControl = sender as System.Windows.Controls.TabControl;
                if (srcControl != null && srcControl.SelectedItem != null)
                {
                    var viewModel = ViewModel;
                    // Only the tab named dataAccessTab refreshes the data availability flag;
                    // errors are shown in a dialog instead of propagating.
                    if (viewModel != null && string.Equals((srcControl.SelectedItem as TabItem)?.Name, "dataAccessTab"))
                    {
                        viewModel.CheckAndUpdateIsDataAvailabeFlag();
                    }
                }
            }
            catch (Exception ex)
            {
                StringUtils.ShowGuardianExceptionDialog(ex);
            }
        }

        private void CompanyCommandSettingsControl_CompanyCommandInteractionSettingsChanged(object sender, EventArgs e)
        {
            MarkCurrentWorkspaceInfoAsDirty();
        }


        private void MarkCurrentWorkspaceInfoAsDirty()
        {
            // The workspace is marked dirty only when its custom interaction settings already
            // report dirty; a null anywhere in the chain counts as not dirty.
            if (ViewModel != null && ViewModel.CurrentWorkspaceInfo?.WorkspaceSettings?.CustomInteractionSettings?.IsModelDirty == true)
            {
                ViewModel.CurrentWorkspaceInfo.IsModelDirty = true;
            }
        }
    }
}
