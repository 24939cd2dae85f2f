/*
 * Backs a dialog where a user marks view templates as protected and edits each template's
 * protection setting, then writes the result into the Revit document. The constructor builds a
 * property explorer context, unchecks the root categories, sets each view template entity's
 * checked state from its stored protection data, and then subscribes to change events on the
 * entities and their settings. Checking an item changes IsAllowed, and Entity_PropertyChanged
 * turns that into creating, restoring or marking as deleted a protection setting. Edits to
 * settings are copied to the other selected entities when several are selected. AcceptChanges
 * clears or stores the dirty entities in one transaction, and
 * UnregisterPropertyChangedEventForAllEntities detaches the handlers when the window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Autodesk.Revit.DB;
using Soap.CompanySettings;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Revit.Applications;
using Soap.CustomControls;
using Soap.VisualHierarchy;
using Soap.Mapping;
using Soap.Models;
using Soap.Properties;
using Soap.Utils;

namespace Soap.ProtectedViewTemplates
{
    public class ProtectedViewTemplatesViewModel : ViewModelBase
    {
        /// <summary>
        /// Document the explorer context is built from; AcceptChanges opens its transaction against
        /// it.
        /// </summary>
        private Document           Document;
        private PropertyExplorerContext _context;

        private GuardianPropertyManager _gpm;

        /// <summary>
        /// Settings resolved for the document. Only their EnableViewTemplateProtection flag is read
        /// here, through IsModeFeatureTurnedOff.
        /// </summary>
        private UserInteractionSettings _applicableUserInteractionSettings;

        /// <summary>
        /// Picks the protection setting out of an entity's extensible data. The constructor sets it
        /// once to return ViewTemplateProtectionSetting, or null when the data is null, and the
        /// tree setup, AcceptChanges and the IsAllowed handler all read settings through it.
        /// </summary>
        private Func<ProtectedViewTemplateExtensibleData, ElementProtectionExtensibleSetting> _targetProtectionSettings;
        
        private TreeViewSelectionHandler<PropertyHierarchyItem> _selectionHandler_CurrentTab = null;
        
        
        public ProtectedViewTemplatesViewModel(Document document)
        {
            Document = document;
            ApplicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document);
            // The context must exist before GPM is read from it, and GPM must be set before
            // AllViewTemplateEntities can be enumerated.
            Context = PropertyExplorerContextFactory.Create_ForSinglePropertyType_ViewTemplateProtectionDialog(document);
            GPM = Context.GuardianPropertyManager;
            // Must be assigned before AdjustTreeForViewTemplateProtection, which calls this
            // selector for every entity to decide its initial check state.
            TargetProtectionSettings = x => x?.ViewTemplateProtectionSetting;
            
            // The tree is adjusted before any handler is attached, so the IsAllowed values
            // assigned during setup do not reach Entity_PropertyChanged and mark no data dirty.
            AdjustTreeForViewTemplateProtection();
            RegisterPropertyChangedEventForAllEntities();

            // Commands bound by the view: accept writes to the document, check toggles a tree
            // item, and the other two open the message and mode dialogs for one entity.
            AcceptChangesCommand = new ActionRelayCommand(AcceptChanges);
            CheckCommand = new ActionRelayParameterCommand(CheckItem);
            OpenMessageCommand = new ActionRelayParameterCommand(OpenMessagePopup);
            EditProtectionSettingCommand = new ActionRelayParameterCommand(EditProtectionSetting);
        }

        public ActionRelayParameterCommand CheckCommand { get; }

        public ActionRelayCommand AcceptChangesCommand { get; }
        
        public ActionRelayParameterCommand OpenMessageCommand { get; }

        public ActionRelayParameterCommand EditProtectionSettingCommand { get; }
        
        public PropertyExplorerContext Context
        {
            get => _context;
            set
            {
                // As in the other setters here, notification is raised only when a different
                // reference is assigned.
                if (Equals(_context, value)) return;
                _context = value;
                RefreshProperty(nameof(Context));
            }
        }

        public GuardianPropertyManager GPM
        {
            get => _gpm;
            set
            {
                if (Equals(_gpm, value)) return;
                _gpm = value;
                // AllViewTemplateEntities reads through GPM, so bindings to it are told to refresh
                // as well.
                RefreshProperty(nameof(AllViewTemplateEntities));
                RefreshProperty(nameof(GPM));
            }
        }

        public UserInteractionSettings ApplicableUserInteractionSettings
        {
            get => _applicableUserInteractionSettings;
            set
            {
                if (Equals(_applicableUserInteractionSettings, value)) return;
                _applicableUserInteractionSettings = value;
                // Both derived properties read these settings, so they are notified together with
                // it.
                RefreshProperty(nameof(IsModeFeatureTurnedOff));
                RefreshProperty(nameof(ModeFeatureTurnedOffDescription));
                RefreshProperty(nameof(ApplicableUserInteractionSettings));
            }
        }
        
        private Func<ProtectedViewTemplateExtensibleData, ElementProtectionExtensibleSetting> TargetProtectionSettings
        {
            get => _targetProtectionSettings;
            set
            {
                if (Equals(_targetProtectionSettings, value)) return;
                _targetProtectionSettings = value;
                RefreshProperty(nameof(TargetProtectionSettings));
            }
        }

        /// <summary>
        /// The selection handler for the currently active TreeView content.
        /// </summary>
        public TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler_CurrentTab
        {
            get => _selectionHandler_CurrentTab;
            set
            {
                if (Equals(_selectionHandler_CurrentTab, value)) return;
                _selectionHandler_CurrentTab = value;
                
                // SelectedElements is computed from this handler's SelectedList, so bindings must
                // re-read it when the handler is replaced.
                RefreshProperty(nameof(SelectedElements));
                RefreshProperty(nameof(SelectionHandler_CurrentTab));

                ContentSelectionChanged();
            }
        }

        /// <summary>
        /// True only when settings exist and explicitly disable view template protection. Null
        /// settings give null, which is not equal to false, so the feature counts as on.
        /// </summary>
        public bool IsModeFeatureTurnedOff => ApplicableUserInteractionSettings?.EnableViewTemplateProtection == false;

        public string ModeFeatureTurnedOffDescription => IsModeFeatureTurnedOff ? Resources.ProtectedViewTemplatesViewModel_ProtectionTurnedOff_Text : string.Empty;

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set
            {
                // An ordinal comparison means only a real change in text reruns the filter.
                if (string.Equals(_searchText, value, StringComparison.Ordinal)) return;

                _searchText = value;
                RefreshProperty(nameof(SearchText));
                RefreshProperty(nameof(SearchText));
                FilterContent();
            }
        }
        
        /// <summary>
        /// Applies SearchText to the tree. When there is text, the manager temporarily isolates
        /// items using the child filter and the parent filter. When the text is null or empty, the
        /// temporary visibility is reset. In both cases HasProperties is recomputed afterwards, and
        /// each call is skipped when the context's manager is null.
        /// </summary>
        private void FilterContent()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                // Child filter for the current text, built with keepEmptyPropertyItemParents set
                // to false.
                var fit = GetSearchTextFilterFunction();

                var fip = GetSearchTextFilterFunction_parent();

                Context.GuardianPropertyManager?.IsolateElementsTemporaryByFunc(fit, fip);
            }
            else
            {
                Context.GuardianPropertyManager?.ResetTemporaryVisiblity();
            }

            Context.GuardianPropertyManager?.RefreshHasProperties();
        }
        
        /// <summary>
        /// Return a filter function for current Context based on SearchText. The function returns true whenever a TreeItem
        /// should be included in a search and false if it should be excluded.
        /// </summary>
        /// <returns>Filter function used for current Context and SearchText.</returns>
        private Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction() => GetSearchTextFilterFunction(searchText: SearchText, keepEmptyPropertyItemParents: false);

        /// <summary>
        /// Return a filter function for current Context based on SearchText. The function returns true whenever a TreeItem
        /// should be included in a search and false if it should be excluded.
        /// </summary>
        /// <returns>Filter function used for current Context and SearchText.</returns>
        internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction(string searchText, bool keepEmptyPropertyItemParents)
        {
            // Filter option if input is empty (show all items).
            if (string.IsNullOrEmpty(searchText)) return x => true;

            // Filter option if input has any content (only include items that have definitions equal to or below the input).
            Func<IPropertyBaseItem, bool> func_children = x =>
            {
                // Payload case.
                if (x is IPropertyItem item) return ((IMappableItem) item).SearchInPropertyName(searchText, keepEmptyPropertyItemParents);

                // PropertyParent case.
                if (x.HasLazyLoadedDependencies) return x.HasLazyLoadedDependencies && x.Dependencies?.Any() == true;
                // A parent that does not use lazy loading passes this filter, so whether it shows
                // depends on its children and the parent filter. A lazily loaded parent passes
                // only when it has at least one dependency.
                return true;
            };

            // keepEmptyPropertyItemParents is used only for payload items, as an argument to
            // SearchInPropertyName; the instance overload always passes false.
            return func_children;
        }

        /// <summary>
        /// Return a filter function for current Context based on SearchText. The function returns true whenever a TreeItem
        /// should be included as a parent in a search and false if it should be excluded.
        /// </summary>
        /// <returns>Filter function used for current Context and SearchText.</returns>
        private Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent() => GetSearchTextFilterFunction_parent(searchText: SearchText);

        /// <summary>
        /// Return a filter function for current Context based on SearchText. The function returns true whenever a TreeItem
        /// should be included as a parent in a search and false if it should be excluded.
        /// </summary>
        /// <returns>Filter function used for current Context and SearchText.</returns>
        internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent(string searchText)
        {
            // Filter option if input is empty (show all items).
            if (string.IsNullOrEmpty(searchText)) return x => true;

            // Create filter function based on the input.
            Func<IPropertyBaseItem, bool> func_parent = x => x == null || x.SearchInPropertyName(searchText);

            // A null item counts as a match, and every other item is matched on its property name
            // against the search text.
            return func_parent;
        }
        
        /// <summary>
        /// Returns all current selected items in the tree.
        /// </summary>
        public IEnumerable<PropertyHierarchyItem> SelectedElements
        {
            get
            {
                // A new list is built on every read. The handlers below read this property several
                // times per call (Any, Count, Select), so each of those reads walks the selection
                // again.
                var list = new List<PropertyHierarchyItem>();

                if (SelectionHandler_CurrentTab?.SelectedList != null)
                {
                    foreach (var selectedItem in SelectionHandler_CurrentTab.SelectedList)
                    {
                        if (selectedItem?.PayloadAsIPropertyItem != null)
                        {
                            list.Add(selectedItem);
                        }
                        else
                        {
                            list.Add(selectedItem);
                        }
                    }
                }

                // Empty when there is no selection handler or the handler has no selected list.
                return list;
            }
        }

        /// <summary>
        /// View template entities taken from GPM's DEM. GPM must be set before this is read,
        /// because nothing here checks it for null.
        /// </summary>
        private IEnumerable<IPropertyItem> AllViewTemplateEntities => GPM.DEM.ViewTemplate_All;
        
        /// <summary>
        /// Subscribes Entity_PropertyChanged on every view template entity, and
        /// Setting_PropertyChanged on each protection setting that already exists. Settings are
        /// subscribed only when the entity has extensible data and that data holds a setting.
        /// </summary>
        private void RegisterPropertyChangedEventForAllEntities()
        {
            // Copied to a list so that the ForEach extension can be used over the entity sequence.
            var allViewTemplateEntities = AllViewTemplateEntities.ToList();
            allViewTemplateEntities.ForEach(x =>
            {
                x.PropertyChanged += Entity_PropertyChanged;
                if (x.ProtectedViewTemplateExtensibleData != null)
                {
                    ElementProtectionExtensibleSetting setting = null;
                    // A setting with a null or empty AdminComment gets the default message in both
                    // the plain and the RTF field. This runs before Setting_PropertyChanged is
                    // attached, so filling in the default does not stamp the setting or mark it
                    // dirty.
                    if (x?.ProtectedViewTemplateExtensibleData?.ViewTemplateProtectionSetting != null && string.IsNullOrEmpty(x.ProtectedViewTemplateExtensibleData.ViewTemplateProtectionSetting.AdminComment))
                    {
                      x.ProtectedViewTemplateExtensibleData.ViewTemplateProtectionSetting.AdminComment = "The view template you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                      x.ProtectedViewTemplateExtensibleData.ViewTemplateProtectionSetting.AdminCommentRtf = "The view template you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                    }
                    // Read after the default comment may have been filled in, so the subscribed
                    // setting is the same object that holds that comment.
                    setting = x.ProtectedViewTemplateExtensibleData.ViewTemplateProtectionSetting;
                    if (setting != null)
                    {
                        setting.PropertyChanged += Setting_PropertyChanged;
                    }
                }
            });
        }
        
        
        /// <summary>
        /// Important: Unregister the event when the window is closing.
        /// </summary>
        internal void UnregisterPropertyChangedEventForAllEntities()
        {
            // Walks the same entity list as registration and removes the same two handlers. A
            // setting is found through the entity's data as it is now, so settings created later
            // by Entity_PropertyChanged are detached as well. Removing a handler that was never
            // added has no effect on a C# event.
            var allViewTemplateEntities = AllViewTemplateEntities.ToList();
            allViewTemplateEntities.ForEach(x =>
            {
                x.PropertyChanged -= Entity_PropertyChanged;
                if (x.ProtectedViewTemplateExtensibleData != null)
                {
                    var setting = x.ProtectedViewTemplateExtensibleData.ViewTemplateProtectionSetting;
                    if (setting != null)
                    {
                        setting.PropertyChanged -= Setting_PropertyChanged;
                    }
                }
            });
        }

        /// <summary>
        /// Prepares the view template tree. All root categories are unchecked, and each entity is
        /// checked from its stored protection. Categories left with no children are removed, and
        /// PropagateToParents is then run from the first child of each remaining category. If the
        /// tree has no visual root, nothing is changed.
        /// </summary>
        private void AdjustTreeForViewTemplateProtection()
        {
            // The session's WorkspaceGuid picks which workspace the protection data is ensured
            // for.
            var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
            var rootModel = GPM.PropertyTreeRoot.ViewTemplates.VisualTree;
            if (rootModel != null)
            {
                var viewTemplateRootCategories = rootModel.Dependencies;
                viewTemplateRootCategories.ToList().ForEach(x =>
                {
                    x.IsAllowed = false;
                });

                var allViewTemplateEntities = AllViewTemplateEntities.ToList();
                allViewTemplateEntities.ForEach(x =>
                {
                    // The Ensure call is evaluated first, so the selector reads the data as it
                    // stands after that call. Examples: data present and a setting with IsDeleted
                    // false gives true. A null setting makes ?? true apply, which gives false.
                    // IsDeleted true also gives false.
                    x.IsAllowed = x.EnsureProtectedViewTemplateExtensibleData(workspaceInfo.WorkspaceGuid) != null && !(TargetProtectionSettings(x.ProtectedViewTemplateExtensibleData)?.IsDeleted ?? true);
                });


                // ToList copies the empty categories first, so removing them does not change
                // Dependencies while it is being enumerated.
                foreach (var item in viewTemplateRootCategories.Where(x => x.Dependencies?.Any() != true).ToList())
                {
                    rootModel.RemoveDependencyItem(item);
                }
                
                var rootModel_Children = rootModel.Dependencies;
                // Propagation starts from each category's first child, and a null first child is
                // skipped.
                rootModel_Children?.Select(x => x.Dependencies?.FirstOrDefault()).ToList().ForEach(x => x?.PropagateToParents());
            }
        }
        
        public void ContentSelectionChanged()
        {
            
        }
        
        /// <summary>
        /// Writes pending protection changes to the document. An entity is dirty when its
        /// extensible data or its setting is dirty, and entities without data are ignored. Dirty
        /// entities that are unchecked and whose setting is marked deleted have their stored info
        /// cleared and their data dropped. Dirty entities that are checked and whose setting is not
        /// deleted are stored. A dirty entity that fits neither rule, such as one that is checked
        /// but has a deleted setting, is left as it is.
        /// </summary>
        private void AcceptChanges()
        {
            var allViewTemplateEntities = AllViewTemplateEntities.ToList();
            // Example: an entity unchecked after loading has IsAllowed false, a setting with
            // IsDeleted true and dirty data, so it lands in removedEntities. A newly checked
            // entity has IsAllowed true, IsDeleted false and dirty data, so it lands in
            // updatedEntities.
            var dirtyEntities = allViewTemplateEntities.Where(x => x.ProtectedViewTemplateExtensibleData != null && (x.ProtectedViewTemplateExtensibleData.IsDirty || (TargetProtectionSettings(x.ProtectedViewTemplateExtensibleData)?.IsDirty == true))).ToList();
            //remove items that were disabled
            var removedEntities = dirtyEntities.Where(x => !(x).GetIsAllowed() && (TargetProtectionSettings(x.ProtectedViewTemplateExtensibleData)?.IsDeleted == true)).ToList();

            //commit protected entities
            var updatedEntities = dirtyEntities.Where(x => x.GetIsAllowed() && (TargetProtectionSettings(x.ProtectedViewTemplateExtensibleData)?.IsDeleted != true)).ToList();

            
            // Both lists are processed inside one transaction, so clearing and storing are
            // committed together.
            var transactionName = Resources.GuardianViewTemplateProtection_TransactionName;
            using (var transaction = new Transaction(Document))
            {
                // Every clear and store call has to run between Start and Commit. If the using
                // block ends without Commit, for example through an exception, the Revit
                // transaction is rolled back.
                transaction.Start(transactionName);

                // clear
                if (removedEntities != null && removedEntities.Any())
                {
                    removedEntities.ForEach(x =>
                    {
                        // The element is cleared in the document before the entity's in-memory
                        // data is dropped. After that the entity has no data, so the dirty filter
                        // skips it on a later accept.
                        ProtectedViewTemplateExtensibleStorageHelper.ClearProtectedViewTemplateInfoFromDocument(Document, x.GetRevitElement());
                        if (x.ProtectedViewTemplateExtensibleData != null)
                        {
                            x.ProtectedViewTemplateExtensibleData = null;
                        }
                    });
                }

                // post
                if (updatedEntities != null && updatedEntities.Any())
                {
                    updatedEntities.ForEach(x =>
                    {
                        // Writes the entity's current extensible data, including its setting, to
                        // its element.
                        ProtectedViewTemplateExtensibleStorageHelper.SetProtectedViewTemplateInfoObject(x.GetRevitElement(), x.ProtectedViewTemplateExtensibleData, true);

                    });
                }
                transaction.Commit();
            }
        }
        
        /// <summary>
        /// Toggles the clicked tree item and passes the new value on. A null IsAllowed counts as
        /// unchecked, so the first click checks the item. The set of items to update is the current
        /// selection when the clicked item is part of it, and empty otherwise. A category item then
        /// adds its direct children, and the children of everything gathered are added too.
        /// Example: clicking an unselected category with two templates gives those two templates
        /// plus any children they have.
        /// </summary>
        private void CheckItem(object obj)
        {
            if (obj is PropertyHierarchyItem selectedObjectAsPhI)
            {
                // The item is set before the other items are gathered. Through the IsAllowed
                // handler, that assignment already creates or marks the entity's protection data.
                var checkValue = !(selectedObjectAsPhI.IsAllowed ?? false);

                selectedObjectAsPhI.IsAllowed = checkValue;

                List<PropertyHierarchyItem> selectedItems = null;
                // The selection is used only when the clicked item belongs to it. Clicking outside
                // a multi-selection updates just that item and its subtree.
                if (SelectedElements?.Contains(selectedObjectAsPhI) == true)
                {
                    selectedItems = SelectedElements?.ToList();
                }

                if (selectedItems == null)
                {
                    selectedItems = new List<PropertyHierarchyItem>();
                }

                // A null payload marks a category node, whose children are the view templates to
                // update.
                if (selectedObjectAsPhI.PayloadAsIPropertyItem == null)
                {
                    selectedItems.AddRange(selectedObjectAsPhI.Dependencies);
                }

                // WhereNN drops null children, and an empty list is used instead of null so the
                // AddRange below stays valid.
                var children = selectedItems?.Where(x => x.Dependencies != null).SelectMany(x => x?.Dependencies)?.WhereNN()?.ToList();
                if (children == null)
                {
                    children = new List<PropertyHierarchyItem>();
                }
                selectedItems?.AddRange(children);
            
                // Distinct removes items reached both through the selection and as someone's
                // child, so each one is propagated once.
                selectedItems = selectedItems?.Distinct().ToList();

                // The item that was clicked carries the update to every gathered item, all with
                // the same checkValue.
                selectedObjectAsPhI.Propagate(null, selectedItems, checkValue, false);
            }
        }
        
        /// <summary>
        /// Shows the intervention message for one entity's protection setting in a modal dialog,
        /// prefilled from that setting. Without a setting the dialog still opens, in Guide mode,
        /// but nothing is written back. On OK the comment, RTF text and reference are copied back,
        /// the user and UTC time are stamped, the data is marked dirty, and the comment is spread
        /// to the other selected entities. On cancel, only an empty RTF comment is filled in from
        /// RTF the dialog downloaded.
        /// </summary>
        private void OpenMessagePopup(object selectedObject)
        {
            if (selectedObject is ProtectedViewTemplateExtensibleData data)
            {
                ElementProtectionExtensibleSetting template = null;
                    template = data.ViewTemplateProtectionSetting;

                var messageVM = PostableCommandMessageViewModel.Create(new PostableCommandSettings
                {
                    MessageRtf = template?.AdminCommentRtf,
                    Message = template?.AdminComment,
                    ReqComment = template?.IsRequireComment,
                    SendEmail = template?.IsInstantlyNotifyOnProtection,
                    Mode = template?.InterventionType,
                    ModeType = template?.InterventionTypeEnum ?? InterventionModeType.Guide,
                    RTFReference = template?.Reference,
                    CommandInterventionMessage = Resources.Common_ViewTemplate_protection
                });
                
                // The dialog is owned by this view model's window when one is associated.
                var messageWindow = new PostableCommandMessageView(this.AssociatedWindow?.GetWindow())
                {DataContext = messageVM};

                // The view model is given a reference to its window before ShowDialog blocks.
                messageVM.AssociatedWindow = messageWindow;
                bool? dialogResult = messageWindow.ShowDialog();
                // Checked only after the dialog closes, so a null setting still lets the user see
                // the message.
                if (template == null) return;
                if (dialogResult == true)
                {
                    template.AdminComment = messageVM.MessageText;
                    template.AdminCommentRtf = messageVM.MessageTextRtf;
                    template.Reference = messageVM.RTFReference;
                    template.Username = SoapApplication.LicenseInfo?.UserName;
                    template.LastModifiedDateUTC = DateTime.UtcNow;
                    // Only the data is marked dirty here. The setting's own edits pass through
                    // Setting_PropertyChanged, which stamps it and marks it dirty as well.
                    data.IsDirty = true;
                    // Copies the edited comment to the other selected entities, but only when
                    // several are selected and this setting belongs to one of them.
                    UpdateSelectedItemsAdminComment(protectionExtensibleSetting: template);
                }
                else
                {
                    // Keeps a comment the user has already written. Only a blank RTF comment is
                    // replaced, and only when the dialog actually downloaded RTF.
                    if (string.IsNullOrWhiteSpace(template.AdminCommentRtf) && !string.IsNullOrWhiteSpace(messageVM.DownloadedRTF))
                    {
                        template.AdminCommentRtf = messageVM.DownloadedRTF;
                    }
                }
            }
        }

        /// <summary>
        /// Open window for adjusting the protection settings of the given entity.
        /// </summary>
        private void EditProtectionSetting(object param)
        {
            // Runs only for a RevitEntity that has protection data, and opens the mode editor for
            // that entity's setting. On OK, it applies changes only when the intervention mode or
            // the require-comment flag differs from the current values. In that case it writes
            // them, stamps the user and time, marks the data dirty and copies the mode to the
            // other selected entities.
            if (((param as RevitEntity)?.ProtectedViewTemplateExtensibleData is { } protectionExtensibleData))
            {
                var viewTemplateProtectionExtensibleSetting = protectionExtensibleData.ViewTemplateProtectionSetting;
                
                var editUserCommandsModeView = new EditUserCommandsModeView(this.AssociatedWindow.GetWindow(), false);
                var editUserCommandsModeVM = EditUserCommandsModeViewModel.Create((param as RevitEntity).CaptionWithSuffix, viewTemplateProtectionExtensibleSetting);
                editUserCommandsModeView.DataContext = editUserCommandsModeVM;
                editUserCommandsModeVM.AssociatedWindow = editUserCommandsModeView;
                bool? isDialogResult = editUserCommandsModeView.ShowDialog();
                if (isDialogResult == true)
                {
                    // InterventionMode is read with .Value below, so it must have a value whenever
                    // this comparison finds a difference.
                    if (viewTemplateProtectionExtensibleSetting.InterventionType != editUserCommandsModeVM.InterventionMode
                        || viewTemplateProtectionExtensibleSetting.IsRequireComment != editUserCommandsModeVM.ReqComment)
                    {
                        viewTemplateProtectionExtensibleSetting.Username = SoapApplication.LicenseInfo?.UserName;
                        viewTemplateProtectionExtensibleSetting.LastModifiedDateUTC = DateTime.UtcNow;
    
                        //If mode type is not monitor, then we set it equal to respective edited mode
                        viewTemplateProtectionExtensibleSetting.InterventionType = editUserCommandsModeVM.InterventionMode.Value;
                        // Require-comment is taken from the dialog only for modes 0 and 1; for any
                        // other mode the existing flag is kept. Setting_PropertyChanged also
                        // clears it for mode 2.
                        if (editUserCommandsModeVM.InterventionMode == 0 || editUserCommandsModeVM.InterventionMode == 1)
                        {
                            viewTemplateProtectionExtensibleSetting.IsRequireComment = editUserCommandsModeVM.ReqComment.GetValueOrDefault();
                        }
                        
                        // Marks the data dirty so that AcceptChanges picks up the entity.
                        protectionExtensibleData.IsDirty = true;
                        UpdateSelectedItemsMode(viewTemplateProtectionExtensibleSetting);
                    }
                }
            }
        }

        /// <summary>
        /// Update Mode for all elements in SelectedElements.
        /// Use this when multiple items are selected. The only time this will occur is if multi-selection is enabled in the tree-view.
        /// </summary>
        private void UpdateSelectedItemsMode(ElementProtectionExtensibleSetting protectionExtensibleSetting)
        {
            // Copies the mode, require-comment flag, user and time from the edited setting to each
            // other selected entity's setting. It does nothing for zero or one selected item, or
            // when the edited setting does not belong to a selected entity. So editing an item
            // that is outside a multi-selection changes only that item.
            if (SelectedElements?.Any() == true)
            {
                if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(protectionExtensibleSetting)) return;
            
                // Payloads that are not RevitEntity become null and are skipped in the loop.
                var entities = SelectedElements.Select(x => x.Payload as RevitEntity);
                foreach (var entity in entities)
                {
                    if (entity != null)
                    {
                        var setting = entity.ProtectedViewTemplateExtensibleData?.ViewTemplateProtectionSetting;
                        // Matching hash codes are used to recognise the source setting, so it is
                        // not copied onto itself.
                        if (setting != null && (setting.GetHashCode() != protectionExtensibleSetting.GetHashCode()))
                        {
                            // The copy runs while SupressPropertyChangedEvent is set, and the flag
                            // is cleared at the end. ModeCaptionLocale is then refreshed
                            // explicitly so the displayed mode caption follows the copied mode.
                            setting.SupressPropertyChangedEvent = true;
                            setting.InterventionType = protectionExtensibleSetting.InterventionType;
                            setting.IsRequireComment = protectionExtensibleSetting.IsRequireComment;
                            setting.IsDirty = true;
                            setting.Username = protectionExtensibleSetting.Username;
                            setting.LastModifiedDateUTC = protectionExtensibleSetting.LastModifiedDateUTC;
                            setting.SupressPropertyChangedEvent = false;
                            setting.RefreshProperty("ModeCaptionLocale");
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Update AdminComment for all elements in SelectedElements.
        /// Use this when multiple items are selected. The only time this will occur is if multi-selection is enabled in the tree-view.
        /// </summary>
        private void UpdateSelectedItemsAdminComment(ElementProtectionExtensibleSetting protectionExtensibleSetting)
        {
            // Same gating as UpdateSelectedItemsMode, but copies the plain and RTF comment and the
            // reference instead of the mode. Targets are also marked dirty and given the source's
            // user and time.
            if (SelectedElements?.Any() == true)
            {
                if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(protectionExtensibleSetting)) return;
            
                var entities = SelectedElements.Select(x => x.Payload as RevitEntity);
                foreach (var entity in entities)
                {
                    if (entity != null)
                    {
                        var setting = entity.ProtectedViewTemplateExtensibleData?.ViewTemplateProtectionSetting;

                        // Hash codes identify the source setting, so it is skipped.
                        if (setting != null && (setting.GetHashCode() != protectionExtensibleSetting.GetHashCode()))
                        {
                            // The comment fields are copied while SupressPropertyChangedEvent is
                            // set, and the flag is cleared afterwards.
                            setting.SupressPropertyChangedEvent = true;
                            setting.AdminComment = protectionExtensibleSetting.AdminComment;
                            setting.AdminCommentRtf = protectionExtensibleSetting.AdminCommentRtf;
                            setting.Reference = protectionExtensibleSetting.Reference;
                            setting.IsDirty = true;
                            setting.Username = protectionExtensibleSetting.Username;
                            setting.LastModifiedDateUTC = protectionExtensibleSetting.LastModifiedDateUTC;
                            setting.SupressPropertyChangedEvent = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to IsAllowed changes on a view template entity. When the entity is checked,
        /// its data is created and subscribed if missing. An existing setting is then revived by
        /// clearing IsDeleted, or a new setting is created with the default comment, stamped and
        /// subscribed. The data is marked dirty in both cases. When the entity is unchecked, its
        /// setting is kept but marked deleted and the data marked dirty, so AcceptChanges clears it
        /// later. An entity without a setting is left untouched.
        /// </summary>
        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IPropertyItem entity)
            {
                if (string.Equals(e?.PropertyName, "IsAllowed"))
                {
                    // The setting is read before any data is created below. For an entity that had
                    // no data it is therefore null, and the branch that creates a setting runs.
                    var viewtemplateProtectionSetting = TargetProtectionSettings(entity?.ProtectedViewTemplateExtensibleData);

                    if (entity.GetIsAllowed())
                    {
                        // create extensible data
                        if (entity.ProtectedViewTemplateExtensibleData == null)
                        {
                            entity.ProtectedViewTemplateExtensibleData = ProtectedViewTemplateExtensibleData.Create(entity.GetRevitElement());
                            if (entity.ProtectedViewTemplateExtensibleData != null)
                            {
                                // The setting that came with the newly created data gets the same
                                // handler as the settings subscribed at startup.
                                entity.ProtectedViewTemplateExtensibleData.ViewTemplateProtectionSetting.PropertyChanged += Setting_PropertyChanged;
                            }
                        }

                        if (viewtemplateProtectionSetting != null)
                        {
                            viewtemplateProtectionSetting.IsDeleted = false;
                            // Reviving a setting that was marked deleted only needs the flag
                            // cleared and the data marked dirty; its comment and mode are kept.
                            entity.ProtectedViewTemplateExtensibleData.IsDirty = true;
                        }
                        else
                        {
                            // The new setting is stored in the data and also kept in the local
                            // variable. The data's property is then refreshed so that bindings to
                            // it pick up the new object.
                            viewtemplateProtectionSetting = entity.ProtectedViewTemplateExtensibleData.ViewTemplateProtectionSetting = ElementProtectionExtensibleSetting.Create(entity.GetRevitElement());
                            viewtemplateProtectionSetting.AdminComment = "The view template you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                            viewtemplateProtectionSetting.AdminCommentRtf = "The view template you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                            entity.ProtectedViewTemplateExtensibleData.RefreshProperty("ViewTemplateProtectionSetting");
                            viewtemplateProtectionSetting.IsDeleted = false;
                            if (viewtemplateProtectionSetting != null)
                            {
                                viewtemplateProtectionSetting.Username = SoapApplication.LicenseInfo?.UserName;
                                viewtemplateProtectionSetting.LastModifiedDateUTC = DateTime.UtcNow;
                                // The handler is attached after the comment and stamps are set, so
                                // those assignments do not pass through Setting_PropertyChanged.
                                viewtemplateProtectionSetting.PropertyChanged += Setting_PropertyChanged;
                            }
                            entity.ProtectedViewTemplateExtensibleData.IsDirty = true;
                        }
                    }
                    else
                    {
                        if (viewtemplateProtectionSetting != null)
                        {
                            viewtemplateProtectionSetting.Username = SoapApplication.LicenseInfo?.UserName;
                            viewtemplateProtectionSetting.LastModifiedDateUTC = DateTime.UtcNow;
                            // The setting is marked deleted rather than removed, so checking the
                            // entity again before accepting restores it with its comment and mode
                            // intact.
                            viewtemplateProtectionSetting.IsDeleted = true;
                            entity.ProtectedViewTemplateExtensibleData.IsDirty = true;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Registered to ViewTemplateProtectionSetting.PropertyChanged.
        /// Syncs new state to all selected items.
        /// </summary>
        /// <param name="sender">ViewTemplateProtectionSetting. Check properties.</param>
        /// <param name="e">Event args with property name. Check property name.</param>
        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null event argument yields a null name, which matches none of the properties
            // below.
            var propertyName = e?.PropertyName;

            var equalAdminCommentProps = (string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.AdminComment)) || string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.AdminCommentRtf)));
            // Only changes to the mode, the notification flag, the require-comment flag and the
            // comment fields are handled. Every other property, including IsDirty, Username and
            // LastModifiedDateUTC that this handler writes itself, falls through without action.
            if ((string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.InterventionType))
                 || string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.IsInstantlyNotifyOnProtection))
                 || string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.IsRequireComment)))
                 || equalAdminCommentProps)
            {
                if (sender is ElementProtectionExtensibleSetting { } setting && (setting != null))
                {
                    // IsDirty is written only when it is not already set.
                    if (!setting.IsDirty)
                    {
                        setting.IsDirty = true;
                    }
                    // Mode 2 cannot require a comment. Example: when the mode becomes 2 while
                    // IsRequireComment is true, the flag is cleared. If that write raises the
                    // event again, the handler runs with IsRequireComment false, skips this
                    // branch, and so stops.
                    if (setting.InterventionType == 2 && setting.IsRequireComment)
                    {
                        setting.IsRequireComment = false;
                    }
                    setting.Username = SoapApplication.LicenseInfo?.UserName;
                    setting.LastModifiedDateUTC = DateTime.UtcNow;
                    
                    if (SelectedElements?.Any() == true)
                    {
                        // Changes spread only when more than one item is selected and the changed
                        // setting belongs to one of them.
                        if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(setting)) return;
                        
                        var entities = SelectedElements.Select(x => x.Payload as RevitEntity);
                        foreach (var entity in entities)
                        {
                            if (entity != null)
                            {
                                var entitySetting = entity.ProtectedViewTemplateExtensibleData?.ViewTemplateProtectionSetting;

                                // The hash-code check skips the setting whose change started this
                                // handler.
                                if (entitySetting != null && (entitySetting.GetHashCode() != setting.GetHashCode()))
                                {
                                    // Only the one property that changed is copied, and only while
                                    // SupressPropertyChangedEvent is set on the target. For a
                                    // comment change nothing is copied here; comment text is
                                    // spread by UpdateSelectedItemsAdminComment after the message
                                    // dialog.
                                    entitySetting.SupressPropertyChangedEvent = true;
                                    if (string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.InterventionType)))
                                    {
                                        entitySetting.InterventionType = setting.InterventionType;
                                    }
                                    if (string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.IsInstantlyNotifyOnProtection)))
                                    {
                                        entitySetting.IsInstantlyNotifyOnProtection = setting.IsInstantlyNotifyOnProtection;
                                    }
                                    // The require-comment flag is copied only to targets that are
                                    // not in monitor mode.
                                    if (string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.IsRequireComment)) && entitySetting.IsNotMonitorModeType)
                                    {
                                        entitySetting.IsRequireComment = setting.IsRequireComment;
                                    }
                                    // Every target is stamped and marked dirty, even when nothing
                                    // was copied to it, so AcceptChanges writes it again.
                                    entitySetting.Username = SoapApplication.LicenseInfo?.UserName;
                                    entitySetting.LastModifiedDateUTC = DateTime.UtcNow;
                                    entitySetting.IsDirty = true;
                                    entitySetting.SupressPropertyChangedEvent = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check if specified protection setting is contained in current SelectedElements or not.
        /// </summary>
        /// <param name="elementProtectionExtensibleSetting">Protection setting to look for.</param>
        /// <returns>True if the setting is found in SelectedElements, else false.</returns>
        private bool IsSettingInSelectedItems(ElementProtectionExtensibleSetting elementProtectionExtensibleSetting)
        {
            // Matches the given setting against each selected entity's setting by hash code. A
            // null setting, an empty selection or payloads that are not RevitEntity give false.
            if (elementProtectionExtensibleSetting != null)
            {
                if (SelectedElements?.Any() == true)
                {
                    return SelectedElements.Any(x =>
                    {
                        return (x.Payload as RevitEntity)?.ProtectedViewTemplateExtensibleData?.ViewTemplateProtectionSetting?.GetHashCode() == elementProtectionExtensibleSetting.GetHashCode();
                    });
                }
            }

            return false;
        }
        
    }
}
