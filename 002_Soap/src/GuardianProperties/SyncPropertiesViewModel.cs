/*
 * Backs a WPF window that, in one batch, uploads Revit project properties to the cloud or
 * downloads cloud properties into a Revit document. The constructor stores the use case, the
 * items, the data provider and the caller's replacement callback, builds three relay commands and
 * sets the window title. Filtered views of PrimaryPropertyItems are recomputed on each read, and
 * they decide both whether each command is enabled and which items it acts on. A batch run opens a
 * Revit TransactionGroup and an analytics group and starts the sync tasks. It then either rolls
 * both back when the user stops early or, once every task ends, assimilates the group on the
 * dispatcher and attaches buffered changesets to the synced items as history.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Autodesk.Revit.DB;
using Soap.ClientModel.SystemFamilyKinds;
using Soap.CloudProperties;
using Soap.CloudProperties.DynamicParameters;
using Soap.CloudProperties.Models;
using Soap.Analytics;
using Soap.Models.Enums;
using Soap.GuardianDTOContract;
using Soap.GuardianProperties.TaskDialogs;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Models;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using Soap.Revit.Applications;
using MelreNix.Model;
using Soap.GuardianProperties;

namespace Soap.GuardianProperties
{
    public class SyncPropertiesViewModel : ViewModelBase
    {
        /// <summary>
        /// Read by AutoSyncAllMatchingProperties to pick the direction and by SetWindowTitle for
        /// the title prefix. UploadOrDownloadAll ignores it and picks the direction from whether
        /// its sample item is a cloud property.
        /// </summary>
        private SyncPropertiesViewModel.SyncPropertyUseCase usecase;
        /// <summary>
        /// The items this window works on. Every filtered view below is computed from this
        /// collection each time it is read, so removing an item changes what the commands see
        /// without any extra bookkeeping.
        /// </summary>
        private ObservableCollection<IPropertyItem> primaryPropertyItems;
        private ISyncDataProvider syncDataProvider;
        private ActionRelayCommand uploadOrDownloadAllCommand;
        private ActionRelayCommand autoSyncAllMatchingPropertiesCommand;
        private ActionRelayCommand fixSyncAllOutOfSyncPropertiesCommand;
        /// <summary>
        /// Wrapper built in the constructor around the caller's callback: it removes the new item
        /// from this window's list and then forwards both items to the caller.
        /// </summary>
        private Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback;
        /// <summary>
        /// The callback passed in by the code that opened this window. It is invoked last in
        /// RemoveReplacedPrimaryItem, after the local list is updated.
        /// </summary>
        private Func<IPropertyItem, IPropertyItem, bool> callersPrimaryItemReplacedCallback;
        private PropertyExplorerContext context;
        private bool isAdminLoggedIn;
        /// <summary>
        /// Holds a group only while a batch run of UploadOrDownloadAll is in flight. The group is
        /// started there and cleared either by RollBackTransactionGroup or when
        /// AwaitAllOnSeparateThreadAndAssimilateGroup takes it. Whether the field is null after the
        /// dialogs decides which wait path runs.
        /// </summary>
        private TransactionGroup transactionGroup;

        public enum SyncPropertyUseCase
        {
            Upload,
            Download
        }

        public SyncPropertyUseCase Usecase
        {
            get { return this.usecase; }
            set
            {
                if (this.usecase == value)
                    return;

                this.usecase = value;
                this.RaisePropertyChanged(() => (object)this.Usecase);
            }
        }

        public ObservableCollection<IPropertyItem> PrimaryPropertyItems
        {
            get { return this.primaryPropertyItems; }
            set
            {
                if (object.Equals(this.primaryPropertyItems, value))
                    return;

                this.primaryPropertyItems = value;
                // SyncPropertyType, SyncGuardianPropertyKind and the three filtered views are all
                // computed from this collection, so each is announced as changed when the
                // collection instance is replaced. Removing items from the same instance does not
                // pass through this setter.
                this.RaisePropertyChanged(() => (object)this.SyncPropertyType);
                this.RaisePropertyChanged(() => (object)this.SyncGuardianPropertyKind);
                this.RaisePropertyChanged(() => (object)this.PropertyItems_UnsyncedCompleteMatch);
                this.RaisePropertyChanged(() => (object)this.PropertyItems_OutOfSync);
                this.RaisePropertyChanged(() => (object)this.PropertyItems_UnsyncedNoMatch);
                this.RaisePropertyChanged(() => (object)this.PrimaryPropertyItems);
            }
        }

        public ISyncDataProvider SyncDataProvider
        {
            get { return this.syncDataProvider; }
            set
            {
                if (object.Equals(this.syncDataProvider, value))
                    return;

                this.syncDataProvider = value;
                this.RaisePropertyChanged(() => (object)this.SyncDataProvider);
            }
        }

        /// <summary>
        /// Sync all properties.
        /// </summary>
        public ActionRelayCommand UploadOrDownloadAllCommand
        {
            get { return this.uploadOrDownloadAllCommand; }
            set
            {
                if (object.Equals(this.uploadOrDownloadAllCommand, value))
                    return;

                this.uploadOrDownloadAllCommand = value;
                this.RaisePropertyChanged(() => (object)this.UploadOrDownloadAllCommand);
            }
        }

        /// <summary>
        /// Sync identical only.
        /// </summary>
        public ActionRelayCommand AutoSyncAllMatchingPropertiesCommand
        {
            get { return this.autoSyncAllMatchingPropertiesCommand; }
            set
            {
                if (object.Equals(this.autoSyncAllMatchingPropertiesCommand, value))
                    return;

                this.autoSyncAllMatchingPropertiesCommand = value;
                this.RaisePropertyChanged(() => (object)this.AutoSyncAllMatchingPropertiesCommand);
            }
        }

        /// <summary>
        /// Fix all out of sync.
        /// </summary>
        public ActionRelayCommand FixSyncAllOutOfSyncPropertiesCommand
        {
            get { return this.fixSyncAllOutOfSyncPropertiesCommand; }
            set
            {
                if (object.Equals(this.fixSyncAllOutOfSyncPropertiesCommand, value))
                    return;

                this.fixSyncAllOutOfSyncPropertiesCommand = value;
                this.RaisePropertyChanged(() => (object)this.FixSyncAllOutOfSyncPropertiesCommand);
            }
        }

        public Func<IPropertyItem, IPropertyItem, bool> PrimaryItemReplacedCallback
        {
            get { return this.primaryItemReplacedCallback; }
            set
            {
                if (object.Equals(this.primaryItemReplacedCallback, value))
                    return;

                this.primaryItemReplacedCallback = value;
                this.RaisePropertyChanged(() => (object)this.PrimaryItemReplacedCallback);
            }
        }

        public Func<IPropertyItem, IPropertyItem, bool> CallersPrimaryItemReplacedCallback
        {
            get { return this.callersPrimaryItemReplacedCallback; }
            set
            {
                if (object.Equals(this.callersPrimaryItemReplacedCallback, value))
                    return;

                this.callersPrimaryItemReplacedCallback = value;
                this.RaisePropertyChanged(() => (object)this.CallersPrimaryItemReplacedCallback);
            }
        }

        public PropertyExplorerContext Context
        {
            get { return this.context; }
            set
            {
                if (object.Equals(this.context, value))
                    return;

                this.context = value;
                this.RaisePropertyChanged(() => (object)this.Context);
            }
        }

        /// <summary>
        /// The cast gives null when the associated window is of another type.
        /// </summary>
        public SyncPropertiesView View
        {
            get { return this.AssociatedWindow as SyncPropertiesView; }
        }

        /// <summary>
        /// Only the constructor sets this in this class, from the license info at the time the
        /// window is built.
        /// </summary>
        public bool IsAdminLoggedIn
        {
            get { return this.isAdminLoggedIn; }
            private set
            {
                if (this.isAdminLoggedIn == value)
                    return;

                isAdminLoggedIn = value;
                this.RaisePropertyChanged(() => (object)this.IsAdminLoggedIn);
            }
        }

        public PropertyType? SyncPropertyType
        {
            get
            {
                // The window's property type is read from the first item alone, which is cast to
                // IPropertyBaseItem. A null or empty list gives null.
                if (this.PrimaryPropertyItems?.Any() == true)
                {
                    return ((IPropertyBaseItem)this.PrimaryPropertyItems.FirstOrDefault()).PropertyType;
                }
                return (PropertyType?)null;
            }
        }

        public GuardianPropertyKinds SyncGuardianPropertyKind
        {
            get
            {
                // The search runs only when the first item is a system family. It takes the first
                // system-family item that has type details; with no such item, FirstOrDefault
                // yields the enum's default value rather than None. Any other case returns None.
                if (this.PrimaryPropertyItems?.Any() == true)
                {
                    if (this.SyncPropertyType == MelreNix.Model.PropertyType.SystemFamily)
                    {
                        return this.PrimaryPropertyItems.Where(x =>
                        {
                            return ((IPropertyBaseItem)x).PropertyType == MelreNix.Model.PropertyType.SystemFamily &&
                                   x.GuardianPropertyRepresentation.SystemFamilyTypeDetails != null;
                        }).Select(x => x.GuardianPropertyRepresentation.SystemFamilyTypeDetails
                            .GuardianPropertyKind).FirstOrDefault();
                    }
                }
                return GuardianPropertyKinds.None;
            }
        }

        public SyncPropertiesViewModel(
            SyncPropertyUseCase usecase, 
            List<IPropertyItem> propertyItems, 
            PropertyExplorerContext context, 
            ISyncDataProvider syncDataProvider, 
            Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback)
        {
            this.Usecase = usecase;
            this.Context = context;
            // The caller's list is copied into a new collection, so removals made here leave it
            // untouched.
            this.PrimaryPropertyItems = new ObservableCollection<IPropertyItem>(propertyItems);
            this.SyncDataProvider = syncDataProvider;
            this.CallersPrimaryItemReplacedCallback = primaryItemReplacedCallback;
            // PrimaryItemReplacedCallback always wraps this view model's own handler, so the
            // caller's callback is reached only through RemoveReplacedPrimaryItem.
            this.PrimaryItemReplacedCallback = (oldItem, newItem) => this.RemoveReplacedPrimaryItem(oldItem, newItem);

            // Each command pairs an action with a can-execute check built on the filtered views of
            // PrimaryPropertyItems.
            this.UploadOrDownloadAllCommand = new ActionRelayCommand(UploadOrDownloadAll, CanUploadOrDownloadAll);
            this.AutoSyncAllMatchingPropertiesCommand = new ActionRelayCommand(AutoSyncAllMatchingProperties, CanAutoSyncAllMatchingProperties);
            this.FixSyncAllOutOfSyncPropertiesCommand = new ActionRelayCommand(FixSyncAllOutOfSyncProperties, CanFixSyncAllOutOfSyncProperties);

            // The title takes the first item's property type; a null list or a null type leaves
            // the category part of the title empty.
            this.SetWindowTitle(propertyItems?.FirstOrDefault()?.PropertyType);

            // Either admin flag is enough. A null LicenseInfo makes both comparisons false, so the
            // result is false.
            this.IsAdminLoggedIn = (SoapApplication.LicenseInfo?.IsAdminLogged == true || SoapApplication.LicenseInfo?.IsProjectAdminLogged == true);
        }

        [Obsolete]
        private IEnumerable<IPropertyItem> SortPropertyItems(List<IPropertyItem> propertyItems)
        {
            List<IPropertyItem> propertyItemsNew = new List<IPropertyItem>();
            IEnumerable<PropertyType> distinctPropertyTypes = propertyItems.Select(x => x.PropertyType.Value).Distinct();
            if (distinctPropertyTypes != null && distinctPropertyTypes.Any() && distinctPropertyTypes != null && distinctPropertyTypes.Count() > 1)
            {
                List<IPropertyItem> systemTypeAndBuiltInTypeItems = new List<IPropertyItem>();
                foreach (IPropertyItem propertyItem in propertyItems)
                {
                }
            }
            else
            {
                // A list with zero or one distinct property type is simply ordered by Name.
                propertyItemsNew = propertyItems.OrderBy(x => x.Name).ToList();
            }
            return propertyItemsNew;
        }

        /// <summary>
        /// Changes the collection through the window's dispatcher, so the bound list is modified on
        /// the UI thread whichever thread calls this. It removes the new item, not the old one,
        /// when present, refreshes the binding and then forwards both items to the caller. With no
        /// associated window, nothing runs (not even the caller's callback), yet true is still
        /// returned.
        /// </summary>
        public bool RemoveReplacedPrimaryItem(IPropertyItem oldItem, IPropertyItem newItem)
        {
            this.AssociatedWindow?.GetWindow()
                .Dispatcher.Invoke(() =>
                {
                    if (this.PrimaryPropertyItems.Contains(newItem))
                    {
                        this.PrimaryPropertyItems.Remove(newItem);
                        this.RefreshProperty("PrimaryPropertyItems");
                    }
                    this.CallersPrimaryItemReplacedCallback?.Invoke(oldItem, newItem);
                });

            return true;
        }

        /// <summary>
        /// Sends every unsynced item that has no counterpart through one batch in one direction.
        /// </summary>
        private void UploadOrDownloadAll()
        {
            // The first unsynced no-match item, by MainPropertyAndAssociatedPropertyOrdering,
            // picks the direction: a project item uploads and a cloud item downloads, and with no
            // such item nothing happens. shouldMessage is false when all primary items are shared
            // parameters. For example, 3 shared parameters out of 3 gives false and 2 out of 3
            // gives true; an empty list also gives false.
            var sampleProperty = this.PropertyItems_UnsyncedNoMatch.OrderBy(x => x.MainPropertyAndAssociatedPropertyOrdering).FirstOrDefault();
            // Check show message option.
            var shouldMessage = !(this.PrimaryPropertyItems.Where(x => x.PropertyType == PropertyType.SharedParameter).Count() == this.PrimaryPropertyItems.Count());
            // Collects the started sync tasks so that one background wait covers them; each path
            // adds at most one task.
            var tasks = new List<Task>();

            if (sampleProperty != null)
            {
                if (!sampleProperty.IsCloudProperty)
                {
                    Tuple<PropertyUnit?, SyncAction> userChoice = null;
                    // Types that GlobalSync reports as syncable get the dialog that also asks for
                    // a unit and receives shouldMessage; others get the plain upload dialog. Both
                    // return a unit and an action, and a null result leaves the batch unstarted
                    // with no group opened.
                    if (GlobalSync.IsSyncablePropertyType(sampleProperty.PropertyType))
                    {
                        userChoice = UnitsUploadActionDialog.ShowUnitsUploadActionDialog(this.AssociatedWindow.GetWindow(), shouldMessage);
                    }
                    else
                    {
                        userChoice = UploadActionDialog.ShowUploadActionDialog(this.AssociatedWindow.GetWindow());
                    }

                    if (userChoice != null)
                    {
                        // Only the UploadAndSync action links the uploaded properties to their
                        // cloud copies; any other action uploads without linking.
                        PropertySyncOptions syncOptions = new PropertySyncOptions
                        {
                            LinkProperties = userChoice.Item2 == SyncAction.UploadAndSync
                        };
                        // The group is opened before any further dialog or sync, so every change
                        // of the batch can be assimilated as one undo step or rolled back
                        // together.
                        this.transactionGroup = new TransactionGroup(this.SyncDataProvider.RevitDocument);
                        string groupName = Soap.GuardianPropertyContract.Behaviors.SyncBehaviorBase.GetTransasctionNameFromOptions(syncOptions, sampleProperty.PropertyType);
                        this.transactionGroup.Start(groupName);
                        // Marks the start of an analytics group. The matching
                        // PushToGroup_Assimilate comes after the group is assimilated in
                        // AwaitAllOnSeparateThreadAndAssimilateGroup, or rolled back in
                        // RollBackTransactionGroup when the batch stops early.
                        AnalyticsStorageHelper.PushToGroup_Begin();

                        // Stays true when no item has a counterpart, in which case the resolution
                        // dialog is skipped.
                        var syncAccepted = true;
                        // Sync info is gathered only when some primary item has a counterpart, by
                        // sync link or by name. PrepareSyncInfo may append entries to syncInfos
                        // for each unsynced item.
                        if (this.PrimaryPropertyItems?.Where(x => x.CounterpartSyncableItem != null || x.CounterpartWithSameName != null).Any() == true)
                        {
                            var window = this.AssociatedWindow.GetWindow();
                            var syncInfos = new List<PropertyItemSyncInfo>();
                            foreach (IPropertyItem propertyItem in this.PropertyItems_UnsyncedNoMatch)
                            {
                                ((RevitEntity)propertyItem).PrepareSyncInfo(this.SyncDataProvider, window, userChoice.Item2, syncInfos);
                            }
                            // The resolution dialog is shown only when at least one entry was
                            // added, and its result decides whether the batch goes on.
                            if (syncInfos.Count > 0)
                            {
                                syncAccepted = SyncDifferenceResolutionViewModel.ShowDialogAndGetSyncOptions(syncInfos, this.SyncDataProvider, window);
                            }
                        }

                        if (syncAccepted)
                        {
                            // Builds the final upload list: associated properties first, then the
                            // primary items not already in it.
                            List<IPropertyItem> properties = new List<IPropertyItem>();
                            // Each item's basic fields are filled with the chosen unit, and the
                            // associated-property check runs, before the association filter below
                            // reads AssociatedProperties.
                            foreach (RevitEntity revitProperty in this.PropertyItems_UnsyncedNoMatch)
                            {
                                revitProperty.PopulateBasicProperties(userChoice.Item1, null);
                                revitProperty.HasValidAssociatedPropertiesForSync(false, null);
                            }

                            // A deferred query, so it is evaluated again against the current
                            // PrimaryPropertyItems each time it is enumerated below.
                            var propertiesWithAssociations = this.PropertyItems_UnsyncedNoMatch?.Where(HasAssociatedPropertiesToUpload);
                            if (propertiesWithAssociations != null && propertiesWithAssociations.Any())
                            {
                                // An associated property shared by several items is kept only
                                // once, by Name; DistinctBy keeps the first one seen for each
                                // name.
                                var associatedProperties = propertiesWithAssociations
                                    .SelectMany(x => (x as RevitEntity).AssociatedProperties)
                                    .DistinctBy(x => x.Name);
                                properties.AddRange(associatedProperties);
                                // At this point the list holds only associated properties, so this
                                // loop prepares them with the same unit as the primary items.
                                foreach (IPropertyItem associatedProperty in properties)
                                {
                                    ((RevitEntity)associatedProperty).PopulateBasicProperties(userChoice.Item1, null);
                                }

                                // Writes the cloud GUID of each associated property into the
                                // item's association records, matched by Revit element id. Line
                                // styles and view filters keep their associations in their own
                                // details, while other types keep them on parameters.
                                foreach (IPropertyItem property in propertiesWithAssociations)
                                {
                                    CloudProperty representation = property.GuardianPropertyRepresentation;
                                    if (property.PropertyType == PropertyType.LineStyle)
                                    {
                                        SetAssociatedGuids(associatedProperties, representation.LineStyleDetails.PropertyAssociations);
                                    }
                                    else if (property.PropertyType == PropertyType.ViewFilter)
                                    {
                                        SetAssociatedGuids(associatedProperties, representation.ViewFilterDetails.PropertyAssociations);
                                    }
                                    else
                                    {
                                        // Only parameters that point at an element, either
                                        // directly or through ordinate associations, are
                                        // considered; see HasAssociatedElement.
                                        var associatedParameters = representation?.GetAssociatedPropertiesParameters()?.Where(HasAssociatedElement);
                                        if (associatedParameters != null && associatedParameters.Any())
                                        {
                                            foreach (IPropertyItem associatedProperty in associatedProperties)
                                            {
                                                foreach (GuardianParameter parameter in associatedParameters)
                                                {
                                                    // Ordinate parameters carry a list of associations,
                                                    // each matched on its own, while other parameters
                                                    // carry a single AssociatedElementId. For example,
                                                    // an associated property with element id 42 sets its
                                                    // GUID on every ordinate association whose
                                                    // AssociatedElementId is 42.
                                                    if (parameter.SpecialParameterType == SpecialParameterType.Ordinates)
                                                    {
                                                        var propertyAssociations = parameter.OrdinateDimensionSettingDetails?.PropertyAssociations;
                                                        if (propertyAssociations != null && propertyAssociations.Any())
                                                        {
                                                            foreach (IPropertyAssociation propertyAssociation in propertyAssociations)
                                                            {
                                                                if (propertyAssociation.AssociatedElementId == associatedProperty.UPI.ElementIdWrapper.ElementIdInt)
                                                                {
                                                                    propertyAssociation.SetAssociatedGuid(associatedProperty.GuardianPropertyRepresentation.CloudPropertyGuid);
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else if (parameter.AssociatedElementId == associatedProperty.UPI.ElementIdWrapper.ElementIdInt)
                                                    {
                                                        parameter.SetAssociatedGuid(associatedProperty.GuardianPropertyRepresentation.CloudPropertyGuid);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Adds each primary item whose element or category unique id is
                                // not yet in the list, so an item that is also another item's
                                // associated property is uploaded only once.
                                foreach (IPropertyItem property in this.PropertyItems_UnsyncedNoMatch)
                                {
                                    if (!properties.Any(x => x.GetElementOrCategoryUniqueId() == property.GetElementOrCategoryUniqueId()))
                                    {
                                        properties.Add(property);
                                    }
                                }
                            }
                            else
                            {
                                // With no associations, the list is just the primary items.
                                properties = this.PropertyItems_UnsyncedNoMatch.ToList();
                            }

                            // The returned task is not awaited here. The group stays open until
                            // the background wait in AwaitAllOnSeparateThreadAndAssimilateGroup
                            // sees this task end.
                            var task = RevitEntity.SyncMultiplePropertyAsync(
                                this.Context,
                                new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>(userChoice.Item1, syncOptions, null),
                                properties,
                                this.SyncDataProvider,
                                this.AssociatedWindow.GetWindow(),
                                true,
                                null);
                            tasks.Add(task);
                        }
                        else
                        {
                            // Declining the resolution dialog undoes the still-empty group and
                            // closes the analytics group, and no wait is started.
                            this.RollBackTransactionGroup();
                            return;
                        }
                    }
                }
                else
                {
                    // A cloud sample means download. The dialog returns a nullable action, and a
                    // result with no value starts nothing.
                    var userChoice = DownloadActionDialog.ShowDownloadActionDialog(this.AssociatedWindow.GetWindow(), shouldMessage);
                    if (userChoice.HasValue == true)
                    {
                        PropertySyncOptions syncOptions = new PropertySyncOptions
                        { 
                            LinkProperties = userChoice.Value == SyncAction.DownloadAndSync 
                        };
                        this.transactionGroup = new TransactionGroup(this.SyncDataProvider.RevitDocument);
                        string groupName = Soap.GuardianPropertyContract.Behaviors.SyncBehaviorBase.GetTransasctionNameFromOptions(syncOptions, sampleProperty.PropertyType);
                        this.transactionGroup.Start(groupName);   
                        AnalyticsStorageHelper.PushToGroup_Begin();

                        var syncAccepted = true;
                        var window = this.AssociatedWindow.GetWindow();
                        var syncInfos = new List<PropertyItemSyncInfo>();
                        // In a family document, any fill pattern whose FillPatternType is 1 may be
                        // downloaded only when the owner family's category is of model type.
                        // Otherwise a message is shown and the batch stops.
                        if (this.SyncDataProvider.RevitDocument?.IsFamilyDocument == true)
                        {
                            if (this.PropertyItems_UnsyncedNoMatch.Any(IsModelFillPattern))
                            {
                                // This check returns after the transaction group was started
                                // above, so the group is rolled back first.
                                if ((this.SyncDataProvider.RevitDocument?.OwnerFamily?.FamilyCategory?.CategoryType) != CategoryType.Model)
                                {
                                    SystemFamilyOperations.ShowCannotDownloadModelfillPatternToFamilyMessage();
                                    this.RollBackTransactionGroup();
                                    return;
                                }
                            }
                        }
                        // Unlike the upload path, sync info is prepared for every item without
                        // first checking the whole list for counterparts.
                        foreach (IPropertyItem cloudProperty in this.PropertyItems_UnsyncedNoMatch)
                        {
                            ((CloudEntity)cloudProperty).PrepareSyncInfo(this.SyncDataProvider, window, userChoice, syncInfos);
                        }
                        if (syncInfos.Count > 0)
                        {
                            syncAccepted = SyncDifferenceResolutionViewModel.ShowDialogAndGetSyncOptions(syncInfos, this.SyncDataProvider, window);
                        }

                        if (syncAccepted == true)
                        {
                            // The associated-property check runs for each item before the sync
                            // starts.
                            foreach (IPropertyItem cloudProperty in this.PropertyItems_UnsyncedNoMatch)
                            {
                                ((CloudEntity)cloudProperty).HasValidAssociatedPropertiesForSync(false, false);
                            }

                            // Download passes null in the unit slot of the tuple, since no unit is
                            // chosen on this path.
                            var task = CloudEntity.SyncMultiplePropertyAsync(this.Context, new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>(null, syncOptions, null), this.PropertyItems_UnsyncedNoMatch.ToList(), this.SyncDataProvider, window, true);
                            tasks.Add(task);
                        }
                        else
                        {
                            this.RollBackTransactionGroup();
                            return;
                        }
                    }
                }

                // A non-null group here means this run opened one and reached a sync, so it must
                // be assimilated after the tasks end. The item list is copied now, so the later
                // history step works on the items as they are filtered at this moment.
                if (this.transactionGroup != null)
                {
                    // Starts a background wait and returns at once. The group is assimilated on the
                    // dispatcher only after the sync tasks have finished.
                    this.AwaitAllOnSeparateThreadAndAssimilateGroup(tasks, this.SyncDataProvider, this.PropertyItems_UnsyncedNoMatch.ToList());
                    return;
                }

                // This runs when this run started no transaction group (the user cancelled the
                // choice dialog). A group of an earlier run was cleared when it was handed to
                // AwaitAllOnSeparateThreadAndAssimilateGroup or rolled back.
                this.AwaitAllOnSeparateThreadAndReFocusOnWindow(tasks, this.SyncDataProvider);
            }
        }

        /// <summary>
        /// True when the entity has associated properties or they were already uploaded. Otherwise
        /// it is true only for a line style whose line pattern name equals
        /// GuardianParameterAdapator.SolidString.
        /// </summary>
        private static bool HasAssociatedPropertiesToUpload(IPropertyItem x)
        {
            var revitEntity = x as RevitEntity;
            if (revitEntity?.AssociatedProperties?.Any() != true && !(x as RevitEntity).AssociatedPropertyAlreadyUploaded)
            {
                return (x as RevitEntity).GuardianPropertyRepresentation?.LineStyleDetails?.LinePatternName == GuardianParameterAdapator.SolidString;
            }
            return true;
        }

        /// <summary>
        /// A positive AssociatedElementId counts, while a null id becomes 0 and fails. Ordinate
        /// parameters hold their ids in a list and count when any listed id is positive. A null
        /// parameter gives false.
        /// </summary>
        private static bool HasAssociatedElement(GuardianParameter x)
        {
            if ((x?.AssociatedElementId).GetValueOrDefault() > 0L)
                return true;

            if (x?.SpecialParameterType == SpecialParameterType.Ordinates)
            {
                return x?.OrdinateDimensionSettingDetails?.PropertyAssociations?.Any(a => a.AssociatedElementId.GetValueOrDefault() > 0L) == true;
            }
            return false;
        }

        /// <summary>
        /// True only for fill patterns whose details report FillPatternType 1; missing details, or
        /// any other property type, give false.
        /// </summary>
        private static bool IsModelFillPattern(IPropertyItem x)
        {
            if (x.PropertyType == PropertyType.FillPattern)
            {
                return x.GuardianPropertyRepresentation?.FillPatternDetails?.FillPatternType == 1;
            }
            return false;
        }

        /// <summary>
        /// True when any non-null associated property has an invalid name and is not a built-in
        /// category item. CanUploadOrDownloadAll uses this to disable the upload. An item that is
        /// not a RevitEntity gives false.
        /// </summary>
        private static bool HasInvalidAssociatedProperty(IPropertyItem x)
        {
            return (x as RevitEntity)?.AssociatedProperties?.Any(y => y != null && !y.HasValidPropertyName && !y.IsBuiltInCategotyItem) == true;
        }

        /// <summary>
        /// For each association, finds the first associated property with the same element id and
        /// copies its cloud GUID. An association with no match, or with a match that has no cloud
        /// representation, is left unchanged; a null AssociatedElementId never equals an element
        /// id, so it is never matched. A null or empty association list does nothing.
        /// </summary>
        private static void SetAssociatedGuids(IEnumerable<IPropertyItem> associatedProperties, IList<IPropertyAssociation> propertyAssociations)
        {
            if (propertyAssociations != null && propertyAssociations.Any())
            {
                foreach (var propertyAssociation in propertyAssociations)
                {
                    var matchingProperty = associatedProperties?.FirstOrDefault(x => x.UPI.ElementIdWrapper.ElementIdInt == propertyAssociation.AssociatedElementId);

                    if (matchingProperty?.GuardianPropertyRepresentation != null)
                    {
                        propertyAssociation.SetAssociatedGuid(matchingProperty.GuardianPropertyRepresentation.CloudPropertyGuid);
                    }
                }
            }
        }

        #region CommandServices
        /// <summary>
        /// Items not yet linked that have a matching counterpart and are not built-in category
        /// items; the auto-sync command acts on these. Null when the collection itself is null.
        /// </summary>
        private IEnumerable<IPropertyItem> PropertyItems_UnsyncedCompleteMatch
        {
            get
            {
                return this.PrimaryPropertyItems?.Where(x => x.IsLinked == false && x.IsMatchPresent == true && !x.IsBuiltInCategotyItem);
            }
        }

        /// <summary>
        /// Linked items flagged as not in sync; the fix command acts on these.
        /// </summary>
        private IEnumerable<IPropertyItem> PropertyItems_OutOfSync
        {
            get
            {
                return this.PrimaryPropertyItems?.Where(x => x.IsLinked == true && x.IsInSync == false);
            }
        }

        /// <summary>
        /// Items eligible for a plain upload or download: not linked, no counterpart by sync link
        /// or by name, a valid name, no failed sync validation, and not a built-in category item.
        /// Each read filters the current list again, so the result changes as items are removed or
        /// updated.
        /// </summary>
        private IEnumerable<IPropertyItem> PropertyItems_UnsyncedNoMatch
        {
            get
            {
                return this.PrimaryPropertyItems?.Where(x =>
                        x.SyncValidationFailed == false &&
                        x.IsLinked == false &&
                        x.CounterpartSyncableItem == null &&
                        x.CounterpartWithSameName == null && 
                        x.HasValidPropertyName &&
                        !x.IsBuiltInCategotyItem);
            }
        }

        /// <summary>
        /// Sets up sync relations for the complete-match items, with Usecase choosing
        /// project-to-cloud or cloud-to-project. The workspace info is fetched from the local
        /// session on each run, and no transaction group of this view model is involved.
        /// </summary>
        private void AutoSyncAllMatchingProperties()
        {
            if (this.PropertyItems_UnsyncedCompleteMatch.Any())
            {
                Document doc = this.SyncDataProvider.RevitDocument;
                var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();

                if (this.Usecase == SyncPropertyUseCase.Upload)
                {
                    CloudPropertyHelper.SetSyncRelationForIdenticals_withTran_ProjectToCloud(doc, workspaceInfo, this.PropertyItems_UnsyncedCompleteMatch, false, true, this.SyncDataProvider);
                }
                else
                {
                    CloudPropertyHelper.SetSyncRelationForIdenticals_withTran_CloudToProject(doc, workspaceInfo, this.PropertyItems_UnsyncedCompleteMatch, false, true, this.SyncDataProvider);
                }
            }
        }

        /// <summary>
        /// Builds one sync info per out-of-sync item and hands them all to the resolution dialog.
        /// The dialog's result is not read here, and this method opens no transaction group.
        /// </summary>
        private void FixSyncAllOutOfSyncProperties()
        {
            var window = this.AssociatedWindow.GetWindow();
            var syncInfos = new List<PropertyItemSyncInfo>();
            foreach (IPropertyItem propertyItem in this.PropertyItems_OutOfSync)
            {
                var syncInfo = Soap.GuardianPropertyContract.Behaviors.SyncBehaviorBase.CreatePropertyItemSyncInfo(propertyItem, this.SyncDataProvider, window);
                syncInfos.Add(syncInfo);
            }

            if (syncInfos.Count > 0)
            {
                SyncDifferenceResolutionViewModel.ShowDialogAndGetSyncOptions(syncInfos, this.SyncDataProvider, window);
            }
        }

        /// <summary>
        /// Enabled when a data provider is set and at least one unsynced no-match item exists. When
        /// the first item by ordering is a project item (an upload), each item's
        /// associated-property check runs first, and any invalid associated property disables the
        /// command. A cloud sample skips that extra check.
        /// </summary>
        private bool CanUploadOrDownloadAll()
        {
            var validItems = this.PropertyItems_UnsyncedNoMatch?.Where(x => x != null);

            bool shouldEnable = this.SyncDataProvider is not null && validItems?.Any() == true;

            if (shouldEnable)
            {
                var sampleProperty = validItems.OrderBy(x => x.MainPropertyAndAssociatedPropertyOrdering).FirstOrDefault();
                if (sampleProperty != null && !sampleProperty.IsCloudProperty)
                {
                    foreach (IPropertyItem propertyItem in validItems)
                    {
                        ((RevitEntity)propertyItem).HasValidAssociatedPropertiesForSync(false, null);
                    }

                    if (validItems.Any(HasInvalidAssociatedProperty))
                    {
                        shouldEnable = false;
                    }
                }
            }

            return shouldEnable;
        }

        /// <summary>
        /// Enabled only when at least one unsynced item has a complete match.
        /// </summary>
        private bool CanAutoSyncAllMatchingProperties()
        {
            return this.PropertyItems_UnsyncedCompleteMatch?.Any() == true;
        }

        /// <summary>
        /// Enabled only when at least one linked item is out of sync.
        /// </summary>
        private bool CanFixSyncAllOutOfSyncProperties()
        {
            return this.PropertyItems_OutOfSync?.Any() == true;
        }

        // Not used currently
        private async Task SyncCloudProperty(SyncAction? userChoice, IPropertyItem p, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback)
        {
            // Only DownloadAndSync links. ConfigureAwait(false) means the rest of the method does
            // not resume on the UI thread.
            PropertySyncOptions syncOptions = new PropertySyncOptions { LinkProperties = userChoice == SyncAction.DownloadAndSync };
            await p.SyncPropertyAsync(this.Context, new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>(null, syncOptions, null), this.SyncDataProvider, this.AssociatedWindow.GetWindow(), true, primaryItemReplacedCallback).ConfigureAwait(false);
        }

        /// <summary>
        /// Upload form of the single-item sync: UploadAndSync links, and the unit chosen in the
        /// dialog goes into the first tuple slot.
        /// </summary>
        private async Task SyncProjectProperty(Tuple<PropertyUnit, SyncAction> userChoice, IPropertyItem p, Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback)
        {
            PropertySyncOptions syncOptions = new PropertySyncOptions { LinkProperties = userChoice.Item2 == SyncAction.UploadAndSync };
            await p.SyncPropertyAsync(this.Context, new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>(userChoice.Item1, syncOptions, null), this.SyncDataProvider, this.AssociatedWindow.GetWindow(), true, primaryItemReplacedCallback).ConfigureAwait(false);
        }

        #endregion
        /// <summary>
        /// Does nothing when no group is open. After all tasks end, on the dispatcher, it merges
        /// the group into one transaction, closes the analytics group under the group's name, and
        /// gives each synced item the buffered changesets as history. A second dispatcher call then
        /// moves focus back to the window's buttons.
        /// </summary>
        private void AwaitAllOnSeparateThreadAndAssimilateGroup(List<Task> taskList, ISyncDataProvider dataProvider, List<IPropertyItem> validProperties)
        {
            if (this.transactionGroup != null)
            {
                // The group is taken out of the field here, so a later run does not see it
                // and assimilate it again.
                var group = this.transactionGroup;
                this.transactionGroup = null;
                // The wait runs on a pool thread so that the UI thread is not blocked. Any
                // exception from the tasks stays inside this unobserved task; the group is
                // assimilated once every task has ended, failed or not.
                Task.Factory.StartNew(() =>
                {
                    Task.WaitAll(taskList.ToArray());
                }).ContinueWith(_ =>
                {
                    dataProvider.Dispatcher.Invoke(() =>
                    {
                        // The name is read before Assimilate, so the analytics group is closed
                        // under the same name the group was started with.
                        string transactionName = group.GetName();
                        group.Assimilate();
                        var cookie =
                            Soap.Mapping.MappingHelper.GetSoapDocumentCookie(dataProvider.RevitDocument);
                        AnalyticsStorageHelper.PushToGroup_Assimilate(cookie, transactionName);
                        var changesetList =
                            AnalyticsBuffer.Instance.GetBufferredChangests(cookie, false, false);
                        // History is attached only when some changeset is buffered for this
                        // document's cookie. Each item is cast to IHistoryItem, so every item in
                        // validProperties must implement it.
                        if (changesetList != null && changesetList.Any())
                        {
                            foreach (var propertyItem in validProperties)
                            {
                                var convertedItem = (IHistoryItem)propertyItem;
                                convertedItem.AcquireElementHistoryFromChangesetList(changesetList
                                    .Select(y => (IChangeset)y).ToList());
                            }
                        }
                    });
                    dataProvider.Dispatcher.Invoke(() => { this.View.RefocusOnButtons(); });
                });
            }
        }

        /// <summary>
        /// Needs an open group in the field; both callers call it only after UploadOrDownloadAll
        /// has started one.
        /// </summary>
        private void RollBackTransactionGroup()
        {
            // Undoes the group started for a batch that stops before any sync, and closes the
            // analytics group that PushToGroup_Begin opened.
            string transactionName = this.transactionGroup.GetName();
            this.transactionGroup.RollBack();
            AnalyticsStorageHelper.PushToGroup_Assimilate(Soap.Mapping.MappingHelper.GetSoapDocumentCookie(this.SyncDataProvider.RevitDocument), transactionName);
            // Cleared so that no later run sees the rolled-back group.
            this.transactionGroup = null;
        }

        /// <summary>
        /// Used when this run opened no group. The refocus goes through the dispatcher from a pool
        /// thread after all tasks end.
        /// </summary>
        private void AwaitAllOnSeparateThreadAndReFocusOnWindow(List<Task> taskList, ISyncDataProvider dataProvider)
        {
            // wait and move focus back to window
            Task.Factory.StartNew(() =>
            {
                Task.WaitAll(taskList.ToArray());
                dataProvider.Dispatcher.Invoke(() => { this.View.RefocusOnButtons(); });
            });
        }

        /// <summary>
        /// Unlike RemoveReplacedPrimaryItem, this changes the collection on the calling thread and
        /// refreshes no property. An item not in the list is ignored.
        /// </summary>
        public void RemoveSuccessfulItem(IPropertyItem item)
        {
            if (this.PrimaryPropertyItems.Contains(item))
            {
                this.PrimaryPropertyItems.Remove(item);
            }
        }

        #region private methods

        /// <summary>
        /// Builds "action - category", where the action follows Usecase and the category follows
        /// the property type. A type outside the six listed, or null, leaves the category empty,
        /// giving for example the upload text followed by " - ".
        /// </summary>
        private void SetWindowTitle(PropertyType? propertyType)
        {
            string windowTitle = string.Empty;

            string propertyCategory = string.Empty;
            if (propertyType != null)
            {
                switch (propertyType)
                {
                    case PropertyType.FillPattern:
                        propertyCategory = FillPatternConst;
                        break;
                    case PropertyType.LinePattern:
                        propertyCategory = LinePatternConst;
                        break;
                    case PropertyType.SystemFamily:
                        propertyCategory = SystemFamilyTypeConst;
                        break;
                    case PropertyType.LineStyle:
                        propertyCategory = LineStylesConst;
                        break;
                    case PropertyType.ViewFilter:
                        propertyCategory = ViewFiltersConst;
                        break;
                    case PropertyType.SharedParameter:
                        propertyCategory = SharedParametersConst;
                        break;
                }
            }

            if (this.Usecase == SyncPropertyUseCase.Upload)
            {
                windowTitle = string.Format("{0} - {1}", UploadSyncConst, propertyCategory);
            }
            else
            {
                windowTitle = string.Format("{0} - {1}", DownloadSyncConst, propertyCategory);
            }
            this.WindowTitle = windowTitle;
        }

        #endregion

        #region TitleConstants
        /// <summary>
        /// The resource strings are read once, when the class is first used, so a later change of
        /// UI culture does not change these titles.
        /// </summary>
        private static readonly string UploadSyncConst = Soap.Properties.Resources.Common_UploadAndSync;
        private static readonly string DownloadSyncConst = Soap.Properties.Resources.Common_DownloadAndSync;
        private static readonly string FillPatternConst = Soap.Properties.Resources.Menu_FillPatterns;
        private static readonly string LinePatternConst = Soap.Properties.Resources.Menu_LinePatterns;
        private static readonly string SystemFamilyTypeConst = Soap.Properties.Resources.Menu_SystemFamilyTypes;
        private static readonly string LineStylesConst = Soap.Properties.Resources.Menu_LineStyles;
        private static readonly string ViewFiltersConst = Soap.Properties.Resources.Menu_ViewFilters;
        private static readonly string SharedParametersConst = Soap.Properties.Resources.Menu_SharedParameters;
        #endregion
        private string _windowTitle;
        public string WindowTitle
        {
            get { return _windowTitle; }
            set
            {
                // string.Equals here is an ordinal comparison, so only an exact change of text
                // raises the two notifications below.
                if (string.Equals(_windowTitle, value))
                    return;

                _windowTitle = value;
                this.RaisePropertyChanged(() => this.WindowTitle);
                this.RefreshProperty(nameof(this.WindowTitle));
            }
        }
    }
}
