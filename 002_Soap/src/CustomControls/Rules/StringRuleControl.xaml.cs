/*
 * WPF user control for editing one StringRule; the insert and delete commands are supplied from
 * outside as dependency properties. The constructor loads the XAML and then fills CompareOptions
 * with six string comparisons, each paired with its description text from
 * SoapCommonUtils.GetEnumDescription. CompareOptions is a plain property rather than a dependency
 * property, so it is set once per instance and raises no change notification.
 */
using System;
using System.Collections.Generic;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.CustomControls.Rules
{
    /// <summary>
    /// Interaction logic for StringRuleControl.xaml
    /// </summary>
    public partial class StringRuleControl : System.Windows.Controls.UserControl
    {
        #region Static Fields

        /// <summary>
        /// Registered names must match the wrapper properties; all three properties default to
        /// null.
        /// </summary>
        public static readonly System.Windows.DependencyProperty RuleProperty = System.Windows.DependencyProperty.Register("Rule", typeof(StringRule), typeof(StringRuleControl), new System.Windows.PropertyMetadata(null));

        /// <summary>
        /// Typed as ActionRelayParameterCommand rather than ICommand, so only that command type or
        /// a subclass of it can be assigned.
        /// </summary>
        public static readonly System.Windows.DependencyProperty InsertRuleCommandProperty = System.Windows.DependencyProperty.Register("InsertRuleCommand", typeof(ActionRelayParameterCommand), typeof(StringRuleControl), new System.Windows.PropertyMetadata(null));

        public static readonly System.Windows.DependencyProperty DeleteRuleCommandProperty = System.Windows.DependencyProperty.Register("DeleteRuleCommand", typeof(ActionRelayParameterCommand), typeof(StringRuleControl), new System.Windows.PropertyMetadata(null));

        #endregion


        #region Constructors and Destructors

        public StringRuleControl()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent on every new instance, which gives each control its
            // own list.
            PopulateCompareOptions();
        }

        /// <summary>
        /// Entries are added in the order Contains, DoesNotContain, BeginsWith, DoesNotBeginWith,
        /// EndsWith, DoesNotEndWith. Each call replaces the list rather than appending to it.
        /// </summary>
        private void PopulateCompareOptions()
        {
            CompareOptions = new List<Tuple<ConditionType, string>>();
            CompareOptions.Add(new Tuple<ConditionType, string>(ConditionType.Contains,
                SoapCommonUtils.GetEnumDescription(ConditionType.Contains)));
            CompareOptions.Add(new Tuple<ConditionType, string>(ConditionType.DoesNotContain,
                SoapCommonUtils.GetEnumDescription(ConditionType.DoesNotContain)));
            CompareOptions.Add(new Tuple<ConditionType, string>(ConditionType.BeginsWith,
                SoapCommonUtils.GetEnumDescription(ConditionType.BeginsWith)));
            CompareOptions.Add(new Tuple<ConditionType, string>(ConditionType.DoesNotBeginWith,
                SoapCommonUtils.GetEnumDescription(ConditionType.DoesNotBeginWith)));
            CompareOptions.Add(new Tuple<ConditionType, string>(ConditionType.EndsWith,
                SoapCommonUtils.GetEnumDescription(ConditionType.EndsWith)));
            CompareOptions.Add(new Tuple<ConditionType, string>(ConditionType.DoesNotEndWith,
                SoapCommonUtils.GetEnumDescription(ConditionType.DoesNotEndWith)));
        }

        #endregion

        #region Public Properties

        public StringRule Rule
        {
            get
            {
                return (StringRule)this.GetValue(RuleProperty);
            }

            set
            {
                this.SetValue(RuleProperty, value);
            }
        }

        /// <summary>
        /// Auto-property with no change notification; bindings that have already read the list
        /// would not see a replacement.
        /// </summary>
        public List<Tuple<ConditionType, string>> CompareOptions { get; set; }

        public ActionRelayParameterCommand InsertRuleCommand
        {
            get
            {
                return (ActionRelayParameterCommand)this.GetValue(InsertRuleCommandProperty);
            }

            set
            {
                this.SetValue(InsertRuleCommandProperty, value);
            }
        }

        public ActionRelayParameterCommand DeleteRuleCommand
        {
            get
            {
                return (ActionRelayParameterCommand)this.GetValue(DeleteRuleCommandProperty);
            }

            set
            {
                this.SetValue(DeleteRuleCommandProperty, value);
            }
        }


        #endregion
    }
}
