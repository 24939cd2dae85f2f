/*
 * Drives the review window for properties arriving in intercepted Revit documents: it builds one
 * PropertyExplorerContext per qualifying intercepted document, keeps those with items and selects
 * the first of them. The constructor then reevaluates mapping state, subscribes to mapping changes
 * and picks one of three paths from the most public interaction mode: process at once, show a
 * quick task dialog, or open the full LoadIntersepterView. Inside the view, the current selection
 * drives rename, mapping, one-time and cleanup toggles, previews and a set of filters combined
 * with AND. CleanupContent runs the property processor over every item that carries a processing
 * payload. Batch operations set SuspendReevaluateMappingState so that MappingChanged events are
 * ignored, then call ReevaluateMappingState once when they finish.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using Soap.CloudProperties;
using Soap.CustomControls;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.GuardianPropertyContract.Behaviors;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.LoadIntersepter.Mappings;
using Soap.LoadIntersepter.Rename;
using Soap.MessageDialogs;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.NewDocLoader.Processor;
using Soap.ProgressDialogs;
using Soap.ProjectProperties;
using Soap.ProjectCleanup;
using Soap.RevitKnowledgebase;
using Soap.Revit.Applications;
using Soap.Revit.Storage;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Soap.LoadIntersepter
{
#pragma warning disable CS8632

    /// <summary>
    /// Commands reach the current document through Context and GPM from the base class.
    /// SelectedContext is the only member here that switches between documents; the commands and
    /// filters act on the current document only.
    /// </summary>
    public class LoadIntersepterViewModel : ProcessableElementHostViewModel
    {
        /// <summary>
        /// Public backing field of SelectedContext. Writing it directly skips the setter, so the
        /// selection is not cleared, the family cache is not dropped and mapping state is not
        /// reevaluated.
        /// </summary>
        public PropertyExplorerContext selectedContext;
        public override string ContentLoaderTitle => GetContentLoaderTitle();

        /// <summary>
        /// Starts from the incoming-properties resource title. When the model is not reviewing
        /// changes and the session mapping set has a non-empty caption, the caption is appended
        /// after a colon: a caption "Office" gives "&lt;title&gt;: Office". In every other case the
        /// plain title is returned.
        /// </summary>
        private string GetContentLoaderTitle()
        {
            string viewTitle = Properties.Resources.ContentLoader_View_Title_IncomingProperties;
            if (this != null && !IsForReviewChanges)
            {
                if (!string.IsNullOrEmpty(this?.GPM?.SessionMappingSet?.Caption))
                {
                    viewTitle = $"{Properties.Resources.ContentLoader_View_Title_IncomingProperties}: {this?.GPM?.SessionMappingSet?.Caption}";
                    return viewTitle;
                }
            }
            return viewTitle;
        }

        /// <summary>
        /// A change of context first replaces the selection with a new empty collection, so no
        /// hierarchy item of the previous document stays selected. It then stores and announces the
        /// new value and finally clears the family cache and reevaluates mapping. Assigning the
        /// same instance again does nothing.
        /// </summary>
        public PropertyExplorerContext SelectedContext
        {
            get { return selectedContext; }
            set
            {
                if (Equals(selectedContext, value))
                {
                    return;
                }

                SelectedElements = new System.Collections.ObjectModel.ObservableCollection<PropertyHierarchyItem>();

                selectedContext = value;
                OnPropertyChanged(nameof(SelectedContext));

                HanleSelectedDocumentChanged();
            }
        }

        public override PropertyExplorerContext GetSelectedContext()
        {
            return SelectedContext;
        }

        public override void SetSelectedContext(PropertyExplorerContext context)
        {
            SelectedContext = context;
        }

        /// <summary>
        /// Families is counted on each read. A null Families gives a null count, and null &gt; 1 is
        /// false, so the property is true only for two or more families.
        /// </summary>
        public override bool AreDistinctiveNumberFamilies
        {
            get
            {
                var count = Families?.Count();
                return count > 1;
            }
        }

        /// <summary>
        /// Cache behind familyList; null means it still has to be computed by GetFamilies.
        /// </summary>
        private IEnumerable<FamilyInfoAndUsageLevel> _familyList;
        private LoadIntersepterView intersepterView;
        private ObservableCollection<ContextCommandViewModel> _contextComamnds;
        /// <summary>
        /// Passed to SyncPropertyAsync in SyncAction; set by the constructor to call
        /// RemoveReplacedPrimaryItem.
        /// </summary>
        private Func<IPropertyItem, IPropertyItem, bool> _primaryItemReplacedCallback;
        /// <summary>
        /// Written as a side effect of CanExecutePreviewElement and read by PreviewElement,
        /// GetPreviewElements and PropertyTypeToolTip.
        /// </summary>
        private MelreNix.Model.PropertyType? _selectedPropertyType;
        /// <summary>
        /// While true, DocumentLoader_MappingChanged does not reevaluate mapping state.
        /// </summary>
        private bool _suspendReevaluateMappingState;

        /// <summary>
        /// Raises change notification only when a different instance is assigned. Setting null, as
        /// HanleSelectedDocumentChanged does, makes the next GetFamilies call rebuild the list.
        /// </summary>
        private IEnumerable<FamilyInfoAndUsageLevel> familyList
        {
            get { return _familyList; }
            set
            {
                if (Equals(_familyList, value))
                {
                    return;
                }

                _familyList = value;
                OnPropertyChanged(nameof(familyList));
            }
        }

        /// <summary>
        /// Fills the cache lazily from the selected context's relation store and leaves out every
        /// family whose ElementInfo matches an exclusion entry under
        /// RelatedElementInfoEqualityComparer. The Where is deferred, so the exclusion check runs
        /// again on each enumeration of the returned sequence. SelectedContext must be set. When
        /// the manager or store is missing, the cache stays null and the next call tries again.
        /// </summary>
        public override IEnumerable<FamilyInfoAndUsageLevel>? GetFamilies()
        {
            if (familyList == null)
            {
                IEnumerable<RelatedElementInfo> excludeFamilies = GetFamiliesForExclusion();
                familyList = SelectedContext.GuardianPropertyManager?.DocumentLevelElementRelationStore?.GetFamilyRelatedElementInfoAndUsageLevel()?.Where(x => { return !excludeFamilies.Any(y => RelatedElementInfoEqualityComparer.Instance.Equals(y, x.FamilyRelationOverview.ElementInfo)); });
            }
            return familyList;
        }

        /// <summary>
        /// Null when no selected item is a mapped IPropertyItem, or when that item is not an
        /// IMappableItem. ToggleOneTimeMapping uses this value to decide the new state for all
        /// selected items.
        /// </summary>
        public bool? IsFirstSelectedElementOneTimeMapping
        {
            get
            {
                return (GetFirstSelectedEntityWithMapping() as IMappableItem)?.MappingContainer.IsOneTimeMapping;
            }
        }

        public bool? IsFirstSelectedElementToggleCleanup
        {
            get
            {
                return (GetFirstSelectedEntityWithToggleCleanup() as IMappableItem)?.MappingContainer.IsOneTimeMapping;
            }
        }

        /// <summary>
        /// Picks the first selected hierarchy item whose payload is an IPropertyItem that can
        /// toggle cleanup. Returns null when there is none or SelectedElements is null.
        /// </summary>
        private IPropertyItem GetFirstSelectedEntityWithToggleCleanup()
        {
            return SelectedElements?.Where(x => x.IsPayloadAsIPropertyItem && x.Payload.CanToggleCleanup)?.FirstOrDefault()?.PayloadAsIPropertyItem;
        }

        /// <summary>
        /// Same search as the cleanup variant but for the first selected item that is mapped. Both
        /// CanToggleOneTimeMapping and IsFirstSelectedElementOneTimeMapping depend on it.
        /// </summary>
        private IPropertyItem GetFirstSelectedEntityWithMapping()
        {
            return SelectedElements?.Where(x => x.IsPayloadAsIPropertyItem && x.Payload.IsMapped)?.FirstOrDefault()?.PayloadAsIPropertyItem;
        }

        /// <summary>
        /// Holds the full review window once FireUpTaskDialog creates it. CleanupContent checks it
        /// for null to tell whether it is running from the window or directly.
        /// </summary>
        private LoadIntersepterView IntersepterView
        {
            get { return intersepterView; }
            set
            {
                if (Equals(intersepterView, value))
                {
                    return;
                }

                intersepterView = value;
                OnPropertyChanged(nameof(IntersepterView));
            }
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// True only for an explicit true. A missing GPM or session mapping set counts as not
        /// locked.
        /// </summary>
        private bool IsMappingConfigLockedForCurrentProjectAdmin => GPM?.SessionMappingSet?.AreMappingConfigsLockedForCurrentProjectAdmin() == true;

        public ObservableCollection<ContextCommandViewModel> LoaderItemsContext
        {
            get { return _contextComamnds; }
            set
            {
                if (Equals(_contextComamnds, value))
                {
                    return;
                }

                _contextComamnds = value;
                OnPropertyChanged(nameof(LoaderItemsContext));
            }
        }

        public ActionRelayParameterCommand SyncActionCommand { get; }

        #endregion

        /// <summary>
        /// Plural captions read once per instance. PropertyTypeToolTip appends them to the preview
        /// label for the matching property type.
        /// </summary>
        private readonly string FillPatternString = Properties.Resources.Caption_FillPattern_SingularOrPlural;
        private readonly string LinePatternString = Properties.Resources.Caption_LinePattern_SingularOrPlural;
        private readonly string LineStyleString = Properties.Resources.Caption_LineStyle_SingularOrPlural;
        private readonly string ViewFilterString = Properties.Resources.Caption_ViewFilter_SingularOrPlural;
        private readonly string SystemFamilyTypeString = Properties.Resources.Caption_SystemFamilyType_SingularOrPlural;
        private readonly string SharedParameterString = Properties.Resources.Caption_SharedParameter_SingularOrPlural;

        /// <summary>
        /// Construction runs in two phases. A failure while building commands and contexts is
        /// logged with the document's properties and rethrown, so no half-built instance is
        /// returned. A failure while reevaluating mapping, registering events or showing dialogs is
        /// logged and shown to the user, and the constructor then returns normally.
        /// </summary>
        public LoadIntersepterViewModel(SoapStorage storage, Autodesk.Revit.DB.Document document)
            : base(document)
        {
            // Stays false unless PrepareMasterContentContext succeeds. When false, the second
            // phase returns at once: no events are registered and no dialog is shown.
            bool initContext = false;
            try
            {
                SelectedElements = new ObservableCollection<PropertyHierarchyItem>();

                ProcessingOptions = Soap.NewDocLoader.Processor.ProcessingOptions.Create_Incoming();

                // The enablement check goes through optional access, so a missing manager or
                // summary gives null > 0, which is false, and leaves the command disabled.
                LoadFamiliesCommand = new ActionRelayCommand(CleanupContent, () => Context?.GuardianPropertyManager?.PropertySummaries?.MappedItemsCount > 0);
                RenameCommand = new ActionRelayCommand(RenameItem, CanRenameItem);
                MappingCommand = new ActionRelayCommand(Mapping, CanMap);
                RemoveMappingCommand = new ActionRelayCommand(RemoveMapping, CanRemoveMapping);
                ToggleOneTimeMappingCommand = new ActionRelayCommand(ToggleOneTimeMapping, CanToggleOneTimeMapping);
                ToggleCleanupCommand = new ActionRelayParameterCommand(ToggleCleanup, CanToggleCleanup);
                CheckCommand = new ActionRelayParameterCommand(CheckItem);
                ExpandCommand = new ActionRelayCommand(ExpandItems, CanExpandItems);
                CollapseCommand = new ActionRelayCommand(CollapseItems, CanCollapseItems);
                ExpandAllCommand = new ActionRelayCommand(ExpandAll, CanExpandAll);
                CollapseAllCommand = new ActionRelayCommand(CollapseAll, CanCollapseAll);
                ToggleShowMoreLessCommand = new ActionRelayCommand(ToggleShowMoreLess, () => CanToggleShowMoreLess);
                FilterForMappedElementsCommand = new ActionRelayCommand(FilterForMappedElements, HasMappedEntities);
                // Only a missing PropertySummaries is read as zero; Context and its
                // GuardianPropertyManager are dereferenced directly.
                FilteroutNonDeletableElementsCommand = new ActionRelayCommand(FilteroutNonDeletableElements, () => (Context.GuardianPropertyManager.PropertySummaries?.NonDeletableElementCount ?? 0) > 0);
                FilterForUnusedElementsCommand = new ActionRelayCommand(FilterForUnusedElements, HasUnusedElements);
                FilterForDuplicateElementsCommand = new ActionRelayCommand(FilterForDuplicateElements, HasDuplicateElements);
                ShowCacheCommand = new ActionRelayCommand(ShowCache);
                ClearFamilySelectionCommand = new ActionRelayCommand(ClearFamilySelection, () => (SelectedFamilies?.Count ?? 0) > 0);
                // Enabled only when the items selected in the other-using list contain grouped
                // wrappers for instances, as reported by RelationResult.
                ShowInProjectCommand = new ActionRelayCommand(ShowInProject, () => RelationResult.AreThereFilterGroupedFlatWrapperForInstances(OtherUsingSelectedProperties_SelectedItems_casted));
                ExportUsageCommand = new ActionRelayCommand(() => ProjectCleanupViewModel.ExportUsage(ProjectCookie, GPM, AssociatedWindow), () => ProjectCleanupViewModel.CanExportUsage( GPM?.DocumentLevelElementRelationStore));
                ResetMappingsCommand = new ActionRelayCommand(ResetMappings, () => GPM?.PropertySummaries?.HasAnyDirtyMappings == true);
                RemoveAllMappingsCommand = new ActionRelayCommand(RemoveAllMappings, HasMappedEntities);
                RemoveSavedMappingsCommand = new ActionRelayCommand(RemoveSavedMapping, HasItemsWithSavedMapping);
                PreviewElementsCommand = new ActionRelayCommand(PreviewElement, CanExecutePreviewElement);

                // MultiContext and MultiContext_WithItems must both be filled before
                // PrepareMasterContentContext, which reads them to choose the selected context and
                // the multi-project mode.
                this.MultiContext = CreateContextForAllDocuments(storage);
                this.MultiContext_WithItems = this.MultiContext.Where(ContextWithItemsFilter).ToList();
                SyncActionCommand = new ActionRelayParameterCommand(SyncAction);

                // The lambda forwards to RemoveReplacedPrimaryItem; its result is always true.
                PrimaryItemReplacedCallback = (oldItem, newItem) =>
                {
                    return RemoveReplacedPrimaryItem(oldItem, newItem);
                };

                // Chooses SelectedContext, expands trees and hooks property-change handlers. A
                // false result leaves the view model built but idle.
                initContext = PrepareMasterContentContext();

                // GPM can be null here when no context with items was found; the flag is only
                // copied when it exists.
                if (this.GPM != null)
                {
                    this.GPM.ForIncomingProperties = this.IsForIncoming;
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create((IDictionary<string, string>)null).CollectDocumentProperties(document));
                throw;
            }

            // Second phase: runs only after every command exists and the context has been
            // prepared.
            try
            {
                if (!initContext)
                    return;
                ReevaluateMappingState();
                RegisterAllDocumentLoaderEvents();
                FireUpTaskDialog(storage);
            }
            catch (System.Exception ex)
            {
                // The error dialog is shown with the Revit document so the user learns that the
                // loader could not start. The exception is not rethrown.
                DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create((IDictionary<string, string>)null).CollectDocumentProperties(document));
                StringUtils.ShowGuardianExceptionDialog(ex, document);
            }
        }

        /// <summary>
        /// Snapshots the storage with ToList and keeps each intercepted document with at least one
        /// change event whose extended interaction mode is not DoNothing. A null mode is replaced
        /// by the enum default. A document is then kept only when its main document is still a
        /// valid object and is registered and active in the current session. Order follows the
        /// storage. An empty storage yields an empty list.
        /// </summary>
        public List<PropertyExplorerContext> CreateContextForAllDocuments(SoapStorage storage)
        {
            var listOfNewDocContext = new List<PropertyExplorerContext>();

            foreach (var interceptedDoc in storage.InterceptedDocumentStorage.Where(x => x.InterceptedDocumentChangeEvents.Any(y => y.ExtendedInteractionMode.GetValueOrDefault() != MelreNix.Model.GuardianExtendedInteractionMode.DoNothing)).ToList())
            {
                bool isValidAndActiveDocument = interceptedDoc.MainDocument.IsValidObject && RevitSessionLocal.Instance.IsDocumentRegisteredAndActive(interceptedDoc.MainDocument);
                if (isValidAndActiveDocument)
                {
                    var newDocContext = PropertyExplorerContextFactory.Create_ForIncoming(interceptedDoc);
                    listOfNewDocContext.Add(newDocContext);
                }
            }

            return listOfNewDocContext;
        }

        /// <summary>
        /// Only IPropertyItem parameters are handled; any other parameter is ignored. The sync task
        /// is started without waiting for it, and the follow-up mapping refresh runs only when the
        /// item is also a RevitEntity.
        /// </summary>
        private void SyncAction(object param)
        {
            if (param is IPropertyItem item)
            {
                item.SyncPropertyAsync(this.SelectedContext, null, this.SyncDataProvider, this.AssociatedWindow.GetWindow(), true, this.PrimaryItemReplacedCallback).ConfigureAwait(false);
                (param as RevitEntity)?.RefreshUpdatedItemMapping(item.GPM);
            }
        }

        /// <summary>
        /// Raises change notification only when a different delegate is assigned.
        /// </summary>
        public Func<IPropertyItem, IPropertyItem, bool> PrimaryItemReplacedCallback
        {
            get { return _primaryItemReplacedCallback; }
            set
            {
                if (Equals(_primaryItemReplacedCallback, value))
                {
                    return;
                }

                _primaryItemReplacedCallback = value;
                OnPropertyChanged(nameof(PrimaryItemReplacedCallback));
            }
        }

        /// <summary>
        /// Runs synchronously on the window's dispatcher so the tree collections are changed on the
        /// UI thread. The old item is removed from each of the six property-type groups of its own
        /// context's tree root; groups that do not hold it are passed over, and the new item is not
        /// added here. With no associated window nothing is removed, yet the method still reports
        /// true.
        /// </summary>
        public bool RemoveReplacedPrimaryItem(IPropertyItem oldItem, IPropertyItem newItem)
        {
            AssociatedWindow?.GetWindow().Dispatcher.Invoke(() =>
            {
                if (oldItem != null)
                {
                    oldItem?.Context?.GuardianPropertyManager?.PropertyTreeRoot?.FillPatterns?.RemoveEntity(oldItem);
                    oldItem?.Context?.GuardianPropertyManager?.PropertyTreeRoot?.LinePatterns?.RemoveEntity(oldItem);
                    oldItem?.Context?.GuardianPropertyManager?.PropertyTreeRoot?.SystemFamilyTypesGroupItem?.RemoveEntity(oldItem);
                    oldItem?.Context?.GuardianPropertyManager?.PropertyTreeRoot?.LineStyles?.RemoveEntity(oldItem);
                    oldItem?.Context?.GuardianPropertyManager?.PropertyTreeRoot?.ViewFilters?.RemoveEntity(oldItem);
                    oldItem?.Context?.GuardianPropertyManager?.PropertyTreeRoot?.SharedParameters?.RemoveEntity(oldItem);
                }
            });

            return true;
        }

        /// <summary>
        /// Null whenever GPM is null; the sync and preview paths pass it on unchecked.
        /// </summary>
        public ISyncDataProvider SyncDataProvider => GPM?.SyncDataProvider;

        /// <summary>
        /// Besides answering whether preview is allowed, this sets SelectedPropertyType, which
        /// PreviewElement and the tooltip then use. Two selected fill patterns give one distinct
        /// type: SelectedPropertyType becomes FillPattern and the result is
        /// GlobalSync.IsSyncablePropertyType(FillPattern). A fill pattern together with a line
        /// style gives two types: the result is false and SelectedPropertyType keeps its previous
        /// value.
        /// </summary>
        private bool CanExecutePreviewElement()
        {
            bool value = false;
            // Only selected items whose payload is an IPropertyItem with a non-null UPI count. An
            // empty result leaves preview disabled.
            List<PropertyHierarchyItem> itemList = SelectedElements?.Where(x => x.IsPayloadAsIPropertyItem && x.PayloadAsIPropertyItem?.UPI != null)?.Distinct()?.ToList();
            if (itemList != null && itemList.Any())
            {
                // Items of different types give a count above 1 and preview stays disabled.
                IEnumerable<MelreNix.Model.PropertyType?> distinctTypes = itemList.Select(x => x.PayloadAsIPropertyItem.PropertyType).Distinct();
                if (distinctTypes.Count() == 1)
                {
                    SelectedPropertyType = distinctTypes.FirstOrDefault();
                    // System families are previewable only when at least one selected item has a
                    // GuardianPropertyKind in its system family type details; every other type is
                    // decided by whether it is syncable.
                    if (SelectedPropertyType == MelreNix.Model.PropertyType.SystemFamily)
                        value = itemList?.Where(x => x.PayloadAsIPropertyItem?.GuardianPropertyRepresentation?.SystemFamilyTypeDetails?.GuardianPropertyKind != null)?.Any() == true;
                    else
                        value = GlobalSync.IsSyncablePropertyType(SelectedPropertyType);
                }
            }

            return value;
        }

        #region SelectedPropertyType

        /// <summary>
        /// The tooltip change is raised before the type's own change so that the bound tooltip text
        /// is refreshed together with the type.
        /// </summary>
        public MelreNix.Model.PropertyType? SelectedPropertyType
        {
            get { return _selectedPropertyType; }
            set
            {
                if (Equals(_selectedPropertyType, value))
                {
                    return;
                }

                _selectedPropertyType = value;
                OnPropertyChanged(nameof(PropertyTypeToolTip));
                OnPropertyChanged(nameof(SelectedPropertyType));
            }
        }

        /// <summary>
        /// Joins the preview label and the plural caption of the selected type, for example
        /// "&lt;Preview&gt; &lt;line style caption&gt;". A null type, or a type without a caption
        /// field here, gives an empty string.
        /// </summary>
        public string PropertyTypeToolTip
        {
            get
            {
                var previewString = Properties.Resources.Preview;
                var previewcaption = string.Empty;

                if (SelectedPropertyType.HasValue)
                {
                    if (SelectedPropertyType.Value == MelreNix.Model.PropertyType.FillPattern)
                        previewcaption = $"{previewString} {FillPatternString}";
                    else if (SelectedPropertyType.Value == MelreNix.Model.PropertyType.LineStyle)
                        previewcaption = $"{previewString} {LineStyleString}";
                    else if (SelectedPropertyType.Value == MelreNix.Model.PropertyType.LinePattern)
                        previewcaption = $"{previewString} {LinePatternString}";
                    else if (SelectedPropertyType.Value == MelreNix.Model.PropertyType.ViewFilter)
                        previewcaption = $"{previewString} {ViewFilterString}";
                    else if (SelectedPropertyType.Value == MelreNix.Model.PropertyType.SystemFamily)
                        previewcaption = $"{previewString} {SystemFamilyTypeString}";
                    else if (SelectedPropertyType.Value == MelreNix.Model.PropertyType.SharedParameter)
                        previewcaption = $"{previewString} {SharedParameterString}";
                }
                return previewcaption;
            }
        }

        /// <summary>
        /// Needs a non-empty selection and a SelectedPropertyType already set by
        /// CanExecutePreviewElement. Each supported type opens its own modal window owned by the
        /// loader window and gets a view model built from the matching selected items. A type
        /// without a case does nothing.
        /// </summary>
        private void PreviewElement()
        {
            if (SelectedElements?.Any() == true)
            {
                if (SelectedPropertyType is not null)
                {
                    // Materialised once so that every dialog receives the same fixed list instead
                    // of a query over a selection that may change.
                    var selectedPropertyItems = GetPreviewElements().ToList();
                    var owner = this.AssociatedWindow.GetWindow();
                    switch (SelectedPropertyType)
                    {
                        case MelreNix.Model.PropertyType.FillPattern:
                            var fillPatternView = new ProjectFillPatternView(owner);

                            // The pattern is the same in every case: build the window, attach the
                            // view model as its DataContext, block on ShowDialog, then detach the
                            // DataContext before the using block disposes the view model, so the
                            // closed window no longer refers to a disposed object.
                            using (var fillPatternViewModel = ProjectFillPatternViewModel.Create_forPreview(this.Context, selectedPropertyItems, fillPatternView))
                            {
                                fillPatternViewModel.AssociatedWindow = fillPatternView;
                                fillPatternView.DataContext = fillPatternViewModel;
                                fillPatternView.ShowDialog();
                                fillPatternView.DataContext = null;
                            }
                            break;
                        case MelreNix.Model.PropertyType.LinePattern:
                            {
                                var linePatternView = new ProjectLinePatternView(owner);
                                using (var linePatternViewModel = ProjectLinePatternViewModel.Create_forPreview(this.Context, selectedPropertyItems, linePatternView))
                                {
                                    linePatternViewModel.AssociatedWindow = linePatternView;
                                    linePatternView.DataContext = linePatternViewModel;
                                    linePatternView.ShowDialog();
                                    linePatternView.DataContext = null;
                                }
                                break;
                            }
                        case MelreNix.Model.PropertyType.SystemFamily:
                            {
                                var projectSystemFamilyTypesView = new ProjectSystemFamilyTypesView(owner);
                                using (var projectSystemFamilyTypeViewModel = ProjectSystemFamilyTypeViewModel.CreateForPreview(this.Context, selectedPropertyItems, projectSystemFamilyTypesView))
                                {
                                    projectSystemFamilyTypeViewModel.AssociatedWindow = projectSystemFamilyTypesView;
                                    projectSystemFamilyTypesView.DataContext = projectSystemFamilyTypeViewModel;
                                    projectSystemFamilyTypesView.ShowDialog();
                                    projectSystemFamilyTypesView.DataContext = null;
                                }
                                break;
                            }
                        case MelreNix.Model.PropertyType.LineStyle:
                            {
                                var linePatternView = new ProjectLineStylesView(owner);
                                using (var linePatternViewModel = ProjectLineStylesViewModel.Create(this.Context, selectedPropertyItems, linePatternView))
                                {
                                    linePatternViewModel.AssociatedWindow = linePatternView;
                                    linePatternView.DataContext = linePatternViewModel;
                                    linePatternView.ShowDialog();
                                    linePatternView.DataContext = null;
                                }
                                break;
                            }
                        case MelreNix.Model.PropertyType.ViewFilter:
                            {
                                var viewFilterView = new ProjectViewFiltersView(owner);
                                using (var viewFilterViewModel = ProjectViewFiltersViewModel.Create(this.Context, selectedPropertyItems, viewFilterView))
                                {
                                    viewFilterViewModel.AssociatedWindow = viewFilterView;
                                    viewFilterView.DataContext = viewFilterViewModel;
                                    viewFilterView.ShowDialog();
                                    viewFilterView.DataContext = null;
                                }
                                break;
                            }
                        case MelreNix.Model.PropertyType.SharedParameter:
                            {
                                // The shared parameter window is told whether the main document is
                                // a family document. A missing manager, wrapper or document counts
                                // as not a family document.
                                var sharedParameterView = new ProjectSharedParametersView(owner, this.Context?.GuardianPropertyManager?.MainDocumentWrapper?.GetRevitDocument()?.IsFamilyDocument == true);
                                // Shared parameters are narrowed further to items GlobalSync
                                // accepts as syncable before the preview view model is built.
                                var filtered_selection = selectedPropertyItems.Where(x => GlobalSync.IsSyncablePropertyItem(x)).ToList();
                                using (var sharedParametersSourcePropertyDefinitionsViewModel = ProjectSharedParametersViewModel.Create(this.Context, filtered_selection, sharedParameterView))
                                {
                                    sharedParametersSourcePropertyDefinitionsViewModel.AssociatedWindow = sharedParameterView;
                                    sharedParameterView.DataContext = sharedParametersSourcePropertyDefinitionsViewModel;
                                    sharedParameterView.ShowDialog();
                                    sharedParameterView.DataContext = null;
                                }
                                break;
                            }
                    }
                }
            }
        }
        #endregion


        /// <summary>
        /// Returns the selected IPropertyItems of the selected type whose UPI type is a Revit
        /// Element. For line styles an item whose UPI type is a Category is accepted as well. The
        /// query is deferred and is evaluated against the selection at the time it is enumerated.
        /// </summary>
        public IEnumerable<IPropertyItem> GetPreviewElements()
        {
            return SelectedElements.Where(x => x.IsPayloadAsIPropertyItem).Select(x => x.PayloadAsIPropertyItem).
                Where(x => x.PropertyType == SelectedPropertyType && (x.UPI.Type.Is(typeof(Element)) == true ||
                (SelectedPropertyType == MelreNix.Model.PropertyType.LineStyle && x.UPI.Type.Is(typeof(Category)) == true)));
        }

        /// <summary>
        /// Clearing the cache makes the next GetFamilies call rebuild the list for the newly
        /// selected document.
        /// </summary>
        private void HanleSelectedDocumentChanged()
        {
            // Handle Selected Model Change
            familyList = null;
            ReevaluateMappingState();
        }

        public void RemoveAllOneTimeMappings(bool invalidateAndRefreshIfDirty)
        {

        }

        /// <summary>
        /// Returns false, and the constructor then skips its second phase, when MultiContext is
        /// null, when no context has items, or when any context reports that the incoming operation
        /// was cancelled. SelectedContext is assigned before the emptiness check, so with no items
        /// it becomes null. Two or more contexts with items switch on MultipleProjectContext.
        /// </summary>
        private bool PrepareMasterContentContext()
        {
            if (MultiContext == null)
            {
                return false;
            }

            SelectedContext = MultiContext_WithItems.FirstOrDefault();

            if (!MultiContext_WithItems.Any())
            {
                return false;
            }

            // The cancellation check covers every context, including those without items.
            if (MultiContext.Any(x => x.InvocationContext.IsIncomingCancelled))
            {
                return false;
            }
            else
            {
                // flip to multiple to initialize UI appearance for MultiProject scenario
                int nonEmptyContextCount = MultiContext_WithItems.Count();
                if (nonEmptyContextCount > 1)
                {
                    MultipleProjectContext = true;
                }
                else if (MultiContext_WithItems.FirstOrDefault() == null)
                {
                    return false;
                }
            }

            foreach (var newDocContext in MultiContext_WithItems)
            {
                // Each type group of each primary visual tree is expanded by the smart-expand
                // routine before the window shows it.
                if (newDocContext.GuardianPropertyManager.VisualTreePrimary.Dependencies?.Any() == true)
                {
                    foreach (var typeGroupItem in newDocContext.GuardianPropertyManager.VisualTreePrimary.Dependencies)
                    {
                        PropertyHierarchyItem.OrganizeItems_smartExpand(typeGroupItem, true, true, true);
                    }
                }
            }

            foreach (var newDocContext in MultiContext_WithItems)
            {
                // Unsubscribing first makes a repeated call leave exactly one subscription per
                // manager.
                newDocContext.GuardianPropertyManager.PropertyChanged -= DocLoader_PropertyChanged;
                newDocContext.GuardianPropertyManager.PropertyChanged += DocLoader_PropertyChanged;
            }

            if (MultipleProjectContext)
            {
                // For several projects, image refresh runs on a background task after a 200 ms
                // pause; this method does not wait for it.
                Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.Sleep(200);
                    this.SyncImages();
                });
            }
            return true;
        }

        /// <summary>
        /// Reacts only when the sender is a PropertyExplorerContext and the property name is
        /// exactly "HasTransitiveMapping". It then refreshes the two properties that depend on
        /// transitive mapping.
        /// </summary>
        private void DocLoader_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is PropertyExplorerContext)
            {
                if (e.PropertyName == "HasTransitiveMapping")
                {
                    RefreshProperty(nameof(this.CurrentDocHasTransitivieMapping));
                    RefreshProperty(nameof(this.CanToggleShowMoreLess));
                }
            }
        }

        /// <summary>
        /// Asks every context's manager to raise a change for Image. Null contexts are skipped
        /// through optional access, but a null manager is not.
        /// </summary>
        private void SyncImages()
        {
            foreach (var item in MultiContext)
            {
                item?.GuardianPropertyManager.RefreshProperty(nameof(RevitEntity.Image));
            }
        }

        /// <summary>
        /// Folds the interaction mode of every context with items through
        /// GetMostPublicInteractionMode, starting from Silent. With no contexts the result stays
        /// Silent.
        /// </summary>
        private MelreNix.Model.GuardianInteractionMode GetHighestInteractionMode()
        {
            var highestInteractionMode = MelreNix.Model.GuardianInteractionMode.Silent;
            if (MultiContext_WithItems != null)
            {
                foreach (var item in MultiContext_WithItems)
                {
                    highestInteractionMode = WorkspaceTransactionInfo.GetMostPublicInteractionMode(highestInteractionMode, item.InvocationContext.InteractionMode);
                }
            }
            return highestInteractionMode;
        }

        /// <summary>
        /// Chooses how the loader continues. Silent or Readonly shows the quick task dialog when
        /// storage has a transaction that asks for the cleanup dialog; otherwise it goes straight
        /// to the full window. Any other mode runs cleanup at once. A Close result asks for
        /// confirmation and either starts the choice again or finishes without cleanup. A result
        /// that matches none of the three cases does nothing.
        /// </summary>
        private void FireUpTaskDialog(SoapStorage storage)
        {
            TaskDialogResult dialogResult;
            var interaxtionMode = GetHighestInteractionMode();
            bool transactionTosHowCleanupDialog = storage.HasTransactionToShowCleanupDialog;
            if (interaxtionMode == MelreNix.Model.GuardianInteractionMode.Silent || interaxtionMode == MelreNix.Model.GuardianInteractionMode.Readonly)
            {
                if (transactionTosHowCleanupDialog)
                {
                    var taskDialogViewModel = new LoadIntersepterQuickProcessTaskDialogViewModel(MultipleProjectContext);
                    var taskDialogView = new LoadIntersepterQuickProcessTaskDialog(this.AssociatedWindow?.GetWindow());
                    taskDialogView.DataContext = taskDialogViewModel;
                    taskDialogViewModel.AssociatedWindow = taskDialogView;
                    taskDialogView.ShowDialog();
                    dialogResult = taskDialogViewModel.Result;
                }
                else
                {
                    // No pending cleanup-dialog transaction: behave as if the user had chosen the
                    // second command link, the full review window.
                    dialogResult = TaskDialogResult.CommandLink2;
                }
            }
            else
            {
                // Modes other than Silent and Readonly skip both dialogs and run the cleanup right
                // away.
                dialogResult = TaskDialogResult.CommandLink1;
            }

            if (dialogResult == TaskDialogResult.CommandLink1)
            {
                // Every change set of every intercepted document is marked as having had the
                // interceptor UI presented before processing starts.
                storage.InterceptedDocumentStorage.ForEach(x => x.InterceptedDocumentChangeEvents.ForEach(y => y.EventChangeset.WasGuardianInterceptorUIPresented = true));
                CleanupContent();
            }
            else if (dialogResult == TaskDialogResult.CommandLink2)
            {
                storage.InterceptedDocumentStorage.ForEach(x => x.InterceptedDocumentChangeEvents.ForEach(y => y.EventChangeset.WasGuardianInterceptorUIPresented = true));
                // The view receives AreDistinctiveNumberFamilies when it is built, and
                // AssociatedWindow is set before sync info loading starts, because
                // PopulateSyncInfoAsync falls back on that window.
                IntersepterView = new LoadIntersepterView(null, AreDistinctiveNumberFamilies);
                var workspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;
                foreach (var item in MultiContext_WithItems)
                {
                    var existingSyncedGuids = item.DocumentEntityManager.FillPatterns_InScope.Select(x => x.SyncCookieGuid).Where(x => !string.IsNullOrEmpty(x)).Distinct().ToList();
                }

                AssociatedWindow = IntersepterView;
                IntersepterView.DataContext = this;
                // Sync info loading starts without being awaited and continues while the modal
                // window is open.
                PopulateSyncInfoAsync(IntersepterView).ConfigureAwait(false);
                IntersepterView.ShowDialog();
                // Detaching the DataContext after the modal window closes releases the view model
                // from the view's bindings.
                IntersepterView.DataContext = null;
            }
            else if (dialogResult == TaskDialogResult.Close)
            {
                // On close, present a dialog to support choosing the choice again or proceeding without clean up.
                if (MessageBox.Show(Properties.Resources.ContentLoader_ClosingWarning, Properties.Resources.ContentLoader_View_Title, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) != MessageBoxResult.Yes)
                {
                    // Declining re-enters this method and shows the same choice again; each
                    // further refusal adds one nested call.
                    FireUpTaskDialog(storage);
                }
                else
                {
                    // Choosing to go on without cleanup still records the entity info for
                    // analytics.
                    UpdateEnityInfoForAnalytics(false);

                    // Workspace info is fetched once and reused for each context below.
                    var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();

                    foreach (var context in this.MultiContext_WithItems)
                    {
                        // A context takes part only when the sync settings for its document
                        // explicitly enable automatic sync relationships.
                        var isAutomaticallySetSyncRelationships = SoapCommonUtils.GetApplicableSyncSettings(context.GuardianPropertyManager.MainDocumentWrapper.GetRevitDocument(), workspaceInfo)?.IsAutomaticallySetSyncRelationships == true;
                        if (isAutomaticallySetSyncRelationships)
                        {
                            // Only in-scope fill patterns that pass EnsureIsValidItem and still
                            // have no sync cookie for the current workspace are sent to the
                            // automatic relation step.
                            CloudPropertyHelper.AutomaticallySetSyncRelationForIdenticals_withTran(context.GuardianPropertyManager.MainDocumentWrapper.GetRevitDocument(), workspaceInfo, context.DocumentEntityManager.FillPatterns_InScope.Where(x => x.EnsureIsValidItem() && string.IsNullOrEmpty(x.EnsureSyncCookieGuid(workspaceInfo?.WorkspaceGuid))).ToList(), context.GuardianPropertyManager);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works on Context only, not on each entry of MultiContext. Preview image loading for fill
        /// and line patterns is started in batches of 8 and is not awaited. The sync info for the
        /// six in-scope collections is then filled one collection after another. Because of
        /// ConfigureAwait(false), the steps after the first await may continue off the UI thread.
        /// </summary>
        private async Task PopulateSyncInfoAsync(Window ownerWindow)
        {
            Soap.Utils.AsyncUtils.ProcessInBatches(this.Context.DocumentEntityManager.FillPatterns_InScope.Union(this.Context.DocumentEntityManager.LinePatterns_InScope), p => (p as RevitEntity)?.getPreviewImageWideAsync(), 8).ConfigureAwait(false);
            var workspaceGuid = Soap.Revit.Applications.RevitSessionLocal.Instance.FetchWorkspaceInfo().WorkspaceGuid;
            var wnd = ownerWindow ?? this.AssociatedWindow.GetWindow();
            await ProjectFillPatternViewModel.PopulateSyncInfoForAllElementsAsync(this.SyncDataProvider, this.Context.DocumentEntityManager.FillPatterns_InScope).ConfigureAwait(false);
            await ProjectLinePatternViewModel.PopulateSyncInfoForAllElementsAsync(this.SyncDataProvider, this.Context.DocumentEntityManager.LinePatterns_InScope).ConfigureAwait(false);
            await GuardianPropertyOperations.PopulateSyncInfoForAllElementsAsync(this.SyncDataProvider, this.Context.DocumentEntityManager.SystemFamilies_InScope).ConfigureAwait(false);
            await GuardianPropertyOperations.PopulateSyncInfoForAllElementsAsync(this.SyncDataProvider, this.Context.DocumentEntityManager.LineStyle_InScope).ConfigureAwait(false);
            await GuardianPropertyOperations.PopulateSyncInfoForAllElementsAsync(this.SyncDataProvider, this.Context.DocumentEntityManager.ViewFilter_InScope).ConfigureAwait(false);
            await GuardianPropertyOperations.PopulateSyncInfoForAllElementsAsync(this.SyncDataProvider, this.Context.DocumentEntityManager.SharedParameter_InScope).ConfigureAwait(false);
        }

        /// <summary>
        /// Analytics are recorded first. Unregistering the events then stops a closed window's view
        /// model from reacting to later mapping changes.
        /// </summary>
        public override void HandleViewClosing()
        {
            UpdateEnityInfoForAnalytics(false); // Capture how the user left the Product Loader
            UnregisterAllDocumentLoaderEvents();
        }

        /// <summary>
        /// Rename is offered only for exactly one selected item whose payload is an IPropertyItem
        /// with a UPI, that is not mapped and whose CanBeRenamed returns true.
        /// </summary>
        private bool CanRenameItem()
        {
            if (SelectedElements == null) return false;
            if (SelectedElements.Count != 1) return false;
            var item = SelectedElements.ElementAtOrDefault(0).Payload as IPropertyItem;
            if (item == null) return false;
            if (item.UPI == null) return false;
            if (item.IsMapped) return false;
            if (!item.CanBeRenamed()) return false;
            return true;
        }

        #region Rename

        private void RenameItem(object obj)
        {
            RenameItem();
        }

        private void RenameItem()
        {
            RenameItem(SelectedElements, Context, this.AssociatedWindow);
        }

        /// <summary>
        /// Static so that other explorers can share it. SelectedElements must contain at least one
        /// element, because the first one is dereferenced directly. After the rename dialog, if
        /// another element already has the new name, the user may map the item onto that element;
        /// otherwise the item is mapped to an identifier that carries the new name.
        /// allowSavedMapping false hides the saved-mapping option.
        /// </summary>
        internal static void RenameItem(IEnumerable<PropertyHierarchyItem> SelectedElements, PropertyExplorerContext selectedContext, IAssociatedWindow parentWindow, bool allowSavedMapping = true)
        {
            var firstItem = SelectedElements.FirstOrDefault();
            var originalCaption = firstItem.Payload?.Caption;
            var item = firstItem.PayloadAsIPropertyItem;
            // Needs a non-blank caption, a payload that can be renamed and an IPropertyItem
            // payload; otherwise nothing happens.
            if (!string.IsNullOrWhiteSpace(originalCaption) && firstItem.Payload.CanBeRenamed() && item != null)
            {
                // The saved-mapping option is offered only when mapping interaction is not
                // Readonly, the caller allows it and the session mapping configs are not locked
                // for the current project admin.
                var dialog = new RenameViewModel(item, originalCaption, (selectedContext?.InvocationContext.InteractionMode_Mapping != MelreNix.Model.GuardianInteractionMode.Readonly && allowSavedMapping && selectedContext?.GuardianPropertyManager?.SessionMappingSet?.AreMappingConfigsLockedForCurrentProjectAdmin() != true), parentWindow?.GetWindow());
                var newName = dialog.NewName;
                // A cancelled dialog, a blank new name or a missing context ends the rename
                // without changes.
                if (dialog.DialogResult && !String.IsNullOrWhiteSpace(newName) && selectedContext is not null)
                {
                    // False only for a saved-mapping request in Silent mode. For example,
                    // CreateSavedMapping true in Silent creates a saved mapping, while the same
                    // request in any other mode still creates a one-time mapping.
                    var allowTransientMapping = !(dialog.CreateSavedMapping && selectedContext.InvocationContext.InteractionMode == MelreNix.Model.GuardianInteractionMode.Silent);
                    if (item != null)
                    {
                        // The identifier keeps the item's type but takes the new name. Dropping
                        // the element id makes the document lookup below match by name only.
                        var updatedPropertyId = item.UPI.AsPropertyIdentifierWithItemElementId();
                        updatedPropertyId.ItemElementId = null; // reset ID
                        updatedPropertyId.ItemName = newName;
                        var rvtElement = item.GetMatchingElementFromDocument(selectedContext.GuardianPropertyManager.MainDocumentWrapper, updatedPropertyId, true, true, out int count, selectedContext.DocumentEntityManager, false);

                        // Elements and categories are compared by their ElementId and cloud
                        // properties by their GUID. Any other result leaves the wrapper null.
                        IPropertyIdWrapper idWrapper = null;
                        if (rvtElement is Element rvtElementCasted)
                        {
                            idWrapper = new ElementIdWrapper(rvtElementCasted.Id);
                        }
                        else if (rvtElement is Category rvtCategoryCasted)
                        {
                            idWrapper = new ElementIdWrapper(rvtCategoryCasted.Id);
                        }
                        else if (rvtElement is CloudProperty cloudPropertyCasted)
                        {
                            idWrapper = new ElementIdWrapper(cloudPropertyCasted.CloudPropertyGuid);
                        }

                        // Rename current element if there is no other element present with new name otherwise create a mapping to to existing item
                        if (rvtElement != null && ElementIdWrapper.AreSame(item.UniversalPropertyInfo.ElementIdWrapper, idWrapper) == false)
                        {
                            // Answering no leaves the item unchanged. Answering yes maps the item
                            // onto the element that already carries the new name.
                            var result = MessageDialogs.MessageDialog.ShowYesNoDialog(string.Format(Properties.Resources.ContentLoader_RenameElement_ElementWithNewNameExists, newName, originalCaption), MessageDialogs.MessageDialogStyle.Question);
                            var propertyIdentifier = PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(rvtElement, item.PropertyType);
                            if (result == true)
                            {
                                item.CreateMappingTo(selectedContext.GuardianPropertyManager, propertyIdentifier, createOneTimeMapping: allowTransientMapping, iscalledFromUserAction: true, ownerWindow: parentWindow?.GetWindow(), skipIfMappingConflict: false);
                            }
                        }
                        else
                        {
                            // Reached when no element has the new name or the match is the item
                            // itself, so the mapping records a rename to the new name.
                            item.CreateMappingByPropertyIdentifier(selectedContext.GuardianPropertyManager, updatedPropertyId, createOneTimeMapping: allowTransientMapping, iscalledFromUserAction: true, ownerWindow: parentWindow?.GetWindow(), skipIfMappingConflict: false);
                        }

                        // The user-rename flag is set whenever the item ends up with mapping info,
                        // and descriptions are refreshed in every case.
                        if (item?.MappingContainer?.MappingInfo is not null)
                        {
                            item.MappingContainer.MappingInfo.IsRenamedByUser = true;
                        }
                        item.RefreshDescriptionProperties();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// SelectedElements must not be null. The payloads must first be mappable together within
        /// the selected document; then every IPropertyItem among them must pass
        /// AreAllNonRestrictedMapping.
        /// </summary>
        private bool CanMap()
        {
            var itemList = SelectedElements.ToList();
            if (MappingHelper.CanBeMappedTogether(itemList?.Select(x => x.Payload)?.ToList(), SelectedContext?.DocumentEntityManager?.DocumentWrapper))
            {
                return AreAllNonRestrictedMapping(itemList.Where(x => x.IsPayloadAsIPropertyItem).Select(x => x.PayloadAsIPropertyItem));
            }
            return false;
        }

        /// <summary>
        /// Returns false at the first entity that is not valid for mapping. An exception from the
        /// validity check is logged and that entity is passed over, so it does not block mapping.
        /// An empty sequence gives true.
        /// </summary>
        internal static bool AreAllNonRestrictedMapping(IEnumerable<IPropertyItem> interseptedEntities)
        {
            foreach (var entity in interseptedEntities)
            {
                try
                {
                    // Ignore Revit originated items as well, visual tree must show all capabilities related to them.
                    bool isValid = MappingHelper.IsValidForMapping(entity, false, false);
                    if (!isValid)
                        return false;
                }
                catch (System.Exception ex)
                {
                    DiagnosticLogging.Instance.LogException(ex, PropertyContainer.Create("local: item.Caption", entity?.Caption).SetDevAlert("IsValidForMapping failed"));
                }
            }
            return true;
        }

        #region Mapping

        private void Mapping(object obj)
        {
            Mapping();
        }

        /// <summary>
        /// Opens the mapping node view for the selected property items of the selected context.
        /// Family mode is passed as true when any selected item's UPI type is a Revit Family.
        /// Afterwards each selected item propagates its state to its parents.
        /// </summary>
        private void Mapping()
        {
            var selectedContext = SelectedContext;
            var choice = false;
            var selectedItems = SelectedElements.Where(x => x.IsPayloadAsIPropertyItem).Select(x => x.PayloadAsIPropertyItem);
            // selectedItems is a deferred query; it is enumerated here, inside the
            // MapNodeViewModel call and again for propagation.
            if (selectedItems.Where(x => x.UPI.Type.Is(typeof(Family))).Any())
            {
                choice = true;
            }

            var trackingView = new Soap.LoadIntersepter.Mappings.MapNodeViewModel(selectedContext, selectedItems, this.AssociatedWindow, false, !IsForIncoming, this.SyncDataProvider, true, IsForIncoming, choice, false, false, SearchText);
            var patternItem = selectedItems?.ToList();
            patternItem?.ForEach(x => x.PropagateToParents());
        }

        /// <summary>
        /// Allowed only in Silent interaction mode, for a first mapped selected item whose mapping
        /// is not an existing unchanged one, and only while mapping configs are not locked for the
        /// project admin.
        /// </summary>
        private bool CanToggleOneTimeMapping()
        {
            if (SelectedContext?.InvocationContext?.InteractionMode != MelreNix.Model.GuardianInteractionMode.Silent)
            {
                return false;
            }

            // Called from inside the enablement check so that a bound view of the first item's
            // one-time state is refreshed whenever command state is queried.
            RefreshProperty(nameof(IsFirstSelectedElementOneTimeMapping));
            return (GetFirstSelectedEntityWithMapping() is { IsExistingAndUnchangedMapping: false }) && !IsMappingConfigLockedForCurrentProjectAdmin;
        }

        /// <summary>
        /// True when any selected payload allows its mapping to be removed; a null selection gives
        /// false.
        /// </summary>
        private bool CanRemoveMapping()
        {
            return SelectedElements?.Any(x => x.Payload.CanMappingBeRemoved) == true;
        }

        private bool CanToggleCleanup(object arg)
        {
            return true;
        }

        /// <summary>
        /// Toggles cleanup for the clicked item. When that item is one of the selected shared
        /// parameters, the toggle spreads to every selected shared parameter with the same action
        /// type that can toggle cleanup. Nothing happens unless the item has a mapping container
        /// and the selection is not empty.
        /// </summary>
        private void ToggleCleanup(object obj)
        {
            var item = obj as IPropertyItem;
            var mappingContainer = item?.MappingContainer;
            if (mappingContainer != null)
            {
                // Direction passed on to the transitive-effect check: 1 when the current action
                // type is 0, otherwise 0.
                var isCreatingMappingFlag = mappingContainer.MappingInfo.ActionType == 0 ? 1 : 0;
                if (SelectedElements?.Any() == true)
                {
                    // Collects the payloads of selected shared parameters; the clicked item's
                    // membership in this list decides between a single-item and a group toggle.
                    var sharedParamsItems = SelectedElements.Where(x => x.Payload != null && x.Payload.PropertyType == MelreNix.Model.PropertyType.SharedParameter).Select(y => y.Payload as IPropertyItem)?.ToList();
                    List<IPropertyItem> toggleCleanupCandidates = null;
                    if (sharedParamsItems == null || !sharedParamsItems.Contains(item))
                        toggleCleanupCandidates = new List<IPropertyItem> { item };
                    else
                        toggleCleanupCandidates = sharedParamsItems
                           .Where(x => x?.MappingContainer?.MappingInfo?.ActionType == mappingContainer.MappingInfo.ActionType && x.CanToggleCleanup).ToList();

                    if (toggleCleanupCandidates != null && toggleCleanupCandidates.Any())
                    {
                        // One confirmation covers the whole group. It is asked when any candidate
                        // has action type 0 and a parameter data type outside the string, URL,
                        // cost-per-area, material, image and multiline-text specs. A number
                        // parameter with action type 0 therefore prompts, a text parameter does
                        // not, and answering no returns before any candidate is touched.
                        if (toggleCleanupCandidates.Any(x =>
                                {
                                    var parameterType = x.GuardianPropertyRepresentation?.ParameterDetails?.GuardianParameterDefinition?.DataType;
                                    int? isCreatingFlag = x.MappingContainer?.MappingInfo?.ActionType == 0 ? 1 : 0;
                                    bool result = false;
                                    // A null DataType never asks for confirmation.
                                    if (isCreatingFlag == 1 && parameterType != null && !parameterType.Contains(@"autodesk.spec:spec.string")
                                                                && !parameterType.Contains(@"autodesk.spec.string:url")
                                                                && !parameterType.Contains(@"autodesk.spec.aec:costPerArea")
                                                                && !parameterType.Contains(@"autodesk.spec.aec:material")
                                                                && !parameterType.Contains(@"autodesk.spec.reference:image")
                                                                && !parameterType.Contains(@"autodesk.spec.aec:multilineText"))
                                    {
                                        result = true;
                                    }
                                    return result;
                                })
                            && !MessageDialog.ShowYesNoDialog(Properties.Resources.ContentLoader_SharedParameter_Remove_Confirmation, MessageDialogStyle.Warning)
                         )
                        {
                            return;
                        }

                        // Each candidate asks its own transitive-effect confirmation. Only an
                        // accepted one has its user-rename flag cleared, but descriptions are
                        // refreshed for all.
                        foreach (var candidate in toggleCleanupCandidates)
                        {
                            var candidateMC = candidate?.MappingContainer;
                            if (candidateMC != null)
                            {
                                // The check covers one candidate at a time and uses the
                                // candidate's own one-time flag together with the direction
                                // computed from the clicked item.
                                if (MappingHelper.PresentAndConfirmIfTransitiveEffectIsAcceptable(Context.GuardianPropertyManager, ListUtils.New(candidate), oneway: candidateMC.MappingInfo?.IsOneTimeMapping == true, direction: isCreatingMappingFlag, owner: this.AssociatedWindow?.GetWindow()))
                                {
                                    if (candidate?.MappingContainer?.MappingInfo is not null)
                                        candidate.MappingContainer.MappingInfo.IsRenamedByUser = false;
                                }

                                candidate.RefreshDescriptionProperties();
                                candidateMC.RefreshProperty(nameof(candidateMC.DestinationPropertyDescription));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Command entry that ignores its parameter.
        /// </summary>
        private void ToggleOneTimeMapping(object obj)
        {
            ToggleOneTimeMapping();
        }

        /// <summary>
        /// Inverts the first mapped selected item's one-time state and applies the result to all
        /// selected items whose mapping is not existing and unchanged. For example, when the first
        /// item is one-time, every eligible item becomes permanent, even items that were already
        /// permanent. With no mapped item selected, only the refresh runs.
        /// </summary>
        private void ToggleOneTimeMapping()
        {
            if (SelectedElements == null)
                return;

            if (IsFirstSelectedElementOneTimeMapping != null)
            {
                bool newState = !(bool)IsFirstSelectedElementOneTimeMapping;
                foreach (var mappable in SelectedElements.Where(x => x.IsPayloadAsIPropertyItem))
                {
                    var payload = mappable.PayloadAsIPropertyItem;
                    if (!payload.IsExistingAndUnchangedMapping)
                    {
                        var mappingContainer = payload?.MappingContainer;
                        if (mappingContainer != null)
                        {
                            mappingContainer.IsOneTimeMapping = newState;
                        }
                    }
                }
            }
            RefreshProperty(nameof(IsFirstSelectedElementOneTimeMapping)); // CanExecuteChanged not firing
        }

        /// <summary>
        /// Command entry that ignores its parameter.
        /// </summary>
        private void RemoveMapping(object obj)
        {
            RemoveMapping();
        }

        /// <summary>
        /// Mapping removal goes through StandardPropertyExplorerBehavior for the selected property
        /// items; afterwards the mapped-only filter is corrected so that the view does not end up
        /// empty.
        /// </summary>
        private void RemoveMapping()
        {
            StandardPropertyExplorerBehavior.RemoveMapping(Context, SelectedElements_castedIPropertyItems, this.AssociatedWindow);
            RemoveMappedFilterFromRemoveMappingButton();
        }

        /// <summary>
        /// Acts only while the mapped-only filter is on. Mapped items are looked for across all
        /// property items of Context, not just the visible ones. While any remain the view is
        /// refiltered; once none remain the filter is switched off and the selection cleared.
        /// </summary>
        private void RemoveMappedFilterFromRemoveMappingButton()
        {
            // when the view is the view that has been filtered for mapped items; while removing mapping - swtich to reset filter -> will avoid confusion that items are gone
            if (FilterForMappedEntities)
            {
                var candidateCount = Context.DocumentEntityManager.GetAllPropertyItems()?.Where(x => x.IsMapped)?.Any();
                if (candidateCount == true)
                {
                    FilterContent();
                }
                else
                {
                    FilterForMappedElements(); // remove filter
                    ClearSelection(); // clear selection since the items are now gone.
                }
            }
        }

        #endregion

        #region Cleanup Issue(s)

        #region Ordering
        /// <summary>
        /// Static helper that sorts, when asked, and expands the visual tree of every concrete type
        /// group under the given root. Entries that are not concrete groups, or have no visual
        /// tree, are passed over. Any exception ends the walk silently, and a null root does
        /// nothing.
        /// </summary>
        internal static void ExpandAll(IPropertyTreeRoot bucket, bool sortNodes)
        {
            try
            {
                if (bucket == null) return;
                for (int i = 0; i < bucket.Dependencies.Count; i++)
                {
                    var item = bucket.Dependencies[i] as IConcretePropertyTypeGroupItem;
                    var visualTree = item?.VisualTree;
                    if (visualTree != null)
                    {
                        PropertyHierarchyItem.OrganizeItems(visualTree, sortNodes, true, false, false);
                    }
                }
            }
            catch
            {
                // not important
            }
        }

        /// <summary>
        /// Same walk as ExpandAll, but the caller decides whether the trees are expanded or
        /// collapsed.
        /// </summary>
        internal static void OrganizeAllItems(IPropertyTreeRoot bucket, bool expand, bool sortNodes)
        {
            try
            {
                if (bucket == null) return;
                for (int i = 0; i < bucket.Dependencies.Count; i++)
                {
                    var item = bucket.Dependencies[i] as IConcretePropertyTypeGroupItem;
                    var visualTree = item?.VisualTree;
                    if (visualTree != null)
                    {
                        PropertyHierarchyItem.OrganizeItems(visualTree, sortNodes, expand, false, false);
                    }
                }
            }
            catch
            {
                // not important
            }
        }

        #endregion


        /// <summary>
        /// Checks or unchecks one hierarchy node. Mapping reevaluation and rename-candidate
        /// reassessment are both suspended during the check, so the mapping changes it causes do
        /// not start a reevaluation each; one reevaluation runs at the end. A non-node parameter is
        /// ignored.
        /// </summary>
        private void CheckItem(object obj)
        {
            var node = obj as PropertyHierarchyItem;
            if (node != null)
            {
                var explorerContext = node.Payload?.Context;
                bool doEnd = false;
                try
                {
                    SuspendReevaluateMappingState = true;
                    // doEnd is true only when this call actually started the suspension, so the
                    // finally block ends only a suspension it owns.
                    doEnd = explorerContext?.GuardianPropertyManager?.BeginSuspension_ReassessRenameCandidates() == true;
                    StandardPropertyExplorerBehavior.CheckItem(Context.GuardianPropertyManager, node, SelectedElements, this.AssociatedWindow);
                    RemoveMappedFilterFromRemoveMappingButton();
                }
                finally
                {
                    // This mode can be activated if ALL Root nodes are checked. In that case - turn it off after they are no longer selected.
                    if (doEnd)
                    {
                        explorerContext?.GuardianPropertyManager?.EndSuspension_ReassessRenameCandidates();
                    }
                    SuspendReevaluateMappingState = false;
                    ReevaluateMappingState();
                }
            }
        }

        #region FilteringContent

        /// <summary>
        /// Null when there is no associated window or that window is not a LoadIntersepterView.
        /// </summary>
        LoadIntersepterView View => this.AssociatedWindow?.GetWindow() as LoadIntersepterView;

        /// <summary>
        /// Turns off the mapped-only and non-deletable filters and clears the view's family
        /// selection before refiltering. Search, unused and duplicate filters are left as they are.
        /// </summary>
        private void ClearAllContentFilters()
        {
            FilterForMappedEntities = false;
            FilterNonDeletableElements = false;
            View?.ClearFamilySelection();
            FilterContent();
        }

        /// <summary>
        /// The mapped-parents flag is read when the filter function is built, so the function keeps
        /// the value the flag had at that moment.
        /// </summary>
        public override Func<global::Soap.GuardianPropertyContract.IPropertyBaseItem, bool> GetSearchTextFilterFunction()
        {
            var wordsToSearch = SearchText;
            return StandardPropertyExplorerBehavior.GetSearchTextFilterFunction(wordsToSearch, Context?.GuardianPropertyManager?.VisualTreePrimary?.DisplayContext?.AllowMappedParents == true);
        }

        /// <summary>
        /// Builds a leaf predicate and a parent predicate from every active filter. Each leaf
        /// predicate tests items without dependencies and passes groups through; each parent
        /// predicate tests items with dependencies and rejects leaves. An item is shown only when
        /// every active filter accepts it. An item with null Dependencies counts as a group in the
        /// leaf predicates and is rejected by the parent predicates. A removable tag is built for
        /// each active filter.
        /// </summary>
        public override void FilterContent(bool clearContent = true)
        {
            var selectedFamilies = GetSelectedFamiliesCasted();

            var isAnyFilterSelected_byFamily = selectedFamilies.Count() > 0;
            var isAnyFilterSelected_bySearch = !string.IsNullOrEmpty(SearchText);
            var displayContext = Context.GuardianPropertyManager.VisualTreePrimary.DisplayContext;

            List<TaggbleItem> filterTags = new List<TaggbleItem>();

            Func<IPropertyBaseItem, bool> filterForMappingFunc = (x) => { return true; };
            Func<IPropertyBaseItem, bool> changesetFilterFunc = (x) => true;
            Func<IPropertyBaseItem, bool> nonDeletableFilterFunc = (x) => true;
            Func<IPropertyBaseItem, bool> searchFilterFunction = (x) => true;
            Func<IPropertyBaseItem, bool> filterForUnusedFunc = (x) => true;
            Func<IPropertyBaseItem, bool> filterForDuplicateFunc = (x) => true;
            Func<IPropertyBaseItem, bool> changesetFilterFunc_parent = (x) => true;
            Func<IPropertyBaseItem, bool> filterForMappingFunc_parent = (x) => true;
            Func<IPropertyBaseItem, bool> filterForUnusedFunc_parent = (x) => true;
            Func<IPropertyBaseItem, bool> filterForDuplicateFunc_parent = (x) => true;
            Func<IPropertyBaseItem, bool> searchFilterFunction_parent = (x) => true;

            // The leaf and parent predicates are combined only when at least one filter is active;
            // otherwise temporary visibility is reset.
            var flagSelections = isAnyFilterSelected_byFamily || FilterForMappedEntities || FilterNonDeletableElements;
            if (flagSelections ||
                    isAnyFilterSelected_bySearch ||
                    FilterForUnusedEntities ||
                    FilterForDuplicateEntities
                )
            {
                // clearContent false, as CleanupContent passes, keeps the current selection; items
                // that become invisible are still removed from it at the end.
                if (clearContent)
                {
                    ClearSelection();
                }

                if (isAnyFilterSelected_byFamily)
                {
                    filterTags.Add(new TaggbleItem
                    {
                        Caption = Properties.Resources.ContentLoader_Filter_FamilySelection,
                        IsDeletable = true,
                        DeleteAction = () =>
                        {
                            ClearFamilySelection();
                        }
                    });

                    // A leaf passes when any selected family's consumed set contains a relation
                    // whose element info equals the one built from the leaf's element or category
                    // id in the current document.
                    changesetFilterFunc = (x) => { if ((x as IPropertyItem)?.Dependencies?.Count == 0) return selectedFamilies.Any(f => f.FamilyRelationOverview.ConsumedSetUNION_INTEGRATED().RelationResultList.Any(y => RelatedElementInfoEqualityComparer.Instance.Equals(y.RelatedElementInfo, RelatedElementInfo.Create(Context.DocumentEntityManager.DocumentWrapper?.GetRevitDocument(), (x as IMappableItem).GetElementOrCategoryId(), true, null, null, true)))); else return true; };
                    changesetFilterFunc_parent = (x) => { if ((x as IPropertyItem)?.Dependencies?.Count > 0) return selectedFamilies.Any(f => f.FamilyRelationOverview.ConsumedSetUNION_INTEGRATED().RelationResultList.Any(y => RelatedElementInfoEqualityComparer.Instance.Equals(y.RelatedElementInfo, RelatedElementInfo.Create(Context.DocumentEntityManager.DocumentWrapper?.GetRevitDocument(), (x as IMappableItem).GetElementOrCategoryId(), true, null, null, true)))); else return false; };
                }

                if (FilterForMappedEntities)
                {
                    filterTags.Add(new TaggbleItem
                    {
                        Caption = Properties.Resources.ContentLoader_Filter_OnlyMappedProperties,
                        IsDeletable = true,
                        DeleteAction = () =>
                        {
                            FilterForMappedElements();
                        }
                    });

                    // With the mapped-only filter on, an unmapped leaf is hidden, while a group is
                    // judged by the parent predicate on its own IsMapped.
                    filterForMappingFunc = (x) => { if ((x as IPropertyItem)?.Dependencies?.Count == 0) { if ((x as IPropertyItem).IsMapped) return true; else return false; } else return true; };
                    filterForMappingFunc_parent = (x) => { if ((x as IPropertyItem)?.Dependencies?.Count > 0) { return (x as IPropertyItem).IsMapped; } else return false; };
                    // Set before the search function is built further down, so that function sees
                    // the updated mapped-parents flag.
                    displayContext.AllowMappedParents = true;
                }
                else
                {
                    displayContext.AllowMappedParents = false;
                }

                if (FilterNonDeletableElements)
                {
                    filterTags.Add(new TaggbleItem
                    {
                        Caption = Properties.Resources.ContentLoader_Filter_HideSystemProperties,
                        IsDeletable = true,
                        DeleteAction = () =>
                        {
                            FilteroutNonDeletableElements();
                        }
                    });

                    // Applied to every item, leaf or group, and has no parent counterpart.
                    nonDeletableFilterFunc = (x) => !x.IsHardUsed_CannotDelete;
                }

                if (isAnyFilterSelected_bySearch)
                {
                    filterTags.Add(new TaggbleItem
                    {
                        Caption = String.Format(Properties.Resources.ContentLoader_Filter_SearchTerm, SearchText),
                        IsDeletable = true,
                        DeleteAction = () =>
                        {
                            SearchText = String.Empty;
                        }
                    });
                    // Both search functions are built from the current SearchText; the tag's
                    // delete action clears SearchText.
                    searchFilterFunction = GetSearchTextFilterFunction();
                    searchFilterFunction_parent = GetSearchTextFilterFunction_parent();
                }

                if (FilterForUnusedEntities)
                {
                    filterTags.Add(new TaggbleItem
                    {
                        Caption = Properties.Resources.ContentLoader_Filter_OnlyUnusedProperties,
                        IsDeletable = true,
                        DeleteAction = () =>
                        {
                            FilterForUnusedElements();
                        }
                    });
                    // Unused means a usage count of exactly zero. For example, a leaf used once is
                    // hidden, and a group with zero usage passes the parent predicate.
                    filterForUnusedFunc = (x) => { if ((x as IPropertyItem)?.Dependencies?.Count() == 0) { if ((x as IPropertyItem).PropertyUsageCount == 0) return true; else return false; } else return true; };
                    filterForUnusedFunc_parent = (x) => { if ((x as IPropertyItem)?.Dependencies?.Count() > 0) { return (x as IPropertyItem).PropertyUsageCount == 0; }  else return false; };
                }

                if (FilterForDuplicateEntities)
                {
                    filterTags.Add(new TaggbleItem
                    {
                        Caption = Properties.Resources.ContentLoader_Filter_OnlyDuplicateProperties,
                        IsDeletable = true,
                        DeleteAction = () =>
                        {
                            FilterForDuplicateElements();
                        }
                    });
                    // A leaf or group counts as duplicate when its duplicate set has at least one
                    // entry; a null set counts as not duplicate.
                    filterForDuplicateFunc = (x) => { if ((x as IPropertyItem)?.Dependencies?.Count() == 0) { return (x as IPropertyItem).DuplicatePropertyItemSet?.Count > 0; } else return true; };
                    filterForDuplicateFunc_parent = (x) => { if ((x as IPropertyItem)?.Dependencies?.Count() > 0) { return (x as IPropertyItem).DuplicatePropertyItemSet?.Count > 0; } else return false; };

                    displayContext.AllowDuplicateParents = true;
                }
                else
                {
                    displayContext.AllowDuplicateParents = false;
                }

                // Parent predicate: the AND of the mapping, family, search, unused and duplicate
                // parent tests.
                Func<IPropertyBaseItem, bool> filterFunc_parent = (x) =>
                {
                    return filterForMappingFunc_parent(x) && changesetFilterFunc_parent(x) && searchFilterFunction_parent(x) && filterForUnusedFunc_parent(x) && filterForDuplicateFunc_parent(x);
                };

                // Leaf predicate: the AND of all six leaf tests, including the non-deletable test.
                Func<IPropertyBaseItem, bool> filterFunc = (x) =>
                {
                    return filterForMappingFunc(x) && nonDeletableFilterFunc(x) && changesetFilterFunc(x) && searchFilterFunction(x) && filterForUnusedFunc(x) && filterForDuplicateFunc(x);
                };


                // Isolation and reset both act on the selected context's manager, while the
                // predicates read Context and its display context.
                SelectedContext?.GuardianPropertyManager?.IsolateElementsTemporaryByFunc(filterFunc, filterFunc_parent);
            }
            else
            {
                // Items remain selected but hidden. They will be removed unless re-opened.
                SelectedContext?.GuardianPropertyManager?.ResetTemporaryVisiblity();
                // Both parent flags go back to false when no filter is active.
                displayContext.AllowMappedParents = false;
                displayContext.AllowDuplicateParents = false;
            }

            // Assigned in every case; an empty list when no filter is active.
            ActiveFilterInfoList = filterTags;

            SelectedContext?.GuardianPropertyManager?.RefreshHasProperties();
            SelectedContext?.GuardianPropertyManager.PropertyTreeRoot.RefreshProperty("HasVisibleItemsExceptOthers");
            // Snapshotted with ToList before removal, so the selection is not changed while it is
            // being enumerated.
            var invisible_selecredEntities = SelectedElements?.Where(x => !x.IsTreeViewItemVisible);
            invisible_selecredEntities?.ToList()?.ForEach(x => SelectedElements?.Remove(x));
        }
        #endregion


        /// <summary>
        /// Runs the cleanup over every property item that carries a processing payload, either from
        /// the open window or directly from FireUpTaskDialog. Hit testing on the window is off
        /// while it runs and is restored in finally. A validation failure returns early and keeps
        /// the window bound. Success hides the window and finally detaches its DataContext; any
        /// exception is logged and rethrown.
        /// </summary>
        private void CleanupContent()
        {
            bool hideContextAtTheEnd = false;
            try
            {
                if (this.IntersepterView != null)
                { this.IntersepterView.IsHitTestVisible = false; }

                var processingOptions = ProcessingOptions;
                // Family file options are corrected before processing: without family saving both
                // are turned off, otherwise each is turned off on its own when it is not allowed.
                if (IsFamilySavingOptionsAvailable == false)
                {
                    processingOptions.ExportAffectedFamiliesToZip = processingOptions.UpdateFamilyFiles = false;
                }
                else
                {
                    if (!this.IsAllowed_UpdateFamilyFiles)
                        processingOptions.UpdateFamilyFiles = false;
                    if (!this.IsAllowed_ExportAffectedFamiliesToZip)
                        processingOptions.ExportAffectedFamiliesToZip = false;
                }

                if (IntersepterView != null)
                {
                    // Validation covers every context with items. An empty list also fails, so the
                    // warning is shown and nothing is processed.
                    if (!ValidateCheckedTypes(MultiContext_WithItems))
                    {
                        MessageDialog.ShowOKDialog(Properties.Resources.ContentLoader_View_OneFamilyTypeValidation, MessageDialogStyle.Warning);
                        hideContextAtTheEnd = false;
                        return;
                    }

                    // Only a window that is loaded and not yet closed gets DialogResult true and
                    // is hidden, so that processing runs behind it.
                    if (IntersepterView.IsLoaded && !IntersepterView.IsClosed)
                    {
                        IntersepterView.DialogResult = true;
                        IntersepterView.Hide();
                    }
                }

                PropertyProcessingContext PropertyProcessor = PropertyProcessingContextFactory.Create(this.Context);
                // Materialised once; the same list feeds usage scanning, the processor and
                // analytics.
                var mappedElements = Context.DocumentEntityManager.GetAllPropertyItems().Where(x => x.HasProcessingPayload).ToList();
                // An item of a type that the context scans only for transitive mapping is kept for
                // usage scanning only while it is unmapped or its mapping is not a cleanup
                // mapping. Items of other types are always kept, and items without a property type
                // are dropped.
                var usedElements = mappedElements.Where(x => x.PropertyType.HasValue && (this.Context.InvocationContext.Should_OnInit_ScanTransitiveMappingONLY_PropertyType(this.Context.GuardianContext, (MelreNix.Model.PropertyType)x.PropertyType) == false || (!x.IsMapped || ((IMappableItem)x).MappingContainer.IsCleanupMapping == false))).ToList();

                // Usage is ensured for the chosen items before processing, so the processor reads
                // up-to-date usage.
                this.Context.DocumentEntityManager.EnsureUsageForGivenProperties(this.AssociatedWindow?.GetWindow(), false, false, usedElements, Context.ElementRelationStore, Context.DocumentEntityManager, this.Context.InvocationContext, this.Context.UISettings);

                ProcessingResult result = null;
                if (mappedElements?.Any() == true)
                {
                    var title = Properties.Resources.LoadIntersepterManager_Progressbar_Title;
                    // The processor runs inside the progress dialog's action and writes its result
                    // into the captured local. With no item carrying a payload, no dialog is shown
                    // and the result stays null.
                    var progressDialogViewModel = ProgressViewHelper.SetupNewProgressDialog(null, title, Properties.Resources.Common_Initializing_Cleanup, 100, null, true, false, () => { result = PropertyProcessor.Process_ProjectProperties(processingOptions, this.Context.GuardianPropertyManager, mappedElements, true, this.AssociatedWindow?.GetWindow(), true); }, true);

                    // The progress helper is assigned after setup and before the action is
                    // invoked, so the processor can report progress through the options it
                    // receives.
                    processingOptions.ProgressHelper = progressDialogViewModel;
                    progressDialogViewModel.InvokeActionAndShowDialog();
                }

                // The selection is kept while refiltering, because processed items may have left
                // the filtered set.
                FilterContent(clearContent: false);
                {
                    // The changesets of the current context are passed to analytics together with
                    // the document, the project GUID and the processed items.
                    var docManager = Context.DocumentEntityManager;
                    var changesets = Context.InvocationContext.EventChangesetList;
                    Analytics.AnalyticsBuffer.Instance.AssimilateGCChangeset(changesets, docManager.DocumentWrapper.GetRevitDocument(), docManager.ProjectGuid, mappedElements);
                }
                hideContextAtTheEnd = true;
            }
            catch (System.Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
                throw;
            }
            finally
            {
                // Input is always re-enabled. The window's DataContext is dropped only after a
                // successful run, so after an early return or an error the user can keep working
                // in the same window.
                if (IntersepterView != null)
                {
                    IntersepterView.IsHitTestVisible = true;
                    if (hideContextAtTheEnd)
                    {
                        IntersepterView.DataContext = null;
                    }
                }
            }
        }

        #region Reset Mappings

        /// <summary>
        /// Resets mappings with reevaluation suspended, then reevaluates once in finally. While the
        /// mapped-only filter is on, the view is refiltered only when no item with a pending,
        /// changed mapping is left.
        /// </summary>
        private void ResetMappings()
        {
            try
            {
                SuspendReevaluateMappingState = true;
                StandardPropertyExplorerBehavior.ResetMappings(Context);

                // when the view is the view that has been filtered for mapped items
                if (FilterForMappedEntities)
                {
                    var effectedItemsCount = Context.DocumentEntityManager.GetAllPropertyItems()?.Where(x => x.HasProcessingPayload && !x.IsExistingAndUnchangedMapping);
                    if (effectedItemsCount == null || effectedItemsCount.Count() == 0)
                    {
                        FilterContent();
                    }
                }
            }
            finally
            {
                SuspendReevaluateMappingState = false;
                ReevaluateMappingState();
            }
        }

        /// <summary>
        /// Detaches saved mappings of Context without changing any filter.
        /// </summary>
        private void RemoveAllMappings()
        {
            StandardPropertyExplorerBehavior.DetachSavedMappings(Context, true);
        }

        /// <summary>
        /// Detaches saved mappings, then corrects the mapped-only filter. While items with pending
        /// changed mappings remain the view is refiltered; otherwise the filter is switched off.
        /// </summary>
        private void RemoveSavedMapping()
        {
            StandardPropertyExplorerBehavior.DetachSavedMappings(Context, true);

            // when the view is the view that has been filtered for mapped items
            if (FilterForMappedEntities)
            {
                var candidateCount = Context.DocumentEntityManager.GetAllPropertyItems()?.Where(x => x.HasProcessingPayload && !x.IsExistingAndUnchangedMapping);
                if (candidateCount != null && candidateCount.Any())
                {
                    FilterContent();
                }
                else
                {
                    FilterForMappedElements(); // remove filter
                }
            }
        }

        #endregion

        #endregion


        /// <summary>
        /// Null contexts in the list are skipped. A null or empty list fails. The first context
        /// whose system family group fails validation fails the whole check.
        /// </summary>
        internal static bool ValidateCheckedTypes(List<PropertyExplorerContext> multiContext)
        {
            if (multiContext != null && multiContext.Any())
            {
                foreach (var context in multiContext)
                {

                    if (context != null)
                    {
                        if (!ValidateSystemFamilyGroupItem(context.GuardianPropertyManager.PropertyTreeRoot.SystemFamilyTypesGroupItem, context.GuardianPropertyManager.MainDocumentWrapper.GetRevitDocument()))
                            return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Rejects a group in which any family would keep none of its types in the document. For
        /// each family group it counts the element types of that family in the document and
        /// subtracts the listed items that are not allowed. For example, 3 types with 3 not allowed
        /// gives 0 and fails; 3 types with 2 not allowed gives 1 and passes. A family with no types
        /// in the document is not checked.
        /// </summary>
        public static bool ValidateSystemFamilyGroupItem(IConcretePropertyTypeGroupItem systemFamilyTypesGroupItem, Autodesk.Revit.DB.Document mainDocument)
        {
            if (systemFamilyTypesGroupItem != null && systemFamilyTypesGroupItem.HasDependencies)
            {
                var checkedSystemFamilys = systemFamilyTypesGroupItem.GetFlatListOfFamilyParentGroupItems();
                foreach (var checkedSystemFamilyType in checkedSystemFamilys)
                {
                    var familyName = checkedSystemFamilyType.Caption;
                    // Verify against corresponding category
                    var repElementId = (checkedSystemFamilyType.Dependencies.FirstOrDefault(x => x is IPropertyItem) as IPropertyItem)?.UPI.ParentCategoryId;

                    // The category comes from the first IPropertyItem in the group. Without one,
                    // element types of every category are counted by family name.
                    int countOfFamilyTypes;
                    if (repElementId != null)
                    {
                        // The Others group counts every element type in that category regardless
                        // of family name; named groups count only types of their own family.
                        if (String.Equals(familyName, Properties.Resources.ContentLoader_View_Others))
                        {
                            countOfFamilyTypes = new FilteredElementCollector(mainDocument).OfCategoryId(repElementId).WhereElementIsElementType().Count();
                        }
                        else
                        {
                            countOfFamilyTypes = new FilteredElementCollector(mainDocument).OfCategoryId(repElementId).WhereElementIsElementType().Count(x => (x as ElementType).FamilyName == familyName);
                        }
                    }
                    else
                    {
                        countOfFamilyTypes = new FilteredElementCollector(mainDocument).WhereElementIsElementType().Count(x => (x as ElementType).FamilyName == familyName);
                    }

                    // Counted over every IPropertyItem listed in the group, not only over types
                    // found in the document.
                    var notAllowedCount = checkedSystemFamilyType.Dependencies.OfType<IPropertyItem>().Count(x => !x.GetIsAllowed());
                    // countOfFamilyTypes of zero skips the check, so an unknown family never fails
                    // the validation.
                    if (countOfFamilyTypes != 0 && countOfFamilyTypes - notAllowedCount <= 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Rejects a group in which some family has every one of its types not allowed. A family is
        /// tested only when it cannot be resolved or has no more symbols than listed items. For
        /// example, a family with 4 symbols and 4 listed items, all not allowed, fails; with 4
        /// symbols and 2 listed items it is not tested.
        /// </summary>
        public static bool ValidateExternalFamilyGroupItem(IConcretePropertyTypeGroupItem externalFamiliesGroupItem)
        {
            if (externalFamiliesGroupItem != null && externalFamiliesGroupItem.HasDependencies)
            {
                var familyGroupItems = externalFamiliesGroupItem.GetFlatListOfFamilyParentGroupItems();
                foreach (var item in familyGroupItems)
                {
                    if (item != null)
                    {
                        if (item.HasDependencies)
                        {
                            foreach (SoapElementBase checkedExternalFamilyType in item.Dependencies)
                            {
                                var family = (checkedExternalFamilyType as IPropertyItem).GetRevitElement() as Family;
                                // Comparing symbol count with the number of listed items limits
                                // the test to families whose types are all listed.
                                if (family == null || family.GetFamilySymbolIds().Count <= checkedExternalFamilyType.Dependencies.Count)
                                {
                                    if (checkedExternalFamilyType != null && checkedExternalFamilyType.HasDependencies)
                                    {
                                        if (checkedExternalFamilyType.Dependencies.OfType<IPropertyItem>().
                                            All(d => d.IsAllowed == false))
                                        {
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


            }
            return true;
        }

        /// <summary>
        /// The default name formats the current time with the invariant culture as year, month and
        /// day followed by hours and minutes without a separator. The dialog offers .zip files only
        /// and asks before overwriting. With an owner window it opens modal to that window.
        /// Cancelling returns null.
        /// </summary>
        public static string GetZipFileLocation(System.Windows.Window ownerWindow)
        {
            var timestamp = DateTime.Now.ToString("yyyy-MM-dd HHmm", System.Globalization.CultureInfo.InvariantCulture);
            var filename = string.Format(Properties.Resources.ContentLoader_View_ExportFamiliesDefaultZipName, timestamp);

            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = filename;
            saveFileDialog.DefaultExt = ".zip";
            saveFileDialog.Filter = "ZIP|*.zip";
            saveFileDialog.OverwritePrompt = true;

            if ((ownerWindow == null ? saveFileDialog.ShowDialog() : saveFileDialog.ShowDialog(ownerWindow)) == true)
            {
                return saveFileDialog.FileName;
            }

            return null;
        }

        /// <summary>
        /// Subscribes to MappingChanged on every context in MultiContext, including those without
        /// items. UnregisterAllDocumentLoaderEvents removes the same handlers; calling this method
        /// twice without unregistering would subscribe twice.
        /// </summary>
        protected override void RegisterAllDocumentLoaderEvents()
        {
            base.RegisterAllDocumentLoaderEvents();

            MultiContext.ForEach(x => { x.GuardianPropertyManager.MappingChanged += DocumentLoader_MappingChanged; });
        }

        /// <summary>
        /// Mirrors registration over the same MultiContext list; removing a handler that was never
        /// added has no effect.
        /// </summary>
        protected override void UnregisterAllDocumentLoaderEvents()
        {
            base.UnregisterAllDocumentLoaderEvents();
            MultiContext.ForEach(x => { x.GuardianPropertyManager.MappingChanged -= DocumentLoader_MappingChanged; });
        }

        /// <summary>
        /// Set true by CheckItem and ResetMappings for the length of their work. Each of them sets
        /// it back to false in finally and then calls ReevaluateMappingState once.
        /// </summary>
        public bool SuspendReevaluateMappingState
        {
            get { return _suspendReevaluateMappingState; }
            set
            {
                if (_suspendReevaluateMappingState == value)
                {
                    return;
                }

                _suspendReevaluateMappingState = value;
                OnPropertyChanged(nameof(SuspendReevaluateMappingState));
            }
        }

        #region MVVM

        /// <summary>
        /// Ignores MappingChanged while suspended; the suspending operation reevaluates once when
        /// it finishes.
        /// </summary>
        private void DocumentLoader_MappingChanged(object sender, EventArgs e)
        {
            if (SuspendReevaluateMappingState == false)
            {
                ReevaluateMappingState();
            }
        }

        /// <summary>
        /// The list of mappable entities is rebuilt from GPM before the base evaluation runs, and
        /// becomes null when GPM is null.
        /// </summary>
        protected override void ReevaluateMappingState()
        {
            AllEntitiesToCheckForUserFamilies = GPM?.GetAllMappablePropertyTypeEntitites()?.ToList();
            base.ReevaluateMappingState();
        }

        #endregion

    }
}
