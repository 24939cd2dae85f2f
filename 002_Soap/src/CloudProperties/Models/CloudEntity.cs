/*
 * Presents one cloud-stored property definition (a CloudProperty together with its
 * UniversalPropertyInfo) as a checkable, mappable, syncable item in the property explorer.
 * Instances come from the static Create factory, which runs the private constructor and then
 * PostCreationDecoration. Most getters derive their values from the shared CloudProperty,
 * UniversalPropertyInfo and MappingContainer state, so each setter re-raises RefreshProperty for
 * every dependent name to keep bindings current. Sync runs SyncPropertyAsync →
 * GetUserChoicesForSync (dialogs) → either the entity's SyncBehavior or SyncMultiplePropertyAsync,
 * once EnsureAndInitializeAssociatedProperties has collected the related items that must travel
 * with it. Preview bitmaps are rendered lazily on background tasks, and placeholders are returned
 * until a render finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.CloudProperties.DynamicParameters;
using Soap.CustomControls;
using Soap.CustomEqualityComparison.Attributes;
using Soap.Extensions;
using Soap.GuardianDTOContract;
using Soap.GuardianProperties;
using Soap.GuardianProperties.TaskDialogs;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Model;
using Soap.Models;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.FamilyMapper;
using Soap.Preview;
using Soap.PropertyRepresentation;
using Soap.Utils;
using MelreNix.Model;
using PropertyItemSyncInfo = Soap.Models.PropertyItemSyncInfo;

namespace Soap.CloudProperties.Models
{
    /// <summary>
    /// Explorer item backed by a CloudProperty rather than a Revit element: every Revit element,
    /// category and id accessor returns null, and identity comes from the cloud property guid
    /// instead. Mapping, sync, history and usage work is handed to lazily created behavior objects
    /// (EntityBehavior, MappingBehavior, SyncBehavior, ElementHistoryBehavior, UsageDetails), while
    /// this class holds the state those behaviors read and raises the change notifications.
    /// </summary>
    public class CloudEntity : SoapNonElementItemBase, IPropertyItem, IPropertyBaseItem, IMappableItem, IHistoryItem, IPreviewable, ISyncable, INamesakeItem, INotifyPropertyChanged, IProtectionElement, IUtilityElement, IProtectionType, IProtectionViewTemplate, IProtectionViewFilter, IEnhancedListBoxItem, IParameterizedProperty
    {
        #region Private Fields

        /// <summary>
        /// Working copy whose ParameterCollection feeds GuardianPropertyParameters and
        /// DefaultParameterCollection; replacing it re-notifies both.
        /// </summary>
        private CloudProperty _cloneGuardianCloudProperty;

        /// <summary>
        /// Tri-state check value. The IsAllowed setter decides which transitions are accepted,
        /// based on IsHardUsed, CanBeDisallowed and PropertyType.
        /// </summary>
        private bool? _isAllowed;

        private IPropertyEntityBehavior _entityBehavior;

        private IChangeRecord _changeRecord;

        private CloudProperty _cloudProperty;

        private bool _allowThisTime;

        private RevitFamilyWrapper _revitFamilyWrapper;

        private DocumentEntityManagerBase _documentEntityManager;

        private IMappingContainer _mappingContainer;

        /// <summary>
        /// The original_* fields hold a snapshot of a MappingInfo taken by SaveOriginalValues.
        /// RevitEntity.AreMappingValuesSameAsOriginal compares the snapshot against the current
        /// mapping to decide whether a mapping is unchanged.
        /// </summary>
        private int? _original_MappingId;

        private PropertyIdentifier _original_SourcePropertyIdentifier;

        private PropertyIdentifier _original_DestinationPropertyIdentifier;

        private int? _original_ActionType;

        private string _original_ModifiedFriendlyDate;

        private string _original_ModifiedBy;

        private bool? _original_IsDeleted;

        private List<string> _namesakeList;

        private UniversalPropertyInfo _universalPropertyInfo;

        private List<IPropertyIdWrapper> _duplicateElementIds;

        private DuplicatePropertyItemSet _duplicatePropertyItemSet;

        private IEntityMappingBehavior _mappingBehavior;

        private List<IChangeset> _elementChangesets;

        /// <summary>
        /// Becomes true once sync information for this item has been filled in. While it is false,
        /// IsSyncableOperationGoingOn reports a busy state, provided a sync data provider exists.
        /// </summary>
        private bool _isSyncablePopulated;

        private bool _isDestinationMatchPresent;

        private bool _isElementChangsetsBeingFetched;

        private bool _inMemoryCHAcquired;

        private bool _isInSync;

        private bool _isNotInSync_NameMismatch;

        private bool _isNotInSync_ContentMismatch;

        /// <summary>
        /// Linked counterpart item. A non-null value is what makes IsLinked true, and it takes
        /// precedence over _counterpartWithSameName wherever both are consulted.
        /// </summary>
        private IPropertyItem _counterpartSyncableItem;

        private List<IPropertyItem> _duplicateCounterpartItems;

        private IPropertyItem _counterpartWithSameName;

        private bool _isCounterpartWithSameNameAlsoIdentical;

        /// <summary>
        /// Cached on first read of ElementIdWrapper, built from the cloud property guid.
        /// </summary>
        IPropertyIdWrapper _elementIdWrapper;

        /// <summary>
        /// Cached compact preview. Null means not yet rendered, and it makes the PreviewImage
        /// getter start a render.
        /// </summary>
        public Bitmap _previewImage;

        /// <summary>
        /// Guards against starting a second compact render while one is running. It is cleared in
        /// finally blocks so a failed render can be retried.
        /// </summary>
        private bool _previewBeingRendered;

        private Bitmap _previewImageWide;

        private bool _previewWideBeingRendered;

        private Bitmap _previewImageLarge;

        private bool _syncAttemptInProcess;

        private bool _syncValidationFailed;

        private string _syncValidationMessage;

        private string _syncCookieGuid;

        private IElementHistoryBehavior _elementHistoryBehavior;

        private IEntitySyncBehavior _syncBehavior;

        private string propertyColumnName;

        /// <summary>
        /// Extra processing callback. A non-null value makes the item processable even when it has
        /// no mapping.
        /// </summary>
        private Func<object, IDocumentWrapper, bool> _additionalProcessingPayload;

        private bool _isNewlyAddedItem;

        /// <summary>
        /// Backing store for _usageDetails and UsageDetails, created on first read of UsageDetails.
        /// </summary>
        private RevitEntity.PropertyUsageDetails usageDetails;

        private PropertySyncOptions _selectionSyncOption;

        private bool _associatedPropertyAlreadyDownloaded;

        /// <summary>
        /// Items that must be synced together with this one. It is rebuilt by
        /// EnsureAndInitializeAssociatedProperties and may contain items found recursively through
        /// associated cloud entities.
        /// </summary>
        private List<IPropertyItem> _associatedProperties;

        private ProtectedElementExtensibleData _protectedElementExtensibleData;

        private ProtectedTypeExtensibleData _protectedTypeExtensibleData;

        private ProtectedViewTemplateExtensibleData _protectedViewTemplateExtensibleData;

        private ProtectedViewFilterExtensibleData _protectedViewFilterExtensibleData;

        private ElementUtilityExtensibleData _elementUtilityExtensibleData;

        private bool _isDirty;

        #endregion

        #region PropertyItemBasedProperties

        /// <summary>
        /// Same as Name, so it is the trimmed property name or null.
        /// </summary>
        public string PropertyName => Name;

        public string PropertyColumnName
        {
            // Falls back to PropertyName whenever no column name is set, including when the empty
            // string is assigned.
            get => !string.IsNullOrEmpty(propertyColumnName) ? propertyColumnName : PropertyName;
            set
            {
                if (string.Equals(propertyColumnName, value)) return;
                propertyColumnName = value;
                RefreshProperty(nameof(PropertyColumnName));
            }
        }

        #endregion

        /// <summary>
        /// Comes from the UniversalPropertyInfo. It is separate from ElementIdWrapper further down,
        /// which this entity builds itself from the cloud property guid.
        /// </summary>
        public ElementIdWrapper ElementIDWrapper => UPI?.ElementIdWrapper;

        public CloudProperty CloneGuardianCloudProperty
        {
            get => _cloneGuardianCloudProperty;
            set
            {
                // All three names are refreshed because the two parameter lists are computed from
                // this clone on every read.
                if (Equals(_cloneGuardianCloudProperty, value)) return;
                _cloneGuardianCloudProperty = value;
                RefreshProperty(nameof(GuardianPropertyParameters));
                RefreshProperty(nameof(DefaultParameterCollection));
                RefreshProperty(nameof(CloneGuardianCloudProperty));
            }
        }

        public IList<GuardianParameter> GuardianPropertyParameters => CloneGuardianCloudProperty?.ParameterCollection;

        public IList<GuardianParameter> DefaultParameterCollection
        {
            get
            {
                // Defaults are produced only for system families that have at least one parameter.
                // Parameter names are de-duplicated before lookup, so two entries named "Width"
                // yield a single default request. Every other case returns null.
                if (PropertyType == MelreNix.Model.PropertyType.SystemFamily && GuardianPropertyParameters?.Any() == true)
                {
                    return GuardianParameterAdapator.GetDefaultPropertyParameters(GuardianPropertyParameters.Select(x => x.Name).Distinct());
                }
                return null;
            }
        }

        /// <summary>
        /// Does nothing unless both arguments are non-null and the item is a system family. The
        /// parameter is cast with "as", so a non-GuardianParameter object is passed on as null.
        /// </summary>
        public void ManageParameterAction(object parameter, object newSelectedValue)
        {
            if (parameter != null && newSelectedValue != null)
            {
                var guardianParameter = parameter as GuardianParameter;
                if (PropertyType == MelreNix.Model.PropertyType.SystemFamily)
                {
                    Soap.Models.Factory.ManageGuardianParameterFactory.ManageSystemFamilyParameters(CloneGuardianCloudProperty, GuardianPropertyRepresentation, guardianParameter, newSelectedValue);
                }
            }
        }

        /// <summary>
        /// Only system-family items forward the new value. The optional drop-down selection is
        /// passed through unchanged.
        /// </summary>
        public void UpdateParameterValue(GuardianParameter newParameterValue, object dropDownSelectionItem = null)
        {
            if (newParameterValue != null)
            {
                if (PropertyType == MelreNix.Model.PropertyType.SystemFamily)
                {
                    Soap.ClientModel.SystemFamilyKinds.SystemFamilyOperations.UpdateParameterValue(this, newParameterValue, dropDownSelectionItem);
                }
            }
        }

        /// <summary>
        /// Sort key for listing main and associated properties. Lower values come first, and
        /// unlisted types return 0 and so sort ahead of all of them.
        /// </summary>
        public int MainPropertyAndAssociatedPropertyOrdering
        {
            get
            {
                var ordering = 0;
                switch (PropertyType)
                {
                    case MelreNix.Model.PropertyType.SystemFamily:
                        // A system family without associated properties in its parameters ranks 3,
                        // the same rank as line styles. With associations it ranks 1 when
                        // SystemFamilyKind is 24 and 2 otherwise. For example, kind 5 with
                        // associations ranks 2.
                        ordering = !GuardianPropertyRepresentation.ContainsAssociatedPropertyInParameters
                            ? 3
                            : (GuardianPropertyRepresentation.SystemFamilyTypeDetails?.SystemFamilyKind == 24 ? 1 : 2);
                        break;
                    case MelreNix.Model.PropertyType.LineStyle:
                        ordering = 3;
                        break;
                    case MelreNix.Model.PropertyType.LinePattern:
                        ordering = 4;
                        break;
                    case MelreNix.Model.PropertyType.FillPattern:
                        ordering = 5;
                        break;
                    case MelreNix.Model.PropertyType.ViewFilter:
                        ordering = 6;
                        break;
                    case MelreNix.Model.PropertyType.ProjectParameter:
                        ordering = 7;
                        break;
                    case MelreNix.Model.PropertyType.SharedParameter:
                        ordering = 8;
                        break;
                }
                return ordering;
            }
        }

        /// <summary>
        /// Group header paired with the ordering above. System families are grouped by their UPI
        /// parent name, and the other listed types by an enum description.
        /// </summary>
        public string MainPropertyAndAssociatedPropertyHeader
        {
            get
            {
                var header = string.Empty;
                switch (PropertyType)
                {
                    case MelreNix.Model.PropertyType.SystemFamily:
                        header = UPI.ParentName;
                        break;
                    case MelreNix.Model.PropertyType.LineStyle:
                        header = MelreNix.Model.PropertyType.LineStyle.GetDescription();
                        break;
                    case MelreNix.Model.PropertyType.LinePattern:
                        // Line patterns take their text from GuardianPropertyKinds rather than
                        // from PropertyType, unlike the neighbouring cases.
                        header = GuardianPropertyKinds.LinePattern.GetDescription();
                        break;
                    case MelreNix.Model.PropertyType.FillPattern:
                        header = MelreNix.Model.PropertyType.FillPattern.GetDescription();
                        break;
                    case MelreNix.Model.PropertyType.ViewFilter:
                        header = MelreNix.Model.PropertyType.ViewFilter.GetDescription();
                        break;
                    case MelreNix.Model.PropertyType.ProjectParameter:
                        header = MelreNix.Model.PropertyType.ProjectParameter.GetDescription();
                        break;
                    case MelreNix.Model.PropertyType.SharedParameter:
                        header = MelreNix.Model.PropertyType.SharedParameter.GetDescription();
                        break;
                }
                // Unlisted property types get an empty header, never null.
                return header;
            }
        }

        /// <summary>
        /// Static switch shared by every CloudEntity. While it is on, Visible also requires
        /// TemporaryVisible.
        /// </summary>
        public static bool Global_TemporaryVisbilityOn { get; set; }

        /// <summary>
        /// UniversalPropertyInfo and CloudProperty must be assigned before RefreshCaption, because
        /// RefreshCaption reads CloudProperty.PropertyBasicInfo.PropertyName with no null checks. A
        /// null cloudProperty therefore throws here.
        /// </summary>
        private CloudEntity(UniversalPropertyInfo universalPropertyInfo, PropertyExplorerContext context, CloudProperty cloudProperty)
        {
            CanBeDisallowed = true;
            IsCheckableItem = true;
            // The IsAllowed setter accepts true in every branch, so this initial value is always
            // stored.
            IsAllowed = true;
            Dependencies = new ObservableCollection<IPropertyBaseItem>();
            Context = context;
            UniversalPropertyInfo = universalPropertyInfo;
            CloudProperty = cloudProperty;
            // Without an explorer context the entity gets a freshly created GuardianContext and no
            // document entity manager, so CloudDEM and every lookup that goes through it are
            // unavailable.
            if(Context != null)
            {
                GuardianContext = Context.GuardianContext;
                DocumentEntityManager = Context.DocumentEntityManager;
            }
            else
            {
                GuardianContext = Soap.NewDocLoader.Explorer.GuardianContext.Create();
                DocumentEntityManager = null;
            }
            RefreshCaption();
        }

        #region Factory Methods

        /// <summary>
        /// The object initializer runs after the constructor, so PropertyType is still unset while
        /// the constructor executes. PostCreationDecoration is called last because it depends on
        /// IsSyncable and UPI. A null universalPropertyInfo throws when PropertyType is read from
        /// it.
        /// </summary>
        public static CloudEntity Create(PropertyExplorerContext context, UniversalPropertyInfo universalPropertyInfo, CloudProperty cloudProperty)
        {
            var documentEntityManager = context?.DocumentEntityManager;
            var retVal = new CloudEntity(universalPropertyInfo, context, cloudProperty)
            {
                PropertyType = universalPropertyInfo.PropertyType,
                Context = context
            };
            retVal.PostCreationDecoration();
            return retVal;
        }

        #endregion

        /// <summary>
        /// Transition rules: an item that is not hard-used and can be disallowed accepts any value.
        /// Otherwise only true is stored, null is stored only for ExternalFamily items, and false
        /// is ignored.
        /// </summary>
        public bool? IsAllowed
        {
            get => _isAllowed;
            set
            {
                if (Equals(_isAllowed, value)) return;
                if (!IsHardUsed && CanBeDisallowed)
                {
                    _isAllowed = value;
                    RefreshProperty(nameof(IsAllowed));
                }
                else if(value == true)
                {
                    _isAllowed = value;
                    RefreshProperty(nameof(IsAllowed));
                }
                else if(value == null)
                {
                    if (PropertyType == MelreNix.Model.PropertyType.ExternalFamily)
                    {
                        _isAllowed = value;
                        RefreshProperty(nameof(IsAllowed));
                    }
                }

                // These notifications fire even when the value was rejected, so a bound checkbox
                // re-reads the unchanged value. For example, a hard-used item set to false reverts
                // to its current value on screen.
                RefreshProperty(nameof(IsAllowThisTimeOnly));
                RefreshProperty(nameof(IsAllowed));
                if(PropertyType == MelreNix.Model.PropertyType.ExternalFamily)
                {
                    Parent?.RefreshProperty(nameof(IsAllowThisTimeOnly));
                    RefreshProperty(nameof(MappingDestination));
                }
            }
        }



        #region IQualifiedNamesake

        /// <summary>
        /// Disambiguating caption for namesake comparison, built as type detail + "_" + Caption. A
        /// shared parameter with no type name and caption "Width" gives "-_Width". Line patterns,
        /// view filters and line styles use the bare caption. Null PropertyType or any other type
        /// yields null.
        /// </summary>
        public string QualifiedNamesakeCaption
        {
            get
            {
                if (PropertyType != null)
                {
                    var defaultString = "-";

                    switch (PropertyType.Value)
                    {
                        case MelreNix.Model.PropertyType.SystemFamily:
                            return $"{GuardianPropertyRepresentation?.SystemFamilyTypeDetails?.SystemFamilyKind?.ToString() ?? defaultString}_{Caption}";
                        case MelreNix.Model.PropertyType.FillPattern:
                            return $"{GuardianPropertyRepresentation?.FillPatternDetails?.FillPatternType?.ToString() ?? defaultString}_{Caption}";
                        case MelreNix.Model.PropertyType.LinePattern:
                        case MelreNix.Model.PropertyType.ViewFilter:
                        case MelreNix.Model.PropertyType.LineStyle:
                            return Caption;
                        case MelreNix.Model.PropertyType.SharedParameter:
                            return $"{UPI.SharedParameterTypeName ?? defaultString}_{Caption}";
                        case MelreNix.Model.PropertyType.ProjectParameter:
                            return $"{UPI.ParameterDefinition?.DataType ?? defaultString}_{Caption}";
                        default:
                            break;
                    }
                }
                return null;
            }
        }

        #endregion

        #region IAllowableItem

        /// <summary>
        /// A null IsAllowed counts as not allowed.
        /// </summary>
        public bool GetIsAllowed()
        {
            return IsAllowed.GetValueOrDefault();
        }

        #endregion

        #region IPropagator

        public event PropagateItemMappingHandler PropagateItemMapping;

        /// <summary>
        /// Stamps the arguments with this item before raising the event, so handlers always see the
        /// sender. Null arguments are dropped without raising anything.
        /// </summary>
        public void RaisePropateItemMappingEvent(PropagateItemMappingArgs args)
        {
            if (args != null)
            {
                args.PropertyItem = this;
                PropagateItemMapping?.Invoke(args);
            }
        }

        #endregion

        #region IPropagating

        public void PropagateToParents()
        {
            BaseBehavoir.PropagateToParents();
        }

        public List<IPropertyBaseItem> PreviewPropagate(IEnumerable<IPropertyBaseItem> selectedElements, bool? check)
        {
            return BaseBehavoir.PreviewPropagate(this, selectedElements, check);
        }

        #endregion

        #region IPropertyItem

        /// <summary>
        /// Only checkable items change their own state, and a locked item refuses to be unchecked
        /// though it can still be checked. Recursion over IPropertyItem dependencies happens even
        /// when this item is not checkable.
        /// </summary>
        public void SetAllowed(bool isAllowed, bool recursive, bool propagating)
        {
            if (IsCheckableItem)
            {
                if (isAllowed == false)
                {
                    if (!IsLocked) IsAllowed = isAllowed;
                }
                else
                {
                    IsAllowed = isAllowed;
                }

                // Parents are re-evaluated after every own change so group check states stay
                // consistent.
                PropagateToParents();
            }

            if (recursive)
            {
                foreach (var di in Dependencies.OfType<IPropertyItem>())
                {
                    di.SetAllowed(isAllowed, recursive, propagating);
                }
            }
        }

        #endregion

        /// <summary>
        /// Goes through UsageDetails, so the details object is created if it did not exist yet.
        /// </summary>
        public void AggregateChildrenPropertyUsageCount()
        {
            UsageDetails.AggregateChildrenPropertyUsageCount(this);
        }

        #region CloudDEMBasedProperties

        /// <summary>
        /// Null when the manager is not a CloudDocumentEntityManager, and also when no manager is
        /// set.
        /// </summary>
        public CloudDocumentEntityManager CloudDEM => DocumentEntityManager as CloudDocumentEntityManager;

        #endregion

        #region IIdentifiedName

        public void RefreshCaption()
        {
            // Caption is the raw property name, whereas Name trims it. For example, " Dash " keeps
            // its spaces in Caption but becomes "Dash" in Name.
            Caption = CloudProperty.PropertyBasicInfo.PropertyName;
            RefreshProperty(nameof(Caption));
        }

        public string SearchCaption => Caption;

        #endregion

        #region IGuardianPropertyItem

        /// <summary>
        /// Created on first use and then reused, so its state persists for the life of the entity.
        /// </summary>
        public IPropertyEntityBehavior EntityBehavior => _entityBehavior ?? (_entityBehavior = new StandardEntityBehavior(this));

        #endregion

        #region EntityBehaviorBasedProperties

        public IChangeRecord ChangeRecord
        {
            get => _changeRecord;
            set
            {
                if (Equals(_changeRecord, value)) return;
                _changeRecord = value;
                RefreshProperty(nameof(ChangeRecord));
            }
        }

        public bool IsCloudProperty => true;

        /// <summary>
        /// Most getters read CloudProperty directly, so replacing it notifies every dependent name
        /// listed below.
        /// </summary>
        public CloudProperty CloudProperty
        {
            get => _cloudProperty;
            set
            {
                if (Equals(_cloudProperty, value)) return;
                _cloudProperty = value;
                RefreshProperty(nameof(GuardianPropertyRepresentation));
                RefreshProperty(nameof(MainPropertyAndAssociatedPropertyOrdering));
                RefreshProperty(nameof(QualifiedNamesakeCaption));
                RefreshProperty(nameof(HasGuardianParameter));
                RefreshProperty(nameof(SystemFamilyName));
                RefreshProperty(nameof(Name));
                RefreshProperty(nameof(PropertyName));
                RefreshProperty(nameof(PropertyColumnName));
                RefreshProperty(nameof(IsSyncable));
                RefreshProperty(nameof(IsSyncableOperationGoingOn));
                RefreshProperty(nameof(MatchingNames));
                RefreshProperty(nameof(LastModifiedBy));
                RefreshProperty(nameof(LastModifiedDate));
                RefreshProperty(nameof(LastModifiedFriendlyDate));
                RefreshProperty(nameof(HostOrientationString));
                RefreshProperty(nameof(IsLeafLevelPropertyItem));
                RefreshProperty(nameof(IsScannableForUsage));
                RefreshProperty(nameof(IsScannableForDependents));
                RefreshProperty(nameof(ElementIdWrapper));
                RefreshProperty(nameof(PropertyUnit));
                RefreshProperty(nameof(CloudProperty));
            }
        }

        public bool AllowThisTime
        {
            get => _allowThisTime;
            set
            {
                if (_allowThisTime == value) return;
                _allowThisTime = value;
                // AllowThisTime feeds CanMappingBeRemoved and MappingDestination, so those are
                // re-read as well.
                RefreshProperty(nameof(CanMappingBeRemoved));
                RefreshProperty(nameof(AllowThisTime));
                RefreshProperty(nameof(IsAllowThisTimeOnly));
                RefreshProperty(nameof(MappingDestination));
            }
        }

        public RevitFamilyWrapper RevitFamilyWrapper
        {
            get => _revitFamilyWrapper;
            set
            {
                if (Equals(_revitFamilyWrapper, value)) return;
                _revitFamilyWrapper = value;
                RefreshProperty(nameof(RevitFamilyWrapper));
            }
        }

        public bool IsAllowThisTimeOnly => EntityBehavior.IsAllowThisTimeOnly;

        #endregion

        #region Visible

        /// <summary>
        /// Reading it may first complete lazy initialization of the cloud property, so callers
        /// receive the same CloudProperty object after any missing detail data has been filled in.
        /// </summary>
        public CloudProperty GuardianPropertyRepresentation
        {
            get
            {
                EnsureGuardianPropertyRepresentationInitialized();
                return CloudProperty;
            }
            set
            {
                // The comparison uses the getter, so it can trigger lazy initialization before the
                // assignment. The CloudProperty setter then raises its own wider set of
                // notifications.
                if (Equals(GuardianPropertyRepresentation, value)) return;
                CloudProperty = value;
                RefreshProperty(nameof(MainPropertyAndAssociatedPropertyOrdering));
                RefreshProperty(nameof(QualifiedNamesakeCaption));
                RefreshProperty(nameof(HasGuardianParameter));
                RefreshProperty(nameof(SystemFamilyName));
                RefreshProperty(nameof(GuardianPropertyRepresentation));
            }
        }

        public void EnsureGuardianPropertyRepresentationInitialized()
        {
            try
            {
                // Initialization runs for line styles or view filters whose PropertyAssociations
                // are still null, and for fill patterns on every call.
                if ((PropertyType == MelreNix.Model.PropertyType.LineStyle && CloudProperty?.LineStyleDetails?.PropertyAssociations == null)
                    || (PropertyType == MelreNix.Model.PropertyType.ViewFilter && CloudProperty?.ViewFilterDetails?.PropertyAssociations == null)
                    || PropertyType == MelreNix.Model.PropertyType.FillPattern)
                {
                    var documentEntityManager = CloudDEM;
                    GuardianPropertyFactory.InitializePropertyType(CloudProperty, documentEntityManager, null);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a dialog and swallowed, so the getter still returns the
                // possibly uninitialized CloudProperty.
                ex.ShowGuardianExceptionDialog(null);
            }
        }

        public override bool Visible
        {
            // With the global switch off, TemporaryVisible has no effect.
            get => Global_TemporaryVisbilityOn ? base.Visible && TemporaryVisible : base.Visible;
        }

        /// <summary>
        /// The representation and the values computed from it depend on CloudDEM, so those names
        /// are re-notified along with the manager.
        /// </summary>
        public override DocumentEntityManagerBase DocumentEntityManager
        {
            get => _documentEntityManager;
            set
            {
                if (Equals(_documentEntityManager, value)) return;
                _documentEntityManager = value;
                RefreshProperty(nameof(CloudDEM));
                RefreshProperty(nameof(GuardianPropertyRepresentation));
                RefreshProperty(nameof(MainPropertyAndAssociatedPropertyOrdering));
                RefreshProperty(nameof(QualifiedNamesakeCaption));
                RefreshProperty(nameof(HasGuardianParameter));
                RefreshProperty(nameof(SystemFamilyName));
                RefreshProperty(nameof(DocumentEntityManager));
            }
        }

        /// <summary>
        /// Only shared parameters with a guid show an annotation: a shortened guid as text and the
        /// full guid as tooltip. Every other type gets an empty string.
        /// </summary>
        public override string CaptionAnnotation => PropertyType == MelreNix.Model.PropertyType.SharedParameter && !string.IsNullOrEmpty(UPI.SharedParameterGuid) ? RevitUtils.SharedParams.GetShortGuid(UPI.SharedParameterGuid) : string.Empty;

        public override string CaptionAnnotationTooltip => PropertyType == MelreNix.Model.PropertyType.SharedParameter && !string.IsNullOrEmpty(UPI.SharedParameterGuid) ? UPI.SharedParameterGuid ?? "" : string.Empty;

        #endregion

        #region IMappableItem

        /// <summary>
        /// Replacing the container first detaches the handler from the old one, so the old
        /// container no longer forwards changes. The incoming value is cast with "as", so only
        /// MappingContainer instances are kept.
        /// </summary>
        public IMappingContainer MappingContainer
        {
            get => _mappingContainer;
            set
            {
                if (Equals(_mappingContainer, value)) return;

                var mc = value as MappingContainer;
                if (_mappingContainer != null) _mappingContainer.PropertyChanged -= MappingContainer_PropertyChanged;
                _mappingContainer = mc;
                RefreshProperty(nameof(HasDBDefinedMapping));
                RefreshProperty(nameof(CanToggleCleanup));
                RefreshProperty(nameof(IsMapped));
                RefreshProperty(nameof(CanMappingBeRemoved));
                RefreshProperty(nameof(IsProcessable));
                RefreshProperty(nameof(HasProcessingPayload));
                RefreshProperty(nameof(IsCleanupMapping));
                RefreshProperty(nameof(IsExistingAndUnchangedMapping));
                RefreshProperty(nameof(IsExistingAndUnchangedCleanup));
                RefreshProperty(nameof(MappingContainer));

                if (value == null)
                {
                    if (_mappingContainer != null)
                    {
                        _mappingContainer.PropertyChanged -= MappingContainer_PropertyChanged;
                    }
                    _mappingContainer = mc;
                    RefreshProperty(nameof(HasDBDefinedMapping));
                    RefreshProperty(nameof(CanToggleCleanup));
                    RefreshProperty(nameof(IsMapped));
                    RefreshProperty(nameof(CanMappingBeRemoved));
                    RefreshProperty(nameof(IsProcessable));
                    RefreshProperty(nameof(HasProcessingPayload));
                    RefreshProperty(nameof(IsCleanupMapping));
                    RefreshProperty(nameof(IsExistingAndUnchangedMapping));
                    RefreshProperty(nameof(IsExistingAndUnchangedCleanup));
                    RefreshProperty(nameof(MappingContainer));
                }
                else
                {
                    if (_mappingContainer != null)
                    {
                        _mappingContainer.PropertyChanged -= MappingContainer_PropertyChanged;
                    }
                    _mappingContainer = mc;
                    RefreshProperty(nameof(HasDBDefinedMapping));
                    RefreshProperty(nameof(CanToggleCleanup));
                    RefreshProperty(nameof(IsMapped));
                    RefreshProperty(nameof(CanMappingBeRemoved));
                    RefreshProperty(nameof(IsProcessable));
                    RefreshProperty(nameof(HasProcessingPayload));
                    RefreshProperty(nameof(IsCleanupMapping));
                    RefreshProperty(nameof(IsExistingAndUnchangedMapping));
                    RefreshProperty(nameof(IsExistingAndUnchangedCleanup));
                    RefreshProperty(nameof(MappingContainer));
                    // Only a non-null new container is subscribed. Its property changes are then
                    // forwarded to EntityBehavior.
                    _mappingContainer.PropertyChanged += MappingContainer_PropertyChanged;
                }
                // Runs after the new container is stored and subscribed, so EntityBehavior sees
                // the final state.
                ProcessMappingChanged();
            }
        }

        private void MappingContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes only the changed property name to the entity behavior.
            EntityBehavior?.MappingContainer_PropertyChanged(sender, e.PropertyName);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finishing steps that need PropertyType and UPI in place, which is why Create calls this
        /// after the initializer runs.
        /// </summary>
        private void PostCreationDecoration()
        {
            if (IsSyncable)
            {
                EnsureSyncCookieGuid(GuardianContext.WorkspaceInfo?.WorkspaceGuid);
            }

            // Built-in category items and solid fill patterns are marked as not deletable.
            // CanBeMappedForTransitive later refuses these items.
            if (IsBuiltInCategotyItem || UPI?.FillPatternIsSolid == true)
            {
                IsHardUsed_CannotDelete = true;
            }
        }

        private void ProcessMappingChanged()
        {
            EntityBehavior?.ProcessMappingChanged();
        }

        #endregion

        #region Properties

        public virtual string MappingDestination => EntityBehavior.MappingDestination;

        /// <summary>
        /// A mapping counts as stored in the database only when its id is positive. A missing
        /// container, missing info or an id of 0 all give false.
        /// </summary>
        protected bool HasDBDefinedMapping => (MappingContainer?.MappingInfo?.MappingId ?? 0) > 0;

        public int? original_MappingId
        {
            get => _original_MappingId;
            set
            {
                // The original_* setters only record the snapshot. Only the source identifier also
                // re-notifies CanMappingBeRemoved, because that getter reads it.
                if (Nullable.Equals(_original_MappingId, value)) return;
                _original_MappingId = value;
                RefreshProperty(nameof(original_MappingId));
            }
        }

        public PropertyIdentifier original_SourcePropertyIdentifier
        {
            get => _original_SourcePropertyIdentifier;
            set
            {
                if (Equals(_original_SourcePropertyIdentifier, value)) return;
                _original_SourcePropertyIdentifier = value;
                RefreshProperty(nameof(CanMappingBeRemoved));
                RefreshProperty(nameof(original_SourcePropertyIdentifier));
            }
        }

        public PropertyIdentifier original_DestinationPropertyIdentifier
        {
            get => _original_DestinationPropertyIdentifier;
            set
            {
                if (Equals(_original_DestinationPropertyIdentifier, value)) return;
                _original_DestinationPropertyIdentifier = value;
                RefreshProperty(nameof(original_DestinationPropertyIdentifier));
            }
        }

        public int? original_ActionType
        {
            get => _original_ActionType;
            set
            {
                if (Nullable.Equals(_original_ActionType, value)) return;
                _original_ActionType = value;
                RefreshProperty(nameof(original_ActionType));
            }
        }

        public string original_ModifiedFriendlyDate
        {
            get => _original_ModifiedFriendlyDate;
            set
            {
                if (string.Equals(_original_ModifiedFriendlyDate, value)) return;
                _original_ModifiedFriendlyDate = value;
                RefreshProperty(nameof(original_ModifiedFriendlyDate));
            }
        }

        public string original_ModifiedBy
        {
            get => _original_ModifiedBy;
            set
            {
                if (string.Equals(_original_ModifiedBy, value)) return;
                _original_ModifiedBy = value;
                RefreshProperty(nameof(original_ModifiedBy));
            }
        }

        public bool? original_IsDeleted
        {
            get => _original_IsDeleted;
            set
            {
                if (Nullable.Equals(_original_IsDeleted, value)) return;
                _original_IsDeleted = value;
                RefreshProperty(nameof(original_IsDeleted));
            }
        }

        public List<string> NamesakeList
        {
            get => _namesakeList;
            set
            {
                if (Equals(_namesakeList, value)) return;
                _namesakeList = value;
                RefreshProperty(nameof(NamesakeList));
            }
        }

        /// <summary>
        /// A mapping can be removed when one exists, or when a one-time allowance has a recorded
        /// source identifier.
        /// </summary>
        public override bool CanMappingBeRemoved => IsMapped || (AllowThisTime && original_SourcePropertyIdentifier != null);

        /// <summary>
        /// Cleanup can be toggled only on mappings whose property type is SharedParameter.
        /// </summary>
        public override bool CanToggleCleanup => MappingContainer?.MappingInfo?.MappingPropertyType == MelreNix.Model.PropertyType.SharedParameter;

        public override bool IsMapped => MappingContainer != null;

        /// <summary>
        /// Same rule as HasProcessingPayload: either a mapping or an extra payload.
        /// </summary>
        public override bool IsProcessable => IsMapped || AdditionalProcessingPayload != null;

        #endregion

        public UniversalPropertyInfo UPI => UniversalPropertyInfo;

        /// <summary>
        /// The setter is private. Outside code changes the info through ReplaceUPI, which also
        /// resets dependent caches.
        /// </summary>
        public UniversalPropertyInfo UniversalPropertyInfo
        {
            get => _universalPropertyInfo;
            private set
            {
                if (Equals(_universalPropertyInfo, value)) return;
                _universalPropertyInfo = value;
                RefreshProperty(nameof(UPI));
                RefreshProperty(nameof(ElementIDWrapper));
                //Update dependent properties
                RefreshProperty(nameof(MainPropertyAndAssociatedPropertyHeader));
                RefreshProperty(nameof(QualifiedNamesakeCaption));
                RefreshProperty(nameof(CaptionAnnotation));
                RefreshProperty(nameof(CaptionAnnotationTooltip));
                RefreshProperty(nameof(HasValidPropertyName));
                RefreshProperty(nameof(PropertyUnit));
                RefreshProperty(nameof(IsBuiltInCategotyItem));
                RefreshProperty(nameof(IsAlwaysShowLinked));
                RefreshProperty(nameof(UniversalPropertyInfo));
            }
        }

        #region IMappableItem

        public override bool IsCleanupMapping => MappingContainer?.IsCleanupMapping ?? false;

        #endregion

        #region INamedItem

        /// <summary>
        /// Null-safe at every step, and trimmed. A missing PropertyBasicInfo gives null.
        /// </summary>
        public override string Name => CloudProperty?.PropertyBasicInfo?.PropertyName?.Trim();

        public override string Description
        {
            get
            {
                // Reading Description has a side effect: an empty description clears
                // DescriptionTooltip, and the tooltip is re-notified on every read.
                var desc = EntityBehavior.GetEntityDescription();
                if (string.IsNullOrEmpty(desc)) DescriptionTooltip = null;
                RefreshProperty(nameof(DescriptionTooltip));
                return desc;
            }
        }

        #endregion

        public bool IsValidRevitObject => true;

        /// <summary>
        /// One-time mappings never count as existing and unchanged. The cleanup variant below skips
        /// that check and compares against the original values whenever MappingInfo exists.
        /// </summary>
        public bool IsExistingAndUnchangedMapping
        {
            get
            {
                if (MappingContainer?.MappingInfo != null)
                {
                    if (MappingContainer.IsOneTimeMapping) return false;
                    return AreMappingValuesSameAsOriginal();
                }
                return false;
            }
        }

        public bool IsExistingAndUnchangedCleanup => (MappingContainer?.MappingInfo != null) ? AreMappingValuesSameAsOriginal() : false;

        /// <summary>
        /// Walks up the Parent chain to the nearest concrete property-type group. Returns null if
        /// none is found before the root.
        /// </summary>
        public IConcretePropertyTypeGroupItem GetParentConcretePropertyTypeGroupItem()
        {
            IPropertyBaseItem retVal = Parent;
            while (retVal != null && !(retVal is IConcretePropertyTypeGroupItem))
            {
                retVal = retVal.Parent;
            }

            return retVal as IConcretePropertyTypeGroupItem;
        }

        /// <summary>
        /// Resolves the cloud document from the wrapper and defers to the static overload. A null
        /// wrapper passes a null document.
        /// </summary>
        public PropertyIdentity GetPropertyIdentityForEntity(IDocumentWrapper documentWrapper)
        {
            return GetPropertyIdentityForEntity(documentWrapper?.GetCloudDocument(), this);
        }

        /// <summary>
        /// Case-insensitive substring match on Caption, done by lower-casing both sides, and only
        /// for the listed property types. For example, "dash" matches the caption "Dash 1". A null
        /// or empty search text, or an unlisted type, gives false.
        /// </summary>
        public bool SearchInPropertyName(string searchText, bool keepEmptyPropertyItemParents = true)
        {
            if (PropertyType != null && !string.IsNullOrEmpty(searchText))
            {
                searchText = searchText.ToLower();

                switch (PropertyType.Value)
                {
                    case MelreNix.Model.PropertyType.SystemFamily:
                    case MelreNix.Model.PropertyType.SharedParameter:
                    case MelreNix.Model.PropertyType.Material:
                    case MelreNix.Model.PropertyType.FillPattern:
                    case MelreNix.Model.PropertyType.LinePattern:
                    case MelreNix.Model.PropertyType.ViewTemplate:
                    case MelreNix.Model.PropertyType.ViewFilter:
                    case MelreNix.Model.PropertyType.LoadClassification:
                    case MelreNix.Model.PropertyType.ProjectParameter:
                    case MelreNix.Model.PropertyType.LineStyle:
                        return Caption?.ToLower()?.Contains(searchText) == true;
                }
            }
            return false;
        }

        /// <summary>
        /// When the record's mapping was processed and the entity was a rename candidate with
        /// destination info, the match is checked against the mapping destination identity.
        /// Otherwise it uses the element identity recorded in the change record.
        /// </summary>
        public bool MatchesWithChangeRecord(CloudPropertyChangeRecordV2 cr)
        {
            if (cr == null) return false;
            if (cr?.IsMappingProcessed == true)
            {
                if (cr.MappingState?.DestinationPIInfo != null && cr?.MappingState?.WasRenameCandidate == true)
                {
                    return MatchesWithChangeRecord(cr.MappingState.GetDestinationPI(cr?.PI), cr?.PI?.CloudPropertyGuid);
                }
            }

            return MatchesWithChangeRecord(cr?.ElementPIInfo, cr?.PI?.CloudPropertyGuid);
        }
        private bool MatchesWithChangeRecord(PropertyIdentity elementPIInfo, string cloudPropertyGuid)
        {
            // The type must match the record, except that a line style also accepts Subcategory
            // records. Among the types listed below, a match then needs equal cloud property
            // guids. Material, view template and other types never match.
            if (PropertyType != null && elementPIInfo?.PropertyType != null && ((int)PropertyType == elementPIInfo.PropertyType || (PropertyType == MelreNix.Model.PropertyType.LineStyle && elementPIInfo.PropertyType == (int)MelreNix.Model.PropertyType.Subcategory)))
            {
                switch (PropertyType)
                {
                    case MelreNix.Model.PropertyType.SystemFamily:
                    case MelreNix.Model.PropertyType.SharedParameter:
                    case MelreNix.Model.PropertyType.FillPattern:
                    case MelreNix.Model.PropertyType.LinePattern:
                    case MelreNix.Model.PropertyType.ViewFilter:
                    case MelreNix.Model.PropertyType.ProjectParameter:
                    case MelreNix.Model.PropertyType.LineStyle:
                        return string.Equals(cloudPropertyGuid, CloudProperty?.CloudPropertyGuid);
                }
            }
            return false;
        }

        /// <summary>
        /// Order matters: install the new info, drop cached previews so they re-render, reset sync
        /// state, re-apply the session mapping, then refresh every binding. A null argument changes
        /// nothing.
        /// </summary>
        public void ReplaceUPI(UniversalPropertyInfo newUPI, bool propagateUPIReplacement = true)
        {
            if (newUPI != null)
            {
                UniversalPropertyInfo = newUPI;
                ResetPreviewImages();
                ResetSyncItems();
                RefreshUpdatedItemMapping(GPM);
                RefreshAllProperties();
            }
        }

        /// <summary>
        /// Clears the current mapping and then re-applies the session mapset to this single item
        /// through its concrete type group. Without a manager or mapset the existing mapping is
        /// left untouched.
        /// </summary>
        public void RefreshUpdatedItemMapping(GuardianPropertyManager guardianPropertyManager)
        {
            IPropertyItem item = this;
            var mapper = guardianPropertyManager?.SessionMappingSet;
            if (item.EnsureIsValidItem() && mapper != null)
            {
                item.MappingContainer = null;
                var pt = item.GetParentConcretePropertyTypeGroupItem();
                if (pt != null)
                {
                    var items = new List<IPropertyItem>() { item };
                    pt.ApplyMappingFromMapset(mapper, true, items);
                }
            }
        }

        public int? PropertyUsageCount => UsageDetails?.PropertyUsageCount;

        public void PropertyItemUsageUpdated(Soap.RevitKnowledgebase.RelationDetailSet relationDetailSet)
        {
            UsageDetails.UpdateUsageDetails(relationDetailSet);
        }

        /// <summary>
        /// Builds an identifier from the cloud property and its type, then copies it into a new
        /// PropertyIdentity along with element-specific extras. Returns null when no identifier can
        /// be created.
        /// </summary>
        internal static PropertyIdentity GetPropertyIdentityForEntity(CloudDocument document, CloudEntity entity)
        {
            var retPI = new PropertyIdentity();
            var destinationPI = PropertyIdentifier.CreatePropertyIdentifier(entity.CloudProperty, entity?.PropertyType.Value);
            if (destinationPI != null)
            {
                retPI.AcquireValues(destinationPI);
                retPI.AcquireAdditionalElementSpecificProperties(entity);
                return retPI;
            }
            return null;
        }

        #region INamedAlias

        public List<IPropertyIdWrapper> DuplicateElementIds
        {
            get => _duplicateElementIds;
            set
            {
                if (Equals(_duplicateElementIds, value)) return;
                _duplicateElementIds = value;
                RefreshProperty(nameof(DuplicateElementIds));
            }
        }

        public DuplicatePropertyItemSet DuplicatePropertyItemSet
        {
            get => _duplicatePropertyItemSet;
            set
            {
                if (Equals(_duplicatePropertyItemSet, value)) return;
                _duplicatePropertyItemSet = value;
                RefreshProperty(nameof(DuplicatePropertyItemSet));
                RefreshProperty(nameof(DuplicatePropertyItemSet));
            }
        }

        #endregion

        public bool AreMappingValuesSameAsOriginal() => RevitEntity.AreMappingValuesSameAsOriginal(this);

        /// <summary>
        /// A whitespace-only name is treated as absent, so the identifier keeps the property's own
        /// name.
        /// </summary>
        public PropertyIdentifier CreatePropertyIdentifier(string newItemName = null)
        {
            if (!string.IsNullOrWhiteSpace(newItemName))
            {
                return PropertyIdentifier.CreatePropertyIdentifier(CloudProperty, PropertyType, newItemName);
            }

            return PropertyIdentifier.CreatePropertyIdentifier(CloudProperty, PropertyType);
        }

        /// <summary>
        /// Both RemoveMapping overloads are no-ops when the entity has no Context, because the
        /// manager comes from it.
        /// </summary>
        public void RemoveMapping(bool withoutSettingDeleteFlag, bool resetCheckState, bool propagating)
        {
            if(Context != null)
            {
                MappingBehavior.RemoveMapping(Context.GuardianPropertyManager, withoutSettingDeleteFlag, resetCheckState, propagating);
            }
        }

        public void RemoveMapping(IList<MappingInfo> mappingList, bool keepInMappings, bool propagating)
        {
            if (Context != null)
            {
                MappingBehavior.RemoveMapping(Context.GuardianPropertyManager, mappingList, keepInMappings, propagating);
            }
        }

        #region IChangeSynchronizable

        /// <summary>
        /// Only runs when both a change record and a mapping exist. MappingState is replaced by a
        /// fresh instance on every call, so no values from an earlier call survive.
        /// </summary>
        public void UpdateChangeRecord_MappingInfo(bool isMappingBeingProcessed)
        {
            if (ChangeRecord != null && IsMapped)
            {
                ChangeRecord.IsMappingProcessed = isMappingBeingProcessed;

                ChangeRecord.MappingState = new MappingStateV2();
                if (MappingContainer.MappingInfo?.DestinationPropertyIdentifier != null)
                {
                    var pi = MappingContainer.MappingInfo?.DestinationPropertyIdentifier;
                    // The destination identifier is copied field by field into a PropertyIdentity
                    // before it is stored in the mapping state.
                    var piInfo = new Soap.Models.PropertyIdentity()
                    {
                        ItemForgeTypeId = pi.ItemForgeTypeId,
                        ItemName = pi.ItemName,
                        ParentName = pi.ParentName,
                        PropertyType = pi.PropertyType,
                        CategoryId = pi.CategoryId,
                        CloudPropertyGuid = pi.CloudPropertyGuid
                    };
                    ChangeRecord.MappingState.SetDestinationPI(piInfo);
                }

                // A null mapping id is stored as 0.
                ChangeRecord.MappingState.EntityDBMappingId = MappingContainer.MappingId ?? 0;
                ChangeRecord.MappingState.OneTimeMapping = MappingContainer.IsOneTimeMapping;
                ChangeRecord.MappingState.ActionType = MappingContainer.MappingInfo?.ActionType;
                ChangeRecord.MappingState.WasRenameCandidate = MappingContainer.IsRenameCandidate;
                ChangeRecord.MappingState.IsExistingAndUnchangedMapping = IsExistingAndUnchangedMapping;
            }
        }

        #endregion

        #region IProcessableBehavior

        public override bool CanBeMappedForCleanup()
        {
            return true;
        }

        public override bool CanBeMappedForTransitive()
        {
            var property = this;
            // Transitive mapping needs the configuration to permit this type and info, and the
            // item must not be flagged as undeletable by PostCreationDecoration.
            if (MappingConfiguration.Instance.CanMap(property?.PropertyType, property?.UPI))
            {
                var retVal = true;
                if (property.IsHardUsed_CannotDelete) retVal = false;
                return retVal;
            }
            return false;
        }

        #endregion

        public override void OrderDependencies()
        {

        }

        #region IHistoryItem

        public void RefreshDescriptionProperties()
        {
            RefreshProperty(nameof(Description));
            RefreshProperty(nameof(DescriptionTooltip));
        }

        /// <summary>
        /// Cloud entities have no Revit element or category, so both lookups return null. The cloud
        /// property guid serves as the unique id instead.
        /// </summary>
        public ElementId GetElementOrCategoryId() => null;

        public string GetElementOrCategoryUniqueId() => null;

        public string GetCloudPropertyUniqueId() => CloudProperty?.CloudPropertyGuid;

        /// <summary>
        /// Resolves each duplicate's cloud property guid through the cloud document and drops ids
        /// that no longer resolve. Returns null when there are no duplicate ids or no cloud
        /// document. Context must be set.
        /// </summary>
        public List<object> GetDuplicateElementOrCategories()
        {
            if (DuplicateElementIds != null)
            {
                var doc = Context.DocumentEntityManager.DocumentWrapper.GetCloudDocument();
                if (doc != null) return DuplicateElementIds.Select(y => doc.GetCloudPropertyById(y.CloudPropertyGuid)).Where(x => x != null).Cast<object>().ToList();
            }
            return null;
        }

        #endregion


        /// <summary>
        /// Created on first use. Every mapping operation in this class goes through it.
        /// </summary>
        private IEntityMappingBehavior MappingBehavior
        {
            get
            {
                if (_mappingBehavior == null)
                {
                    _mappingBehavior = new StandardEntityMappingBehavior(this);
                }
                return _mappingBehavior;
            }
        }

        public List<IChangeset> ElementChangesets
        {
            get => _elementChangesets;
            set
            {
                if (Equals(_elementChangesets, value)) return;
                _elementChangesets = value;
                RefreshProperty(nameof(ElementChangesets));
            }
        }

        /// <summary>
        /// These three come straight from PropertyBasicInfo.
        /// UpdateLastModifiedDateAndByFromChangesets overwrites the name and date there.
        /// </summary>
        public string LastModifiedBy
        {
            get => CloudProperty?.PropertyBasicInfo?.ModifedBy;
        }

        public DateTime? LastModifiedDate
        {
            get => CloudProperty?.PropertyBasicInfo?.ModifiedDateUtc;
        }

        public string LastModifiedFriendlyDate
        {
            get => CloudProperty?.PropertyBasicInfo?.FriendlyModifiedDate;
        }

        public string HostOrientationString => CloudProperty?.FillPatternDetails?.HostOrientationString;

        /// <summary>
        /// A cloud entity has no Revit counterpart for these members.
        /// </summary>
        public Element RevitElement => null; 
        public Autodesk.Revit.DB.Category RevitCategory => null;
        public object RevitElementOrCategory => null;

        public bool IsBuiltInCategotyItem => UniversalPropertyInfo.IsBuiltInCategory;

        /// <summary>
        /// Built-in category items and shared parameters are always shown as linked.
        /// </summary>
        public bool IsAlwaysShowLinked => IsBuiltInCategotyItem ? true : PropertyType == MelreNix.Model.PropertyType.SharedParameter;

        public bool IsDuplicateDetectable => true;

        /// <summary>
        /// Any entity that has a cloud property is a leaf, and leaves are the items scanned for
        /// usage and dependents.
        /// </summary>
        public bool IsLeafLevelPropertyItem => CloudProperty != null;
        public bool IsScannableForUsage => IsLeafLevelPropertyItem;
        public bool IsScannableForDependents => IsLeafLevelPropertyItem;
        public bool HasGuardianParameter => GuardianPropertyRepresentation?.ParameterCollection?.Any() == true;

        #region ISyncbale

        /// <summary>
        /// Every name except the resource NoPattern name is syncable, a null name included.
        /// </summary>
        public bool IsSyncable => (Name != Soap.Properties.Resources.NoPattern);

        public bool IsSyncablePopulated
        {
            get => _isSyncablePopulated;
            set
            {
                if (_isSyncablePopulated == value) return;
                _isSyncablePopulated = value;
                RefreshProperty(nameof(IsSyncableOperationGoingOn));
                RefreshProperty(nameof(IsSyncablePopulated));
            }
        }

        /// <summary>
        /// Busy indicator. It is true only when the item is syncable, a sync data provider exists,
        /// and either population is pending or a sync attempt is running. For example, a populated
        /// item with no attempt in progress gives false.
        /// </summary>
        public bool IsSyncableOperationGoingOn => IsSyncable && (!IsSyncablePopulated || SyncAttemptInProcess) && Context?.GuardianPropertyManager?.SyncDataProvider != null;

        /// <summary>
        /// A linked item always has a match. An unlinked item needs at least one duplicate
        /// counterpart and an identical same-name counterpart.
        /// </summary>
        public bool IsMatchPresent => !IsLinked ? ((DuplicateCounterpartItems?.Any() == true) && IsCounterpartWithSameNameAlsoIdentical) : true;

        public bool IsDestinationMatchPresent
        {
            get => _isDestinationMatchPresent;
            set
            {
                if (_isDestinationMatchPresent == value) return;
                _isDestinationMatchPresent = value;
                RefreshProperty(nameof(IsDestinationMatchPresent));
            }
        }

        public bool IsLinked => CounterpartSyncableItem != null;

        public bool IsInSync
        {
            get => _isInSync;
            private set
            {
                if (_isInSync == value) return;
                _isInSync = value;
                RefreshProperty(nameof(IsInSync));
                RefreshProperty(nameof(IsInSync));
            }
        }

        public bool IsNotInSync_NameMismatch
        {
            get => _isNotInSync_NameMismatch;
            private set
            {
                if (_isNotInSync_NameMismatch == value) return;
                _isNotInSync_NameMismatch = value;
                RefreshProperty(nameof(IsNotInSync_NameMismatch));
            }
        }

        public bool IsNotInSync_ContentMismatch
        {
            get => _isNotInSync_ContentMismatch;
            private set
            {
                if (_isNotInSync_ContentMismatch == value) return;
                _isNotInSync_ContentMismatch = value;
                RefreshProperty(nameof(IsNotInSync_ContentMismatch));
            }
        }

        /// <summary>
        /// Recomputes the sync flags. For example, with a counterpart set, a name match and a
        /// content mismatch, the result is IsInSync false and only the content-mismatch flag set. A
        /// proposed link never counts as in sync. Passing resetSyncCounterpartItem false keeps the
        /// previous counterpart.
        /// </summary>
        public void Set_IsInSync(IPropertyItem counterpartItem, bool isNameMatch, bool isContentMatch, bool isProposedLink = false, bool resetSyncCounterpartItem = true)
        {
            if (resetSyncCounterpartItem) CounterpartSyncableItem = counterpartItem;
            IsNotInSync_NameMismatch = !isNameMatch;
            IsNotInSync_ContentMismatch = !isContentMatch;
            IsInSync = (CounterpartSyncableItem != null) && !IsNotInSync_NameMismatch && !IsNotInSync_ContentMismatch && !isProposedLink;
        }

        public IPropertyItem CounterpartSyncableItem
        {
            get => _counterpartSyncableItem;
            set
            {
                if (Equals(_counterpartSyncableItem, value)) return;
                _counterpartSyncableItem = value;
                RefreshProperty(nameof(IsLinked));
                RefreshProperty(nameof(IsMatchPresent));
                RefreshProperty(nameof(MatchingNames));
                RefreshProperty(nameof(CounterpartSyncableItem));
            }
        }

        public List<IPropertyItem> DuplicateCounterpartItems
        {
            get => _duplicateCounterpartItems;
            set
            {
                if (Equals(_duplicateCounterpartItems, value)) return;
                _duplicateCounterpartItems = value;
                RefreshProperty(nameof(IsMatchPresent));
                RefreshProperty(nameof(MatchingNames));
                RefreshProperty(nameof(DuplicateCounterpartItems));
            }
        }

        public IPropertyItem CounterpartWithSameName
        {
            get => _counterpartWithSameName;
            set
            {
                if (Equals(_counterpartWithSameName, value)) return;
                _counterpartWithSameName = value;
                RefreshProperty(nameof(CounterpartWithSameName));
            }
        }

        public bool IsCounterpartWithSameNameAlsoIdentical
        {
            get => _isCounterpartWithSameNameAlsoIdentical;
            set
            {
                if (_isCounterpartWithSameNameAlsoIdentical == value) return;
                _isCounterpartWithSameNameAlsoIdentical = value;
                RefreshProperty(nameof(IsMatchPresent));
                RefreshProperty(nameof(IsCounterpartWithSameNameAlsoIdentical));
            }
        }

        #region Matching

        /// <summary>
        /// Text listing counterpart names that differ from this item's name.
        /// </summary>
        public string MatchingNames
        {
            get
            {
                string retStr = null;

                if (CounterpartSyncableItem != null)
                {
                    // For a linked item, the counterpart's name is shown only when it differs
                    // exactly, case included, from Name.
                    if (!Name.Equals(CounterpartSyncableItem?.Name))
                    {
                        retStr = CounterpartSyncableItem.Name;
                    }
                }
                else if (DuplicateCounterpartItems != null)
                {
                    var syncNames = new List<string>();
                    foreach (var ca in DuplicateCounterpartItems)
                    {
                        var name = ca?.Name;
                        if (!string.IsNullOrEmpty(name)) syncNames.Add(name);
                    }

                    // A single duplicate with the same name shows nothing. Otherwise names are
                    // sorted and joined, so duplicates "C" and "B" on item "A" give "B, C". An
                    // empty list yields null.
                    if (syncNames.Count == 1 && string.Equals(Name, syncNames.FirstOrDefault()))
                    {
                        retStr = null;
                    }
                    else if (syncNames != null && syncNames.Any())
                    {
                        syncNames = syncNames.OrderBy(x => x).ToList();
                        retStr = string.Join(", ", syncNames);
                    }
                }
                return retStr;
            }
        }

        #endregion

        #region Model Elements Changesets History Data Structures

        public bool IsElementChangesetsBeingFetched
        {
            get => _isElementChangsetsBeingFetched;
            set
            {
                if (_isElementChangsetsBeingFetched == value) return;
                _isElementChangsetsBeingFetched = value;
                RefreshProperty(nameof(IsElementChangesetsBeingFetched));
            }
        }

        public bool InMemoryCHAcquired
        {
            get => _inMemoryCHAcquired;
            set
            {
                if (_inMemoryCHAcquired == value) return;
                _inMemoryCHAcquired = value;
                RefreshProperty(nameof(InMemoryCHAcquired));
            }
        }

        #endregion


        /// <summary>
        /// Built once from the cloud property guid and cached in _elementIdWrapper.
        /// </summary>
        public IPropertyIdWrapper ElementIdWrapper
        {
            get
            {
                if (_elementIdWrapper == null)
                {
                    _elementIdWrapper = new ElementIdWrapper(GetCloudPropertyUniqueId());
                }
                return _elementIdWrapper;
            }
        }

        public bool IsPreviewable => EntityBehavior.IsPreviewable;

        /// <summary>
        /// Starts a background render when no image is cached and none is running. Until it
        /// finishes, a transparent placeholder of the size from GetePreviewImageDims is returned.
        /// When the render completes it notifies PreviewImage so bindings read again.
        /// </summary>
        public Bitmap PreviewImage
        {
            get
            {
                if (_previewImage == null && !_previewBeingRendered && IsPreviewable)
                    Task.Run(() => getPreviewImageAsync());

                if (_previewImage == null)
                {
                    var tup = GetePreviewImageDims();
                    return PropertyPreviewManager.GenerateTransparentBitmap(tup.Item1, tup.Item2);
                }
                else
                {
                    return _previewImage;
                }
            }

            private set
            {
                if (Equals(_previewImage, value)) return;
                _previewImage = value;
                RefreshProperty(nameof(PreviewImage));
            }
        }

        /// <summary>
        /// Placeholder sizes as width × height: 109×14 by default (shared parameters and materials
        /// included), 109×62 for fill patterns and system families, 242×14 for line patterns and
        /// 242×18 for line styles.
        /// </summary>
        private Tuple<int, int> GetePreviewImageDims()
        {
            var height = 14;
            var width = 109;
            switch (PropertyType)
            {
                case MelreNix.Model.PropertyType.SharedParameter:
                case MelreNix.Model.PropertyType.Material:
                    break;
                case MelreNix.Model.PropertyType.FillPattern:
                    width = 109; height = 62;
                    break;
                case MelreNix.Model.PropertyType.LinePattern:
                    width = 242; height = 14;
                    break;
                case MelreNix.Model.PropertyType.SystemFamily:
                    width = 109; height = 62;
                    break;
                case MelreNix.Model.PropertyType.LineStyle:
                    width = 242; height = 18;
                    break;
                default:
                    break;
            }

            return new Tuple<int, int>(width, height);
        }

        /// <summary>
        /// Always starts a render attempt. It blocks only when awaitOperation is true, so without
        /// it the result may still be null.
        /// </summary>
        public Bitmap GetPreviewImage(bool awaitOperation = false)
        {
            var res = getPreviewImageAsync().ConfigureAwait(false);
            if (awaitOperation)
            {
                res.GetAwaiter().GetResult();
            }
            return _previewImage;
        }

        /// <summary>
        /// Renders only when nothing is cached, no render is running and the item is previewable.
        /// The flag is cleared in finally so an exception does not block later attempts.
        /// </summary>
        internal async Task getPreviewImageAsync()
        {
            if (_previewImage == null && !_previewBeingRendered && IsPreviewable)
            {
                try
                {
                    _previewBeingRendered = true;
                    await perform_getPreviewImageAsync().ConfigureAwait(false);
                }
                finally
                {
                    _previewBeingRendered = false;
                }
            }
        }

        /// <summary>
        /// Render sizes differ from the placeholder sizes: fill patterns 109×62, line styles and
        /// line patterns 400×18. Other types pass 0×0 and leave sizing to the preview manager.
        /// </summary>
        private async Task perform_getPreviewImageAsync()
        {
            _previewBeingRendered = true;
            Bitmap bitmap = null;
            try
            {
                if (bitmap == null)
                {
                    var height = 0;
                    var width = 0;
                    if (PropertyType == MelreNix.Model.PropertyType.FillPattern)
                    {
                        width = 109; height = 62;
                    }
                    else if (PropertyType == MelreNix.Model.PropertyType.LineStyle)
                    {
                        width = 400; height = 18;
                    }
                    else if (PropertyType == MelreNix.Model.PropertyType.LinePattern)
                    {
                        width = 400; height = 18;
                    }
                    bitmap = await PropertyPreviewManager.GetPropertyPreviewImage(CloudProperty, width, height).ConfigureAwait(false);
                }

                _previewImage = bitmap;
            }
            finally
            {
                _previewBeingRendered = false;
            }
            // The field is assigned directly, bypassing the setter, so the notification is raised
            // here after the flag is cleared.
            RefreshProperty(nameof(PreviewImage));
        }

        /// <summary>
        /// Downloads an image from a URL on a worker task. Any failure, network or decoding, yields
        /// null rather than an exception.
        /// </summary>
        private async Task<Bitmap> FetchPreviewImageAsync(string previewImageUrl)
        {
            Bitmap bitmap;
            using (var client = new WebClient())
            {
                try
                {
                    bitmap = null;
#pragma warning disable 4014
                    await Task.Factory.StartNew(() =>
#pragma warning restore 4014
                    {
                        bitmap = new Bitmap(System.Drawing.Image.FromStream(client.OpenRead(previewImageUrl)));
                    }).ConfigureAwait(false);

                    return bitmap;
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Same lazy pattern as PreviewImage, with its own cache, flag and wider sizes.
        /// </summary>
        public Bitmap PreviewImageWide
        {
            get
            {
                if (_previewImageWide == null && !_previewWideBeingRendered && IsPreviewable)
                    Task.Run(() => getPreviewImageWideAsync());
                if (_previewImageWide == null)
                {
                    var tup = getPreviewImageWideDims();
                    return PropertyPreviewManager.GenerateTransparentBitmap(tup.Item1, tup.Item2);
                }
                else
                {
                    return _previewImageWide;
                }
            }

            private set
            {
                if (Equals(_previewImageWide, value)) return;
                _previewImageWide = value;
                RefreshProperty(nameof(PreviewImageWide));
            }
        }

        /// <summary>
        /// The generator below blocks, so it is run on a separate task to keep the caller free.
        /// </summary>
        internal async Task getPreviewImageWideAsync()
        {
            if (_previewImageWide == null && !_previewWideBeingRendered && IsPreviewable)
            {
                try
                {
                    _previewWideBeingRendered = true;

#pragma warning disable 4014
                    await Task.Factory.StartNew(() =>
#pragma warning restore 4014
                    {
                        getPreviewImageWide();
                    }).ConfigureAwait(false);
                }
                finally
                {
                    _previewWideBeingRendered = false;
                }
            }
        }

        public Bitmap PreviewImageLarge
        {
            get => _previewImageLarge;
            set
            {
                if (Equals(_previewImageLarge, value)) return;
                _previewImageLarge = value;
                RefreshProperty(nameof(PreviewImageLarge));
            }
        }

        /// <summary>
        /// Feeds IsSyncableOperationGoingOn, which is why that name is re-notified as well.
        /// </summary>
        public bool SyncAttemptInProcess
        {
            get => _syncAttemptInProcess;
            set
            {
                if (_syncAttemptInProcess == value) return;
                _syncAttemptInProcess = value;
                RefreshProperty(nameof(IsSyncableOperationGoingOn));
                RefreshProperty(nameof(SyncAttemptInProcess));
                RefreshProperty(nameof(SyncAttemptInProcess));
                RefreshProperty(nameof(IsSyncableOperationGoingOn));
            }
        }

        public bool SyncValidationFailed
        {
            get => _syncValidationFailed;
            set
            {
                if (_syncValidationFailed == value) return;
                _syncValidationFailed = value;
                RefreshProperty(nameof(SyncValidationFailed));
                RefreshProperty(nameof(SyncValidationFailed));
            }
        }

        public string SyncValidationMessage
        {
            get => _syncValidationMessage;
            set
            {
                // A new message also re-notifies SyncValidationFailed so both are read together.
                if (string.Equals(_syncValidationMessage, value)) return;
                _syncValidationMessage = value;
                RefreshProperty(nameof(SyncValidationMessage));
                RefreshProperty(nameof(SyncValidationFailed));
            }
        }

        public string SyncCookieGuid
        {
            get => _syncCookieGuid;
            set
            {
                if (string.Equals(_syncCookieGuid, value)) return;
                _syncCookieGuid = value;
                RefreshProperty(nameof(SyncCookieGuid));
            }
        }

        /// <summary>
        /// Raised after SyncPropertyAsync or SyncMultiplePropertyAsync completes, and after a sync
        /// relation is removed.
        /// </summary>
        public event SyncAttemptFinishedHandler SyncAttemptFinished;

        public string EnsureSyncCookieGuid(string workspaceGuid)
        {
            // Returns null and leaves SyncCookieGuid unchanged for cloud entities.
            return null;
        }

        /// <summary>
        /// Wide previews are always 400 wide. Height is 28 for fill patterns, 18 for line patterns
        /// and line styles, and 14 otherwise.
        /// </summary>
        private Tuple<int, int> getPreviewImageWideDims()
        {
            var width = 400;

            var height = 14;
            if (PropertyType == MelreNix.Model.PropertyType.FillPattern)
            {
                height = 28;
            }
            else if (PropertyType == MelreNix.Model.PropertyType.LinePattern)
            {
                height = 18;
            }
            else if(PropertyType == MelreNix.Model.PropertyType.LineStyle)
            {
                height = 18;
            }

            return new Tuple<int, int>(width, height);
        }

        private void getPreviewImageWide()
        {
            var tup = getPreviewImageWideDims();
            // Blocks on the asynchronous render, so it must run off the caller's thread, as
            // getPreviewImageWideAsync arranges.
            var bitmap = PropertyPreviewManager.GetPropertyPreviewImage(CloudProperty, tup.Item1, tup.Item2).ConfigureAwait(false).GetAwaiter().GetResult();
            _previewImageWide = bitmap;
            RefreshProperty(nameof(PreviewImageWide));
        }

        #endregion

        #region IMappableitem

        /// <summary>
        /// Forwards to the mapping behavior with actionType moved ahead of ownerWindow, matching
        /// that method's parameter order.
        /// </summary>
        public MappingContainer CreateMappingByPropertyIdentifier(GuardianPropertyManager guardianPropertyManager, PropertyIdentifierWithItemElementId destinationPIWithId, bool createOneTimeMapping, bool iscalledFromUserAction, Window ownerWindow, bool skipIfMappingConflict, int? actionType = default(int?))
        {
            return MappingBehavior.CreateMappingByPropertyIdentifier(guardianPropertyManager, destinationPIWithId, createOneTimeMapping, iscalledFromUserAction, actionType, ownerWindow, skipIfMappingConflict);
        }

        ElementId IMappableItem.GetElementOrCategoryId()
        {
            return null;
        }

        /// <summary>
        /// Snapshots the mapping's values for a later unchanged check. The identifiers are stored
        /// as the results of Clone() rather than as the mapping's own instances. A null mappingInfo
        /// leaves the snapshot as it was.
        /// </summary>
        public void SaveOriginalValues(MappingInfo mappingInfo)
        {
            if (mappingInfo != null)
            {
                original_MappingId = mappingInfo.MappingId;
                original_SourcePropertyIdentifier = mappingInfo?.SourcePropertyIdentifier?.Clone();
                original_DestinationPropertyIdentifier = mappingInfo?.DestinationPropertyIdentifier?.Clone();
                original_ActionType = mappingInfo?.ActionType;
                original_ModifiedBy = mappingInfo?.ModifiedByName;
                original_ModifiedFriendlyDate = mappingInfo?.ModifiedFriendlyDate;
                original_IsDeleted = mappingInfo.IsDeleted;
            }
        }

        /// <summary>
        /// Matching goes through the cloud document using only the identifier, direction, case flag
        /// and this item's type. The out count is always 0.
        /// </summary>
        public virtual object GetMatchingElementFromDocument(IDocumentWrapper documentWrapper, PropertyIdentifier propertyIdentifier, bool isForDestination, bool ignoreCase, out int numberOfMatchForIgnoreCase, DocumentEntityManagerBase documentEntityManager, bool inScopeOnly)
        {
            numberOfMatchForIgnoreCase = 0;
            var cloudDoc = documentWrapper.GetCloudDocument();
            return CloudDocumentEntityManager.GetMatchingElementFromDocument(cloudDoc,propertyIdentifier, isForDestination, ignoreCase, (int?)PropertyType);
        }

        public virtual List<object> GetNamesakeElementsFromDocument(IDocumentWrapper documentWrapper, PropertyIdentifier propertyIdentifier)
        {
            return null;
        }

        #endregion

        #region IChangeSynchronizable

        /// <summary>
        /// Records of any other type cast to null and therefore never match.
        /// </summary>
        public bool MatchesWithChangeRecord(IChangeRecord cr)
        {
            return MatchesWithChangeRecord(cr as CloudPropertyChangeRecordV2);
        }

        #endregion

        #region IChangeQueryableItem

        /// <summary>
        /// Searches the name, changeset user names, changeset friendly dates and the fill pattern
        /// host orientation, stopping at the first hit. Dates are not lower-cased before
        /// comparison. searchText and Name must be non-null.
        /// </summary>
        public bool SearchInIPropertyItems(string searchText)
        {
            var searchFulfilled = false;
            var normalizedPhrase = searchText.ToLower();
            if (!searchFulfilled)
            {
                searchFulfilled = Name.ToLower()?.Contains(normalizedPhrase) == true;
            }
            if (!searchFulfilled)
            {
                searchFulfilled = ElementChangesets?.Any(x => x.Username?.ToLower()?.Contains(normalizedPhrase) == true) == true;
            }
            if (!searchFulfilled)
            {
                searchFulfilled = ElementChangesets?.Any(x => x.ChangeFriendlyDate?.Contains(normalizedPhrase) == true) == true;
            }
            if (!searchFulfilled)
            {
                searchFulfilled = HostOrientationString?.ToLower()?.Contains(normalizedPhrase) == true;
            }
            return searchFulfilled;
        }

        #endregion

        public IElementHistoryBehavior ElementHistoryBehavior
        {
            get
            {
                if (_elementHistoryBehavior == null)
                {
                    _elementHistoryBehavior = new StandardElementHistoryBehavior();
                }
                return _elementHistoryBehavior;
            }
        }

        /// <summary>
        /// Removes duplicates by ChangesetCustomGuid. A null list clears the history. An existing
        /// list gets only new guids appended, in place; otherwise the distinct list replaces it.
        /// For example, existing {a, b} plus {b, c} gives {a, b, c}.
        /// </summary>
        public void SetElementChangesets(List<IChangeset> changesets)
        {
            var distinctChangesetList = changesets?.DistinctBy(x => x.ChangesetCustomGuid)?.ToList();
            if (distinctChangesetList == null) ElementChangesets = null;
            else if (ElementChangesets != null)
            {
                foreach (var ch in distinctChangesetList)
                {
                    if (!ElementChangesets.Any(x => string.Equals(x.ChangesetCustomGuid, ch.ChangesetCustomGuid)))
                    {
                        ElementChangesets.Add(ch);
                    }
                }
            }
            else ElementChangesets = distinctChangesetList;
            // Marks history as acquired even when the incoming list was null.
            InMemoryCHAcquired = true;
        }

        public void AcquireElementHistoryFromChangesetList(List<IChangeset> changesetList)
        {
            ElementHistoryBehavior.AcquireElementHistoryFromChangesetList(this, changesetList);
            UpdateLastModifiedDateAndByFromChangesets(changesetList);
        }

        /// <summary>
        /// Takes the newest changeset, by ChangeDateLocalTime, that contains a record matching this
        /// entity, and copies its user and date into PropertyBasicInfo. With no matching changeset
        /// nothing changes.
        /// </summary>
        public void UpdateLastModifiedDateAndByFromChangesets(List<IChangeset> changesetList)
        {
            if (changesetList?.Any() == true)
            {
                var finalChangeset = changesetList?.OrderByDescending(x => x.ChangeDateLocalTime)
                                                ?.FirstOrDefault(x => x.GetChangeRecords()?.Any(y => MatchesWithChangeRecord(y)) == true);

                if (finalChangeset != null)
                {
                    CloudProperty.PropertyBasicInfo.ModifedBy = finalChangeset?.Username;
                    CloudProperty.PropertyBasicInfo.ModifiedDateUtc = finalChangeset?.ChangeDateLocalTime;
                    RefreshProperty(nameof(LastModifiedBy));
                    RefreshProperty(nameof(LastModifiedFriendlyDate));
                }
            }
        }

        public void ProcessValidationIssue(string reason_code)
        {
            // Only the NAMEEXISTS code is handled. Any other reason code leaves the validation
            // state untouched.
            if (reason_code == "NAMEEXISTS")
            {
                SyncValidationMessage = Soap.Properties.Resources.GuardianSync_PropertyNameExists;
                SyncValidationFailed = true;
            }
        }

        /// <summary>
        /// Created on first use and kept, so it holds sync state across calls.
        /// </summary>
        public IEntitySyncBehavior SyncBehavior
        {
            get
            {
                if (_syncBehavior == null)
                {
                    _syncBehavior = new CloudPropertySyncBehavior(this);
                }
                return _syncBehavior;
            }
        }

        public Func<object, IDocumentWrapper, bool> AdditionalProcessingPayload
        {
            get => _additionalProcessingPayload;
            set
            {
                if (Equals(_additionalProcessingPayload, value)) return;
                _additionalProcessingPayload = value;
                RefreshProperty(nameof(IsProcessable));
                RefreshProperty(nameof(HasProcessingPayload));
                RefreshProperty(nameof(AdditionalProcessingPayload));
            }
        }

        public GuardianPropertyManager GPM => Context?.GuardianPropertyManager;

        public bool IsNewlyAddedItem
        {
            get => _isNewlyAddedItem;
            set
            {
                if (_isNewlyAddedItem == value) return;
                _isNewlyAddedItem = value;
                RefreshProperty(nameof(IsNewlyAddedItem));
            }
        }

        public bool HasProcessingPayload => IsMapped || AdditionalProcessingPayload != null;

        public bool HasValidPropertyName => RevitUtils.IsValidRevitName(UPI?.Name, UPI?.PropertyType, UPI.IsBuiltInCategory);

        /// <summary>
        /// Fill and line patterns use the unit stored in their details. Other types use the enum
        /// name of GuardianDisplayUnitSystem, or an empty string when it is null. The result is
        /// shortened to its initial by RevitUtils. UPI must be non-null.
        /// </summary>
        public string PropertyUnit
        {
            get
            {
                var unit = string.Empty;
                if (UPI.PropertyType == MelreNix.Model.PropertyType.FillPattern) unit = CloudProperty?.FillPatternDetails?.Unit;
                else if (UPI.PropertyType == MelreNix.Model.PropertyType.LinePattern) unit = CloudProperty?.LinePatternDetails?.Unit;
                else unit = ((Soap.Models.Enums.PropertyUnit?)CloudProperty?.GuardianDisplayUnitSystem)?.ToString() ?? string.Empty;
                return RevitUtils.GetPatternUnitInitial(unit);
            }
        }

        private bool _enablePropertyUnit = true;
        public bool EnablePropertyUnit
        {
            get => _enablePropertyUnit;
            set
            {
                if (_enablePropertyUnit == value) return;
                _enablePropertyUnit = value;
                RefreshProperty(nameof(EnablePropertyUnit));
            }
        }

        /// <summary>
        /// Public wrapper over the usageDetails field. Replacing it re-notifies UsageDetails and
        /// PropertyUsageCount, which read through it.
        /// </summary>
        public RevitEntity.PropertyUsageDetails _usageDetails
        {
            get => usageDetails;
            set
            {
                if (Equals(usageDetails, value)) return;
                usageDetails = value;
                RefreshProperty(nameof(UsageDetails));
                RefreshProperty(nameof(PropertyUsageCount));
                RefreshProperty(nameof(_usageDetails));
            }
        }

        public RevitEntity.PropertyUsageDetails UsageDetails
        {
            get
            {
                if(_usageDetails == null)
                {
                    _usageDetails = new RevitEntity.PropertyUsageDetails();
                }
                return _usageDetails;
            }
        }

        /// <summary>
        /// Both flags default to true, so a bare call resets the counterpart and the other sync
        /// items.
        /// </summary>
        public void ResetSyncItems(bool resetSyncCounterpart = true, bool resetWithoutSyncCounterpart = true)
        {
            SyncBehavior.ResetSyncItems(resetSyncCounterpart, resetWithoutSyncCounterpart);
        }

        /// <summary>
        /// Includes PreviewImage, so its getter runs again and may start a render.
        /// </summary>
        public void RefreshSyncProperties()
        {
            RefreshProperty(nameof(IsMatchPresent));
            RefreshProperty(nameof(IsLinked));
            RefreshProperty(nameof(IsInSync));
            RefreshProperty(nameof(MatchingNames));
            RefreshProperty(nameof(SyncCookieGuid));
            RefreshProperty(nameof(CounterpartSyncableItem));
            RefreshProperty(nameof(DuplicateCounterpartItems));
            RefreshProperty(nameof(CounterpartWithSameName));
            RefreshProperty(nameof(SyncAttemptInProcess));
            RefreshProperty(nameof(SyncValidationFailed));
            RefreshProperty(nameof(SyncValidationMessage));
            RefreshProperty(nameof(IsSyncablePopulated));
            RefreshProperty(nameof(IsSyncableOperationGoingOn));
            RefreshProperty(nameof(PreviewImage));
        }

        /// <summary>
        /// The dialog may run the sync itself through the callback, blocking, with the dialog's
        /// window or the owner. When the dialog also returns a result, that result is synced here
        /// as well.
        /// </summary>
        public async Task SyncToExistingAsync(PropertyExplorerContext context, ISyncDataProvider syncDataProvider, Window ownerWindow, bool startNewTransaction, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback)
        {
            if (syncDataProvider == null)
            {
                return;
            }
            var userData = SyncToExistingPropertyDialogViewModel.ShowDialogAndGetSyncResults(this, syncDataProvider, ownerWindow, (op, w) =>
            {
                performSyncToExistingWithOptionsAsync(syncDataProvider, w ?? ownerWindow, startNewTransaction, primaryItemReplacedCallback, new Tuple<PropertySyncOptions, IPropertyItem>(op.Item2, op.Item3)).ConfigureAwait(false).GetAwaiter().GetResult();
            });
            if (userData != null)
            {
                await performSyncToExistingWithOptionsAsync(syncDataProvider, ownerWindow, startNewTransaction, primaryItemReplacedCallback, userData).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The unit is always Generic on this path. Item1 supplies the options and Item2 the target
        /// item.
        /// </summary>
        private async Task performSyncToExistingWithOptionsAsync(ISyncDataProvider syncDataProvider, Window ownerWindow, bool startNewTransaction, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback, Tuple<PropertySyncOptions, IPropertyItem> syncToPropAndOptions)
        {
            if (syncToPropAndOptions != null)
            {
                var syncToPI = syncToPropAndOptions.Item1;
                await SyncPropertyAsync(Context, new Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem>(Soap.Models.Enums.PropertyUnit.Generic, syncToPI, syncToPropAndOptions.Item2), syncDataProvider, ownerWindow, startNewTransaction, primaryItemReplacedCallback).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Blocking wrapper. It forwards the entity's own Context rather than the context argument.
        /// </summary>
        public void SyncProperty(PropertyExplorerContext context, Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem> userOptions, ISyncDataProvider syncDataProvider, Window ownerWindow, bool startNewTransaction, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback)
        {
            SyncPropertyAsync(Context, userOptions, syncDataProvider, ownerWindow, startNewTransaction, primaryItemReplacedCallback).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Marks every item busy, syncs the whole list without linking, then clears the flags and
        /// raises each item's SyncAttemptFinished. Every item is cast to CloudEntity to raise its
        /// event.
        /// </summary>
        public static async Task SyncMultiplePropertyAsync(PropertyExplorerContext context, Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem> userOptions, List<IPropertyItem> propertyList, ISyncDataProvider syncDataProvider, Window ownerWindow, bool startNewTransaction)
        {
            if (syncDataProvider == null)
            {
                return;
            }
            if (userOptions == null)
            {
                return;
            }
            if (userOptions != null)
            {
                try
                {
                    propertyList.ForEach(x =>
                    {
                        x.SyncAttemptInProcess = true;
                    });
                    SoapCommonUtils.DoEvents(10);

                    await CloudPropertySyncBehavior.SyncMultipleProperty_woLinking(context, propertyList, userOptions.Item2, syncDataProvider, startNewTransaction, ownerWindow).ConfigureAwait(false);
                    propertyList.ForEach(item =>
                    {
                        item.SyncAttemptInProcess = false;
                        (item as CloudEntity).SyncAttemptFinished?.Invoke(item);
                    });
                }
                finally
                {
                    propertyList.ForEach(x =>
                    {
                        x.SyncAttemptInProcess = false;
                        (x as CloudEntity).RefreshAllProperties();
                    });
                }
            }
        }

        public PropertySyncOptions SelectionSyncOption
        {
            get => _selectionSyncOption;
            set
            {
                if (Equals(_selectionSyncOption, value)) return;
                _selectionSyncOption = value;
                RefreshProperty(nameof(SelectionSyncOption));
            }
        }

        /// <summary>
        /// Entry point for syncing one item. With no userOptions the dialogs collect choices, and
        /// their callback re-enters this method with explicit options. With options supplied the
        /// call skips the dialogs and never means removing a relation.
        /// </summary>
        public async Task SyncPropertyAsync(PropertyExplorerContext context, Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem> userOptions, ISyncDataProvider syncDataProvider, Window ownerWindow, bool startNewTransaction, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback)
        {
            if (syncDataProvider == null)
            {
                return;
            }

            Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem, bool> userData;
            if (userOptions == null)
            {
                userData = GetUserChoicesForSync(syncDataProvider, ownerWindow, async (uo, w) =>
                {
                    if(uo != null)
                    {
                        SoapCommonUtils.DoEvents(10);
                        await SyncPropertyAsync(Context, uo, syncDataProvider, w ?? ownerWindow, startNewTransaction, primaryItemReplacedCallback).ConfigureAwait(false);
                    }
                });

                // A cancelled dialog clears any associated properties gathered while preparing it.
                if(userData == null)
                {
                    ClearAssociatedProperties();
                    return;
                }
            }
            else
            {
                userData = new Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem, bool>(userOptions.Item1, userOptions.Item2, userOptions.Item3, false);
            }

            if (userData != null)
            {
                // Item4 true means the user chose to remove the relation, handled at the end.
                if (!userData.Item4)
                {
                    // Returns false whenever TakeSecondary is set, so that case always takes the
                    // single-item path below.
                    var hasAssociatedProperties = HasValidAssociatedPropertiesForSync(false, userData.Item2.TakeSecondary);
                    try
                    {
                        SoapCommonUtils.DoEvents(10);

                        if (!hasAssociatedProperties)
                        {
                            SoapCommonUtils.DoEvents(10);

                            //Handle one-way sync case for a line style having shared parameter as associated property.
                            //mst be done before sync already connected case.
                            TransactionGroup tg = null;
                            List<IPropertyItem> propertyList = null;
                            try
                            {
                            // For a line style taking the secondary side, the target project line
                            // style's associated items that have no counterpart of either kind are
                            // synced first, primary side only, inside a transaction group so they
                            // can be rolled back or merged with the main sync.
                            if (PropertyType == MelreNix.Model.PropertyType.LineStyle && userData.Item2.TakeSecondary)
                            {
                                var x = userData.Item3 as RevitEntity;
                                x.EnsureAndInitializeAssociatedProperties();
                                // Solid patterns are excluded by the resource name and by the four
                                // literal spellings listed.
                                propertyList = x.AssociatedProperties?.Where(x => x.CounterpartSyncableItem == null && x.CounterpartWithSameName == null && x.Name != Soap.Properties.Resources.Solid && x.Name != "Solid" && x.Name != "Plein" && x.Name != "Kompakt" && x.Name != "Sólido")?.ToList();
                                if (propertyList?.Any() == true)
                                {
                                    SoapCommonUtils.DoEvents(10);
                                    var options = userData.Item2.DeepClone();
                                    options.TakePrimary = true;
                                    options.TakeSecondary = false;
                                    // The group starts here and is closed either by rollback in
                                    // the catch block or by Assimilate after success, each paired
                                    // with the analytics group call.
                                    tg = new TransactionGroup(syncDataProvider.RevitDocument);
                                    var transactionName = Soap.Properties.Resources.Guardian_Transaction_CloudSync;
                                    tg.Start(transactionName);
                                    Analytics.AnalyticsStorageHelper.PushToGroup_Begin();

                                    await Soap.NewDocLoader.Entity.RevitEntity.SyncMultiplePropertyAsync(x.Context, new Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem>(userData.Item1, options, null), propertyList, x.Context.GuardianPropertyManager.SyncDataProvider, ownerWindow,
                                        startNewTransaction: true, x).ConfigureAwait(false);
                                }
                            }

                            await SyncBehavior.SyncProperty_woLinking(Context, userData.Item3, userData.Item2, syncDataProvider, startNewTransaction, ownerWindow, primaryItemReplacedCallback, AssociatedProperties).ConfigureAwait(false);
                            }
                            catch
                            {
                                // The rollback runs on the provider's dispatcher, and only while
                                // the group is still Started. The group is always disposed, and
                                // the exception is rethrown to the caller.
                                if (tg != null)
                                {
                                    syncDataProvider.Dispatcher.Invoke(() =>
                                    {
                                        if (tg.GetStatus() == TransactionStatus.Started)
                                        {
                                            var transactionName = tg.GetName();
                                            tg.RollBack();
                                            Analytics.AnalyticsStorageHelper.PushToGroup_Assimilate(MappingHelper.GetSoapDocumentCookie(syncDataProvider.RevitDocument), transactionName);
                                        }
                                        tg.Dispose();
                                    });
                                }
                                throw;
                            }
                            // When the options came from the dialogs, userOptions is null and
                            // SelectionSyncOption becomes null.
                            SelectionSyncOption = userOptions?.Item2;

                            // Syncing to this item's own counterpart ends the associated-property
                            // pass, so the collected list is cleared.
                            if (IsMainProperty(userData?.Item3))
                            {
                                ClearAssociatedProperties();
                            }

                            SyncAttemptInProcess = false;
                            SyncAttemptFinished?.Invoke(this);

                            // tg is non-null only when the line-style pre-step started a group.
                            // Assimilating merges its transactions, and the buffered changesets
                            // are then fed into the pre-synced items' history.
                            if (PropertyType == MelreNix.Model.PropertyType.LineStyle && tg != null)
                            {
                                syncDataProvider.Dispatcher.Invoke(() =>
                                {
                                    var transactionName = tg.GetName();
                                    tg?.Assimilate();
                                    var cookie = MappingHelper.GetSoapDocumentCookie(syncDataProvider.RevitDocument);

                                    Analytics.AnalyticsStorageHelper.PushToGroup_Assimilate(cookie, transactionName);

                                    var inMemoryList = Analytics.AnalyticsBuffer.Instance.GetBufferredChangests(cookie, false, false);
                                    if (inMemoryList?.Any() == true)
                                    {
                                        propertyList.ForEach(x =>
                                        {
                                            x.AcquireElementHistoryFromChangesetList(inMemoryList.Select(y => (IChangeset)y).ToList());
                                        });
                                    }
                                });
                            }
                        }
                        else
                        {
                            //Handle remaining associated properties logic.
                            var simplifiedUserData = new Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem>(userData.Item1, userData.Item2, null);
                            // Syncs this item together with its associated items in one batch. For
                            // a system family that already has a counterpart, only associated
                            // items that also have a counterpart are included. Otherwise all of
                            // them are.
                            var userDataUsedPropertyList = new List<IPropertyItem>() { this };
                            
                            if(PropertyType == MelreNix.Model.PropertyType.SystemFamily && (CounterpartSyncableItem != null || CounterpartWithSameName != null))
                            {
                                foreach(var ap in AssociatedProperties)
                                {
                                    if(ap.CounterpartSyncableItem != null || ap.CounterpartWithSameName != null)
                                    {
                                        userDataUsedPropertyList.Add(ap);
                                    }
                                }
                            }
                            else
                            {
                                userDataUsedPropertyList.AddRange(AssociatedProperties);
                            }

#pragma warning disable 4014
                            await SyncMultiplePropertyAsync(context, simplifiedUserData, userDataUsedPropertyList, syncDataProvider, ownerWindow, startNewTransaction).ConfigureAwait(false);
#pragma warning restore 4014

                            ClearAssociatedProperties();
                        }
                    }
                    finally
                    {
                        // The batch path manages its own busy flags, so only the single-item path
                        // resets here.
                        if (!hasAssociatedProperties)
                        {
                            SyncAttemptInProcess = false;
                            RefreshAllProperties();
                        }
                    }
                }
                else
                {
                    // Removing the relation needs no dialog results beyond the flag. Listeners are
                    // still told that the attempt finished.
                    SyncBehavior.RemoveSyncLink(syncDataProvider);
                    SyncAttemptFinished?.Invoke(this);
                }
            }
        }



        public bool AssociatedPropertyAlreadyDownloaded
        {
            get => _associatedPropertyAlreadyDownloaded;
            set
            {
                if (_associatedPropertyAlreadyDownloaded == value) return;
                _associatedPropertyAlreadyDownloaded = value;
                RefreshProperty(nameof(AssociatedPropertyAlreadyDownloaded));
            }
        }

        public List<IPropertyItem> AssociatedProperties
        {
            get => _associatedProperties;
            private set
            {
                if (Equals(_associatedProperties, value)) return;
                _associatedProperties = value;
                RefreshProperty(nameof(AssociatedProperties));
            }
        }

        /// <summary>
        /// With forDifference false and takeSecondary true the answer is false and nothing is
        /// rebuilt. Otherwise the list is rebuilt and reported as non-empty or not.
        /// </summary>
        public bool HasValidAssociatedPropertiesForSync(bool forDifference = false, bool takeSecondary = false)
        {
            if (!forDifference && takeSecondary)
            {
                return false;
            }

            EnsureAndInitializeAssociatedProperties(forDifference);
            return AssociatedProperties?.Any() == true;
        }

        /// <summary>
        /// Rebuilds AssociatedProperties from the associations in the cloud representation.
        /// Clearing first keeps the existing list instance, and a null list is created only when
        /// some association exists.
        /// </summary>
        public void EnsureAndInitializeAssociatedProperties(bool forDifference = false)
        {
            ClearAssociatedProperties();

            switch (PropertyType)
            {
                case MelreNix.Model.PropertyType.SystemFamily:
                    var assocParams = GuardianPropertyRepresentation?.GetAssociatedPropertiesParameters();
                    if (assocParams != null && assocParams.Any())
                    {
                        if (AssociatedProperties == null)
                        {
                            AssociatedProperties = new List<IPropertyItem>();
                        }

                        foreach (var parameter in assocParams)
                        {
                            // Ordinate dimension settings contribute only their arrowhead
                            // associations, looked up among all arrowhead system family types.
                            if (parameter.SpecialParameterType == Soap.Models.Enums.SpecialParameterType.Ordinates)
                            {
                                var propertyAssocs = parameter.OrdinateDimensionSettingDetails.PropertyAssociations;
                                if (propertyAssocs != null && propertyAssocs.Any())
                                {
                                    foreach (var pa in propertyAssocs)
                                    {
                                        if (pa.AssociatedPropertyType.Value == (byte)GuardianPropertyKinds.SystemFamilyType_Arrowhead)
                                        {
                                            var piSet = DocumentEntityManager.SystemFamilies_All.Where(x => object.Equals(x.GuardianPropertyRepresentation.SystemFamilyTypeDetails.GuardianPropertyKind, GuardianPropertyKinds.SystemFamilyType_Arrowhead));
                                            AddOrUpdateAssociatedProperties(piSet, pa, forDifference);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Candidates come from the manager's list for the associated kind.
                                // Unlisted kinds leave the list null, so no item is found.
                                IEnumerable<IPropertyItem> associatedProperties = null;

                                switch (parameter.AssociatedPropertyTypeEnum)
                                {
                                    case GuardianPropertyKinds.SystemFamilyType_Arrowhead:
                                    case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:
                                        associatedProperties = DocumentEntityManager.SystemFamilies_All.Where(x => object.Equals(x.GuardianPropertyRepresentation.SystemFamilyTypeDetails.GuardianPropertyKind, parameter.AssociatedPropertyTypeEnum));
                                        break;
                                    case GuardianPropertyKinds.FillPattern:
                                        associatedProperties = DocumentEntityManager.FillPatterns_All;
                                        break;
                                    case GuardianPropertyKinds.LinePattern:
                                        associatedProperties = DocumentEntityManager.LinePatterns_All;
                                        break;
                                    case GuardianPropertyKinds.ProjectParameter:
                                        associatedProperties = DocumentEntityManager.ProjectParameter_All;
                                        break;
                                    case GuardianPropertyKinds.SharedParameter:
                                        associatedProperties = DocumentEntityManager.SharedParameter_All;
                                        break;
                                }

                                // For element-id parameters, each of the four listed spellings of
                                // Solid, Default or None sets AssociatedElementId to the matching
                                // local constant. Any of the three ids then sets the associated
                                // guid from the same string.
                                if (parameter.ParameterStorageTypeEnum == Soap.Models.Enums.ParameterStorageType.ElementId)
                                {
                                    var solidFillId = int.Parse("-3000010");
                                    var defaultId = int.Parse("-2");
                                    var noneId = int.Parse("-1");

                                    if (string.Equals(parameter.CommonStringValue, "Solid") || string.Equals(parameter.CommonStringValue, "Plein") || string.Equals(parameter.CommonStringValue, "Kompakt") || string.Equals(parameter.CommonStringValue, "Sólido"))
                                        parameter.AssociatedElementId = solidFillId;
                                    else if (string.Equals(parameter.CommonStringValue, "Default") || string.Equals(parameter.CommonStringValue, "Par défaut") || string.Equals(parameter.CommonStringValue, "Standard") || string.Equals(parameter.CommonStringValue, "Por defecto"))
                                        parameter.AssociatedElementId = defaultId;
                                    else if (string.Equals(parameter.CommonStringValue, "None") || string.Equals(parameter.CommonStringValue, "Aucun(e)") || string.Equals(parameter.CommonStringValue, "Keine") || string.Equals(parameter.CommonStringValue, "Ninguno"))
                                        parameter.AssociatedElementId = noneId;

                                    if (parameter.AssociatedElementId == solidFillId || parameter.AssociatedElementId == defaultId || parameter.AssociatedElementId == noneId)
                                        parameter.SetAssociatedGuid(parameter.CommonStringValue);
                                }

                                AddOrUpdateAssociatedProperties(associatedProperties, parameter, forDifference);
                            }
                        }
                    }
                    break;
                case MelreNix.Model.PropertyType.LineStyle:
                    // Line styles follow only their line pattern associations.
                    var lsAssocs = GuardianPropertyRepresentation.LineStyleDetails.PropertyAssociations;
                    if (lsAssocs != null && lsAssocs.Any())
                    {
                        if (AssociatedProperties == null)
                        {
                            AssociatedProperties = new List<IPropertyItem>();
                        }

                        foreach (var la in lsAssocs)
                        {
                            if (la.AssociatedPropertyType.Value == (byte)GuardianPropertyKinds.LinePattern)
                                AddOrUpdateAssociatedProperties(DocumentEntityManager.LinePatterns_All, la, forDifference);
                        }
                    }
                    break;
                case MelreNix.Model.PropertyType.ViewFilter:

                    // View filters follow project and shared parameter associations, and are
                    // skipped when the candidate list is empty.
                    var vfAssocs = GuardianPropertyRepresentation.ViewFilterDetails.PropertyAssociations;
                    if (vfAssocs != null && vfAssocs.Any())
                    {
                        if (AssociatedProperties == null)
                        {
                            AssociatedProperties = new List<IPropertyItem>();
                        }

                        foreach (var vfa in vfAssocs)
                        {
                            IEnumerable<IPropertyItem> associatedProperties = null;
                            switch ((GuardianPropertyKinds)vfa.AssociatedPropertyType.Value)
                            {
                                case GuardianPropertyKinds.ProjectParameter:
                                    associatedProperties = DocumentEntityManager.ProjectParameter_All;
                                    break;
                                case GuardianPropertyKinds.SharedParameter:
                                    associatedProperties = DocumentEntityManager.SharedParameter_All;
                                    break;
                            }
                            if (associatedProperties?.Any() == true)
                            {
                                AddOrUpdateAssociatedProperties(associatedProperties, vfa, forDifference);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Finds the candidate whose UPI cloud guid equals the association's guid, makes sure its
        /// sync info is populated, and pulls in its own associated items recursively. It then
        /// decides whether the item itself must be synced.
        /// </summary>
        private void AddOrUpdateAssociatedProperties(IEnumerable<IPropertyItem> propertyItems, IPropertyAssociation propertyAssociation, bool forDifference = false)
        {
            string cloudGuid = propertyAssociation.AssociatedPropertyGuid;
            var propertyItem = propertyItems?.FirstOrDefault(x => object.Equals(x?.UPI?.ElementIdWrapper?.CloudPropertyGuid, cloudGuid));            
            if (propertyItem != null)
            {
                if (!propertyItem.IsSyncablePopulated)
                {
                    ((propertyItem.Context.GuardianPropertyManager.SyncDataProvider) as CloudToProjectSyncDataProvider).PopulateSyncItem(propertyItem);
                }

                if (propertyItem is CloudEntity entity)
                {
                    // Nested associations are appended to this list, so the result is flattened
                    // across levels.
                    entity.HasValidAssociatedPropertiesForSync(forDifference);
                    if (entity.AssociatedProperties?.Any() == true)
                    {
                        AssociatedProperties.AddRange(entity.AssociatedProperties);
                    }
                }

                // For a normal sync an item without any counterpart is added. An item that has one
                // instead rewrites the association to the counterpart's element id and sets
                // AssociatedPropertyAlreadyDownloaded.
                if (!forDifference && propertyItem.CounterpartSyncableItem == null && propertyItem.CounterpartWithSameName == null)
                {
                    AssociatedProperties.Add(propertyItem);
                }
                else if (propertyItem.CounterpartSyncableItem != null || propertyItem.CounterpartWithSameName != null)
                {
                    if (!forDifference)
                    {
                        var counterpart = propertyItem.CounterpartSyncableItem != null ? propertyItem.CounterpartSyncableItem : propertyItem.CounterpartWithSameName;
                        if (counterpart?.UPI?.ElementIdWrapper != null)
                        {
                            propertyAssociation.AssociatedElementId = counterpart.UPI.ElementIdWrapper?.ElementIdInt;
                        }
                        AssociatedPropertyAlreadyDownloaded = true;
                    }
                    else if (forDifference)
                    {
                        // For a difference pass only out-of-sync linked items or non-identical
                        // same-name items are added.
                        if (propertyItem.CounterpartSyncableItem != null && !propertyItem.IsInSync)
                        {
                            AssociatedProperties.Add(propertyItem);
                        }
                        else if (propertyItem.CounterpartWithSameName != null && !propertyItem.IsCounterpartWithSameNameAlsoIdentical)
                        {
                            AssociatedProperties.Add(propertyItem);
                        }
                    }
                }

                // Any collected item resets the downloaded flag. For example, if one association
                // pointed at an existing counterpart but another item was added, the final value
                // is false.
                if (AssociatedProperties?.Any() == true)
                {
                    AssociatedPropertyAlreadyDownloaded = false;
                }
            }
        }



        /// <summary>
        /// A null target counts as the main property. Otherwise the element id of the linked
        /// counterpart, or of the same-name counterpart when there is no link, is compared with the
        /// target's. One of the two counterparts must be set.
        /// </summary>
        bool IsMainProperty(IPropertyItem syncToItem)
        {
            if(syncToItem != null)
            {
                return (CounterpartSyncableItem != null ? CounterpartSyncableItem.UPI.ElementIdWrapper.ElementIdInt : CounterpartWithSameName.UPI.ElementIdWrapper.ElementIdInt) == syncToItem.UPI.ElementIdWrapper.ElementIdInt;
            }
            return true;
        }

        private void ClearAssociatedProperties()
        {
            // Empties the list without replacing it, so a null list stays null.
            if(AssociatedProperties?.Any() == true)
            {
                AssociatedProperties.Clear();
            }
        }

        /// <summary>
        /// Ids of 0 or below never match. The linked counterpart is checked in preference to the
        /// same-name one.
        /// </summary>
        public bool CheckAssociatedPrimaryPropertyItem(long syncToElementId)
        {
            var retVal = false;
            if(syncToElementId > 0)
            {
                if(CounterpartSyncableItem?.GuardianPropertyRepresentation != null)
                {
                    retVal = CounterpartSyncableItem.UPI.ElementIdWrapper.ElementIdInt == syncToElementId;
                }
                else if (CounterpartWithSameName?.GuardianPropertyRepresentation != null)
                {
                    retVal = CounterpartWithSameName.UPI.ElementIdWrapper.ElementIdInt == syncToElementId;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Collects sync choices through dialogs. It returns a tuple of unit, options, target item
        /// and a remove-relation flag, or null when any dialog is cancelled.
        /// </summary>
        private Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem, bool> GetUserChoicesForSync(ISyncDataProvider syncDataProvider, Window ownerWindow, Action<Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window>  processAction)
        {
            SyncAction? syncUserChoice = null;
            Soap.Models.Enums.PropertyUnit? selectedUnit = null;
            IPropertyItem syncToPI = null;
            var syncOptions = new PropertySyncOptions();
            var isRel = false;
            if (!IsCloudProperty && CounterpartSyncableItem == null && CounterpartWithSameName == null)
            {
                var tuple = UnitsUploadActionDialog.ShowUnitsUploadActionDialog(ownerWindow, PropertyType != MelreNix.Model.PropertyType.SharedParameter);

                if (tuple != null)
                {
                    syncOptions.LinkProperties = tuple.Item2 == SyncAction.UploadAndSync;
                    syncOptions.TakePrimary = true;
                    selectedUnit = tuple.Item1;
                }
                else
                {
                    return null;
                }
            }
            else if (IsCloudProperty && CounterpartSyncableItem == null && CounterpartWithSameName == null)
            {
                syncUserChoice = DownloadActionDialog.ShowDownloadActionDialog(ownerWindow, PropertyType != MelreNix.Model.PropertyType.SharedParameter);
                if (syncUserChoice != null)
                {
                    syncOptions.LinkProperties = syncUserChoice.Value == SyncAction.DownloadAndSync;
                    syncOptions.TakePrimary = true;
                }
                else
                {
                    return null;
                }
            }
            else if (IsLinked || CounterpartWithSameName != null)
            {
                // Items with a link or a same-name counterpart get the full sync action dialog,
                // which receives all current match flags.
                syncUserChoice = SyncActionDialog.ShowSyncActionDialog(ownerWindow, CounterpartSyncableItem != null, IsInSync, CounterpartWithSameName != null, IsCounterpartWithSameNameAlsoIdentical, IsBuiltInCategotyItem, PropertyType, UPI?.FillPatternIsSolid ?? false);
                if (syncUserChoice != null)
                {
                    if (syncUserChoice.Value == SyncAction.FixSync || syncUserChoice.Value == SyncAction.KeepSync || syncUserChoice.Value == SyncAction.MakeSame)
                    {
                        PropertySyncOptions initializePhaseResult = null;
                        // FixSync targets the linked counterpart and checks for duplicates,
                        // telling the comparison whether the Revit document is a family document.
                        if (syncUserChoice.Value == SyncAction.FixSync)
                        {
                            syncToPI = CounterpartSyncableItem;

                            var isDuplicate = false;
                            if (CounterpartSyncableItem != null)
                            {
                                isDuplicate = CloudProperty.IsDuplicate(GuardianPropertyRepresentation, CounterpartSyncableItem.GuardianPropertyRepresentation, syncDataProvider?.RevitDocument?.IsFamilyDocument == true);
                            }

                            initializePhaseResult = PrepareSyncInfoAndShowDifference(syncDataProvider, ownerWindow, processAction, isDuplicate);
                            if (initializePhaseResult == null)
                            {
                                return null;
                            }
                        }
                        else if (syncUserChoice.Value == SyncAction.KeepSync || syncUserChoice.Value == SyncAction.MakeSame)
                        {
                            syncToPI = CounterpartWithSameName;

                            if (!(CounterpartWithSameName != null && IsCounterpartWithSameNameAlsoIdentical))
                            {
                                // When the dialog runs the action itself, this wrapper forces
                                // LinkProperties to false for MakeSame and true for KeepSync
                                // before passing the options on.
                                Action<Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> wrapperProcessAction = null;
                                if (processAction != null)
                                {
                                    wrapperProcessAction = (op, w) =>
                                    {
                                        if(syncUserChoice.Value == SyncAction.MakeSame)
                                        {
                                            op.Item2.LinkProperties = false;
                                        }
                                        else if(syncUserChoice.Value == SyncAction.KeepSync)
                                        {
                                            op.Item2.LinkProperties = true;
                                        }
                                        processAction.Invoke(op, w);
                                    };
                                }
                                initializePhaseResult = PrepareSyncInfoAndShowDifference(syncDataProvider, ownerWindow, wrapperProcessAction, false, syncUserChoice);
                                if (initializePhaseResult == null)
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                // Identical same-name items skip the difference dialog and are
                                // marked identical.
                                initializePhaseResult = new PropertySyncOptions()
                                {
                                    ArePrimaryAndToSyncIdentical = true
                                };
                            }
                        }

                        if (initializePhaseResult != null)
                        {
                            // Every option path links the items except MakeSame.
                            initializePhaseResult.LinkProperties = true;
                            if(syncUserChoice.Value == SyncAction.MakeSame)
                            {
                                initializePhaseResult.LinkProperties = false;
                            }
                            syncOptions = initializePhaseResult;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (syncUserChoice.Value == SyncAction.SyncToDifferent)
                    {
                        var tuple = SyncToExistingPropertyDialogViewModel.ShowDialogAndGetSyncResults(this, syncDataProvider, ownerWindow, processAction);
                        if(tuple != null)
                        {
                            syncOptions = tuple.Item1;
                            syncToPI = tuple.Item2;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (syncUserChoice.Value == SyncAction.RemoveRelation)
                    {
                        isRel = true;
                    }
                }
                else
                {
                    return null;
                }
            }

            return new Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem, bool>(selectedUnit, syncOptions, syncToPI, isRel);
        }

        /// <summary>
        /// With associated differences, shows one multi-item dialog headed by this item and returns
        /// null either way, so the work happens only through each entry's ProcessAction. Without
        /// them, the single-pair dialog's options are returned.
        /// </summary>
        private PropertySyncOptions PrepareSyncInfoAndShowDifference(ISyncDataProvider syncDataProvider, Window ownerWindow, Action<Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> processAction, bool isDuplicate, SyncAction? syncAction = null)
        {
            PropertySyncOptions retVal = null;
            if(HasValidAssociatedPropertiesForSync(true))
            {
                var propertyItemSyncInfoList = new List<PropertyItemSyncInfo>();
                propertyItemSyncInfoList.Add(new PropertyItemSyncInfo()
                {
                    PrimaryPropertyItem = this,
                    CounterpartItem = new Soap.Model.SelectableItem<IPropertyItem>(CounterpartSyncableItem ?? CounterpartWithSameName, false),
                    ProcessAction = processAction
                });

                AssociatedProperties.ForEach(ap =>
                {
                    var info = Soap.GuardianPropertyContract.Behaviors.SyncBehaviorBase.CreatePropertyItemSyncInfo(ap, syncDataProvider, ownerWindow);
                    propertyItemSyncInfoList.Add(info);
                });

                if (SyncDifferenceResolutionViewModel.ShowDialogAndGetSyncOptions(propertyItemSyncInfoList, syncDataProvider, ownerWindow))
                {
                    retVal = null;
                }
            }
            else
            {
                var li = new Soap.Model.SelectableItem<IPropertyItem>(CounterpartSyncableItem != null ? CounterpartSyncableItem : CounterpartWithSameName, isDuplicate);
                retVal = SyncDifferenceResolutionDialogViewModel.ShowDialogAndGetSyncOptions(this, li, syncDataProvider, ownerWindow, processAction);
            }

            return retVal;
        }

        private bool PrepareSyncInfoAndShowDifferenceForDownloadCase(ISyncDataProvider syncDataProvider, Window ownerWindow, Action<Tuple<Soap.Models.Enums.PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> processAction, SyncAction? syncAction = null)
        {
            var propertyItemSyncInfoList = new List<PropertyItemSyncInfo>();
            PrepareSyncInfo(syncDataProvider, ownerWindow, syncAction, propertyItemSyncInfoList);

            // With no associated entries no dialog is shown and the result is true.
            return propertyItemSyncInfoList.Any() ? SyncDifferenceResolutionViewModel.ShowDialogAndGetSyncOptions(propertyItemSyncInfoList, syncDataProvider, ownerWindow) : true;
        }

        /// <summary>
        /// Appends only the associated items' entries to the caller's list, never this item's, and
        /// reports whether there were any.
        /// </summary>
        public bool PrepareSyncInfo(ISyncDataProvider syncDataProvider, Window ownerWindow, SyncAction? syncAction, List<PropertyItemSyncInfo> propertyItemSyncInfoList)
        {
            var handleAssociatedProperties = HasValidAssociatedPropertiesForSync(true);
            if (handleAssociatedProperties)
            {
                AssociatedProperties.ForEach(associatedProperty =>
                {
                    var info = Soap.GuardianPropertyContract.Behaviors.SyncBehaviorBase.CreatePropertyItemSyncInfo(associatedProperty, syncDataProvider, ownerWindow);
                    propertyItemSyncInfoList.Add(info);
                });
            }

            return handleAssociatedProperties;
        }

        /// <summary>
        /// Resets the preview images.
        /// This is typically called when the item is changed and needs to regenerate preview images
        /// </summary>
        public void ResetPreviewImages()
        {
            // Both private setters run, each raising its own notification. The null caches make
            // the next getter read start a new render.
            PreviewImageWide = PreviewImage = null;
        }

        public CloudProperty GetCloudProperty()
        {
            return CloudProperty;
        }

        public Element GetRevitElement()
        {
            return null;
        }

        public Category GetRevitCategory(IDocumentWrapper documentWrapper)
        {
            return null;
        }

        public object GetRevitElementOrCategory()
        {
            return null;
        }

        public object GetDataObject() => CloudProperty;

        public void SetDataObject(CloudProperty cloudProperty)
        {
            // The property is accepted only when a UniversalPropertyInfo can be created from it.
            // The cloud manager is then told that this item's info is invalid. CloudDEM must be
            // set.
            if(UniversalPropertyInfo.Create(cloudProperty) != null)
            {
                CloudProperty = cloudProperty;
                CloudDEM.HandlePropertyUPIInvalidated(ListUtils.New<IPropertyItem>(this), true);
            }
        }

        #region ICreateSyncableInterface

        /// <summary>
        /// Asks the cloud document which names are taken for this item's guid and type. Returns
        /// null when there is no cloud document.
        /// </summary>
        public List<string> GetOtherTakenNames(DocumentEntityManagerBase documentEntityManager)
        {
            IPropertyItem item = this;
            var cloudProperyUniqueId = item.GetCloudPropertyUniqueId();
            var cloudDoc = documentEntityManager.DocumentWrapper.GetCloudDocument();
            if (cloudDoc != null)
            {
                return cloudDoc.GetTakenCloudPropertyNames(cloudProperyUniqueId, item.PropertyType);
            }
            else
            {
                return null;
            }
        }

        #endregion

        public bool EnsureIsValidItem()
        {
            // Cloud entities are always valid, so RefreshUpdatedItemMapping depends only on the
            // mapset being available.
            return true;
        }

        #region ITransferableItem

        public MappingContainer CreateMappingTo(GuardianPropertyManager guardianPropertyManager, PropertyIdentifierWithItemElementId destinationPIWithId, bool createOneTimeMapping, bool iscalledFromUserAction, Window ownerWindow, bool skipIfMappingConflict, int? actionType = default)
        {
            return MappingBehavior.CreateMappingTo(guardianPropertyManager, destinationPIWithId, createOneTimeMapping, iscalledFromUserAction, actionType, ownerWindow, skipIfMappingConflict);
        }
        public void DetachMapping(GuardianPropertyManager guardianPropertyManager, bool setAllowThisTime, bool propagating)
        {
            MappingBehavior?.DetachMapping(guardianPropertyManager, setAllowThisTime, propagating);
        }

        #endregion

        #region IIdentifiableItem

        /// <summary>
        /// Builds the identity from the UPI, unlike the static overload, which builds it from
        /// CloudProperty.
        /// </summary>
        public PropertyIdentity GetPropertyIdentityForEntity() => UniversalPropertyInfo.AsPropertyIdentity();

        /// <summary>
        /// Returns the first item of the same type in the cloud manager's lists whose identity
        /// conceptually equals the identifier. View filters and other types return null.
        /// </summary>
        public IPropertyItem GetMatchingEntityFromDocumentLoader(PropertyIdentifier propertyIdentifier, bool ignoreCase)
        {
            if (PropertyType == MelreNix.Model.PropertyType.FillPattern)
            {
                return CloudDEM.FillPatterns_All.FirstOrDefault(x => x.GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier, ignoreCase) == true);
            }
            if (PropertyType == MelreNix.Model.PropertyType.LineStyle)
            {
                return CloudDEM.LineStyle_All.FirstOrDefault(x => x.GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier, ignoreCase) == true);
            }
            else if (PropertyType == MelreNix.Model.PropertyType.LinePattern)
            {
                return CloudDEM.LinePatterns_All.FirstOrDefault(x => x.GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier, ignoreCase) == true);
            }
            else if (PropertyType == MelreNix.Model.PropertyType.SystemFamily)
            {
                return CloudDEM.SystemFamilies_All.FirstOrDefault(x => x.GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier, ignoreCase) == true);
            }
            else if (PropertyType == MelreNix.Model.PropertyType.ProjectParameter)
            {
                return CloudDEM.ProjectParameter_All.FirstOrDefault(x => x.GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier, ignoreCase) == true);
            }
            else if (PropertyType == MelreNix.Model.PropertyType.SharedParameter)
            {
                return CloudDEM.SharedParameter_All.FirstOrDefault(x => x.GetPropertyIdentityForEntity().AsPropertyIdentifier()?.AreConceptuallyEqual(propertyIdentifier, ignoreCase) == true);
            }
            return null;
        }

        #endregion

        #region IGuardableItem

        public object GetRevitElementOrCategory(Document document)
        {
            return null;
        }

        public object GetDataObject(IDocumentWrapper documentWrapper)
        {
            return CloudProperty;
        }

        #endregion

        #region Sample

        /// <summary>
        /// Stamps the current license user and UTC time before building the upload detail so the
        /// clone carries them. After a successful upload it updates the modified info and copies
        /// the type-specific details back from the uploaded copy.
        /// </summary>
        public async Task UpdateCloudPropertyDetailsToCloud(IPropertyItem cloudPropertyItem, Window parentWindow)
        {
            cloudPropertyItem.GuardianPropertyRepresentation.PropertyBasicInfo.ModifedBy = Soap.Revit.Applications.SoapApplication.LicenseInfo.UserName;
            cloudPropertyItem.GuardianPropertyRepresentation.PropertyBasicInfo.ModifiedDateUtc = DateTime.UtcNow;

            var uploadDetail = UpdateCloudPropertyUploadDetail(cloudPropertyItem);
            if (uploadDetail != null)
            {
                var data = await CloudPropertySyncBehavior.UploadPropertyToCloudAsync(cloudPropertyItem, uploadDetail, parentWindow).ConfigureAwait(false);
                if (data?.CloudPropertyChangesetsSuccesskBackingField?.Any() == true)
                {
                    (cloudPropertyItem as CloudEntity)?.UpdateLastModifiedDateAndByFromChangesets(data.CloudPropertyChangesetsSuccesskBackingField.Select(x => (IChangeset)x).ToList());
                    if (cloudPropertyItem.PropertyType == MelreNix.Model.PropertyType.FillPattern)
                    {
                        cloudPropertyItem.GuardianPropertyRepresentation.FillPatternDetails = uploadDetail.CloudProperty.FillPatternDetails;
                    }
                    else if (cloudPropertyItem.PropertyType == MelreNix.Model.PropertyType.LineStyle)
                    {
                        cloudPropertyItem.GuardianPropertyRepresentation.LineStyleDetails = uploadDetail.CloudProperty.LineStyleDetails;
                    }
                    else if (cloudPropertyItem.PropertyType == MelreNix.Model.PropertyType.LinePattern)
                    {
                        cloudPropertyItem.GuardianPropertyRepresentation.LinePatternDetails = uploadDetail.CloudProperty.LinePatternDetails;
                    }
                    else if (cloudPropertyItem.PropertyType == MelreNix.Model.PropertyType.SystemFamily)
                    {
                        cloudPropertyItem.GuardianPropertyRepresentation.SystemFamilyTypeDetails = uploadDetail.CloudProperty.SystemFamilyTypeDetails;
                    }
                    else if (cloudPropertyItem.PropertyType == MelreNix.Model.PropertyType.ProjectParameter || cloudPropertyItem.PropertyType == MelreNix.Model.PropertyType.SharedParameter)
                    {
                        cloudPropertyItem.GuardianPropertyRepresentation.ParameterDetails = uploadDetail.CloudProperty.ParameterDetails;
                    }
                }
            }
        }

        /// <summary>
        /// Builds an upload detail from a deep clone of the cloud property. Flags come from default
        /// sync options, and type-specific details come from the representation. Returns null for a
        /// null item.
        /// </summary>
        public AddOrEditCloudPropertyDetail UpdateCloudPropertyUploadDetail(IPropertyItem propertyItem)
        {
            if (propertyItem != null)
            {
                var props = new PropertySyncOptions();
                var detail = new AddOrEditCloudPropertyDetail()
                {
                    CloudProperty = propertyItem.GetCloudProperty().DeepClone(),
                    ModifyName = props.ModifyName,
                    ModifyContent = props.ModifyContent,
                    ModifyFull = (props.ModifyName && props.ModifyContent) || (!props.ModifyName && !props.ModifyContent && !props.ArePrimaryAndToSyncIdentical),
                };

                var ws = propertyItem.GuardianPropertyRepresentation;
                if (propertyItem.PropertyType == MelreNix.Model.PropertyType.FillPattern)
                {
                    ws.FillPatternDetails.Unit = propertyItem.GetCloudProperty().FillPatternDetails.Unit;
                    detail.CloudProperty.FillPatternDetails = ws.FillPatternDetails;
                }
                else if (propertyItem.PropertyType == MelreNix.Model.PropertyType.LineStyle)
                {
                    detail.CloudProperty.LineStyleDetails = ws.LineStyleDetails;
                }
                else if (propertyItem.PropertyType == MelreNix.Model.PropertyType.LinePattern)
                {
                    ws.LinePatternDetails.Unit = propertyItem.GetCloudProperty().LinePatternDetails.Unit;
                    detail.CloudProperty.LinePatternDetails = ws.LinePatternDetails;
                }
                else if (propertyItem.PropertyType == MelreNix.Model.PropertyType.SystemFamily)
                {
                    var item1 = ws.SystemFamilyTypeDetails;
                    var item2 = propertyItem?.GuardianPropertyRepresentation?.SystemFamilyTypeDetails;
                    detail.CloudProperty.SystemFamilyTypeDetails = ws.SystemFamilyTypeDetails;
                }
                else if (propertyItem.PropertyType == MelreNix.Model.PropertyType.ProjectParameter || propertyItem.PropertyType == MelreNix.Model.PropertyType.SharedParameter)
                {
                    detail.CloudProperty.ParameterDetails = ws.ParameterDetails;
                }

                // The item now represents the cloned property, so later edits apply to the
                // uploaded copy.
                propertyItem.GuardianPropertyRepresentation = detail.CloudProperty;
                return detail;
            }
            return null;
        }

        #endregion


        #region IExtensibleElement

        public ProtectedElementExtensibleData ProtectedElementExtensibleData
        {
            get => _protectedElementExtensibleData;
            set
            {
                if (Equals(_protectedElementExtensibleData, value)) return;
                _protectedElementExtensibleData = value;
                RefreshProperty(nameof(ProtectedElementExtensibleData));
            }
        }

        public ProtectedElementExtensibleData EnsureProtectedElementExtensibleData(string workspaceGuid)
        {
            // The Ensure* methods for protection data clear the stored value and return null,
            // whatever workspace is given.
            ProtectedElementExtensibleData = null; 

            return ProtectedElementExtensibleData;
        }

        #endregion

        #region IProtectionType

        public ProtectedTypeExtensibleData ProtectedTypeExtensibleData
        {
            get => _protectedTypeExtensibleData;
            set
            {
                if (Equals(_protectedTypeExtensibleData, value)) return;
                _protectedTypeExtensibleData = value;
                RefreshProperty(nameof(ProtectedTypeExtensibleData));
            }
        }

        public ProtectedTypeExtensibleData EnsureProtectedTypeExtensibleData(string workspaceGuid)
        {
            ProtectedTypeExtensibleData = null;

            return ProtectedTypeExtensibleData;
        }

        /// <summary>
        /// These flags are always false for cloud entities.
        /// </summary>
        public bool IsTypeProtectionExists => false;

        public bool IsElementType => false;

        #endregion

        #region IProtectionViewTemplate

        public ProtectedViewTemplateExtensibleData ProtectedViewTemplateExtensibleData
        {
            get => _protectedViewTemplateExtensibleData;
            set
            {
                if (Equals(_protectedViewTemplateExtensibleData, value)) return;
                _protectedViewTemplateExtensibleData = value;
                RefreshProperty(nameof(ProtectedViewTemplateExtensibleData));
            }
        }

        public ProtectedViewTemplateExtensibleData EnsureProtectedViewTemplateExtensibleData(string workspaceGuid)
        {
            ProtectedViewTemplateExtensibleData = null;
            return ProtectedViewTemplateExtensibleData;
        }

        public bool IsViewTemplateProtectionExists => false;
        public bool IsViewTemplate => false;

        #endregion

        #region IProtectionViewFilter

        public ProtectedViewFilterExtensibleData ProtectedViewFilterExtensibleData
        {
            get => _protectedViewFilterExtensibleData;
            set
            {
                if (Equals(_protectedViewFilterExtensibleData, value)) return;
                _protectedViewFilterExtensibleData = value;
                RefreshProperty(nameof(ProtectedViewFilterExtensibleData));
            }
        }

        public ProtectedViewFilterExtensibleData EnsureProtectedViewFilterExtensibleData(string workspaceGuid)
        {
            ProtectedViewFilterExtensibleData = null;
            return ProtectedViewFilterExtensibleData;
        }

        public bool IsViewFilterProtectionExists => false;
        public bool IsViewFilter => false;

        #endregion

        #region IUtilityElement

        public ElementUtilityExtensibleData ElementUtilityExtensibleData
        {
            get => _elementUtilityExtensibleData;
            set
            {
                if (Equals(_elementUtilityExtensibleData, value)) return;
                _elementUtilityExtensibleData = value;
                RefreshProperty(nameof(ElementUtilityExtensibleData));
            }
        }

        public string SystemFamilyName
        {
            // Derived from the system family kind on every read. The setter stores nothing.
            get => RevitUtils.GetSystemFamilyName(GuardianPropertyRepresentation?.SystemFamilyTypeDetails?.SystemFamilyKind);
            set
            {
                if (string.Equals(SystemFamilyName, value)) return;
            }
        }

        public ElementUtilityExtensibleData EnsureElementUtilityExtensibleData(string workspaceGuid)
        {
            if (ElementUtilityExtensibleData == null)
            {
                // Only system family types whose UPI type name is "ViewFamilyType", compared
                // case-insensitively, are looked up, and only when nothing is cached. The element
                // passed is GetRevitElement(), which returns null for this type.
                if (PropertyType == MelreNix.Model.PropertyType.SystemFamily &&
                    string.Equals("ViewFamilyType", UPI.Type.Name, StringComparison.OrdinalIgnoreCase))
                {
                    ElementUtilityExtensibleData = Soap.Tools.ElementUtilityExtensibleStorageHelper.GetElementUtilityInfo(GetRevitElement());
                }
            }

            return ElementUtilityExtensibleData;
        }

        #endregion

        /// <summary>
        /// Same property type is required. System families must also share the exact UPI
        /// ParentName, so two system family types with different parent names are not similar.
        /// </summary>
        public bool IsPropertyItemOfSimilarPropertyTypeAndKind(IPropertyItem propertyItem)
        {
            if(propertyItem == null) return false;
            var retVal = propertyItem.PropertyType == PropertyType;
            if(retVal)
            {
                if(PropertyType == MelreNix.Model.PropertyType.SystemFamily)
                {
                    retVal = string.Equals(this.UniversalPropertyInfo.ParentName, propertyItem.UniversalPropertyInfo.ParentName);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Transient edit flag, excluded from JSON serialization and from the custom equality
        /// comparison.
        /// </summary>
        [JsonIgnore]
        [ComparerIgnore]
        public bool IsDirty
        {
            get => _isDirty;
            set
            {
                if (_isDirty == value) return;
                _isDirty = value;
                RefreshProperty(nameof(IsDirty));
            }
        }
    }
}
