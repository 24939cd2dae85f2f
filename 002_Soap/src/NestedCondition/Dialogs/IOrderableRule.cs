/*
 * Defines the contract for an ordered rule and for the list that owns such rules. A rule carries
 * identity, order, flags for comments and email, rich text message data, a protection mode and a
 * NestedConditionHolder. It can be evaluated against a context and a FeatureConditionSet, and it
 * returns command settings by command code. The container creates rules, adds and deletes them,
 * and raises property change notifications.
 */
using System.ComponentModel;
using Soap.Mapping;
using Soap.Models;
using Soap.NestedCondition.Evaluation;

namespace Soap.NestedCondition.Dialogs
{
    /// <summary>
    /// Rule with OrderNumber and RuleGuid
    /// </summary>
    public interface IOrderableRule
    {
        string RuleGuid { get; set; }
        string RuleName { get; set; }

        /// <summary>
        /// A non-nullable order value exposed beside the nullable OrderNumber below, for code that
        /// needs a plain int.
        /// </summary>
        int OrderNumberValue { get; }
        int? OrderNumber { get; set; }

        bool? ManualRegistrationOnly { get; set; }

        bool? ReqComment { get; set; }
        bool? SendEmail { get; set; }
        string Message { get; set; }
        string MessageRtf { get; set; }
        RTFReference RTFReference { get; set; }

        int? ProtectionMode { get; set; }
        /// <summary>
        /// Typed view of the nullable int ProtectionMode above, read-only here.
        /// </summary>
        InterventionModeType ProtectionModeEnum { get; }

        string ProtectionModeCaptionLocale { get; }
        string ModeCaptionWithSnoozeLocale { get; }

        NestedConditionHolder NestedConditionHolder { get; set; }
        /// <summary>
        /// Returns whether the rule passes for the given evaluation context and feature set.
        /// </summary>
        bool DoesPass(ConditionEvaluationContext conditionEvaluationContext, FeatureConditionSet featureSet);
        PostableCommandSettings GetPostableCommandSettings(string commandCode);
        CommandOverride CommandOverride { get; set; }

        /// <summary>
        /// Takes the name of the property to refresh, so views bound to that one property can
        /// update.
        /// </summary>
        void RefreshProperty(string propertyName);
    }

    /// <summary>
    /// Owns the rule list; a rule from CreateRule goes through AddRuleToList to join Rules, and
    /// DeleteRuleFromList removes one.
    /// </summary>
    public interface IRuleListContainer : INotifyPropertyChanged
    {
        System.Collections.Generic.List<IOrderableRule> Rules { get; }
        IOrderableRule CreateRule();
        void AddRuleToList(IOrderableRule orderableRule);
        void DeleteRuleFromList(IOrderableRule orderableRule);
    }
}
