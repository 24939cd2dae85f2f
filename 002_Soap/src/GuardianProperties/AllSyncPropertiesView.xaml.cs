/*
 * Code-behind for a window that lists sync properties in expanders and keeps only one of them open
 * at a time. Expanders register themselves by header text as they initialize, and the first one
 * registered while the registry is empty starts open. Expanding one collapses every other
 * registered expander. When the view model's ShowNonSyncedAsWell changes, the registry is emptied
 * so that the expanders initialized afterwards register again. A scroll handler moves a header
 * text block to the left while the list shows a vertical scrollbar.
 */
using Soap.MVVM;
using Soap.Utils;
using Soap.Windows;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for AllSyncPropertiesView.xaml
    /// </summary>
    public partial class AllSyncPropertiesView : SoapWindow
    {
        /// <summary>
        /// Keyed by header text, so two expanders with the same header share one entry and only the
        /// first of them is kept.
        /// </summary>
        private Dictionary<string, Expander> expanderList = new Dictionary<string, Expander>();

        public AllSyncPropertiesViewModel ViewModel
        {
            get { return DataContext as AllSyncPropertiesViewModel; }
        }

        public AllSyncPropertiesView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            Loaded += AllSyncPropertiesView_Loaded;
            Closing += AllSyncPropertiesView_Closing;
            DataContextChanged += AllSyncPropertiesView_DataContextChanged;
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowNonSyncedAsWell")
            {
                // With the count back at zero, the next expander initialized is registered again
                // and opened.
                expanderList.Clear();
            }
        }

        private void AllSyncPropertiesView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                // The view model is subscribed whenever the DataContext changes to a view model of
                // this type; null or other types are ignored.
                ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            }
        }

        private void AllSyncPropertiesView_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Detaches the window's own handlers when it closes.
            Closing -= AllSyncPropertiesView_Closing;
            DataContextChanged -= AllSyncPropertiesView_DataContextChanged;
            Loaded -= AllSyncPropertiesView_Loaded;
        }

        private void AllSyncPropertiesView_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);
            Loaded -= AllSyncPropertiesView_Loaded;
        }

        private void Expander_Expanded(object sender, RoutedEventArgs e)
        {
            Expander targetExpander = sender as Expander;
            // Matching is by header string, so the sender and any expander sharing its header stay
            // open, while every other registered expander collapses.
            foreach (Expander expander in expanderList.Values)
            {
                if (expander != null && expander.Header.ToString() != targetExpander.Header.ToString())
                {
                    expander.IsExpanded = false;
                }
            }
        }

        private void Expander_Initialized(object sender, EventArgs e)
        {
            Expander expander = sender as Expander;
            string expanderName = expander.Header.ToString();
            // Only the expander initialized while the registry is empty opens, such as the first
            // one after load or after a reset.
            if (expanderList.Count == 0)
            {
                expander.IsExpanded = true;
            }
            if (!expanderList.ContainsKey(expanderName))
            {
                expanderList.Add(expanderName, expander);
            }
        }

        private void syncPropertiesListbox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (syncPropertiesListbox != null)
            {
                ScrollViewer scrollViewer = UIUtils.FindVisualChild<ScrollViewer>(syncPropertiesListbox);

                if (scrollViewer != null)
                {
                    // The right margin is 32 while the vertical scrollbar is visible and 0
                    // otherwise.
                    if (scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        InCloudTextBlock.Margin = new Thickness(0, 0, 32, 0);
                    }
                    else
                    {
                        InCloudTextBlock.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }
    }
}
