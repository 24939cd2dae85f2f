/*
 * Code-behind for the workset manager window that forwards mouse double-clicks and Ctrl+C, Ctrl+V
 * and Ctrl+Z to view-model commands, and refreshes one of three list views when the view model
 * asks. Most forwards check the command's CanExecute first, so a disabled command ignores the
 * gesture. Closing the window clears the view model's copy and paste state and detaches the
 * closing handler.
 */
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Utils;
using Soap.Windows;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Soap.WorksetManager
{
    /// <summary>
    /// Interaction logic for WorksetManagerView.xaml
    /// 
    /// </summary>
    public partial class WorksetManagerView : SoapWindow
    {
        public WorksetManagerView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            // This handler removes itself when it runs, so it fires once per window.
            Closing += WorksetManagerView_Closing;
        }

        /// <summary>
        /// Read from DataContext on every access, so it is null until a WorksetManagerViewModel is
        /// assigned.
        /// </summary>
        public WorksetManagerViewModel ViewModel => DataContext as WorksetManagerViewModel;

        /// <summary>
        /// This method is called by the window viewmodel when collections updated to refresh the listview
        /// </summary>
        /// <param name="propertyName"></param>
        public void RefreshCollectionoView(string propertyName)
        {
            // Only the exact names "Sets", "Worksets" and "Rules" pick a list box; for example
            // "Worksets" selects worksetListBox, while any other name does nothing.
            var forSets = Equals(propertyName, "Sets");
            var forWorksets = Equals(propertyName, "Worksets");
            var forRules = Equals(propertyName, "Rules");
            bool condition = forSets || forWorksets || forRules;
            if (ViewModel != null && condition)
            {
                try
                {
                    var itemsSource = (object)null;
                    if (forSets)
                    {
                        itemsSource = setListBox.ItemsSource;
                    }
                    else if (forWorksets)
                    {
                        itemsSource = worksetListBox.ItemsSource;
                    }
                    else if (forRules)
                    {
                        itemsSource = rulesListBox.ItemsSource;
                    }

                    // The as-cast yields null when the default view is not a CollectionView, and
                    // that value is passed on to the helper unchanged.
                    SoapCommonUtils.RefreshIfNotDeferred(CollectionViewSource.GetDefaultView(itemsSource) as CollectionView);
                }
                catch (Exception ex)
                {
                    // Failures are logged and swallowed, so a failed refresh never reaches the
                    // view model that requested it.
                    DiagnosticLogging.Instance.LogException(ex, "Ex while refreshing list");
                }
            }
        }

        private void WorksetManagerView_Closing(object sender, CancelEventArgs e)
        {
            if (ViewModel != null)
            {
                // Both properties are cleared so no copied or pending workset and rule state
                // survives the window.
                ViewModel.CopySelectedWorksetAndRules = null;
                ViewModel.PasteSelectedWorksetAndRules = null;
            }

            Closing -= WorksetManagerView_Closing;
        }

        private void setListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var widget = sender as ListBox;
            if (widget != null && widget.SelectedItem != null)
            {
                // Keeps the newly selected set visible when the selection changes from code or the
                // keyboard.
                widget.ScrollIntoView(widget.SelectedItem);
            }
        }

        private void setContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel?.EditSetCommand?.CanExecute(null) == true)
            {
                ViewModel?.EditSetCommand?.Execute(null);
            }
        }

        private void worksetContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Unlike the set and rule handlers, this calls the view model directly without a
            // CanExecute check.
            ViewModel?.EditAndAddWorksetToProject();
        }

        private void ruleContentControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ViewModel?.EditRuleCommand?.CanExecute(null) == true)
            {
                ViewModel?.EditRuleCommand?.Execute(null);
            }
        }

        /// <summary>
        /// Raised when a binding on the rule control writes a value back to its source, letting the
        /// view model react to the edit.
        /// </summary>
        private void ruleControl_SourceUpdated(object sender, DataTransferEventArgs e) => ViewModel?.RuleEdited();

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+C does not match, and the
            // shortcuts work only when HasAdminUser is true.
            if (Keyboard.Modifiers == ModifierKeys.Control && ViewModel?.HasAdminUser==true)
            {
                switch (e.Key)
                {
                    case Key.C:
                        if (ViewModel?.CopyWorksetAndRuleCommand?.CanExecute(null) == true)
                        {
                            ViewModel?.CopyWorksetAndRuleCommand?.Execute(null);
                        }
                        break;
                    case Key.V:
                        if (ViewModel?.PasteWorksetAndRuleCommand?.CanExecute(null) == true)
                        {
                            // The preceding null-conditional check returned true, so both the view
                            // model and the command are known to be non-null here.
                            ViewModel.PasteWorksetAndRuleCommand.Execute(null);
                        }

                        break;
                    case Key.Z:
                        if (ViewModel?.UndoWorksetAndRuleCommand?.CanExecute(null) == true)
                        {
                            ViewModel.UndoWorksetAndRuleCommand.Execute(null);
                        }

                        break;
                }
            }
        }
    }
}
