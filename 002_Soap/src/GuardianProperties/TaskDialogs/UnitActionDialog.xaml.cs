using Soap.Models.Enums;
using Soap.MVVM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.GuardianProperties.TaskDialogs
{
    /// <summary>
    /// Interaction logic for UnitActionDialog.xaml.
    /// </summary>
    public partial class UnitActionDialog : Window
    {
        #region Fields
        /// <summary>
        /// The unit string.
        /// </summary>
        private string _unitString = Properties.Resources.Common_Units_Caption;
        #endregion

        #region Constructor
        /// <summary>
        /// Stays null when the dialog is cancelled or closed without choosing a unit.
        /// </summary>
        public System.Nullable<PropertyUnit> CloudUnitActionResult { get; set; }
        public List<string> SelectedUnitList { get; set; }
        private bool DisplayAllUnit { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="UnitActionDialog"/> class.
        /// </summary>
        /// <param name="parentWindow">Parent Window.</param>
        /// <param name="unitList">Selected unit list.</param>
        public UnitActionDialog(Window parentWindow, List<string> unitList)
        {
            this.InitializeComponent();

            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                this.Owner = parentWindow;
            }

            this.SelectedUnitList = unitList;
            // With more than one unit selected, all three buttons are shown. With zero or one,
            // buttons are filtered by the list's contents. The list must not be null.
            this.DisplayAllUnit = this.SelectedUnitList.Count > 1;

            this.Loaded += this.UnitActionDialogs_Loaded;
            this.Closing += this.UnitActionDialogs_Closing;
        }

        #endregion

        #region Events
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Refreshes the specified property against changes made to it.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public void RefreshProperty(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Refreshes the UI against changes to all properties of the object.
        /// </summary>
        public void RefreshAllProperties()
        {
            // Raises a change notification for every public property, including those inherited
            // from Window.
            foreach (PropertyInfo property in this.GetType().GetProperties())
            {
                this.RefreshProperty(property.Name);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the generic unit button is visible.
        /// </summary>
        public bool IsGenericVisible
        {
            get
            {
                // With a single entry, a button is hidden when the entry names one of the other
                // two units. For example, ["Metric"] shows only the Metric button. An unrecognised
                // entry or an empty list shows all three.
                if (!this.DisplayAllUnit)
                {
                    // Matching is case-insensitive against localized resource strings, so the list
                    // must hold text in the same language as the resources.
                    return !this.SelectedUnitList.Any(item => item.Equals(Properties.Resources.Common_Metric, StringComparison.OrdinalIgnoreCase) == true || item.Equals(Properties.Resources.Common_Imperial, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    // This branch is only reached when DisplayAllUnit is true, so it always
                    // returns true.
                    return this.DisplayAllUnit;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the imperial unit button is visible.
        /// </summary>
        public bool IsImperialVisible
        {
            get
            {
                if (!this.DisplayAllUnit)
                {
                    return !this.SelectedUnitList.Any(item => item.Equals(Properties.Resources.Common_Generic, StringComparison.OrdinalIgnoreCase) || item.Equals(Properties.Resources.Common_Metric, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    return this.DisplayAllUnit;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the metric unit button is visible.
        /// </summary>
        public bool IsMetricVisible
        {
            get
            {
                if (!this.DisplayAllUnit)
                {
                    return !this.SelectedUnitList.Any(item => item.Equals(Properties.Resources.Common_Generic, StringComparison.OrdinalIgnoreCase) || item.Equals(Properties.Resources.Common_Imperial, StringComparison.OrdinalIgnoreCase));
                }
                else
                {
                    return this.DisplayAllUnit;
                }
            }
        }

        /// <summary>
        /// Gets the generic unit.
        /// </summary>
        public string GenericUnit
        {
            get
            {
                // The caption is prefixed to each unit name, giving labels like "Units Generic" as
                // the resources read.
                return this._unitString + " " + Properties.Resources.UnitActionDialog_ButtonName_Generic;
            }
        }

        /// <summary>
        /// Gets the imperial unit.
        /// </summary>
        public string ImperialUnit
        {
            get
            {
                return this._unitString + " " + Properties.Resources.UnitActionDialog_ButtonName_Imperial;
            }
        }

        /// <summary>
        /// Gets the metric unit.
        /// </summary>
        public string MetricUnit
        {
            get
            {
                return this._unitString + " " + Properties.Resources.UnitActionDialog_ButtonName_Metric;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles the Closing event of the UnitActionDialog window.
        /// On close unregisters all external event handlers, and disposes this window.
        /// </summary>
        /// <param name="sender">Sender of Event.</param>
        /// <param name="e">Event Arguments</param>
        private void UnitActionDialogs_Closing(object sender, CancelEventArgs e)
        {
            this.Closing -= this.UnitActionDialogs_Closing;
            this.Loaded -= this.UnitActionDialogs_Loaded;
        }

        /// <summary>
        /// Handles the Loaded event of the UnitActionDialog window.
        /// Performs initialization.
        /// </summary>
        /// <param name="sender">Sender of Event.</param>
        /// <param name="e">Event arguments</param>
        private void UnitActionDialogs_Loaded(object sender, RoutedEventArgs e)
        {
            RevitParentWindow.HideMinimizeMaximizeButton(this, false);
            this.Loaded -= this.UnitActionDialogs_Loaded;
            (this as UIElement)?.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void GenericUnitButton_Click(object sender, RoutedEventArgs e)
        {
            this.CloudUnitActionResult = PropertyUnit.Generic;
            this.Close();
        }

        private void ImperialUnitButton_Click(object sender, RoutedEventArgs e)
        {
            this.CloudUnitActionResult = PropertyUnit.Imperial;
            this.Close();
        }

        private void MetricUnitButton_Click(object sender, RoutedEventArgs e)
        {
            this.CloudUnitActionResult = PropertyUnit.Metric;
            this.Close();
        }
        #endregion

        #region Methods
        public static System.Nullable<PropertyUnit> ShowUnitActionDialog(Window parentWindow, List<string> unitList)
        {
            UnitActionDialog unitActionDialog = new UnitActionDialog(parentWindow, unitList) { Owner = parentWindow };
            unitActionDialog.ShowDialog();
            return unitActionDialog.CloudUnitActionResult;
        }
        #endregion
    }
}
