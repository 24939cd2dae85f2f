/*
 * WPF user control that edits a ValueRuleset, which holds a list of StringRule objects, and owns
 * the commands that add and delete its rules. The constructor builds both commands. AddRule and
 * DeleteRule change ValueRuleset.Rules in place and then call ValueRuleset.RefreshAllProperties so
 * that bound views re-read the ruleset. ValueRuleset is a dependency property, while the two
 * commands are plain fields reported through INotifyPropertyChanged.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.CustomControls.Rules
{
    /// <summary>
    /// Interaction logic for ValueRulesetControl.xaml
    /// </summary>
    public partial class ValueRulesetControl : UserControl, INotifyPropertyChanged
    {
        #region Static Fields

        public static readonly DependencyProperty ValueRulesetProperty = DependencyProperty.Register("ValueRuleset", typeof(ValueRuleset), typeof(ValueRulesetControl), new PropertyMetadata(null));


        #endregion

        #region Fields

        private ActionRelayParameterCommand insertRuleCommand;

        private ActionRelayParameterCommand deleteRuleCommand;

        #endregion

        #region Constructors and Destructors

        public ValueRulesetControl()
        {
            InitializeComponent();
            InsertRuleCommand = new ActionRelayParameterCommand(AddRule);
            // Delete is enabled only while the ruleset has more than one rule. A null ruleset or
            // null Rules makes the lifted comparison false, so the last rule cannot be deleted
            // through the command.
            DeleteRuleCommand = new ActionRelayParameterCommand(
                DeleteRule,
                x => ValueRuleset?.Rules?.Count > 1);
            // This check runs only here, so a ruleset bound or assigned later with null Rules is
            // left as it is.
            if (ValueRuleset != null && ValueRuleset.Rules == null)
            {
                ValueRuleset.Rules = new List<StringRule>();
            }
           

        }

        #region INotifyPropertyChanged

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RefreshAllProperties()
        {
            // Raises PropertyChanged for every public property found by reflection, including
            // those inherited from UserControl.
            foreach (var propertyObj in GetType().GetProperties())
            {
                RefreshProperty(propertyObj.Name);
            }
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        #endregion
        #endregion

        #region Public Properties

        public ValueRuleset ValueRuleset
        {
            get
            {
                return (ValueRuleset)GetValue(ValueRulesetProperty);
            }

            set
            {
                // Skips SetValue and the event when the same value is set again. Bindings that
                // write the dependency property directly bypass this setter and raise no
                // PropertyChanged.
                if (Equals(ValueRuleset, value))
                {
                    return;
                }

                SetValue(ValueRulesetProperty, value);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ValueRuleset)));
            }
        }


        public ActionRelayParameterCommand InsertRuleCommand
        {
            get
            {
                return insertRuleCommand;
            }

            set
            {
                if (Equals(insertRuleCommand, value))
                {
                    return;
                }

                insertRuleCommand = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(InsertRuleCommand)));
            }
        }

        public ActionRelayParameterCommand DeleteRuleCommand
        {
            get
            {
                return deleteRuleCommand;
            }

            set
            {
                if (Equals(deleteRuleCommand, value))
                {
                    return;
                }

                deleteRuleCommand = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(DeleteRuleCommand)));
            }
        }
        #endregion



        #region Methods

        private void AddRule(object o)
        {
            // A null or non-StringRule parameter is ignored, as is a ruleset without a rules list.
            var rule = o as StringRule;
            if (rule != null)
            {
                if (ValueRuleset?.Rules != null)
                {
                    var newRule = StringRule.CreateRule();
                    // ListUtils.InsertAfter receives the new rule, with the rule the command was
                    // invoked with as the anchor.
                    ListUtils.InsertAfter(ValueRuleset.Rules, newRule, rule);
                    
                    // Rules is changed in place, so the ruleset is asked to re-announce its
                    // properties and bound views pick up the change.
                    ValueRuleset.RefreshAllProperties();
                }
            }
        }

        private void DeleteRule(object o)
        {
            var rule = o as StringRule;
            if (rule != null)
            {
                if (ValueRuleset?.Rules != null)
                {
                    // Remove does nothing when the rule is not in the list, but the refresh below
                    // still runs.
                    ValueRuleset.Rules.Remove(rule);

                    ValueRuleset.RefreshAllProperties();
                }
            }
        }
        #endregion

    }
}
