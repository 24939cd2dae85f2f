using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Plumbing;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.DocumentLevel;
using Soap.RevitKnowledgebase;
using MelreNix.Model;

namespace Soap.LoadIntersepter.RevitKnowledgebase;

/// <summary>
/// Explicit int base; values follow declaration order starting at zero.
/// </summary>
public enum UserElementGroupType: int
{
    AllElements,
    ViewSpecificOverrides
};

public enum ElementListType: int
{
    CurveElementsNotBelongingToFilledRegion
};

/// <summary>
/// Contract for a knowledge-base rule that links consumer objects to the property elements they
/// use.
/// </summary>
public interface IKBRuleIGeneric
{
    /// <summary>
    /// The category of the property being matched (corresponds to a FamilyEntry, LineStyleEntry etc. as used in the EnityMappingEntry
    /// </summary>
    PropertyType PropertyType { get; set; }

    /// <summary>
    /// Null lets a rule apply without naming a consumer property type.
    /// </summary>
    PropertyType? ConsumerObjectPropertyType { get; set; }
    Type ConsumerObjectType { get; }
    string Caption { get; }
    bool DoesRuleMatchConsumingObject(PropertyType? propertyType, object propertyObject);
    /// <summary>
    /// Batch overload over many consumers. The overload that follows takes a single consumer
    /// object.
    /// </summary>
    IEnumerable<ElementId> GetConsumedElements(PropertyType? consumerPropertyType, IEnumerable<object> consumerObjects, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly);
    IEnumerable<ElementId> GetConsumedElements(PropertyType? consumerPropertyType, object consumerObjects, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly);
    /// <summary>
    /// Both optional arguments may be null: no subset means every consumer is evaluated, and no
    /// cache means element lists are gathered again.
    /// </summary>
    IEnumerable<ElementAndRelationDetail> GetConsumerElements(ElementId elementIdToMatch, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly, IEnumerable<object>? subsetOfConsumersToEvaluate = null, Dictionary<ElementListType, List<object>>? cachedElementListDictionary = null);
    bool IsRuleApplicableForDocument(Document document);
    void ReplaceMatching(Document document, bool isMainDocument, ElementRelationInfoStore elementRelationInfoStore, DocumentEntityManagerBase documentEntityManager, bool replaceOnlyInScope, object sourceElement, object destElement);
    /// <summary>
    /// Rule flags set by whoever builds the rule; defaults come from the implementation.
    /// </summary>
    bool IsRuleValidForBucketing { get; set; }
    bool IsIndirectUsageRuleForFamily { get; set; }
    /// <summary>
    /// Light variant: it replaces only within the consumers supplied, instead of scanning the
    /// document.
    /// </summary>
    void ReplaceMatchingFromSuppliedElements_lite<T>(Document document, IEnumerable<T> consumerTypes, object sourceElement, object destElement);

    #region For group Processing

    bool PreferGroupProcessingForUserElement { get; set; }
    UserElementGroupType? UserElementGroupType { get; set; }

    #region Group Processing - For evaluating consumer element applicability based on property element
    /// <summary>
    /// Some preconditions other than consumed element may have to be checked before checking consumed element.
    /// These need to be passed as the argument.
    /// </summary>
    Func<object, IEnumerable<object>, bool>? GroupProcessingConsumerElementApplicabilityFilterFunc { get; set; }

    #endregion
    #region Group Processing - For evaluating proeperty element applicability based on consumer element
    /// <summary>
    /// Some preconditions may have to be checked before checking consumed element.
    /// These need to be passed as the argument.
    /// This is used only for UserElement.MaterialObject. So set it after checking the usage of this delgate property.
    /// </summary>
    Func<object, bool>? GroupProcessingPropertyElementApplicabilityFilterFunc { get; set; }
    #endregion

    #region Check consumer element for deletion ?
    /// <summary>
    /// Flag to decide whether a property rule is a candidate for check and delete by Explorer operations.
    /// One consideration is the number of operations for checking the Element and its dependencies.
    /// The other one is whether such rules have any effect on the user element if deleted. 
    /// Ex - Some rules can cause user element's sorting order to change depending on whether the property is present.
    /// However this changed sorting order should have no visible output.
    /// </summary>
    bool CandidateForDeleteAndCheckApproach { get; set; }
    #endregion

    #region Dictionary of property element lists overriden by rule
    /// <summary>
    /// Null means the rule has no cached element list to use in group processing.
    /// </summary>
    ElementListType? GroupProcessingCachedElementListType { get; set; }
    #endregion

    #endregion

    #region Code for Scanning Refactoring
    IEnumerable<ElementId> GetPropertyParamValues(object consumedType, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, bool incomingOnly);
    /// <summary>
    /// yieldProcessingTime lets a long scan give time back to the caller while it runs.
    /// </summary>
    IEnumerable<ElementId> ScanForUsedProperties_allConsumers(object consumedType, Document document, bool isMainDocument, DocumentEntityManagerBase documentEntityManager, PropertyExplorerUISettings uiSettings, bool replaceOnlyInScope, ElementRelationInfoStore relationInfoStore, bool yieldProcessingTime);
    IEnumerable<ElementId> ScanForUsedProperty_singleConsumer(Document document, bool isMainDocument, bool incomingOnly, ElementRelationInfoStore relationInfoStore, DocumentEntityManagerBase documentEntityManager, object consumer);
    #endregion
}
