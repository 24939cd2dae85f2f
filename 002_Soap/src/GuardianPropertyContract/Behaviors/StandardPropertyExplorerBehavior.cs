/*
 * Drives a property explorer view by building the relay commands the view binds to. Each command's
 * execute and can-execute methods read the current tree selection through SelectedElements, which
 * copies the SelectionHandler_CurrentTab list on every read. Mapping edits go through
 * MappingHelper confirmation dialogs and then act on the property items and on the
 * GuardianPropertyManager of the shared Context. The filter flags, the search text and the
 * selected history changesets feed FilterContent, which combines per-item predicates and asks the
 * manager to isolate matching nodes temporarily. Setters notify the view model by property name
 * through VM.RefreshProperty, and the static members take a context explicitly so other explorers
 * can reuse them.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap;
using Soap.Utils;
using Soap.MVVM;
using Soap.CustomControls;
using Soap.VisualHierarchy;
using Soap.MessageDialogs;
using Soap.Mapping;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Entity;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.Mappings;
using Soap.Model;
using Soap.ProgressDialogs;
using Soap.Messaging;
using Soap.RevitKnowledgebase;
using Soap.ProjectCleanup;
using Soap.Mapping.ClientModel;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using Autodesk.Revit.DB;
using Soap.NewDocLoader;
using System.Threading.Tasks;
using Soap.NewDocLoader.Processor;
using Autodesk.Revit.DB.Events;
using System.IO.Compression;
using MelreNix.Model;

namespace Soap.GuardianPropertyContract.Behaviors
{
 /// <summary>
 /// Apart from the filter flags, the search text, the selection handler and the lists exposed for
 /// binding, all state is read through VM, which the constructor sets once.
 /// </summary>
 public class StandardPropertyExplorerBehavior : IPropertyExplorerBehavior
 {
  /// <summary>
  /// Set at the end of the constructor, after every command exists. The command delegates created
  /// before it only read VM when they are invoked.
  /// </summary>
  public IPropertyExplorerViewModel VM { get; }
  
  /// <summary>
  /// SyncAction passes this to SyncPropertyAsync. The constructor points it at
  /// RemoveReplacedPrimaryItem, so a replaced item is dropped from the entity bag unless a caller
  /// assigns another delegate.
  /// </summary>
  public Func<IPropertyItem,IPropertyItem,bool>? PrimaryItemReplacedCallback{get;set;}
  
  
  /// <summary>
  /// Reads straight through to the view model, so it reflects whatever context VM holds at the
  /// moment of each read.
  /// </summary>
  public PropertyExplorerContext Context 
  {
   get
   {
    return VM.Context;
   }
  } 
  
  /// <summary>
  /// Each command pairs one of the private actions below with an optional can-execute check; all of
  /// them are wired in the constructor.
  /// </summary>
  public ActionRelayCommand RenameCommand { get; }
  public ActionRelayCommand MappingCommand { get; }
  
  public ActionRelayCommand RemoveMappingCommand { get; }
  public ActionRelayCommand ToggleOneTimeMappingCommand { get; }
  /// <summary>
  /// This is the only command with a public setter, so it can be swapped after construction.
  /// </summary>
  public ActionRelayParameterCommand ToggleCleanupCommand { get; set; }
  public ActionRelayCommand ContentCleanupCommand { get; }
  public ActionRelayCommand ReviewChangesCommand { get; }
  public ActionRelayCommand FilterForMappedElementsCommand { get; }
  public ActionRelayCommand FilteroutNonDeletableElementsCommand{get;}
  public ActionRelayCommand FilterForUnusedElementsCommand{get;}
  public ActionRelayCommand FilterForDuplicateElementsCommand{get;}
  public ActionRelayCommand ExpandCommand{get;}
  public ActionRelayCommand CollapseCommand{get;}
  public ActionRelayCommand ExpandAllCommand{get;}
  public ActionRelayCommand CollapseAllCommand{get;}
  public ActionRelayCommand ToggleShowMoreLessCommand{get;}
  public ActionRelayCommand ShowCacheCommand{get;}
  public ActionRelayParameterCommand SyncActionCommand{get;}
  public ActionRelayCommand MappingLayersCommand{get;}
  public ActionRelayCommand ResetMappingsCommand{get;}
  public ActionRelayCommand RemoveAllMappingsCommand{get;}
  public ActionRelayCommand RemoveSavedMappingsCommand{get;}
  public ActionRelayParameterCommand CheckCommand { get; }
  public ActionRelayCommand ScanProjectSuggestionsCommand {get;}
  
  
  /// <summary>
  /// These history collections are only stored here for binding; no member of this class reads
  /// them.
  /// </summary>
  public IEnumerable<IChangeset>? FilteredProjectHistory{get;set;}
  public IEnumerable<IChangeset>? FilteredProjectHistory_modified{get;set;}
  public IEnumerable<IChangeset>? FilteredProjectHistory_deleted{get;set;}
  public List<IChangeset>? AllElementHistoryUnsegregated{get;set;}
  
  

  /// <summary>
  /// Renaming needs exactly one selected node whose payload is a property item with a UPI, that is
  /// not mapped and that reports CanBeRenamed; the first failed check returns false. Example: with
  /// two renamable nodes selected, the count check already fails.
  /// </summary>
  private bool CanRenameItem()
  {
   if (SelectedElements == null)
   {
    return false;
   }

   if (SelectedElements?.Count() != 1)
   {
    return false;
   }

   if (SelectedElements?.ElementAtOrDefault(0)?.Payload is not IPropertyItem selectedItem)
   {
    return false;
   }

   if (selectedItem.UPI == null)
   {
    return false;
   }

   if (selectedItem.IsMapped)
   {
    return false;
   }

   if (!selectedItem.CanBeRenamed())
   {
    return false;
   }

   return true;
  }

  private void RenameItem()
  {
   // Reached through RenameCommand, whose check has limited the selection to one item; the whole
   // selection is still passed to the shared rename flow.
   LoadIntersepterViewModel.RenameItem(SelectedElements,Context,VM.AssociatedWindow,true);
  }
  
  /// <summary>
  /// An empty selection does nothing. The selection is reduced to its property-item payloads; with
  /// a project-to-cloud sync provider those items are registered first, then the mapping view model
  /// is created, and finally each item pushes its state to its parents.
  /// </summary>
  private void Mapping()
  {
   if(ListUtils.Any(this.SelectedElements))
   {
    var isMassSync = false;
    var selectedProperties = SelectedElements.Where(x=>x.IsPayloadAsIPropertyItem).Select(x=>x.PayloadAsIPropertyItem).ToList();
    if (VM.SyncDataProvider != null && VM.SyncDataProvider is ProjectToCloudSyncDataProvider)
    {
     // Only items that carry a non-empty SyncCookieGuid and are not linked are registered, with
     // false as the second argument.
     var unlinkedSyncSelectedProperties = selectedProperties.Where(x=> !string.IsNullOrEmpty(x.SyncCookieGuid)&&!x.IsLinked).ToList();
     VM.SyncDataProvider.PopulateSyncItems(unlinkedSyncSelectedProperties,false);
    }
    // A single item whose UPI type is a Family, by ReflectionUtils.Is, switches the mapping view
    // model into mass-sync mode for the whole selection.
    if(selectedProperties.Where(x => ReflectionUtils.Is(x.UPI.Type, typeof(Family))).Any())
    { 
     isMassSync = true;
    }
    var mapNodeViewModel=new MapNodeViewModel(Context,selectedProperties,VM.AssociatedWindow,false,true,VM.SyncDataProvider,true,false,isMassSync,false,false,this.SearchText);
    // Runs after the mapping view model has been created, so each selected item pushes its current
    // state up to its parents.
    selectedProperties?.ToList()?.ForEach(x=>x.PropagateToParents());
   }
  }

  /// <summary>
  /// Two gates apply. The payloads must be mappable together for the document wrapper, and then
  /// every payload that is a property item must pass AreAllNonRestrictedMapping; other payloads are
  /// filtered out before the second check.
  /// </summary>
  private bool CanMap()
  {
   if (MappingHelper.CanBeMappedTogether(SelectedElements?.Select(x => x.Payload)?.ToList(), this.VM?.DEM?.DocumentWrapper))
   {
    var unrestrictivePropertyItems = SelectedElements?.Select(x => x.Payload).ToList();
    return LoadIntersepterViewModel.AreAllNonRestrictedMapping(unrestrictivePropertyItems?.Where(x => x is IPropertyItem).Cast<IPropertyItem>());
   }
   return false;
  }

  private bool CanToggleCleanup(object arg)
  {
   // Only a property item whose CanToggleCleanup is true passes; null or any other argument gives
   // false.
   return (arg as IPropertyItem)?.CanToggleCleanup == true;
  }
  
  /// <summary>
  /// Flips the item's action between Nothing and Rename. Choosing Rename on a data type outside the
  /// listed specs needs a yes in the warning dialog, and a no returns before anything changes.
  /// </summary>
  private void ToggleCleanup(object? obj)
  {
   if (obj is not IPropertyItem interseptedEntity)
   {
    return;
   }

   var mappingInfo=interseptedEntity.MappingContainer;
   if (mappingInfo == null)
   {
    return;
   }

   // A missing data type is treated as empty, so it falls outside the listed specs and asks for
   // confirmation when the choice is Renamed.
   var dataType = interseptedEntity.GuardianPropertyRepresentation?.ParameterDetails?.GuardianParameterDefinition?.DataType ?? string.Empty;

   // Example: an ActionType of Nothing gives Rename, while Rename or any other value gives
   // Nothing.
   var obtainedActionChoice = mappingInfo.MappingInfo.ActionType == (int)Soap.LoadIntersepter.InterseptedElements.Actions.ActionTypes.Nothing ? (int)Soap.LoadIntersepter.InterseptedElements.Actions.ActionTypes.Rename : (int)Soap.LoadIntersepter.InterseptedElements.Actions.ActionTypes.Nothing;

   // Contains is a substring test, so a data type that embeds one of these spec strings also skips
   // the dialog. The dialog is the last operand, so it only appears when the choice is Rename and
   // no spec matches.
   if (obtainedActionChoice == (int)Soap.LoadIntersepter.InterseptedElements.Actions.ActionTypes.Rename
       && !dataType.Contains("autodesk.spec:spec.string")
       && !dataType.Contains("autodesk.spec.string:url")
       && !dataType.Contains("autodesk.spec.aec:costPerArea")
       && !dataType.Contains("autodesk.spec.aec:material")
       && !dataType.Contains("autodesk.spec.reference:image")
       && !dataType.Contains("autodesk.spec.aec:multilineText")
       && !MessageDialog.ShowYesNoDialog(Properties.Resources.ContentLoader_SharedParameter_Remove_Confirmation,
        MessageDialogStyle.Warning))
   {
    return;
   }

   var gpm=Context.GuardianPropertyManager;
   // Asks for confirmation with the chosen action type and with the item's one-time flag, which
   // counts as false when it is missing. IsRenamedByUser is reset only when that dialog returns
   // true.
   if (MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable(gpm, ListUtils.New(interseptedEntity),isOneTimeMapping:mappingInfo.MappingInfo?.IsOneTimeMapping ?? false, userActionTypeReuqested:obtainedActionChoice, ownerWindow: VM.AssociatedWindow?.GetWindow()))
   {
    if (interseptedEntity.MappingContainer?.MappingInfo != null)
    {
     interseptedEntity.MappingContainer.MappingInfo.IsRenamedByUser = false;
    }
   }
   // Both refreshes run whether or not the dialog was confirmed, so the shown descriptions follow
   // the item's state after the call.
   interseptedEntity.RefreshDescriptionProperties();
   mappingInfo.RefreshProperty(nameof(mappingInfo.DestinationPropertyDescription));
  }

  
  
  public void CleanupContent()
  {
   // Delegates to the view model. ContentCleanupCommand enables this only while some item is
   // mapped, and ReviewChanges calls it after a confirmed review.
   VM.CleanupContent();
  }

  /// <summary>
  /// Removes the mappings of every selected payload, then re-evaluates the mapped-only filter,
  /// because the set of mapped items may have changed.
  /// </summary>
  private void RemoveMapping()
  {
   RemoveMapping(Context, SelectedElements.Select(x => x.Payload), VM.AssociatedWindow);
   RemoveMappedFilterFromRemoveMappingButton();
  }

  /// <summary>
  /// Acts only while the mapped-only filter is on. If any property item is still mapped, the filter
  /// is applied again; otherwise FilterForMappedElements toggles the view model's flag and
  /// refilters.
  /// </summary>
  private void RemoveMappedFilterFromRemoveMappingButton()
  {
   if (FilterForMappedEntities)
   {
    if (Context.DocumentEntityManager.GetAllPropertyItems(true)?.Any(x => x.IsMapped) == true)
    {
     FilterContent();
    } 
    else
    {
     FilterForMappedElements();
    }
   }
  }

  /// <summary>
  /// Splits the selection into two groups. Items whose current mapping differs from a saved
  /// original are reverted to that original, and the rest are handled by the user's choice. Without
  /// a window, preSelectedActionChoice decides, and its default of Cancelled makes the call do
  /// nothing.
  /// </summary>
  public static void RemoveMapping(PropertyExplorerContext context, IEnumerable<IPropertyBaseItem> SelectedElements, IAssociatedWindow? associatedWindow, Window? ownerWindow=null, bool clubRenameAssessment=false, MappingActionChoice preSelectedActionChoice = MappingActionChoice.Cancelled, bool propagating=false)
  {
   if(SelectedElements == null)
    return;
   
   // Rename reassessment is suspended only on request, and it is ended only if the begin call
   // reported true. This keeps the begin and end calls paired even when an exception leaves the
   // try block.
   bool isAssessmentSuspended = false;
   if (clubRenameAssessment)
   {
    isAssessmentSuspended = context?.GuardianPropertyManager?.BeginSuspension_ReassessRenameCandidates()==true;
   }

   try
   {
    Window? parentWindow = associatedWindow?.GetWindow() ?? ownerWindow;
    var selectedItems = SelectedElements.OfType<IPropertyItem>().ToList();
    // Example: an item that is mapped now, has original source and destination identifiers, and
    // has values that differ from the original goes to the revert list. The same item with values
    // equal to the original stays in the removal list.
    var excludeMappingRestoreList = selectedItems.Where(x => (x.original_DestinationPropertyIdentifier != null || !x.IsHardUsed) && (x.IsMapped || x.AllowThisTime) && x.original_SourcePropertyIdentifier != null
                                                             && !x.AreMappingValuesSameAsOriginal()).ToList();
    selectedItems = selectedItems.Except(excludeMappingRestoreList).ToList();
    MappingActionChoice choice;
    if (parentWindow!=null)
    {
     // The confirmation dialog covers only the items left after the split; the items to be
     // reverted are not listed in it.
     choice = MappingHelper.PresentAndConfirmDeletingSavedMappingIsAcceptable(selectedItems, context.InvocationContext.InteractionMode_Mapping, parentWindow);
    }
    else
    {
     choice = preSelectedActionChoice;
    }

    if (choice == MappingActionChoice.Proceed)
    {
     // Reverting runs before removal in both branches. Any other choice, Cancelled included,
     // leaves every item untouched.
     RevertMappingToOriginalSavedMapping(excludeMappingRestoreList,context,parentWindow,false);
     foreach (var i_ent in selectedItems)
     {
      i_ent?.RemoveMapping(false, false, propagating);
     }
     // Propagation starts from the whole original selection, not only from the removed items, so
     // reverted items refresh their parents too. Payloads that are not property items cast to null
     // and are skipped.
     SelectedElements?.Select(x => x as IPropertyItem)?.ToList()?.ForEach(x => x?.PropagateToParents());
    }

    else if (choice == MappingActionChoice.Proceed_AsOneTime)
    {
     RevertMappingToOriginalSavedMapping(excludeMappingRestoreList,context,parentWindow,false);
     selectedItems.Where(x=>x.IsMapped).ToList().ForEach(x=>x.DetachMapping(context.GuardianPropertyManager,true,propagating));
    }
   }
   finally
   {
    if(clubRenameAssessment && isAssessmentSuspended)
    {
     context?.GuardianPropertyManager?.EndSuspension_ReassessRenameCandidates();
    }
   }

  }

  /// <summary>
  /// Each item is passed on its own to the transitive-effect check, with its original destination
  /// identifier and its original action type, so each item gets its own confirmation. A null list
  /// does nothing, and the returned values are not used.
  /// </summary>
  public static void RevertMappingToOriginalSavedMapping(List<IPropertyItem>? interseptedEntities, PropertyExplorerContext context, Window? ownerWindow = null,bool alreadyAskedForUserChoice = false)
  {
   if (interseptedEntities != null)
   {
    foreach (var item in interseptedEntities)
    {
     MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable(context.GuardianPropertyManager, new List<IPropertyItem>() { item },
       PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(item.original_DestinationPropertyIdentifier), false, item.original_ActionType, ownerWindow: ownerWindow,
       alreadyAskedForUserChoice:alreadyAskedForUserChoice
       );
    }
   }
  }

  /// <summary>
  /// Enabled when at least one selected payload reports CanMappingBeRemoved; an empty selection
  /// gives false.
  /// </summary>
  private bool CanRemoveMapping()
  {
   if (SelectedElements == null)
   {
    return false;
   }

   return SelectedElements.Any(x => x.Payload.CanMappingBeRemoved);
  }

  /// <summary>
  /// The first mapped selected item is the reference. Its one-time flag is inverted, and that one
  /// value is applied to every selected property item, so a mixed selection becomes uniform.
  /// Existing unchanged mappings are skipped. In Readonly mode the method returns before the
  /// refresh, and with no mapped item only the refresh runs.
  /// </summary>
  private void ToggleOneTimeMapping()
  {
   if (SelectedElements == null)
   {
    return;
   }

   if (VM.Context.InvocationContext.InteractionMode_Mapping == GuardianInteractionMode.Readonly)
    return;
   
   if (IsFirstSelectedElementOneTimeMapping.HasValue)
   {
    var newOneTimeMappingValue=!IsFirstSelectedElementOneTimeMapping.Value;
    foreach (var item in SelectedElements)
    {
     var entity = item.PayloadAsIPropertyItem;

     if (entity != null)
     {
      if(entity.IsExistingAndUnchangedMapping)
       continue;
      PropertyIdentifierWithItemElementId identifier=PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(entity?.MappingContainer?.MappingInfo?.DestinationPropertyIdentifier);
      // The mapping is recreated against its current destination identifier with the new one-time
      // value.
      entity.CreateMappingByPropertyIdentifier(Context.GuardianPropertyManager,identifier,newOneTimeMappingValue,ownerWindow:VM.AssociatedWindow?.GetWindow());
     }
    }
   }

   // Notifies the view so the toggle shows the new flag of the first mapped item.
   VM.RefreshProperty(nameof(IsFirstSelectedElementOneTimeMapping));
  }

  /// <summary>
  /// Enabled only in Interactive mode, with a mapped selected item that is not an existing
  /// unchanged mapping, and while mapping configs are not locked for the current project admin. A
  /// null answer to the lock check counts as unlocked.
  /// </summary>
  private bool CanToggleOneTimeMapping()
  {
   if (VM.Context.InvocationContext?.InteractionMode_Mapping != GuardianInteractionMode.Interactive)
    return false;

   // The notification is raised on every can-execute query, which keeps the bound one-time state
   // in step with the selection.
   VM.RefreshProperty(nameof(IsFirstSelectedElementOneTimeMapping));
   var entity = GetFirstSelectedEntityWithMapping();

   if ((entity != null) && !entity.IsExistingAndUnchangedMapping&&(Context?.GuardianPropertyManager?.SessionMappingSet?.AreMappingConfigsLockedForCurrentProjectAdmin()!=true))
   {
    return true;
   }

   return false;
  }

  /// <summary>
  /// After a confirmed review, stores the include-indirect choice on the view model and runs
  /// content cleanup if that command is enabled. A cancelled review changes nothing here.
  /// </summary>
  public void ReviewChanges()
  {
   if (PresentReviewChanges(Context, VM.AssociatedWindow.GetWindow(),out bool includeIndirectUsage,VM.ProcessingOptions) && VM !=null)
   {
    VM.IncludeIndirectFamiliesWhileSaving = includeIndirectUsage;
    if (ContentCleanupCommand?.CanExecute(null) == true)
    {
     ContentCleanupCommand.Execute(null);
    }
   }
  }

  /// <summary>
  /// Usage must be ensured first; if that fails, no dialog is shown and false is returned. When the
  /// review is accepted, processingOptions is narrowed by what the dialog allows, and
  /// includeIndirectUsage carries the dialog's choice.
  /// </summary>
  public static bool PresentReviewChanges(PropertyExplorerContext context, Window ownerWindow,out bool includeIndirectUsage,ProcessingOptions processingOptions, List<IPropertyItem>? limitedList = null)
  {
   if(EnsureUsageForMappedProperties(context,ownerWindow, limitedList))
   {
    List<IPropertyItem>? listToCheckForHardUsed;
    if (limitedList != null)
    {
     // The caller's list itself is used, so the dependents added below are appended to it. The
     // review view model then receives the widened list.
     listToCheckForHardUsed = limitedList;
    }
    else
    {
     // Without a limited list, every property item with a processing payload is checked.
     listToCheckForHardUsed = context.DocumentEntityManager.GetAllPropertyItems(true).Where(x => x.HasProcessingPayload).ToList();
    }

    // Iterates over a copy because dependents are added to the list inside the loop. Dependents
    // added in this pass are not expanded themselves.
    foreach (var pItem in listToCheckForHardUsed.ToList())
    {
     if (pItem.PropertyType == PropertyType.ExternalFamily)
     {
      // Only external families that are not family symbols pull in their dependents, and only the
      // dependents that are property items.
      if (pItem.UPI != null && !pItem.UPI.IsFamilySymbol)
      {
       var dependents = pItem.Dependencies.Select(x => x as IPropertyItem).WhereNN()
                             ?.ToList();
       if (dependents != null && dependents.Any())
       {
        dependents.ForEach(t =>
                           {
                            listToCheckForHardUsed.AddSafeUnique(t);
                           });
       }
      }
     }
    }
    // Hard-use checks and change records are brought up to date before the review view model is
    // built from the same context.
    context.GuardianPropertyManager.CheckScannedItemsForHardUsed(listToCheckForHardUsed);


    context.GuardianPropertyManager.EnsureChangeRecords();
    var reviewChangesViewModel = new ReviewChangesViewModel(context,processingOptions,limitedList);
    // The view receives AreDistinctiveNumberFamilies when it is constructed. Then the view model
    // and the view are wired to each other before the modal dialog opens.
    var reviewChangesView = new LoadIntersepterView(ownerWindow,reviewChangesViewModel.AreDistinctiveNumberFamilies);
    reviewChangesViewModel.AssociatedWindow = reviewChangesView;
    reviewChangesView.DataContext = reviewChangesViewModel;
    var output=reviewChangesView.ShowDialog();
    // A null or false dialog result counts as a cancel. Options are only switched off here, never
    // on. Example: with saving options available but UpdateFamilyFiles disallowed, only that flag
    // is cleared.
    if (output.GetValueOrDefault(false))
    {
     if (!reviewChangesViewModel.IsFamilySavingOptionsAvailable)
     {
      processingOptions.ExportAffectedFamiliesToZip = processingOptions.UpdateFamilyFiles = false;
     }
     else
     {
      if (!reviewChangesViewModel.IsAllowed_UpdateFamilyFiles)
      {
       processingOptions.UpdateFamilyFiles = false;
      }

      if (!reviewChangesViewModel.IsAllowed_ExportAffectedFamiliesToZip)
      {
       processingOptions.ExportAffectedFamiliesToZip = false;
      }
     }
     includeIndirectUsage = reviewChangesViewModel.IncludeIndirectUsage;
     return true;
    }
    // DataContext is cleared only on the cancel path; the accepted path returns with it still set.
    reviewChangesView.DataContext = null;
   }

   includeIndirectUsage = false;
   return false;
  }

  
  
  private void EnsureChangeRecords()
  {
   Context.GuardianPropertyManager.EnsureChangeRecords();
  }

  /// <summary>
  /// Without a limited list, this uses every property item with a processing payload, the same
  /// default PresentReviewChanges computes. The two false flags are passed through unchanged.
  /// </summary>
  private static bool EnsureUsageForMappedProperties(PropertyExplorerContext context,Window ownerWindow, List<IPropertyItem> ? limitedList=null)
  {
   if(limitedList==null)
    limitedList=context.DocumentEntityManager.GetAllPropertyItems(true).Where(x=>x.HasProcessingPayload).ToList();
   
   return Soap.RevitKnowledgebase.ElementRelationInfoStore.EnsureUsageForGivenProperties(ownerWindow, false, false, limitedList, context.ElementRelationStore, context.DocumentEntityManager, context.InvocationContext, context.UISettings);
  }

  /// <summary>
  /// These checks read the manager's property summaries; a missing context, manager or summaries
  /// gives false.
  /// </summary>
  public bool HasItemsWithSavedUnchangedMapping()
  {
   return Context?.GuardianPropertyManager?.PropertySummaries?.HasAnyExistingUnchangedMapping == true;
  }
  public bool HasMappedElements()
  {
   return Context?.GuardianPropertyManager?.PropertySummaries?.MappedItemsCount > 0;
  }
  /// <summary>
  /// Each filter toggle flips its flag on the view model and refilters at once. The same methods
  /// serve as the delete actions of the filter chips.
  /// </summary>
  public void FilterForMappedElements()
  {
   VM.FilterForMappedEntities = !VM.FilterForMappedEntities;
   FilterContent();
  }
  private bool HasUnusedElements()
  {
   return Context?.GuardianPropertyManager?.PropertySummaries?.HasUnusedProperties == true;
  }
  private void FilterForUnusedElements()
  {
   VM.FilterForUnusedEntities = !VM.FilterForUnusedEntities;
   FilterContent();
  }
  private bool HasDuplicateProperties()
  {
   return Context?.GuardianPropertyManager?.PropertySummaries?.HasDuplicateProperties == true;
  }
  private void FilterForDuplicateProperties()
  {
   VM.FilterForDuplicateEntities = !VM.FilterForDuplicateEntities;
   FilterContent();
  }

  private bool CanExpandItems()
  {

   return PropertyHierarchyItem.CanExpandItems(SelectedElements);
  }

  /// <summary>
  /// This is called from command binding
  /// </summary>
  private void ExpandItems()
  {
   ExpandItems(null);
  }
  
  /// <summary>
  /// The argument is ignored; the selection is read from SelectedElements.
  /// </summary>
  private void ExpandItems(object? obj)
  {
   PropertyHierarchyItem.ExpandItems(SelectedElements);
  }

  private bool CanCollapseItems()
  {
   return PropertyHierarchyItem.CanCollapseItems(SelectedElements);
  }

  
  /// <summary>
  /// This is called from command binding
  /// </summary>
  private void CollapseItems()
  {
   CollapseItems(null);
  }
  
  private void CollapseItems(object? obj)
  {
   PropertyHierarchyItem.CollapseItems(SelectedElements);
  }

  
  protected void ExpandAll()
  {
   // Expand all and collapse all act on the whole primary visual tree, regardless of the
   // selection.
   PropertyHierarchyItem.ExpandAll(Context.GuardianPropertyManager.VisualTreePrimary);
  }
  
  protected void CollapseAll()
  {
   PropertyHierarchyItem.CollapseAll(Context.GuardianPropertyManager.VisualTreePrimary);
  }

  protected void ToggleShowMoreLess()
  {
   // ToggleShowMoreLessCommand enables this only when the view model reports
   // CanToggleShowMoreLess.
   VM.IsAdvancedModeOn = !VM.IsAdvancedModeOn;
  }

  public void ShowCache()
  {
   // The cache dialog is shown modally over the explorer window. Its DataContext is cleared
   // afterwards so the view lets go of the view model.
   var cacheView = new ElementRelationCacheView(VM.AssociatedWindow?.GetWindow());
   var cacheViewModel = new ElementRelationCacheViewModel(VM.ElementRelationLocalCache)
                        {
                         AssociatedWindow = cacheView
                        };
   cacheView.DataContext = cacheViewModel;
   cacheView.ShowDialog();
   cacheView.DataContext = null;
  }

  public void ClearCache()
  {
   // Resets the local relation cache when one exists; otherwise does nothing.
   VM.ElementRelationLocalCache?.Reset();
  }
  
  
  public void MappingLayers()
  {
  }

   
  /// <summary>
  /// After the reset, refilters only when the mapped-only filter is on and no property item has a
  /// processing payload other than an existing unchanged mapping.
  /// </summary>
  private void ResetMappings()
  {
   ResetMappings(Context);
   if (FilterForMappedEntities && Context.DocumentEntityManager.GetAllPropertyItems(true).Where(x => x.HasProcessingPayload && !x.IsExistingAndUnchangedMapping).Count().Equals(0))
   {
    FilterContent();
   }
  }
  /// <summary>
  /// The order matters. One-time allowances are cleared, every mapping is detached without setting
  /// AllowThisTime again, the unmodified saved mappings are restored into the session set, and only
  /// then is the map set applied to the content tree. A null context does nothing.
  /// </summary>
  public static void ResetMappings(PropertyExplorerContext? context)
  {
   if (context != null)
   {
    ResetAllEntitiesForAllowOneTime(context);
    DetachAllMappings(context,false);
    context.GuardianPropertyManager.SessionMappingSet.RestoreUnmodifiedMappings();
    context.GuardianPropertyManager.ApplyMapSetToContentTree(false);
   }
  }
 
  /// <summary>
  /// Detaches saved mappings while setting AllowThisTime. The mapped-only filter is then re-applied
  /// while some item still has a processing payload that is not an existing unchanged mapping, and
  /// toggled otherwise.
  /// </summary>
  private void RemoveSavedMappings()
  {
   DetachSavedMappings(Context,true);
   if (FilterForMappedEntities)
   {
    if (Context.DocumentEntityManager.GetAllPropertyItems(true)?.Any(x => x.HasProcessingPayload && !x.IsExistingAndUnchangedMapping) == true)
    {
     FilterContent();
    } 
    else
    {
     FilterForMappedElements();
    }
   }
  }
  
  private void RemoveAllMappings()
  {
   // Uses the default setAllowThisTime of true, while ResetMappings passes false.
   DetachAllMappings(Context);
  }

  /// <summary>
  /// Items from both GetAllPropertyItems(true) and GetAllPropertyItems(false) are cleared, so items
  /// in either set end up with AllowThisTime false.
  /// </summary>
  public static void ResetAllEntitiesForAllowOneTime(PropertyExplorerContext context)
  {
   foreach(var entity in context.DocumentEntityManager.GetAllPropertyItems(true))
   {
    entity.AllowThisTime = false; 
   }
   foreach(var entity in context.DocumentEntityManager.GetAllPropertyItems(false))
   {
    entity.AllowThisTime = false; 
   }
  }
  
  public static void DetachSavedMappings(PropertyExplorerContext context,bool setAllowThisTime=true)
  {
   context.DocumentEntityManager.DetachSavedMappings(context.GuardianPropertyManager,setAllowThisTime);
  }
  
  public static void DetachAllMappings(PropertyExplorerContext context,bool setAllowThisTime=true)
  {
   context.DocumentEntityManager.DetachAllMappings(context.GuardianPropertyManager,setAllowThisTime);
  }
  
  private void CheckItem(object? obj)
  {
   // Only hierarchy items are handled. After the check, the mapped-only filter is re-evaluated as
   // it is after removing a mapping.
   if (obj is PropertyHierarchyItem item)
   {
    CheckItem(Context.GuardianPropertyManager,item,SelectedElements,VM.AssociatedWindow);
    RemoveMappedFilterFromRemoveMappingButton();
   }
  }
  
  /// <summary>
  /// Handles a check-box click. The clicked item and the items its change would propagate to, with
  /// duplicates removed, go through the mapping permanency check. On Cancelled, IsAllowed is
  /// refreshed so the view reads the value again; otherwise Propagate runs, as a one-time mapping
  /// when Proceed_AsOneTime was chosen.
  /// </summary>
  public static void CheckItem(GuardianPropertyManager guardianPropertyManager,PropertyHierarchyItem clickedItem,IEnumerable<PropertyHierarchyItem>? selectedHierarchyItems,IAssociatedWindow? associatedWindow)
  {
   if (clickedItem != null)
   {
    bool isAssessmentSuspended = guardianPropertyManager?.BeginSuspension_ReassessRenameCandidates() == true;
    // Set before the try block so that the finally block clears it on every path, early returns
    // included.
    clickedItem.IsAllowedActiveOperation = true;
    try
    {
     var itemList=new List<PropertyHierarchyItem>{ clickedItem };
     var propagateList=clickedItem.PreviewPropagate(selectedHierarchyItems);
     itemList.AddRange(propagateList);
     var realItemList = itemList.Distinct().ToList();

     // Read before Propagate runs. When it is not true, the transitive-effect dialog is skipped
     // and counts as confirmed.
     bool triggerPermConfirmation = clickedItem.IsAllowed==true;
     var uniqueProps = realItemList?.Select(x => x.Payload)?.ToList();
     var action = MappingHelper.CheckForMappingPermanency(false, uniqueProps, guardianPropertyManager.InvocationContext.InteractionMode_Mapping, associatedWindow?.GetWindow(), guardianPropertyManager,!clickedItem.GetIsAllowed());
      
     if (action != MappingActionChoice.Cancelled)
     {
      bool isDirectCHRequired = action == MappingActionChoice.Proceed_AsOneTime;  
      // The propagation list is passed with non-property payloads dropped. A declined dialog
      // refreshes IsAllowed and returns without propagating.
      bool hasConfirmedSpecOrUnitDeviation = !triggerPermConfirmation||MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable(guardianPropertyManager, propagateList?.Select(x =>x.PayloadAsIPropertyItem)?.WhereNN()?.ToList(), null, isDirectCHRequired, null, associatedWindow?.GetWindow(), true);
      if (!hasConfirmedSpecOrUnitDeviation)
      {
       clickedItem.RefreshProperty(nameof(clickedItem.IsAllowed));
       return;
      }
      clickedItem.Propagate(guardianPropertyManager, propagateList, null, oneTimeMapping: isDirectCHRequired);
     }
     else
     {
      clickedItem.RefreshProperty(nameof(clickedItem.IsAllowed));
      return;
     }

     clickedItem.RefreshProperty(nameof(clickedItem.IsAllowed));
    }
    finally
    {
     if (isAssessmentSuspended)
     {
      guardianPropertyManager?.EndSuspension_ReassessRenameCandidates();
     }
     clickedItem.IsAllowedActiveOperation = false;
    }
   }
  }

  /// <summary>
  /// Refreshes the selection-bound properties and the history filter, then fills the two
  /// related-property lists on background tasks. Each task stores a fresh collection built from the
  /// selection at the time it runs; the first one calls DoEvents(2) before doing so. The history
  /// tab selection is refreshed last, and an explorer view is made to refresh its history tab.
  /// </summary>
  public void ContentSelectionChanged()
  {
   VM.RefreshProperty(nameof(SelectionHandler_CurrentTab));
   VM.RefreshProperty(nameof(LastSelectedEntity));
   VM.FilterHistoryStack();
   
   Task.Factory.StartNew(() =>
                         {
                          SoapCommonUtils.DoEvents(2);
                          SelectedElements_OtherUsingSelectedProperties=SelectedElements_castedInterseptedEntities;
                          VM.RefreshProperty(nameof(SelectedElements_OtherUsingSelectedProperties));
                         }
                        );

   Task.Factory.StartNew(() =>
                         {
                          SelectedElements_SelectedPropertiesUsingOthers=SelectedElements_castedInterseptedEntities;
                          VM.RefreshProperty(nameof(SelectedElements_SelectedPropertiesUsingOthers));
                         }
                        );
   
   VM.RefreshHistoryTabSelection();
   (VM.AssociatedWindow?.GetWindow() as IPropertyExplorerView)?.EnsureHistoryTab(forceRefresh:true);
  }
  /// <summary>
  /// Null when no selected item is mapped; CanToggleOneTimeMapping and ToggleOneTimeMapping treat
  /// that as nothing to toggle.
  /// </summary>
  public bool? IsFirstSelectedElementOneTimeMapping
  {
   get
   {
    var firstEntity=GetFirstSelectedEntityWithMapping();
    if (firstEntity != null)
    {
     return firstEntity?.MappingContainer.IsOneTimeMapping;
    }
    return null;
   }
  }

  /// <summary>
  /// Returns the first selected node, in selection order, whose payload is a mapped property item;
  /// later mapped nodes are ignored.
  /// </summary>
  IPropertyItem? GetFirstSelectedEntityWithMapping()
  {
   if (SelectedElements != null)
   {
    var firstEntity=SelectedElements.FirstOrDefault(x => x.IsPayloadAsIPropertyItem&& x.PayloadAsIPropertyItem.IsMapped)?.PayloadAsIPropertyItem;
    return firstEntity;
   }
   return null;
  }
  
  /// <summary>
  /// Builds one predicate for leaf items and one for parent items from the active filters, and
  /// passes both to the manager to isolate nodes temporarily. Each active filter also adds a
  /// deletable chip whose delete action turns that filter off. Afterwards the chips are published,
  /// has-properties is refreshed, and the property and history tabs are updated.
  /// </summary>
  public void FilterContent(bool clearContent = true)
  {
   var selectedHistoryChangsets = VM.SelectedProjectHistoryChangesetCasted;
   var isHistoryFiltered = selectedHistoryChangsets.Count() > 0;
   var isSearchFiltered = !string.IsNullOrEmpty(SearchText);
   var displayContext = Context.GuardianPropertyManager.VisualTreePrimary.DisplayContext;
   List<TaggbleItem> actieFilterList = new List<TaggbleItem>();
   // When no filter is active, or the clear below removed the only one (a history pick), temporary
   // visibility is reset so the full tree shows again.
   if (isHistoryFiltered || isSearchFiltered|| FilterForMappedEntities || FilterNonDeletableElements || FilterForUnusedEntities || FilterForDuplicateEntities)
   {
    // Selection is cleared before isolating, because selected nodes may be hidden by the new
    // filter. The clear also unselects the history list, so the history filter is decided again
    // from what is left selected. Callers pass false to keep the selection.
    if(clearContent)
     ClearSelection();
    isHistoryFiltered = selectedHistoryChangsets.Count() > 0;
    VM.View?.EnsurePropertyTab();
    // Parent allowances are cleared first; only the mapped-only and duplicate filters below set
    // them back to true.
    displayContext.AllowMappedParents = false;
    displayContext.AllowDuplicateParents = false;

    // Every predicate starts by accepting all items, so an inactive filter drops out of the
    // combined test.
    Func<IPropertyBaseItem, bool> filterForMappingFunc =x=> true;
    Func<IPropertyBaseItem, bool> searchFilterFunction =x=> true;
    Func<IPropertyBaseItem, bool> changesetFilterFunc =x=> true;
    Func<IPropertyBaseItem, bool> nonDeletableFilterFunc =x=> true;
    Func<IPropertyBaseItem, bool> nonDeletableFilterFunc_Parent =x=> true;
    Func<IPropertyBaseItem, bool> filterForUnusedFunc =x=> true;
    Func<IPropertyBaseItem, bool> filterForDuplicateFunc =x=> true;
    
    Func<IPropertyBaseItem, bool> changesetFilterFunc_parent = x=>true;
    Func<IPropertyBaseItem, bool> filterForMappingFunc_parent=x=>true;
    Func<IPropertyBaseItem, bool> filterForUnusedFunc_parent=x=>true;
    Func<IPropertyBaseItem, bool> filterForDuplicateFunc_parent=x=>true;
    Func<IPropertyBaseItem, bool> searchFilterFunction_parent =x=> true;

    if (isHistoryFiltered)
    {
     actieFilterList.Add(new TaggbleItem {Caption = Properties.Resources.ContentLoader_Filter_HistorySelection, IsDeletable = true, DeleteAction = () =>
                                          {
                                           VM.View?.ClearHistoryTabSelection();
                                          }});
     // Leaf rule shared by the history, mapped, unused and duplicate filters. A property item with
     // zero dependencies is tested directly, and a null Dependencies list does not count as zero.
     // A node with lazily loaded dependencies passes only if it has any now; anything else passes
     // and is left to the parent predicate.
     changesetFilterFunc = (IPropertyBaseItem x) =>
                           {
                            if (x is IPropertyItem entity)
                            {
                             if (entity.Dependencies?.Count() == 0)
                             {
                              // Example: with two changesets selected, the change records of both
                              // are gathered, and a leaf that matches a record from either one
                              // passes.
                              return selectedHistoryChangsets.SelectMany(c => c.GetChangeRecords()).Any(y => entity.MatchesWithChangeRecord(y));
                             }
                            }
                            if (x.HasLazyLoadedDependencies)
                            {
                             return x.HasLazyLoadedDependencies ? x.Dependencies?.Any() == true : false;
                            }
                            return true;
                           };
     changesetFilterFunc_parent = (IPropertyBaseItem x) =>
                                  {
                                   // A parent passes only if it has dependencies and itself
                                   // matches a change record from the selected changesets.
                                   return x is IPropertyItem entity&&entity.Dependencies.Count > 0&& selectedHistoryChangsets.SelectMany(c => c.GetChangeRecords()).Any(y => entity.MatchesWithChangeRecord(y));
                                  };
    }
    
    if (isSearchFiltered)
    {
     // The chip's delete action clears SearchText, and that setter refilters.
     actieFilterList.Add(new TaggbleItem {Caption = string.Format(Properties.Resources.ContentLoader_Filter_SearchTerm,SearchText), IsDeletable = true, DeleteAction = () =>
                                          {
                                           SearchText=string.Empty;
                                          }
      });
     
     // Leaves are matched with keepEmptyPropertyItemParents set to true; parents use only their
     // own name.
     searchFilterFunction=GetSearchTextFilterFunction();
     searchFilterFunction_parent = GetSearchTextFilterFunction_parent();
    }

    if (FilterForMappedEntities)
    {
     actieFilterList.Add(new TaggbleItem {Caption = Properties.Resources.ContentLoader_Filter_OnlyMappedProperties, IsDeletable = true, DeleteAction = FilterForMappedElements });
     filterForMappingFunc = (IPropertyBaseItem x) =>
                            {
                             if (x is IPropertyItem entity)
                             {
                              if (entity.Dependencies?.Count() == 0)
                              {
                               if (entity.IsMapped)
                               {
                                return true;
                               }
                               return false;
                              }
                             }
                             if (x.HasLazyLoadedDependencies)
                             {
                              return x.HasLazyLoadedDependencies ? x.Dependencies?.Any() == true : false;
                             }
                             return true;
                            };
     // A mapped parent with dependencies passes on its own, and AllowMappedParents lets the
     // display context show such parents.
     filterForMappingFunc_parent = (IPropertyBaseItem x) =>
                                   x is IPropertyItem entity && entity.Dependencies.Count > 0 && entity.IsMapped;
     displayContext.AllowMappedParents = true;
    }
    if (FilterNonDeletableElements)
    {
     actieFilterList.Add(new TaggbleItem {Caption = Properties.Resources.ContentLoader_Filter_HideSystemProperties, IsDeletable = true, DeleteAction = FilteroutNonDeletableElements });
     // Leaves pass unless they are IsHardUsed_CannotDelete. Parents pass when at least one
     // descendant leaf is deletable.
     nonDeletableFilterFunc = (IPropertyBaseItem x) => !(x.IsHardUsed_CannotDelete);
     nonDeletableFilterFunc_Parent = (IPropertyBaseItem x) =>
                                     HasDeletableDescendants(x.Dependencies);
    }
    
    if (FilterForUnusedEntities)
    {
     actieFilterList.Add(new TaggbleItem {Caption = Properties.Resources.ContentLoader_Filter_OnlyUnusedProperties, IsDeletable = true, DeleteAction = FilterForUnusedElements });
     filterForUnusedFunc = (IPropertyBaseItem x) =>
                           {
                            if (x is IPropertyItem entity)
                            {
                             if (entity.Dependencies?.Count() == 0)
                             {
                              // Example: a leaf with PropertyUsageCount 0 passes, while a usage
                              // count of 1 hides it.
                              return entity.PropertyUsageCount==0;
                             }
                            }
                            if (x.HasLazyLoadedDependencies)
                            {
                             return x.HasLazyLoadedDependencies ? x.Dependencies?.Any() == true : false;
                            }
                            
                            return true;
                           };
     
     // A parent must have a UPI, at least one dependency and a usage count of zero itself.
     filterForUnusedFunc_parent = (IPropertyBaseItem x) =>
                                  x is IPropertyItem {UPI: not null} entity && entity.Dependencies?.Count() > 0 && entity.PropertyUsageCount == 0;
    }
    if (FilterForDuplicateEntities)
    {
     actieFilterList.Add(new TaggbleItem {Caption = Properties.Resources.ContentLoader_Filter_OnlyDuplicateProperties, IsDeletable = true, DeleteAction = FilterForDuplicateProperties });
     filterForDuplicateFunc=(IPropertyBaseItem x)=>
                            {
                             if (x is IPropertyItem entity)
                             {
                              if (entity.Dependencies?.Count() == 0)
                              {
                               // A missing duplicate set counts as 0. A set of 1 fails, and 2 or
                               // more passes.
                               var duplicateCount=entity.DuplicatePropertyItemSet?.Count ?? 0;
                               return duplicateCount > 1;
                              }
                             }
                             if (x.HasLazyLoadedDependencies)
                             {
                              return x.HasLazyLoadedDependencies ? x.Dependencies?.Any() == true : false;
                             }
                             return true;
                            };
     filterForDuplicateFunc_parent=(IPropertyBaseItem x)=>
                                   x is IPropertyItem {UPI: not null} entity && entity.Dependencies?.Count() > 0 && (entity.DuplicatePropertyItemSet?.Count ?? 0) > 1;
     displayContext.AllowDuplicateParents = true;
    }
    
    // Leaves and parents are tested separately. Every active predicate must pass, so the filters
    // narrow each other and never widen the result; with none left, null resets as the else does.
    var filterFunction = (IPropertyBaseItem x) =>filterForMappingFunc(x) && nonDeletableFilterFunc(x)&& changesetFilterFunc(x)  && searchFilterFunction(x) && filterForUnusedFunc(x) && filterForDuplicateFunc(x);
    var filterFunctionForParent = (IPropertyBaseItem x) => filterForMappingFunc_parent(x) && searchFilterFunction_parent(x)&& changesetFilterFunc_parent(x) && filterForUnusedFunc_parent(x) && filterForDuplicateFunc_parent(x) && nonDeletableFilterFunc_Parent(x);
    Context.GuardianPropertyManager?.IsolateElementsTemporaryByFunc(actieFilterList.Count > 0 ? filterFunction : null,filterFunctionForParent);
   }
   else
   {
    displayContext.AllowMappedParents = false;
    displayContext.AllowDuplicateParents = false;
    // Visibility and parent allowances go back to the unfiltered state, and the chip list
    // published below is empty.
    Context.GuardianPropertyManager?.ResetTemporaryVisiblity();
   }

   // Assigned through the setter so the view is notified even when the list is empty.
   ActiveFilterInfoList=actieFilterList;
   Context.GuardianPropertyManager?.RefreshHasProperties();
   VM.View?.EnsurePropertyTab();
   VM.RefreshHistoryTabSelection();
  }

  private Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction()
  {
   return GetSearchTextFilterFunction(SearchText, true);
  }
  
  /// <summary>
  /// A null or empty search accepts everything. Otherwise property items are matched with
  /// SearchInPropertyName and the keep-parents flag; other nodes pass if they have lazily loaded
  /// dependencies, and pass anyway when they have none.
  /// </summary>
  internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction(string searchText,bool keepEmptyPropertyItemParents)
  {
   if (string.IsNullOrEmpty(searchText))
   {
    return (x) => true;
   }
   
   return (x) =>
          {
           if (x is IPropertyItem entity)
           {
            return entity.SearchInPropertyName(searchText, keepEmptyPropertyItemParents);
           }
           if (x.HasLazyLoadedDependencies)
           {
            return x.HasLazyLoadedDependencies ? x.Dependencies?.Any() == true : false;
           }
           return true;
          };   
  }
  private Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent()
  {
   return GetSearchTextFilterFunction_parent(SearchText);
  }

  internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent(string searchText)
  {
   if (string.IsNullOrEmpty(searchText))
   {
    return (x) => true;
   }
   // Parent rule: a null node passes; any other node must match by its own name.
   return (x) => x == null || x.SearchInPropertyName(searchText);
  }
   
  

  List<TaggbleItem>? _activeFilterInfoList;
  /// <summary>
  /// Replacing the list notifies the view, which renders the active-filter chips from it.
  /// </summary>
  public List<TaggbleItem>? ActiveFilterInfoList
  {
   get => _activeFilterInfoList;
   set
   {
    _activeFilterInfoList=value;
    VM.RefreshProperty(nameof(ActiveFilterInfoList));
   }
  }
  
  /// <summary>
  /// These flag setters store the value and notify through VM by name. They do not refilter, so the
  /// toggle methods call FilterContent themselves.
  /// </summary>
  bool _filterForMappedEntities;
  public bool FilterForMappedEntities
  { 
   get
   {
    return _filterForMappedEntities;
   }
   set
   {
    _filterForMappedEntities=value;
    VM.RefreshProperty(nameof(FilterForMappedEntities));
   }
  }  
  
  bool _filterForUnusedEntities;
  public bool FilterForUnusedEntities
  { 
   get
   {
    return _filterForUnusedEntities;
   }
   set
   {
    _filterForUnusedEntities=value;
    VM.RefreshProperty(nameof(FilterForUnusedEntities));
   }
  }  
  
  bool _filterForDuplicateEntities;
  public bool FilterForDuplicateEntities
  { 
   get
   {
    return _filterForDuplicateEntities;
   }
   set
   {
    _filterForDuplicateEntities=value;
    VM.RefreshProperty(nameof(FilterForDuplicateEntities));
   }
  }  
  
  bool _filterNonDeletableElements;
  public bool FilterNonDeletableElements
  { 
   get
   {
    return _filterNonDeletableElements;
   }
   set
   {
    _filterNonDeletableElements=value;
    VM.RefreshProperty(nameof(FilterNonDeletableElements));
   }
  }  
  
  
  public void FilteroutNonDeletableElements()
  {
   // Toggles the flag on this behavior rather than on the view model, then refilters.
   FilterNonDeletableElements = !FilterNonDeletableElements;
   FilterContent();
  }

  /// <summary>
  /// Only a property item is handled; other parameters are ignored. The item is synced through the
  /// manager's sync data provider with PrimaryItemReplacedCallback, its mapping is refreshed when
  /// it is a RevitEntity, and in-memory changesets are populated again.
  /// </summary>
  private void SyncAction(object param)
  {
   if (param is IPropertyItem entity)
   {
    entity.SyncPropertyAsync(Context, null, VM.GuardianPropertyManager.SyncDataProvider,VM.AssociatedWindow.GetWindow(), true, PrimaryItemReplacedCallback);
    (entity as RevitEntity)?.RefreshUpdatedItemMapping(entity.GPM);
    VM.populateInMemoryChangsets(null);
    // On the cloud properties view model, the item's changesets are cleared and InMemoryCHAcquired
    // is reset.
    if(VM is Soap.CloudProperties.CloudPropertiesViewModel)
    {
     entity.SetElementChangesets(null);
     entity.InMemoryCHAcquired = false;
    }
    // Re-sorts the tree for the item's property type, makes sure the history tab is shown, and
    // re-runs the selection refresh so the related lists follow the synced item.
    VM?.View?.SortTreeviewAfterProcess(entity.PropertyType);
    VM?.View?.EnsureHistoryTab();
    ContentSelectionChanged();
   }
  }
  
  
  /// <summary>
  /// Assigning a handler, including the null that ClearSelection assigns, runs
  /// ContentSelectionChanged.
  /// </summary>
  TreeViewSelectionHandler<PropertyHierarchyItem>? _selectionHandler_CurrentTab;
  public TreeViewSelectionHandler<PropertyHierarchyItem>? SelectionHandler_CurrentTab
  {
   get
   {
    return _selectionHandler_CurrentTab;
   }

   set
   {
    _selectionHandler_CurrentTab = value;
    ContentSelectionChanged();
   }
  }
  
  
  public IEnumerable<GroupedFlatWrapper<RelationResult>>? OtherUsingSelectedProperties_SelectedItems_casted
  {
   get
   {
    // Casts the bound selected items of the list of properties that use the selection into grouped
    // relation results.
    return ListUtils.CastIList<GroupedFlatWrapper<RelationResult>>(OtherUsingSelectedProperties_SelectedItems);
   }
  }
  
  public ObservableCollection<IPropertyItem>? SelectedElements_OtherUsingSelectedProperties
  {
   get; set;
  }
  
  public ObservableCollection<IPropertyItem>? SelectedElements_SelectedPropertiesUsingOthers
  {
   get; set;
  }
  
  /// <summary>
  /// Builds a new collection on every read from the property-item payloads of the selection,
  /// skipping other payloads.
  /// </summary>
  public ObservableCollection<IPropertyItem>?  SelectedElements_castedInterseptedEntities
  {
   get
   {
    return new ObservableCollection<IPropertyItem>(this.SelectedElements.Where(x=>x.IsPayloadAsIPropertyItem).Select(x=>x.PayloadAsIPropertyItem));
   }
  }

  public IPropertyItem? LastSelectedEntity
  {
   get
   {
    // Null when there is no handler or no last selection.
    return SelectionHandler_CurrentTab?.LastSelection?.PayloadAsIPropertyItem;
   }
  }

  /// <summary>
  /// Always returns a new list, empty when there is no handler or no selected list, so callers
  /// never get null. Each entry is cast in the foreach, so every entry of the handler's list must
  /// be a PropertyHierarchyItem.
  /// </summary>
  public IEnumerable<PropertyHierarchyItem> SelectedElements
  {
   get
   {
    var interseptedEntityList = new List<PropertyHierarchyItem>();
    
    if (SelectionHandler_CurrentTab?.SelectedList != null)
    {
     foreach (PropertyHierarchyItem selectedItem in SelectionHandler_CurrentTab.SelectedList)
     {
      interseptedEntityList.Add(selectedItem);
     }
    }

    return interseptedEntityList;   
   }
  }

  /// <summary>
  /// Starts out null; FilterContent and the search helpers treat null like an empty search.
  /// </summary>
  private string _searchText;

  public string SearchText
  {
   get
   {
    return _searchText;
   }
   // Every assignment refilters, even when the value is unchanged, and FilterContent clears the
   // selection by default.
   set
   {
    _searchText = value;
    VM.RefreshProperty(nameof(SearchText));
    FilterContent();
   }
  }






  /// <summary>
  /// Dropping the handler triggers ContentSelectionChanged before the view's main tab selection is
  /// cleared.
  /// </summary>
  public void ClearSelection()
  {
   SelectionHandler_CurrentTab = null;
   VM.View?.ClearMainTabSelection();
  }
  
  
  public ObservableCollection<ContextCommandViewModel> LoaderItemsContext
  {
   get; set;
  }

  /// <summary>
  /// Both lists start empty so that bindings and casts have a collection before the view assigns
  /// one.
  /// </summary>
  public IList OtherUsingSelectedProperties_SelectedItems
  {
   get; set;
  } = new List<object>();

  public IList SelectedPropertiesUsingOthers_SelectedItems
  {
   get; set;
  } = new List<object>();
  
  /// <summary>
  /// CheckCommand, SyncActionCommand and the expand-all, collapse-all, show-cache and
  /// mapping-layers commands have no can-execute check.
  /// </summary>
  public StandardPropertyExplorerBehavior(IPropertyExplorerViewModel propExplorer)
  {
   RenameCommand = new ActionRelayCommand(RenameItem, CanRenameItem);
   MappingCommand = new ActionRelayCommand(Mapping, CanMap);
   RemoveMappingCommand = new ActionRelayCommand(RemoveMapping, CanRemoveMapping);
   ToggleOneTimeMappingCommand = new ActionRelayCommand(ToggleOneTimeMapping, CanToggleOneTimeMapping);
   ToggleCleanupCommand=new ActionRelayParameterCommand(ToggleCleanup, CanToggleCleanup);
   // Cleanup and review are enabled only while the summaries report at least one mapped item.
   ContentCleanupCommand=new ActionRelayCommand(CleanupContent, () => Context?.GuardianPropertyManager?.PropertySummaries?.MappedItemsCount > 0);
   ReviewChangesCommand=new ActionRelayCommand(ReviewChanges, () => Context?.GuardianPropertyManager?.PropertySummaries?.MappedItemsCount > 0);
   
   FilterForMappedElementsCommand = new ActionRelayCommand(FilterForMappedElements, HasMappedElements);
   FilterForUnusedElementsCommand = new ActionRelayCommand(FilterForUnusedElements, HasUnusedElements);
   FilterForDuplicateElementsCommand = new ActionRelayCommand(FilterForDuplicateProperties, HasDuplicateProperties);
   FilteroutNonDeletableElementsCommand = new ActionRelayCommand(FilteroutNonDeletableElements, () => Context?.GuardianPropertyManager?.PropertySummaries?.NonDeletableElementCount > 0);

   ExpandCommand = new ActionRelayCommand(ExpandItems, CanExpandItems);
   CollapseCommand = new ActionRelayCommand(CollapseItems, CanCollapseItems);
   ExpandAllCommand = new ActionRelayCommand(ExpandAll);
   CollapseAllCommand = new ActionRelayCommand(CollapseAll);
   ToggleShowMoreLessCommand = new ActionRelayCommand(ToggleShowMoreLess, () => VM?.CanToggleShowMoreLess == true);
   ShowCacheCommand = new ActionRelayCommand(ShowCache);
   MappingLayersCommand = new ActionRelayCommand(MappingLayers);
   // Reset is enabled only when the summaries, read through VM.GPM rather than Context, report
   // dirty mappings.
   ResetMappingsCommand = new ActionRelayCommand(ResetMappings, () => VM?.GPM?.PropertySummaries?.HasAnyDirtyMappings==true);
   RemoveAllMappingsCommand = new ActionRelayCommand(RemoveAllMappings, HasMappedElements);
   RemoveSavedMappingsCommand = new ActionRelayCommand(RemoveSavedMappings, HasItemsWithSavedUnchangedMapping);
   CheckCommand=new ActionRelayParameterCommand(CheckItem);
   SyncActionCommand=new ActionRelayParameterCommand(SyncAction);
   VM=propExplorer;

   // Assigned last, so SyncAction passes a callback bound to this instance.
   PrimaryItemReplacedCallback=(oldItem,newItem)=>
                               {
                                return RemoveReplacedPrimaryItem(oldItem,newItem);
                               };
  }

  /// <summary>
  /// Removes the old item from the entity bag on the window's dispatcher and blocks until that is
  /// done; with no window, nothing is removed. Always returns true, whatever newItem is.
  /// </summary>
  public bool RemoveReplacedPrimaryItem(IPropertyItem? oldItem,IPropertyItem? newItem)
  {
   VM.AssociatedWindow?.GetWindow().Dispatcher.Invoke(()=>
                                      {
                                       if (oldItem != null)
                                       {
                                        VM.DEM.RemoveFromBag(oldItem);
                                       }
                                      });
   
   return true;
  }
  
  /// <summary>
  /// Turns off hit testing on the form and returns UI settings that carry a new progress dialog
  /// with a range of 100, whose cancel callback returns true.
  /// </summary>
  private PropertyExplorerUISettings StartProcess(bool isCancelled)
  {
   VM.View.SetFormHitVisibility(false);
   return new PropertyExplorerUISettings(true)
          {
           ProgressHelper = ProgressViewHelper.SetupNewProgressDialog(VM.AssociatedWindow?.GetWindow(), Properties.Resources.ProjectCleanupProgressbar_Title, "Refreshing duplicates", 100, () =>
                                                                      {
                                                                       isCancelled = true;
                                                                       return true;
                                                                      }, true, false, null, false)
          };
  }
  
  /// <summary>
  /// Marks the progress dialog as cancelled or finished according to the flag and turns hit testing
  /// back on, undoing what StartProcess set up.
  /// </summary>
  private void CancelOrCompleteProcess(PropertyExplorerUISettings uiSettings, bool isCancelled)
  {
   if (isCancelled)
    uiSettings.ProgressHelper.ProgressViewModel.SetProcessSuccessFullyCancelled();
   else
    uiSettings.ProgressHelper.ProgressViewModel.SetProcessSuccessFullyFinished();
   VM.View.SetFormHitVisibility(true);
  }

  /// <summary>
  /// True when any mappable property type entity has a non-empty description; a missing manager
  /// gives false.
  /// </summary>
  public bool CurrentDocHasMappingsWithDescription
  {
   get
   {
    return Context.GuardianPropertyManager?.GetAllMappablePropertyTypeEntitites()?.Any(x => !string.IsNullOrEmpty(x.Description)) == true;
   }
  }
  
  /// <summary>
  /// Depth-first search that stops at the first deletable leaf. A child with dependencies
  /// contributes only its subtree's answer, and a leaf counts when it is not
  /// IsHardUsed_CannotDelete. Example: for children [hard-used leaf, parent of one deletable leaf],
  /// the search gives false, then true, and stops. Null or empty input gives false.
  /// </summary>
  internal static bool HasDeletableDescendants(ObservableCollection<IPropertyBaseItem>? dependencies)
  {
   bool isParentOfUndeletable = false;
   if (dependencies != null)
   {
    foreach (var item in dependencies)
    {
     if (item.HasDependencies)
     {
      isParentOfUndeletable = HasDeletableDescendants(item.Dependencies);
     }
     else if (!item.IsHardUsed_CannotDelete)
     {
      isParentOfUndeletable = true;
     }

     if (isParentOfUndeletable)
     {
      break;
     }
    }
   }

   return isParentOfUndeletable;
  }
 }
}
