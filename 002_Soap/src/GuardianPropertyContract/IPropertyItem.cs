namespace Soap.GuardianPropertyContract
{
    using Autodesk.Revit.DB;
    using Soap.LoadIntersepter.Mappings;
    using Soap.Mapping.ClientModel;
    using Soap.Models;
    using Soap.NewDocLoader;
    using Soap.NewDocLoader.DocumentLevel;
    using static Soap.NewDocLoader.Entity.RevitEntity;
    using Soap.NewDocLoader.Explorer;
    using Soap.RevitKnowledgebase;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// Full contract of a concrete property item, combining tree, mapping, history, preview, sync,
    /// namesake and protection behaviour.
    /// </summary>
    public interface IPropertyItem : IPropertyBaseItem, IMappableItem, IHistoryItem, IPreviewable, ISyncable, INamesakeItem, INotifyPropertyChanged, IProtectionElement, IUtilityElement, IProtectionType, IProtectionViewTemplate, IProtectionViewFilter
    {
        bool IsCloudProperty { get; }

        CloudProperty GetCloudProperty();

        Element GetRevitElement();

        /// <summary>
        /// It is designed to return custom category for external family -or-
        /// sub-category item
        /// </summary>
        Category GetRevitCategory(IDocumentWrapper documentWrapper);

        /// <summary>
        /// Returns the element or the category as object, because items may be backed by either
        /// one.
        /// </summary>
        object GetRevitElementOrCategory(Document document);

        /// <summary>
        /// Raw object behind the item; the sync provider receives it when adding items to
        /// documents.
        /// </summary>
        object GetDataObject();

        // nullable is selected to have the behavior in a
        // thid state mode to reset if not certain
        bool? IsAllowed { get; set; }

        /// <summary>
        /// Resolves IsAllowed to a definite value, whereas the property itself may be null.
        /// </summary>
        bool GetIsAllowed();

        /// <param name="propagating">
        /// Indicator to be used for detecting cascaded call
        /// e.g, to update the UI checkbox of the parents in a Bottom-up manner
        /// which avoids the Cleanup mode explosion setting due to infinte loop.
        /// </param>
        void SetAllowed(bool isAllowed, bool recursive, bool propagating);

        string LastModifiedBy { get; }

        string LastModifiedFriendlyDate { get; }

        /// <summary>
        /// UPI and UniversalPropertyInfo are two names for the same information.
        /// </summary>
        UniversalPropertyInfo UPI { get; }

        UniversalPropertyInfo UniversalPropertyInfo { get; }

        /// <summary>
        ///  Usually initial UPI are stubs, so this method refreshes the UPI with the main upi
        /// </summary>
        /// <param name="propagateUPIReplacement">
        /// This should alway be true.
        /// In case of initialized local cache in the property,
        /// it allows to wall of the UPI and stop the predecicng cycle.
        /// Related to P2 vs P3 initialization of a cloud property.
        /// </param>
        void ReplaceUPI(UniversalPropertyInfo newUPI, bool propagateUPIReplacement = true);

        CloudProperty GuardianPropertyRepresentation { get; set; }

        DuplicatePropertyItemSet DuplicatePropertyItemSet { get; set; }

        // guardian property manager
        GuardianPropertyManager GPM { get; }

        bool IsScannableForUsage { get; }

        bool IsScannableForDependents { get; }

        bool IsLeafLevelPropertyItem { get; }

        bool IsDuplicateDetectable { get; }

        bool IsNewlyAddedItem { get; set; }

        /// <summary>
        /// Names already in use in the document, used to reject a rename that would clash.
        /// </summary>
        List<string> GetOtherTakenNames(DocumentEntityManagerBase documentEntityManager);

        IConcretePropertyTypeGroupItem GetParentConcretePropertyTypeGroupItem();

        bool SearchInIPropertyItems(string searchText);

        bool HasProcessingPayload { get; }

        /// <summary>
        /// Null means usage has not been counted yet, which differs from zero uses.
        /// </summary>
        int? PropertyUsageCount { get; }

        PropertyUsageDetails UsageDetails { get; }

        bool HasValidPropertyName { get; }

        string MainPropertyAndAssociatedPropertyHeader { get; }

        int MainPropertyAndAssociatedPropertyOrdering { get; }

        void PropertyItemUsageUpdated(RelationDetailSet relationDetailSet);

        bool EnsureIsValidItem();

        /// <summary>
        /// Totals the usage counts of child items into this item.
        /// </summary>
        void AggregateChildrenPropertyUsageCount();

        /// <summary>
        /// This goes exclusively with SupportsCloudData property.
        /// AND is a must to cals for every To-be-deleted Property item,
        /// Otherwise it may be acccessed in some of the routines and create new GPR along the way.
        /// </summary>
        void EnsureGuardianPropertyRepresentationInitialized();

        bool IsPropertyItemOfSimilarPropertyTypeAndKind(IPropertyItem propertyItem);

        bool IsBuiltInCategotyItem { get; }

        bool IsAlwaysShowLinked { get; }

        string SystemFamilyName { get; set; }

        /// <summary>
        /// Set when the item has changes that have not been applied yet.
        /// </summary>
        bool IsDirty { get; set; }
    }
}
