/*
 * Adds the property-item side of a Revit-backed entity: its cloud-property form, mapping state,
 * sync and validation status, duplicate and namesake matching, change history and lazily built
 * behavior objects. Most setters follow one pattern: return early when the value is unchanged,
 * store it, then raise change notifications for the property and for every computed property that
 * reads it. Because of this, a computed getter such as IsMatchPresent or MatchingNames refreshes
 * whenever a setter it depends on changes. RefreshUpdatedItemMapping ties several parts together:
 * it clears MappingContainer, finds the nearest concrete group ancestor, and asks that group to
 * reapply the session mapping set to this one item.
 */
namespace Soap.NewDocLoader.Entity
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Newtonsoft.Json;
    using Soap.CloudProperties;
    using Soap.CustomControls;
    using Soap.CustomEqualityComparison;
    using Soap.CustomEqualityComparison.Attributes;
    using Soap.GuardianPropertyContract;
    using Soap.GuardianPropertyContract.Behaviors;
    using Soap.LoadIntersepter;
    using Soap.LoadIntersepter.InterseptedElements;
    using Soap.LoadIntersepter.Mappings;
    using Soap.Mapping.ClientModel;
    using Soap.Models;
    using Soap.NewDocLoader.DocumentLevel;
    using Soap.NewDocLoader.Explorer;
    using Soap.NewDocLoader.FamilyMapper;
    using Soap.Properties;
    using Soap.Utils;
    using MelreNix.Model;

    public partial class RevitEntity : SoapElementBase, IPropertyItem
    {
        /// <summary>
        /// Builds the cloud-property form of the wrapped Revit object once and caches it. Later
        /// calls do nothing while the cache is non-null. A null result leaves the cache empty, so
        /// the next call tries again. That happens with Material, Subcategory and ViewTemplate,
        /// with any type the switch does not list, with a null PropertyType, and when an exception
        /// is thrown.
        /// </summary>
        public void EnsureGuardianPropertyRepresentationInitialized()
        {
            if (this._cloudPropertyRepresentation == null)
            {
                try
                {
                    if (this.PropertyType != null)
                    {
                        // Each case casts GetDataObject() with "as", so a data object of the wrong
                        // Revit type reaches the helper as null rather than throwing here.
                        switch (this.PropertyType.GetValueOrDefault())
                        {
                            // These types break without assigning, so the cache stays null for
                            // them and every call comes back to this switch.
                            case MelreNix.Model.PropertyType.Material:
                            case MelreNix.Model.PropertyType.Subcategory:
                            case MelreNix.Model.PropertyType.ViewTemplate:
                                break;
                            case MelreNix.Model.PropertyType.FillPattern:
                                // The "?." means a data object that is not a FillPatternElement
                                // passes a null pattern to the helper instead of failing on the
                                // call.
                                this._cloudPropertyRepresentation =
                                    FillPatternHelper.GetCloudPropertyForRevitFillPattern(
                                        (this.GetDataObject() as FillPatternElement)?.GetFillPattern());
                                break;
                            case MelreNix.Model.PropertyType.LinePattern:
                                this._cloudPropertyRepresentation =
                                    LinePatternHelper.GetCloudPropertyForRevitLinePattern(
                                        (this.GetDataObject() as LinePatternElement)?.GetLinePattern());
                                break;
                            case MelreNix.Model.PropertyType.ViewFilter:
                                this._cloudPropertyRepresentation = ViewFiltersAdapter.GetCloudPropertyForRevitViewFilter(
                                    this.GetDataObject() as ParameterFilterElement, this.DocumentEntityManager, null);
                                break;
                            case MelreNix.Model.PropertyType.SharedParameter:
                            case MelreNix.Model.PropertyType.ProjectParameter:
                                // Shared and project parameters share one adapter, which also
                                // receives the parameter definition from UPI.
                                this._cloudPropertyRepresentation = ParameterAdapter.GetCloudProperty(
                                    this.GetDataObject() as ParameterElement, this.DocumentEntityManager,
                                    this.UPI.ParameterDefinition);
                                break;
                            case MelreNix.Model.PropertyType.SystemFamily:
                                this._cloudPropertyRepresentation =
                                    SystemFamilyTypeHelper.GetCloudPropertyForRevitSystemFamilyType(
                                        this.GetDataObject() as ElementType, this.RevitDEM);
                                break;
                            case MelreNix.Model.PropertyType.LineStyle:
                                this._cloudPropertyRepresentation = LineStylesAdapter.GetCloudPropertyForRevitLineStyle(
                                    this.GetDataObject() as Category, this.DocumentEntityManager);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is reported in a dialog and not rethrown. The cache stays
                    // null, so a later call retries the same conversion.
                    StringUtils.ShowGuardianExceptionDialog(ex, null);
                }
            }
        }

        public string SystemFamilyName
        {
            get
            {
                // For system families the name is read from the live ElementType on every get and
                // overwrites the stored value without raising a notification. For other types the
                // getter returns whatever was last set.
                if (this.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.SystemFamily)
                {
                    this._systemFamilyName = (this.GetDataObject() as ElementType)?.FamilyName;
                }

                return this._systemFamilyName;
            }
            set
            {
                // The ordinal comparison makes a change in letter case count as a new value and
                // raise a notification.
                if (string.Equals(_systemFamilyName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _systemFamilyName = value;
                RaiseAndSetIfChanged(nameof(SystemFamilyName));
            }
        }

        /// <summary>
        /// Holds the ids found to duplicate this item. Null and an empty list both mean none were
        /// found.
        /// </summary>
        private List<IPropertyIdWrapper> _duplicateElementIds;
        public List<IPropertyIdWrapper> DuplicateElementIds
        {
            get
            {
                return this._duplicateElementIds;
            }
            set
            {
                // List<T> does not override Equals, so this is a reference check. Re-assigning the
                // same list after changing its contents raises no notifications.
                if (object.Equals(this._duplicateElementIds, value))
                {
                    return;
                }

                this._duplicateElementIds = value;
                // IsDuplicateAvailable is computed from this list, so it is notified together with
                // the list itself.
                this.RaiseAndSetIfChanged(nameof(IsDuplicateAvailable));
                this.RaiseAndSetIfChanged(nameof(DuplicateElementIds));
            }
        }

        public DuplicatePropertyItemSet DuplicatePropertyItemSet
        {
            get
            {
                return _duplicatePropertyItemSet;
            }

            set
            {
                if (object.Equals(_duplicatePropertyItemSet, value))
                {
                    return;
                }

                _duplicatePropertyItemSet = value;
                this.RaiseAndSetIfChanged(nameof(DuplicatePropertyItemSet));
                // Refreshed under its own name as well as raised, so listeners of both kinds see
                // the new set.
                this.RefreshProperty("DuplicatePropertyItemSet");
            }
        }

        /// <summary>
        /// True only when duplicates can be detected for this item and none have been recorded. For
        /// example, a detectable item with two duplicate ids gives false. A non-detectable item
        /// gives false whatever the list holds.
        /// </summary>
        public bool IsDuplicateAvailable
        {
            get
            {
                if (this.IsDuplicateDetectable)
                {
                    // A null list counts as zero, the same as an empty one.
                    return (this.DuplicateElementIds?.Count ?? 0) == 0;
                }

                return false;
            }
        }

        /// <summary>
        /// Entities built from the Revit document always report false here.
        /// </summary>
        public bool IsCloudProperty { get { return false; } }
        private List<string> _namesakeList;
        public List<string> NamesakeList
        {
            get
            {
                return this._namesakeList;
            }
            set
            {
                if (object.Equals(this._namesakeList, value))
                {
                    return;
                }

                this._namesakeList = value;
                this.RaiseAndSetIfChanged(nameof(NamesakeList));
            }
        }

        /// <summary>
        /// True when a mapping is attached or an extra processing delegate is set. Both setters
        /// notify this property.
        /// </summary>
        public bool HasProcessingPayload => this.IsMapped || this.AdditionalProcessingPayload != null;

        public bool IsAutoApplyMappingOn
        {
            get
            {
                // Falls back to false when the manager or its options are missing, so auto-apply
                // stays off unless it is explicitly enabled.
                return this.DocumentEntityManager?.EntityOperationOptions?.IsAutoApplyMappingOn ?? false;
            }
        }

        private bool _isDirty;
        /// <summary>
        /// JsonIgnore keeps this flag out of Newtonsoft serialization.
        /// </summary>
        [JsonIgnore]
        [ComparerIgnore]
        public bool IsDirty
        {
            get => this._isDirty;
            set
            {
                if (this._isDirty == value)
                {
                    return;
                }

                this._isDirty = value;
                this.RaiseAndSetIfChanged(nameof(IsDirty));
            }
        }

        /// <summary>
        /// Maps a server reason code to a localized message and sets the failure flag. The
        /// comparison is ordinal and case-sensitive. Any other code, null included, leaves both the
        /// message and the flag unchanged. This method never clears an earlier failure.
        /// </summary>
        public void ProcessValidationIssue(string reason_code)
        {
            if (string.Equals(reason_code, "NAMEEXISTS"))
            {
                this.SyncValidationMessage = Resources.GuardianSync_PropertyNameExists;
                this.SyncValidationFailed = true;
            }
            else if (string.Equals(reason_code, "CHECKEDOUT"))
            {
                this.SyncValidationMessage = Resources.GuardianSync_PropertyCheckedOut;
                this.SyncValidationFailed = true;
            }
        }

        /// <summary>
        /// Mapping state is defined by MappingContainer alone. Clearing the container makes the
        /// item unmapped.
        /// </summary>
        public override bool IsMapped => this.MappingContainer != null;

        public override bool IsCleanupMapping => this.MappingContainer?.IsCleanupMapping ?? false;

        public override string Description
        {
            get
            {
                // The getter has side effects: an empty or null description also clears the
                // tooltip, and every read refreshes the tooltip display.
                string description = this.EntityBehavior.GetEntityDescription();
                if (string.IsNullOrEmpty(description))
                {
                    this.DescriptionTooltip = null;
                }

                this.RefreshProperty("DescriptionTooltip");
                return description;
            }
        }

        public bool AllowThisTime
        {
            get
            {
                return this._allowThisTime;
            }
            set
            {
                if (this._allowThisTime == value)
                {
                    return;
                }

                this._allowThisTime = value;
                // CanMappingBeRemoved reads AllowThisTime, so it has to be notified whenever this
                // flag changes.
                this.RaiseAndSetIfChanged(nameof(CanMappingBeRemoved));
                this.RaiseAndSetIfChanged(nameof(AllowThisTime));
                this.RefreshProperty("IsAllowThisTimeOnly");
                this.RefreshProperty("MappingDestination");
                // For an external-family symbol the parent's IsAllowThisTimeOnly is refreshed too,
                // because the parent row's display depends on its children.
                if (this.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.ExternalFamily && this.UPI.IsFamilySymbol)
                {
                    this.Parent?.RefreshProperty("IsAllowThisTimeOnly");
                }
            }
        }

        private string _descriptionTooltip;
        public override string DescriptionTooltip
        {
            get
            {
                return this._descriptionTooltip;
            }
            set
            {
                if (string.Equals(this._descriptionTooltip, value))
                {
                    return;
                }

                this._descriptionTooltip = value;
                this.RaiseAndSetIfChanged(nameof(DescriptionTooltip));
            }
        }

        public IMappingContainer MappingContainer
        {
            get
            {
                return this._mappingContainer;
            }
            set
            {
                // Compares against the current container through the getter. Assigning the same
                // instance again does nothing, so it is never subscribed twice.
                if (object.Equals(this.MappingContainer, value))
                {
                    return;
                }

                // The incoming value is stored as the concrete MappingContainer type. In the null
                // branch this cast yields null, which clears the field.
                MappingContainer existingContainer = (value as MappingContainer);
                if (value == null)
                {
                    if (this._mappingContainer != null)
                    {
                        // Unsubscribes from the old container before replacing it, so events from
                        // that container no longer reach this entity.
                        this._mappingContainer.PropertyChanged -= this.MappingContainer_PropertyChanged;
                    }

                    this._mappingContainer = existingContainer;
                    this.ProcessMappingChanged();
                }
                else
                {
                    if (this._mappingContainer != null)
                    {
                        this._mappingContainer.PropertyChanged -= this.MappingContainer_PropertyChanged;
                    }

                    this._mappingContainer = existingContainer;
                    // ProcessMappingChanged runs after the new container is stored. It is the same
                    // in both branches, but in this branch it runs before the event subscription.
                    this.ProcessMappingChanged();
                    this._mappingContainer.PropertyChanged += this.MappingContainer_PropertyChanged;
                }

                // Every computed property that reads MappingContainer or its MappingInfo is
                // notified here, so the display never shows stale mapping flags.
                this.RaiseAndSetIfChanged(nameof(IsMapped));
                this.RaiseAndSetIfChanged(nameof(HasProcessingPayload));
                this.RaiseAndSetIfChanged(nameof(CanMappingBeRemoved));
                this.RaiseAndSetIfChanged(nameof(IsCleanupMapping));
                this.RaiseAndSetIfChanged(nameof(HasDBDefinedMapping));
                this.RaiseAndSetIfChanged(nameof(CanToggleCleanup));
                this.RaiseAndSetIfChanged(nameof(IsExistingAndUnchangedMapping));
                this.RaiseAndSetIfChanged(nameof(IsExistingAndUnchangedCleanup));
                this.RaiseAndSetIfChanged(nameof(MappingContainer));
            }
        }

        public bool IsAllowThisTimeOnly
        {
            get
            {
                return this.EntityBehavior.IsAllowThisTimeOnly;
            }
        }

        public virtual string MappingDestination
        {
            get
            {
                return this.EntityBehavior.MappingDestination;
            }
        }

        /// <summary>
        /// Change history for the element. Only code in this class can set it, and its setter
        /// notifies the two "last modified" properties derived from it.
        /// </summary>
        private List<IChangeset> _elementChangesets;
        public List<IChangeset> ElementChangesets
        {
            get
            {
                return this._elementChangesets;
            }
            private set
            {
                if (object.Equals(this._elementChangesets, value))
                {
                    return;
                }

                this._elementChangesets = value;
                this.RaiseAndSetIfChanged(nameof(LastModifiedBy));
                this.RaiseAndSetIfChanged(nameof(LastModifiedFriendlyDate));
                this.RaiseAndSetIfChanged(nameof(ElementChangesets));
            }
        }

        /// <summary>
        /// Takes the user from the newest changeset by ChangeDateLocalTime. A null or empty list
        /// gives null. When two dates are equal, the one that comes first in the list wins, because
        /// OrderByDescending keeps the original order for equal keys.
        /// </summary>
        public string LastModifiedBy =>
            this.ElementChangesets?.OrderByDescending(x => x.ChangeDateLocalTime).FirstOrDefault()?.Username;

        /// <summary>
        /// Uses the same newest-changeset choice as LastModifiedBy, so the user and the date always
        /// describe the same changeset.
        /// </summary>
        public string LastModifiedFriendlyDate =>
            this.ElementChangesets?.OrderByDescending(x => x.ChangeDateLocalTime).FirstOrDefault()?.ChangeFriendlyDate;

        public string HostOrientationString
        {
            get
            {
                return this.GetHostOrientationString();
            }
        }

        public bool IsBuiltInCategotyItem { get { return this.UniversalPropertyInfo.IsBuiltInCategory; } }

        /// <summary>
        /// Built-in category items and shared parameters are always shown as linked candidates,
        /// whatever their other state.
        /// </summary>
        public bool IsAlwaysShowLinked { get { return this.IsBuiltInCategotyItem || this.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.SharedParameter; } }


        public bool IsDuplicateDetectable
        {
            get
            {
                // Detection is decided by a shared global rule that looks at leaf level, UPI and
                // the subcategory's parent category id.
                return GlobalDuplicateDetection.IsDuplicateDetectable(this.IsLeafLevelPropertyItem, this.UPI, this.UniversalPropertyInfo.SubCategoryParentCatId);
            }
        }

        public bool IsScannableForUsage
        {
            get
            {
                return GlobalScanning.IsScannableForUsage(this.IsLeafLevelPropertyItem, this.PropertyType, this.UniversalPropertyInfo.SubCategoryParentCatId);
            }
        }

        public bool IsScannableForDependents
        {
            get{
                return GlobalScanning.IsScannableForDependents(this.IsLeafLevelPropertyItem, this.PropertyType, this.UniversalPropertyInfo.SubCategoryParentCatId);
            }
        }

        /// <summary>
        /// An item counts as a leaf, meaning a concrete property rather than a grouping, exactly
        /// when it carries UPI. The detection and scanning rules above depend on this.
        /// </summary>
        public bool IsLeafLevelPropertyItem
        {
            get
            {
                return this.UPI != null;
            }
        }

        public bool IsSyncable
        {
            get
            {
                // Syncability is decided by a global rule applied to the whole item.
                return GlobalSync.IsSyncablePropertyItem(this);
            }
        }

        public bool IsSyncablePopulated
        {
            get
            {
                return this._isSyncablePopulated;
            }
            set
            {
                if (this._isSyncablePopulated == value)
                {
                    return;
                }

                this._isSyncablePopulated = value;
                // IsSyncableOperationGoingOn reads this flag, so it is both raised and refreshed
                // whenever the flag changes.
                this.RaiseAndSetIfChanged(nameof(IsSyncableOperationGoingOn));
                this.RaiseAndSetIfChanged(nameof(IsSyncablePopulated));
                this.RefreshProperty("IsSyncableOperationGoingOn");
            }
        }

        public bool IsSyncableOperationGoingOn
        {
            get
            {
                // A sync operation counts as ongoing only when the item is syncable, its sync data
                // is not yet populated or a sync attempt is running, and a sync data provider
                // exists. For example, a syncable item with populated data and no attempt running
                // gives false.
                if (this.IsSyncable && (!this.IsSyncablePopulated || this.SyncAttemptInProcess))
                {
                    return (this.Context?.GuardianPropertyManager?.SyncDataProvider != null);
                }

                return false;
            }
        }

        public bool IsMatchPresent
        {
            get
            {
                // A linked item always has a match. An unlinked item needs at least one duplicate
                // counterpart, and the same-name counterpart must also be marked identical.
                if (this.IsLinked == false)
                {
                    return (this.DuplicateCounterpartItems?.Any() ?? false) && this.IsCounterpartWithSameNameAlsoIdentical;
                }

                return true;
            }
        }

        private bool _isDestinationMatchPresent;
        public bool IsDestinationMatchPresent
        {
            get
            {
                return this._isDestinationMatchPresent;
            }
            set
            {
                if (this._isDestinationMatchPresent == value)
                {
                    return;
                }

                this._isDestinationMatchPresent = value;
                this.RaiseAndSetIfChanged(nameof(IsDestinationMatchPresent));
            }
        }

        public bool IsLinked
        {
            get
            {
                // Being linked means having a counterpart. The counterpart setter notifies
                // IsLinked, so the two always change together.
                return this.CounterpartSyncableItem != null;
            }
        }

        public bool IsInSync
        {
            get
            {
                return this._isInSync;
            }
            // Only code in this class can set the in-sync flags. Outside code reads them but
            // cannot change them.
            private set
            {
                if (this._isInSync == value)
                {
                    return;
                }

                this._isInSync = value;
                this.RaiseAndSetIfChanged(nameof(IsInSync));
                this.RefreshProperty("IsInSync");
            }
        }

        private bool _isNotInSync_NameMismatch;
        public bool IsNotInSync_NameMismatch
        {
            get
            {
                return this._isNotInSync_NameMismatch;
            }

            private set
            {
                if (this._isNotInSync_NameMismatch == value)
                {
                    return;
                }

                this._isNotInSync_NameMismatch = value;
                this.RaiseAndSetIfChanged(nameof(IsNotInSync_NameMismatch));
            }
        }

        private bool _isNotInSync_ContentMismatch;
        public bool IsNotInSync_ContentMismatch
        {
            get
            {
                return this._isNotInSync_ContentMismatch;
            }

            private set
            {
                if (this._isNotInSync_ContentMismatch == value)
                {
                    return;
                }

                this._isNotInSync_ContentMismatch = value;
                this.RaiseAndSetIfChanged(nameof(IsNotInSync_ContentMismatch));
            }
        }

        private IPropertyItem _counterpartSyncableItem;
        public IPropertyItem CounterpartSyncableItem
        {
            get
            {
                return this._counterpartSyncableItem;
            }
            set
            {
                if (object.Equals(this._counterpartSyncableItem, value))
                {
                    return;
                }

                // Notifies every computed property that reads the counterpart: IsLinked,
                // IsMatchPresent and MatchingNames.
                this._counterpartSyncableItem = value;
                this.RaiseAndSetIfChanged(nameof(IsLinked));
                this.RaiseAndSetIfChanged(nameof(IsMatchPresent));
                this.RaiseAndSetIfChanged(nameof(MatchingNames));
                this.RaiseAndSetIfChanged(nameof(CounterpartSyncableItem));
            }
        }

        private IPropertyItem _counterpartWithSameName;
        public IPropertyItem CounterpartWithSameName
        {
            get
            {
                return this._counterpartWithSameName;
            }

            set
            {
                if (object.Equals(this._counterpartWithSameName, value))
                {
                    return;
                }

                this._counterpartWithSameName = value;
                this.RaiseAndSetIfChanged(nameof(CounterpartWithSameName));
            }
        }

        private bool _isCounterpartWithSameNameAlsoIdentical;
        public bool IsCounterpartWithSameNameAlsoIdentical
        {
            get
            {
                return this._isCounterpartWithSameNameAlsoIdentical;
            }
            set
            {
                if (this._isCounterpartWithSameNameAlsoIdentical == value)
                {
                    return;
                }

                this._isCounterpartWithSameNameAlsoIdentical = value;

                // IsMatchPresent is combined from this flag and the duplicate counterpart list, so
                // a change to either one notifies it.
                this.RaiseAndSetIfChanged(nameof(IsMatchPresent));
                this.RaiseAndSetIfChanged(nameof(IsCounterpartWithSameNameAlsoIdentical));
            }
        }

        private List<IPropertyItem> _duplicateCounterpartItems;
        public List<IPropertyItem> DuplicateCounterpartItems
        {
            get
            {
                return this._duplicateCounterpartItems;
            }
            set
            {
                if (object.Equals(this._duplicateCounterpartItems, value))
                {
                    return;
                }

                this._duplicateCounterpartItems = value;
                this.RaiseAndSetIfChanged(nameof(IsMatchPresent));
                this.RaiseAndSetIfChanged(nameof(MatchingNames));
                this.RaiseAndSetIfChanged(nameof(DuplicateCounterpartItems));
            }
        }

        /// <summary>
        /// When linked, returns the counterpart's name only if it differs from this item's name,
        /// otherwise null. When not linked, returns the non-empty names of the duplicate
        /// counterparts, sorted and separated by ", ". For example, counterparts named "B" and "A"
        /// give "A, B".
        /// </summary>
        public string MatchingNames
        {
            get
            {
                string matchingNames = null;
                if (this.CounterpartSyncableItem != null)
                {
                    // The ordinal, case-sensitive comparison means "Wall" and "wall" count as
                    // different names, so the counterpart's name is returned.
                    if (!string.Equals(this.Name, this.CounterpartSyncableItem?.Name))
                    {
                        matchingNames = this.CounterpartSyncableItem.Name;
                    }
                }
                else if (this.DuplicateCounterpartItems?.Any() ?? false)
                {
                    var namesakes = new List<string>();
                    foreach (IPropertyItem item in this.DuplicateCounterpartItems)
                    {
                        // Null items and empty names are skipped, so they never appear as blank
                        // entries in the joined text.
                        string name = item?.Name;
                        if (string.IsNullOrEmpty(name))
                        {
                            continue;
                        }

                        namesakes.Add(name);
                    }

                    if (namesakes.Count == 1 && string.Equals(this?.Name, namesakes.FirstOrDefault()))
                    {
                        // this guy is the only thing on this level.   it is therefore
                        // not a namesake of anything else.
                        matchingNames = null;
                    }
                    else if (namesakes?.Any() ?? false)
                    {
                        // Sorting uses the default string comparer for the current culture, which
                        // keeps the joined text stable whatever order the counterparts arrived in.
                        namesakes = namesakes.OrderBy(x => x).ToList();
                        matchingNames = string.Join(", ", namesakes);
                    }
                }

                return matchingNames;
            }
        }

        private bool _isElementChangesetsBeingFetched;
        public bool IsElementChangesetsBeingFetched
        {
            get
            {
                return this._isElementChangesetsBeingFetched;
            }
            set
            {
                if (this._isElementChangesetsBeingFetched == value)
                {
                    return;
                }

                this._isElementChangesetsBeingFetched = value;
                this.RaiseAndSetIfChanged(nameof(IsElementChangesetsBeingFetched));
            }
        }

        private bool _inMemoryCHAcquired;
        public bool InMemoryCHAcquired
        {
            get
            {
                return this._inMemoryCHAcquired;
            }
            set
            {
                if (this._inMemoryCHAcquired == value)
                {
                    return;
                }

                this._inMemoryCHAcquired = value;
                this.RaiseAndSetIfChanged(nameof(InMemoryCHAcquired));
            }
        }

        /// <summary>
        /// Only a positive mapping id counts as a stored mapping. A missing container, missing info
        /// or an id of zero all give false.
        /// </summary>
        protected override bool HasDBDefinedMapping => (this.MappingContainer?.MappingInfo?.MappingId ?? 0) > 0;

        /// <summary>
        /// A mapping can be removed when one is attached, or when "allow this time" is set and an
        /// original source identifier was recorded.
        /// </summary>
        public override bool CanMappingBeRemoved => this.IsMapped ||
                                                    (this.AllowThisTime && this.original_SourcePropertyIdentifier != null);

        public override bool CanToggleCleanup
        {
            get
            {
                // Cleanup can be toggled only when usage is unknown (null) or greater than zero,
                // the mapping targets a shared parameter, and its ActionType is 0 or 1. A usage
                // count of 0 rules it out.
                if ((this.PropertyUsageCount == null || this.PropertyUsageCount > 0) && this.MappingContainer?.MappingInfo?.MappingPropertyType == MelreNix.Model.PropertyType.SharedParameter && (this.MappingContainer?.MappingInfo?.ActionType == 0 ||
                                                                                                               this.MappingContainer?.MappingInfo?.ActionType == 1))
                {
                    return true;
                }

                return false;
            }
        }

        private IEntityMappingBehavior MappingBehavior
        {
            get
            {
                // The behavior object is created on first access and reused afterwards, so each
                // entity keeps one instance bound to itself.
                if (this._mappingBehavior == null)
                {
                    this._mappingBehavior = new StandardEntityMappingBehavior(this);
                }

                return this._mappingBehavior;
            }
        }

        public IEntitySyncBehavior SyncBehavior
        {
            get
            {
                if (this._syncBehavior == null)
                {
                    // Created on first access and reused, with the same lazy pattern as
                    // MappingBehavior.
                    this._syncBehavior = new ProjectPropertySyncBehavior(this);
                }

                return this._syncBehavior;
            }
        }

        public IElementHistoryBehavior ElementHistoryBehavior
        {
            get
            {
                if (this._elementHistoryBehavior == null)
                {
                    // Unlike the other two behaviors, this one is built without a reference to the
                    // entity.
                    this._elementHistoryBehavior = new StandardElementHistoryBehavior();
                }

                return this._elementHistoryBehavior;
            }
        }

        public bool SyncAttemptInProcess
        {
            get
            {
                return this._syncAttemptInProcess;
            }

            set
            {
                if (this._syncAttemptInProcess == value)
                {
                    return;
                }

                this._syncAttemptInProcess = value;
                // Notified first because IsSyncableOperationGoingOn reads this flag. It is then
                // refreshed by name together with the flag itself.
                this.RaiseAndSetIfChanged(nameof(IsSyncableOperationGoingOn));
                this.RaiseAndSetIfChanged(nameof(SyncAttemptInProcess));
                this.RefreshProperty("SyncAttemptInProcess");
                this.RefreshProperty("IsSyncableOperationGoingOn");
            }
        }

        public bool SyncValidationFailed
        {
            get
            {
                return this._syncValidationFailed;
            }
            set
            {
                if (this._syncValidationFailed == value)
                {
                    return;
                }

                this._syncValidationFailed = value;
                this.RaiseAndSetIfChanged(nameof(SyncValidationFailed));
                this.RefreshProperty("SyncValidationFailed");
            }
        }

        public string SyncValidationMessage
        {
            get
            {
                return this._syncValidationMessage;
            }
            set
            {
                // Ordinal comparison, so a message that differs only in letter case is still
                // stored and notified.
                if (string.Equals(this._syncValidationMessage, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._syncValidationMessage = value;
                this.RaiseAndSetIfChanged(nameof(SyncValidationMessage));
                this.RefreshProperty("SyncValidationFailed");
            }
        }

        private string _syncCookieGuid;
        public string SyncCookieGuid
        {
            get
            {
                return this._syncCookieGuid;
            }
            set
            {
                if (string.Equals(this._syncCookieGuid, value))
                {
                    return;
                }

                this._syncCookieGuid = value;
                this.RaiseAndSetIfChanged(nameof(SyncCookieGuid));
            }
        }

        /// <summary>
        /// Optional extra processing step. Setting or clearing it changes HasProcessingPayload,
        /// which the setter notifies.
        /// </summary>
        private Func<object, IDocumentWrapper, bool> _additionalProcessingPayload;
        public Func<object, IDocumentWrapper, bool> AdditionalProcessingPayload
        {
            get => this._additionalProcessingPayload;
            set
            {
                // Delegates compare by target and method, so assigning an equivalent delegate
                // raises no notification.
                if (object.Equals(this._additionalProcessingPayload, value))
                {
                    return;
                }

                this._additionalProcessingPayload = value;
                this.RaiseAndSetIfChanged(nameof(HasProcessingPayload));
                this.RaiseAndSetIfChanged(nameof(AdditionalProcessingPayload));
            }
        }

        public string SearchCaption => this.Caption;

        /// <summary>
        /// When UPI is null, the check receives a null name, a null type and false for the built-in
        /// flag.
        /// </summary>
        public bool HasValidPropertyName { get { return RevitUtils.IsValidRevitName(this.UPI?.Name, this.UPI?.PropertyType, this.UPI?.IsBuiltInCategory ?? false); } }

        private FamilyMapper.RevitFamilyWrapper _revitFamilyWrapper;
        public FamilyMapper.RevitFamilyWrapper RevitFamilyWrapper
        {
            get
            {
                return _revitFamilyWrapper;
            }

            set
            {
                if (object.Equals(_revitFamilyWrapper, value))
                {
                    return;
                }

                _revitFamilyWrapper = value;
                this.RaiseAndSetIfChanged(nameof(RevitFamilyWrapper));
            }
        }

        public bool EnsureIsValidItem()
        {
            // Returns false when there is no entity manager, so an item that is not attached to a
            // document never counts as valid.
            return this.DocumentEntityManager?.EnsureIsValidObject(this.UniversalPropertyInfo?.ElementIdWrapper) ??
                   false;
        }

        public virtual Autodesk.Revit.DB.ElementId GetElementOrCategoryId()
        {
            return this.UniversalPropertyInfo?.ElementIdWrapper?.ElementId;
        }

        public virtual string GetElementOrCategoryUniqueId()
        {
            return this.UniversalPropertyInfo?.UniqueId;
        }

        /// <summary>
        /// Unlike the methods above, this does not guard against a null UniversalPropertyInfo.
        /// </summary>
        public PropertyIdentity GetPropertyIdentityForEntity()
        {
            return this.UniversalPropertyInfo.AsPropertyIdentity();
        }

        /// <summary>
        /// Walks up the parent chain starting at the direct parent, not at this item, and returns
        /// the nearest ancestor that is a concrete property-type group. Returns null if none is
        /// found before the root.
        /// </summary>
        public IConcretePropertyTypeGroupItem GetParentConcretePropertyTypeGroupItem()
        {
            IPropertyBaseItem parentEntity = this.Parent;
            while (parentEntity != null)
            {
                if (parentEntity is IConcretePropertyTypeGroupItem concreteGroup)
                {
                    return concreteGroup;
                }

                parentEntity = parentEntity.Parent;
            }

            return null;
        }

        /// <summary>
        /// Reapplies the session mapping to this item alone. It runs only when auto-apply is on,
        /// the item is still valid in the document, and a session mapping set exists. Otherwise
        /// nothing changes.
        /// </summary>
        public void RefreshUpdatedItemMapping(GuardianPropertyManager guardianPropertyManager)
        {
            IPropertyItem item = this;
            EntityMappingWorkingSet sessionMappingSet = guardianPropertyManager?.SessionMappingSet;
            if (this.IsAutoApplyMappingOn &&
                item.EnsureIsValidItem() &&
                sessionMappingSet != null)
            {
                // The old mapping is cleared first, so the group's reapply starts from an unmapped
                // item. If no concrete group ancestor is found, the item stays unmapped.
                item.MappingContainer = null;
                IConcretePropertyTypeGroupItem concreteGroup = item.GetParentConcretePropertyTypeGroupItem();
                if (concreteGroup != null)
                {
                    // Passes a one-item list, so the group applies the mapping set to this entity
                    // only and not to its siblings.
                    concreteGroup.ApplyMappingFromMapset(sessionMappingSet, true, new List<IPropertyItem>() { this });
                }
            }
        }
    }
}
