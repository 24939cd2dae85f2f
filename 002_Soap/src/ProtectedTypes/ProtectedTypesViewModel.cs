/*
 * Backs a dialog where users mark Revit element types as protected, edit each type's protection
 * setting and then write the changes into the document. The constructor builds a property explorer
 * context and sets the initial checked state of the family tree. It then subscribes to change
 * events on every family entity and on its protection setting. Checking an item flips IsAllowed,
 * which Entity_PropertyChanged turns into creating, reviving or deleting protection data. An edit
 * to one setting is copied to the other selected items when that setting belongs to the selection.
 * AcceptChanges writes or clears stored protection info for dirty entities in one transaction, and
 * UnregisterPropertyChangedEventForAllEntities detaches the handlers the constructor attached.
 */
using Autodesk.Revit.DB;
using Soap.CompanySettings;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Revit.Applications;
using Soap.Utils;
using MelreNix.Model;
using System;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using Soap.VisualHierarchy;
using Soap.Properties;
using Soap.Mapping;
using Soap.CustomControls;
using Soap.Models;

namespace Soap.ProtectedTypes
{
    public class ProtectedTypesViewModel : ViewModelBase
    {
        /// <summary>
        /// Target of the transaction in AcceptChanges and of the storage clearing done there.
        /// </summary>
        private Document Document;

        private PropertyExplorerContext _context;

        private GuardianPropertyManager _gpm;

        private UserInteractionSettings _applicableUserInteractionSettings;

        /// <summary>
        /// Picks which setting of a ProtectedTypeExtensibleData the dialog works on; it must accept
        /// null because callers pass entities that have no protection data yet.
        /// </summary>
        private Func<ProtectedTypeExtensibleData, ElementProtectionExtensibleSetting> _targetProtectionSettings;

        /// <summary>
        /// Its SelectedList feeds SelectedElements; while this is null, SelectedElements is empty
        /// and no edit is copied across items.
        /// </summary>
        private TreeViewSelectionHandler<PropertyHierarchyItem> _selectionHandler_CurrentTab;

        private string _searchText;

        public ProtectedTypesViewModel(Document document)
        {
            Document = document;
            // These settings drive IsModeFeatureTurnedOff and its description text.
            ApplicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document, true);
            Context = PropertyExplorerContextFactory.Create_ForMultiplePropertyType_TypeProtectionDialog(document);
            // GPM must be set before AdjustTreeForTypeProtection and AllFamilyEntities run,
            // because both dereference it without a null check.
            GPM = Context.GuardianPropertyManager;
            // Must be assigned before AdjustTreeForTypeProtection, which invokes it for every
            // entity.
            TargetProtectionSettings = (ProtectedTypeExtensibleData x) => { return x?.TypeProtectionSetting; };
            // The tree is adjusted before any handler is registered, so the IsAllowed values
            // assigned during setup do not reach Entity_PropertyChanged and do not mark any data
            // dirty.
            AdjustTreeForTypeProtection();
            RegisterPropertyChangedEventForAllEntities();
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
            get
            {
                return _context;
            }
            set
            {
                if (object.Equals(_context, value))
                {
                    return;
                }
                _context = value;
                RefreshProperty(nameof(Context));
            }
        }

        public GuardianPropertyManager GPM
        {
            get
            {
                return _gpm;
            }
            set
            {
                if (object.Equals(_gpm, value))
                {
                    return;
                }
                _gpm = value;
                // AllFamilyEntities is read through GPM, so bindings to it are told to reread it
                // as well.
                RefreshProperty(nameof(AllFamilyEntities));
                RefreshProperty(nameof(GPM));
            }
        }

        public UserInteractionSettings ApplicableUserInteractionSettings
        {
            get
            {
                return _applicableUserInteractionSettings;
            }
            set
            {
                if (object.Equals(_applicableUserInteractionSettings, value))
                {
                    return;
                }
                _applicableUserInteractionSettings = value;
                // Both of these are computed from the settings object, so they are refreshed
                // together with it.
                RefreshProperty(nameof(IsModeFeatureTurnedOff));
                RefreshProperty(nameof(ModeFeatureTurnedOffDescription));
                RefreshProperty(nameof(ApplicableUserInteractionSettings));
            }
        }

        private Func<ProtectedTypeExtensibleData, ElementProtectionExtensibleSetting> TargetProtectionSettings
        {
            get
            {
                return _targetProtectionSettings;
            }
            set
            {
                if (object.Equals(_targetProtectionSettings, value))
                {
                    return;
                }
                _targetProtectionSettings = value;
                RefreshProperty(nameof(TargetProtectionSettings));
            }
        }

        public TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler_CurrentTab
        {
            get
            {
                return _selectionHandler_CurrentTab;
            }
            set
            {
                if (object.Equals(_selectionHandler_CurrentTab, value))
                {
                    return;
                }
                _selectionHandler_CurrentTab = value;
                // SelectedElements is rebuilt from the handler on each read, so bindings must be
                // told that it changed.
                RefreshProperty(nameof(SelectedElements));
                RefreshProperty(nameof(SelectionHandler_CurrentTab));
                ContentSelectionChanged();
            }
        }

        /// <summary>
        /// With no settings the lifted negation yields null and the result is false; with
        /// EnableFamilyTypeProtection false the result is true. So the "turned off" state shows
        /// only when settings exist and disable the feature.
        /// </summary>
        public bool IsModeFeatureTurnedOff => !ApplicableUserInteractionSettings?.EnableFamilyTypeProtection ?? false;

        public string ModeFeatureTurnedOffDescription
        {
            get
            {
                if (IsModeFeatureTurnedOff)
                {
                    return Resources.ProtectedTypesViewModel_ProtectionTurnedOff_Text;
                }
                return string.Empty;
            }
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // The comparison is ordinal, so null and an empty string count as different
                // values; both lead FilterContent to reset visibility.
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _searchText = value;
                RefreshProperty(nameof(SearchText));
                RefreshProperty("SearchText");
                FilterContent();
            }
        }

        /// <summary>
        /// A non-empty search isolates tree items through an item filter and a parent filter; an
        /// empty search restores temporary visibility. The property tab is ensured and
        /// HasProperties is refreshed in both cases. When no window is attached, only the manager
        /// calls run, and a null manager makes the method do nothing.
        /// </summary>
        private void FilterContent()
        {
            ProtectedTypesView view = (AssociatedWindow?.GetWindow() as ProtectedTypesView);
            if (!string.IsNullOrEmpty(SearchText))
            {
                view?.EnsurePropertyTab();
                Func<IPropertyBaseItem, bool> searchTextFilterFunction = this.GetSearchTextFilterFunction();
                Func<IPropertyBaseItem, bool> searchTextFilterFunction_parent = this.GetSearchTextFilterFunction_parent();
                Context.GuardianPropertyManager?.IsolateElementsTemporaryByFunc(searchTextFilterFunction, searchTextFilterFunction_parent);
            }
            else
            {
                Context.GuardianPropertyManager?.ResetTemporaryVisiblity();
            }
            view?.EnsurePropertyTab();
            Context.GuardianPropertyManager?.RefreshHasProperties();
        }

        private Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction()
        {
            return GetSearchTextFilterFunction(SearchText);
        }

        /// <summary>
        /// An empty search accepts everything. Property items match by name, with
        /// keepEmptyPropertyItemParents passed through. Items with lazily loaded dependencies stay
        /// only if they have at least one dependency, and all other items stay.
        /// </summary>
        internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction(string searchText, bool keepEmptyPropertyItemParents = true)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return (IPropertyBaseItem x) => true;
            }
            return (IPropertyBaseItem x) =>
            {
                if (x is IPropertyItem xAsIPropertyItem)
                {
                    return xAsIPropertyItem.SearchInPropertyName(searchText, keepEmptyPropertyItemParents);
                }
                if (x.HasLazyLoadedDependencies)
                {
                    return x.Dependencies?.Any() ?? false;
                }
                return true;
            };
        }

        private Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent()
        {
            return GetSearchTextFilterFunction_parent(SearchText);
        }

        /// <summary>
        /// A null parent is accepted; any other parent must match the search text by name.
        /// </summary>
        internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return (IPropertyBaseItem x) => true;
            }
            return (IPropertyBaseItem x) =>
            {
                return (x == null || x.SearchInPropertyName(searchText));
            };
        }

        /// <summary>
        /// Copies the handler's SelectedList into a new list on each read. Callers that chain Any,
        /// Count and Select therefore enumerate the selection again on each call.
        /// </summary>
        public System.Collections.Generic.IEnumerable<PropertyHierarchyItem> SelectedElements
        {
            get
            {
                System.Collections.Generic.List<PropertyHierarchyItem> resultList = new System.Collections.Generic.List<PropertyHierarchyItem>();
                if (SelectionHandler_CurrentTab?.SelectedList != null)
                {
                    foreach (var item in SelectionHandler_CurrentTab.SelectedList)
                    {
                        if (item?.PayloadAsIPropertyItem != null)
                        {
                            resultList.Add(item);
                        }
                        else
                        {
                            resultList.Add(item);
                        }
                    }
                }
                return resultList;
            }
        }

        /// <summary>
        /// Union drops entities that appear in both the external and system collections, so each
        /// entity is handled once by the register, adjust and accept passes.
        /// </summary>
        private System.Collections.Generic.IEnumerable<IPropertyItem> AllFamilyEntities
        {
            get
            {
                var externalFamilies = GPM.DEM.ExternalFamilies_All;
                
                // When no external families are loaded, only the system families are returned.
                if(externalFamilies == null) { return GPM.DEM.SystemFamilies_All ?? Enumerable.Empty<IPropertyItem>(); }
                return externalFamilies.Union(GPM.DEM.SystemFamilies_All);
            }
        }

        /// <summary>
        /// Works on a ToList snapshot. For each entity it attaches the entity handler and gives
        /// settings whose AdminComment is empty a default plain and RTF comment. The setting
        /// handler is attached only after that assignment, so filling in the default does not run
        /// Setting_PropertyChanged or mark the setting dirty.
        /// </summary>
        private void RegisterPropertyChangedEventForAllEntities()
        {
            AllFamilyEntities.ToList().ForEach(x =>
            {
                x.PropertyChanged += Entity_PropertyChanged;
                if (x.ProtectedTypeExtensibleData != null)
                {
                    var setting = x.ProtectedTypeExtensibleData.TypeProtectionSetting;
                    if (x?.ProtectedTypeExtensibleData?.TypeProtectionSetting != null && string.IsNullOrEmpty(x.ProtectedTypeExtensibleData.TypeProtectionSetting.AdminComment))
                    {
                        x.ProtectedTypeExtensibleData.TypeProtectionSetting.AdminComment = "The type you are attempting to modify is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                        x.ProtectedTypeExtensibleData.TypeProtectionSetting.AdminCommentRtf = "The type you are attempting to modify is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                    }
                    // Read again after the default comment was filled in, so the handler attaches
                    // to the setting that is currently stored.
                    setting = x.ProtectedTypeExtensibleData.TypeProtectionSetting;
                    if (setting != null)
                    {
                        setting.PropertyChanged += Setting_PropertyChanged;
                    }
                }
            });
        }

        /// <summary>
        /// Mirrors the registration and must run before the dialog's entities are dropped. It
        /// recomputes AllFamilyEntities and detaches from each entity's current setting, including
        /// settings created later in Entity_PropertyChanged.
        /// </summary>
        internal void UnregisterPropertyChangedEventForAllEntities()
        {
            AllFamilyEntities.ToList().ForEach(x =>
            {
                x.PropertyChanged -= Entity_PropertyChanged;
                if (x.ProtectedTypeExtensibleData != null)
                {
                    var setting = x.ProtectedTypeExtensibleData.TypeProtectionSetting;
                    if (setting != null)
                    {
                        setting.PropertyChanged -= Setting_PropertyChanged;
                    }
                }
            });
        }

        /// <summary>
        /// An entity starts checked only when its element is an ElementType, protection data can be
        /// ensured for the current workspace GUID, and its target setting exists and is not
        /// deleted. A missing setting gives ?? true and so false. After that, each family group's
        /// tree is pruned and its check state is recomputed from the leaves.
        /// </summary>
        private void AdjustTreeForTypeProtection()
        {
            // The workspace GUID is passed to EnsureProtectedTypeExtensibleData for each entity in
            // the loop below.
            var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
            PropertyHierarchyItem externalFamiliesGroupVisualTree = GPM.PropertyTreeRoot.ExternalFamiliesGroupItem.VisualTree;
            PropertyHierarchyItem systemFamiliesGroupVisualTree = GPM.PropertyTreeRoot.SystemFamilyTypesGroupItem.VisualTree;
            AllFamilyEntities?.ToList().ForEach(x =>
            {
                x.IsAllowed = x.GetRevitElement() is ElementType
                     && x.EnsureProtectedTypeExtensibleData(workspaceInfo.WorkspaceGuid) != null
                     && !(TargetProtectionSettings(x.ProtectedTypeExtensibleData)?.IsDeleted ?? true);
            });

            // The group's direct children are cleared first, so any checked state they get
            // afterwards comes only from the propagation calls below.
            if (externalFamiliesGroupVisualTree != null)
            {
                var externalFamiliesGroupVisualTreeDependencies = externalFamiliesGroupVisualTree.Dependencies;
                externalFamiliesGroupVisualTreeDependencies.ToList().ForEach(x =>
                {
                    x.IsAllowed = false;
                });
                // The negation applies to the nullable result. A child with an empty Dependencies
                // list gives true and is removed, while a child whose Dependencies is null gives
                // null, then false, and is kept.
                foreach (var item in externalFamiliesGroupVisualTreeDependencies.Where(x => !x.Dependencies?.Any() ?? false).ToList())
                {
                    externalFamiliesGroupVisualTree.RemoveDependencyItem(item);
                }
                // For each grandchild that has children, PropagateToParents is called from its
                // first child; one leaf per branch is taken as the starting point for updating its
                // ancestors.
                externalFamiliesGroupVisualTreeDependencies?.SelectMany(x => x?.Dependencies)?.WhereNN()?.Where(x => x.Dependencies?.Any() ?? false)?.Select(x => x.Dependencies.FirstOrDefault())?.ToList()?.ForEach(x => { x?.PropagateToParents(); });
                // Grandchildren whose Dependencies list is present but empty are leaves
                // themselves, so propagation starts from them directly. Grandchildren with a null
                // list are not included.
                var dependenciesChildNotAny = externalFamiliesGroupVisualTree.Dependencies?.SelectMany(x => x?.Dependencies)?.WhereNN()?.Where(x => !x.Dependencies?.Any() ?? false)?.ToList();
                foreach (var item in dependenciesChildNotAny)
                {
                    item.PropagateToParents();
                }
            }
            // Same pruning and propagation as for the external group, applied to system family
            // types.
            if (systemFamiliesGroupVisualTree != null)
            {
                var systemFamiliesGroupVisualTreeDependencies = systemFamiliesGroupVisualTree.Dependencies;
                systemFamiliesGroupVisualTreeDependencies.ToList().ForEach(x =>
                {
                    x.IsAllowed = false;
                });
                foreach (var item in systemFamiliesGroupVisualTreeDependencies.Where(x => !x.Dependencies?.Any() ?? false).ToList())
                {
                    systemFamiliesGroupVisualTree.RemoveDependencyItem(item);
                }
                systemFamiliesGroupVisualTreeDependencies?.SelectMany(x => x?.Dependencies)?.WhereNN()?.Where(x => x.Dependencies?.Any() ?? false)?.Select(x => x.Dependencies.FirstOrDefault())?.ToList()?.ForEach(x => { x?.PropagateToParents(); });
                var dependenciesChildNotAny = systemFamiliesGroupVisualTree.Dependencies?.SelectMany(x => x?.Dependencies)?.WhereNN()?.Where(x => !x.Dependencies?.Any() ?? false)?.ToList();
                foreach (var item in dependenciesChildNotAny)
                {
                    item.PropagateToParents();
                }

            }
        }

        /// <summary>
        /// The SelectionHandler_CurrentTab setter also calls this, so setting it raises that
        /// notification twice.
        /// </summary>
        public void ContentSelectionChanged()
        {
            RefreshProperty(nameof(SelectionHandler_CurrentTab));
        }

        /// <summary>
        /// An entity counts as changed when its data or its target setting is dirty. Unchecked
        /// entities whose setting is deleted are cleared, and checked entities whose setting is not
        /// deleted are written. An allowed entity with no setting counts as not deleted (?? false,
        /// negated) and is written. Changed entities matching neither rule are left alone, and no
        /// dirty flag is reset here.
        /// </summary>
        private void AcceptChanges()
        {
            var changedElements = AllFamilyEntities.Where(x => x.ProtectedTypeExtensibleData != null
            && (x.ProtectedTypeExtensibleData.IsDirty || (TargetProtectionSettings(x.ProtectedTypeExtensibleData)?.IsDirty ?? false))).ToList();
            var removeElements = changedElements.Where(x => !x.GetIsAllowed() && (TargetProtectionSettings(x.ProtectedTypeExtensibleData)?.IsDeleted ?? false)).ToList();
            var addElements = changedElements.Where(x => x.GetIsAllowed() && !(TargetProtectionSettings(x.ProtectedTypeExtensibleData)?.IsDeleted ?? false)).ToList();
            string transName = Resources.GuardianTypeProtection_TransactionName;
            using Transaction t = new Transaction(Document);
            // Revit requires an open transaction for document changes. Both loops run inside this
            // one, and Commit follows them, so removals and additions land in a single undo step.
            t.Start(transName);
            if (removeElements != null && removeElements.Any())
            {
                removeElements.ForEach(x =>
                {
                    ProtectedTypeExtensibleStorageHelper.ClearProtectedTypeInfoFromDocument(Document, x.GetRevitElement());
                    if (x.ProtectedTypeExtensibleData != null)
                    {
                        // The in-memory data is dropped after its stored copy is cleared, so this
                        // entity no longer counts as changed on a later accept.
                        x.ProtectedTypeExtensibleData = null;
                    }
                });
            }
            if (addElements != null && addElements.Any())
            {
                addElements.ForEach(x =>
                {
                    ProtectedTypeExtensibleStorageHelper.SetProtectedTypeInfoObject(x.GetRevitElement(), x.ProtectedTypeExtensibleData, true);
                });
            }
            t.Commit();
        }

        /// <summary>
        /// Toggles the clicked item's IsAllowed, where null counts as false, and collects the items
        /// that receive the same value. An external family passes it to the other selected items
        /// only when it is selected itself. Any other item type passes it to the whole selection.
        /// Children and grandchildren are added, and the hard-used flag is cleared on them and on
        /// the item itself.
        /// </summary>
        private void CheckItem(object obj)
        {
            if (obj is PropertyHierarchyItem item)
            {
                bool isAllowed = !item.IsAllowed.GetValueOrDefault(false);
                item.IsAllowed = isAllowed;
                System.Collections.Generic.List<PropertyHierarchyItem> propagateTo = null;
                // A null PropertyType becomes the enum's default value, which sends the item down
                // the non-external branch.
                if (item.Payload.PropertyType.GetValueOrDefault() == MelreNix.Model.PropertyType.ExternalFamily)
                {
                    // Clicking an external family outside the selection affects only that family
                    // and its descendants.
                    if (SelectedElements?.Contains(item) ?? false)
                    {
                        propagateTo = SelectedElements?.Where(x => x != item)?.ToList();
                    }
                }
                else
                {
                    propagateTo = SelectedElements?.ToList();
                }
                if (propagateTo == null)
                {
                    propagateTo = new System.Collections.Generic.List<PropertyHierarchyItem>();
                }
                if (item.Dependencies?.Any() ?? false)
                {
                    propagateTo.AddRange(item.Dependencies);
                    foreach (var dependency in item.Dependencies)
                    {
                        if (dependency.PayloadAsIPropertyItem != null)
                        {
                            dependency.PayloadAsIPropertyItem.IsHardUsed_CannotDelete = false;
                            if (dependency.Dependencies?.Any() ?? false)
                            {
                                propagateTo.AddRange(dependency.Dependencies);
                                foreach (var childDependency in dependency.Dependencies)
                                {
                                    if (childDependency.PayloadAsIPropertyItem != null)
                                    {
                                        childDependency.PayloadAsIPropertyItem.IsHardUsed_CannotDelete = false;
                                    }
                                }
                            }
                        }
                    }
                }
                if (item.PayloadAsIPropertyItem != null)
                {
                    item.PayloadAsIPropertyItem.IsHardUsed_CannotDelete = false;
                }
                // Adds one more level, the children of every collected item. For example,
                // selecting A and B and then clicking an external family A collects B, A's
                // children and grandchildren, and then the children of all of these.
                propagateTo.AddRange(propagateTo?.Where(x => x.Dependencies != null)?.SelectMany(x => x?.Dependencies)?.WhereNN()?.ToList() ?? new System.Collections.Generic.List<PropertyHierarchyItem>());
                // Overlapping levels and the selection can add the same item more than once, so
                // the list is deduplicated before Propagate.
                propagateTo = propagateTo.Distinct().ToList();
                item.Propagate(null, propagateTo, isAllowed, false);
            }
        }

        /// <summary>
        /// Opens a modal message editor filled from the entity's type protection setting. ModeType
        /// falls back to Guide when the setting or its enum is null.
        /// </summary>
        private void OpenMessagePopup(object selectedObject)
        {
            if (selectedObject is ProtectedTypeExtensibleData entity)
            {
                var protectedTypeSetting = entity.TypeProtectionSetting;
                var vm = PostableCommandMessageViewModel.Create(new PostableCommandSettings()
                {
                    MessageRtf = protectedTypeSetting?.AdminCommentRtf,
                    Message = protectedTypeSetting?.AdminComment,
                    ReqComment = protectedTypeSetting?.IsRequireComment,
                    SendEmail = protectedTypeSetting?.IsInstantlyNotifyOnProtection,
                    Mode = protectedTypeSetting?.InterventionType,
                    ModeType = protectedTypeSetting?.InterventionTypeEnum?? Mapping.InterventionModeType.Guide,
                    RTFReference = protectedTypeSetting?.Reference,
                    CommandInterventionMessage = Resources.Common_Type_protection
                });
                var view = new PostableCommandMessageView(AssociatedWindow?.GetWindow()) { DataContext = vm };
                vm.AssociatedWindow = view;
                var response = view.ShowDialog();
                // The dialog is still shown when there is no setting, but nothing is stored.
                if (protectedTypeSetting == null) { return; }
                    // On confirm, the edited text, RTF and reference are stored, user and UTC time
                    // are stamped, and the entity is marked dirty so AcceptChanges writes it. The
                    // same comment is then copied to the other selected items.
                    if (response.GetValueOrDefault(false))
                    {
                        protectedTypeSetting.AdminComment = vm.MessageText;
                        protectedTypeSetting.AdminCommentRtf = vm.MessageTextRtf;
                        protectedTypeSetting.Reference = vm.RTFReference;
                        protectedTypeSetting.Username = SoapApplication.LicenseInfo?.UserName;
                        protectedTypeSetting.LastModifiedDateUTC = DateTime.UtcNow;
                        entity.IsDirty = true;
                        UpdateSelectedItemsAdminComment(protectedTypeSetting);
                    }
                    else
                    {
                        // On cancel, RTF downloaded by the popup is still kept when the stored RTF
                        // is blank, so the next opening does not start empty.
                        if (string.IsNullOrWhiteSpace(protectedTypeSetting.AdminCommentRtf) && !string.IsNullOrWhiteSpace(vm.DownloadedRTF))
                        {
                        protectedTypeSetting.AdminCommentRtf = vm.DownloadedRTF;
                        }
                    }
            }
        }

        /// <summary>
        /// Only RevitEntity parameters that have protection data open the mode editor. A confirmed
        /// dialog changes nothing unless the intervention mode or the require-comment flag differs
        /// from the stored value.
        /// </summary>
        private void EditProtectionSetting(object param)
        {
            var selectedObject = param as RevitEntity;
            if (selectedObject?.ProtectedTypeExtensibleData is ProtectedTypeExtensibleData protectionEntity)
            {
                var protectedTypeSetting = protectionEntity.TypeProtectionSetting;
                var editProtectioView = new EditUserCommandsModeView(AssociatedWindow.GetWindow(), false);
                var vm = EditUserCommandsModeViewModel.Create(selectedObject.CaptionWithSuffix, protectedTypeSetting);
                editProtectioView.DataContext = vm;
                vm.AssociatedWindow = editProtectioView;
                var response = editProtectioView.ShowDialog();
                if (response.GetValueOrDefault(false))
                {
                    if (!(protectedTypeSetting.InterventionType == vm.InterventionMode &&
                        protectedTypeSetting.IsRequireComment == vm.ReqComment))
                    {
                        protectedTypeSetting.Username = SoapApplication.LicenseInfo?.UserName;
                        protectedTypeSetting.LastModifiedDateUTC = DateTime.UtcNow;
                        // The mode is stamped with the current user and UTC time before it is
                        // stored.
                        protectedTypeSetting.InterventionType = vm.InterventionMode.Value;
                        // The require-comment flag is taken from the dialog only for modes 0 and
                        // 1; for any other mode the stored flag is left as it was.
                        if (vm.InterventionMode == 0 || vm.InterventionMode == 1 )
                        {
                            protectedTypeSetting.IsRequireComment = vm.ReqComment.GetValueOrDefault();
                        }

                        // Marking the data dirty makes AcceptChanges pick this entity, and the
                        // same mode is then copied to the other selected items.
                        protectionEntity.IsDirty = true;
                        UpdateSelectedItemsMode(protectedTypeSetting);
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when more than one item is selected and the edited setting belongs to one of
        /// them. It copies mode, require-comment, user and timestamp to each other selected
        /// RevitEntity's setting. The source setting is skipped by comparing hash codes.
        /// </summary>
        private void UpdateSelectedItemsMode(ElementProtectionExtensibleSetting protectionExtensibleSetting)
        {
            if (SelectedElements?.Any() ?? false)
            {
                if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(protectionExtensibleSetting))
                {
                    return;
                }
                var selectedElements = SelectedElements.Select(x => x.Payload as RevitEntity);
                foreach (var item in selectedElements)
                {
                    if (item != null)
                    {
                        var protectedTypeSetting = item.ProtectedTypeExtensibleData?.TypeProtectionSetting;
                        if (protectedTypeSetting != null && protectedTypeSetting.GetHashCode() != protectionExtensibleSetting.GetHashCode())
                        {
                            // Events are suppressed during the copy so Setting_PropertyChanged
                            // does not re-stamp and re-propagate from each target.
                            protectedTypeSetting.SupressPropertyChangedEvent = true;
                            protectedTypeSetting.InterventionType = protectionExtensibleSetting.InterventionType;
                            protectedTypeSetting.IsRequireComment = protectionExtensibleSetting.IsRequireComment;
                            protectedTypeSetting.Username = protectionExtensibleSetting.Username;
                            protectedTypeSetting.LastModifiedDateUTC = protectionExtensibleSetting.LastModifiedDateUTC;
                            protectedTypeSetting.IsDirty = true;
                            protectedTypeSetting.SupressPropertyChangedEvent = false;
                            // Raised by hand because the suppressed assignments above sent no
                            // notification for the mode caption.
                            protectedTypeSetting.RefreshProperty("ModeCaptionLocale");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same selection rules as UpdateSelectedItemsMode, but copies the plain and RTF comment,
        /// the reference, the user and the timestamp.
        /// </summary>
        private void UpdateSelectedItemsAdminComment(ElementProtectionExtensibleSetting protectionExtensibleSetting)
        {
            if (SelectedElements?.Any() ?? false)
            {
                if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(protectionExtensibleSetting))
                {
                    return;
                }
                var selectedElements = SelectedElements.Select(x => x.Payload as RevitEntity);
                foreach (var item in selectedElements)
                {
                    if (item != null)
                    {
                        var protectedTypeSetting = item.ProtectedTypeExtensibleData?.TypeProtectionSetting;
                        if (protectedTypeSetting != null && protectedTypeSetting.GetHashCode() != protectionExtensibleSetting.GetHashCode())
                        {
                            protectedTypeSetting.SupressPropertyChangedEvent = true;
                            protectedTypeSetting.AdminComment = protectionExtensibleSetting.AdminComment;
                            protectedTypeSetting.AdminCommentRtf = protectionExtensibleSetting.AdminCommentRtf;
                            protectedTypeSetting.Reference = protectionExtensibleSetting.Reference;
                            protectedTypeSetting.Username = protectionExtensibleSetting.Username;
                            protectedTypeSetting.LastModifiedDateUTC = protectionExtensibleSetting.LastModifiedDateUTC;
                            protectedTypeSetting.IsDirty = true;
                            protectedTypeSetting.SupressPropertyChangedEvent = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to IsAllowed changes. Checking an entity creates or revives its protection
        /// data, and unchecking an entity that has a setting marks that setting deleted. Unchecking
        /// an entity with no setting does nothing.
        /// </summary>
        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IPropertyItem entity)
            {
                if (string.Equals(e?.PropertyName, nameof(entity.IsAllowed)))
                {
                    // Read before any data is created, so an entity checked for the first time
                    // sees null here and takes the branch that creates a fresh setting.
                    var setting = TargetProtectionSettings(entity?.ProtectedTypeExtensibleData);
                    if (entity.GetIsAllowed())
                    {
                        if (entity.ProtectedTypeExtensibleData == null)
                        {
                            entity.ProtectedTypeExtensibleData = ProtectedTypeExtensibleData.Create(entity.GetRevitElement());
                            if (entity.ProtectedTypeExtensibleData != null)
                            {
                                entity.ProtectedTypeExtensibleData.TypeProtectionSetting.PropertyChanged += Setting_PropertyChanged;
                            }
                        }

                        if (setting != null)
                        {
                            // Re-checking a type unchecked earlier clears IsDeleted, which moves
                            // it from the remove list to the add list in AcceptChanges.
                            setting.IsDeleted = false;
                            entity.ProtectedTypeExtensibleData.IsDirty = true;
                        }
                        else
                        {
                            // For example, checking a type that never had data creates the data
                            // and this new setting with the default comment and IsDeleted false.
                            // It is marked dirty, so AcceptChanges writes it.
                            setting = entity.ProtectedTypeExtensibleData.TypeProtectionSetting = ElementProtectionExtensibleSetting.Create(entity.GetRevitElement());
                            // The default comment is assigned before the handler is attached, so
                            // these assignments do not run Setting_PropertyChanged; the data is
                            // marked dirty explicitly instead.
                            setting.AdminComment = "The type you are attempting to modify is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                            setting.AdminCommentRtf = "The type you are attempting to modify is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                            entity.ProtectedTypeExtensibleData.RefreshProperty(nameof(entity.ProtectedTypeExtensibleData.TypeProtectionSetting));
                            setting.IsDeleted = false;
                            if (setting != null)
                            {
                                setting.Username = SoapApplication.LicenseInfo?.UserName;
                                setting.LastModifiedDateUTC = DateTime.UtcNow;
                                setting.PropertyChanged += Setting_PropertyChanged;
                            }
                            entity.ProtectedTypeExtensibleData.IsDirty = true;
                        }
                    }
                    else if(setting != null)
                    {
                        setting.Username = SoapApplication.LicenseInfo?.UserName;
                        setting.LastModifiedDateUTC = DateTime.UtcNow;
                        // A deleted setting on an unchecked entity places it in AcceptChanges'
                        // remove list.
                        setting.IsDeleted = true;
                        entity.ProtectedTypeExtensibleData.IsDirty = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to five setting properties. It marks the setting dirty and forces
        /// IsRequireComment off when InterventionType is 2. Username, timestamp and IsDirty are not
        /// among those names, so stamping here does not call back into this handler.
        /// </summary>
        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e?.PropertyName;
            bool propertyFlag = string.Equals(propertyName, "AdminComment") || string.Equals(propertyName, "AdminCommentRtf");
            if (string.Equals(propertyName, "InterventionType") ||
                string.Equals(propertyName, "IsInstantlyNotifyOnProtection") ||
                string.Equals(propertyName, "IsRequireComment")
                || propertyFlag)
            {
                if (sender is ElementProtectionExtensibleSetting setting && setting is ElementProtectionExtensibleSetting)
                {
                    if (!setting.IsDirty)
                    {
                        setting.IsDirty = true;
                    }
                    if (setting.InterventionType == 2 && setting.IsRequireComment == true)
                    {
                        setting.IsRequireComment = false;
                    }
                    setting.Username = SoapApplication.LicenseInfo?.UserName;
                    setting.LastModifiedDateUTC = DateTime.UtcNow;

                    // Copying to other items needs more than one selected item, with the sender
                    // among them. Returning early still leaves the sender dirty and stamped.
                    if (SelectedElements?.Any() ?? false)
                    {
                        if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(setting))
                        {
                            return;
                        }
                        var selectedElements = SelectedElements.Select(x => x.Payload as RevitEntity);
                        foreach (var item in selectedElements)
                        {
                            if (item != null)
                            {
                                var protectedTypeSetting = item.ProtectedTypeExtensibleData?.TypeProtectionSetting;
                                if (protectedTypeSetting != null && protectedTypeSetting.GetHashCode() != setting.GetHashCode())
                                {
                                    // Only the property that changed is copied, and only for mode,
                                    // notify and require-comment; comment changes are copied by
                                    // UpdateSelectedItemsAdminComment instead.
                                    protectedTypeSetting.SupressPropertyChangedEvent = true;
                                    if (string.Equals(propertyName, "InterventionType"))
                                    {
                                        protectedTypeSetting.InterventionType = setting.InterventionType;
                                    }
                                    if (string.Equals(propertyName, "IsInstantlyNotifyOnProtection"))
                                    {
                                        protectedTypeSetting.IsInstantlyNotifyOnProtection = setting.IsInstantlyNotifyOnProtection;
                                    }
                                    if (string.Equals(propertyName, "IsRequireComment"))
                                    {
                                        // Require-comment is copied only to targets whose
                                        // IsNotMonitorModeType is true.
                                        if (protectedTypeSetting.IsNotMonitorModeType)
                                        {
                                            protectedTypeSetting.IsRequireComment = setting.IsRequireComment;
                                        }
                                    }
                                    protectedTypeSetting.Username = SoapApplication.LicenseInfo?.UserName;
                                    protectedTypeSetting.LastModifiedDateUTC = DateTime.UtcNow;
                                    protectedTypeSetting.IsDirty = true;
                                    protectedTypeSetting.SupressPropertyChangedEvent = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches by the hash code of each selected payload's type protection setting. A null
        /// setting or an empty selection gives false, which stops the copy methods from spreading
        /// an edit made outside the selection.
        /// </summary>
        private bool IsSettingInSelectedItems(ElementProtectionExtensibleSetting elementProtectionExtensibleSetting)
        {
            if (elementProtectionExtensibleSetting != null)
            {
                if (SelectedElements?.Any() ?? false)
                {
                    return SelectedElements.Any(x => (x.Payload as RevitEntity)?.ProtectedTypeExtensibleData?.TypeProtectionSetting?.GetHashCode() == elementProtectionExtensibleSetting.GetHashCode());
                }
            }
            return false;
        }
    }
}
