/*
 * Code-behind for a WPF window that edits project view filters. It takes the given parent window
 * as owner, or Revit when none is given, restores its size and position, and saves them on close.
 * Keyboard, double-click, selection, checkbox and filter-rule events are passed to the view model
 * held in DataContext, and each handler does nothing while that is null. The filter options menu
 * is rebuilt whenever DataContext changes, so its commands and bindings always point at the
 * current view model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.ProjectProperties
{
	/// <summary>
	/// Interaction logic for ProjectViewFiltersView.xaml
	/// </summary>
	public partial class ProjectViewFiltersView : IAssociatedWindow
	{
		public ProjectViewFiltersView(Window parentWindow)
		{
			InitializeComponent();
			// With no parent window, Revit becomes the owner so the window stays tied to the host
			// application.
			if (parentWindow == null)
			{
				RevitParentWindow.SetRevitAsParent(this);
			}
			else
			{
				Owner = parentWindow;
			}

			Loaded += ProjectViewFiltersView_Loaded;
			Closing += ProjectViewFiltersView_Closing;
			KeyUp += ProjectViewFiltersView_KeyUp;
			DataContextChanged += ProjectViewFiltersView_DataContextChanged;

			// Size and location are applied here and again in the Loaded handler.
			UIUtils.ApplyWindowSizeAndLocation(this);
		}

		/// <summary>
		/// This is a direct cast, so a DataContext of another non-null type throws
		/// InvalidCastException, while a null DataContext yields null, which every handler checks.
		/// </summary>
		private ProjectViewFiltersViewModel ViewModel => (ProjectViewFiltersViewModel)DataContext;

		private void ProjectViewFiltersView_Loaded(object sender, RoutedEventArgs e)
		{
			RevitParentWindow.HideMinimizeMaximizeButton(this, false);
			// Unsubscribing makes the load handler run only once for this window.
			Loaded -= ProjectViewFiltersView_Loaded;
			UIUtils.ApplyWindowSizeAndLocation(this);
		}

		private void ProjectViewFiltersView_Closing(object sender, CancelEventArgs e)
		{
			// The view model step is skipped when DataContext is null, but size and location are
			// still stored and both lifecycle handlers detached.
			ViewModel?.ResetIsDirtyForAllEditedProperties();
			UIUtils.StoreWindowSizeAndLocation(this, 0d);
			Closing -= ProjectViewFiltersView_Closing;

			Loaded -= ProjectViewFiltersView_Loaded;
		}

		private void ProjectViewFiltersView_KeyUp(object sender, KeyEventArgs e)
		{
			if (ViewModel != null)
			{
				if (e.Key == Key.Delete)
				{
					// A missing command counts as not executable through the null-coalescing
					// false, so Delete does nothing then.
					if (ViewModel.DeleteViewFilterCommand?.CanExecute(null) ?? false)
					{
						ViewModel.DeleteViewFilterCommand.Execute(null);
					}
				}
				else if (e.Key == Key.F2)
				{
					if (ViewModel.RenameViewFilterCommand?.CanExecute(null) ?? false)
					{
						ViewModel.RenameViewFilterCommand.Execute(null);
					}
				}

				// Every released key is marked handled while a view model exists, not only Delete
				// and F2, so none bubbles further.
				e.Handled = true;
			}
		}

		private void PropertyItemPreviewControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// Double-click runs the upload or sync command under the same null and CanExecute
			// guard as the key shortcuts.
			if (ViewModel?.UploadOrSyncViewFiltersCommand?.CanExecute(null) ?? false)
			{
				ViewModel.UploadOrSyncViewFiltersCommand.Execute(null);
			}
		}

		private void ProjectViewFiltersView_DataContextChanged(object sender,
			DependencyPropertyChangedEventArgs e)
		{
			AddViewFilterMenuOptions();
		}

		private void AddViewFilterMenuOptions()
		{
			if (ViewModel != null)
			{
				var menuList = new List<MenuItemMetaData>();
				// One sort command serves three items, told apart by CommandParam 0, 1 and 2, and
				// only this item starts checked; the others rely on their bound view model
				// properties.
				menuList.Add(new MenuItemMetaData
				{
					Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Name_Option,
					Command = ViewModel.SetSortByOptionsCommand,
					CommandParam = 0,
					IsCheckable = true,
					IsChecked = true,
					DataContext = ViewModel,
					DataBindingPath = "IsSortByName"
				});

				menuList.Add(new MenuItemMetaData
				{
					Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Author_Option,
					Command = ViewModel.SetSortByOptionsCommand,
					CommandParam = 1,
					IsCheckable = true,
					DataContext = ViewModel,
					DataBindingPath = "IsSortByAuthor"
				});

				menuList.Add(new MenuItemMetaData
				{
					Caption = Properties.Resources.FillPatternsView_FilterMenu_Sortby_Date_Option,
					Command = ViewModel.SetSortByOptionsCommand,
					CommandParam = 2,
					IsCheckable = true,
					DataContext = ViewModel,
					DataBindingPath = "IsSortByDate"
				});

				menuList.Add(new MenuItemMetaData
				{
					IsSeparator = true
				});

				menuList.Add(new MenuItemMetaData
				{
					Caption = Properties.Resources.ProjectFillPatternView_FilterMenu_HidePropertiesInCloud_Option,
					Command = ViewModel.HideCloudPropertiesCommand,
					IsCheckable = true,
					DataContext = ViewModel,
					DataBindingPath = "HideViewFiltersInCloud"
				});

				menuList.Add(new MenuItemMetaData
				{
					Caption = Properties.Resources.FilterMenu_ShowOnly_OutOfSync_Properties,
					Command = ViewModel.ApplyShowOnlyOutOfSyncPropertiesFilterCommand,
					IsCheckable = true,
					DataContext = ViewModel,
					DataBindingPath = "ShowOnlyOutOfSyncProperties"
				});

				// Assigning the list replaces any menu built for an earlier DataContext.
				viewFilterFilterOptions.MenuItemMetaDataList = menuList;
			}
		}

		public Window GetWindow()
		{
			return this;
		}

		private void viewFiltersListbox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Only the items that left the selection are passed on, not the newly selected ones.
			ViewModel?.HandleViewFilterSelectionChanged(e.RemovedItems);
		}

		private void DisciplineCheckBox_Checked(object sender, RoutedEventArgs e)
		{
			HandleDisciplineChanged();
		}

		private void DisciplineCheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			HandleDisciplineChanged();
		}

		private void HandleDisciplineChanged()
		{
			ViewModel?.HandleDisciplineChanged();
		}

		private void Category_Unchecked(object sender, RoutedEventArgs e)
		{
			HandleCategorySelectionChange(sender, e);
		}

		private void Category_Checked(object sender, RoutedEventArgs e)
		{
			HandleCategorySelectionChange(sender, e);
		}

		public void HandleCategorySelectionChange(object sender, RoutedEventArgs e)
		{
			if (ViewModel != null)
			{
				ViewModel.HandleCategorySelectionChange(sender);
				// The routed event is marked handled only when a view model took the change.
				e.Handled = true;
			}
		}

		private void FilterRuleChangedEventHandler(object sender, EventArgs args)
		{
			// Any change to a filter rule marks the view model dirty.
			ViewModel?.SetIsDirty();
		}
	}
}
