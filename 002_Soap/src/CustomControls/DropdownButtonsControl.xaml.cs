/*
 * Shows a list of MenuItemMetaData entries as the items of a ContextMenu built in code, and lets
 * one entry become the selected item whose caption and command the control's main button uses.
 * Assigning MenuItemMetaDataList drives the setup through its property-changed callback. That
 * callback builds the menu items, can wire each one to SelectMenuOptionCommand, and can preselect
 * the first entry that has a command. SelectMenuOption stores the selection, copies the caption,
 * updates check marks and can run the command straight away. CommandButton_Click either runs the
 * selected command or toggles the menu, and the isContextMenuOpen flag is shared by the click
 * handlers and the menu's Closed event. Every public setting except ShowSortAndFilterControls is a
 * dependency property whose CLR setter also raises PropertyChanged.
 */
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for DropdownButtonsControl.xaml
    /// </summary>
    public partial class DropdownButtonsControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The clicked or preselected menu item. Its DataContext is expected to be the
        /// MenuItemMetaData that supplies the caption, command and parameter.
        /// </summary>
        MenuItem _selectedMenuItem;
        /// <summary>
        /// Set when dropdownButtonClicked opens the menu, and cleared by ToggleDropdownButton or by
        /// the menu's Closed event. It decides whether the next toggle opens the menu.
        /// </summary>
        bool isContextMenuOpen = false;

        public DropdownButtonsControl()
        {
            InitializeComponent();
            // The ContextMenu is created here and never replaced, because the MenuItemMetaDataList
            // callback and the placement code write to it directly. The Closed handler keeps
            // isContextMenuOpen in step when the menu is dismissed by other means.
            this.ContextMenu = new ContextMenu();
            this.ContextMenu.Closed += ContextMenu_Closed;
            // Menu items built with this command call SelectMenuOption when clicked.
            // CanSelectMenuOption passes the entry's own CanExecute result through to the menu
            // item.
            this.SelectMenuOptionCommand = new ActionRelayParameterCommand(this.SelectMenuOption, this.CanSelectMenuOption);
        }

        #region IPropertyChanged - NotifyProperty Changed

        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null) handler(this, eventArgs);
        }

        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RefreshAllProperties()
        {
            // Reflection returns every public property of the runtime type, including those
            // inherited from UserControl, so one PropertyChanged event is raised for each of them.
            var props = this.GetType().GetProperties();
            foreach (var prop in props)
            {
                this.RefreshProperty(prop.Name);
            }
        }

        #endregion IPropertyChanged - NotifyProperty Changed
        private ActionRelayParameterCommand SelectMenuOptionCommand { get; }
        private MenuItem SelectedMenuItem
        {
            get { return _selectedMenuItem; }
            set
            {
                var oldValue = this;
                if (Object.Equals(_selectedMenuItem, value))
                    return;
                _selectedMenuItem = value;
                // IsSelectedMenuItemCommandExecutable depends on the selection, so it is announced
                // along with the new value. An unchanged value raises nothing.
                oldValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(IsSelectedMenuItemCommandExecutable)));
                oldValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedMenuItem)));
            }
        }

        public Visibility DropdownButtonVisibility
        {
            // Visible only when more than one entry is Visible. For example, three entries with
            // two visible give Visible, and one visible gives Collapsed. A null list makes the
            // comparison null > 1, which is false, so the result is Collapsed.
            get { return this.MenuItemMetaDataList?.Count(x => x?.Visibility == Visibility.Visible) > 1 ? Visibility.Visible : Visibility.Collapsed; }
        }

        private bool CanSelectMenuOption(object parameter)
        {
            // WPF calls this whenever it re-queries the command. The result mirrors the entry's
            // own command, so it is false when the parameter is not a MenuItem or has no
            // MenuItemMetaData or command.
            var menuItem = parameter as MenuItem;
            var menuItemMetaData = ((FrameworkElement)menuItem)?.DataContext as MenuItemMetaData;
            var command = menuItemMetaData?.Command;
            // Re-querying one item also re-announces the main button's enabled state, so that
            // state follows the same CanExecute changes.
            this.RefreshProperty(nameof(this.IsSelectedMenuItemCommandExecutable));
            return command?.CanExecute(menuItemMetaData?.CommandParam) == true;
        }

        public bool IsSelectedMenuItemCommandExecutable
        {
            get
            {
                var menuItemMetaData = ((FrameworkElement)SelectedMenuItem)?.DataContext as MenuItemMetaData;
                // With nothing selected the result is true. With a selection that lacks metadata
                // or a command, the result is false.
                if (this.SelectedMenuItem != null)
                {
                    return menuItemMetaData?.Command?.CanExecute(menuItemMetaData?.CommandParam) == true;
                }

                return true;
            }
        }

        public void RefreshSelectedCommandEnabled()
        {
            this.RefreshProperty(nameof(this.IsSelectedMenuItemCommandExecutable));
        }

        public void HandleMappingListPropertyChanged()
        {
            // https://stackoverflow.com/questions/50201446/wpf-enabling-disabling-a-control-contained-within-a-contextmenu
            // Command affecting visibility of the collection of menu items
            var mdata = ((FrameworkElement)SelectedMenuItem).DataContext as MenuItemMetaData;
            // Re-selection happens only when the selected entry's metadata has been collapsed.
            // SelectMenuOption then ignores any candidate that is not a MenuItem with a Command.
            if (mdata != null && mdata.Visibility == Visibility.Collapsed)
            {
                var menuItems = thisCtrl.ContextMenu.ItemsSource as List<FrameworkElement>;
                if (menuItems != null)
                {
                    var nv = menuItems.FirstOrDefault(x => x.Visibility == this.Visibility);
                    this.SelectMenuOption(nv);
                }
            }
        }
        private void SelectMenuOption(object parameter)
        {
            var selectedMenuItem = parameter as MenuItem;
            // Parameters that are not a MenuItem, or that have no Command, leave the selection,
            // caption and check marks unchanged.
            if (selectedMenuItem?.Command != null)// the IsSelected property is triggered off the presence of the Command being set. 
            {
                SelectedMenuItem = selectedMenuItem;
                var menuItemMetaData = ((FrameworkElement)this.SelectedMenuItem).DataContext as MenuItemMetaData;
                // A null metadata or caption sets MainCaption to null. The ordinal comparison in
                // its setter then decides whether PropertyChanged is raised.
                this.MainCaption = menuItemMetaData?.Caption;
                this.RefreshMenuItemSelection();
                // Because of this step, a preselection made by the list callback also runs the
                // command when this option is on.
                if (this.ExecuteCommandAfterSelectingMenuItem)
                {
                    this.ExecuteSelectedMenuItemOriginalCommand();
                }
            }
        }
        private void RefreshMenuItemSelection()
        {
            var menuItemMetaData = ((FrameworkElement)this.SelectedMenuItem).DataContext as MenuItemMetaData;
            foreach (var item in this.MenuItemMetaDataList)
            {
                if (item == null)
                {
                    continue;
                }
                else
                {
                    // Reference equality against the selected entry's metadata checks exactly one
                    // entry and clears all the others. Null entries are skipped.
                    item.IsChecked = item == menuItemMetaData;
                }
            }
        }
        public BitmapSource MainIcon
        {
            get { return (BitmapSource)this.GetValue(MainIconProperty); }
            // Bindings and styles write the dependency property through SetValue and bypass this
            // setter. PropertyChanged is raised only when the value is assigned through this CLR
            // property and differs from the current one.
            set
            {
                var oldValue = this;
                if (Object.Equals(this.MainIcon, value))
                    return;
                this.SetValue(MainIconProperty, value);
                oldValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(MainIcon)));
            }
        }

        public bool ShowIcon
        {
            get { return (bool)this.GetValue(ShowIconProperty); }
            set
            {
                var previousValue = this;
                if (this.ShowIcon == value)
                    return;
                this.SetValue(ShowIconProperty, value);
                previousValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(ShowIcon)));
            }
        }

        public string MainCaption
        {
            get { return (string)this.GetValue(MainCaptionProperty); }
            set
            {
                var previousValue = this;
                // The comparison is ordinal, so "Save" and "save" count as different and raise a
                // change.
                if (string.Equals(this.MainCaption, value, System.StringComparison.Ordinal))
                    return;
                this.SetValue(MainCaptionProperty, value);
                previousValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(MainCaption)));
            }
        }

        public bool CommandButtonOpensDropDown
        {
            get { return (bool)this.GetValue(CommandButtonOpensDropDownProperty); }
            set
            {
                var previousValue = this;
                if (this.CommandButtonOpensDropDown == value)
                    return;
                this.SetValue(CommandButtonOpensDropDownProperty, value);
                previousValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(CommandButtonOpensDropDown)));
            }
        }

        public bool SelectCommandAsMainOnClickOfMenuItem
        {
            get { return (bool)this.GetValue(SelectCommandAsMainOnClickOfMenuItemProperty); }
            set
            {
                var previousValue = this;
                if (this.SelectCommandAsMainOnClickOfMenuItem == value)
                    return;
                this.SetValue(SelectCommandAsMainOnClickOfMenuItemProperty, value);
                previousValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(SelectCommandAsMainOnClickOfMenuItem)));
            }
        }

        public bool SelectFirstMenuItemByDefault
        {
            get { return (bool)this.GetValue(SelectFirstMenuItemByDefaultProperty); }
            set
            {
                var previousValue = this;
                if (this.SelectFirstMenuItemByDefault == value)
                    return;
                this.SetValue(SelectFirstMenuItemByDefaultProperty, value);
                previousValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(SelectFirstMenuItemByDefault)));
            }
        }

        public bool ExecuteCommandAfterSelectingMenuItem
        {
            get { return (bool)this.GetValue(ExecuteCommandAfterSelectingMenuItemProperty); }
            set
            {
                var previousValue = this;
                if (this.ExecuteCommandAfterSelectingMenuItem == value)
                    return;
                this.SetValue(ExecuteCommandAfterSelectingMenuItemProperty, value);
                previousValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(ExecuteCommandAfterSelectingMenuItem)));
            }
        }

        public bool SeparateDropDownAndcommandButtons
        {
            get { return (bool)this.GetValue(SeparateDropDownAndcommandButtonsProperty); }
            set
            {
                var previousValue = this;
                if (this.SeparateDropDownAndcommandButtons == value)
                    return;
                this.SetValue(SeparateDropDownAndcommandButtonsProperty, value);
                previousValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(SeparateDropDownAndcommandButtons)));
            }
        }

        public List<MenuItemMetaData> MenuItemMetaDataList
        {
            get { return (List<MenuItemMetaData>)this.GetValue(MenuItemMetaDataListProperty); }
            set
            {
                var previousValue = this;
                // Object.Equals compares the List by reference. Adding or removing entries in the
                // same list instance raises nothing and does not rebuild the menu.
                if (Object.Equals(this.MenuItemMetaDataList, value))
                    return;
                this.SetValue(MenuItemMetaDataListProperty, value);
                // DropdownButtonVisibility is derived from the list, so it is announced together
                // with the list.
                previousValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(DropdownButtonVisibility)));
                previousValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(MenuItemMetaDataList)));
            }
        }

        /// <summary>
        /// This runs whenever the dependency property changes, including changes from bindings. It
        /// is the only place the menu items are rebuilt.
        /// </summary>
        public static void MenuItemMetaDataList_PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as DropdownButtonsControl;
            if (ctrl != null)
            {
                var menuItemMetaDataList = ctrl.MenuItemMetaDataList;
                if (menuItemMetaDataList != null)
                {
                    var style = ctrl.FindResource("ContextMenuItemStyle") as Style;
                    // This option is read only when the list is assigned. Changing it later does
                    // not rebuild the existing items.
                    if (!ctrl.SelectCommandAsMainOnClickOfMenuItem)
                    {
                        // Items built with a null command do not change the selection when
                        // clicked.
                        ctrl.ContextMenu.ItemsSource = Soap.CustomControls.MenuItemMetaData.GetFrameworkElements(menuItemMetaDataList, null, style);
                    }
                    else
                    {
                        var frameworkElements = Soap.CustomControls.MenuItemMetaData.GetFrameworkElements(menuItemMetaDataList, ctrl.SelectMenuOptionCommand, style);
                        if (ctrl.SelectFirstMenuItemByDefault)
                        {
                            // The preselection is the first element whose metadata has a command,
                            // and it is made before ItemsSource is assigned. With no such element,
                            // SelectMenuOption receives null and does nothing.
                            var firstFrameworkElement = frameworkElements.FirstOrDefault(x => (x.DataContext as MenuItemMetaData)?.Command != null);
                            ctrl.SelectMenuOption(firstFrameworkElement);
                        }
                        ctrl.ContextMenu.ItemsSource = frameworkElements;
                    }
                    // An empty list collapses the ContextMenu. A null list skips this block and
                    // leaves the previous ItemsSource in place.
                    ctrl.ContextMenu.Visibility = menuItemMetaDataList.Count() > 0 ? Visibility.Visible : Visibility.Collapsed;
                }
                ctrl.RefreshProperty(nameof(DropdownButtonVisibility));
            }
        }

        private void CommandButton_Click(object sender, RoutedEventArgs e)
        {
            // When CommandButtonOpensDropDown is false, the click runs the selected entry's
            // command and marks the event handled so it does not bubble further. Otherwise the
            // click only toggles the menu.
            if (this.CommandButtonOpensDropDown == false)
            {
                this.ExecuteSelectedMenuItemOriginalCommand();
                e.Handled = true;
            }
            else
            {
                this.ToggleDropdownButton();
            }
        }
        private void ExecuteSelectedMenuItemOriginalCommand()
        {
            var mdata = ((FrameworkElement)SelectedMenuItem)?.DataContext as MenuItemMetaData;
            if (mdata != null)
            {
                // CanExecute is checked again just before Execute, so a disabled entry never runs.
                // With nothing selected, only the refresh below happens.
                if (mdata?.Command?.CanExecute(mdata.CommandParam) == true)
                {
                    mdata?.Command?.Execute(mdata.CommandParam);
                }
            }
            this.RefreshProperty(nameof(this.IsSelectedMenuItemCommandExecutable));
        }

        public bool DropdownAlignRight
        {
            get { return (bool)this.GetValue(DropdownAlignRightProperty); }
            set
            {
                var previousValue = this;
                if (this.DropdownAlignRight == value)
                    return;
                this.SetValue(DropdownAlignRightProperty, value);
                previousValue.NotifyPropertyChanged(new PropertyChangedEventArgs(nameof(DropdownAlignRight)));
            }
        }
        /// <summary>
        /// Shows or hides the whole control (its sort and filter buttons).
        /// </summary>
        public Visibility ShowSortAndFilterControls
        {
            get { return (Visibility)this.GetValue(ShowSortAndFilterControlsProperty); }
            set { this.SetValue(ShowSortAndFilterControlsProperty, value); }
        }
        #region DropDown
        private void DropDownButton_Click(object sender, RoutedEventArgs e)
        {
            this.ToggleDropdownButton();
        }
        private void ToggleDropdownButton()
        {
            // When the flag says the menu is open, only the flag is cleared and the menu is not
            // closed here. The next click therefore opens it again.
            if (isContextMenuOpen == false)
            {
                this.dropdownButtonClicked();
            }
            else
            {
                isContextMenuOpen = false;
            }
        }
        private void dropdownButtonClicked()
        {
            isContextMenuOpen = true;
            this.ContextMenu.PlacementTarget = this;
            // Using ActualHeight as the vertical offset places the menu's top edge at the
            // control's bottom edge in both alignments.
            var verticalOffset = this.ActualHeight;
            if (this.DropdownAlignRight)
            {
                // PlacementMode.Left puts the menu's right edge at the control's left edge.
                // Shifting it right by the width plus 5 moves the menu's right edge about 5 units
                // past the control's right edge. For example, a width of 120 gives 125, which is
                // passed through ConvertForScreenDPI for the owning window.
                var horizontalOffset = this.ActualWidth + 5;
                this.ContextMenu.HorizontalOffset = UIUtils.ConvertForScreenDPI(Window.GetWindow(this), horizontalOffset);
                this.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Left;
            }
            else
            {
                this.ContextMenu.HorizontalOffset = 0;
                // Relative placement aligns the menu's top-left corner with the control's top-left
                // corner, so only the vertical offset moves it below the control.
                this.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
            }
            this.ContextMenu.VerticalOffset = verticalOffset;
            // IsOpen is set last, so the menu opens with the placement values already applied.
            this.ContextMenu.IsOpen = isContextMenuOpen;
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            isContextMenuOpen = false;
        }
        private void toggleButton_Click(object sender, RoutedEventArgs e)
        {
        }

        #endregion DropDown

        /// <summary>
        /// By default, ShowIcon, CommandButtonOpensDropDown, SelectFirstMenuItemByDefault,
        /// SeparateDropDownAndcommandButtons and DropdownAlignRight are true, while
        /// SelectCommandAsMainOnClickOfMenuItem and ExecuteCommandAfterSelectingMenuItem are false.
        /// With these defaults, clicking a menu item does not change the selection.
        /// </summary>
        public static readonly DependencyProperty MainIconProperty = DependencyProperty.Register(nameof(MainIcon), typeof(BitmapSource), typeof(DropdownButtonsControl), new PropertyMetadata((PropertyChangedCallback)null));
        public static readonly DependencyProperty ShowIconProperty = DependencyProperty.Register(nameof(ShowIcon), typeof(bool), typeof(DropdownButtonsControl), new PropertyMetadata(true));
        public static readonly DependencyProperty MainCaptionProperty = DependencyProperty.Register(nameof(MainCaption), typeof(string), typeof(DropdownButtonsControl), new PropertyMetadata((PropertyChangedCallback)null));
        public static readonly DependencyProperty CommandButtonOpensDropDownProperty = DependencyProperty.Register(nameof(CommandButtonOpensDropDown), typeof(bool), typeof(DropdownButtonsControl), new PropertyMetadata(true));
        public static readonly DependencyProperty SelectCommandAsMainOnClickOfMenuItemProperty = DependencyProperty.Register(nameof(SelectCommandAsMainOnClickOfMenuItem), typeof(bool), typeof(DropdownButtonsControl), new PropertyMetadata(false));
        public static readonly DependencyProperty SelectFirstMenuItemByDefaultProperty = DependencyProperty.Register(nameof(SelectFirstMenuItemByDefault), typeof(bool), typeof(DropdownButtonsControl), new PropertyMetadata(true));
        public static readonly DependencyProperty ExecuteCommandAfterSelectingMenuItemProperty = DependencyProperty.Register(nameof(ExecuteCommandAfterSelectingMenuItem), typeof(bool), typeof(DropdownButtonsControl), new PropertyMetadata(false));
        public static readonly DependencyProperty SeparateDropDownAndcommandButtonsProperty = DependencyProperty.Register(nameof(SeparateDropDownAndcommandButtons), typeof(bool), typeof(DropdownButtonsControl), new PropertyMetadata(true));
        /// <summary>
        /// This is the only registration with a change callback, so assigning the list is what
        /// builds the menu and makes any preselection.
        /// </summary>
        public static readonly DependencyProperty MenuItemMetaDataListProperty = DependencyProperty.Register(nameof(MenuItemMetaDataList), typeof(List<MenuItemMetaData>), typeof(DropdownButtonsControl), new PropertyMetadata(null, MenuItemMetaDataList_PropertyChangedCallback));
        public static readonly DependencyProperty DropdownAlignRightProperty = DependencyProperty.Register(nameof(DropdownAlignRight), typeof(bool), typeof(DropdownButtonsControl), new PropertyMetadata(true));
        public static readonly DependencyProperty ShowSortAndFilterControlsProperty = DependencyProperty.Register(nameof(ShowSortAndFilterControls), typeof(Visibility), typeof(DropdownButtonsControl), new PropertyMetadata(Visibility.Visible));
    }
}
