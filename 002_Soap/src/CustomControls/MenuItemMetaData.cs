using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Soap.MVVM;

namespace Soap.CustomControls
{
    /// <summary>
    /// Represents the metadata for a menu item, including its properties, commands, visibility, and binding behavior.
    /// </summary>
    public class MenuItemMetaData : NotifyPropertyBase
    {
        #region Properties

        private string _menuItemId;

        /// <summary>
        /// Gets or sets an identifier for the menu item.
        /// </summary>
        public string MenuItemId
        {
            get => _menuItemId;
            set
            {
                // The comparison ignores letter case, so assigning "ABC" over "abc" keeps the old
                // value and raises no notification. Every string property in this class follows
                // the same rule.
                if (string.Equals(_menuItemId, value, StringComparison.OrdinalIgnoreCase)) return;
                _menuItemId = value;
                RefreshProperty(nameof(MenuItemId));
            }
        }

        private bool _isSeparator;

        /// <summary>
        /// Gets or sets whether the menu item is a separator.
        /// </summary>
        public bool IsSeparator
        {
            get => _isSeparator;
            set
            {
                if (_isSeparator == value) return;
                _isSeparator = value;
                RefreshProperty(nameof(IsSeparator));
            }
        }

        private string _caption;

        /// <summary>
        /// Gets or sets the caption of the menu item.
        /// </summary>
        public string Caption
        {
            get => _caption;
            set
            {
                // A caption that changes only in letter case is dropped, and the menu keeps the
                // old spelling.
                if (string.Equals(_caption, value, StringComparison.OrdinalIgnoreCase)) return;
                _caption = value;
                RefreshProperty(nameof(Caption));
            }
        }

        private bool _isEnabled = true;

        /// <summary>
        /// Gets or sets whether the menu item is enabled. Defaults to <c>true</c>.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (_isEnabled == value) return;
                SetProperty(ref _isEnabled, value);
            }
        }

        /// <summary>
        /// The default text comes from resources, so a disabled item has a tooltip even when none
        /// is assigned.
        /// </summary>
        private string _disabledToolTip = Properties.Resources.Common_Not_Available;

        /// <summary>
        /// Gets or sets the tooltip text for the menu item when it is disabled.
        /// </summary>
        public string DisabledToolTip
        {
            get => _disabledToolTip;
            set
            {
                if (string.Equals(_disabledToolTip, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _disabledToolTip, value);
            }
        }

        private ICommand _command;

        /// <summary>
        /// Gets or sets the command associated with the menu item.
        /// </summary>
        public ICommand Command
        {
            get => _command;
            set
            {
                // Equals falls back to reference equality unless the command type overrides it.
                if (Equals(_command, value)) return;
                _command = value;
                RefreshProperty(nameof(Command));
            }
        }

        private object _commandParam;

        /// <summary>
        /// Gets or sets the parameter for the command associated with the menu item.
        /// </summary>
        public object CommandParam
        {
            get => _commandParam;
            set
            {
                if (Equals(_commandParam, value)) return;
                _commandParam = value;
                RefreshProperty(nameof(CommandParam));
            }
        }

        private bool _isCheckable;

        /// <summary>
        /// Gets or sets whether the menu item is checkable.
        /// </summary>
        public bool IsCheckable
        {
            get => _isCheckable;
            set
            {
                if (_isCheckable == value) return;
                _isCheckable = value;
                RefreshProperty(nameof(IsCheckable));
            }
        }

        private object _dataContext;

        /// <summary>
        /// Gets or sets the data context for the menu item.
        /// </summary>
        public object DataContext
        {
            get => _dataContext;
            set
            {
                if (Equals(_dataContext, value)) return;
                _dataContext = value;
                RefreshProperty(nameof(DataContext));
            }
        }

        private string _dataBindingPath;

        /// <summary>
        /// Gets or sets the data binding path for the menu item.
        /// </summary>
        public string DataBindingPath
        {
            get => _dataBindingPath;
            set
            {
                if (string.Equals(_dataBindingPath, value, StringComparison.OrdinalIgnoreCase)) return;
                _dataBindingPath = value;
                RefreshProperty(nameof(DataBindingPath));
            }
        }

        private bool _isMenuGroupHeader;

        /// <summary>
        ///     Indicates whether the menu item is a header for a menu group.
        /// </summary>
        public bool IsMenuGroupHeader
        {
            get => _isMenuGroupHeader;
            set
            {
                if (_isMenuGroupHeader == value) return;
                _isMenuGroupHeader = value;
                RefreshProperty(nameof(IsMenuGroupHeader));
            }
        }

        private object _extraParameter;

        /// <summary>
        ///     Gets or sets an additional parameter for the menu item.
        /// </summary>
        public object ExtraParameter
        {
            get => _extraParameter;
            set
            {
                if (Equals(_extraParameter, value)) return;
                _extraParameter = value;
                RefreshProperty(nameof(ExtraParameter));
            }
        }

        private ICommand _manageCommand;

        /// <summary>
        ///     Gets or sets the command to be executed when the Manage button is clicked.
        /// </summary>
        public ICommand ManageCommand
        {
            get => _manageCommand;
            set
            {
                if (Equals(_manageCommand, value)) return;
                _manageCommand = value;
                RefreshProperty(nameof(ManageCommand));
            }
        }

        private string _manageButtonToolTip;

        /// <summary>
        ///     Gets or sets the tooltip text for the Manage button.
        /// </summary>
        public string ManageButtonToolTip
        {
            get => _manageButtonToolTip;
            set
            {
                if (string.Equals(_manageButtonToolTip, value, StringComparison.OrdinalIgnoreCase)) return;
                _manageButtonToolTip = value;
                RefreshProperty(nameof(ManageButtonToolTip));
            }
        }

        /// <summary>
        /// Collapsed by default, so the Manage button stays hidden until a caller sets it.
        /// </summary>
        private Visibility _manageButtonVisibility = Visibility.Collapsed;

        /// <summary>
        ///     Gets or sets the visibility of the Manage button.
        /// </summary>
        public Visibility ManageButtonVisibility
        {
            get => _manageButtonVisibility;
            set
            {
                if (_manageButtonVisibility == value) return;
                SetProperty(ref _manageButtonVisibility, value);
            }
        }

        private string _groupName;

        /// <summary>
        ///     Gets or sets the name of the menu group.
        /// </summary>
        public string GroupName
        {
            get => _groupName;
            set
            {
                if (string.Equals(_groupName, value, StringComparison.OrdinalIgnoreCase)) return;
                _groupName = value;
                RefreshProperty(nameof(GroupName));
            }
        }

        private string _toolTip;

        /// <summary>
        ///     Gets or sets tooltip for the menu item
        /// </summary>
        public string ToolTip
        {
            get => _toolTip;
            set
            {
                if (string.Equals(_toolTip, value, StringComparison.OrdinalIgnoreCase)) return;
                SetProperty(ref _toolTip, value);
            }
        }

        /// <summary>
        /// The default enum value is Visibility.Visible, so a new entry shows until
        /// EvaluateVisibility runs or a caller sets another value.
        /// </summary>
        private Visibility _visibility;

        /// <summary>
        ///     Gets or sets whether the menu item is visible
        /// </summary>
        public Visibility Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility == value) return;
                SetProperty(ref _visibility, value);
            }
        }

        private Func<Visibility> _visibilityEvaluator;

        /// <summary>
        /// Gets or sets a func to evaluate the visibility of the menu item.
        /// </summary>
        public Func<Visibility> VisibilityEvaluator
        {
            get => _visibilityEvaluator;
            set
            {
                if (Equals(_visibilityEvaluator, value)) return;
                _visibilityEvaluator = value;
                RefreshProperty(nameof(VisibilityEvaluator));
            }
        }

        private bool _isChecked;

        /// <summary>
        ///     Gets or sets whether the menu item is checked
        /// </summary>
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                RefreshProperty(nameof(IsChecked));
                RefreshProperty(nameof(IsChecked));
            }
        }

        private bool _requiredMenuItemMetaDataInCommandParameter;
        public bool RequiredMenuItemMetaDataInCommandParameter
        {
            get => _requiredMenuItemMetaDataInCommandParameter;
            set
            {
                if (_requiredMenuItemMetaDataInCommandParameter == value) return;
                SetProperty(ref _requiredMenuItemMetaDataInCommandParameter, value);
            }
        }

        private bool _isRequiredTwoWayBinding;

        /// <summary>
        /// Indicates whether two-way binding is required for the menu item.
        /// </summary>
        public bool IsRequiredTwoWayBinding
        {
            get => _isRequiredTwoWayBinding;
            set
            {
                if (_isRequiredTwoWayBinding == value) return;
                _isRequiredTwoWayBinding = value;
                RefreshProperty(nameof(IsRequiredTwoWayBinding));
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Converts a list of menu item metadata into a list of WPF FrameworkElements.
        /// </summary>
        /// <param name="menuItemMetaDataList">The list of menu item metadata to convert.</param>
        /// <param name="injectSelectionCommand">An optional command to inject into the menu items.</param>
        /// <param name="menuItemStyle">The style to apply to the menu items.</param>
        /// <returns>A list of WPF FrameworkElements representing the menu items.</returns>
        public static List<FrameworkElement> GetFrameworkElements(List<MenuItemMetaData> menuItemMetaDataList,
            ICommand injectSelectionCommand, Style menuItemStyle)
        {
            // The output keeps the input order, with exactly one element per entry. A null list
            // throws at the foreach, and a null entry throws when IsSeparator is read.
            List<FrameworkElement> frameworkElements = new List<FrameworkElement>();

            foreach (var menuItemMetaData in menuItemMetaDataList)
            {
                // A separator takes nothing from the entry beyond this flag. Its caption, commands
                // and bindings are ignored.
                if (menuItemMetaData.IsSeparator)
                {
                    var separator = new Separator();
                    frameworkElements.Add(separator);
                }
                else
                {
                    var menuItem = new MenuItem();
                    menuItem.Style = menuItemStyle;
                    menuItem.Header = menuItemMetaData.Caption;

                    // Without an injected command, each entry keeps its own Command. With one, all
                    // entries share it, and their own Command and CommandParam are ignored.
                    if (injectSelectionCommand is null)
                    {
                        menuItem.Command = menuItemMetaData.Command;
                        // A null CommandParam leaves the control's CommandParameter untouched
                        // instead of assigning null.
                        if (menuItemMetaData.CommandParam != null)
                        {
                            menuItem.CommandParameter = menuItemMetaData.CommandParam;
                        }
                    }
                    else
                    {
                        menuItem.Command = injectSelectionCommand;
                        // The shared command receives the MenuItem control itself rather than the
                        // entry. The entry can be reached through the control's DataContext, which
                        // is set to it below.
                        menuItem.CommandParameter = menuItem;
                    }

                    if (injectSelectionCommand is null)
                    {
                        menuItem.DataContext = menuItemMetaData.DataContext;
                        // The check binding is made only when there is a binding source and the
                        // entry is checkable. Otherwise the control stays non-checkable.
                        // DataBindingPath resolves against the DataContext assigned just above.
                        if (menuItemMetaData.DataContext != null && menuItemMetaData.IsCheckable)
                        {
                            menuItem.IsCheckable = menuItemMetaData.IsCheckable;

                            var binding = new Binding(menuItemMetaData.DataBindingPath);
                            // Only TwoWay lets a user click write the check state back to the
                            // source property.
                            if (menuItemMetaData.IsRequiredTwoWayBinding)
                            {
                                binding.Mode = BindingMode.TwoWay;
                            }
                            else
                            {
                                binding.Mode = BindingMode.OneWay;
                            }

                            menuItem.SetBinding(MenuItem.IsCheckedProperty, binding);
                        }
                    }
                    else
                    {
                        // Binding to the entry itself lets changes to its IsChecked and Visibility
                        // reach the control through its change notifications. Every item on this
                        // path is checkable, whatever the entry's IsCheckable says.
                        menuItem.DataContext = menuItemMetaData;
                        menuItem.IsCheckable = true;
                        var bindingIsChecked = new Binding(nameof(menuItemMetaData.IsChecked));
                        // OneWay means a click never writes into the entry's IsChecked. Only
                        // setting IsChecked on the entry changes this binding's source.
                        bindingIsChecked.Mode = BindingMode.OneWay;
                        menuItem.SetBinding(MenuItem.IsCheckedProperty, bindingIsChecked);

                        // Add binding for Visibility
                        var bindingVisibility = new Binding(nameof(menuItemMetaData.Visibility));
                        bindingVisibility.Mode = BindingMode.OneWay;
                        // Visibility is bound only when a selection command is injected. Without
                        // one, the entry's Visibility has no effect on the control.
                        menuItem.SetBinding(UIElement.VisibilityProperty, bindingVisibility);
                    }

                    frameworkElements.Add(menuItem);
                }
            }

            return frameworkElements;
        }

        /// <summary>
        /// Evaluates the visibility of the menu item using the visibility evaluator function.
        /// </summary>
        public void EvaluateVisibility()
        {
            // With no evaluator the item becomes Visible, even if it was collapsed before. The
            // setter notifies, so controls bound to this entry follow the new value.
            Visibility = VisibilityEvaluator?.Invoke() ?? Visibility.Visible;
        }

        #endregion
    }
}
