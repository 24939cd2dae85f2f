/*
 * Builds and uses the list of other properties that a Revit-side property item depends on before
 * it is synced with the cloud. EnsureAndInitializeAssociatedProperties reads the item's
 * association records and matches each one against the document-wide collections held by
 * DocumentEntityManager. AddOrUpdateAssociatedProperties decides whether each match still has to
 * be uploaded or can simply be pointed at an existing cloud counterpart, and it pulls in the
 * match's own associations recursively. SyncPropertyAsync rebuilds that list for the chosen target
 * and then does one of two things. If the list is empty, it syncs this item alone, with a
 * transaction group for line styles. Otherwise it syncs the associated items together with this
 * one in a single batch.
 */
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI.Events;
using Soap.CloudProperties.Models;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Models;
using Soap.Models.Enums;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.Utils;
using System.Text.Json;
using System.Collections;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.DirectContext3D;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI.Selection;
using Soap.Analytics;
using Soap.CustomControls;
using Soap.LoadIntersepter;
using Soap.NewDocLoader;
using Soap.Properties;
using Soap.SignalR;
using MelreNix.Model;
using System;
using Soap.Extensions;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Dynamic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.IO;
using System.Text.Json.Serialization;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Border = System.Windows.Controls.Border;
using Image = System.Windows.Controls.Image;
using Line = Autodesk.Revit.DB.Line;
using Path = System.IO.Path;
using Rectangle = Autodesk.Revit.DB.Rectangle;
using System.Windows.Controls;
using Grid = System.Windows.Controls.Grid;
using View = Autodesk.Revit.DB.View;
using Soap.GuardianDTOContract;
namespace Soap.NewDocLoader.Entity
{
    public partial class RevitEntity : SoapElementBase, IProtectionElement, IUtilityElement, IProtectionType, IProtectionViewTemplate, IProtectionViewFilter
    {
        #region Property

        /// <summary>
        /// Set to true when every dependency found was redirected to an existing cloud counterpart
        /// instead of being queued for upload; reset to false as soon as the associated list holds
        /// anything.
        /// </summary>
        private bool _associatedPropertyAlreadyUploaded;
        public bool AssociatedPropertyAlreadyUploaded
        {
            get { return _associatedPropertyAlreadyUploaded; }
            set
            {
                // Equality guard so that repeated assignments raise no change notification.
                if (_associatedPropertyAlreadyUploaded == value) return;
                _associatedPropertyAlreadyUploaded = value;
                OnPropertyChangedIgnoringMapping();
            }
        }

        /// <summary>
        /// Marks an item that was found as a dependency of some other item during association
        /// matching; it is set only to true here.
        /// </summary>
        private bool _isAssociatedProperty;
        public bool IsAssociatedProperty
        {
            get { return _isAssociatedProperty; }
            set
            {
                if (_isAssociatedProperty == value) return;
                _isAssociatedProperty = value;
                OnPropertyChangedIgnoringMapping();
            }
        }

        /// <summary>
        /// Rebuilt from scratch on every EnsureAndInitializeAssociatedProperties call, and cleared
        /// in place rather than replaced, so references held elsewhere see the clear.
        /// </summary>
        private List<IPropertyItem> _associatedProperties;
        public List<IPropertyItem> AssociatedProperties
        {
            get => _associatedProperties;
            // Private setter: outside code can read and mutate the list but only this class swaps
            // the instance.
            private set
            {
                if (Equals(_associatedProperties, value)) return;
                _associatedProperties = value;
                OnPropertyChangedIgnoringMapping();
            }
        }

        /// <summary>
        /// Rebuilds AssociatedProperties and reports whether anything ended up in it. The type test
        /// uses the sync target's PropertyType when one is passed, but the rebuild itself always
        /// follows this item's own PropertyType.
        /// </summary>
        public bool HasValidAssociatedPropertiesForSync(bool forDifference = false, IPropertyItem syncPropertyItem = null)
        {
            var result = false;

            // Example: syncing against a cloud item whose type is SystemFamily takes this branch
            // even if this entity's own type differs.
            if ((syncPropertyItem != null ? syncPropertyItem.PropertyType : PropertyType) == MelreNix.Model.PropertyType.SystemFamily)
            {
                // For system families the representation must first report associated parameters;
                // without them the list is not rebuilt at all and the result is false regardless
                // of any stale content.
                var hasNeededParameters = GuardianPropertyRepresentation.ContainsAssociatedPropertyInParameters;

                if (hasNeededParameters)
                {
                    EnsureAndInitializeAssociatedProperties(forDifference);
                }

                // Requires both conditions, so a non-empty list left over from an earlier call
                // cannot make this true when the parameters are absent.
                result = hasNeededParameters && AssociatedProperties?.Any() == true;
            }
            else
            {
                // Every non-system-family type always rebuilds; types with no case in the switch
                // below end with an empty list and return false.
                EnsureAndInitializeAssociatedProperties(forDifference);

                result = AssociatedProperties?.Any() == true;
            }

            return result;
        }

        /// <summary>
        /// Clears the list, then fills it per PropertyType by matching each association's element
        /// id against the matching document collection. With forDifference true, items are added
        /// only when they differ from their cloud counterpart; otherwise new items are added and
        /// matched ones are linked.
        /// </summary>
        public void EnsureAndInitializeAssociatedProperties(bool forDifference = false)
        {
            // Clearing first makes the method idempotent: calling it twice does not duplicate
            // entries.
            ClearAssociatedProperties();

            // First call on an entity: the list is created here so that
            // AddOrUpdateAssociatedProperties can Add into it without null checks.
            if (AssociatedProperties == null)
            {
                AssociatedProperties = new List<IPropertyItem>();
            }

            switch (PropertyType)
            {
                case MelreNix.Model.PropertyType.SystemFamily:
                    // Keeps only parameters that carry an associated cloud guid; parameters
                    // without one are not dependencies.
                    var parametersList = GuardianPropertyRepresentation?.GetAssociatedPropertiesParameters()
                        ?.Where(x => x.ContainsAssociatedGuid());

                    // No qualifying parameters leaves the list empty rather than null.
                    if (parametersList == null || !parametersList.Any()) break;

                    foreach (var parameter in parametersList)
                    {
                        // Ordinate dimension parameters hold several associations of their own;
                        // only those pointing at arrowhead types are resolved, and any other
                        // association kind on them is ignored.
                        if (parameter.SpecialParameterType == SpecialParameterType.Ordinates)
                        {
                            var propertyAssociations =
                                parameter.OrdinateDimensionSettingDetails.PropertyAssociations;

                            if (parameter != null && propertyAssociations != null &&
                                propertyAssociations.Any())
                            {
                                foreach (var propertyAssociation in propertyAssociations)
                                {
                                    if (propertyAssociation.AssociatedPropertyType.Value ==
                                        (int)GuardianPropertyKinds.SystemFamilyType_Arrowhead)
                                    {
                                        // Arrowheads are system family types, so the candidates
                                        // are all system families whose parent name maps to the
                                        // arrowhead kind.
                                        var associatedPropertyList = DocumentEntityManager.SystemFamilies_All.Where(
                                            x => Equals(
                                                Soap.Utils.RevitUtils.GetGuardianPropertyKindEnum(x.UniversalPropertyInfo.ParentName),
                                                GuardianPropertyKinds.SystemFamilyType_Arrowhead));

                                        AddOrUpdateAssociatedProperties(associatedPropertyList,
                                            propertyAssociation, forDifference);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Stays null for any kind without a case below, which makes the
                            // parameter contribute nothing.
                            IEnumerable<IPropertyItem> associatedPropertyList = null;

                            // The parameter itself is passed as the association, so its
                            // AssociatedElementId is the id searched for in the chosen collection.
                            switch (parameter.AssociatedPropertyTypeEnum)
                            {
                                case GuardianPropertyKinds.FillPattern:

                                    associatedPropertyList = DocumentEntityManager.FillPatterns_All;

                                    break;

                                case GuardianPropertyKinds.SystemFamilyType_Arrowhead:

                                    associatedPropertyList = DocumentEntityManager.SystemFamilies_All.Where(
                                        x => Equals(
                                            Soap.Utils.RevitUtils.GetGuardianPropertyKindEnum(x.UniversalPropertyInfo.ParentName),
                                            GuardianPropertyKinds.SystemFamilyType_Arrowhead));

                                    break;

                                case GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear:

                                    associatedPropertyList = DocumentEntityManager.SystemFamilies_All.Where(
                                        x => Equals(
                                            Soap.Utils.RevitUtils.GetGuardianPropertyKindEnum(x.UniversalPropertyInfo.ParentName),
                                            GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear));

                                    break;
                                case GuardianPropertyKinds.LinePattern:

                                    associatedPropertyList = DocumentEntityManager.LinePatterns_All;

                                    break;
                                case GuardianPropertyKinds.SharedParameter:

                                    associatedPropertyList = DocumentEntityManager.SharedParameter_All;

                                    break;
                                case GuardianPropertyKinds.ProjectParameter:

                                    associatedPropertyList = DocumentEntityManager.ProjectParameter_All;

                                    break;
                            }

                            // Skips the lookup when the document has no items of that kind.
                            if (associatedPropertyList != null && associatedPropertyList.Any())
                            {
                                AddOrUpdateAssociatedProperties(associatedPropertyList, parameter,
                                    forDifference);
                            }
                        }
                    }
                    break;

                // Line styles depend only on line patterns; associations of any other kind are
                // skipped.
                case MelreNix.Model.PropertyType.LineStyle:

                    var linestyleAssociations = GuardianPropertyRepresentation.LineStyleDetails.PropertyAssociations;

                    if (linestyleAssociations == null || !linestyleAssociations.Any()) break;

                    foreach (var propertyAssociation in linestyleAssociations)
                    {
                        // The association type value is compared as an int against the enum's
                        // numeric value.
                        if (propertyAssociation.AssociatedPropertyType.Value == (int)GuardianPropertyKinds.LinePattern)
                        {
                            AddOrUpdateAssociatedProperties(DocumentEntityManager.LinePatterns_All,
                                propertyAssociation, forDifference);
                        }
                    }
                    break;

                // View filters resolve their associations against project and shared parameters
                // only.
                case MelreNix.Model.PropertyType.ViewFilter:

                    var viewFilterAssociations = GuardianPropertyRepresentation.ViewFilterDetails.PropertyAssociations;

                    if (viewFilterAssociations == null || !viewFilterAssociations.Any()) break;

                    foreach (var propertyAssociation in viewFilterAssociations)
                    {
                        IEnumerable<IPropertyItem> associatedPropertyList = null;

                        // Casts the association type to the enum; any kind other than the two
                        // cases leaves the list null and is skipped.
                        switch ((GuardianPropertyKinds)propertyAssociation.AssociatedPropertyType)
                        {
                            case GuardianPropertyKinds.ProjectParameter:

                                associatedPropertyList = DocumentEntityManager.ProjectParameter_All;

                                break;
                            case GuardianPropertyKinds.SharedParameter:

                                associatedPropertyList = DocumentEntityManager.SharedParameter_All;

                                break;
                        }

                        if (associatedPropertyList != null && associatedPropertyList.Any())
                        {
                            AddOrUpdateAssociatedProperties(associatedPropertyList, propertyAssociation,
                                forDifference);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Resolves one association to a document item by integer element id and decides its fate.
        /// Its own dependencies are appended first through a recursive rebuild on that item. A new
        /// item with no cloud counterpart is queued. Outside difference mode, a matched item has
        /// its cloud guid written into the association instead of being queued. In difference mode,
        /// only matched items that are out of sync or not identical are queued.
        /// </summary>
        private void AddOrUpdateAssociatedProperties(IEnumerable<IPropertyItem> propertyItems,
            IPropertyAssociation propertyAssociation, bool forDifference = false)
        {
            // First match wins; when no item carries that element id nothing happens and the flags
            // stay untouched.
            var associatedProperty = propertyItems?.FirstOrDefault(x =>
                x.UPI.ElementIdWrapper.ElementIdInt == propertyAssociation.AssociatedElementId);

            if (associatedProperty != null)
            {
                (associatedProperty as RevitEntity).IsAssociatedProperty = true;

                // Sync state must be populated before the counterpart and in-sync checks below can
                // be read.
                if (associatedProperty.IsSyncablePopulated == false)
                {
                    (associatedProperty.Context.GuardianPropertyManager.SyncDataProvider as
                        ProjectToCloudSyncDataProvider).PopulateSyncItem(associatedProperty);
                }

                // Duplicate detection is by Name and is computed before the nested dependencies
                // are appended, so it reflects only the list as it was on entry.
                var isAlreadyInList =
                    AssociatedProperties?.Any(x => string.Equals(x.Name, associatedProperty.Name)) == true;

                if (associatedProperty is RevitEntity revitEntity)
                {
                    // Recursive rebuild of the dependency's own associations; its results are
                    // flattened into this list ahead of the dependency itself. For example, a line
                    // style found through a parameter brings its line patterns in before the line
                    // style.
                    revitEntity.HasValidAssociatedPropertiesForSync(forDifference);
                    if (revitEntity.AssociatedProperties?.Any() == true)
                        AssociatedProperties
                            .AddRange(revitEntity.AssociatedProperties);
                }


                // Case 1: a brand-new item with no cloud counterpart by link or by name must be
                // uploaded with this item.
                if (forDifference == false && isAlreadyInList == false &&
                    associatedProperty.CounterpartSyncableItem == null &&
                    associatedProperty.CounterpartWithSameName == null)
                {
                    AssociatedProperties.Add(associatedProperty);
                }
                else if (associatedProperty.CounterpartSyncableItem != null ||
                         associatedProperty.CounterpartWithSameName != null)
                {
                    // Case 2, normal mode: the dependency already exists in the cloud, so the
                    // association is redirected to that cloud guid, preferring the linked
                    // counterpart over the same-name one.
                    if (forDifference == false)
                    {
                        var associatedPropertyToGet =
                            associatedProperty.CounterpartSyncableItem != null
                                ? associatedProperty.CounterpartSyncableItem.GuardianPropertyRepresentation
                                : associatedProperty.CounterpartWithSameName.GuardianPropertyRepresentation;

                        propertyAssociation.SetAssociatedGuid(associatedPropertyToGet.CloudPropertyGuid);

                        // Provisional only: the check below resets it if anything else was queued.
                        AssociatedPropertyAlreadyUploaded = true;
                    }
                    else if (associatedProperty.CounterpartSyncableItem != null &&
                             associatedProperty.IsInSync == false
                             &&
                             isAlreadyInList == false)
                    {
                        // Case 3, difference mode: a linked counterpart that is out of sync is
                        // reported as a difference.
                        AssociatedProperties.Add(associatedProperty);
                    }
                    else if (associatedProperty.CounterpartWithSameName != null &&
                             associatedProperty.IsCounterpartWithSameNameAlsoIdentical == false
                             &&
                             isAlreadyInList == false)
                    {
                        // Case 4, difference mode: a same-name counterpart whose content differs
                        // is reported as a difference.
                        AssociatedProperties.Add(associatedProperty);
                    }
                }

                // Any queued dependency means uploading is still needed, overriding a true set
                // earlier in this call.
                if (AssociatedProperties?.Any() == true)
                {
                    AssociatedPropertyAlreadyUploaded = false;
                }
            }
        }

        /// <summary>
        /// True when no target is given, or when this item's counterpart cloud guid (linked first,
        /// else same-name) equals the target's cloud guid; in that case the associated list is
        /// cleared after a single sync.
        /// </summary>
        private bool IsMainProperty(IPropertyItem syncToItem)
        {
            return syncToItem != null ? Equals(
                (CounterpartSyncableItem != null
                    ? CounterpartSyncableItem?.GuardianPropertyRepresentation.CloudPropertyGuid
                    : CounterpartWithSameName?.GuardianPropertyRepresentation.CloudPropertyGuid),
                syncToItem.UPI.ElementIdWrapper.CloudPropertyGuid) : true;
        }

        /// <summary>
        /// Empties the list in place when it has items; a null list stays null.
        /// </summary>
        private void ClearAssociatedProperties()
        {
            if (AssociatedProperties?.Any() == true)
                AssociatedProperties.Clear();
        }

        #endregion

        #region Other

        /// <summary>
        /// Syncs this item with a target chosen by the user or supplied in userOptions. Without
        /// options a chooser is shown, and its callback re-enters this method with the choice. The
        /// fourth tuple flag requests unlinking instead of syncing. Otherwise dependencies are
        /// gathered for the target and decide between a single sync and a batch sync.
        /// </summary>
        public async Task SyncPropertyAsync(PropertyExplorerContext context,
            Tuple<PropertyUnit?, PropertySyncOptions,
                IPropertyItem> userOptions,
            ISyncDataProvider syncDataProvider,
            Window ownerWindow,
            bool startNewTransaction,
            Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback)
        {
            // Without a data provider there is nothing to sync against, and no flags or lists are
            // changed.
            if (syncDataProvider == null) return;
            Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem, bool> options = null;
            if (userOptions == null)
            {
                // The callback lets a later choice in the chooser window restart this method with
                // explicit options on that window, falling back to the owner window.
                options = GetUserChoicesForSync(syncDataProvider, ownerWindow,
                    async (userOption, window) =>
                    {
                        if (userOption != null)
                        {
                            var win = window ?? ownerWindow;
                            await SyncPropertyAsync(Context, userOption, syncDataProvider, win, startNewTransaction,
                                primaryItemReplacedCallback).ConfigureAwait(false);
                        }
                    });
                // A null result means the user cancelled; the dependency list is cleared so that
                // stale entries do not leak into the next attempt.
                if (options == null)
                {
                    ClearAssociatedProperties();
                    return;
                }
            }
            else
            {
                // Caller-supplied options never request unlinking: the fourth flag is fixed to
                // false.
                var option = userOptions.Item2;
                var sync = userOptions.Item3;
                options = new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem, bool>(
                    userOptions.Item1, option, sync, false);
            }

            if (options != null)
            {
                // Item4 false means sync; true means remove the link, handled in the else branch
                // at the end.
                if (options.Item4 == false)
                {
                    // Rebuilds the dependency list using the target's property type; the result
                    // selects the single-item path or the batch path.
                    var hasAssociatedProperties =
                        HasValidAssociatedPropertiesForSync(false, options.Item3);
                    try
                    {
                        // Single-item path: nothing new has to be uploaded alongside this item,
                        // though the list may still hold items used to find the master property
                        // below.
                        if (hasAssociatedProperties == false)
                        {
                            string transactionName;
                            SoapCommonUtils.DoEvents(10);
                            TransactionGroup transactionGroup = null;

                            var propertyList = new List<IPropertyItem>();
                            try
                            {
                            // Line styles taken from the cloud side first pull in their missing
                            // line patterns so that the style's references can resolve in the
                            // document.
                            if (PropertyType == MelreNix.Model.PropertyType.LineStyle)
                            {
                                if (options.Item2.TakeSecondary)
                                {
                                    var cp = options.Item3 as CloudEntity;
                                    cp.EnsureAndInitializeAssociatedProperties();

                                    // Only patterns with no local counterpart by link or by name
                                    // are fetched, and the four listed names are excluded
                                    // explicitly.
                                    propertyList = cp.AssociatedProperties?
                                        .Where(x => x.CounterpartSyncableItem == null && x.CounterpartWithSameName == null
                                                                                      && x.Name != "Solid" &&
                                                                                      x.Name != "Plein" &&
                                                                                      x.Name != "Kompakt" &&
                                                                                      x.Name != "Sólido")
                                        .ToList();

                                    if (propertyList?.Any() == true)
                                    {
                                        SoapCommonUtils.DoEvents(10);

                                        // The options are cloned and flipped to TakePrimary so
                                        // that the patterns are imported from the cloud entity's
                                        // perspective without changing the caller's options
                                        // object.
                                        var options2 = options.Item2.DeepClone();
                                        options2.TakePrimary = true;
                                        options2.TakeSecondary = false;


                                        // The group spans the pattern import and the style sync;
                                        // it is assimilated on success and rolled back in the
                                        // catch below.
                                        transactionGroup = new TransactionGroup(syncDataProvider.RevitDocument);
                                        transactionName = Resources.Guardian_Transaction_CloudSync;
                                        transactionGroup.Start(transactionName);

                                        // Opens an analytics group that is closed by
                                        // PushToGroup_Assimilate, both on success and on rollback.
                                        AnalyticsStorageHelper.PushToGroup_Begin();

                                        await CloudEntity.SyncMultiplePropertyAsync(
                                            cp.Context,
                                            new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>(
                                                options.Item1, options2, null),
                                            propertyList,
                                            cp.Context.GuardianPropertyManager.SyncDataProvider, ownerWindow, true
                                        ).ConfigureAwait(false);
                                    }
                                }

                                SoapCommonUtils.DoEvents(10);
                            }


                            
                            // Looks for the associated item whose primary property matches the
                            // target's cloud guid, to feed PopulateBasicProperties; it stays null
                            // when the list is empty.
                            IPropertyItem masterPropertyItemOfCurrentAssociatedProperty = null;
                            if (AssociatedProperties?.Any() == true)
                            {
                                var syncToItem = (options?.Item3);
                                masterPropertyItemOfCurrentAssociatedProperty = AssociatedProperties.FirstOrDefault(x =>
                                    ((RevitEntity)x).CheckAssociatedPrimaryPropertyItem(syncToItem
                                        .GuardianPropertyRepresentation.CloudPropertyGuid));
                            }


                            // Must run before the sync call so that the unit and master item are
                            // applied to this entity first.
                            PopulateBasicProperties(options.Item1,
                                masterPropertyItemOfCurrentAssociatedProperty);

                            // The current AssociatedProperties are handed to the sync so that it
                            // can see the dependencies resolved above.
                            await SyncBehavior.SyncProperty_woLinking(context, options.Item3, options.Item2,
                                syncDataProvider, startNewTransaction, ownerWindow, primaryItemReplacedCallback,
                                AssociatedProperties).ConfigureAwait(false);
                            }
                            catch
                            {
                                // On failure a started group is rolled back on the provider's
                                // dispatcher thread and always disposed; the exception is then
                                // rethrown to the caller.
                                if (transactionGroup != null)
                                {
                                    syncDataProvider.Dispatcher.Invoke(() =>
                                    {
                                        if (transactionGroup.GetStatus() == TransactionStatus.Started)
                                        {
                                            transactionName = transactionGroup.GetName();
                                            transactionGroup.RollBack();
                                            AnalyticsStorageHelper.PushToGroup_Assimilate(MappingHelper.GetSoapDocumentCookie(syncDataProvider.RevitDocument), transactionName);
                                        }
                                        transactionGroup.Dispose();
                                    });
                                }
                                throw;
                            }

                            // When options came from the chooser, userOptions is null, so the
                            // selection option is reset to null.
                            SelectionSyncOption = userOptions?.Item2;

                            // Clears the dependency list only when this item was synced against
                            // its own counterpart or without a target.
                            if (IsMainProperty(options?.Item3))
                            {
                                ClearAssociatedProperties();
                            }


                            // After syncing, this item may no longer be in the provider's primary
                            // list, so a same-name entry is looked up and refreshed instead.
                            var primaryPropertyItem = this;
                            //double check if the primary property is really valid in the primary property list
                            var primaryPropertyIsValid =
                                syncDataProvider.CheckIfPrimaryItemIsValid(primaryPropertyItem);
                            if (primaryPropertyIsValid == false && primaryPropertyItem.GuardianPropertyRepresentation !=
                                null)
                            {
                                //look up the primary property by name
                                var primaryPropertyCandidate =
                                    syncDataProvider.PrimaryPropertyListRef.FirstOrDefault(x =>
                                        string.Equals(x.Name, primaryPropertyItem.GuardianPropertyRepresentation
                                            ?.PropertyBasicInfo.PropertyName));
                                // With no same-name candidate the stale state is left as is.
                                if (primaryPropertyCandidate != null)
                                {
                                    //update the found candidate and repopulate its sync items
                                    var targetltm = primaryPropertyCandidate;
                                    // The candidate takes over this item's cloud representation,
                                    // and its previews and sync items are reset and recomputed so
                                    // that the list shows the new link.
                                    targetltm.GuardianPropertyRepresentation =
                                        primaryPropertyItem.GuardianPropertyRepresentation;
                                    targetltm.ResetPreviewImages();
                                    targetltm.ResetSyncItems(true, true);
                                    syncDataProvider.PopulateSyncItems(
                                        new List<IPropertyItem>() { targetltm }, true);
                                    var previewImage = targetltm.PreviewImage;
                                    targetltm.RefreshAllProperties();
                                }
                            }

                            // Completion is signalled before the mapping refresh; the finally
                            // block repeats the reset of SyncAttemptInProcess.
                            SyncAttemptInProcess = false;
                            SyncAttemptFinished?.Invoke(this);
                            RefreshUpdatedItemMapping(context.GuardianPropertyManager);

                            // Only the line style path created a group. On success it is merged
                            // into one undo step, and the buffered changesets are attached as
                            // history to the patterns that were imported.
                            if (PropertyType == MelreNix.Model.PropertyType.LineStyle && transactionGroup != null)
                            {
                                syncDataProvider.Dispatcher.Invoke(() =>
                                {
                                    transactionName = transactionGroup.GetName();
                                    transactionGroup?.Assimilate();
                                    var soapDocCookie =
                                        MappingHelper.GetSoapDocumentCookie(syncDataProvider.RevitDocument);
                                    AnalyticsStorageHelper.PushToGroup_Assimilate(soapDocCookie,
                                        transactionName);

                                    // The changesets come from the in-memory buffer for this
                                    // document's cookie; when it is empty, no history is attached.
                                    var inMemoryList =
                                        AnalyticsBuffer.Instance.GetBufferredChangests(soapDocCookie, false, false);

                                    if (inMemoryList?.Any() == true)
                                    {
                                        propertyList.ForEach(x =>
                                            x.AcquireElementHistoryFromChangesetList(inMemoryList
                                                .Select(y => (IChangeset)y)
                                                .ToList()));
                                    }
                                });
                            }
                        }
                        else
                        {
                            // Batch path: dependencies must be uploaded together with this item,
                            // so the same options are reused for the whole set.
                            var userOptions2 =
                                new Tuple<PropertyUnit?, PropertySyncOptions, IPropertyItem>(options.Item1,
                                    options.Item2,
                                    options.Item3);

                            var properties = new List<IPropertyItem>();

                            // A system family that already has a counterpart only batches
                            // dependencies that have counterparts too; a new system family takes
                            // every dependency.
                            if (PropertyType == MelreNix.Model.PropertyType.SystemFamily)
                            {
                                if (CounterpartSyncableItem != null || CounterpartWithSameName != null)
                                {
                                    foreach (var validProp in AssociatedProperties)
                                    {
                                        if (validProp.CounterpartSyncableItem != null ||
                                            validProp.CounterpartWithSameName != null)
                                        {
                                            properties.Add(validProp);
                                        }
                                    }
                                }
                                else
                                {
                                    properties.AddRange(AssociatedProperties);
                                }
                            }
                            else
                            {
                                properties.AddRange(AssociatedProperties);
                            }

                            // This item is appended after its dependencies and also passed as the
                            // last argument of the batch call.
                            properties.Add(this);

                            await SyncMultiplePropertyAsync(
                                    context, userOptions2, properties, syncDataProvider, ownerWindow,
                                    startNewTransaction, this)
                                .ConfigureAwait(false);
                            // The batch consumes the list, so it is cleared so that a later
                            // attempt starts from a rebuilt list.
                            ClearAssociatedProperties();
                        }
                    }
                    finally
                    {
                        //re-show actual properties back.
                        if (hasAssociatedProperties == false)
                        {
                            // Runs even when the sync threw, so the item never stays marked as in
                            // progress and its displayed values are refreshed.
                            SyncAttemptInProcess = false;
                            RefreshAllProperties();
                        }
                    }
                }
                else
                {
                    // Unlink request: only the sync link is removed, and completion is signalled
                    // without touching associations.
                    SyncBehavior.RemoveSyncLink(syncDataProvider);
                    SyncAttemptFinished?.Invoke(this);
                }
            }
        }

        #endregion
    }
}
