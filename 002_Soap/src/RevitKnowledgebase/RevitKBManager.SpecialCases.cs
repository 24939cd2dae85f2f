/*
 * Decides whether usages of a Revit element may be replaced, and collects the relations between a
 * property element and its consumers. GetConsumerElements runs knowledge-base rules for a property
 * type, optionally splitting off the rules that prefer group processing. Each relation it finds is
 * flagged by MarkIgnoreElement_ruleBased and then recorded in an ElementRelationInfoStore. The
 * remaining methods adjust RelationDetail flags on ElementAndRelationDetail items. Apart from
 * IsSpecialCaseForIncludingDeleteAndCheck, which sets IsReplacable_Uncategoried from a group
 * count, they only ever set it to false. CheckoutRelatedElementsForSpecialCases checks out the
 * worksets of elevation views for families that RevitUtils flags for elevation marks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Utils;
using Soap.LoadIntersepter.RevitKnowledgebase;

namespace Soap.RevitKnowledgebase
{
    public partial class RevitKBManager
    {
        /// <summary>
        /// Acts only when the property element is a shared family, or a FamilySymbol of one;
        /// otherwise the results list is left untouched. It first marks family relations whose
        /// types appear inside groups placed more than once, together with those families'
        /// instances. It then marks groups that the unshown predicate ties to the resulting
        /// read-only set, along with their group types.
        /// </summary>
        private static void MarkUsagesAsReadOnlyForSpecialCases(object propertyElement, List<ElementAndRelationDetail> deleteNCheckResults)
        {
            // For each id, only the first result whose main element has that Id is marked; ids
            // with no matching result are skipped, and a null or empty id list does nothing.
            void setAllMatchingElementsAsReadonly(IList<ElementId> elementIds, List<ElementAndRelationDetail> dncResults)
            {
                if (elementIds != null && elementIds.Any())
                {
                    foreach (ElementId elementId in elementIds)
                    {
                        var match = dncResults?.FirstOrDefault(x => ((x?.RelatedElementInfo?.MainObject as Element)?.Id == elementId));
                        if (match != null && match.RelationDetail != null)
                        {
                            match.RelationDetail.IsReplacable_Uncategoried = false;
                        }
                    }
                }
            }
            Family propertyFamily = null;

            if (propertyElement is Family propFamily && RevitUtils.IsSharedFamily(propFamily))
            {
                propertyFamily = propFamily;
            }
            else
            {

                var propfamily = (propertyElement as FamilySymbol)?.Family;

                if (propfamily != null)
                {
                    var fam = propfamily;
                    if (RevitUtils.IsSharedFamily(fam))
                    {
                        propertyFamily = fam;
                    }
                }
            }
           

            if (propertyFamily != null)
            {
                // Family relations are picked by the IsFamily flag, but the loop below still needs
                // MainObject to be a Family to read its symbol ids.
                var familyRelations = deleteNCheckResults?.Where(x => x?.RelatedElementInfo?.IsFamily==true)?.ToList();

                // Buckets group relations by group type id. For example, three relations for
                // instances of type T form one bucket of three, while a type placed once forms a
                // bucket of one.
                var groupRelatedRelations = deleteNCheckResults?.Where(x => x?.RelatedElementInfo?.MainObject is Group)?.GroupBy(x => (x.RelatedElementInfo?.MainObject as Element)?.GetTypeId())?.ToList();

                // Only buckets with more than one entry count, meaning the group type is used by
                // several instances among the results.
                var multipleInstances = groupRelatedRelations?.Where(x => x?.Count() > 1)?.ToList();

                if (familyRelations != null && familyRelations.Any())
                {
                    foreach (var familyRelation in familyRelations)
                    {
                        var instanceTypesThatWillBecomeReadonlyDueToGroups = (familyRelation?.RelatedElementInfo?.MainObject as Family)?.GetFamilySymbolIds();

                        if (multipleInstances != null && multipleInstances.Any())
                        {
                            foreach(var multipleInstanceSet in multipleInstances)
                            {
                                // Only the first group of each bucket is inspected to stand for
                                // the whole bucket.
                                Group groupInstance = multipleInstanceSet?.FirstOrDefault()?.RelatedElementInfo?.MainObject as Group;

                                if(groupInstance != null)
                                {
                                    var  extractedFiSIs = groupInstance?.GetDependentElements(new ElementClassFilter(typeof(FamilyInstance)))?.
                                                          Select(x => groupInstance?.Document?.GetElement(x))?.ToList();

                                    // The distinct type ids of the family instances inside the
                                    // group are compared below with the family's own symbol ids.
                                    var instanceTypes = extractedFiSIs?.Select(x => x?.GetTypeId())?.WhereNN()?.Distinct()?.ToList();


                                    // One shared type id is enough: the family and every result
                                    // for its instances become non-replaceable, and break skips
                                    // the family's remaining buckets.
                                    if (instanceTypesThatWillBecomeReadonlyDueToGroups?.Any(x => instanceTypes?.Any(y => x == y) == true)==true)
                                    {
                                        if(familyRelation!= null && familyRelation.RelationDetail!=null)
                                        {
                                            familyRelation.RelationDetail.IsReplacable_Uncategoried = false;
                                        }

                                        setAllMatchingElementsAsReadonly((familyRelation?.RelatedElementInfo?.MainObject as Family)?.GetDependentElements(new ElementClassFilter(typeof(FamilyInstance))), deleteNCheckResults);
                                        break;
                                    }
                                }
                            }
                        }

                        // A family that is non-replaceable moves the loop on to the next one, so
                        // later families in the list are still examined.
                        if (familyRelation?.RelationDetail?.IsReplacable == false)
                        {
                            continue;
                        }
                    }
                }

                // Entries that have no RelationDetail are counted as read-only as well.
                var allReadonlyUsages = deleteNCheckResults?.Where(x => x.RelationDetail==null || x.RelationDetail.IsReplacable == false)?.ToList();

                // Flattens every bucket back into single relations, single-instance groups
                // included, so each group is tested on its own.
                var grps = groupRelatedRelations?.SelectMany(x => x)?.Distinct()?.ToList();
                var groups = grps?.Where(x => IsARelatedGroupReadonlyAndOnlyInstanceBecauseOfTheInputFamily(x?.RelatedElementInfo?.MainObject as Group, allReadonlyUsages))?.ToList();

                if (groups != null && groups.Any())
                {
                    foreach(var group in groups)
                    {
                        if (group != null && group.RelationDetail != null)
                        {
                            group.RelationDetail.IsReplacable_Uncategoried = false;
                        }
                        Group groupInstance = group?.RelatedElementInfo?.MainObject as Group;

                        // The group's type is found by its type id so that the GroupType relation
                        // is marked alongside the instance.
                        ElementId groupTypeId = groupInstance?.GetTypeId();

                        if (groupTypeId != null)
                        {
                          // Only the first result whose DerivedId equals the group type id is
                          // marked.
                          var  groupTypeRelation = deleteNCheckResults?.FirstOrDefault(x => x?.RelatedElementInfo?.RevitObject?.DerivedId == groupTypeId);

                            if (groupTypeRelation != null && groupTypeRelation.RelationDetail != null)
                            {
                                groupTypeRelation.RelationDetail.IsReplacable_Uncategoried = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for any Group or GroupType item, so it is treated as a special case
        /// whichever way the flag ends up. The flag is true only when the group type has exactly
        /// one placed group. For example, a Size of 2 gives false and a Size of 1 gives true.
        /// </summary>
        public static bool IsSpecialCaseForIncludingDeleteAndCheck(ElementAndRelationDetail item)
        {
            if (item?.RelatedElementInfo?.MainObject is Group group)
            {
                item.RelationDetail.IsReplacable_Uncategoried = group.GroupType?.Groups?.Size == 1;
                return true;
            }
            else if (item?.RelatedElementInfo?.MainObject is GroupType groupType)
            {
                item.RelationDetail.IsReplacable_Uncategoried = groupType?.Groups?.Size == 1;
                return true;
            }
            return false;
        }

        public static bool CheckoutRelatedElementsForSpecialCases(Document document, Element propertyElement)
        {
            // Only families flagged by this RevitUtils check need worksets checked out; any other
            // element returns true at once.
            if (RevitUtils.IsFamilyWithElevationMarkParamSetToPointer(propertyElement))
            {
                // A document without worksharing has nothing to check out.
                if (!document.IsWorkshared)
                {
                    return true;
                }

                var allViewsInDoc = ElementStore.GetAllViewInstances(document,true,null,false,true)?.Where(x => x.ViewType == ViewType.Elevation).ToList();
                // Worksets of each elevation view and its dependent views are merged into one
                // distinct list, so each workset is requested once.
                var dependentWorksetIds = allViewsInDoc?.SelectMany(v => RevitUtils.GetViewAndDependentViewsWorksetIds(document, v)).Distinct().ToList();

                if (dependentWorksetIds != null && dependentWorksetIds.Any())
                {
                    // A partial checkout counts as failure. For example, if three worksets are
                    // requested and only two come back, the method returns false.
                    if (RevitUtils.CheckoutWorkset(document, dependentWorksetIds).Count != dependentWorksetIds.Count)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Runs a series of independent checks on one user item, and any check that matches sets
        /// IsReplacable_Uncategoried to false. None of them sets it back to true, so the order of
        /// the checks does not change the result. relatedElementId is the element being evaluated,
        /// looked up here as a shared parameter.
        /// </summary>
        public static void DecorateUserItemForElementLevelReadOnlySituation(Document document, ElementAndRelationDetail item ,ElementId relatedElementId)
        {
            if (item?.RelatedElementInfo?.IsInstance==true )
            {
                // Despite its name, this variable holds the instance element itself, which is then
                // tested for membership in a group with multiple instances.
                var group = item?.RelatedElementInfo?.RevitObject.Element;
                if (group != null && RevitUtils.IsElementPartOfAGroupWithMultipleInstances(group))
                {
                    item.RelationDetail.IsReplacable_Uncategoried = false;
                }
            }

            // Applies to view filters only when the related element is a shared parameter used by
            // a parameter-exists rule of that filter.
            if (item != null && item.RelatedElementInfo?.PropertyType == MelreNix.Model.PropertyType.ViewFilter && relatedElementId != null && relatedElementId != ElementId.InvalidElementId)
            {
                if (document.GetElement(relatedElementId) is SharedParameterElement parameter)
                {
                    if (RevitUtils.IsSharedParamUsedForParamExistsRule(item?.RelatedElementInfo.MainObject as ParameterFilterElement, parameter))
                    {
                        item.RelationDetail.IsReplacable_Uncategoried = false;
                    }
                }
            }

            if (item?.RelatedElementInfo?.MainObject is ViewSchedule viewSchedule && relatedElementId != null && relatedElementId != ElementId.InvalidElementId)
            {
               if(document.GetElement(relatedElementId) is SharedParameterElement parameter)
                {
                    // A schedule stays non-replaceable when the shared parameter feeds one of its
                    // formula columns.
                    if (RevitUtils.IsSharedParamUsedInForumulaColumn(viewSchedule,parameter))
                    {
                        item.RelationDetail.IsReplacable_Uncategoried = false;
                    }
                }
            }

            if (item?.RelatedElementInfo?.MainObject is Family family && relatedElementId != null && relatedElementId != ElementId.InvalidElementId)
            {
                if (document.GetElement(relatedElementId) is SharedParameterElement)
                {
                    // Any annotation family linked to a shared parameter is made non-replaceable,
                    // whichever way it uses the parameter.
                    if (family.FamilyCategory?.CategoryType == CategoryType.Annotation)
                    {
                        item.RelationDetail.IsReplacable_Uncategoried = false;
                    }
                }
            }

            if (item.RelatedElementInfo?.RevitObject?.IsValidObject == true)
            {
                // An element checked out by another user cannot be changed, whatever the earlier
                // checks decided.
                if (RevitUtils.IsCheckedoutByOthers(document, item.RelatedElementInfo.RevitObject.DerivedId))
                {
                    item.RelationDetail.IsReplacable_Uncategoried = false;
                }
            }

            if (item?.RelatedElementInfo?.PropertyType == MelreNix.Model.PropertyType.SystemFamily)
            {
                // System-family relations that were found through GetDependentElements are kept
                // read-only.
                if (item.RelationDetail != null && item.RelationDetail.IsPassedByGetDependentElementsMethod)
                {
                    item.RelationDetail.IsReplacable_Uncategoried = false;
                }
            }
        }

        /// <summary>
        /// isIncompleteList is set only by the group-based path, and is otherwise forced to false.
        /// Relations are recorded in elementRelationInfoStore as a side effect.
        /// </summary>
        public static IEnumerable<RelationResult> GetConsumerElements(MelreNix.Model.PropertyType propertyType, Document document, bool isMainDocument,Soap.NewDocLoader.DocumentLevel.DocumentEntityManagerBase documentEntityManager, 
            ElementRelationInfoStore elementRelationInfoStore, bool incomingOnly, Autodesk.Revit.DB.ElementId elementIdToMatch, out bool isIncompleteList, bool runGroupBasedRulesSeparately = true)
        {
            List<RelationResult> results = new List<RelationResult>();

            List<ElementAndRelationDetail> elementAndRelationDetails = new List<ElementAndRelationDetail>();


            // Describes the element being matched; it is the "used" side of every relation
            // recorded below.
            var measuring = RelatedElementInfo.Create(document, elementIdToMatch);
            IList<ElementId> deleteAndCheckResults = null;


            //Workaround to avoid creating specific cases
            if (propertyType == MelreNix.Model.PropertyType.LineStyle)
            {
                // Line styles are evaluated with the Subcategory rules.
                propertyType = MelreNix.Model.PropertyType.Subcategory;
            }
           

            var selectedRules = RevitKBRuleFactory.GetKBRules(document, propertyType);

            if (runGroupBasedRulesSeparately)
            {
                var propElement = RevitUtils.GetElementOrCategory(document,elementIdToMatch);

                // A rule is split off only if it prefers group processing, is a delete-and-check
                // candidate, and its applicability filter accepts the property element.
                var selectedRulesWithGroupProcessing = selectedRules.Where(x => x.PreferGroupProcessingForUserElement && x.CandidateForDeleteAndCheckApproach).
                                                           Where(x => x.GroupProcessingPropertyElementApplicabilityFilterFunc(propElement)).ToList();

                // Removing the split-off rules keeps them from running a second time in the
                // per-rule loop below.
                selectedRules = selectedRules.Except(selectedRulesWithGroupProcessing).ToList();

                elementAndRelationDetails.AddRange(GetConsumerElementsForGroupBaseRules
                    (selectedRulesWithGroupProcessing, elementIdToMatch,document,isMainDocument, documentEntityManager, incomingOnly, out isIncompleteList, out deleteAndCheckResults));
            }
            else
            {
                // The out parameter must be assigned on this path because no group-based call
                // runs.
                isIncompleteList = false;
            }

            foreach (var rule in selectedRules)
            {
                elementAndRelationDetails.AddRange(rule.GetConsumerElements(elementIdToMatch, document, isMainDocument, documentEntityManager,incomingOnly,null,null));
            }

            foreach(var item in elementAndRelationDetails)
            {
                // Details without RelatedElementInfo are dropped and never reach the store.
                if (item.RelatedElementInfo != null)
                {
                    // Flags are set before AddRelation_INTEGRATED so the stored relation already
                    // carries them.
                    MarkIgnoreElement_ruleBased(document, item.RelatedElementInfo, measuring, item.RelationDetail);

                    elementRelationInfoStore.AddRelation_INTEGRATED(document, item.RelatedElementInfo, measuring, item.RelationDetail);
                }
            }

            return results.ToList();
        }

        /// <summary>
        /// Returns false for a null consumer and for consumer types that count as indirect for the
        /// given property type. For example, a Material consuming a FillPattern, or a Category or
        /// GraphicsStyle consuming a Material or LinePattern, gives false. A family document's own
        /// family also gives false; everything else gives true.
        /// </summary>
        public static bool IsDirectUse(Document document, MelreNix.Model.PropertyType propertyType_ofElementBeingEvaluated, object consumerObject)
        {
            if (consumerObject == null)
            {
                return false;
            }

            if (propertyType_ofElementBeingEvaluated == MelreNix.Model.PropertyType.FillPattern)
            {
                if(consumerObject is Material)
                {
                    return false;
                }
            }
            else if (propertyType_ofElementBeingEvaluated == MelreNix.Model.PropertyType.Material)
            {
                if (consumerObject is Category)
                {
                    return false;
                }
                else if (consumerObject is GraphicsStyle)
                {
                    return false;
                }
            }
            else if (propertyType_ofElementBeingEvaluated == MelreNix.Model.PropertyType.LinePattern)
            {
                if (consumerObject is Category)
                {
                    return false;
                }
                else if (consumerObject is GraphicsStyle)
                {
                    return false;
                }
            }
            else if (propertyType_ofElementBeingEvaluated == MelreNix.Model.PropertyType.Subcategory)
            {

                if (consumerObject is GraphicsStyle)
                {
                    return false;
                }
            }
            else if (propertyType_ofElementBeingEvaluated == MelreNix.Model.PropertyType.SharedParameter)
            {
                // This early return skips the owner-family check below, so for shared parameters
                // even the owner family counts as direct use.
                if (consumerObject is Family && document.IsFamilyDocument)
                {
                    return true;
                }
            }
            // In a family document, the family being edited is not treated as a direct user of its
            // own contents.
            if (consumerObject is Family && document.IsFamilyDocument)
            {
                if ((consumerObject as Family)?.Id == document.OwnerFamily?.Id)
                {
                    return false;
                }               
            }

            return true;
        }

        /// <summary>
        /// Only system-family properties are considered, and a match marks the relation as an
        /// invalid entry; nothing here clears that flag. Both checks can apply to the same
        /// relation.
        /// </summary>
        public static void MarkIgnoreElement_ruleBased(Document document, RelatedElementInfo user, RelatedElementInfo used, RelationDetail relationDetail)
        {
            if (used.PropertyType == MelreNix.Model.PropertyType.SystemFamily)
            {
                if (used.RevitObject?.Element is ViewFamilyType)
                {
                    // A view family type used by an element with no category is ignored. For
                    // example, an element whose Category is null gives IsInvalidEntry = true.
                    if (user.RevitObject?.Element != null && user.RevitObject.Element.Category == null)
                    {
                        relationDetail.IsInvalidEntry = true;
                    }
                }
                if (!user.IsInstance)
                {
                    if (user.RevitObject != null)
                    {
                        if (user != null)
                        {
                            // Applies only to non-instance users whose parent name is exactly
                            // "Import Symbol".
                            if (user.RevitObject?.UPI?.ParentName != null && user.RevitObject.UPI.ParentName == "Import Symbol")
                            {
                                if (user != null)
                                {
                                    if (user.RevitObject?.UPI?.Name != null && used != null)
                                    {
                                        // A prefix match on names decides the case. For example,
                                        // if the used name is "ABC" and the user name is "ABC 2",
                                        // the relation is marked invalid, while a user name of
                                        // "XABC" is left alone.
                                        if (used.RevitObject?.UPI?.Name != null && user.RevitObject.UPI.Name.StartsWith(used.RevitObject.UPI.Name))
                                        {
                                            relationDetail.IsInvalidEntry = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
