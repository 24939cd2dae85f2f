/*
 * Part of the RevitEntity class that covers syncing a Revit property with its cloud counterpart,
 * keeping cloud identity data, usage counts, mapping snapshots and preview images. Sync starts
 * with GetUserChoicesForSync, which picks a dialog from the entity's cloud and counterpart state
 * and returns null whenever the user cancels; SyncMultiplePropertyAsync and SyncToExistingAsync
 * then hand the chosen options to the sync behaviours. Mapping calls are forwarded to
 * MappingBehavior. The original_ properties keep a snapshot of the loaded mapping so the
 * IsExistingAndUnchanged checks can tell whether it was edited. Preview images render lazily on a
 * background task, and a transparent placeholder of the right size stands in until the render
 * raises a change notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.NewDocLoader.Explorer;
using Soap.GuardianProperties;
using Soap.Models;
using Soap.Models.Enums;
using Soap.GuardianPropertyContract;
using System.Drawing;
using MelreNix.Model;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.Revit.Applications;
using Soap.CustomControls;
using Autodesk.Revit.DB;
using Autodesk.Windows;
using System.Windows;
using Soap.Utils;
using System.Windows.Controls;
using Soap.Model;
using Soap.GuardianProperties.TaskDialogs;
using Soap.NewDocLoader.DocumentLevel;
using System.Windows.Threading;
using Soap.Preview;
using Soap.GuardianDTOContract;
using Soap.RevitKnowledgebase;

namespace Soap.NewDocLoader.Entity
{
	public partial class RevitEntity : SoapElementBase, IPropertyItem, IPropertyBaseItem, IMappableItem, IHistoryItem, IPreviewable, ISyncable, INamesakeItem, INotifyPropertyChanged, IProtectionElement, IUtilityElement, IProtectionType, IProtectionViewTemplate, IProtectionViewFilter, IEnhancedListBoxItem, IParameterizedProperty
	{
        /// <summary>
        /// True only when syncToGuid is not blank and equals the cloud GUID of the sync
        /// counterpart. The same-name counterpart is checked only when the sync counterpart has no
        /// representation. Example: if the sync counterpart holds "A" and the same-name counterpart
        /// holds "B", passing "B" returns false because the same-name counterpart is never
        /// consulted.
        /// </summary>
        public bool CheckAssociatedPrimaryPropertyItem(string syncToGuid)
        {
            bool _return = false;
            if (!string.IsNullOrWhiteSpace(syncToGuid))
            {
                if (CounterpartSyncableItem?.GuardianPropertyRepresentation != null)
                {
                    _return = object.Equals(CounterpartSyncableItem.GuardianPropertyRepresentation.CloudPropertyGuid, syncToGuid);
                }
                else if (CounterpartWithSameName?.GuardianPropertyRepresentation != null)
                {
                    _return = object.Equals(CounterpartWithSameName.GuardianPropertyRepresentation.CloudPropertyGuid, syncToGuid);
                }
            }
            return _return;
        }

        /// <summary>
        /// Raised once per entity by SyncMultiplePropertyAsync, only after the whole batch has
        /// finished without throwing.
        /// </summary>
        public event SyncAttemptFinishedHandler SyncAttemptFinished;

        #region Sync Essentials
        /// <summary>
        /// Returns null whenever a dialog is cancelled. Otherwise it returns the unit (set only in
        /// the upload case), the sync options, the counterpart chosen for the sync (null for upload
        /// and download) and a remove-relation flag. A state that matches no branch falls through
        /// and returns default options with no counterpart.
        /// </summary>
        private Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem, bool> GetUserChoicesForSync(ISyncDataProvider syncDataProvider,
            Window ownerWindow, Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> processAction)
        {
            PropertyUnit? selectedUnitValue = null;
            IPropertyItem selectedPropertyForSync = null;
            var selectedSyncOption = new PropertySyncOptions();
            bool removeRelation = false;

            // A local property that has no counterpart of either kind can only be uploaded, so the
            // upload dialog is shown.
            if (!IsCloudProperty && CounterpartSyncableItem == null && CounterpartWithSameName == null)
            {
                // The unit panel is hidden for shared parameters, which leaves selectedUnitValue
                // null for them.
                bool showUnitPanel = !Equals(PropertyType, MelreNix.Model.PropertyType.SharedParameter);
                var unitAndSycnResult = UnitsUploadActionDialog.ShowUnitsUploadActionDialog(ownerWindow, showUnitPanel);
                if (unitAndSycnResult != null)
                {
                    // Linking is requested only by the "upload and sync" choice. Either choice
                    // makes this item the primary.
                    selectedSyncOption.LinkProperties = unitAndSycnResult.Item2 == SyncAction.UploadAndSync;
                    selectedSyncOption.TakePrimary = true;
                    selectedUnitValue = unitAndSycnResult.Item1;
                }
                else
                {
                    return null;
                }
            }
            else if (IsCloudProperty && CounterpartSyncableItem == null && CounterpartWithSameName == null)
            {
                bool showUnitPanel = !Equals(PropertyType, MelreNix.Model.PropertyType.SharedParameter);
                var downloadActionResult = DownloadActionDialog.ShowDownloadActionDialog(ownerWindow, showUnitPanel);
                if (downloadActionResult.HasValue)
                {
                    selectedSyncOption.LinkProperties = downloadActionResult.Value == SyncAction.DownloadAndSync;
                    selectedSyncOption.TakePrimary = true;
                }
                else
                {
                    return null;
                }
            }
            else if (IsLinked || CounterpartWithSameName != null)
            {
                var dialogResult = SyncActionDialog.ShowSyncActionDialog(ownerWindow, CounterpartSyncableItem != null, IsInSync, CounterpartWithSameName != null,
                    IsCounterpartWithSameNameAlsoIdentical, IsBuiltInCategotyItem, PropertyType, UPI?.FillPatternIsSolid == true);
                if (dialogResult != null)
                {
                    // FixSync resolves against CounterpartSyncableItem, while KeepSync and
                    // MakeSame resolve against CounterpartWithSameName.
                    if (dialogResult.Value == SyncAction.FixSync || dialogResult.Value == SyncAction.KeepSync || dialogResult.Value == SyncAction.MakeSame)
                    {
                        PropertySyncOptions _customSyncOptions = null;
                        if (dialogResult.Value == SyncAction.FixSync)
                        {
                            // Duplicate detection depends on whether the entity's document is a
                            // family document.
                            bool isDuplicate = false;
                            if (CounterpartSyncableItem != null)
                            {
                                isDuplicate = CloudProperty.IsDuplicate(GuardianPropertyRepresentation, CounterpartSyncableItem.GuardianPropertyRepresentation, this?.DocumentEntityManager?.DocumentWrapper?.GetRevitDocument()?.IsFamilyDocument == true);
                            }
                            _customSyncOptions = PrepareSyncInfoAndShowDifference(syncDataProvider, ownerWindow, processAction, isDuplicate);
                            if (_customSyncOptions == null)
                            {
                                return null;
                            }
                            selectedPropertyForSync = CounterpartSyncableItem;
                        }
                        else if (dialogResult.Value == SyncAction.KeepSync || dialogResult.Value == SyncAction.MakeSame)
                        {
                            // The difference dialog is skipped only when a same-name counterpart
                            // exists and is already identical. In that case the options just
                            // record that the two sides are identical.
                            if (!(CounterpartWithSameName != null && IsCounterpartWithSameNameAlsoIdentical))
                            {
                                bool isCounterPartWithSameNameIdentical = false;
                                Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> tempProcessActionCallback = null;
                                if (processAction != null)
                                {
                                    // Wraps the caller's callback so that any sync run from inside
                                    // the difference dialog carries the link setting for the
                                    // chosen action: MakeSame unlinks and KeepSync links.
                                    tempProcessActionCallback = new Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window>((op, w) =>
                                    {
                                        if (dialogResult.Value == SyncAction.MakeSame)
                                        {
                                            op.Item2.LinkProperties = false;
                                        }
                                        else if (dialogResult.Value == SyncAction.KeepSync)
                                        {
                                            op.Item2.LinkProperties = true;
                                        }
                                        processAction.Invoke(op, w);
                                    });
                                }
                                _customSyncOptions = PrepareSyncInfoAndShowDifference(syncDataProvider, ownerWindow, tempProcessActionCallback, isCounterPartWithSameNameIdentical, dialogResult);
                                if (_customSyncOptions == null)
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                _customSyncOptions = new PropertySyncOptions { ArePrimaryAndToSyncIdentical = true };
                            }
                            selectedPropertyForSync = CounterpartWithSameName;
                        }
                        // Whatever the difference dialog returned, linking is forced on for
                        // FixSync and KeepSync and forced off for MakeSame.
                        if (_customSyncOptions != null)
                        {
                            _customSyncOptions.LinkProperties = true;
                            if (dialogResult.Value == SyncAction.MakeSame)
                            {
                                _customSyncOptions.LinkProperties = false;
                            }
                            selectedSyncOption = _customSyncOptions;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (dialogResult.Value == SyncAction.SyncToDifferent)
                    {
                        // SyncToDifferent lets the user pick any existing property. The dialog
                        // supplies both the options and the target.
                        var selectedPropertyDailogResult = SyncToExistingPropertyDialogViewModel.ShowDialogAndGetSyncResults(this, syncDataProvider, ownerWindow, processAction);
                        if (selectedPropertyDailogResult != null)
                        {
                            selectedSyncOption = selectedPropertyDailogResult.Item1;
                            selectedPropertyForSync = selectedPropertyDailogResult.Item2;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (dialogResult.Value == SyncAction.RemoveRelation)
                    {
                        // RemoveRelation sets only the flag. The options stay at their defaults
                        // and no counterpart is chosen.
                        removeRelation = true;
                    }
                }
                else
                {
                    return null;
                }
            }
            return new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem, bool>(selectedUnitValue, selectedSyncOption, selectedPropertyForSync, removeRelation);
        }

        /// <summary>
        /// Chooses between two dialogs. When associated properties are valid, it lists this item
        /// first with its counterpart, followed by one entry per associated property. Otherwise it
        /// shows the single-item difference dialog against the sync counterpart, or the same-name
        /// counterpart when there is none. The syncAction argument is not read here.
        /// </summary>
        private PropertySyncOptions PrepareSyncInfoAndShowDifference(ISyncDataProvider syncDataProvider, Window ownerWindow,
            Action<Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>, Window> processAction, bool isDuplicate, SyncAction? syncAction = null)
        {
            PropertySyncOptions _customSyncOptions = null;
            if (HasValidAssociatedPropertiesForSync(true))
            {
                List<PropertyItemSyncInfo> propertyItemSyncInfoList = new List<PropertyItemSyncInfo>();
                propertyItemSyncInfoList.Add(new PropertyItemSyncInfo
                {
                    PrimaryPropertyItem = this,
                    CounterpartItem = new SelectableItem<IPropertyItem>(CounterpartSyncableItem ?? CounterpartWithSameName, false),
                    ProcessAction = processAction
                });
                // Each associated property gets its own sync info from the shared behaviour, using
                // the same provider and owner window.
                AssociatedProperties.ForEach(ap =>
                {
                    var propSyncInfo = SyncBehaviorBase.CreatePropertyItemSyncInfo(ap, syncDataProvider, ownerWindow);
                    propertyItemSyncInfoList.Add(propSyncInfo);
                });

                // A true result from the multi-item dialog ends the method with null, which
                // GetUserChoicesForSync treats as cancellation.
                if (SyncDifferenceResolutionViewModel.ShowDialogAndGetSyncOptions(propertyItemSyncInfoList, syncDataProvider, ownerWindow))
                {
                    return null;
                }
            }
            else
            {
                // isDuplicate only marks the counterpart entry so the dialog can show it as a
                // duplicate.
                var counterPrty = new SelectableItem<IPropertyItem>(CounterpartSyncableItem != null ? CounterpartSyncableItem : CounterpartWithSameName, isDuplicate);
                _customSyncOptions = SyncDifferenceResolutionDialogViewModel.ShowDialogAndGetSyncOptions(this, counterPrty, syncDataProvider, ownerWindow, processAction);
            }
            return _customSyncOptions;
        }

        /// <summary>
        /// Returns true straight away when there are no associated properties to reconcile.
        /// Otherwise it returns whatever the multi-item difference dialog reports.
        /// </summary>
        private bool PrepareSyncInfoAndShowDifferenceForUploadCase(ISyncDataProvider syncDataProvider, Window ownerWindow, SyncAction? syncAction = null)
        {
            List<PropertyItemSyncInfo> propertyItemSyncInfoList = new List<PropertyItemSyncInfo>();
            PrepareSyncInfo(syncDataProvider, ownerWindow, syncAction, propertyItemSyncInfoList);

            return !propertyItemSyncInfoList.Any() || SyncDifferenceResolutionViewModel.ShowDialogAndGetSyncOptions(propertyItemSyncInfoList, syncDataProvider, ownerWindow);
        }

        /// <summary>
        /// Appends one sync info per associated property to the caller's list. It returns whether
        /// associated properties were valid, so an unchanged list with false means there was
        /// nothing to add.
        /// </summary>
        public bool PrepareSyncInfo(ISyncDataProvider syncDataProvider, Window ownerWindow, SyncAction? syncAction, List<PropertyItemSyncInfo> propertyItemSyncInfoList)
        {
            var _hasAssociatedProperties = HasValidAssociatedPropertiesForSync(true);
            if (_hasAssociatedProperties)
            {
                AssociatedProperties.ForEach(associatedProperty =>
                {
                    var propSyncInfo = SyncBehaviorBase.CreatePropertyItemSyncInfo(associatedProperty, syncDataProvider, ownerWindow);
                    propertyItemSyncInfoList.Add(propSyncInfo);
                });
            }
            return _hasAssociatedProperties;
        }

        /// <summary>
        /// Fills in cloud identity and audit data for this item's cloud representation, or for the
        /// given item's representation when one is passed. Nothing changes when a CloudPropertyGuid
        /// is already set, so repeated calls are harmless.
        /// </summary>
        public void PopulateBasicProperties(PropertyUnit? selectedUnitValue, IPropertyItem primaryOrAssociatedPropertyItem = null)
        {
            var targetCloudProperty = primaryOrAssociatedPropertyItem == null ? GuardianPropertyRepresentation : primaryOrAssociatedPropertyItem.GuardianPropertyRepresentation;
            if (string.IsNullOrEmpty(targetCloudProperty.CloudPropertyGuid))
            {
                // A shared parameter reuses its parameter definition GUID as its cloud GUID, so
                // both ids stay the same. Every other type gets a fresh GUID.
                if (targetCloudProperty.PropertyType == (int)MelreNix.Model.PropertyType.SharedParameter)
                {
                    targetCloudProperty.CloudPropertyGuid = targetCloudProperty.ParameterDetails.GuardianParameterDefinition.GuardianParameterGuid;
                }
                else
                {
                    targetCloudProperty.CloudPropertyGuid = Guid.NewGuid().ToString();
                }
                targetCloudProperty.CompanyLicenseGuid = SoapApplication.LicenseInfo?.CompanyId;
                // Creator and modifier both come from the license user, and both timestamps use
                // the same UTC instant.
                targetCloudProperty.PropertyBasicInfo.ModifedBy = targetCloudProperty.PropertyBasicInfo.CreatedBy = SoapApplication.LicenseInfo?.UserName;
                targetCloudProperty.PropertyBasicInfo.ModifiedDateUtc = targetCloudProperty.PropertyBasicInfo.CreatedDateUtc = DateTime.UtcNow;
                
                // 0 is stored when no unit was chosen, for example for a shared parameter whose
                // unit panel was hidden.
                targetCloudProperty.GuardianDisplayUnitSystem = selectedUnitValue.HasValue ? (int)selectedUnitValue.Value : 0;
                if (selectedUnitValue.HasValue)
                {
                    var unitString = RevitUtils.GetPropertyUnit(selectedUnitValue.Value);
                    // Only fill and line patterns store the unit string. For system families this
                    // case only propagates the new GUID to their parameters, and that step runs
                    // only when a unit was selected.
                    switch ((MelreNix.Model.PropertyType)targetCloudProperty.PropertyType)
                    {
                        case MelreNix.Model.PropertyType.SharedParameter:
                        case MelreNix.Model.PropertyType.Material:
                            break;
                        case MelreNix.Model.PropertyType.FillPattern:
                            targetCloudProperty.FillPatternDetails.Unit = unitString;
                            break;
                        case MelreNix.Model.PropertyType.LinePattern:
                            targetCloudProperty.LinePatternDetails.Unit = unitString;
                            break;
                        case MelreNix.Model.PropertyType.SystemFamily:
                            PopulateSysteFamilyBasicInformation(targetCloudProperty);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gives the cloud GUID to each parameter that has no property GUID yet. Parameters that
        /// already have one keep it.
        /// </summary>
        private void PopulateSysteFamilyBasicInformation(CloudProperty systemFamilyCloudProperty)
        {
            foreach (var grdParameter in systemFamilyCloudProperty?.ParameterCollection)
            {
                if (string.IsNullOrWhiteSpace(grdParameter?.PropertyGuid))
                {
                    grdParameter.SetPropertyGuid(systemFamilyCloudProperty.CloudPropertyGuid);
                }
            }
        }

        private void ProcessMappingChanged()
        {
            // Lets the entity behaviour react to a mapping change. Nothing happens when no
            // behaviour is attached.
            EntityBehavior?.ProcessMappingChanged();
        }

		/// <summary>
		/// A null UPI is ignored.
		/// </summary>
		public void ReplaceUPI(UniversalPropertyInfo newUPI, bool propagateUPIReplacement = true)
        {
            if (newUPI != null)
            {
                // The mapping snapshot and the one-off allowance are cleared when the new name
                // differs from the current UPI name or from the snapshot's source item name. The
                // comparison runs before the UPI is replaced.
                if (!string.Equals(UPI.Name, newUPI?.Name) || !string.Equals(original_SourcePropertyIdentifier?.ItemName, newUPI?.Name))
                {
                    AllowThisTime = false;
                    original_SourcePropertyIdentifier = null;
                    original_ModifiedBy = null;
                    original_ModifiedFriendlyDate = null;
                }

                // With propagation off, only the snapshot reset above can happen and the UPI
                // itself stays the same.
                if (propagateUPIReplacement)
                {
                    // After the swap, the previews are reset so they re-render for the new UPI,
                    // the sync items and the mapping are rebuilt, and the change notices are
                    // raised last.
                    UniversalPropertyInfo = newUPI;
                    ResetPreviewImages();
                    ResetSyncItems(true, true);
                    RefreshUpdatedItemMapping(GPM);
                    RefreshAllProperties();
                }
            }
        }

		#endregion

		#region  Association
		private PropertyUsageDetails usageDetails;
		/// <summary>
		/// Besides its own notice, the setter also notifies UsageDetails, PropertyUsageCount and
		/// CanToggleCleanup, since all three read this value.
		/// </summary>
		public PropertyUsageDetails _usageDetails { get => usageDetails; set { if (object.Equals(usageDetails, value)) return; usageDetails = value; RefreshProperty(nameof(UsageDetails)); RefreshProperty(nameof(PropertyUsageCount)); RefreshProperty(nameof(CanToggleCleanup)); RefreshProperty(nameof(_usageDetails)); } }

        public PropertyUsageDetails UsageDetails
        {
            get
            {
                // Created on first read, so UsageDetails is never null. The first read goes
                // through the setter and so also raises change notices.
                if (_usageDetails == null)
                {
                    _usageDetails = new PropertyUsageDetails();
                }
                return _usageDetails;
            }
        }

        public int? PropertyUsageCount
        {
            get
            {
                // Null only when the details report no count.
                return UsageDetails?.PropertyUsageCount;
            }
        }

        /// <summary>
        /// External families record usage only on family symbols, and in either case the parent
        /// entity re-aggregates its children's counts. A null UPI makes this a no-op. Other
        /// property types record usage directly and refresh CanToggleCleanup.
        /// </summary>
        public void PropertyItemUsageUpdated(RelationDetailSet relationDetailSet)
        {
            if (PropertyType == MelreNix.Model.PropertyType.ExternalFamily)
            {
                if (UPI != null)
                {
                    if (UPI.IsFamilySymbol)
                    {
                        UsageDetails.UpdateUsageDetails(relationDetailSet);
                        (Parent as RevitEntity)?.AggregateChildrenPropertyUsageCount();
                    }
                    else
                    {
                        (Parent as RevitEntity)?.AggregateChildrenPropertyUsageCount();
                    }
                }
            }
            else
            {
                if (PropertyType == MelreNix.Model.PropertyType.SharedParameter)
                {
                    // For shared parameters, the constraint relation details that depend on
                    // mapping are updated before the usage is recorded.
                    EntityBehavior.UpdateRelationDetailsForConstraintsDependentOnMapping();
                }
                UsageDetails.UpdateUsageDetails(relationDetailSet);
                RefreshProperty(nameof(CanToggleCleanup));
            }
        }

		public void AggregateChildrenPropertyUsageCount()
		{
			// Passes itself so the usage details can combine the counts of this entity's children.
			UsageDetails.AggregateChildrenPropertyUsageCount(this);
		}

		#endregion

		#region Mapping

		/// <summary>
		/// Both creation methods forward unchanged to MappingBehavior. Note that actionType moves
		/// ahead of ownerWindow in the forwarded call.
		/// </summary>
		public MappingContainer CreateMappingTo(GuardianPropertyManager guardianPropertyManager, PropertyIdentifierWithItemElementId destinationPIWithId, bool createOneTimeMapping, bool iscalledFromUserAction, Window ownerWindow, bool skipIfMappingConflict, int? actionType = null)
		{
			return MappingBehavior.CreateMappingTo(guardianPropertyManager, destinationPIWithId, createOneTimeMapping, iscalledFromUserAction, actionType, ownerWindow, skipIfMappingConflict);
		}

		public MappingContainer CreateMappingByPropertyIdentifier(GuardianPropertyManager guardianPropertyManager, PropertyIdentifierWithItemElementId destinationPIWithId, bool createOneTimeMapping, bool iscalledFromUserAction, Window ownerWindow, bool skipIfMappingConflict, int? actionType = null)
		{
			return MappingBehavior.CreateMappingByPropertyIdentifier(guardianPropertyManager, destinationPIWithId, createOneTimeMapping, iscalledFromUserAction, actionType, ownerWindow, skipIfMappingConflict);
		}

		public void RemoveMapping(bool withoutSettingDeleteFlag, bool resetCheckState, bool propagating)
		{
			// The property manager comes from the entity's Context, and null is passed when there
			// is no context.
			MappingBehavior.RemoveMapping(Context?.GuardianPropertyManager, withoutSettingDeleteFlag, resetCheckState, propagating);
		}

		public void RemoveMapping(IList<MappingInfo> mappingList, bool keepInMappings, bool propagating)
		{
			MappingBehavior.RemoveMapping(Context?.GuardianPropertyManager, mappingList, keepInMappings, propagating);
		}

		public void DetachMapping(GuardianPropertyManager guardianPropertyManager, bool setAllowThisTime, bool propagating)
		{
			// After detaching, the entity behaviour is told about the mapping change even if no
			// mapping behaviour exists.
			MappingBehavior?.DetachMapping(guardianPropertyManager, setAllowThisTime, propagating);
			ProcessMappingChanged();
		}

        public bool AreMappingValuesSameAsOriginal()
		{
			// Compares the current mapping with the original_ snapshot below.
			return AreMappingValuesSameAsOriginal(this);
		}

        /// <summary>
        /// Each original_ property raises its change notice only when the value actually changes.
        /// </summary>
        private int? _original_MappingId;
        public int? original_MappingId { get => _original_MappingId; set { if (object.Equals(_original_MappingId, value)) return; _original_MappingId = value; RefreshProperty(nameof(original_MappingId)); } }

        private PropertyIdentifier _original_SourcePropertyIdentifier;
        /// <summary>
        /// A change of source identifier also refreshes CanMappingBeRemoved, which depends on it.
        /// </summary>
        public PropertyIdentifier original_SourcePropertyIdentifier { get => _original_SourcePropertyIdentifier; set { if (object.Equals(_original_SourcePropertyIdentifier, value)) return; _original_SourcePropertyIdentifier = value; RefreshProperty(nameof(CanMappingBeRemoved)); RefreshProperty(nameof(original_SourcePropertyIdentifier)); } }

        private string _original_ModifiedFriendlyDate;
        public string original_ModifiedFriendlyDate { get => _original_ModifiedFriendlyDate; set { if (string.Equals(_original_ModifiedFriendlyDate, value)) return; _original_ModifiedFriendlyDate = value; RefreshProperty(nameof(original_ModifiedFriendlyDate)); } }

        private string _original_ModifiedBy;
        public string original_ModifiedBy { get => _original_ModifiedBy; set { if (string.Equals(_original_ModifiedBy, value)) return; _original_ModifiedBy = value; RefreshProperty(nameof(original_ModifiedBy)); } }

        private PropertyIdentifier _original_DestinationPropertyIdentifier;
        public PropertyIdentifier original_DestinationPropertyIdentifier { get => _original_DestinationPropertyIdentifier; set { if (object.Equals(_original_DestinationPropertyIdentifier, value)) return; _original_DestinationPropertyIdentifier = value; RefreshProperty(nameof(original_DestinationPropertyIdentifier)); } }

        private int? _original_ActionType;
        public int? original_ActionType { get => _original_ActionType; set { if (object.Equals(_original_ActionType, value)) return; _original_ActionType = value; RefreshProperty(nameof(original_ActionType)); } }

        private bool? _original_IsDeleted;
        public bool? original_IsDeleted { get => _original_IsDeleted; set { if (object.Equals(_original_IsDeleted, value)) return; _original_IsDeleted = value; RefreshProperty(nameof(original_IsDeleted)); } }

		/// <summary>
		/// A null mapping leaves the existing snapshot as it is. The identifiers are stored through
		/// Clone.
		/// </summary>
		public void SaveOriginalValues(MappingInfo mappingInfo)
		{
			if (mappingInfo != null)
			{
				original_MappingId = mappingInfo.MappingId;
				original_SourcePropertyIdentifier = mappingInfo?.SourcePropertyIdentifier?.Clone();
				original_DestinationPropertyIdentifier = mappingInfo?.DestinationPropertyIdentifier?.Clone();
				original_ActionType = mappingInfo?.ActionType;
				original_IsDeleted = mappingInfo.IsDeleted;
				original_ModifiedBy = mappingInfo?.ModifiedByName;
				original_ModifiedFriendlyDate = mappingInfo?.ModifiedFriendlyDate;
			}
		}
        /// <summary>
        /// False when there is no mapping info and for one-time mappings. Otherwise it is true when
        /// the mapping still matches its snapshot.
        /// </summary>
        public bool IsExistingAndUnchangedMapping
        {
            get
            {
                bool _return = false;
                if (MappingContainer?.MappingInfo != null)
                {
                    if (MappingContainer.IsOneTimeMapping)
                    {
                        _return = false;
                    }
                    else
                    {
                        _return = this.AreMappingValuesSameAsOriginal();
                    }
                }
                return _return;
            }
        }

        /// <summary>
        /// Unlike IsExistingAndUnchangedMapping, one-time mappings are not excluded here.
        /// </summary>
        public bool IsExistingAndUnchangedCleanup
        {
            get
            {
                bool _return = false;
                if (MappingContainer?.MappingInfo != null)
                {
                    _return = this.AreMappingValuesSameAsOriginal();
                }
                return _return;
            }
        }

        #endregion

        #region IPreviewable

        public bool IsPreviewable
        {
            get
            {
                // Delegates to the entity behaviour with no null check.
                return EntityBehavior.IsPreviewable;
            }
        }

        public Bitmap PreviewImage
        {
            get
            {
                // The first read of an unrendered, previewable item starts a background render.
                // Later reads during that render do not start another, because the busy flag is
                // set.
                if (_previewImage == null && !_previewBeingRendered && IsPreviewable)
                {
                    Task.Run(() => getPreviewImageAsync());
                }
                // Until the render finishes, a transparent bitmap of the type's preview size is
                // returned, so bindings always get an image.
                if (_previewImage == null)
                {
                    var previewDims = GetePreviewImageDims();
                    return PropertyPreviewManager.GenerateTransparentBitmap(previewDims.Item1, previewDims.Item2);
                }
                return _previewImage;
            }

            private set
            {
                if (Equals(_previewImage, value))
                    return;
                _previewImage = value;
                RefreshProperty(nameof(PreviewImage));
            }
        }

        /// <summary>
        /// Default is 109x14, kept for shared parameters, materials and other types. Fill patterns
        /// and system families get 109x62. Line patterns and line styles get 242x18.
        /// </summary>
        private Tuple<int, int> GetePreviewImageDims()
        {
            int _height = 14;
            int _width = 109;

            switch (PropertyType)
            {
                case MelreNix.Model.PropertyType.SharedParameter:
                case MelreNix.Model.PropertyType.Material:
                    break;
                case MelreNix.Model.PropertyType.FillPattern:
                    _width = 109;
                    _height = 62;
                    break;
                case MelreNix.Model.PropertyType.LinePattern:
                    _width = 242;
                    _height = 18;
                    break;
                case MelreNix.Model.PropertyType.SystemFamily:
                    _width = 109;
                    _height = 62;
                    break;
                case MelreNix.Model.PropertyType.LineStyle:
                    _width = 242;
                    _height = 18;
                    break;
            }
            return new Tuple<int, int>(_width, _height);
        }

        /// <summary>
        /// Starts the render if it is needed. Without awaitOperation it returns at once with
        /// whatever image exists, which may still be null. With awaitOperation it blocks until the
        /// render is done.
        /// </summary>
        public Bitmap GetPreviewImage(bool awaitOperation = false)
        {
            var func = getPreviewImageAsync().ConfigureAwait(false);
            if (awaitOperation)
                func.GetAwaiter().GetResult();
            return _previewImage;
        }

        /// <summary>
        /// The busy flag is set before the worker starts and cleared in finally, so a failed render
        /// can be tried again on the next read.
        /// </summary>
        internal async Task getPreviewImageAsync()
        {
            if (_previewImage == null && !_previewBeingRendered && IsPreviewable)
            {
                try
                {
                    _previewBeingRendered = true;

                    await Task.Factory.StartNew(() =>
                    {
                        getPreviewImage();
                    }).ConfigureAwait(false);
                }
                finally
                {
                    _previewBeingRendered = false;
                }
            }
        }
        /// <summary>
        /// Runs on a worker thread and blocks on the preview manager's task. The image is stored in
        /// the backing field and the notice is raised directly, so bindings re-read PreviewImage
        /// and get the real image.
        /// </summary>
        private void getPreviewImage()
        {
            var previewDims = GetePreviewImageDims();

            var createdBitmap = PropertyPreviewManager.GetPropertyPreviewImage(AsCloudProperty(), previewDims.Item1, previewDims.Item2).ConfigureAwait(false).GetAwaiter().GetResult();
            _previewImage = createdBitmap;

            RefreshProperty(nameof(PreviewImage));
        }

        /// <summary>
        /// The wide preview is always 400 wide. Height is 14 by default, 28 for fill patterns and
        /// 18 for line patterns and line styles.
        /// </summary>
        private Tuple<int, int> getPreviewImageWideDims()
        {
            int _height = 14;
            int _width = 400;

            switch (PropertyType)
            {
                case MelreNix.Model.PropertyType.FillPattern:
                    _height = 28;
                    break;
                case MelreNix.Model.PropertyType.LinePattern:
                    _height = 18;
                    break;
                case MelreNix.Model.PropertyType.LineStyle:
                    _height = 18;
                    break;
            }
            return new Tuple<int, int>(_width, _height);
        }

        public Bitmap PreviewImageWide
        {
            get
            {
                // Same lazy pattern as PreviewImage, but with a separate field and busy flag, so
                // both previews can render at the same time.
                if (_previewImageWide == null && !_previewWideBeingRendered && IsPreviewable)
                {
                    Task.Run(() => getPreviewImageWideAsync());
                }
                if (_previewImageWide == null)
                {
                    var previewDims = getPreviewImageWideDims();
                    return PropertyPreviewManager.GenerateTransparentBitmap(previewDims.Item1, previewDims.Item2);
                }
                return _previewImageWide;
            }

            private set
            {
                if (Equals(_previewImageWide, value))
                    return;
                _previewImageWide = value;
                RefreshProperty(nameof(PreviewImageWide));
            }
        }

        internal async Task getPreviewImageWideAsync()
        {
            // Same guard and finally reset as getPreviewImageAsync, applied to the wide preview.
            if (_previewImageWide == null && !_previewWideBeingRendered && IsPreviewable)
            {
                try
                {
                    _previewWideBeingRendered = true;

                    await Task.Factory.StartNew(() =>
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
        #endregion

        #region Mapping, duplicates and sync state

        /// <summary>
        /// Backing field for SelectionSyncOption.
        /// </summary>
        private PropertySyncOptions _selectionSyncOption;

        /// <summary>
        /// The options the user chose for the last sync of this item.
        /// </summary>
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
        /// Raises the change notice only; the mapping is not re-evaluated for these bookkeeping
        /// values.
        /// </summary>
        private void OnPropertyChangedIgnoringMapping([CallerMemberName] string propertyName = null) => RefreshProperty(propertyName);

        /// <summary>
        /// Syncs the items together with the same options. The sync attempt is flagged on every
        /// item before the batch starts; the finally block clears the flag and refreshes all items
        /// even when the batch throws. SyncAttemptFinished is raised only on success.
        /// </summary>
        public static async Task SyncMultiplePropertyAsync(PropertyExplorerContext context, Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem> userOptions, List<IPropertyItem> propertyList, ISyncDataProvider syncDataProvider, Window ownerWindow, bool startNewTransaction, IPropertyItem mainPropertyItem)
        {
            // Missing inputs end the call with no item flagged and no event raised.
            if (syncDataProvider == null || userOptions == null || propertyList == null)
            {
                return;
            }

            try
            {
                propertyList.ForEach(x => x.SyncAttemptInProcess = true);
                // Briefly pumps pending UI work so the in-process state can appear before the
                // batch starts.
                SoapCommonUtils.DoEvents(10);

                // Only the options (Item2) are used from userOptions. The main item's element id
                // is passed as well.
                await ProjectPropertySyncBehavior.SyncMultipleProperty_woLinking(context, propertyList, userOptions.Item2, syncDataProvider, startNewTransaction, ownerWindow,
                    mainPropertyItem?.UPI?.ElementIdWrapper).ConfigureAwait(false);
                propertyList.ForEach(item =>
                {
                    item.SyncAttemptInProcess = false;
                    (item as RevitEntity)?.SyncAttemptFinished?.Invoke(item);
                });
            }
            finally
            {
                propertyList.ForEach(x =>
                {
                    x.SyncAttemptInProcess = false;
                    x.RefreshAllProperties();
                });
            }
        }

        /// <summary>
        /// Only runs for mapped entities that have a change record. Each call replaces the record's
        /// mapping state with a new one built from the current mapping container.
        /// </summary>
        public void UpdateChangeRecord_MappingInfo(bool isMappingBeingProcessed)
        {
            if (ChangeRecord != null && IsMapped)
            {
                ChangeRecord.IsMappingProcessed = isMappingBeingProcessed;
                ChangeRecord.MappingState = new Soap.Models.MappingStateV2();
                var pi = MappingContainer.MappingInfo?.DestinationPropertyIdentifier;
                if (pi != null)
                {
                    // The destination identity is copied field by field from the mapping's
                    // destination identifier, and only when that identifier exists.
                    ChangeRecord.MappingState.SetDestinationPI(new Soap.Models.PropertyIdentity()
                    {
                        ItemForgeTypeId = pi.ItemForgeTypeId,
                        ItemName = pi.ItemName,
                        ParentName = pi.ParentName,
                        PropertyType = pi.PropertyType,
                        CategoryId = pi.CategoryId,
                        CloudPropertyGuid = pi.CloudPropertyGuid
                    });
                }

                // A missing mapping id is stored as 0.
                ChangeRecord.MappingState.EntityDBMappingId = MappingContainer.MappingId ?? 0;
                ChangeRecord.MappingState.OneTimeMapping = MappingContainer.IsOneTimeMapping;
                ChangeRecord.MappingState.ActionType = MappingContainer.MappingInfo?.ActionType;
                ChangeRecord.MappingState.WasRenameCandidate = MappingContainer.IsRenameCandidate;
                ChangeRecord.MappingState.IsExistingAndUnchangedMapping = IsExistingAndUnchangedMapping;
            }
        }

        public void RefreshDescriptionProperties()
        {
            RefreshProperty(nameof(Description));
            RefreshProperty(nameof(DescriptionTooltip));
        }

        /// <summary>
        /// Duplicates are resolved by id in the entity's document, as an element or else as a
        /// category; ids that resolve to neither are dropped.
        /// </summary>
        public List<object> GetDuplicateElementOrCategories()
        {
            // Returns null when there are no duplicate ids or no document. When no ids resolve, it
            // returns an empty list instead.
            var document = DocumentEntityManager?.DocumentWrapper?.GetRevitDocument();
            if (DuplicateElementIds == null || document == null)
            {
                return null;
            }

            return DuplicateElementIds.OfType<Soap.LoadIntersepter.ElementIdWrapper>().Where(x => x.ElementId != null)
                .Select(x => (object)document.GetElement(x.ElementId) ?? Category.GetCategory(document, x.ElementId))
                .Where(x => x != null).ToList();
        }

        /// <summary>
        /// With resetSyncCounterpartItem false, the current counterpart is kept and the flags are
        /// recomputed against it. Example: counterpart set, names match, content differs, giving
        /// ContentMismatch true and IsInSync false. A proposed link never counts as in sync.
        /// </summary>
        public void Set_IsInSync(IPropertyItem counterpartItem, bool isNameMatch, bool isContentMatch, bool isProposedLink = false, bool resetSyncCounterpartItem = true)
        {
            if (resetSyncCounterpartItem) CounterpartSyncableItem = counterpartItem;
            IsNotInSync_NameMismatch = !isNameMatch;
            IsNotInSync_ContentMismatch = !isContentMatch;
            IsInSync = (CounterpartSyncableItem != null) && !IsNotInSync_NameMismatch && !IsNotInSync_ContentMismatch && !isProposedLink;
        }

        public void RefreshSyncProperties()
        {
            // Notifies every sync-related binding in one call, including PreviewImage.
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
        /// Lets the user pick the existing counterpart property to sync to, then syncs to it.
        /// </summary>
        public async Task SyncToExistingAsync(PropertyExplorerContext context, ISyncDataProvider syncDataProvider, Window ownerWindow, bool startNewTransaction, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback)
        {
            if (syncDataProvider == null)
            {
                return;
            }

            // The dialog's callback runs a sync synchronously with the window the dialog supplies,
            // falling back to ownerWindow, so it finishes before control returns to the dialog.
            var userData = SyncToExistingPropertyDialogViewModel.ShowDialogAndGetSyncResults(this, syncDataProvider, ownerWindow, (op, w) =>
            {
                SyncPropertyAsync(Context, op, syncDataProvider, w ?? ownerWindow, startNewTransaction, primaryItemReplacedCallback).ConfigureAwait(false).GetAwaiter().GetResult();
            });
            // A null result means the user cancelled.
            if (userData != null)
            {
                // The confirmed choice is synced with the Generic unit, using the options and
                // target property returned by the dialog.
                await SyncPropertyAsync(Context, new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>(PropertyUnit.Generic, userData.Item1, userData.Item2),
                    syncDataProvider, ownerWindow, startNewTransaction, primaryItemReplacedCallback).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Blocks the calling thread until the async sync finishes.
        /// </summary>
        public void SyncProperty(PropertyExplorerContext context, Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem> userOptions, ISyncDataProvider syncDataProvider, Window ownerWindow, bool startNewTransaction, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback)
        {
            // The entity's own Context is passed on.
            SyncPropertyAsync(Context, userOptions, syncDataProvider, ownerWindow, startNewTransaction, primaryItemReplacedCallback).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        #endregion
    }
}
