/*
 * Wraps a UniversalPropertyInfo and a PropertyExplorerContext as one bindable item that can be
 * listed, mapped, protected and synced. Create checks the info against mapping rules when the
 * context has a document manager, builds the item through the protected constructor and then calls
 * PostCreationDecoration. Nearly every setter returns early on an equal value and otherwise raises
 * DoNotify for itself and for each derived property that reads it, so bound views re-read them.
 * The tri-state IsAllowed flag is changed through SetAllowed, which honours locks and hard use,
 * then spreads the change to parents, external-family behaviour or dependencies. System-family
 * parameter edits go through the Guardian cloud property clone to factory and operations classes.
 */
using Autodesk.Revit.DB;
using Soap;
using Soap.CloudProperties.DynamicParameters;
using Soap.CustomControls;
using Soap.Extensions;
using Soap.GuardianDTOContract;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.Models.Factory;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.FamilyMapper;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace Soap.NewDocLoader.Entity;

public partial class RevitEntity : SoapElementBase, IPropertyItem, IPropertyBaseItem, IMappableItem, IHistoryItem, IPreviewable, ISyncable, INamesakeItem, INotifyPropertyChanged, IProtectionElement, IUtilityElement, IProtectionType, IProtectionViewTemplate, IProtectionViewFilter, IEnhancedListBoxItem, IParameterizedProperty
{
    /// <summary>
    /// Source of GuardianPropertyParameters and, through it, DefaultParameterCollection, so
    /// replacing it changes both lists.
    /// </summary>
    private CloudProperty _cloneGuardianCloudProperty;

    /// <summary>
    /// Backing field for IsAllowed; in the shown code it is written only inside that property's
    /// setter, the constructor included.
    /// </summary>
    private bool? isAllowed;

    #region IPropertyItem

    /// <summary>
    /// Same value as Name, which reads UniversalPropertyInfo.Name, so it only changes when
    /// UniversalPropertyInfo is replaced, which is why that setter notifies it.
    /// </summary>
    public string PropertyName => this.Name;

   

    /// <summary>
    /// Optional override for the column text; the getter uses PropertyName while this is null or
    /// empty.
    /// </summary>
    private string propertyColumnName;

    #endregion

    public Bitmap _previewImage;
    private bool _previewBeingRendered;
    private Bitmap _previewImageWide;
    private bool _previewWideBeingRendered;

    public string PropertyColumnName
    {
        // Example: with no override and Name "Concrete" this returns "Concrete"; after setting
        // "Wall Mat" it returns "Wall Mat"; setting "" goes back to "Concrete".
        get => !string.IsNullOrEmpty(propertyColumnName) ? propertyColumnName : this.PropertyName;
        set
        {
            // string.Equals treats two nulls as equal, so assigning null over null raises nothing.
            if (string.Equals(propertyColumnName, value))
            {
                return;
            }

            this.propertyColumnName = value;
            this.DoNotify(nameof(PropertyColumnName));
        }
    }

    /// <summary>
    /// Null when UPI is null, through the null-conditional access.
    /// </summary>
    public ElementIdWrapper ElementIDWrapper => this.UPI?.ElementIdWrapper;

    #region Guardian Cloud
    ProtectedElementExtensibleData _protectedElementData;
    private Soap.GuardianPropertyContract.ProtectedTypeExtensibleData _protectedTypeData;
    ProtectedViewTemplateExtensibleData _protectedViewTemplateData;
    ProtectedViewFilterExtensibleData _protectedViewFilterData;
    ElementUtilityExtensibleData _elementUtilityData;

    #region IHasGuardianCloudProperty

    public CloudProperty CloneGuardianCloudProperty
    {
        get => this._cloneGuardianCloudProperty;
        set
        {
            // Both parameter lists are derived from this object, so all three names are notified
            // on change.
            if (Equals(this._cloneGuardianCloudProperty, value))
            {
                return;
            }

            this._cloneGuardianCloudProperty = value;
            this.DoNotify(nameof(GuardianPropertyParameters));
            this.DoNotify(nameof(DefaultParameterCollection));
            this.DoNotify(nameof(CloneGuardianCloudProperty));
        }
    }

    #endregion

    #region IHasGuardianQuestionaire

    /// <summary>
    /// Null when no clone has been assigned.
    /// </summary>
    public IList<GuardianParameter> GuardianPropertyParameters => this.CloneGuardianCloudProperty?.ParameterCollection;

    #endregion


    public IList<GuardianParameter> DefaultParameterCollection
    {
        get
        {
            // Only system families with at least one parameter get defaults; names are
            // deduplicated first, so parameters named A, A, B ask the adapter for A and B.
            if (this.PropertyType is MelreNix.Model.PropertyType.SystemFamily && this.GuardianPropertyParameters?.Any() is true)
            {
                return GuardianParameterAdapator.GetDefaultPropertyParameters(this.GuardianPropertyParameters.Select(x => x.Name).Distinct());
            }
            // Every other property type, and a null or empty parameter list, yield null.
            return null;
        }
    }

    #region Implementation of IRefreshModelSupport

    /// <inheritdoc />
    public void ManageParameterAction(object parameter, object newSelectedValue)
    {
        // Both arguments must be non-null or nothing happens; the as cast gives null when
        // parameter is not a GuardianParameter, and that null is still passed on.
        if (parameter != null && newSelectedValue != null)
        {
            var cloudParameter = parameter as GuardianParameter;
            // Only system families are handled; other property types are ignored without error.
            if (this.PropertyType is MelreNix.Model.PropertyType.SystemFamily)
            {
                // Reading GuardianPropertyRepresentation runs its lazy initialisation before the
                // factory receives it.
                ManageGuardianParameterFactory.ManageSystemFamilyParameters(this.CloneGuardianCloudProperty, this.GuardianPropertyRepresentation, cloudParameter, newSelectedValue);
            }
        }
    }

    /// <summary>
    /// A null parameter or a property type other than SystemFamily makes this a no-op;
    /// dropDownSelectedItem is forwarded as given, null by default.
    /// </summary>
    public void UpdateParameterValue(GuardianParameter newParameter, object dropDownSelectedItem = null)
    {
        if (newParameter != null)
        {
            if (this.PropertyType is MelreNix.Model.PropertyType.SystemFamily)
            {
                Soap.ClientModel.SystemFamilyKinds.SystemFamilyOperations.UpdateParameterValue(this, newParameter, dropDownSelectedItem);
            }
        }
    }

    #endregion

    #endregion

    #region Ordering

    /// <summary>
    /// Gets the main property and associated property ordering.
    /// </summary>
    public int MainPropertyAndAssociatedPropertyOrdering =>
        this.PropertyType switch
        {
            MelreNix.Model.PropertyType.Material or MelreNix.Model.PropertyType.Subcategory or MelreNix.Model.PropertyType.ViewTemplate => 0,
            MelreNix.Model.PropertyType.SystemFamily => !this.GuardianPropertyRepresentation.ContainsAssociatedPropertyInParameters ? 3 : this.GuardianPropertyRepresentation.SystemFamilyTypeDetails?.SystemFamilyKind == 24 ? 1 : 2,
            MelreNix.Model.PropertyType.LineStyle => 4,
            MelreNix.Model.PropertyType.LinePattern => 5,
            MelreNix.Model.PropertyType.FillPattern => 6,
            MelreNix.Model.PropertyType.ViewFilter => 7,
            MelreNix.Model.PropertyType.ProjectParameter => 8,
            MelreNix.Model.PropertyType.SharedParameter => 9,
            _ => 0
        };

    /// <summary>
    /// Gets the main property and associated property header.
    /// </summary>
    public string MainPropertyAndAssociatedPropertyHeader =>
        this.PropertyType switch
        {
            MelreNix.Model.PropertyType.Material or MelreNix.Model.PropertyType.Subcategory or MelreNix.Model.PropertyType.ViewTemplate => string.Empty,
            MelreNix.Model.PropertyType.SystemFamily => this.UPI.ParentName,
            MelreNix.Model.PropertyType.LineStyle => EnumExtension.GetDescription(MelreNix.Model.PropertyType.LineStyle),
            MelreNix.Model.PropertyType.LinePattern => EnumExtension.GetDescription(GuardianPropertyKinds.LinePattern),
            MelreNix.Model.PropertyType.FillPattern => EnumExtension.GetDescription(MelreNix.Model.PropertyType.FillPattern),
            MelreNix.Model.PropertyType.ViewFilter => EnumExtension.GetDescription(MelreNix.Model.PropertyType.ViewFilter),
            MelreNix.Model.PropertyType.ProjectParameter => EnumExtension.GetDescription(MelreNix.Model.PropertyType.ProjectParameter),
            MelreNix.Model.PropertyType.SharedParameter => EnumExtension.GetDescription(MelreNix.Model.PropertyType.SharedParameter),
            _ => string.Empty
        };

    #endregion


    /// <summary>
    /// Undecided (null) counts as not allowed here.
    /// </summary>
    public bool GetIsAllowed() => this.IsAllowed ?? false;

    #region Mappings

    #region Unified Event

    /// <summary>
    /// Raised only by RaisePropateItemMappingEvent, which fills in the sender first.
    /// </summary>
    public event PropagateItemMappingHandler PropagateItemMapping;

    #endregion

    /// <summary>
    /// Null args are ignored; otherwise args.PropertyItem is set to this item so handlers know the
    /// source, and nothing happens when there are no subscribers.
    /// </summary>
    public void RaisePropateItemMappingEvent(PropagateItemMappingArgs args)
    {
        if (args is null)
        {
            return;
        }

        args.PropertyItem = this;
        this.PropagateItemMapping?.Invoke(args);
    }

    #endregion

    /// <summary>
    /// Both this and PreviewPropagate delegate to BaseBehavoir; the preview passes this item, the
    /// selection and the check state, and returns the behaviour's list unchanged.
    /// </summary>
    public void PropagateToParents()
    {
        this.BaseBehavoir.PropagateToParents();
    }

    public List<IPropertyBaseItem> PreviewPropagate(IEnumerable<IPropertyBaseItem> selectedElements, bool? check)
    {
        return this.BaseBehavoir.PreviewPropagate(this, selectedElements, check);
    }

    /// <summary>
    /// Only checkable items change their own flag, but dependencies are still visited when
    /// recursive is true.
    /// </summary>
    public void SetAllowed(bool isAllowed, bool recursive, bool propagating)
    {
        if (this.IsCheckableItem)
        {
            // Computed before any write, comparing bool? with bool, so null versus false also
            // counts as changed.
            bool changed = this.IsAllowed != isAllowed;
            if (!isAllowed)
            {
                // A locked item keeps its value when asked to disallow, yet changed stays true.
                // Example: locked, IsAllowed true, SetAllowed(false) leaves true but still
                // propagates to parents.
                if (!this.IsLocked)
                {
                    this.IsAllowed = isAllowed;
                }
            }
            else
            {
                // Allowing ignores the lock; the IsAllowed setter can still refuse a write on its
                // own rules.
                this.IsAllowed = isAllowed;
            }

            // External families not already propagating, with a changed flag, use the
            // external-family path with the value read back after the write; every other case,
            // unchanged ones included, propagates to parents.
            if (!propagating && changed && this.PropertyType is MelreNix.Model.PropertyType.ExternalFamily)
            {
                this.BaseBehavoir.PropagateExternalFamily(this.IsAllowed, this.Context?.GuardianPropertyManager, null, this.IsAllowed, true);
            }
            else
            {
                this.PropagateToParents();
            }
        }

        if (recursive)
        {
            // Only dependencies that are IPropertyItem receive the call, with the same flags.
            foreach (var dependency in this.Dependencies.OfType<IPropertyItem>())
            {
                dependency.SetAllowed(isAllowed, recursive, propagating);
            }
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="RevitEntity"/> is allowed.
    /// <c>true</c> is ON, allowed
    /// <c>false</c> is OFF, not allowed
    /// <c>null</c> is TBA, undecided
    /// </summary>
    public bool? IsAllowed
    {
        get => this.isAllowed;
        set
        {
            // Nullable.Equals makes null over null and equal values a no-op, skipping the
            // refreshes below too.
            if (Nullable.Equals(this.isAllowed, value))
            {
                return;
            }

            // Hard-used items, or ones that cannot be disallowed, are guarded unless the
            // type-protection context is active; in that guard only true is stored, null only for
            // external families, and false is dropped.
            if ((this.IsHardUsed || this.CanBeDisallowed == false) && this.GPM?.Context?.InvocationContext?.IsTypeProtectionContext != true)
            {
                if (value == true)
                {
                    this.isAllowed = value;
                    this.DoNotify(nameof(IsAllowed));
                }
                else if (value is null)
                {
                    if (this.PropertyType is MelreNix.Model.PropertyType.ExternalFamily)
                    {
                        this.isAllowed = value;
                        this.DoNotify(nameof(IsAllowed));
                    }
                }
            }
            else
            {
                this.isAllowed = value;
                this.DoNotify(nameof(IsAllowed));
            }
            // These refreshes run whenever the new value differed from the stored one, even if the
            // guard rejected it, so bindings re-read the value that was kept.
            this.RefreshProperty(nameof(this.IsAllowThisTimeOnly));
            this.RefreshProperty(nameof(this.IsAllowed));
            // External families also refresh the parent's IsAllowThisTimeOnly and their own
            // MappingDestination.
            if (this.PropertyType is MelreNix.Model.PropertyType.ExternalFamily)
            {
                this.Parent?.RefreshProperty(nameof(this.IsAllowThisTimeOnly));
                this.RefreshProperty(nameof(this.MappingDestination));
            }
        }
    }

    #region IHasBackgroundProcessCheckSupport

    public bool IsUsageCheckoutUnsuccessful
    {
        get => this._isUsageCheckoutUnsuccessful;
        set
        {
            // Same early-return-then-notify pattern as the other setters.
            if (this._isUsageCheckoutUnsuccessful == value) { return; }
            this._isUsageCheckoutUnsuccessful = value;
            this.DoNotify(nameof(IsUsageCheckoutUnsuccessful));
        }
    }

    private bool _isUsageCheckoutUnsuccessful;

    #endregion
    private IChangeRecord _changeRecord;

    private IPropertyEntityBehavior _entityBehavior;

    private CloudProperty _cloudPropertyRepresentation;

    #region Mappable

    private DuplicatePropertyItemSet _duplicatePropertyItemSet;
    private bool _allowThisTime;
    private MappingContainer _mappingContainer;
    private IEntityMappingBehavior _mappingBehavior;

    #endregion Mappable

    #region Identifiable

    private IEntitySyncBehavior _syncBehavior;

    IElementHistoryBehavior _elementHistoryBehavior;
    private bool _syncAttemptInProcess;
    private bool _isSyncablePopulated;
    private bool _syncValidationFailed;
    private string _syncValidationMessage;

    #endregion

    /// <summary>
    /// Protected so items are built through Create, which validates first and runs
    /// PostCreationDecoration afterwards.
    /// </summary>
    protected RevitEntity(UniversalPropertyInfo universalPropertyInfo, PropertyExplorerContext context)
    {
        this.IsCheckableItem = true;
        // Set before IsAllowed because that setter drops a false value when CanBeDisallowed is
        // false.
        this.CanBeDisallowed = true;
        // Items start disallowed in a type-protection context and allowed otherwise.
        this.IsAllowed = context?.InvocationContext?.IsTypeProtectionContext == true ? false : true;
        this.Dependencies = new ObservableCollection<IPropertyBaseItem>();
        this.Context = context;
        this.UniversalPropertyInfo = universalPropertyInfo;

        // Without a context a fresh GuardianContext is created and no document manager is set, so
        // RevitDEM is null and GetRevitElement returns null.
        if (this.Context != null)
        {
            this.GuardianContext = this.Context.GuardianContext;
            this.DocumentEntityManager = this.Context.DocumentEntityManager;
        }
        else
        {
            this.GuardianContext = Soap.NewDocLoader.Explorer.GuardianContext.Create();
            this.DocumentEntityManager = null;
        }

    }

    
    /// <summary>
    /// Custom rules are applied when the property info is created; here, when asked, the property
    /// must also pass the mapping restrictions.
    /// </summary>
    private static bool IsValidPerCustomRuleAndMappingRestriction(Document document, UniversalPropertyInfo universalPropertyInfo, bool validateForMappingRules, bool isForCreationCheck)
    {
        // Null info or document is invalid; when validateForMappingRules is false any non-null
        // pair passes, since the document is only null-checked here.
        if (universalPropertyInfo == null || document == null)
        {
            return false;
        }

        return !validateForMappingRules || MappingHelper.IsValidForMapping(universalPropertyInfo.AsPropertyIdentifierWithItemElementId(), null, isForCreationCheck);
    }

    public static RevitEntity Create(PropertyExplorerContext context, UniversalPropertyInfo universalPropertyInfo, bool validateForMappingRules)
    {
        // Validation runs only when the context has a DocumentEntityManager; with none, the item
        // is built without checks.
        if (context?.DocumentEntityManager is { } documentEntityManager)
        {
            if (!IsValidPerCustomRuleAndMappingRestriction(documentEntityManager.DocumentWrapper.GetRevitDocument(), universalPropertyInfo, validateForMappingRules, true))
            {
                // Callers must handle null, which means the info failed the mapping check.
                return null;
            }
        }

        // PropertyType is copied from the info in the initializer, so it is set before
        // PostCreationDecoration runs.
        var item = new RevitEntity(universalPropertyInfo, context)
        {
            PropertyType = universalPropertyInfo.PropertyType,
            Context = context
        };

        item.PostCreationDecoration();
        return item;
    }

    /// <summary>
    /// Name and Caption both come from UniversalPropertyInfo.Name.
    /// </summary>
    public override string Name => this.UniversalPropertyInfo.Name;

    /// <summary>
    /// True only when the info's Type is exactly Category, not a derived type.
    /// </summary>
    public virtual bool IsCategoryType => this.UniversalPropertyInfo.Type == typeof(Category);

    public override string Caption
    {
        get => this.UniversalPropertyInfo.Name;
    }

    public string QualifiedNamesakeCaption
    {
        get
        {
            // Null PropertyType, or a type not listed below, gives null; missing name parts are
            // replaced by the separator.
            if (this.PropertyType != null)
            {
                string separator = "-";

                MelreNix.Model.PropertyType type = this.PropertyType.Value;
                switch (type)
                {
                    case MelreNix.Model.PropertyType.Material:
                    case MelreNix.Model.PropertyType.LinePattern:
                    case MelreNix.Model.PropertyType.ViewFilter:
                    case MelreNix.Model.PropertyType.LoadClassification:
                    case MelreNix.Model.PropertyType.LineStyle:
                        return this.Caption;
                    case MelreNix.Model.PropertyType.SystemFamily:
                        // Example: category "Walls", no parent name, caption "Generic" gives
                        // "Walls_-_Generic".
                        return $"{this.UPI.CategoryName ?? separator}_{this.UPI.ParentName ?? separator}_{this.Caption}";
                    case MelreNix.Model.PropertyType.ExternalFamily:
                        return $"{this.UPI.CategoryName ?? separator}_{this.UPI.ParentName ?? separator}_{this.Caption}";
                    case MelreNix.Model.PropertyType.Subcategory:
                        return $"{this.UPI.ParentName ?? separator}_{this.Caption}";
                    case MelreNix.Model.PropertyType.SharedParameter:
                        return $"{this.UPI.SharedParameterTypeName ?? separator}_{this.Caption}";
                    case MelreNix.Model.PropertyType.ProjectParameter:
                        return $"{(this.UPI.ParameterDefinition?.DataType) ?? separator}_{this.Caption}";
                    case MelreNix.Model.PropertyType.FillPattern:
                        // Same category_caption shape as the other cases, built by concatenation.
                        return (this.UPI.FillPatternTargeName ?? separator) + "_" + this.Caption;
                }
            }

            return null;
        }
    }

    public override string CaptionWithSuffix
    {
        get
        {
            // An owner family shows only the resource text, replacing the base caption with suffix
            // entirely.
            if (this.UPI.IsOwnerFamily)
            {
                return Resources.Common_CurrentFamily;
            }

            return base.CaptionWithSuffix;
        }
    }

    public IChangeRecord ChangeRecord
    {
        get => this._changeRecord;
        set
        {
            if (Equals(this._changeRecord, value))
            {
                return;
            }

            this._changeRecord = value;
            this.DoNotify(nameof(ChangeRecord));
        }
    }

    /// <summary>
    /// Null when the manager is not a RevitDocumentEntityManager or is unset.
    /// </summary>
    public RevitDocumentEntityManager RevitDEM => this.DocumentEntityManager as RevitDocumentEntityManager;

    public UniversalPropertyInfo UPI => this.UniversalPropertyInfo;

    /// <summary>
    /// The revit property info is a wrapper to building all necessary information of a revit element in consistent manner,
    /// despite the element kind is Family, FamilySymbol or SharedParameter, or others element kind across the Revit
    /// project document.
    /// </summary>
    public UniversalPropertyInfo UniversalPropertyInfo
    {
        get => this._universalPropertyInfo;
        // Private, so in the shown code only the constructor sets it; every name below derives
        // from the info and is notified.
        private set
        {
            if (Equals(this._universalPropertyInfo, value))
            {
                return;
            }

            this._universalPropertyInfo = value;
            this.DoNotify(nameof(Name));
            this.DoNotify(nameof(PropertyName));
            this.DoNotify(nameof(PropertyColumnName));
            this.DoNotify(nameof(MatchingNames));
            this.DoNotify(nameof(IsCategoryType));
            this.DoNotify(nameof(Caption));
            this.DoNotify(nameof(QualifiedNamesakeCaption));
            this.DoNotify(nameof(SearchCaption));
            this.DoNotify(nameof(UPI));
            this.DoNotify(nameof(ElementIDWrapper));
            this.DoNotify(nameof(MainPropertyAndAssociatedPropertyHeader));
            this.DoNotify(nameof(CaptionWithSuffix));
            this.DoNotify(nameof(CaptionSuffix));
            this.DoNotify(nameof(CaptionAnnotation));
            this.DoNotify(nameof(CaptionAnnotationTooltip));
            this.DoNotify(nameof(GuardianPropertyRepresentation));
            this.DoNotify(nameof(MainPropertyAndAssociatedPropertyOrdering));
            this.DoNotify(nameof(SystemFamilyName));
            this.DoNotify(nameof(IsDuplicateDetectable));
            this.DoNotify(nameof(IsDuplicateAvailable));
            this.DoNotify(nameof(IsLeafLevelPropertyItem));
            this.DoNotify(nameof(IsScannableForUsage));
            this.DoNotify(nameof(IsScannableForDependents));
            this.DoNotify(nameof(HasValidPropertyName));
            this.DoNotify(nameof(IsElementType));
            this.DoNotify(nameof(IsViewTemplate));
            this.DoNotify(nameof(IsViewFilter));
            this.DoNotify(nameof(HostOrientationString));
            this.DoNotify(nameof(IsBuiltInCategotyItem));
            this.DoNotify(nameof(IsAlwaysShowLinked));
            this.DoNotify(nameof(UniversalPropertyInfo));
        }
    }
    private UniversalPropertyInfo _universalPropertyInfo;

    /// <summary>
    /// Created once, on first access, and reused after that.
    /// </summary>
    public IPropertyEntityBehavior EntityBehavior => this._entityBehavior ?? (this._entityBehavior = new StandardEntityBehavior(this));

    /// <summary>
    /// Declared new, so code that holds this object through the base type reads the base member,
    /// not this field.
    /// </summary>
    public new DocumentEntityManagerBase DocumentEntityManager
    {
        get => this._documentEntityManager;
        set
        {
            if (Equals(this._documentEntityManager, value))
            {
                return;
            }

            this._documentEntityManager = value;
            this.DoNotify(nameof(RevitDEM));
            this.DoNotify(nameof(GuardianPropertyRepresentation));
            this.DoNotify(nameof(MainPropertyAndAssociatedPropertyOrdering));
            this.DoNotify(nameof(IsViewTemplate));
            this.DoNotify(nameof(SystemFamilyName));
            this.DoNotify(nameof(IsAutoApplyMappingOn));
            this.DoNotify(nameof(DocumentEntityManager));
        }
    }
    private DocumentEntityManagerBase _documentEntityManager;

    /// <summary>
    /// Gets the caption suffix.
    /// </summary>
    public override string CaptionSuffix
    {
        get
        {
            if (this.UPI != null)
            {
                // The family suffix is shown only for external families with no parent name.
                if (this.PropertyType is MelreNix.Model.PropertyType.ExternalFamily)
                {
                    if (string.IsNullOrEmpty(this.UPI.ParentName))
                    {
                        return Resources.Common_FamilySuffix;
                    }
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Gets the caption annotation.
    /// </summary>
    public override string CaptionAnnotation
    {
        get
        {
            // The annotation shows a shortened GUID while the tooltip below shows the full one;
            // both are empty without a GUID.
            if (this.PropertyType is MelreNix.Model.PropertyType.SharedParameter)
            {
                if (!string.IsNullOrEmpty(this.UPI.SharedParameterGuid))
                {
                    return RevitUtils.SharedParams.GetShortGuid(this.UPI.SharedParameterGuid);
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Gets the caption annotation tooltip.
    /// </summary>
    public override string CaptionAnnotationTooltip
    {
        get
        {
            if (this.PropertyType is MelreNix.Model.PropertyType.SharedParameter)
            {
                if (!string.IsNullOrEmpty(this.UPI.SharedParameterGuid))
                {
                    return this.UPI.SharedParameterGuid ?? "";
                }
            }
            return string.Empty;
        }
    }

    #region Context

    /// <summary>
    /// Gets the <see cref="GuardianPropertyManager"/>.
    /// </summary>
    public GuardianPropertyManager GPM => this.Context?.GuardianPropertyManager;

    #endregion

    #region IsNewlyAddedItem

    /// <summary>
    /// Gets or sets a value indicating whether this instance is newly added item.
    /// </summary>
    public bool IsNewlyAddedItem
    {
        get => this._isNewlyAddedItem;
        set
        {
            if (this._isNewlyAddedItem == value)
            {
                return;
            }

            this._isNewlyAddedItem = value;
            this.DoNotify(nameof(IsNewlyAddedItem));
        }
    }
    private bool _isNewlyAddedItem;

    #endregion

    /// <summary>
    /// Gets the revit element.
    /// </summary>
    /// <returns></returns>
    public Autodesk.Revit.DB.Element GetRevitElement()
    {
        // Null when there is no element id, no Revit manager or no document.
        if (this.UPI?.ElementIdWrapper != null)
        {
            return this.RevitDEM?.RevitDocument?.GetElement(this.UPI.ElementIdWrapper.ElementId);
        }

        return null;
    }

    public object GetRevitElementOrCategory(Autodesk.Revit.DB.Document document)
    {
        // A category takes priority; otherwise the element id is resolved in the given document.
        if (this.UPI.Category != null)
        {
            return this.UPI.Category;
        }

        return RevitUtils.GetElementOrCategory(document, this.UPI.ElementIdWrapper.ElementId);
    }

    public object GetDataObject()
    {
        // The document passed on can be null when the manager or its wrapper is missing.
        return this.GetRevitElementOrCategory(this.DocumentEntityManager?.DocumentWrapper?.GetRevitDocument());
    }

    /// <summary>
    /// Both this and GetCloudPropertyUniqueId return null for this type.
    /// </summary>
    public CloudProperty GetCloudProperty() => null;

    public Category GetRevitCategory(IDocumentWrapper documentWrapper)
    {
        try
        {
            // Reading Name probes whether the category can be read; if that throws, null is
            // returned instead of the category.
            if (this.UPI.Category is not null)
            {
                var name = this.UPI.Category.Name;
            }
            else
            {
                return null;
            }
        }
        catch
        {
            return null;
        }

        return this.UPI.Category;
    }

    public string GetCloudPropertyUniqueId() => null;


    #region Guardian Entity Related

    /// <summary>
    /// Gets or sets the Guardian cloud property representation.
    /// </summary>
    public CloudProperty GuardianPropertyRepresentation
    {
        get
        {
            // Only the getter runs the lazy initialisation; the setter stores the value as given.
            this.EnsureGuardianPropertyRepresentationInitialized();
            return this._cloudPropertyRepresentation;
        }
        set
        {
            if (Equals(this._cloudPropertyRepresentation, value))
            {
                return;
            }

            this._cloudPropertyRepresentation = value;
            this.DoNotify(nameof(MainPropertyAndAssociatedPropertyOrdering));
            this.DoNotify(nameof(GuardianPropertyRepresentation));
        }
    }

    #endregion

    private string _systemFamilyName;
    private List<IPropertyIdWrapper> _syncPropertyIds;
    private List<string> _syncMessages;
    private bool _syncFlag;
    private string _syncStatusText;
    private List<IChangeset> _changesets;
    private bool _hasChangesets;
    private bool _isInSync;
    private bool _isSyncChecked;
    private bool _isSyncPending;

    #region Render
    IPropertyItem _namesakeItem;
    IPropertyItem _duplicateOfItem;
    bool _isDuplicate;
    List<IPropertyItem> _namesakeItems;
    bool _isPreviewAvailable;
    bool _isPreviewLoaded;
    string _previewToolTip;
    Func<object, IDocumentWrapper, bool> _elementFilter;
    RevitFamilyWrapper _familyWrapper;
    PropertySyncOptions _syncOptions;
    bool _isUsageScanned;
    bool _isDependencyScanned;
    List<IPropertyItem> _dependentItems;
    int? _usageCount;
    PropertyIdentifier _sourceIdentifier;
    string _sourceName;
    string _targetName;
    PropertyIdentifier _targetIdentifier;
    int? _targetUsageCount;
    bool? _isTargetAllowed;
    #endregion
}
