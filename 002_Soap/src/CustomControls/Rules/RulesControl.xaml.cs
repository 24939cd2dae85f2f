/*
 * WPF user control that exposes a rule's name, its caption, a list of condition types, a
 * collection of path-based conditions and add/delete commands as dependency properties for its
 * XAML to bind. Each CLR property wraps GetValue and SetValue on its registered field, with no
 * callbacks or validation. All behavior therefore comes from the bound values and commands.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;


namespace Soap.CustomControls.Rules
{
    /// <summary>
    /// Interaction logic for RulesControl.xaml
    /// </summary>
    public partial class RulesControl : UserControl
    {
        #region Constructors and Destructors

        public RulesControl()
        {
            // Loads the elements and bindings declared in the XAML; nothing else is set up here.
            InitializeComponent();
        }
        #endregion



        #region Public Properties
        public string RuleName
        {
            get
            {
                return (string)this.GetValue(RuleNameProperty);
            }

            set
            {
                this.SetValue(RuleNameProperty, value);
            }
        }


        /// <summary>
        /// Typed List&lt;ConditionType&gt;, which raises no change notification. Items added to an
        /// already bound list are not seen until a different list instance is assigned.
        /// </summary>
        public List<ConditionType> ConditionTypes
        {
            get
            {
                return (List<ConditionType>)this.GetValue(ConditionTypesProperty);
            }

            set
            {
                this.SetValue(ConditionTypesProperty, value);
            }
        }

        public string Caption
        {
            get
            {
                return (string)this.GetValue(CaptionProperty);
            }

            set
            {
                this.SetValue(CaptionProperty, value);
            }
        }

        /// <summary>
        /// An ObservableCollection, so adding or removing conditions updates bound item lists
        /// without reassigning the property.
        /// </summary>
        public ObservableCollection<PathBasedCondition> Conditions
        {
            get
            {
                return (ObservableCollection<PathBasedCondition>) this.GetValue(ConditionsProperty);
            }

            set
            {
                this.SetValue(ConditionsProperty, value);
            }
        }

        /// <summary>
        /// Defaults to null. The control only passes these commands to its XAML and neither invokes
        /// nor checks them itself.
        /// </summary>
        public ICommand AddConditionCommand
        {
            get
            {
                return (ICommand) this.GetValue(AddConditionCommandProperty);
            }

            set
            {
                this.SetValue(AddConditionCommandProperty, value);
            }
        }

        public ICommand DeleteConditionCommand
        {
            get
            {
                return (ICommand) this.GetValue(DeleteConditionCommandProperty);
            }

            set
            {
                this.SetValue(DeleteConditionCommandProperty, value);
            }
        }
        #endregion


        #region Static Fields
        /// <summary>
        /// Registered names must match the wrapper names so that XAML can locate each dependency
        /// property. Every default here is null.
        /// </summary>
        public static readonly DependencyProperty RuleNameProperty = DependencyProperty.Register("RuleName", typeof(string), typeof(RulesControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ConditionTypesProperty = DependencyProperty.Register("ConditionTypes", typeof(List<ConditionType>), typeof(RulesControl), new PropertyMetadata(null));

        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(RulesControl), new PropertyMetadata(null));

        /// <summary>
        /// The registered type is the concrete ObservableCollection&lt;PathBasedCondition&gt;, so
        /// SetValue throws ArgumentException for any other collection type.
        /// </summary>
        public static readonly DependencyProperty ConditionsProperty = DependencyProperty.Register("Conditions", typeof(ObservableCollection<PathBasedCondition>), typeof(RulesControl), new PropertyMetadata(null));
        
        public static readonly DependencyProperty AddConditionCommandProperty = DependencyProperty.Register("AddConditionCommand", typeof(ICommand), typeof(RulesControl), new PropertyMetadata(null));

        public static readonly DependencyProperty DeleteConditionCommandProperty = DependencyProperty.Register("DeleteConditionCommand", typeof(ICommand), typeof(RulesControl), new PropertyMetadata(null));

        #endregion
    }

}
