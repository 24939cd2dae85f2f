/*
 * Backs a dialog where the user marks Revit view filters as protected, edits each filter's
 * protection setting (admin message, intervention type, require-comment flag) and then writes the
 * changes into the document in one transaction. The constructor loads the interaction settings,
 * builds the explorer context and manager, marks tree items allowed from stored protection data,
 * and only then subscribes to entity and setting change events. Checking an item toggles IsAllowed
 * and propagates it. Entity_PropertyChanged then creates, revives or deletes the filter's
 * protection data, and Setting_PropertyChanged and the two edit dialogs copy a changed setting
 * onto the other selected filters when several are selected. AcceptChanges sorts the dirty
 * entities into clear and set lists and applies them, while SearchText isolates matching tree
 * items.
 */
using Autodesk.Revit.DB;
using Soap.CompanySettings;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Linq;
using System.ComponentModel;
using Soap.CustomControls;
using System.Collections.Generic;
using Soap.GuardianPropertyContract;
using Soap.Properties;
using System.IO;
using Soap.Revit.Applications;
using Autodesk.Revit.Attributes;
using Soap.Notifications;

namespace Soap.ProtectedViewFilters
{
    public class ProtectedViewFiltersViewModel : ViewModelBase
    {
        /// <summary>
        /// Revit document being edited; AcceptChanges opens its transaction on it and passes it to
        /// the clear helper.
        /// </summary>
        Document Document;
        /// <summary>
        /// Set once in the constructor; FilterContent reaches the property manager through it for
        /// search isolation.
        /// </summary>
        private PropertyExplorerContext _context;
        public PropertyExplorerContext Context
        {
            get => _context;
            set
            {
                if (Equals(_context, value)) return;
                _context = value;
                RefreshProperty(nameof(Context));
            }
        }

        private GuardianPropertyManager _gpm;
        /// <summary>
        /// AllViewFilterEntities is read through GPM.DEM, so replacing the manager also raises a
        /// change for that list.
        /// </summary>
        public GuardianPropertyManager GPM
        {
            get => _gpm;
            set
            {
                if (Equals(_gpm, value)) return;
                _gpm = value;
                RefreshProperty(nameof(AllViewFilterEntities));
                RefreshProperty(nameof(GPM));
            }
        }

        private UserInteractionSettings _applicableUserInteractionSettings;
        /// <summary>
        /// IsModeFeatureTurnedOff and its description are derived from this object, so both are
        /// raised whenever it is replaced.
        /// </summary>
        public UserInteractionSettings ApplicableUserInteractionSettings
        {
            get => _applicableUserInteractionSettings;
            set
            {
                if (Equals(_applicableUserInteractionSettings, value)) return;
                _applicableUserInteractionSettings = value;
                RefreshProperty(nameof(IsModeFeatureTurnedOff));
                RefreshProperty(nameof(ModeFeatureTurnedOffDescription));
                RefreshProperty(nameof(ApplicableUserInteractionSettings));
            }
        }
        /// <summary>
        /// Backing field for the selector that maps a filter's extensible data to its protection
        /// setting.
        /// </summary>
        private Func<ProtectedViewFilterExtensibleData,
            ElementProtectionExtensibleSetting> _targetProtectionSettings;

        /// <summary>
        /// Every lookup of a filter's protection setting goes through this selector. The
        /// constructor sets it to x?.ViewFilterProtectionSetting, so null data yields null, and
        /// callers fall back with ?? defaults.
        /// </summary>
        private Func<ProtectedViewFilterExtensibleData, ElementProtectionExtensibleSetting>
            TargetProtectionSettings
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
        /// The order matters. GPM must be set before AllViewFilterEntities is read, and
        /// TargetProtectionSettings before AdjustTreeForViewFilterProtection calls it. The initial
        /// IsAllowed values are assigned before RegisterPropertyChangedEventForAllEntities, so
        /// those assignments reach no Entity_PropertyChanged handler of this view model.
        /// </summary>
        public ProtectedViewFiltersViewModel(Document document)
        {
            Document = document;
            this.ApplicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document, true);
            this.Context = PropertyExplorerContextFactory.Create_ForSinglePropertyType_ViewFilterProtectionDialog(document);
            this.GPM = this.Context.GuardianPropertyManager;
            TargetProtectionSettings =
                (x =>
                {
                    return x?.ViewFilterProtectionSetting;
                });
            AdjustTreeForViewFilterProtection();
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

        private TreeViewSelectionHandler<PropertyHierarchyItem> _selectionHandler_CurrentTab;
        
        /// <summary>
        /// SelectedElements is computed from this handler, so replacing the handler raises it too.
        /// </summary>
        public TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler_CurrentTab
        {
            get => _selectionHandler_CurrentTab;
            set
            {
                if (Equals(_selectionHandler_CurrentTab, value)) return;
                _selectionHandler_CurrentTab = value;
                RefreshProperty(nameof(SelectedElements));
                RefreshProperty(nameof(SelectionHandler_CurrentTab));
                ContentSelectionChanged();
            }
        }

        /// <summary>
        /// The feature counts as off only when settings exist and EnableViewFilterProtection is
        /// false. With null settings, ?? true makes the result false, which means the feature is
        /// on.
        /// </summary>
        public bool IsModeFeatureTurnedOff => !(ApplicableUserInteractionSettings?.EnableViewFilterProtection ?? true);

        /// <summary>
        /// Empty string while the feature is on; the resource text only while it is off.
        /// </summary>
        public string ModeFeatureTurnedOffDescription =>
            IsModeFeatureTurnedOff
                ? Soap.Properties.Resources.ProtectedViewFiltersViewModel_ProtectionTurnedOff_Text
                : string.Empty;

        private string _searchText;

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // The comparison is ordinal, so setting identical text does not re-run filtering.
                if (string.Equals(_searchText, value, StringComparison.Ordinal)) return;
                _searchText = value;
                RefreshProperty(nameof(SearchText));
                RefreshProperty(nameof(SearchText));
                // Each real change of the text re-applies the tree filter immediately.
                FilterContent();
            }
        }

        /// <summary>
        /// Non-empty text isolates tree items with an item predicate and a parent predicate. Empty
        /// text drops the temporary isolation. In both cases HasProperties is refreshed afterwards
        /// so the tree reflects the new visibility.
        /// </summary>
        private void FilterContent()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                var filterFunction = GetSearchTextFilterFunction();
                var filterFunction_parent = GetSearchTextFilterFunction_parent();
                Context.GuardianPropertyManager?.IsolateElementsTemporaryByFunc(filterFunction, filterFunction_parent);
            }
            else
            {
                Context.GuardianPropertyManager?.ResetTemporaryVisiblity();
            }

            Context.GuardianPropertyManager?.RefreshHasProperties();
        }

        private Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction()
        {
            return GetSearchTextFilterFunction(SearchText);
        }

        /// <summary>
        /// Empty text lets every item pass. Property items match by name, honouring
        /// keepEmptyPropertyItemParents. Any other node passes when it does not lazy-load its
        /// dependencies or already has at least one. For example, a group with
        /// HasLazyLoadedDependencies true and an empty Dependencies list is filtered out.
        /// </summary>
        internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction(string searchText, bool keepEmptyPropertyItemParents = false)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return (x) => true;
            }

            return (x) =>
            {
                if (x is IPropertyItem x1)
                {
                    return x1.SearchInPropertyName(searchText, keepEmptyPropertyItemParents);
                }
                else
                {
                    return (!x.HasLazyLoadedDependencies || (x.Dependencies?.Any() ?? false));
                }
            };
        }

        private Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent()
        {
            return (GetSearchTextFilterFunction_parent(SearchText));
        }

        /// <summary>
        /// Empty text lets every parent pass. Otherwise a null parent passes, and a non-null one
        /// must match the text by name.
        /// </summary>
        internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return (x) => true;
            }

            return (x) =>
            {
                return x == null || x.SearchInPropertyName(searchText);
            };
        }

        /// <summary>
        /// Rebuilt on each access, so every read returns a fresh list reflecting the handler's
        /// current selection.
        /// </summary>
        public IEnumerable<PropertyHierarchyItem> SelectedElements =>
            _SelectedElements();

        /// <summary>
        /// Each entry of SelectedList is added in order whether or not it carries a property item
        /// payload, so the result mirrors the selection. With no handler or no list, the result is
        /// empty.
        /// </summary>
        private List<PropertyHierarchyItem> _SelectedElements()
        {
            var ret = new List<PropertyHierarchyItem>();
            if (SelectionHandler_CurrentTab?.SelectedList != null)
            {
                foreach (var item in SelectionHandler_CurrentTab.SelectedList)
                {
                    if (item?.PayloadAsIPropertyItem != null)
                    {
                        ret.Add(item);
                    }
                    else
                    {
                        ret.Add(item);
                    }
                }
            }

            return ret;
        }


        /// <summary>
        /// Gets all view filter entities from the GuardianPropertyManager.
        /// </summary>
        private IEnumerable<IPropertyItem> AllViewFilterEntities
        {
            // Read live from the manager on every access; GPM must already be set.
            get => GPM.DEM.ViewFilter_All;
        }


        /// <summary>
        /// Registers PropertyChanged event handlers for all entities in the AllViewFilterEntities collection.
        /// </summary>
        private void RegisterPropertyChangedEventForAllEntities()
        {
            // ToList takes a snapshot before the handlers are attached. Each entity gets
            // Entity_PropertyChanged, and each existing protection setting gets
            // Setting_PropertyChanged.
            AllViewFilterEntities.ToList().ForEach(x =>
            {
                x.PropertyChanged += Entity_PropertyChanged;
                if (x.ProtectedViewFilterExtensibleData != null)
                {
                    ElementProtectionExtensibleSetting elementProtectionExtensibleSetting = null;
                    if(x?.ProtectedViewFilterExtensibleData?.ViewFilterProtectionSetting != null 
                        && String.IsNullOrEmpty(x.ProtectedViewFilterExtensibleData.ViewFilterProtectionSetting.AdminComment)
                      )
                    {
                        // A setting with an empty AdminComment receives the default message in
                        // both the plain and RTF fields. This happens before
                        // Setting_PropertyChanged is attached below, so filling the default does
                        // not go through that handler.
                        x.ProtectedViewFilterExtensibleData.ViewFilterProtectionSetting.AdminComment =
                                                    "The view filter you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                        x.ProtectedViewFilterExtensibleData.ViewFilterProtectionSetting.AdminCommentRtf = 
                                                    "The view filter you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                    }
                    elementProtectionExtensibleSetting = x.ProtectedViewFilterExtensibleData.ViewFilterProtectionSetting;
                    if(elementProtectionExtensibleSetting != null)
                    {
                        elementProtectionExtensibleSetting.PropertyChanged += Setting_PropertyChanged;
                    }
                }
            });
        }

        /// <summary>
        /// Removes the handlers that RegisterPropertyChangedEventForAllEntities adds. A setting
        /// subscribed later in Entity_PropertyChanged is unsubscribed only if it is still the
        /// filter's current ViewFilterProtectionSetting.
        /// </summary>
        internal void UnregisterPropertyChangedEventForAllEntities()
        {
            AllViewFilterEntities.ToList().ForEach(x =>
            {
                x.PropertyChanged -= Entity_PropertyChanged;
                if (x.ProtectedViewFilterExtensibleData != null)
                {
                    var setting = x.ProtectedViewFilterExtensibleData.ViewFilterProtectionSetting;
                    if(setting != null)
                    {
                        setting.PropertyChanged -= Setting_PropertyChanged;
                    }
                }
            });
        }

        private void AdjustTreeForViewFilterProtection()
        {
            // Supplies the workspace GUID passed to EnsureProtectedViewFilterExtensibleData for
            // each filter below.
            var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();
            var visualTree = GPM.PropertyTreeRoot.ViewFilters.VisualTree;

            // Without a visual tree, no IsAllowed flag is touched.
            if(visualTree != null)
            {
                // Every direct tree dependency is first set to not allowed, and then each view
                // filter entity is re-evaluated on its own.
                visualTree.Dependencies.ToList().ForEach(x =>
                {
                    x.IsAllowed = false;
                });

                AllViewFilterEntities.ToList().ForEach(x =>
                {
                    // An entity is allowed only when Ensure returns data and its setting exists
                    // and is not deleted. A null setting gives ?.IsDeleted null, ?? true and then
                    // false, so the entity stays unchecked; a setting with IsDeleted false is
                    // checked.
                    x.IsAllowed = (x.EnsureProtectedViewFilterExtensibleData(workspaceInfo.WorkspaceGuid) != null
                                    && !(TargetProtectionSettings(x.ProtectedViewFilterExtensibleData)?.IsDeleted ?? true));
                });
            }
        }

        public void ContentSelectionChanged()
        {
        }


        /// <summary>
        /// Applies the in-memory protection state to the Revit elements.
        /// </summary>
        private void AcceptChanges()
        {
            // An entity counts as dirty when its data exists and either the data or its setting is
            // flagged dirty.
            var dirtyEntities = AllViewFilterEntities.Where(x => x.ProtectedViewFilterExtensibleData != null && (x.ProtectedViewFilterExtensibleData.IsDirty || (TargetProtectionSettings(x.ProtectedViewFilterExtensibleData)?.IsDirty ?? false))).ToList();
            // Cleared entities must be unchecked and have a setting marked deleted; a null setting
            // gives false here.
            var forClear = dirtyEntities.Where(x => !x.GetIsAllowed() && (TargetProtectionSettings(x.ProtectedViewFilterExtensibleData)?.IsDeleted ?? false)).ToList();
            // Set entities must be checked and not deleted; a null setting gives ?? false and so
            // counts as not deleted. An unchecked entity with a null setting falls into neither
            // list and is left untouched.
            var forSet = dirtyEntities.Where(x => x.GetIsAllowed() && !(TargetProtectionSettings(x.ProtectedViewFilterExtensibleData)?.IsDeleted ?? false)).ToList();
            var transactionName = Resources.GuardianViewFilterProtection_TransactionName;

            // All clears and sets run inside one named transaction that is committed once at the
            // end; the using block disposes it.
            using (Transaction tran = new Transaction(Document))
            {
                tran.Start(transactionName);
                if (forClear != null && forClear.Any())
                {
                    //clean all viewfilters
                    forClear.ForEach(x =>
                    {
                        // Removes the stored info from the element and drops the in-memory data,
                        // so the entity is treated as unprotected afterwards.
                        ProtectedViewFilterExtensibleStorageHelper.ClearProtectedViewFilterInfoFromDocument(Document, x.GetRevitElement());
                        if (x.ProtectedViewFilterExtensibleData != null)
                        {
                            x.ProtectedViewFilterExtensibleData = null;
                        }
                    });
                }

                if (forSet != null && forSet.Any())
                {
                    //set view filter's from forSet
                    forSet.ForEach(x =>
                    {
                        // Writes each checked filter's current data object onto its Revit element.
                        ProtectedViewFilterExtensibleStorageHelper.SetProtectedViewFilterInfoObject(x.GetRevitElement(), x.ProtectedViewFilterExtensibleData, true);
                    });
                }

                tran.Commit();
            }
        }
        /// <summary>
        /// Toggles the clicked item and propagates the new state. A null IsAllowed counts as false,
        /// so the item becomes checked.
        /// </summary>
        private void CheckItem(object obj)
        {
            if (obj is PropertyHierarchyItem item)
            {
                bool state = !item.IsAllowed.GetValueOrDefault(false);
                item.IsAllowed = state;
                // If the clicked item is part of the selection, the whole selection is carried
                // along. Otherwise the list starts empty and only the item itself is propagated.
                var selectedItems = (SelectedElements?.Contains(item) ?? false) ? SelectedElements?.ToList() : null;
                selectedItems ??= new List<PropertyHierarchyItem>();
                // A node without a property item payload adds its direct children, so checking a
                // group reaches the filters under it.
                if (item.PayloadAsIPropertyItem == null)
                {
                    selectedItems.AddRange(item.Dependencies);
                }
                // ToList materialises the children before AddRange appends them, so the list is
                // not modified while it is being enumerated. This adds only one level below the
                // items gathered so far.
                selectedItems.AddRange(selectedItems?.Where(x => x?.Dependencies != null)
                    ?.SelectMany(x => x?.Dependencies)?.WhereNN()?.ToList() ?? new List<PropertyHierarchyItem>());
                // Distinct removes items added twice, for example a selected child that is also a
                // child of a selected group.
                selectedItems = selectedItems?.Distinct()?.ToList();
                item.Propagate(null, selectedItems, state, false);
            }
        }

        /// <summary>
        /// Shows the admin message dialog for one filter's setting, owned by this view model's
        /// window.
        /// </summary>
        private void OpenMessagePopup(object selectedObject)
        {
            if (selectedObject is ProtectedViewFilterExtensibleData parameterBindingExtensibleData)
            {
                ElementProtectionExtensibleSetting settings = null;
                settings = parameterBindingExtensibleData.ViewFilterProtectionSetting;

                // With a null setting every field is null and ModeType falls back to Guide, yet
                // the dialog is still shown.
                var postableCommandMessageViewModel = PostableCommandMessageViewModel.Create(new PostableCommandSettings
                {
                    MessageRtf = settings?.AdminCommentRtf,
                    Message = settings?.AdminComment,
                    ReqComment = settings?.IsRequireComment,
                    SendEmail = settings?.IsInstantlyNotifyOnProtection,
                    Mode = settings?.InterventionType,
                    ModeType = settings?.InterventionTypeEnum ?? Mapping.InterventionModeType.Guide,
                    RTFReference = settings?.Reference,
                    CommandInterventionMessage = Resources.Common_ViewFilter_protection
                });

                var postableCommandMessageView =
                    new PostableCommandMessageView(AssociatedWindow?.GetWindow())
                    {
                        DataContext = postableCommandMessageViewModel
                    };

                postableCommandMessageViewModel.AssociatedWindow = postableCommandMessageView;

                var result = postableCommandMessageView.ShowDialog();

                // Data without a setting has nothing to write back.
                if (settings == null)
                {
                    return;
                }

                // On OK, the message, RTF and reference are copied back, the setting is stamped
                // with the user and UTC time, and the data is flagged dirty so AcceptChanges picks
                // it up. The same comment is then spread to the other selected filters.
                if (result.GetValueOrDefault(false))
                {
                    // Settings is non-null here. Data without a setting returned above.
                    settings.AdminComment = postableCommandMessageViewModel.MessageText;
                    settings.AdminCommentRtf = postableCommandMessageViewModel.MessageTextRtf;
                    settings.Reference = postableCommandMessageViewModel.RTFReference;

                    settings.Username = SoapApplication.LicenseInfo?.UserName;
                    settings.LastModifiedDateUTC = DateTime.UtcNow;
                    parameterBindingExtensibleData.IsDirty = true;

                    UpdateSelectedItemsAdminComment(settings);
                }
                else
                {
                    // On cancel, only an empty RTF comment is filled, with the RTF the dialog
                    // downloaded, and the data is not flagged dirty.
                    if (string.IsNullOrWhiteSpace(settings.AdminCommentRtf) &&
                        !string.IsNullOrWhiteSpace(postableCommandMessageViewModel.DownloadedRTF))
                    {
                        settings.AdminCommentRtf = postableCommandMessageViewModel.DownloadedRTF;
                    }
                }
            }
        }

        ///<summary>
        ///Dialog to edit Intervention Type(Message, Mode and require comment)
        ///</summary>
        private void EditProtectionSetting(object param)
        {
            // Anything other than a RevitEntity with protection data is ignored.
            var selectedItem = param as RevitEntity;
            var paramBindingExtData = selectedItem?.ProtectedViewFilterExtensibleData;
            if (paramBindingExtData != null)
            {
                var elementProtectionExtensibleSetting = paramBindingExtData.ViewFilterProtectionSetting;
                var editUserCommandsModeView = new EditUserCommandsModeView(AssociatedWindow.GetWindow(), false);
                var editUserCommandsModeViewModel = EditUserCommandsModeViewModel.Create(selectedItem.CaptionWithSuffix, elementProtectionExtensibleSetting);
                editUserCommandsModeView.DataContext = editUserCommandsModeViewModel;
                editUserCommandsModeViewModel.AssociatedWindow = editUserCommandsModeView;

                var result = editUserCommandsModeView.ShowDialog();

                if (result.GetValueOrDefault(false))
                {
                    // Nothing is written unless the dialog's mode or require-comment value differs
                    // from the setting.
                    if (elementProtectionExtensibleSetting.InterventionType != editUserCommandsModeViewModel.InterventionMode ||
                        elementProtectionExtensibleSetting.IsRequireComment != editUserCommandsModeViewModel.ReqComment)
                    {
                        elementProtectionExtensibleSetting.Username = SoapApplication.LicenseInfo?.UserName;
                        elementProtectionExtensibleSetting.LastModifiedDateUTC = DateTime.UtcNow;

                        elementProtectionExtensibleSetting.InterventionType = editUserCommandsModeViewModel.InterventionMode.Value;
                        // The require-comment flag is copied only for modes 0 and 1; for any other
                        // mode this method leaves the flag unchanged.
                        if (editUserCommandsModeViewModel.InterventionMode == 0 ||
                            editUserCommandsModeViewModel.InterventionMode == 1)
                        {
                            elementProtectionExtensibleSetting.IsRequireComment =
                                editUserCommandsModeViewModel.ReqComment.GetValueOrDefault();
                        }

                        // Flagging the data dirty puts the filter into AcceptChanges' dirty list.
                        paramBindingExtData.IsDirty = true;
                        UpdateSelectedItemsMode(elementProtectionExtensibleSetting);
                    }
                }
            }
        }

        /// <summary>
        /// Spreads the mode, require-comment flag, user and time to the other selected filters. It
        /// acts only when more than one item is selected and the edited setting belongs to one of
        /// them. For example, if A, B and C are selected and A is edited, B and C take A's values;
        /// if the edited setting belongs to an unselected filter, nothing changes.
        /// </summary>
        private void UpdateSelectedItemsMode(ElementProtectionExtensibleSetting protectionExtensibleSetting)
        {

            if (SelectedElements?.Any() ?? false)
            {
                //If selected item is single then return
                if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(protectionExtensibleSetting))
                {
                    return;
                }
                //Update message for all selected items
                foreach (var selectedElement in SelectedElements.Select(x => x.Payload as RevitEntity))
                {
                    if (selectedElement != null)
                    {
                        var setting = selectedElement.ProtectedViewFilterExtensibleData?.ViewFilterProtectionSetting;
                        // Settings are matched by hash code, which skips the edited setting
                        // itself.
                        if (setting != null && setting.GetHashCode() != protectionExtensibleSetting.GetHashCode())
                        {
                            // The copies are bracketed by SupressPropertyChangedEvent set and then
                            // cleared, and ModeCaptionLocale is raised by hand afterwards.
                            setting.SupressPropertyChangedEvent = true;
                            setting.InterventionType = protectionExtensibleSetting.InterventionType;
                            setting.IsRequireComment = protectionExtensibleSetting.IsRequireComment;
                            setting.Username = protectionExtensibleSetting.Username;
                            setting.LastModifiedDateUTC = protectionExtensibleSetting.LastModifiedDateUTC;
                            setting.IsDirty = true;
                            setting.SupressPropertyChangedEvent = false;
                            setting.RefreshProperty("ModeCaptionLocale");
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// Uses the same rules as UpdateSelectedItemsMode, but copies the comment text, RTF,
        /// reference, user and time, and raises no caption refresh.
        /// </summary>
        private void UpdateSelectedItemsAdminComment(ElementProtectionExtensibleSetting protectionExtensibleSetting)
        {            
            if (SelectedElements?.Any() ?? false)
            {
                //If selected item is single then return
                if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(protectionExtensibleSetting))
                {
                    return;
                }
                //Update message for all selected items
                foreach (var selectedElement in SelectedElements.Select(x => x.Payload as RevitEntity))
                {
                    if (selectedElement != null)
                    {
                        var setting = selectedElement.ProtectedViewFilterExtensibleData?.ViewFilterProtectionSetting;
                        if (setting != null && setting.GetHashCode() != protectionExtensibleSetting.GetHashCode())
                        {
                            setting.SupressPropertyChangedEvent = true;
                            setting.AdminComment = protectionExtensibleSetting.AdminComment;
                            setting.AdminCommentRtf = protectionExtensibleSetting.AdminCommentRtf;
                            setting.Reference = protectionExtensibleSetting.Reference;
                            setting.Username = protectionExtensibleSetting.Username;
                            setting.LastModifiedDateUTC = protectionExtensibleSetting.LastModifiedDateUTC;
                            setting.IsDirty = true;
                            setting.SupressPropertyChangedEvent = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts only to IsAllowed changes and keeps the protection data in step, so AcceptChanges
        /// can sort the filter into its set or clear list.
        /// </summary>
        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is IPropertyItem entity)
            {
                if (string.Equals(e?.PropertyName, nameof(RevitEntity.IsAllowed)))
                {
                    // The setting is read before any data is created. For a filter that had no
                    // data, it stays null and the branch that creates a new setting is taken.
                    var protectionSetting = TargetProtectionSettings(entity?.ProtectedViewFilterExtensibleData);
                    if (entity.GetIsAllowed())
                    {
                        if (entity.ProtectedViewFilterExtensibleData == null)
                        {
                            // Newly created data has its setting subscribed at once.
                            entity.ProtectedViewFilterExtensibleData = ProtectedViewFilterExtensibleData.Create(entity.GetRevitElement());
                            if (entity.ProtectedViewFilterExtensibleData != null)
                            {
                                entity.ProtectedViewFilterExtensibleData.ViewFilterProtectionSetting.PropertyChanged += Setting_PropertyChanged;
                            }
                        }

                        // An existing setting is simply revived and flagged dirty, keeping its
                        // message and mode.
                        if (protectionSetting != null)
                        {
                            //existing settings inside ProtectedViewFilterExtensibleData
                            protectionSetting.IsDeleted = false;
                            entity.ProtectedViewFilterExtensibleData.IsDirty = true;
                        }
                        else
                        {
                            //no settings inside ProtectedViewFilterExtensibleData. Empty ProtectedViewFilterExtensibleData
                            protectionSetting = entity.ProtectedViewFilterExtensibleData.ViewFilterProtectionSetting = ElementProtectionExtensibleSetting.Create(entity.GetRevitElement());
                            protectionSetting.AdminComment =
                                "The view filter you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                            protectionSetting.AdminCommentRtf =
                                "The view filter you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                            // Raised so anything bound to the data sees the replaced setting.
                            entity.ProtectedViewFilterExtensibleData.RefreshProperty(nameof(ProtectedViewFilterExtensibleData.ViewFilterProtectionSetting));
                            protectionSetting.IsDeleted = false;

                            if (protectionSetting != null)
                            {
                                protectionSetting.Username = SoapApplication.LicenseInfo?.UserName;
                                protectionSetting.LastModifiedDateUTC = DateTime.UtcNow;
                                protectionSetting.PropertyChanged += Setting_PropertyChanged;
                            }
                            entity.ProtectedViewFilterExtensibleData.IsDirty = true;
                        }
                    }
                    else
                    {
                        // Unchecking a filter that has a setting stamps it, marks it deleted and
                        // flags the data dirty, which puts it into the clear list. A filter
                        // without a setting is left untouched.
                        if (protectionSetting != null)
                        {
                            protectionSetting.Username = SoapApplication.LicenseInfo?.UserName;
                            protectionSetting.LastModifiedDateUTC = DateTime.UtcNow;
                            protectionSetting.IsDeleted = true;
                            entity.ProtectedViewFilterExtensibleData.IsDirty = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles edits to the intervention type, instant notify, require-comment and both message
        /// fields of any subscribed setting.
        /// </summary>
        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string name = e?.PropertyName;
            bool isMessageChanged = string.Equals(name, nameof(ElementProtectionExtensibleSetting.AdminComment))
                                    || string.Equals(name, nameof(ElementProtectionExtensibleSetting.AdminCommentRtf));

            if ((string.Equals(name, nameof(ElementProtectionExtensibleSetting.InterventionType)) ||
                string.Equals(name, nameof(ElementProtectionExtensibleSetting.IsInstantlyNotifyOnProtection)) ||
                string.Equals(name, nameof(ElementProtectionExtensibleSetting.IsRequireComment)))
                || isMessageChanged
                )
            {
                if (sender is ElementProtectionExtensibleSetting elementProtectionExtensibleSetting)
                {
                    // The change flags the setting dirty, so AcceptChanges will include its
                    // filter.
                    if (!elementProtectionExtensibleSetting.IsDirty)
                    {
                        elementProtectionExtensibleSetting.IsDirty = true;
                    }
                    // With intervention type 2, the require-comment flag is forced off.
                    if(elementProtectionExtensibleSetting.InterventionType == 2
                        && elementProtectionExtensibleSetting.IsRequireComment)
                    {
                        elementProtectionExtensibleSetting.IsRequireComment = false;
                    }
                    elementProtectionExtensibleSetting.Username = SoapApplication.LicenseInfo?.UserName;
                    elementProtectionExtensibleSetting.LastModifiedDateUTC = DateTime.UtcNow;

                    // With more than one item selected and the sender among them, the change is
                    // copied onto the other selected settings.
                    if (SelectedElements?.Any() ?? false)
                    {
                        //If selected item is single then return
                        if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(elementProtectionExtensibleSetting))
                        {
                            return;
                        }
                        //Update with selected items
                        foreach (var selectedElement in SelectedElements.Select(x => x.Payload as RevitEntity))
                        {
                            if (selectedElement != null)
                            {
                                var setting = selectedElement.ProtectedViewFilterExtensibleData?.ViewFilterProtectionSetting;
                                // Matching by hash code skips the sender's own setting.
                                if (setting != null && setting.GetHashCode() != elementProtectionExtensibleSetting.GetHashCode())
                                {
                                    setting.SupressPropertyChangedEvent = true;

                                    // Only the property that changed is copied. For a message
                                    // change, the other settings receive just the user, time and
                                    // dirty flag.
                                    if (string.Equals(name, nameof(ElementProtectionExtensibleSetting.InterventionType)))
                                    {
                                        setting.InterventionType = elementProtectionExtensibleSetting.InterventionType;
                                    }
                                    if (string.Equals(name, nameof(ElementProtectionExtensibleSetting.IsInstantlyNotifyOnProtection)))
                                    {
                                        setting.IsInstantlyNotifyOnProtection = elementProtectionExtensibleSetting.IsInstantlyNotifyOnProtection;
                                    }
                                    // The require-comment flag is copied only onto settings whose
                                    // IsNotMonitorModeType is true.
                                    if (string.Equals(name,nameof(ElementProtectionExtensibleSetting.IsRequireComment))
                                        && setting.IsNotMonitorModeType)
                                    {
                                        setting.IsRequireComment = elementProtectionExtensibleSetting.IsRequireComment;
                                    }

                                    setting.Username = SoapApplication.LicenseInfo?.UserName;
                                    setting.LastModifiedDateUTC = DateTime.UtcNow;
                                    setting.IsDirty = true;

                                    setting.SupressPropertyChangedEvent = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines if the specified ElementProtectionExtensibleSetting exists within the currently selected elements.
        /// </summary>
        /// <param name="elementProtectionExtensibleSetting">The setting to search for within the selected elements.</param>
        /// <returns>True if the setting is found in the selected elements, otherwise false.</returns>
        private bool IsSettingInSelectedItems(ElementProtectionExtensibleSetting elementProtectionExtensibleSetting)
        {
            // A setting is found when its hash code equals that of a selected filter's setting. A
            // null setting or an empty selection gives false.
            return elementProtectionExtensibleSetting != null 
                && (SelectedElements?.Any() ?? false) 
                    && SelectedElements.Any(x => (x.Payload as RevitEntity)?.ProtectedViewFilterExtensibleData?.ViewFilterProtectionSetting?.GetHashCode() == elementProtectionExtensibleSetting.GetHashCode());
        }
    }
}
