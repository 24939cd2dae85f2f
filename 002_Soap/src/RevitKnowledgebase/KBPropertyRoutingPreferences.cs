/*
 * Collects and replaces the MEP part ids referenced by the routing preference rules of an MEP
 * curve type. GetValues gathers the part id of each rule across eleven rule groups through
 * GetRoutingPreferenceValues, and DoesMatchValues searches that set. ReplaceMatching runs
 * ReplaceInRoutingPreferenceValues on each group. That method swaps every matching rule for a copy
 * built by DuplicateFor that points at the destination part, and it keeps the rule's position,
 * description and criteria.
 */
using Autodesk.Revit.DB;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
	public class KBPropertyRoutingPreferences<ConsumedType, ConsumerType> : IKBPropertyGeneric<ConsumerType>
		where ConsumedType : FamilySymbol
		where ConsumerType : MEPCurveType
	{
		public static KBPropertyRoutingPreferences<ConsumedType, ConsumerType> Create()
		{
			return new KBPropertyRoutingPreferences<ConsumedType, ConsumerType>();
		}

		public bool DoesMatchValues(Document document, ConsumerType targetElement, ElementId IdToMatch, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
		{
			// Both GetValues and Union are deferred, so Any stops reading further groups as soon
			// as the id is found.
			return GetValues(document, targetElement, isForMainDocument, documentEntityManager, incomingOnly)
				.Any(x => x == IdToMatch);
		}

		/// <summary>
		/// targetElement must not be null, because its RoutingPreferenceManager is read without a
		/// check.
		/// </summary>
		public IEnumerable<ElementId> GetValues(Document document, ConsumerType targetElement, bool isForMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly)
		{
			// RoutingPreferenceManager
			var rpm = ((MEPCurveType)targetElement).RoutingPreferenceManager;
			if (rpm != null)
			{
				// Union drops repeated ids, so a part used in several rules or groups appears
				// once, ordered by where it first occurs in this group sequence.
				IEnumerable<ElementId> values =  GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Caps)
					.Union(GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Crosses))
					.Union(GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Elbows))
					.Union(GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Junctions))
					.Union(GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.MechanicalJoints))
					.Union(GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Segments))
					.Union(GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Transitions))
					.Union(GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.TransitionsOvalToRound))
					.Union(GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.TransitionsRectangularToOval))
					.Union(GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.TransitionsRectangularToRound))
					.Union(GetRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Unions));
				foreach (var value in values)
				{
					yield return value;
				}
			}
		}

		/// <summary>
		/// Walks one group's rules by index and yields each non-null, valid MEPPartId; an empty
		/// group yields nothing.
		/// </summary>
		private IEnumerable<ElementId> GetRoutingPreferenceValues(RoutingPreferenceManager rpm, RoutingPreferenceRuleGroupType ruleType)
		{
			var count = rpm.GetNumberOfRules(ruleType);
			for (int i = 0; i < count; i++)
			{
				var rule = rpm.GetRule(ruleType, i);
				var value = rule?.MEPPartId;
				if (value != null && value != ElementId.InvalidElementId)
				{
					yield return value;
				}
			}
		}

		public bool ReplaceMatching(Document document, ConsumerType targetElement, RevitObject sourceWrapper, RevitObject destWrapper)
		{
			var retBool = false;

			var rpm = ((MEPCurveType)targetElement).RoutingPreferenceManager;
			if (rpm != null)
			{
				var sourceId = sourceWrapper.DerivedId;
				var destId = destWrapper.DerivedId;
				// The non-short-circuit | evaluates every group, so replacements are made across
				// all groups in this call.
				retBool = ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Caps, sourceId, destId)
					| ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Crosses, sourceId, destId)
					| ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Elbows, sourceId, destId)
					| ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Junctions, sourceId, destId)
					| ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.MechanicalJoints, sourceId, destId)
					| ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Segments, sourceId, destId)
					| ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Transitions, sourceId, destId)
					| ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.TransitionsOvalToRound, sourceId, destId)
					| ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.TransitionsRectangularToOval, sourceId, destId)
					| ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.TransitionsRectangularToRound, sourceId, destId)
					| ReplaceInRoutingPreferenceValues(rpm, RoutingPreferenceRuleGroupType.Unions, sourceId, destId);
			}
			return retBool;
		}

		private bool ReplaceInRoutingPreferenceValues(RoutingPreferenceManager rpm, RoutingPreferenceRuleGroupType ruleType, ElementId sourceId, ElementId destId)
		{
			var count = rpm.GetNumberOfRules(ruleType);
			// Each tuple pairs a rule with its original index in the group. refRules holds the
			// matching rules, and destRules holds their replacements at the same indices.
			var refRules = new List<Tuple<RoutingPreferenceRule, int>>();
			var destRules = new List<Tuple<RoutingPreferenceRule, int>>();
			for (int i = 0; i < count; i++)
			{
				var rule = rpm.GetRule(ruleType, i);
				var value = rule?.MEPPartId;
				if (value != null && value != ElementId.InvalidElementId && value == sourceId)
				{
					refRules.Add(new Tuple<RoutingPreferenceRule, int>(rule, i));
					destRules.Add(new Tuple<RoutingPreferenceRule, int>(DuplicateFor(rule, destId), i));
				}
			}

			// Rules are removed from the highest index down so that the lower indices stay valid.
			// The copies are then added in ascending order, which puts each one where its original
			// was. For example, in a group of five with matches at 1 and 3, removing 3 and then 1
			// leaves [0,2,4]. Inserting at 1 and then at 3 gives [0,new,2,new,4].
			refRules.OrderByDescending(x => x.Item2).ToList().ForEach(x => rpm.RemoveRule(ruleType, x.Item2));
			destRules.OrderBy(x => x.Item2).ToList().ForEach(x => rpm.AddRule(ruleType, x.Item1, x.Item2));
			// Returns true when any rule in this group matched; with zero matches the group is
			// left unchanged.
			return destRules.Any();
		}

		/// <summary>
		/// Builds a rule for mepId that carries over the old rule's description and every
		/// criterion, in index order.
		/// </summary>
		private RoutingPreferenceRule DuplicateFor(RoutingPreferenceRule rule, ElementId mepId)
		{
			var newrule = new RoutingPreferenceRule(mepId, rule.Description);
			for (int i = 0; i < rule.NumberOfCriteria; i++)
			{
				newrule.AddCriterion(rule.GetCriterion(i));
			}

			return newrule;
		}
	}
}
