/*
 * Code-behind for a WPF window that lists line styles and passes user actions to a
 * ProjectLineStylesViewModel, which it reads from DataContext on every use. Delete, F2 and a
 * double-click on the preview control run view model commands. Each DataContext change rebuilds
 * the sort/filter menu. Line weight and line pattern combo box selections become view model edits.
 * The stored window size and location are applied in the constructor and again on Loaded, and
 * stored again on Closing.
 */
using Autodesk.Revit.DB;
using Soap.CustomControls;
using static Soap.CustomControls.EditableComboBox;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.ProjectProperties
{
   public partial class ProjectLineStylesView : Window, IAssociatedWindow
   {
      private const double DETAIL_GRID_WIDTH = 530.4;

      #region Constructors
      /// <summary>
      /// With a null parentWindow the Revit process becomes the owner, so the window is never left
      /// without a parent.
      /// </summary>
      public ProjectLineStylesView(System.Windows.Window parentWindow)
      {
         InitializeComponent();

         // if no owner was sent in, set parent to the Revit process
         if (parentWindow == null)
         {
            RevitParentWindow.SetRevitAsParent(this);
         }
         else
         {
            Owner = parentWindow;
         }

         // The Loaded and Closing handlers later detach themselves, so the Loaded work runs only
         // once per window instance.
         Loaded += new RoutedEventHandler(ProjectLineStylesView_Loaded);
         Closing += new CancelEventHandler(ProjectLineStylesView_Closing);
         KeyUp += new KeyEventHandler(ProjectLineStylesView_KeyUp);
         DataContextChanged += new DependencyPropertyChangedEventHandler(ProjectLineStylesView_DataContextChanged);

         // apply stored window size and sizes
         UIUtils.ApplyWindowSizeAndLocation(this);
      }
      #endregion Constructors

      #region Properties
      /// <summary>
      /// This is a direct cast, so it gives null while DataContext is null and throws if
      /// DataContext holds another type. Every caller checks it for null first.
      /// </summary>
      private ProjectLineStylesViewModel ViewModel
      {
         get
         {
            return (ProjectLineStylesViewModel)DataContext;
         }
      }
      #endregion Properties

      #region Event Handlers
      private void ProjectLineStylesView_Loaded(object sender, RoutedEventArgs e)
      {
         // remove the minimize and maximize buttons
         RevitParentWindow.HideMinimizeMaximizeButton(this);

         // Removing a new delegate built on the same instance and method detaches the one added in
         // the constructor, because delegates with equal target and method compare equal.
         Loaded -= new RoutedEventHandler(ProjectLineStylesView_Loaded);

         // apply stored window size and sizes
         UIUtils.ApplyWindowSizeAndLocation(this);
      }

      private void ProjectLineStylesView_Closing(object sender, CancelEventArgs e)
      {
         // persist window size positions
         UIUtils.StoreWindowSizeAndLocation(this, 0d);

         Closing -= new CancelEventHandler(ProjectLineStylesView_Closing);
         // If Loaded has already fired, its handler is gone and this removal does nothing.
         Loaded -= new RoutedEventHandler(ProjectLineStylesView_Loaded);
      }

      /// <summary>
      /// A null command counts as not executable, because the null-conditional call yields null and
      /// null == true is false.
      /// </summary>
      private void ProjectLineStylesView_KeyUp(object sender, KeyEventArgs e)
      {
         if (ViewModel != null)
         {
            if (e.Key == Key.Delete)
            {
               if (ViewModel.DeleteLineStyleCommand?.CanExecute(null) == true)
               {
                  ViewModel.DeleteLineStyleCommand.Execute(null);
               }
            }
            else if (e.Key == Key.F2)
            {
               if (ViewModel.RenameLineStyleCommand?.CanExecute(null) == true)
               {
                  ViewModel.RenameLineStyleCommand.Execute(null);
               }
            }

            // Every key-up is marked handled whenever a view model exists, not only Delete and F2.
            e.Handled = true;
         }
      }
      #endregion Event Handlers


      #region Methods
      /// <summary>
      /// The command runs only when it exists and CanExecute returns true; otherwise the
      /// double-click does nothing.
      /// </summary>
      private void PropertyItemPreviewControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         // initiate the line style upload/sync command
         if (ViewModel?.UploadOrSyncLineStylesCommand?.CanExecute(null) == true)
         {
            ViewModel.UploadOrSyncLineStylesCommand.Execute(null);
         }
      }

      /// <summary>
      /// The menu is built here rather than in the constructor because the commands it binds come
      /// from the view model. If the new DataContext is null, nothing is assigned and the previous
      /// menu items stay.
      /// </summary>
      private void ProjectLineStylesView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         // set up the filter/sort panel
         AddLineStyleMenuOptions();
      }

      private void AddLineStyleMenuOptions()
      {
         if (ViewModel != null)
         {
            // List order is menu order: three sort choices, a separator, then two filter toggles.
            // Each checkable item binds its checked state to the view model boolean named in
            // DataBindingPath.
            var filterOptions = new List<MenuItemMetaData>();

            filterOptions.Add(new MenuItemMetaData()
            {
               Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option,
               Command = ViewModel.SetSortByOptionsCommand,
               CommandParam = CloudProperties.SortPropertiesBy.Name,
               IsCheckable = true,
               IsChecked = true,
               DataContext = ViewModel,
               DataBindingPath = "IsSortByName"
            });

            filterOptions.Add(new MenuItemMetaData()
            {
               Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option,
               Command = ViewModel.SetSortByOptionsCommand,
               CommandParam = CloudProperties.SortPropertiesBy.Author,
               IsCheckable = true,
               DataContext = ViewModel,
               DataBindingPath = "IsSortByAuthor"
            });

            filterOptions.Add(new MenuItemMetaData()
            {
               Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option,
               Command = ViewModel.SetSortByOptionsCommand,
               CommandParam = CloudProperties.SortPropertiesBy.Date,
               IsCheckable = true,
               DataContext = ViewModel,
               DataBindingPath = "IsSortByDate"
            });

            filterOptions.Add(new MenuItemMetaData()
            {
               IsSeparator = true
            });

            filterOptions.Add(new MenuItemMetaData()
            {
               Caption = Properties.Resources.ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option,
               Command = ViewModel.HideCloudPropertiesCommand,
               IsCheckable = true,
               DataContext = ViewModel,
               DataBindingPath = "HideLineStylesInCloud"
            });

            filterOptions.Add(new MenuItemMetaData()
            {
               Caption = Properties.Resources.FilterMenu_ShowOnly_OutOfSync_Properties,
               Command = ViewModel.ApplyShowOnlyOutOfSyncPropertiesFilterCommand,
               IsCheckable = true,
               DataContext = ViewModel,
               DataBindingPath = "ShowOnlyOutOfSyncProperties"
            });

            // The whole list is replaced, so running this again does not add duplicate menu
            // entries.
            lineStyleFilterOptions.MenuItemMetaDataList = filterOptions;
         }
      }

      /// <summary>
      /// Satisfies IAssociatedWindow by returning the window itself.
      /// </summary>
      public System.Windows.Window GetWindow()
      {
         return this;
      }

      /// <summary>
      /// While ViewModel.IsEditing is true, selection changes are ignored. Example: a change from
      /// item "A" to "B" finds different display texts, marks the view model dirty, then calls
      /// EditLineWeight("B").
      /// </summary>
      private void LineWeight_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (ViewModel != null && !ViewModel.IsEditing)
         {
            if (sender is ComboBox combobox && combobox.SelectedItem != null)
            {
               // do this check first, because we are going to call the EditLineWeight below, which updates the combobox value.
               if (IsComboxValueChanged(combobox, e))
               {
                  // mark as dirty. This is the only true way to force an update for value combo box.
                  ViewModel.SetIsDirty();
               }

               // set the value
               ViewModel.EditLineWeight((combobox.SelectedItem as IDisplayObject).DisplayText);
            }
         }
      }

      /// <summary>
      /// Same flow as LineWeight_SelectionChanged, but it calls EditLinePattern with the selected
      /// display text.
      /// </summary>
      private void LinePattern_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         if (ViewModel != null && !ViewModel.IsEditing)
         {
            if (sender is ComboBox combobox && combobox.SelectedItem != null)
            {
               // do this check first, because we are going to call the EditLinePattern below, which updates the combobox value.
               if (IsComboxValueChanged(combobox, e))
               {
                  // mark as dirty. This is the only true way to force an update for value combo box.
                  ViewModel.SetIsDirty();
               }

               // set the value
               ViewModel.EditLinePattern((combobox.SelectedItem as IDisplayObject).DisplayText);
            }
         }
      }


      /// <summary>
      /// Returns false when nothing was removed, such as a first selection, so that case does not
      /// mark the view model dirty. If the removed item is not an IDisplayObject, its text reads as
      /// null, and the result is true unless the new text is also null.
      /// </summary>
      private static bool IsComboxValueChanged(ComboBox combobox, SelectionChangedEventArgs e)
      {
         if (e.RemovedItems?.Count > 0)
         {
            var oldItem = e.RemovedItems[0] as IDisplayObject;
            return (oldItem?.DisplayText != (combobox.SelectedItem as IDisplayObject).DisplayText);
         }

         return false;
      }

      /// <summary>
      /// The view model decides what to show or hide for the new selection.
      /// </summary>
      private void LineStylesListbox_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // hide/show popup
         ViewModel?.HandleLineStyleSelectionChanged();
      }
      #endregion Methods
   }
}
