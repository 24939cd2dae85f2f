/*
 * Shows a color name derived from a bound GuardianParameter's numeric value and lets the user pick
 * a new color through a dialog. Parameter is a dependency property, and ColorName is computed from
 * its LongValue on each read, so callers must raise change notifications whenever that value
 * moves. ColorCommand runs ColorDialogAction, which writes the chosen color back as an integer. It
 * then refreshes the parameter and the name, and raises a bubbling ColorChanged routed event.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Soap.CustomControls
{
    public partial class ColorButtonControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// Backing field for ColorCommand, assigned once in the constructor.
        /// </summary>
        private ActionRelayCommand colorCommand;

        #endregion Private Fields

        #region Public Events

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion Public Events

        #region Public Methods

        /// <summary>
        /// Refreshes the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        public void RefreshProperty(string propertyName)
        {
            // With no subscribers the null-conditional call does nothing.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Refreshes all properties.
        /// </summary>
        public void RefreshAllProperties()
        {
            // GetProperties returns every public property, inherited UserControl ones included, so
            // this raises one notification per property.
            foreach (PropertyInfo item in GetType().GetProperties())
            {
                RefreshProperty(item.Name);
            }
        }

        #endregion Public Methods

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorButtonControl"/> class.
        /// </summary>
        public ColorButtonControl()
        {
            InitializeComponent();
            // Assigning through the property raises ColorCommand's change notification.
            ColorCommand = new ActionRelayCommand(ColorDialogAction);
            Loaded += ColorButtonControl_Loaded;
        }

        private void ColorButtonControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Bindings set Parameter through SetValue directly, skipping the CLR setter's
            // notifications, so ColorName is refreshed here once the control is loaded.
            RefreshProperty("ColorName");
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Gets or sets the color command.
        /// </summary>
        /// <value>The color command.</value>
        public ActionRelayCommand ColorCommand
        {
            get
            {
                return colorCommand;
            }
            set
            {
                // Skips the notification when the same command instance is assigned again.
                if (object.Equals(colorCommand, value))
                    return;

                colorCommand = value;
                RefreshProperty("ColorCommand");
            }
        }

        public string ColorName
        {
            get
            {
                string result = string.Empty;
                // A null Parameter or a null LongValue yields an empty name rather than an
                // exception.
                if (Parameter?.LongValue != null)
                {
                    // The long value is cast to int before the name lookup.
                    result = ColorUtils.GetColorName((int)Parameter.LongValue.Value);
                }

                return result;
            }
        }

        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        /// <value>The parameter.</value>
        public GuardianParameter Parameter
        {
            get
            {
                return (GuardianParameter)GetValue(ParameterProperty);
            }
            set
            {
                // Unchanged values return early, so no redundant notifications are raised.
                if (object.Equals(Parameter, value))
                    return;

                SetValue(ParameterProperty, value);
                // ColorName depends on Parameter, so both are announced after the new value is
                // stored.
                RefreshProperty("ColorName");
                RefreshProperty("Parameter");
            }
        }

        #endregion Public Properties

        #region Parameter Dependency Property

        /// <summary>
        /// The parameter property
        /// </summary>
        public static readonly DependencyProperty ParameterProperty =
            DependencyProperty.Register("Parameter", typeof(GuardianParameter), typeof(ColorButtonControl), new PropertyMetadata(null));

        #endregion Parameter Dependency Property

        #region public event EventHandler ColorChanged ColorChangedEvent

        /// <summary>
        /// The color changed event
        /// </summary>
        public static readonly RoutedEvent ColorChangedEvent = EventManager.RegisterRoutedEvent("ColorChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ColorButtonControl));

        /// <summary>
        /// Occurs when [color changed].
        /// </summary>
        public event RoutedEventHandler ColorChanged
        {
            add
            {
                // Handlers are stored by the routed event system, so ancestors can also listen as
                // the event bubbles up.
                AddHandler(ColorChangedEvent, value);
            }
            remove
            {
                RemoveHandler(ColorChangedEvent, value);
            }
        }


        /// <summary>
        /// Raises the color changed event.
        /// </summary>
        private void RaiseColorChangedEvent()
        {
            RoutedEventArgs newArgs = new RoutedEventArgs(ColorChangedEvent);
            // RaiseEvent sets this control as the event source and bubbles it up the element tree.
            RaiseEvent(newArgs);
        }

        #endregion public event EventHandler ColorChanged

        #region Color Dialog Action

        /// <summary>
        /// Selects the color.
        /// </summary>
        private void ColorDialogAction()
        {
            

            ColorSelectionDialog colorDialog = new ColorSelectionDialog();

            if (Parameter != null)
            {
                // The dialog is seeded with the current color only when the parameter actually
                // holds a value.
                if (Parameter.LongValue.HasValue)
                    colorDialog.OriginalColor = ColorUtils.GetRevitColor((int)Parameter.LongValue.Value);
            }

            // Any result other than Confirmed leaves the parameter untouched.
            if (colorDialog.Show() != ItemSelectionDialogResult.Confirmed)
                return;

            Autodesk.Revit.DB.Color color = colorDialog.SelectedColor;

            // Copies the Revit color's channels into a WPF color, whose R, G and B are then packed
            // into one integer.
            System.Windows.Media.Color c = System.Windows.Media.Color.FromRgb(color.Red, color.Green, color.Blue);

            int value = ColorUtils.ConvertRevitColorToValue(c.R, c.G, c.B);

            

            // Without a parameter the chosen color is discarded after the dialog closes.
            if (Parameter == null)
                return;

            Parameter.SetParameter(value);

            // The parameter's own LongValue bindings update here, because the value was changed
            // through SetParameter.
            Parameter.RefreshProperty("LongValue");

            // ColorName reads LongValue, so it is refreshed only after the new value is written.
            RefreshProperty("ColorName");

            // Raised last so handlers observe the stored value and the updated name.
            RaiseColorChangedEvent();
            
        }

        #endregion Color Dialog Action
    }
}
