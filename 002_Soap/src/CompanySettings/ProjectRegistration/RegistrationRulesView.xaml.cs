/*
 * Shows a dialog for editing registration rules, whose data comes from a view model set as the
 * DataContext. On OK it copies the view model's observable rule list into the Rules object and
 * closes with a true result. Double-clicking a list entry runs the view model's edit command, but
 * clicks on images, image buttons, dock panels or empty list space are ignored.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Soap.Models;
using Soap.Windows;

namespace Soap.CompanySettings.ProjectRegistration
{
    /// <summary>
    /// Interaction logic for RegistrationRulesView.xaml
    /// </summary>
    public partial class RegistrationRulesView : SoapWindow
    {
        public RegistrationRulesView(Window parentWindow) : base(parentWindow, false, true, true, false, false)
        {
            InitializeComponent();
        }

        public RegistrationRulesViewModel ViewModel => this.DataContext as RegistrationRulesViewModel;

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Without a Rules object there is nowhere to save, so the dialog stays open.
            if (ViewModel.Rules == null)
                return;

            ViewModel.Rules?.RuleList?.Clear();
            // Rules receives a separate list holding the same items, not the observable collection
            // itself.
            var newRuleList = new List<FileRegistrationRuleV2>();
            newRuleList.AddRange(ViewModel.ObservableRuleList);
            ViewModel.Rules.RuleList = newRuleList;

            DialogResult = true;
            Close();
        }

        public ListCollectionView ViewSource => ruleListBox?.ItemsSource as ListCollectionView;

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if(e.OriginalSource is Image || e.OriginalSource is CustomControls.ImageButton || e.OriginalSource is DockPanel)
                return;
            // A null result means the click fell on the list but outside any item.
            if (GetElementFromPoint(ruleListBox, e.GetPosition(ruleListBox)) == null)
                return;
            if (ViewModel?.EditRuleCommand?.CanExecute(null) == true)
                ViewModel.EditRuleCommand.Execute(null);
        }

        private object GetElementFromPoint(ListBox listbox, Point point)
        {
            var element = (UIElement)listbox.InputHitTest(point);
            // Walks up the visual tree from the hit element, because ItemFromContainer returns
            // UnsetValue for anything that is not an item container.
            while (element != null)
            {
                // Reaching the listbox itself means no item container lay above the hit element.
                if (element == listbox)
                    return null;
                var item = listbox.ItemContainerGenerator.ItemFromContainer(element);
                if (!item.Equals(DependencyProperty.UnsetValue))
                    return item;

                element = (UIElement)VisualTreeHelper.GetParent(element);
            }
            return null;
        }
    }
}
