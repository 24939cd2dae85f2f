/*
 * Lists and rewrites the shared parameters that a view filter's rules test. The view filter's
 * element filter is walked recursively. A logical filter (AND/OR) recurses into its children. A
 * parameter filter yields the parameter of each of its rules. ReplaceMatching walks the same tree,
 * rebuilds only the branches where a rule used the source parameter, and stores the rebuilt root
 * back on the view filter. A null from the recursive helper means "unchanged", so untouched
 * sub-filters are reused as they are.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// ConsumedType only constrains the pairing to shared parameters; every lookup and rewrite in
    /// the class works on ConsumerType's element filter.
    /// </summary>
    public class KBPropertyViewFilterSharedParameter<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType>
         where ConsumedType : SharedParameterElement
        where ConsumerType : ParameterFilterElement
    {
        public static KBPropertyViewFilterSharedParameter<ConsumedType, ConsumerType> Create() => new KBPropertyViewFilterSharedParameter<ConsumedType, ConsumerType>();

        /// <summary>
        /// GetValues is lazy, so Any stops walking the filter tree at the first rule whose
        /// parameter equals IdToMatch.
        /// </summary>
        public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly).Any(x => x == IdToMatch);
        }

        public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
        {
            return GetSharedParameterIds(targetElement.GetElementFilter());
        }

        /// <summary>
        /// Lazy recursive iterator over the filter tree. Filter types other than logical and
        /// parameter filters yield nothing. A parameter tested by two rules is yielded twice;
        /// callers here only test membership.
        /// </summary>
        private static IEnumerable<ElementId> GetSharedParameterIds(ElementFilter elementFilter)
        {
            if (elementFilter is ElementLogicalFilter logicalFilter)
            {
                // Example: AND(ParamFilter[P1 rule], OR(ParamFilter[P2 rule, P1 rule])) yields P1,
                // P2, P1 in depth-first order.
                IList<ElementFilter> filters = logicalFilter.GetFilters();
                foreach (ElementFilter innerFilter in filters)
                {
                    var innerParamIds = GetSharedParameterIds(innerFilter);
                    if (innerParamIds != null)
                    {
                        foreach (ElementId paramId in innerParamIds)
                        {
                            yield return paramId;
                        }
                    }
                }
            }
            else if (elementFilter is ElementParameterFilter parameterFilter)
            {
                IList<FilterRule> rules = parameterFilter.GetRules();
                foreach (FilterRule rule in rules)
                {
                    ElementId paramId = rule.GetRuleParameter();
                    // A rule with no parameter reference is skipped, so only real ids reach the
                    // caller.
                    if (paramId != null && paramId != ElementId.InvalidElementId)
                    {
                        yield return paramId;
                    }
                }
            }
        }

        /// <summary>
        /// Needs an open Revit transaction, because SetElementFilter changes the document. Returns
        /// true only when at least one rule was rebuilt on the destination parameter.
        /// </summary>
        public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
        {
            bool isReplaced = false;

            if (sourceWrapper.IsElement && destWrapper.IsElement)
            {
                // Both wrapped elements are expected to be shared parameters; the helper reads the
                // source's Id once it reaches a parameter filter.
                ElementFilter elementFilter = ReplaceMatchingSharedParameters(targetElement.GetElementFilter(), sourceWrapper.Element as SharedParameterElement, destWrapper.Element as SharedParameterElement);
                if (elementFilter != null)
                {
                    // A null result means nothing matched, so the view filter is left untouched
                    // and false is returned.
                    targetElement.SetElementFilter(elementFilter);
                    isReplaced = true;
                }
            }

            return isReplaced;
        }

        /// <summary>
        /// Returns a new filter for this branch, or null when no rule below it changed. Example:
        /// AND(PF[P1], PF[P2]) with source P1 and destination P3. PF[P1] becomes PF[P3], PF[P2]
        /// gives null and is reused, and the result is a new AND(PF[P3], PF[P2]).
        /// </summary>
        private static ElementFilter ReplaceMatchingSharedParameters(ElementFilter elementFilter, SharedParameterElement sourceSharedParameter, SharedParameterElement destSharedParameter)
        {
            if (elementFilter is ElementLogicalFilter logicalFilter)
            {
                IList<ElementFilter> innerFilters = logicalFilter.GetFilters();
                List<ElementFilter> newFilters = new List<ElementFilter>();
                // Set when any child came back rebuilt. An unchanged child is kept as its original
                // object, so the new list keeps the original order and length.
                bool hasChanged = false;

                foreach (ElementFilter innerFilter in innerFilters)
                {
                    ElementFilter newInnerFilter = ReplaceMatchingSharedParameters(innerFilter, sourceSharedParameter, destSharedParameter);
                    if (newInnerFilter != null)
                    {
                        newFilters.Add(newInnerFilter);
                        hasChanged = true;
                    }
                    else
                    {
                        newFilters.Add(innerFilter);
                    }
                }

                // When no child changed, control falls through to the final null, telling the
                // parent to keep this logical filter.
                if (hasChanged)
                {
                    return CreateMatchingLogicalFilter(logicalFilter, newFilters);
                }
            }
            else if (elementFilter is ElementParameterFilter parameterFilter)
            {
                IList<FilterRule> rules = (elementFilter as ElementParameterFilter).GetRules();
                bool hasChanged = false;
                List<FilterRule> newRules = new List<FilterRule>();
                foreach (FilterRule rule in rules)
                {
                    // Rules are matched on the source parameter's element id. Rules on any other
                    // parameter are copied into the new list unchanged.
                    if(sourceSharedParameter.Id == rule.GetRuleParameter())
                    {
                        FilterRule newRule = CreateMatchingFilterRule(rule, destSharedParameter);
                        // A rule type CreateMatchingFilterRule cannot rebuild gives null. The old
                        // rule stays in place and does not count as a change.
                        newRules.Add(newRule ?? rule);
                        hasChanged |= newRule != null;
                    }
                    else
                    {
                        newRules.Add(rule);
                    }
                }
                if (hasChanged)
                {
                    // The rebuilt parameter filter keeps the original filter's Inverted flag.
                    return new ElementParameterFilter(newRules, elementFilter.Inverted);
                }
            }

            return null;
        }
        /// <summary>
        /// Any logical filter that is not an AND is rebuilt as an OR with the given children.
        /// </summary>
        public static ElementLogicalFilter CreateMatchingLogicalFilter(ElementLogicalFilter elementLogicalFilter, IList<ElementFilter> filters)
        {
            if (elementLogicalFilter is LogicalAndFilter)
            {
                return new LogicalAndFilter(filters);
            }
            else
            {
                return new LogicalOrFilter(filters);
            }
        }

        /// <summary>
        /// Copies the evaluator and the value over to a rule on the new parameter. A rule of any
        /// other type gives null, and the original rule is then kept. An inverted rule is rebuilt around
        /// its rebuilt inner rule.
        /// </summary>
        public static FilterRule CreateMatchingFilterRule(FilterRule rule, SharedParameterElement nwwParameter)
        {
            FilterRule newRule = null;

            if (rule is FilterStringRule)
            {
                FilterStringRule stringSideFilter = rule as FilterStringRule;
                newRule = new FilterStringRule(new ParameterValueProvider(nwwParameter.Id), stringSideFilter.GetEvaluator(), stringSideFilter.RuleString);
            }
            else if (rule is FilterIntegerRule)
            {
                FilterIntegerRule intSideFilter = rule as FilterIntegerRule;
                newRule = new FilterIntegerRule(new ParameterValueProvider(nwwParameter.Id), intSideFilter.GetEvaluator(), intSideFilter.RuleValue);
            }
            else if (rule is FilterDoubleRule)
            {
                FilterDoubleRule doubleSideFilter = rule as FilterDoubleRule;
                // The rule value is copied. The tolerance passed is the fixed literal here, not
                // one read from the original rule.
                newRule = new FilterDoubleRule(new ParameterValueProvider(nwwParameter.Id), doubleSideFilter.GetEvaluator(), doubleSideFilter.RuleValue, 0.000001);
            }
            else if (rule is FilterElementIdRule)
            {
                FilterElementIdRule doubleSideFilter = rule as FilterElementIdRule;
                newRule = new FilterElementIdRule(new ParameterValueProvider(nwwParameter.Id), doubleSideFilter.GetEvaluator(), doubleSideFilter.RuleValue);
            }
            else if (rule is FilterInverseRule)
            {
                // Recursion handles nested inverse rules. A null inner rule leaves newRule null,
                // so the whole inverse rule is kept as it was.
                FilterRule innerRule = CreateMatchingFilterRule((rule as FilterInverseRule).GetInnerRule(), nwwParameter);
                if (innerRule != null)
                {
                    newRule = new FilterInverseRule(innerRule);
                }
            }
            return newRule;
        }
    }
    }
