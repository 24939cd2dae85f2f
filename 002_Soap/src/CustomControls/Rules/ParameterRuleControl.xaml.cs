/*
 * WPF user control whose XAML is driven entirely through dependency properties. These are four
 * visibility flags, four titles, three item lists with a selected item each, a GuardianParameter,
 * a text value, add and remove commands, and an add-button flag. Each CLR property only wraps
 * GetValue and SetValue on the field registered for it, and no property has a change callback, so
 * the control holds no logic of its own. Bindings and styles write to the dependency properties
 * directly without passing through the wrappers, so code added to a setter would not run for bound
 * updates.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.Models;
using Soap.MVVM;


namespace Soap.CustomControls.Rules
{
    /// <summary>
    /// Interaction logic for ParameterRuleControl.xaml
    /// </summary>
    public partial class ParameterRuleControl : UserControl
    {
        #region Constructors and Destructors

        public ParameterRuleControl()
        {
            // Loads the elements and bindings declared in the XAML file; none of this control's
            // XAML content exists until it runs.
            InitializeComponent();
        }

        #endregion



        #region Public Properties

        public bool ShowParameterType
        {
            get
            {
                // The cast cannot fail for a stored value because the property is registered as
                // bool. Its default is true, so it reads true until a caller sets false.
                return (bool)this.GetValue(ShowParameterTypeProperty);
            }

            set
            {
                this.SetValue(ShowParameterTypeProperty, value);
            }
        }

        public bool ShowParameter
        {
            get
            {
                return (bool)this.GetValue(ShowParameterProperty);
            }

            set
            {
                this.SetValue(ShowParameterProperty, value);
            }
        }

        /// <summary>
        /// Stored as a dependency property so that styles, triggers and bindings can set it; it
        /// defaults to true like the other Show flags.
        /// </summary>
        public bool ShowOperator
        {
            get
            {
                return (bool)this.GetValue(ShowOperatorProperty);
            }

            set
            {
                this.SetValue(ShowOperatorProperty, value);
            }
        }

        public bool ShowParameterValue
        {
            get
            {
                return (bool)this.GetValue(ShowParameterValueProperty);
            }

            set
            {
                this.SetValue(ShowParameterValueProperty, value);
            }
        }

        /// <summary>
        /// Like the other titles, this defaults to null when unset.
        /// </summary>
        public string TitleOne
        {
            get
            {
                return (string)this.GetValue(TitleOneProperty);
            }

            set
            {
                this.SetValue(TitleOneProperty, value);
            }
        }

        public string TitleTwo
        {
            get
            {
                return (string)this.GetValue(TitleTwoProperty);
            }

            set
            {
                this.SetValue(TitleTwoProperty, value);
            }
        }

        public string TitleThree
        {
            get
            {
                return (string)this.GetValue(TitleThreeProperty);
            }

            set
            {
                this.SetValue(TitleThreeProperty, value);
            }
        }

        public string TitleFour
        {
            get
            {
                return (string)this.GetValue(TitleFourProperty);
            }

            set
            {
                this.SetValue(TitleFourProperty, value);
            }
        }

        /// <summary>
        /// Typed as non-generic IList, so any list or array can be bound. SetValue throws
        /// ArgumentException for a value that does not implement IList.
        /// </summary>
        public IList Collection1
        {
            get
            {
                return (IList)this.GetValue(Collection1Property);
            }

            set
            {
                this.SetValue(Collection1Property, value);
            }
        }

        public IList Collection2
        {
            get
            {
                return (IList)this.GetValue(Collection2Property);
            }

            set
            {
                this.SetValue(Collection2Property, value);
            }
        }

        public IList Collection3
        {
            get
            {
                return (IList)this.GetValue(Collection3Property);
            }

            set
            {
                this.SetValue(Collection3Property, value);
            }
        }

        /// <summary>
        /// Registered with type GuardianParameter, so assigning any other type through SetValue
        /// throws ArgumentException. The default is null.
        /// </summary>
        public GuardianParameter Parameter
        {
            get
            {
                return (GuardianParameter)this.GetValue(ParameterProperty);
            }

            set
            {
                this.SetValue(ParameterProperty, value);
            }
        }

        /// <summary>
        /// Typed object with no cast, so any value is accepted. Nothing here checks that the value
        /// belongs to Collection1.
        /// </summary>
        public object SelectedItem1
        {
            get
            {
                return this.GetValue(SelectedItem1Property);
            }

            set
            {
                this.SetValue(SelectedItem1Property, value);
            }
        }

        public object SelectedItem2
        {
            get
            {
                return this.GetValue(SelectedItem2Property);
            }

            set
            {
                this.SetValue(SelectedItem2Property, value);
            }
        }

        public object SelectedItem3
        {
            get
            {
                return this.GetValue(SelectedItem3Property);
            }

            set
            {
                this.SetValue(SelectedItem3Property, value);
            }
        }

        /// <summary>
        /// Plain string with a null default; no coercion or validation is applied.
        /// </summary>
        public string ItemText2
        {
            get
            {
                return (string)this.GetValue(ItemText2Property);
            }

            set
            {
                this.SetValue(ItemText2Property, value);
            }
        }

        /// <summary>
        /// Defaults to null. This class neither invokes nor checks the bound command; it only
        /// exposes it to its XAML.
        /// </summary>
        public ICommand NewParameterRuleCommand
        {
            get
            {
                return (ICommand)this.GetValue(NewParameterRuleCommandProperty);
            }

            set
            {
                this.SetValue(NewParameterRuleCommandProperty, value);
            }
        }

        public ICommand RemoveParameterRuleCommand
        {
            get
            {
                return (ICommand)this.GetValue(RemoveParameterRuleCommandProperty);
            }

            set
            {
                this.SetValue(RemoveParameterRuleCommandProperty, value);
            }
        }

        /// <summary>
        /// Unlike the four Show flags, this one defaults to false.
        /// </summary>
        public bool ShowAddButton
        {
            get
            {
                return (bool)this.GetValue(ShowAddButtonProperty);
            }

            set
            {
                this.SetValue(ShowAddButtonProperty, value);
            }
        }

        #endregion
        #region Static Fields

        /// <summary>
        /// Each registered name must match its wrapper property's name, since XAML and bindings
        /// locate a dependency property by that name. The metadata default of true is what a reader
        /// sees before any value is set.
        /// </summary>
        public static readonly DependencyProperty ShowParameterTypeProperty = DependencyProperty.Register("ShowParameterType", typeof(bool), typeof(ParameterRuleControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowParameterProperty = DependencyProperty.Register("ShowParameter", typeof(bool), typeof(ParameterRuleControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowOperatorProperty = DependencyProperty.Register("ShowOperator", typeof(bool), typeof(ParameterRuleControl), new PropertyMetadata(true));

        public static readonly DependencyProperty ShowParameterValueProperty = DependencyProperty.Register("ShowParameterValue", typeof(bool), typeof(ParameterRuleControl), new PropertyMetadata(true));

        /// <summary>
        /// The string properties share a null default. Because the type is string, SetValue rejects
        /// non-string values.
        /// </summary>
        public static readonly DependencyProperty TitleOneProperty = DependencyProperty.Register("TitleOne", typeof(string), typeof(ParameterRuleControl), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleTwoProperty = DependencyProperty.Register("TitleTwo", typeof(string), typeof(ParameterRuleControl), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleThreeProperty = DependencyProperty.Register("TitleThree", typeof(string), typeof(ParameterRuleControl), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleFourProperty = DependencyProperty.Register("TitleFour", typeof(string), typeof(ParameterRuleControl), new PropertyMetadata(null));

        /// <summary>
        /// The three collections are registered independently, so changing one never updates
        /// another.
        /// </summary>
        public static readonly DependencyProperty Collection1Property = DependencyProperty.Register("Collection1", typeof(IList), typeof(ParameterRuleControl), new PropertyMetadata(null));

        public static readonly DependencyProperty Collection2Property = DependencyProperty.Register("Collection2", typeof(IList), typeof(ParameterRuleControl), new PropertyMetadata(null));

        public static readonly DependencyProperty Collection3Property = DependencyProperty.Register("Collection3", typeof(IList), typeof(ParameterRuleControl), new PropertyMetadata(null));

        /// <summary>
        /// Null until a parameter is bound or assigned, so readers of Parameter must handle null.
        /// </summary>
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register("Parameter", typeof(GuardianParameter), typeof(ParameterRuleControl), new PropertyMetadata(null));

        /// <summary>
        /// Typed object, so any selection value passes the type check in SetValue.
        /// </summary>
        public static readonly DependencyProperty SelectedItem1Property = DependencyProperty.Register("SelectedItem1", typeof(object), typeof(ParameterRuleControl), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedItem2Property = DependencyProperty.Register("SelectedItem2", typeof(object), typeof(ParameterRuleControl), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedItem3Property = DependencyProperty.Register("SelectedItem3", typeof(object), typeof(ParameterRuleControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ItemText2Property = DependencyProperty.Register("ItemText2", typeof(string), typeof(ParameterRuleControl), new PropertyMetadata(null));

        /// <summary>
        /// Both commands default to null and are stored as plain ICommand values.
        /// </summary>
        public static readonly DependencyProperty NewParameterRuleCommandProperty = DependencyProperty.Register("NewParameterRuleCommand", typeof(ICommand), typeof(ParameterRuleControl), new PropertyMetadata(null));

        public static readonly DependencyProperty RemoveParameterRuleCommandProperty = DependencyProperty.Register("RemoveParameterRuleCommand", typeof(ICommand), typeof(ParameterRuleControl), new PropertyMetadata(null));

        /// <summary>
        /// Default false is the value ShowAddButton returns until a caller sets it.
        /// </summary>
        public static readonly DependencyProperty ShowAddButtonProperty = DependencyProperty.Register("ShowAddButton", typeof(bool), typeof(ParameterRuleControl), new PropertyMetadata(false));


        #endregion

    }

}
