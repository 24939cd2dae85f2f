/*
 * Provides the shared sync steps for property items, as an abstract per-item base plus static
 * helpers. Project-side and cloud-side updates follow the same order: Entity_SetRenameValues first
 * builds a mapping for the incoming name, then the actual edit is attached as a delegate to the
 * item's AdditionalProcessingPayload, and finally the item goes through optional review and the
 * processing pipeline, which counts as success only if the document was edited and the commit
 * succeeded. updateProjectElement_woTransaction dispatches the per-type Revit edit and can stop
 * early after a user dialog or a missing-parameter message. Other helpers build sync info, choose
 * transaction names and rebuild sync state after cookie cleanup.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using Soap.Analytics;
using Soap.ClientModel.SystemFamilyKinds;
using Soap.CloudProperties;
using Soap.CloudProperties.Models;
using Soap.Extensions;
using Soap.LoadIntersepter;
using Soap.Mapping;
using Soap.MessageDialogs;
using Soap.Model;
using Soap.Models;
using Soap.Models.Enums;
using Soap.MVVM;
using Soap.NewDocLoader.DocumentLevel;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.Properties;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Soap.GuardianPropertyContract.Behaviors
{
    /// <summary>
    /// Subclasses supply reset, sync without linking and link removal; the constructor sets only
    /// PropertyItem, and AssociatedPropertyItem must be assigned separately.
    /// </summary>
    public abstract class SyncBehaviorBase : IEntitySyncBehavior
    {
        public IPropertyItem PropertyItem { get; set; }
        public IPropertyItem AssociatedPropertyItem { get; set; }

        /// <summary>
        /// Prefers AssociatedPropertyItem when it is set and falls back to PropertyItem otherwise,
        /// so callers always get the associated item if one exists.
        /// </summary>
        public IPropertyItem MainOrAssociatedPropertyItem { get
            {
                if (this.AssociatedPropertyItem != null)
                    return this.AssociatedPropertyItem;
                return this.PropertyItem;
            } }

        public SyncBehaviorBase(IPropertyItem propertyItem)
        {
            this.PropertyItem = propertyItem;
        }

        public abstract void ResetSyncItems(bool resetCounterPart = true, bool resetWithoutSyncCounterpart = true);

        public abstract Task SyncProperty_woLinking(PropertyExplorerContext Context, 
            IPropertyItem syncToItem, 
            PropertySyncOptions options,
            ISyncDataProvider syncDataProvider, 
            bool startNewTransaction, 
            Window ownerWindow,
            Func<IPropertyItem, IPropertyItem, bool> primaryItemReplacedCallback,
            List<IPropertyItem>? associatedPropertyItems = null);

        public abstract void RemoveSyncLink(ISyncDataProvider syncDataProvider);
        /// <summary>
        /// The project element is not edited here: after the rename mapping succeeds, the edit is
        /// wrapped in a delegate and handed to the processing pipeline. If mapping fails, nothing
        /// is processed and false is returned.
        /// </summary>
        public static bool UpdateProjectProperty_mappingProcessing(PropertyExplorerContext context, IPropertyItem itemToUpdate, bool takeCloud,
           Tuple<CloudProperty, String> cloudPropertyTupleToUpdateFrom, PropertySyncOptions options,
           ISyncDataProvider syncDataProvider, Window ownerWindow,
           Boolean setName, Boolean setContent, Boolean setGuid, String transactionName, bool skipIfMappingConflict)
        {
            bool success = false;
            // Item1 of the tuple is the cloud property that supplies the name and content; Item2
            // is passed through unchanged to the adapters that take it.
            var cp = cloudPropertyTupleToUpdateFrom.Item1;

            var newName = cp.PropertyBasicInfo.PropertyName;


            // The isDestPresent result is discarded; only whether a mapping could be created
            // matters for this path.
            Boolean succeedMappingProcessing = Entity_SetRenameValues(newName, options.RenameAsOneTimeMapping, (itemToUpdate.DocumentEntityManager.DocumentWrapper as RevitDocumentWrapper), itemToUpdate, ownerWindow, skipIfMappingConflict,
                out Boolean _, context.ElementRelationStore, context.DocumentEntityManager, context.InvocationContext, context.UISettings, context.GuardianPropertyManager);

            if (succeedMappingProcessing)
            {
                // The delegate ignores its document-wrapper argument and casts the object to
                // Element, so a non-Element arrives in the update as null.
                itemToUpdate.AdditionalProcessingPayload = new Func<object, IDocumentWrapper, Boolean>((x, d) => updateProjectElement_woTransaction(syncDataProvider, x as Element,
                   takeCloud, cloudPropertyTupleToUpdateFrom,
                   setName, setContent, setGuid));

                success = ProcessProjectChangesAndUpdateAnalytics(context, transactionName, itemToUpdate, options.ShowReviewChanges, ownerWindow);
            }

            return success;
        }

        /// <summary>
        /// Applies one cloud property to one project element inside whatever transaction is already
        /// open. success starts true and only the system-family, parameter and view-filter branches
        /// can set it false, each time without making the edit.
        /// </summary>
        public static Boolean updateProjectElement_woTransaction(ISyncDataProvider sdp,
            Element element,
            Boolean takeCloud,
            Tuple<CloudProperty, String> cpTupleToUpdateFrom,
           Boolean setName, Boolean setContent, Boolean setGuid)
        {
            // PropertyType is nullable and must hold a value here; its number is reinterpreted as
            // the MelreNix property type that picks the branch.
            MelreNix.Model.PropertyType propType = (MelreNix.Model.PropertyType)cpTupleToUpdateFrom.Item1.PropertyType.Value;
            Boolean success = true;
            switch (propType)
            {
                case MelreNix.Model.PropertyType.FillPattern:
                    FillPatternHelper.UpdateFillpatternInProject(sdp.RevitDocument, element as FillPatternElement, cpTupleToUpdateFrom, setName, setContent, setGuid);
                    break;
                case MelreNix.Model.PropertyType.LinePattern:
                    LinePatternHelper.UpdateLinePatternInProject(sdp.RevitDocument, element as LinePatternElement, cpTupleToUpdateFrom, setName, setContent, setGuid);
                    break;

                case MelreNix.Model.PropertyType.SystemFamily:
                    // The update runs only if the associated property can be ensured or created
                    // (false is passed as the third argument); otherwise the element is left alone
                    // and the result is false.
                    if(SystemFamilyOperations.EnsureAndCreateNewAssociatedPropertyIfNotExists(sdp, cpTupleToUpdateFrom.Item1, false))
                        SystemFamilyTypeHelper.UpdateSystemFamilyInProject(sdp.RevitDocument, element as ElementType, cpTupleToUpdateFrom, setName, setContent, setGuid);
                    else
                        success = false;
                    break;
                // Shared and project parameters use the same update call; only shared parameters
                // get the category check first.
                case MelreNix.Model.PropertyType.SharedParameter:
                case MelreNix.Model.PropertyType.ProjectParameter:

                    Boolean proceedWithSyncing = true;
                    if (propType == MelreNix.Model.PropertyType.SharedParameter)
                    {
                        // If applying the cloud definition would remove categories from the
                        // project parameter, the user must confirm; choosing cancel skips the
                        // update and returns false.
                        var categoriesToBeRemoved = ParameterAdapter.GetCategoriesToRemoveFromProject(sdp.RevitDocument, element as ParameterElement, cpTupleToUpdateFrom.Item1);
                        if (categoriesToBeRemoved?.Any() == true)
                        {
                            proceedWithSyncing = MessageDialog.ShowOKCancelDialog(Resources.SharedParametersView_ChangeCategoriesConfirmationForSync);
                        }
                    }
                    if (proceedWithSyncing)
                        ParameterAdapter.Update(sdp.RevitDocument, element as ParameterElement, cpTupleToUpdateFrom.Item1, cpTupleToUpdateFrom.Item2, new PropertySaveOptions { SaveName = false, SaveContent = setContent, SaveGuid = setGuid });
                    else
                        success = false;
                    break;
                case MelreNix.Model.PropertyType.ViewFilter:
                    var cp = cpTupleToUpdateFrom.Item1;

                    // The dependent-parameter check runs only when the cloud side is taken; when
                    // it is not, the flag stays true and the filter is updated without checking.
                    var nectedToCheckIfDependentParamAreAvailableOrNot = true;
                    if (takeCloud)
                        nectedToCheckIfDependentParamAreAvailableOrNot = AreViewFilterAllProjectParametersExistsInTheProject(sdp.RevitDocument, cp);
                    // A false flag means the check found missing project parameters and already
                    // showed a message, so the filter update is skipped and the result is false.
                    if (nectedToCheckIfDependentParamAreAvailableOrNot)
                        ViewFiltersAdapter.UpdateViewFilterInProject(sdp.RevitDocument, element as ParameterFilterElement, cp, cpTupleToUpdateFrom.Item2, new PropertySaveOptions { SaveName = setName, SaveContent = setContent, SaveGuid = setGuid });
                    else
                        success = false;
                    break;
                case MelreNix.Model.PropertyType.LineStyle:
                    var psOptions = new PropertySaveOptions { SaveName = setName, SaveContent = setContent, SaveGuid = setGuid };
                    // Falls back to a category lookup through RevitUtils when the element's own
                    // Category property is null.
                    var category = element.Category ?? RevitUtils.GetCategoryOrNull(sdp.RevitDocument, element);
                    LineStylesAdapter.Update(sdp.RevitDocument, category, cpTupleToUpdateFrom.Item1, psOptions);
                    break;
                // Material, Subcategory and ViewTemplate, and any type not listed, make no change
                // and still return true.
                case MelreNix.Model.PropertyType.Material:
                    break;
                case MelreNix.Model.PropertyType.Subcategory:
                    break;
                case MelreNix.Model.PropertyType.ViewTemplate:
                    break;

            }
            return success;
        }

        /// <summary>
        /// Follows the same mapping-then-process order as the project property update, but the
        /// attached delegate edits a Revit Category with the captured document and always reports
        /// true, whatever the line style update does.
        /// </summary>
        public static Boolean UpdateProjectCategory(PropertyExplorerContext propertyExplorerContext, IPropertyItem itemToUpdate, Soap.Models.CloudProperty cloudPropertyToUpdateFrom, PropertySyncOptions syncOptions, Document document, Window ownerWindow, PropertySaveOptions saveOptions, string transactionName, bool skipIfMappingConflict)
        {
            Boolean success = false;
            var newName = cloudPropertyToUpdateFrom.PropertyBasicInfo.PropertyName;


            Boolean succeedMappingProcessing = Entity_SetRenameValues(newName, syncOptions.RenameAsOneTimeMapping, (itemToUpdate.DocumentEntityManager.DocumentWrapper as RevitDocumentWrapper), itemToUpdate, ownerWindow, skipIfMappingConflict,
                out Boolean _, propertyExplorerContext.ElementRelationStore, propertyExplorerContext.DocumentEntityManager, propertyExplorerContext.InvocationContext, propertyExplorerContext.UISettings, propertyExplorerContext.GuardianPropertyManager);

            if (succeedMappingProcessing)
            {
                itemToUpdate.AdditionalProcessingPayload = new Func<object, IDocumentWrapper, Boolean>((x, d) =>
                {
                    UpdateProjectCategory(document, x as Autodesk.Revit.DB.Category, cloudPropertyToUpdateFrom, saveOptions);
                    return true;
                });

                success = ProcessProjectChangesAndUpdateAnalytics(propertyExplorerContext, transactionName, itemToUpdate, syncOptions.ShowReviewChanges, ownerWindow);
            }

            return success;
        }

        /// <summary>
        /// Category updates go through the line style adapter, and the given save options are
        /// passed through unchanged.
        /// </summary>
        public static void UpdateProjectCategory(Document document, Autodesk.Revit.DB.Category category, Soap.Models.CloudProperty cloudProperty, PropertySaveOptions saveOptions)
        {
            LineStylesAdapter.Update(document, category, cloudProperty, saveOptions);
        }

        /// <summary>
        /// Creates the mapping that a rename needs. The identifier's element id is cleared and its
        /// name set to newName, so the lookup finds whichever element or cloud property already has
        /// that name.
        /// </summary>
        public static Boolean Entity_SetRenameValues(String newName, Boolean createOneTimeMapping, IDocumentWrapper docWrapper, IPropertyItem entity, Window ownerWindow, Boolean skipIfMappingConflict, out Boolean isDestPresent, ElementRelationInfoStore elementRelationInfoToUse, DocumentEntityManagerBase demToUse,InvocationContext invocationContextToUse, PropertyExplorerUISettings uiSettingsToUse, GuardianPropertyManager gpmToUse)
        {
            Boolean success = true;
            var upi = entity.UPI.AsPropertyIdentifierWithItemElementId();
            upi.ItemElementId = null;
            upi.ItemName = newName;
            var destinationEntity = entity.GetMatchingElementFromDocument(docWrapper, upi, true, false, out _, demToUse, false);
            // Cloud items are compared by cloud property GUID and document items by element or
            // category id. For example, syncing an item to its own current name finds that same
            // item, so this is true and the else branch maps by identifier.
            var sameElementToRename = entity.IsCloudProperty
                ? String.Equals(entity.GetCloudPropertyUniqueId(), (destinationEntity as CloudProperty)?.CloudPropertyGuid)
                : entity.GetElementOrCategoryId() == (destinationEntity as Element)?.Id;

            // A different entity already carries the new name, so the item is mapped onto that
            // entity instead of being given a name that would collide.
            if (destinationEntity != null && !sameElementToRename)
            {
                // The usage refresh must happen before CreateMappingTo, because the item ends up
                // under a different mapping and its dependency data would otherwise be stale.
                isDestPresent = true;
                ///Very important to ensure document entity dependency refresh when a rename is performed that obviously leverages a different mapping.
                demToUse.EnsureUsageForGivenProperties(ownerWindow, false, false,
                    new List<IPropertyItem>() { entity },
                    elementRelationInfoToUse, demToUse, invocationContextToUse, uiSettingsToUse);

                var propIdentifier = PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(destinationEntity, entity.PropertyType);
                success = entity.CreateMappingTo(gpmToUse, propIdentifier, createOneTimeMapping, true, ownerWindow, skipIfMappingConflict) != null;
            }
            else
            {
                isDestPresent = false;

                // No other entity holds the name, so the mapping is built from the name-based
                // identifier prepared above.
                success = entity.CreateMappingByPropertyIdentifier(gpmToUse, upi, createOneTimeMapping, true, ownerWindow, skipIfMappingConflict) != null;
            }
            // Flagging the mapping as renamed by the user happens only after a mapping was
            // returned.
            if (success && entity?.MappingContainer?.MappingInfo != null)
            {
                entity.MappingContainer.MappingInfo.IsRenamedByUser = true;

            }

            return success;
        }

        /// <summary>
        /// Runs the single project item through the sync pipeline. A declined review returns false
        /// before anything is processed.
        /// </summary>
        private static Boolean ProcessProjectChangesAndUpdateAnalytics(PropertyExplorerContext context, string transactionName, IPropertyItem itemToUpdate, Boolean showReviewChanges, Window ownerWindow)
        {
            var documentEntityManager = context.DocumentEntityManager;
            var elementRelationInfoStore = context.ElementRelationStore;

            Boolean success = true;
            Boolean presentReviewChangesResult;
            ProcessingOptions processingOptions = ProcessingOptions.Create_Sync(transactionName);
            if (showReviewChanges)
            {
                success = StandardPropertyExplorerBehavior.PresentReviewChanges(context, ownerWindow, out presentReviewChangesResult,
                processingOptions, new List<IPropertyItem>() { itemToUpdate });
            }

            if (success)
            {
                ((ISyncable)itemToUpdate).SyncAttemptInProcess = true;
                var processingContext = PropertyProcessingContextFactory.Create
                                    (documentEntityManager.InvocationContext, documentEntityManager.GuardianContext, documentEntityManager, elementRelationInfoStore, context.GuardianPropertyManager);
                var itemsToProcess = new List<IPropertyItem>() { itemToUpdate };
                // Change records are ensured for the item before Process_ProjectProperties runs on
                // it.
                context.DocumentEntityManager.EnsureChangeRecords(itemsToProcess, null);
                var processingResult = processingContext.Process_ProjectProperties(processingOptions, context.GuardianPropertyManager, itemsToProcess, true, ownerWindow, true);
                // The analytics changeset is built and pushed after processing whether or not the
                // commit succeeded; the returned value alone reports the outcome.
                var changeset = AnalyticsBuffer.Instance.CreateChangesetFromElements(documentEntityManager.DocumentWrapper.GetRevitDocument(),
                                documentEntityManager.ProjectGuid, transactionName, itemsToProcess, false);

                AnalyticsStorageHelper.PushToAnaytics(documentEntityManager.DocumentWrapper.GetRevitDocument(), new List<ChangesetV2>() { changeset }, documentEntityManager.ProjectGuid);
                return processingResult.WasDocumentEdited && processingResult.CommittedSuccessfully;
            }
            return false;
        }

        /// <summary>
        /// Cloud-side counterpart of the project update. After the rename mapping, the item's cloud
        /// representation is filled in only when ModifyContent is set, and processing runs either
        /// way. replacedWithItemName is always set to null here.
        /// </summary>
        public static Boolean UpdateCloudProperty_mappingProcessing(PropertyExplorerContext context, IPropertyItem primaryPropertyItem, IPropertyItem itemToUpdate,
         AddOrEditCloudPropertyDetail addOrEditDetail, out string replacedWithItemName, Window ownerWindow, PropertySyncOptions options, Boolean skipIfMappingConflict, string transactionName)
        {
            bool success = false;
            var cp = addOrEditDetail.CloudProperty;
            replacedWithItemName = null;
            var newName = cp.PropertyBasicInfo.PropertyName;

            Boolean succeedMappingProcessing = Entity_SetRenameValues(newName, options.RenameAsOneTimeMapping, context.DocumentEntityManager.DocumentWrapper,
                    itemToUpdate, ownerWindow, skipIfMappingConflict,
                out Boolean _, context.ElementRelationStore, context.DocumentEntityManager, context.InvocationContext, context.UISettings, context.GuardianPropertyManager);

            if (succeedMappingProcessing)
            {
                if (options.ModifyContent)
                {
                    // Only the primary item copies content from the incoming cloud property; any
                    // other item simply shares the primary's representation.
                    if (itemToUpdate == primaryPropertyItem)
                    {
                        // A linked counterpart is preferred over one that only has the same name.
                        // Either way the counterpart takes the primary's cloud GUID, and the item
                        // then uses the counterpart's representation object.
                        if (primaryPropertyItem?.CounterpartSyncableItem?.GuardianPropertyRepresentation != null)
                        {
                            //Populate the cloud property representation to the counterpart item propagating the user selected values (which may using building the mapping using some mapping conflict property)
                            primaryPropertyItem.CounterpartSyncableItem.GuardianPropertyRepresentation.CloudPropertyGuid = primaryPropertyItem.GuardianPropertyRepresentation.CloudPropertyGuid;
                            itemToUpdate.GuardianPropertyRepresentation = primaryPropertyItem.CounterpartSyncableItem.GuardianPropertyRepresentation;
                        }
                        else if (primaryPropertyItem?.CounterpartWithSameName?.GuardianPropertyRepresentation != null)
                        {
                            primaryPropertyItem.CounterpartWithSameName.GuardianPropertyRepresentation.CloudPropertyGuid = primaryPropertyItem.GuardianPropertyRepresentation.CloudPropertyGuid;
                            itemToUpdate.GuardianPropertyRepresentation = primaryPropertyItem.CounterpartWithSameName.GuardianPropertyRepresentation;
                        }

                        // Only the details block for the item's own type is replaced from the
                        // incoming cloud property; LineStyle and the other types get no details
                        // copied here.
                        switch (itemToUpdate.PropertyType)
                        {
                            case MelreNix.Model.PropertyType.FillPattern:
                                itemToUpdate.GuardianPropertyRepresentation.FillPatternDetails = cp.FillPatternDetails;
                                break;
                            case MelreNix.Model.PropertyType.LinePattern:
                                itemToUpdate.GuardianPropertyRepresentation.LinePatternDetails = cp.LinePatternDetails;
                                break;
                            case MelreNix.Model.PropertyType.ViewFilter:
                                itemToUpdate.GuardianPropertyRepresentation.ViewFilterDetails = cp.ViewFilterDetails;
                                break;
                            case MelreNix.Model.PropertyType.SharedParameter:
                            case MelreNix.Model.PropertyType.ProjectParameter:
                                itemToUpdate.GuardianPropertyRepresentation.ParameterDetails = cp.ParameterDetails;
                                break;
                            case MelreNix.Model.PropertyType.SystemFamily:
                                itemToUpdate.GuardianPropertyRepresentation.SystemFamilyTypeDetails = cp.SystemFamilyTypeDetails;
                                break;

                        }

                    }
                    else
                        itemToUpdate.GuardianPropertyRepresentation = primaryPropertyItem?.GuardianPropertyRepresentation;
                    // The delegate switches on content modification only when the processed object
                    // is an AddOrEditDetail<CloudEntity>, and returns false for anything else.
                    itemToUpdate.AdditionalProcessingPayload = new Func<object, IDocumentWrapper, Boolean>((o, docWrapper) =>
                    {
                        var aoedWithDocEntity = o as AddOrEditDetail<CloudEntity>;
                        if (aoedWithDocEntity != null)
                        {
                            aoedWithDocEntity.Modify_Content = true;
                            return true;

                        }
                        return false;
                    });
                }

                // Reached even when ModifyContent is false, in which case only the rename mapping
                // is processed.
                success = ProcessCloudChangesAndUpdateAnalytics(context, transactionName, itemToUpdate, options.ShowReviewChanges, ownerWindow);
            }

            return success;
        }

        /// <summary>
        /// Same flow as the project path, minus the change-record step and the analytics push.
        /// </summary>
        private static Boolean ProcessCloudChangesAndUpdateAnalytics(PropertyExplorerContext context, string transactionName, IPropertyItem itemToUpdate, Boolean showReviewChanges, Window ownerWindow)
        {
            var documentEntityManager = context.DocumentEntityManager;
            var elementRelationInfoStore = context.ElementRelationStore;

            ProcessingOptions processingOptions = ProcessingOptions.Create_Sync(transactionName);
            Boolean success = true;
            if (showReviewChanges)
            {
                success = StandardPropertyExplorerBehavior.PresentReviewChanges(context,
                     ownerWindow, out Boolean _, processingOptions, new List<IPropertyItem>() { itemToUpdate });
            }

            if (success)
            {
                ((ISyncable)itemToUpdate).SyncAttemptInProcess = true;
                var processingResult = PropertyProcessingContextFactory.Create(documentEntityManager.InvocationContext, documentEntityManager.GuardianContext, documentEntityManager, elementRelationInfoStore, context.GuardianPropertyManager).
                                                             Process_CloudProperties(processingOptions, context.GuardianPropertyManager, new List<IPropertyItem>() { itemToUpdate }, true, ownerWindow);
                return processingResult.WasDocumentEdited && processingResult.CommittedSuccessfully;
            }
            return false;
        }

        /// <summary>
        /// Linked items pair with their syncable counterpart and unlinked ones with the same-name
        /// item; the counterpart starts unselected.
        /// </summary>
        public static PropertyItemSyncInfo CreatePropertyItemSyncInfo(IPropertyItem propertyItem, ISyncDataProvider syncDataProvider, Window ownerWindow)
        {
            var counterPart = propertyItem.IsLinked ? propertyItem.CounterpartSyncableItem : propertyItem.CounterpartWithSameName;
            return new PropertyItemSyncInfo
            {
                PrimaryPropertyItem = propertyItem,
                CounterpartItem = new SelectableItem<IPropertyItem>(counterPart, false),
                ProcessAction = (uo, w) =>
                {
                    // A null sync object means nothing is synced. Otherwise the async sync is
                    // waited on synchronously, and the captured owner window is used when none is
                    // passed in.
                    if(uo != null)
                    propertyItem.SyncPropertyAsync(propertyItem.Context, uo, syncDataProvider,
                        w??ownerWindow, true, null).ConfigureAwait(false).GetAwaiter().GetResult();
                }
            };
        }

        /// <summary>
        /// LinkProperties takes precedence over the type. Material, Subcategory, ViewTemplate,
        /// ProjectParameter and a missing type all give an empty name.
        /// </summary>
        public static string GetTransasctionNameFromOptions(PropertySyncOptions options, MelreNix.Model.PropertyType? propertyType)
        {
            string transactionName = String.Empty;
            if (options.LinkProperties)
                transactionName = Resources.Guardian_Transaction_CloudSync;
            else if (propertyType.HasValue)
                switch (propertyType.Value)
                {
                    case MelreNix.Model.PropertyType.Material:
                        break;
                    case MelreNix.Model.PropertyType.Subcategory:
                        break;
                    case MelreNix.Model.PropertyType.ViewTemplate:
                        break;
                    case MelreNix.Model.PropertyType.FillPattern:
                        transactionName = Resources.Guardian_Transaction_GuardianFillPatterns;
                        break;
                    case MelreNix.Model.PropertyType.LineStyle:
                        transactionName = Resources.Guardian_Transaction_GuardianLineStyles;
                        break;
                    case MelreNix.Model.PropertyType.LinePattern:
                        transactionName = Resources.Guardian_Transaction_GuardianLinePatterns;
                        break;
                    case MelreNix.Model.PropertyType.ViewFilter:
                        transactionName = Resources.Guardian_Transaction_GuardianViewFilters;
                        break;
                    case MelreNix.Model.PropertyType.SystemFamily:
                        transactionName = Resources.Guardian_Transaction_GuardianSystemFamilyType;
                        break;
                    case MelreNix.Model.PropertyType.SharedParameter:
                        transactionName = Resources.SharedParameters;
                        break;
                }
            return transactionName;
        }

        public static void RemoveLaterRevitVersionParameters(CloudProperty cloudProperty)
        {
            var parameterCollection = cloudProperty?.ParameterCollection;
        }

        /// <summary>
        /// Removes only the first parameter whose ID equals the built-in parameter's numeric value,
        /// and does nothing when the collection is null or has no match.
        /// </summary>
        public static void RemoveParameter(IList<GuardianParameter> parameterCollection, GuardianBuiltInParameter builtInParameter)
        {
            if (parameterCollection == null)
                return;
            var paramterToRemove = parameterCollection.FirstOrDefault(x => x.ID == (long)builtInParameter);
            if (paramterToRemove != null)
                parameterCollection.Remove(paramterToRemove);
        }

        public static void AddLaterRevitVersionParameters(CloudProperty cloudProperty, DocumentEntityManagerBase documentEntityManager)
        {
     
        }

        /// <summary>
        /// Asks the adapter which project parameters the filter needs but the document lacks; if
        /// any are missing, a message naming the property type is shown and false is returned.
        /// </summary>
        protected static Boolean AreViewFilterAllProjectParametersExistsInTheProject(Document document, Soap.Models.CloudProperty viewFilterCloudProperty)
        {
            Boolean proceedWithSyncing = true;
            var dependentParamsReferred = ViewFiltersAdapter.GetProjectParametersNotFound(document, viewFilterCloudProperty);
            if (dependentParamsReferred?.Any() == true)
            {
                proceedWithSyncing = false;
                ShowProjectParametersNotPresentMessage(Enum.GetName(typeof(MelreNix.Model.PropertyType), viewFilterCloudProperty.PropertyType));
            }
            return proceedWithSyncing;
        }

        protected static Boolean AreSystemFamilyTypeAllProjectParametersExistsInTheProject(Document document, Soap.Models.CloudProperty systemFamilyTypeCloudProperty)
        {
            Boolean proceedWithSyncing = true;
            // Only parameters with an ID above 1 that are tagged as project parameters count, and
            // they are compared by name.
            var dependentParamsReferred = systemFamilyTypeCloudProperty.ParameterCollection.Where(x => x.ID > 1 && x.AssociatedPropertyTypeEnum == GuardianPropertyKinds.ProjectParameter).Select(x => x.Name);
            if (dependentParamsReferred.Any())
            {
                var existngProjectParameters = ParameterAdapter.GetProjectParameters(document);
                // Names are checked against the values of the project parameter map. For example,
                // referenced names A and B with only A in the project leave B missing, so a
                // message is shown and false is returned.
                var missingParams = dependentParamsReferred.Except(existngProjectParameters.Values).ToList();
                if (missingParams?.Any() == true)
                {
                    proceedWithSyncing = false;
                    ShowProjectParametersNotPresentMessage(Enum.GetName(typeof(MelreNix.Model.PropertyType), systemFamilyTypeCloudProperty.PropertyType));
                }
            }
            return proceedWithSyncing;
        }

        public static void ShowProjectParametersNotPresentMessage(String propertyType)
        {
            // The resource text is formatted with the property type name, such as the enum name
            // passed by the two checks above.
            MessageDialog.ShowOKDialog(string.Format(Resources.ProjectParameters_NotPresent, propertyType), MessageDialogStyle.Information);
        }

        /// <summary>
        /// For each cleaned-up element id, the first item whose element or category id value
        /// matches is reset and gets its sync items repopulated. Change notifications are
        /// suppressed meanwhile so listeners are not notified mid-update.
        /// </summary>
        public static void ResetSyncItems(IEnumerable<IPropertyItem> propertyItems, SyncedCloudPropertyState syncedCloudPropertyState, ISyncDataProvider syncDataProvider)
        {
            if (syncedCloudPropertyState?.ElementWithCleanedUpCookies?.Any() == true)
                foreach (var elementId in syncedCloudPropertyState.ElementWithCleanedUpCookies)
                {
                    var matchingPropertyItem = propertyItems.FirstOrDefault(x => x.GetElementOrCategoryId()?.GetIdValue() == elementId.GetIdValue());
                    if (matchingPropertyItem != null)
                    {
                        var matchingPropertyItemAsNotifyBase = matchingPropertyItem as NotifyPropertyBase;
                        matchingPropertyItemAsNotifyBase.SupressPropertyChangedEvent = true;
                        try
                        {
                            matchingPropertyItem.ResetSyncItems(false, true);
                            syncDataProvider.PopulateSyncItems(new List<IPropertyItem>() { matchingPropertyItem }, true);
                        }
                        finally
                        {
                            matchingPropertyItemAsNotifyBase.SupressPropertyChangedEvent = false;
                            matchingPropertyItem.RefreshSyncProperties();
                        }
                    }
                }
        }
    }
}
