/*
 * A generic rule that links consumed objects (elements being referenced) to the consumer objects
 * that reference them, and can find, look up in reverse and replace those references. ElementFunc
 * lists the consumers of a consumed object, and each entry in PropertyFuncList reads, matches or
 * rewrites the referenced ElementIds on one consumer. The scan methods gather used ids and, when
 * an ElementRelationInfoStore is enabled, read cached relations first and write new ones back.
 * GetConsumerElements goes the other way, from an id to its consumers, while ReplaceMatching swaps
 * one consumed object for another across every consumer. Most public methods catch exceptions, log
 * them with ToString() as context, and return an empty result.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.RevitKnowledgebase
{
    /// <summary>
    /// ConsumedType and ConsumerType must be reference types because the code casts with "as" and
    /// relies on a null result when the cast fails; IKBRuleIGeneric lets callers pass plain objects
    /// into rules of any type pair.
    /// </summary>
    public class KBRuleGeneric<ConsumedType, ConsumerType> : IKBRuleIGeneric where ConsumedType : class where ConsumerType : class
    {
        public PropertyType PropertyType { get; set; }
        /// <summary>
        /// Nullable; DoesRuleMatchConsumingObject compares it with the requested type for equality,
        /// so a null value matches only a null request.
        /// </summary>
        public PropertyType? ConsumerObjectPropertyType { get; set; }
        /// <summary>
        /// Alias of PropertyType: reading or writing either one uses the same backing value.
        /// </summary>
        public PropertyType ConsumedObjectPropertyType { get => PropertyType; set => PropertyType = value; }
        /// <summary>
        /// Always typeof(ConsumerType); GetConsumerElements uses it to test the runtime type of
        /// supplied objects.
        /// </summary>
        public Type ConsumerObjectType
        {
            get
            {
                return typeof(ConsumerType);
            }
        }
        public Type ConsumedObjectType
        {
            get
            {
                return typeof(ConsumedType);
            }
        }
        /// <summary>
        /// When null, IsRuleApplicableForDocument treats the rule as applicable to every document.
        /// </summary>
        public Func<Document, bool> DocBaseRuleApplicability { get; set; }
        /// <summary>
        /// When null, every consumed object passes; ReplaceMatching and
        /// ReplaceMatchingFromSuppliedElements_lite check it before doing anything.
        /// </summary>
        public Func<Document, ConsumedType, bool> ConsumedElementBasedApplicabilityFunc { get; set; }
        /// <summary>
        /// Consulted only in DoesRuleMatchConsumingObject, and only when the object is already a
        /// ConsumerType.
        /// </summary>
        public Func<ConsumerType, bool> ConsumerElementBasedApplicabilityFunc { get; set; }
        /// <summary>
        /// Takes the consumed object (null if the cast to ConsumedType failed), the document, the
        /// main-document flag, the entity manager and the in-scope flag, and yields consumers;
        /// callers invoke it without a null check.
        /// </summary>
        public Func<ConsumedType, Document, bool, DocumentEntityManagerBase, bool, IEnumerable<ConsumerType>> ElementFunc { get; set; }
        /// <summary>
        /// Null when Create is given a null array; ToString then reports 0 properties.
        /// </summary>
        public List<IKBPropertyGeneric<ConsumerType>> PropertyFuncList { get; set; }
        /// <summary>
        /// Invoked by ReplaceMatching before any property is replaced; its bool result is ignored.
        /// </summary>
        public Func<KBRuleGeneric<ConsumedType, ConsumerType>, Document, bool, DocumentEntityManagerBase, bool, object, object, bool> OnPreReplacementFunc { get; set; }
        /// <summary>
        /// Invoked by ReplaceMatching after all consumers are processed, even when no consumers
        /// were found.
        /// </summary>
        public Func<KBRuleGeneric<ConsumedType, ConsumerType>, Document, bool, DocumentEntityManagerBase, bool, object, object, bool> OnPostReplacementFunc { get; set; }
        public object ReplacementStateStorage { get; set; }
        public string Caption { get; set; }
        public bool PreferGroupProcessingForUserElement { get; set; }
        /// <summary>
        /// Defaults to true; when false, GetBasicRelationDetailForRule marks every detail this rule
        /// produces as invalid for bucketing.
        /// </summary>
        public bool IsRuleValidForBucketing { get; set; } = true;
        public UserElementGroupType? UserElementGroupType { get; set; }
        /// <summary>
        /// When set, found relations are still stored in the relation cache but are not returned
        /// from ScanForUsedProperty_singleConsumer.
        /// </summary>
        public bool IsNonPassableRule { get; set; }
        /// <summary>
        /// Alternative acceptance test in the subset path of GetConsumerElements; receives the
        /// consumer and the cached element list, which may be null.
        /// </summary>
        public Func<object, IEnumerable<object>, bool> GroupProcessingConsumerElementApplicabilityFilterFunc { get; set; }
        public bool IsIndirectUsageRuleForFamily { get; set; }
        public Func<object, bool> GroupProcessingPropertyElementApplicabilityFilterFunc { get; set; }
        public bool CandidateForDeleteAndCheckApproach { get; set; }
        /// <summary>
        /// Default returns true for every consumer, so by default it never changes anything; a
        /// consumer for which it returns false is marked replaceable when the rule's detail was
        /// not.
        /// </summary>
        public Func<ConsumerType, bool> ReadonlyQualifier { get; set; } = (x) => { return true; };

        /// <summary>
        /// When set, GetBasicRelationDetailForRule starts every detail as not replaceable, which
        /// then lets ReadonlyQualifier decide per consumer.
        /// </summary>
        public bool IsReadonlyRule { get; set; }
        /// <summary>
        /// Key used in GetConsumerElements to pick a list from the caller's
        /// cachedElementListDictionary; when null, no cached list is looked up.
        /// </summary>
        public ElementListType? GroupProcessingCachedElementListType { get; set; }

        public bool IsRuleApplicableForDocument(Document document)
        {
            return DocBaseRuleApplicability == null || DocBaseRuleApplicability(document);
        }
        public bool IsRuleApplicableForConsumedObject(Document document, ConsumedType consumedObject)
        {
            return ConsumedElementBasedApplicabilityFunc == null || ConsumedElementBasedApplicabilityFunc(document, consumedObject);
        }

        /// <summary>
        /// With params, calling with no property arguments gives an empty array and an empty list;
        /// PropertyFuncList is null only when a null array is passed explicitly.
        /// </summary>
        public static KBRuleGeneric<ConsumedType, ConsumerType> Create(string caption, PropertyType propertyType, PropertyType? usingPropertyType, Func<ConsumedType, Document, bool,
            DocumentEntityManagerBase, bool, IEnumerable<ConsumerType>> elementFunc, params IKBPropertyGeneric<ConsumerType>[] propertyFunc)
        {
            KBRuleGeneric<ConsumedType, ConsumerType> returnObject = new KBRuleGeneric<ConsumedType, ConsumerType>()
            {
                Caption = caption,
                PropertyType = propertyType,
                ConsumerObjectPropertyType = usingPropertyType,
                ElementFunc = elementFunc,
                PropertyFuncList = propertyFunc != null ? propertyFunc.ToList<IKBPropertyGeneric<ConsumerType>>() : null
            };
            return returnObject;
        }

        /// <summary>
        /// Builds through the simpler overload, then adds the two applicability predicates, either
        /// of which may be null to mean "always applicable".
        /// </summary>
        public static KBRuleGeneric<ConsumedType, ConsumerType> Create(string caption, PropertyType propertyType, PropertyType? usingPropertyType, Func<ConsumedType, Document, bool,
            DocumentEntityManagerBase, bool, IEnumerable<ConsumerType>> elementFunc, Func<Document, bool> docBasedApplicabilityFunc,
            Func<Document, ConsumedType, bool> consumedElementBasedApplicabilityFunc, params IKBPropertyGeneric<ConsumerType>[] propertyFunc)
        {
            KBRuleGeneric<ConsumedType, ConsumerType> returnObject = Create(caption, propertyType, usingPropertyType, elementFunc, propertyFunc);
            returnObject.DocBaseRuleApplicability = docBasedApplicabilityFunc;
            returnObject.ConsumedElementBasedApplicabilityFunc = consumedElementBasedApplicabilityFunc;
            return returnObject;
        }

        /// <summary>
        /// Flattens the ids read by every property from every consumer, drops null and
        /// InvalidElementId entries and removes duplicates; the property reads run only when the
        /// caller enumerates the result.
        /// </summary>
        public IEnumerable<ElementId> GetPropertyParamValues(object consumedTypeObj, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool replaceOnlyInScope)
        {
            try
            {
                // A failed cast leaves null, which is passed on to ElementFunc as is.
                ConsumedType consumedTypeLocalized = consumedTypeObj as ConsumedType;
                return ElementFunc(consumedTypeLocalized, document, isMainDocument, documentEntityManager, replaceOnlyInScope)
                    .SelectMany(x => (PropertyFuncList.SelectMany(y => y.GetValues(document, x, isMainDocument, documentEntityManager, replaceOnlyInScope))))
                    .Where(x => x != null && x != ElementId.InvalidElementId).Distinct();
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, "Rule: " + this.ToString() + ", document: " + RevitUtils.GetProjectNameWithExtension(document, "-"));
            }
            return new List<ElementId>();
        }

        /// <summary>
        /// Runs the single-consumer scan on each consumer from ElementFunc and concatenates the
        /// results without removing duplicates, so an id used by two consumers appears twice.
        /// </summary>
        public IEnumerable<ElementId> ScanForUsedProperties_allConsumers(object consumedTypeObj, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, PropertyExplorerUISettings uiSettings, bool replaceOnlyInScope, ElementRelationInfoStore relationInfoStore, bool yieldProcessingTime)
        {
            try
            {
                List<ElementId> elementIdList = new List<ElementId>();
                int count = 0;
                ConsumedType consumedTypeLocalized = consumedTypeObj as ConsumedType;

                foreach (ConsumerType consumedElement in ElementFunc(consumedTypeLocalized, document, isMainDocument, documentEntityManager, replaceOnlyInScope))
                {
                    // Post-increment: count is 0, 5, 10... on the 1st, 6th, 11th consumer, so UI
                    // events are pumped before every fifth consumer when yieldProcessingTime is
                    // set.
                    if (count++ % 5 == 0)
                    {
                        if (yieldProcessingTime)
                        {
                            SoapCommonUtils.DoEvents(10);
                        }
                    }

                    // With null settings no cancellation is possible; on cancellation the ids
                    // collected so far are returned as a partial result.
                    if (uiSettings?.IsActiveAndCancellationRequested == true)
                    {
                        break;
                    }

                    elementIdList.AddRange(ScanForUsedProperty_singleConsumer(document, isMainDocument, replaceOnlyInScope, relationInfoStore, documentEntityManager, consumedElement));
                }
                return elementIdList;
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, "Rule: " + this.ToString() + ", document: " + RevitUtils.GetProjectNameWithExtension(document, "-"));
            }
            return new List<ElementId>();
        }

        /// <summary>
        /// Combines cached relations with a fresh scan of one consumer and records what the scan
        /// finds, so a later call can be answered from the cache.
        /// </summary>
        public IEnumerable<ElementId> ScanForUsedProperty_singleConsumer(Document document, bool isMainDocument, bool replaceOnlyInScope, ElementRelationInfoStore relationInfoStore, DocumentEntityManagerBase documentEntityManager, object consumer)
        {
            List<ElementId> elementIdList = new List<ElementId>();
            ConsumerType element = consumer as ConsumerType;
            // An object that is not a ConsumerType yields an empty list rather than an error.
            if (element == null)
            {
                return elementIdList;
            }
            // extract from cache if cache is present
            if (relationInfoStore?.IsEnabled != true)
            {
                // A disabled store is treated exactly like a missing one: it is neither read nor
                // written below.
                relationInfoStore = null;
            }

            RelationDetailSet relationDetailSet = relationInfoStore?.GetAllUsedValuesByConsumingElement_INTEGRATED(document, element);

            // Keeps cached relations whose Revit object is still valid, whose property type equals
            // this rule's PropertyType, and which are applied and bucketable, then projects each
            // to its DerivedId.
            IEnumerable<ElementId> cachedResult = relationDetailSet?.RelationResultList.Where(y => y?.RelatedElementInfo.RevitObject?.IsValidObject == true).Where(x => x.RelatedElementInfo.PropertyType == PropertyType && 
            x.RelationDetail.IsApplied && RelationDetail.filterForBucketable(x.RelationDetail)).Select(y => y?.RelatedElementInfo?.RevitObject.DerivedId);
            if (cachedResult != null)
            {
                elementIdList.AddRange(cachedResult);
            }

            // whenever there is no cached value or cached results not complete, then scan element for values.
            if (relationDetailSet?.IsSetComplete != true)
            {
                IEnumerable<ElementId> combinedResult = PropertyFuncList.SelectMany(y => y.GetValues(document, element, isMainDocument, documentEntityManager, replaceOnlyInScope)).Where(z => z != null && z != ElementId.InvalidElementId).Distinct();
                // filter amongst matches: remove invalid elements
                combinedResult = combinedResult.Where(x => document.GetElement(x) != null).ToList();
                if (combinedResult.Any())
                {
                    // A fresh detail per call, with the rule's flags applied, is shared by the
                    // return decision and the cached relations.
                    RelationDetail detail = GetBasicRelationDetailForRule();
                    // A non-passable rule skips returning the ids but still records them in the
                    // store below.
                    if (detail.IsPassedByRules)
                    {
                        elementIdList.AddRange(combinedResult);
                    }

                    // The consumer is wrapped with this rule's ConsumerObjectPropertyType, which
                    // may be null.
                    RelatedElementInfo sourceInfo = RelatedElementInfo.Create(document, element, true, this.ConsumerObjectPropertyType);

                    // The qualifier can only turn a non-replaceable detail into a replaceable one,
                    // never the reverse.
                    if (!detail.IsReplacable_Uncategoried && ReadonlyQualifier != null)
                    {
                        if (!ReadonlyQualifier(element))
                        {
                            detail.IsReplacable_Uncategoried = true;
                        }
                    }
                    // Passes the consumer's own Id, or null when the consumer is not an Element.
                    RevitKBManager.DecorateUserItemForElementLevelReadOnlySituation(document, new ElementAndRelationDetail() { RelatedElementInfo = sourceInfo, RelationDetail = detail }, (element as Element)?.Id);

                    // Each related element is paired with its own Clone() of the detail rather
                    // than the shared instance.
                    relationInfoStore?.AddRelation_INTEGRATED(document, sourceInfo,
                        RelatedElementInfo.CreateList(document, combinedResult, this.PropertyType, false).Select(x => new Tuple<RelatedElementInfo, RelationDetail>(x, detail.Clone())));
                }
            }
            return elementIdList;
        }
        /// <summary>
        /// Starts from a detail marked as passed by rules, then applies the bucketing, non-passable
        /// and read-only flags in that order.
        /// </summary>
        private RelationDetail GetBasicRelationDetailForRule()
        {
            RelationDetail relationDetail = RelationDetail.CreateForPassedByRules();
            if (!IsRuleValidForBucketing)
            {
                relationDetail.SetUsageInvalidForBucketing();
            }
            if (IsNonPassableRule)
            {
                relationDetail.IsPassedByRules = false;
            }
            if (IsReadonlyRule)
            {
                relationDetail.IsReplacable_Uncategoried = false;
            }
            return relationDetail;
        }
        /// <summary>
        /// Between the pre and post hooks, every property of every consumer replaces references to
        /// sourceElement with destElement; the rule's applicability predicate on sourceElement
        /// gates the whole call.
        /// </summary>
        public void ReplaceMatching(Document document, bool isMainDocument, ElementRelationInfoStore elementRelationInfoStore, DocumentEntityManagerBase documentEntityManager, bool replaceOnlyInScope, object sourceElement, object destElement) // source and dest are of the same type, e.g. materials or family types
        {
            if (this.IsRuleApplicableForConsumedObject(document, sourceElement as ConsumedType))
            {
                try
                {
                    ConsumedType consumedTypeLocalized = sourceElement as ConsumedType;
                    Document mainDoc = documentEntityManager.DocumentWrapper.GetRevitDocument();

                    OnPreReplacementFunc?.Invoke(this, document, isMainDocument, documentEntityManager, replaceOnlyInScope, sourceElement, destElement);

                    IEnumerable<ConsumerType> consumerTypes = null;

                    // The choice depends on the manager's main document, not on the isMainDocument
                    // flag: the main document reads consumers from the relation store, and other
                    // documents enumerate them through ElementFunc.
                    if (mainDoc == document)
                    {
                        RelationDetailSet detailSet = elementRelationInfoStore.GetAllConsumerForElement_INTEGRATED(document, RelatedElementInfo.Create(document, sourceElement, false, null));
                        if (detailSet != null)
                        {
                            // Keeps only processable relations; OfType drops main objects that are
                            // null or not ConsumerType.
                            consumerTypes = detailSet.RelationResultList?.Where(x => RelationDetail.filterForProcessable(x.RelationDetail)).Select(x => x.RelatedElementInfo.MainObject).OfType<ConsumerType>();
                        }
                    }
                    else
                    {
                        consumerTypes = ElementFunc(consumedTypeLocalized, document, isMainDocument, documentEntityManager, replaceOnlyInScope);
                    }

                    // Both ends are wrapped once and reused for every consumer and property.
                    var oldElementInfo = RevitObject.Create(sourceElement, document, skipUPI: false);
                    var newElementInfo = RevitObject.Create(destElement, document, skipUPI: false);
                    // A null result (no detail set in the main document) skips the loop, and the
                    // post hook still runs.
                    if (consumerTypes != null)
                    {
                        foreach (var x in consumerTypes)
                        {
                            foreach (IKBPropertyGeneric<ConsumerType> kbPropertyGeneric in PropertyFuncList)
                            {
                                kbPropertyGeneric.ReplaceMatching(document, x, oldElementInfo, newElementInfo);
                            }
                        }
                    }
                    OnPostReplacementFunc?.Invoke(this, document, isMainDocument, documentEntityManager, replaceOnlyInScope, sourceElement, destElement);
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("Rule: ", this.ToString(), "param: document", RevitUtils.GetProjectNameWithExtension(document, "-")));
                }
            }
        }
        /// <summary>
        /// A lighter replacement over consumers the caller supplies: no hooks, no relation store
        /// and no ElementFunc call; items that are not ConsumerType are skipped by OfType.
        /// </summary>
        public void ReplaceMatchingFromSuppliedElements_lite<T>(Document document, IEnumerable<T> consumerTypes, object sourceElement, object destElement) // source and dest are of the same type, e.g. materials or family types
        {
            if (this.IsRuleApplicableForConsumedObject(document, sourceElement as ConsumedType))
            {
                try
                {
                    var consumerTypesLocalized = consumerTypes.OfType<ConsumerType>();
                    RevitObject oldElementInfo = RevitObject.Create(sourceElement, document, skipUPI: false);
                    RevitObject newElementInfo = RevitObject.Create(destElement, document, skipUPI: false);
                    if (consumerTypesLocalized != null)
                    {
                        foreach (var x in consumerTypesLocalized)
                        {
                            foreach (IKBPropertyGeneric<ConsumerType> kbPropertyGeneric in PropertyFuncList)
                            {
                                kbPropertyGeneric.ReplaceMatching(document, x, oldElementInfo, newElementInfo);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("Rule: ", this.ToString(), "param: document", RevitUtils.GetProjectNameWithExtension(document, "-")));
                }
            }
        }
        /// <summary>
        /// Reverse lookup: returns the consumers whose properties reference
        /// propertyElementIdToMatch, each paired with a cloned relation detail and decorated for
        /// read-only cases.
        /// </summary>
        public IEnumerable<ElementAndRelationDetail> GetConsumerElements(ElementId propertyElementIdToMatch, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool replaceOnlyInScope, IEnumerable<object> subsetOfConsumersToEvaluate = null, Dictionary<ElementListType, List<object>> cachedElementListDictionary = null)
        {
            try
            {
                // Resolves the consumed object only for ElementFunc; in the subset path it is
                // unused.
                ConsumedType consumedTypeLocalized = RevitUtils.GetElement(document, propertyElementIdToMatch) as ConsumedType;
                List<ElementAndRelationDetail> returnList = new List<ElementAndRelationDetail>();
                IEnumerable<ConsumerType> foundConsumerTypes = null;

                RelationDetail relationDetail = GetBasicRelationDetailForRule();

                // With a subset, only the supplied objects are checked instead of enumerating
                // consumers through ElementFunc.
                if (subsetOfConsumersToEvaluate != null)
                {
                    IEnumerable<object> groupProcessingCachedElementList = null;
                    // The cached list is used only when both the rule's list type and the
                    // dictionary are present; a missing key leaves it null for the filter
                    // function.
                    if (GroupProcessingCachedElementListType.HasValue && cachedElementListDictionary != null)
                    {
                        if (cachedElementListDictionary.ContainsKey(GroupProcessingCachedElementListType.Value))
                        {
                            groupProcessingCachedElementList = cachedElementListDictionary[GroupProcessingCachedElementListType.Value];
                        }
                    }
                    // Filter prerequisite for cached elements 
                    foundConsumerTypes = subsetOfConsumersToEvaluate.OfType<ConsumerType>().Where(x => ConsumerObjectType.IsAssignableFrom(((object)x).GetType()) ||
                                                                (GroupProcessingConsumerElementApplicabilityFilterFunc?.Invoke(x, groupProcessingCachedElementList) == true))
                        .Where(x => PropertyFuncList.Any(y => y.DoesMatchValues(document, x, propertyElementIdToMatch, isMainDocument, documentEntityManager, replaceOnlyInScope)));
                }
                else
                {
                    foundConsumerTypes = ElementFunc(consumedTypeLocalized, document, isMainDocument, documentEntityManager, replaceOnlyInScope)
                        .Where(x => PropertyFuncList.Any(y => y.DoesMatchValues(document, x, propertyElementIdToMatch, isMainDocument, documentEntityManager, replaceOnlyInScope)));
                }

                // AddRange evaluates the deferred query, so the property matching runs here,
                // inside the try.
                returnList.AddRange(foundConsumerTypes.Select(x =>
                {
                    ElementAndRelationDetail foundDetail = new ElementAndRelationDetail()
                    {
                        RelatedElementInfo = RelatedElementInfo.Create(document, x, true, null),
                        RelationDetail = relationDetail.Clone()
                    };
                    // Same rule as in the scan: the qualifier can only make a non-replaceable
                    // detail replaceable.
                    if (!foundDetail.RelationDetail.IsReplacable_Uncategoried && ReadonlyQualifier != null && !ReadonlyQualifier(x))
                    {
                        foundDetail.RelationDetail.IsReplacable_Uncategoried = true;
                    }
                    return foundDetail;
                }));

                foreach(var foundelement in returnList)
                {
                    // Unlike the scan, decoration here uses the matched property id rather than
                    // the consumer's Id.
                    RevitKBManager.DecorateUserItemForElementLevelReadOnlySituation(document, foundelement, propertyElementIdToMatch);
                }

                return returnList;
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("Rule: ", this.ToString(), "param: document", RevitUtils.GetProjectNameWithExtension(document, "-")));
            }
            return new List<ElementAndRelationDetail>();
        }
        /// <summary>
        /// True only when the requested property type equals ConsumerObjectPropertyType (null
        /// equals null), the converted object is a ConsumerType, and the consumer applicability
        /// predicate, if set, accepts it; for example a null request matches a rule with a null
        /// ConsumerObjectPropertyType.
        /// </summary>
        public bool DoesRuleMatchConsumingObject(PropertyType? propertyType, object propertyObject)
        {
            propertyObject = GetPropObjectAsConsumerType(propertyType, propertyObject);
            if (ConsumerElementBasedApplicabilityFunc != null && propertyObject is ConsumerType objAsConsumerType)
            {
                if (!ConsumerElementBasedApplicabilityFunc(propertyObject as ConsumerType))
                {
                    return false;
                }
            }
            return this.ConsumerObjectPropertyType == propertyType && propertyObject != null && (propertyObject is ConsumerType);
        }
        /// <summary>
        /// For Subcategory and LineStyle the element is replaced by the category with the same id
        /// in its document; any other type passes through; the result is null when it is not a
        /// ConsumerType.
        /// </summary>
        private ConsumerType GetPropObjectAsConsumerType(PropertyType? propertyType, object propertyObject)
        {
            if (propertyType == PropertyType.Subcategory || propertyType == PropertyType.LineStyle)
            {
                Element element = propertyObject as Element;
                if (element?.Document != null)
                {
                    propertyObject = element.Document.GetCategoryOrNull(element.Id.GetIdValue());
                }
            }
            return propertyObject as ConsumerType;
        }
        /// <summary>
        /// Filters objects through DoesRuleMatchConsumingObject, reads ids from each with every
        /// property, drops null and invalid ids, and removes duplicates across all objects.
        /// </summary>
        public IEnumerable<ElementId> GetConsumedElements(PropertyType? propertyType, IEnumerable<object> propertyObjects, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool replaceOnlyInScope)
        {
            try
            {
                return propertyObjects.Where(x => DoesRuleMatchConsumingObject(propertyType, x)).
                    SelectMany(x => PropertyFuncList.SelectMany(p => p.GetValues(document, GetPropObjectAsConsumerType(propertyType, x), isMainDocument, documentEntityManager, replaceOnlyInScope))
                    .Where(e => e != null && e != ElementId.InvalidElementId)).Distinct();
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("Rule: ", this.ToString(), "param: document", RevitUtils.GetProjectNameWithExtension(document, "-")));
            }
            return new List<ElementId>();
        }
        /// <summary>
        /// Single-object form; an object the rule does not match returns an empty list.
        /// </summary>
        public IEnumerable<ElementId> GetConsumedElements(PropertyType? propertyType, object propertyObject, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool replaceOnlyInScope)
        {
            try
            {
                if (DoesRuleMatchConsumingObject(propertyType, propertyObject))
                {
                    return PropertyFuncList.SelectMany(p => p.GetValues(document, GetPropObjectAsConsumerType(propertyType, propertyObject), isMainDocument, documentEntityManager, replaceOnlyInScope)
                        .Where(e => e != null && e != ElementId.InvalidElementId)).Distinct();
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("Rule: ", this.ToString(), "param: document", RevitUtils.GetProjectNameWithExtension(document, "-")));
            }
            return new List<ElementId>();
        }
        /// <summary>
        /// Used as log context; with caption "C", two properties and an empty consumer caption it
        /// reads "C: &lt;owner&gt; (ConsumedType name) used in non-property (ConsumerType name);
        /// props: 2".
        /// </summary>
        public override string ToString()
        {
            string propertyOwnerType = Soap.LoadIntersepter.InterseptedElements.SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(PropertyType);
            string consumerPropertyOwnerType = Soap.LoadIntersepter.InterseptedElements.SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(ConsumerObjectPropertyType);
            if (string.IsNullOrEmpty(consumerPropertyOwnerType))
            {
                consumerPropertyOwnerType = "non-property";
            }

            string strRepOwner = propertyOwnerType + " (" + typeof(ConsumedType).Name + ")";
            string strUsingOwner = consumerPropertyOwnerType + " (" + typeof(ConsumerType).Name + ")";
            int countProperty = PropertyFuncList?.Count ?? 0;
            string strCaption = string.IsNullOrEmpty(Caption) ? string.Empty : (Caption + ": ");
            return $"{strCaption}{strRepOwner} used in {strUsingOwner}; props: {countProperty}";
        }
    }
}
