/*
 * Backs the dialog in which the families of a Revit document are marked as protected, either
 * against editing or against mirroring, as chosen at construction. The constructor builds a
 * property explorer context and checks each family in the tree that already has a live setting of
 * the chosen kind. It then subscribes to change events on the families and their settings.
 * Checking items, editing a mode or editing an admin message changes only in-memory protection
 * data, marks it dirty and copies the change to the other selected families. AcceptChanges then
 * writes deletions and updates to the document in one Revit transaction.
 */
#nullable disable
using Soap.CompanySettings;
using Soap.CustomControls;
using Soap.GuardianPropertyContract;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.NewDocLoader.Entity;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Document = Autodesk.Revit.DB.Document;

namespace Soap.ProtectedFamilies
{
    /// <summary>
    /// Each lookup of a per-family setting picks the mirror or the family setting of a
    /// ProtectedElementExtensibleData by ForMirrorProtection, through TargetProtectionSettings or
    /// an explicit if. One instance therefore works on one of the two settings at a time.
    /// </summary>
    public class ProtectedFamiliesViewModel : ViewModelBase
    {
        /// <summary>
        /// Revit document whose families are listed. AcceptChanges opens its transaction on it and
        /// clears stored protection info from its elements.
        /// </summary>
        private Document Document;


        /// <summary>
        /// Order matters here. ForMirrorProtection and TargetProtectionSettings must be set before
        /// AdjustTreeForFamilyProtection, which calls TargetProtectionSettings. GPM must be set
        /// before both tree steps, because AllFamilyEntities reads GPM.DEM.
        /// </summary>
        public ProtectedFamiliesViewModel(Document document, bool forMirrorProtection)
        {
            Document = document;
            ForMirrorProtection = forMirrorProtection;
            // These settings hold the EnableEditFamilyProtection and EnableMirrorFamilyProtection
            // flags that IsModeFeatureTurnedOff reads.
            ApplicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document, true);
            Context = PropertyExplorerContextFactory.Create_ForSinglePropertyType_FamilyProtectionDialog(document, forMirrorProtection);
            // The same manager is also reached later as Context.GuardianPropertyManager, for
            // example in FilterContent.
            GPM = Context.GuardianPropertyManager;
            // The selector reads ForMirrorProtection on every call rather than a value fixed here,
            // and it yields null for null data. For example, with mirror mode off it returns
            // FamilyProtectionSetting.
            TargetProtectionSettings = new Func<ProtectedElementExtensibleData, ElementProtectionExtensibleSetting>(x =>
            {
                return ForMirrorProtection ? x?.MirrorProtectionSetting : x?.FamilyProtectionSetting;
            });
            // The tree is adjusted before any handler is attached. The IsAllowed values assigned
            // during setup therefore don't reach Entity_PropertyChanged, and they neither create
            // settings nor mark data dirty.
            AdjustTreeForFamilyProtection();
            RegisterPropertyChangedEventForAllEntities();

            // The three parameter commands receive the view's command parameter as an object, and
            // each handler casts it and ignores other types.
            AcceptChangesCommand = new ActionRelayCommand(AcceptChanges);
            CheckCommand = new ActionRelayParameterCommand(CheckItem);
            OpenMessageCommand = new ActionRelayParameterCommand(OpenMessagePopup);
            EditProtectionSettingCommand = new ActionRelayParameterCommand(EditProtectionSetting);
        }

        #region Commands
        public ActionRelayParameterCommand CheckCommand { get; }
        public ActionRelayCommand AcceptChangesCommand { get; }
        public ActionRelayParameterCommand OpenMessageCommand { get; }
        public ActionRelayParameterCommand EditProtectionSettingCommand { get; }
        #endregion

        private bool _forMirrorProtection;
        /// <summary>
        /// Changing the mode raises change notices for the four texts derived from it. It does not
        /// rebuild the tree or move the event subscriptions.
        /// UnregisterPropertyChangedEventForAllEntities picks the setting to detach from by the
        /// current value, so that value must still match the one used when registering.
        /// </summary>
        public bool ForMirrorProtection
        {
            get { return _forMirrorProtection; }
            set
            {
                if (_forMirrorProtection == value)
                {
                    return;
                }

                _forMirrorProtection = value;
                RefreshProperty(nameof(ModeCaption));
                RefreshProperty(nameof(ModeDescription));
                RefreshProperty(nameof(IsModeFeatureTurnedOff));
                RefreshProperty(nameof(ModeFeatureTurnedOffDescription));
                RefreshProperty(nameof(ForMirrorProtection));
            }
        }

        private PropertyExplorerContext _context;
        public PropertyExplorerContext Context
        {
            get
            {
                return _context;
            }

            set
            {
                if (Equals(_context, value))
                {
                    return;
                }

                _context = value;
                RefreshProperty(nameof(Context));
            }
        }

        private GuardianPropertyManager _gpm;
        /// <summary>
        /// AllFamilyEntities is read through this manager, so assigning a new manager also
        /// announces AllFamilyEntities.
        /// </summary>
        public GuardianPropertyManager GPM
        {
            get { return _gpm; }
            set
            {
                if (Equals(_gpm, value))
                {
                    return;
                }

                _gpm = value;
                RefreshProperty(nameof(AllFamilyEntities));
                RefreshProperty(nameof(GPM));
            }
        }

        private UserInteractionSettings _applicableUserInteractionSettings;
        /// <summary>
        /// IsModeFeatureTurnedOff and its description are computed from these settings, so both are
        /// announced when the settings are replaced.
        /// </summary>
        public UserInteractionSettings ApplicableUserInteractionSettings
        {
            get { return this._applicableUserInteractionSettings; }
            set
            {
                if (Equals(this._applicableUserInteractionSettings, value))
                {
                    return;
                }

                this._applicableUserInteractionSettings = value;
                this.RefreshProperty(nameof(this.IsModeFeatureTurnedOff));
                this.RefreshProperty(nameof(this.ModeFeatureTurnedOffDescription));
                this.RefreshProperty(nameof(this.ApplicableUserInteractionSettings));
            }
        }
        private Func<ProtectedElementExtensibleData, ElementProtectionExtensibleSetting> _targetProtectionSettings;
        /// <summary>
        /// Private and set once in the constructor. Every later lookup of the current-mode setting
        /// through it follows ForMirrorProtection at call time.
        /// </summary>
        private Func<ProtectedElementExtensibleData, ElementProtectionExtensibleSetting> TargetProtectionSettings
        {
            get { return _targetProtectionSettings; }
            set
            {
                if (Equals(_targetProtectionSettings, value))
                {
                    return;
                }

                _targetProtectionSettings = value;
                RefreshProperty(nameof(TargetProtectionSettings));
            }
        }

        private TreeViewSelectionHandler<PropertyHierarchyItem> _selectionHandler_CurrentTab;
        /// <summary>
        /// SelectedElements is computed from this handler, so replacing the handler announces
        /// SelectedElements and then calls ContentSelectionChanged.
        /// </summary>
        public TreeViewSelectionHandler<PropertyHierarchyItem> SelectionHandler_CurrentTab
        {
            get
            {
                return _selectionHandler_CurrentTab;
            }

            set
            {
                if (Equals(_selectionHandler_CurrentTab, value))
                {
                    return;
                }

                _selectionHandler_CurrentTab = value;
                RefreshProperty(nameof(SelectedElements));
                RefreshProperty(nameof(SelectionHandler_CurrentTab));
                ContentSelectionChanged();
            }
        }

        public string ModeCaption
        {
            get
            {
                if (!ForMirrorProtection)
                {
                    return Resources.ProtectedFamiliesViewModel_FamilyProtection_Title;
                }

                return Resources.ProtectedFamiliesViewModel_MirrorProtection_Title;
            }
        }

        public string ModeDescription
        {
            get
            {
                if (!ForMirrorProtection)
                {
                    return Resources.ProtectedFamiliesViewModel_FamilyProtection_Description;
                }

                return Resources.ProtectedFamiliesViewModel_MirrorProtection_Description;
            }
        }

        /// <summary>
        /// True only when the settings exist and the flag for the current mode is false. A null
        /// settings object or a null flag gives false, so the feature counts as on. For example,
        /// EnableMirrorFamilyProtection false in mirror mode gives true.
        /// </summary>
        public bool IsModeFeatureTurnedOff
        {
            get
            {
                if (!ForMirrorProtection)
                {
                    return !(this.ApplicableUserInteractionSettings?.EnableEditFamilyProtection ?? null) ?? false;
                }

                return !(this.ApplicableUserInteractionSettings?.EnableMirrorFamilyProtection ?? null) ?? false;
            }
        }

        /// <summary>
        /// Returns an empty string rather than null while the feature is on, so a bound text shows
        /// nothing.
        /// </summary>
        public string ModeFeatureTurnedOffDescription
        {
            get
            {
                if (IsModeFeatureTurnedOff)
                {
                    return Resources.ProtectedFamiliesViewModel_ProtectionTurnedOff_Text;
                }

                return string.Empty;
            }
        }


        private string _searchText;
        /// <summary>
        /// Compared ignoring case, so changing "Door" to "door" keeps the old text and does not
        /// filter again.
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }

            set
            {
                if (string.Equals(_searchText, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                _searchText = value;
                RefreshProperty(nameof(SearchText));
                RefreshProperty(nameof(SearchText));
                FilterContent();
            }
        }

        /// <summary>
        /// Text that is not empty isolates matching items temporarily, using one predicate for
        /// items and one for their parents. Null or empty text restores the temporary visibility
        /// instead. RefreshHasProperties runs in both cases, so it reflects whichever state was
        /// just applied.
        /// </summary>
        private void FilterContent()
        {
            if (!string.IsNullOrEmpty(SearchText))
            {
                var func = GetSearchTextFilterFunction();
                var func_parent = GetSearchTextFilterFunction_parent();
                Context.GuardianPropertyManager?.IsolateElementsTemporaryByFunc(func, func_parent);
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
        /// Builds the item predicate, and empty text lets every item pass. A property item matches
        /// through SearchInPropertyName, which also receives keepEmptyPropertyItemParents. Any
        /// other node passes when its lazy-loaded Dependencies has at least one entry, and a custom
        /// node without lazy-loaded dependencies always passes.
        /// </summary>
        internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction(string searchText, bool keepEmptyPropertyItemParents = false)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return x => true;
            }
            else
            {
                // Example: a custom node with HasLazyLoadedDependencies true and an empty
                // Dependencies fails, while the same node with one child passes.
                return new Func<IPropertyBaseItem, bool>(x =>
                {
                    if (x is IPropertyItem propNode)
                    {
                        return propNode.SearchInPropertyName(searchText, keepEmptyPropertyItemParents);
                    }
                    else if (x.HasLazyLoadedDependencies) //if not propertynode (= we have a custom node) and there are no children we say no correct result
                    {
                        //get children
                        return x.HasLazyLoadedDependencies
                        ? x.Dependencies?.Any() ?? false
                        : false;
                    }
                    else //if we have a custom node and have no children, just ignore the result. this node will be added cause it is mapped to a child/lower node
                    {
                        return true;
                    }
                });
            }
        }

        private Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent()
        {
            return GetSearchTextFilterFunction_parent(SearchText);
        }

        /// <summary>
        /// Builds the parent predicate. Empty text or a null item passes, and otherwise the item is
        /// matched by SearchInPropertyName without the keep flag.
        /// </summary>
        internal static Func<IPropertyBaseItem, bool> GetSearchTextFilterFunction_parent(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                return x => true;
            }
            else
            {
                return new Func<IPropertyBaseItem, bool>(x => x != null ? x.SearchInPropertyName(searchText) : true);
            }
        }

        /// <summary>
        /// Builds a new list on every read, copying every entry of SelectedList, including entries
        /// whose PayloadAsIPropertyItem is null. With no handler or no list it returns an empty
        /// list, not null. Callers that read Any, Count and Select rebuild it for each call.
        /// </summary>
        public IEnumerable<PropertyHierarchyItem> SelectedElements
        {
            get
            {
                List<PropertyHierarchyItem> selectedItems = new List<PropertyHierarchyItem>();
                if (SelectionHandler_CurrentTab?.SelectedList != null)
                {
                    foreach (var item in SelectionHandler_CurrentTab.SelectedList)
                    {
                        if (item?.PayloadAsIPropertyItem != null)
                        {
                            selectedItems.Add(item);
                        }
                        else
                        {
                            selectedItems.Add(item);
                        }
                    }
                }

                return selectedItems;
            }
        }

        private IEnumerable<IPropertyItem> AllFamilyEntities
        {
            get
            {
                // Read anew on each access, so GPM must not be null. Every loop over the families
                // in this class goes through this property.
                return GPM.DEM.ExternalFamilies_All_OnlyFamilies;
            }
        }


        /// <summary>
        ///  To propagate changes to logon user and dates
        /// </summary>
        private void RegisterPropertyChangedEventForAllEntities()
        {
            // Each family gets Entity_PropertyChanged. Where protection data exists, the
            // current-mode setting gets Setting_PropertyChanged. A setting with an empty
            // AdminComment first receives a fixed default message in both AdminComment and
            // AdminCommentRtf. That default is written before the handler is attached, so it does
            // not mark the setting dirty through Setting_PropertyChanged.
            AllFamilyEntities.ToList().ForEach(x =>
            {
                x.PropertyChanged += Entity_PropertyChanged;
                if (x.ProtectedElementExtensibleData != null)
                {
                    ElementProtectionExtensibleSetting elementProtectionExtensibleSetting = null;
                    if (ForMirrorProtection)
                    {
                        if (x?.ProtectedElementExtensibleData?.MirrorProtectionSetting != null && string.IsNullOrEmpty(x.ProtectedElementExtensibleData.MirrorProtectionSetting.AdminComment))
                        {
                            x.ProtectedElementExtensibleData.MirrorProtectionSetting.AdminComment = "Mirroring the selected elements can cause issues in the family's function or model accuracy. Contact your project administrator for an altered/mirrored version of the desired family.";
                            x.ProtectedElementExtensibleData.MirrorProtectionSetting.AdminCommentRtf = "Mirroring the selected elements can cause issues in the family's function or model accuracy. Contact your project administrator for an altered/mirrored version of the desired family.";
                        }

                        // May stay null when the data has no mirror setting, and then only the
                        // entity handler is attached for this family.
                        elementProtectionExtensibleSetting = x.ProtectedElementExtensibleData.MirrorProtectionSetting;
                    }
                    else
                    {
                        if (x?.ProtectedElementExtensibleData?.FamilyProtectionSetting != null && string.IsNullOrEmpty(x.ProtectedElementExtensibleData.FamilyProtectionSetting.AdminComment))
                        {
                            x.ProtectedElementExtensibleData.FamilyProtectionSetting.AdminComment = "The family you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                            x.ProtectedElementExtensibleData.FamilyProtectionSetting.AdminCommentRtf = "The family you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                        }

                        elementProtectionExtensibleSetting = x.ProtectedElementExtensibleData.FamilyProtectionSetting;
                    }



                    if (elementProtectionExtensibleSetting != null)
                    {
                        elementProtectionExtensibleSetting.PropertyChanged += Setting_PropertyChanged;
                    }
                }
            });
        }

        /// <summary>
        ///  To propagate changes to logon user and dates
        /// </summary>
        internal void UnregisterPropertyChangedEventForAllEntities()
        {
            // Reverses RegisterPropertyChangedEventForAllEntities. A family without protection
            // data only loses its entity handler.
            AllFamilyEntities.ToList().ForEach(x =>
            {
                x.PropertyChanged -= Entity_PropertyChanged;
                if (x.ProtectedElementExtensibleData != null)
                {
                    ElementProtectionExtensibleSetting elementProtectionExtensibleSetting = null;
                    if (ForMirrorProtection)
                    {
                        elementProtectionExtensibleSetting = x.ProtectedElementExtensibleData.MirrorProtectionSetting;
                    }
                    else
                    {
                        elementProtectionExtensibleSetting = x.ProtectedElementExtensibleData.FamilyProtectionSetting;
                    }

                    if (elementProtectionExtensibleSetting != null)
                    {
                        elementProtectionExtensibleSetting.PropertyChanged -= Setting_PropertyChanged;
                    }
                }
            });
        }

        /// <summary>
        /// Marks the families that have an active protection setting as allowed and removes empty family groups from the tree
        /// </summary>
        private void AdjustTreeForFamilyProtection()
        {
            // The workspace guid is passed to EnsureProtectedElementExtensibleData for every
            // family below.
            WorkspaceInfo workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();

            // When the external families group has no visual tree, nothing is adjusted and every
            // check state stays as it was.
            var rootItem = GPM.PropertyTreeRoot.ExternalFamiliesGroupItem.VisualTree;
            if (rootItem != null)
            {
                var familyRootItems = rootItem.Dependencies;
                // Every family group is unchecked first. Checked states then come only from the
                // families' own settings.
                familyRootItems.ToList().ForEach(x =>
                {
                    x.IsAllowed = false;
                });

                AllFamilyEntities.ToList()
                .ForEach(x =>
                {
                    // A family is checked only when EnsureProtectedElementExtensibleData returns
                    // data and the current-mode setting exists and is not deleted. A missing
                    // setting counts as deleted through ?? true. For example, a family with only a
                    // FamilyProtectionSetting stays unchecked in mirror mode.
                    x.IsAllowed = x.EnsureProtectedElementExtensibleData(workspaceInfo.WorkspaceGuid) != null && !(TargetProtectionSettings(x.ProtectedElementExtensibleData)?.IsDeleted ?? true);
                });

                //familyRootItems already disabled
                foreach (var item in familyRootItems.Where(x => !(x.Dependencies?.Any() ?? false)).ToList())
                {
                    // Removes groups whose Dependencies is null or empty. The loop runs over a
                    // ToList copy, so removing from rootItem does not change the sequence being
                    // enumerated.
                    rootItem.RemoveDependencyItem(item);
                }

                // The first child of each remaining group propagates its state to its parents. A
                // group without children yields null, which the ?. skips.
                rootItem.Dependencies?.Select(x => x.Dependencies.FirstOrDefault()).ToList()
                .ForEach(x => x?.PropagateToParents());
            }
        }


        public void ContentSelectionChanged()
        {
            RefreshProperty("SelectionHandler_CurrentTab");
        }

        /// <summary>
        /// The families are listed once so that all three filters see the same snapshot.
        /// </summary>
        private void AcceptChanges()
        {
            var allEntities = AllFamilyEntities.ToList();
            // Dirty means the protection data or the current-mode setting has IsDirty set.
            var dirtyEntities = allEntities.Where(x => (x.ProtectedElementExtensibleData != null && x.ProtectedElementExtensibleData.IsDirty) || (TargetProtectionSettings(x.ProtectedElementExtensibleData)?.IsDirty ?? false)).ToList();
            // Deleted means dirty, unchecked, and the setting marked IsDeleted. Example: an
            // unchecked family whose setting has IsDeleted true lands here.
            var deletedEntities = dirtyEntities.Where(x => !x.GetIsAllowed() && (TargetProtectionSettings(x.ProtectedElementExtensibleData)?.IsDeleted ?? false)).ToList();
            // Modified means dirty, checked, and a setting that is not marked deleted, where a
            // missing setting counts as not deleted. A dirty family in neither list, such as an
            // unchecked one without a setting, is not written.
            var modifiedEntities = dirtyEntities.Where(x => x.GetIsAllowed() && !(TargetProtectionSettings(x.ProtectedElementExtensibleData)?.IsDeleted ?? false)).ToList();

            string transactionName = ForMirrorProtection ? Resources.GuardianMirrorProtection_TransactionName : Resources.GuardianFamilyProtection_TransactionName;
            // All writes share one transaction named for the mode, and deletions run before
            // modifications.
            using (var trans = new Autodesk.Revit.DB.Transaction(Document))
            {
                trans.Start(transactionName);

                if (deletedEntities != null && deletedEntities.Any())
                {
                    deletedEntities.ForEach(x =>
                    {
                        // Clears the stored info for the current mode from the element. Setting
                        // the in-memory data to null then keeps the family out of the dirty list
                        // on a later AcceptChanges.
                        ProtectedElementExtensibleStorageHelper.ClearProtectedElementInfoFromDocument(this.Document, x.GetRevitElement(), ForMirrorProtection);
                        if (x.ProtectedElementExtensibleData != null)
                        {
                            x.ProtectedElementExtensibleData = null;
                        }
                    });
                }
                if (modifiedEntities != null && modifiedEntities.Any())
                {
                    modifiedEntities.ForEach(x =>
                    {
                        // The whole ProtectedElementExtensibleData object of the family is written
                        // back to its element.
                        ProtectedElementExtensibleStorageHelper.SetProtectedFamilyInfoObject(x.GetRevitElement(), x.ProtectedElementExtensibleData, true, false);
                    });
                }

                // If a step above throws, Commit is not reached. The using block disposes the
                // uncommitted transaction, which Revit rolls back.
                trans.Commit();
            }
        }


        /// <summary>
        /// Method call when user check a checkbox of a tree item
        /// </summary>
        /// <param name="obj"></param>
        private void CheckItem(object obj)
        {
            // Any parameter that is not a PropertyHierarchyItem is ignored.
            if (obj is PropertyHierarchyItem propertyHierarchyItem)
            {
                // Toggles the check state, and null counts as unchecked, so the first click on
                // such an item checks it.
                var checkValue = !propertyHierarchyItem.IsAllowed.GetValueOrDefault(false);
                propertyHierarchyItem.IsAllowed = checkValue;

                //get all items for propagation
                List<PropertyHierarchyItem> propagateItems = null;

                // If the clicked item is part of the selection, the other selected items follow
                // it. Otherwise only the item's own descendants are affected.
                if (SelectedElements?.Contains(propertyHierarchyItem) ?? false)
                {
                    propagateItems = SelectedElements?.Where(x => x != propertyHierarchyItem)?.ToList();
                }

                if (propagateItems == null)
                {
                    propagateItems = new List<PropertyHierarchyItem>();
                }

                // An item without a property-item payload is a group, so its children are added.
                if (propertyHierarchyItem.PayloadAsIPropertyItem == null)
                {
                    propagateItems.AddRange(propertyHierarchyItem.Dependencies);
                }
                //in every case we want to add the children of our children
                propagateItems.AddRange(propagateItems?.Where(x => x.Dependencies != null)?.SelectMany(x => x?.Dependencies)?.WhereNN()?.ToList() ?? new List<PropertyHierarchyItem>());
                // Before this, the children of every collected item were added once, materialised
                // with ToList before AddRange so the list is not changed while it is read. That
                // covers one further level, not the whole subtree. Distinct drops duplicates, for
                // example a family that was both selected and added as a group child.
                propagateItems = propagateItems.Distinct().ToList();

                // Applies the new value to the clicked item's propagation over the collected
                // items.
                propertyHierarchyItem.Propagate(null, propagateItems, checkValue, false);
            }
        }

        private void EditProtectionSetting(object param)
        {
            // Only a RevitEntity with protection data opens the dialog.
            RevitEntity revitEntity = param as RevitEntity;
            ProtectedElementExtensibleData protectedElement = revitEntity?.ProtectedElementExtensibleData;
            if (protectedElement != null)
            {
                ElementProtectionExtensibleSetting elementProtectionExtensibleSetting = null;
                if (ForMirrorProtection)
                {
                    elementProtectionExtensibleSetting = protectedElement.MirrorProtectionSetting;
                }
                else
                {
                    elementProtectionExtensibleSetting = protectedElement.FamilyProtectionSetting;
                }

                // The dialog is owned by this view model's window and shown modally.
                var wnd = new EditUserCommandsModeView(AssociatedWindow.GetWindow());
                var vm = EditUserCommandsModeViewModel.Create(revitEntity.CaptionWithSuffix, elementProtectionExtensibleSetting);
                wnd.DataContext = vm;
                vm.AssociatedWindow = wnd;

                var result = wnd.ShowDialog();
                // The edit applies only when the dialog returns true and a current-mode setting
                // exists.
                if (result.GetValueOrDefault(false) && elementProtectionExtensibleSetting != null)
                {
                    // Only a changed mode or require-comment value stamps, dirties and propagates.
                    // Confirming the dialog with unchanged values leaves everything untouched.
                    if (elementProtectionExtensibleSetting.InterventionType != vm.InterventionMode || elementProtectionExtensibleSetting.IsRequireComment != vm.ReqComment)
                    {
                        elementProtectionExtensibleSetting.Username = SoapApplication.LicenseInfo?.UserName;
                        elementProtectionExtensibleSetting.LastModifiedDateUTC = DateTime.UtcNow;

                        elementProtectionExtensibleSetting.InterventionType = vm.InterventionMode.Value;
                        // The require-comment value from the dialog is taken only for intervention
                        // types 0 and 1, with null read as false. Other types keep the stored
                        // value.
                        if (vm.InterventionMode == 0 || vm.InterventionMode == 1)
                        {
                            elementProtectionExtensibleSetting.IsRequireComment = vm.ReqComment.GetValueOrDefault();
                        }

                        // Marking the data dirty puts the family into AcceptChanges' dirty list.
                        // The same mode and require-comment values are then copied to the other
                        // selected families.
                        protectedElement.IsDirty = true;
                        UpdateSelectedItemsMode(elementProtectionExtensibleSetting);
                    }
                }
            }
        }

        /// <summary>
        /// Method to edit the admin message of the selected protection data and apply it to all selected item(s)
        /// </summary>
        /// <param name="selectedObject"></param>
        private void OpenMessagePopup(object selectedObject)
        {
            // The parameter is the protection data itself. Other types do nothing.
            var protectionSetting = selectedObject as ProtectedElementExtensibleData;
            if (protectionSetting != null)
            {
                ElementProtectionExtensibleSetting elementProtectionExtensibleSetting = null;
                if (ForMirrorProtection)
                {
                    elementProtectionExtensibleSetting = protectionSetting.MirrorProtectionSetting;
                }
                else
                {
                    elementProtectionExtensibleSetting = protectionSetting.FamilyProtectionSetting;
                }

                // With a null current-mode setting the dialog still opens, with empty values and
                // the Guide mode type, but nothing is stored afterwards.
                var messageProperties = new PostableCommandSettings
                {
                    MessageRtf = elementProtectionExtensibleSetting?.AdminCommentRtf,
                    Message = elementProtectionExtensibleSetting?.AdminComment,
                    ReqComment = elementProtectionExtensibleSetting?.IsRequireComment,
                    SendEmail = elementProtectionExtensibleSetting?.IsInstantlyNotifyOnProtection,
                    Mode = elementProtectionExtensibleSetting?.InterventionType,
                    ModeType = elementProtectionExtensibleSetting?.InterventionTypeEnum ?? InterventionModeType.Guide,
                    RTFReference = elementProtectionExtensibleSetting?.Reference,
                    CommandInterventionMessage = ForMirrorProtection ? Resources.Common_MirrorProtection : Resources.Common_Family_protection
                };

                var commandMessageVm = PostableCommandMessageViewModel.Create(messageProperties);
                // A null AssociatedWindow gives the dialog a null owner.
                var commandMessageWnd = new PostableCommandMessageView(AssociatedWindow?.GetWindow());
                commandMessageWnd.DataContext = commandMessageVm;
                commandMessageVm.AssociatedWindow = commandMessageWnd;

                var result = commandMessageWnd.ShowDialog();
                if (elementProtectionExtensibleSetting == null)
                {
                    return;
                }

                // OK stores the message, its RTF and the reference, stamps user and time, marks
                // the data dirty and copies these fields to the other selected families.
                if (result.GetValueOrDefault(false))
                {
                    elementProtectionExtensibleSetting.AdminComment = commandMessageVm.MessageText;
                    elementProtectionExtensibleSetting.AdminCommentRtf = commandMessageVm.MessageTextRtf;
                    elementProtectionExtensibleSetting.Reference = commandMessageVm.RTFReference;
                    elementProtectionExtensibleSetting.Username = SoapApplication.LicenseInfo?.UserName;
                    elementProtectionExtensibleSetting.LastModifiedDateUTC = DateTime.UtcNow;
                    protectionSetting.IsDirty = true;
                    UpdateSelectedItemsAdminComment(elementProtectionExtensibleSetting);
                }
                else
                {
                    // Cancel keeps a downloaded RTF only when the stored RTF is blank. The data is
                    // not marked dirty in this case.
                    if (string.IsNullOrWhiteSpace(elementProtectionExtensibleSetting.AdminCommentRtf)
                        && !string.IsNullOrWhiteSpace(commandMessageVm.DownloadedRTF))
                    {
                        elementProtectionExtensibleSetting.AdminCommentRtf = commandMessageVm.DownloadedRTF;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the admin message fields to the current-mode setting of every other selected
        /// family. It returns with no change when nothing is selected, only one item is selected,
        /// or the edited setting belongs to no selected item.
        /// </summary>
        private void UpdateSelectedItemsAdminComment(ElementProtectionExtensibleSetting protectionExtensibleSetting)
        {
            if (SelectedElements != null && SelectedElements.Any())
            {
                if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(protectionExtensibleSetting))
                {
                    return;
                }

                var revitEntities = SelectedElements.Select(x => x.Payload as RevitEntity);
                foreach (var revitEntity in revitEntities)
                {
                    if (revitEntity != null)
                    {
                        ElementProtectionExtensibleSetting elementProtectionExtensibleSetting = null;
                        if (ForMirrorProtection)
                        {
                            elementProtectionExtensibleSetting = revitEntity.ProtectedElementExtensibleData?.MirrorProtectionSetting;
                        }
                        else
                        {
                            elementProtectionExtensibleSetting = revitEntity.ProtectedElementExtensibleData?.FamilyProtectionSetting;
                        }

                        // Families without a current-mode setting are skipped, and the source
                        // setting itself is skipped by comparing hash codes.
                        if (elementProtectionExtensibleSetting != null && elementProtectionExtensibleSetting.GetHashCode() != protectionExtensibleSetting.GetHashCode())
                        {
                            // The suppress flag is set while the copied values are assigned and
                            // cleared right after.
                            elementProtectionExtensibleSetting.SupressPropertyChangedEvent = true;
                            elementProtectionExtensibleSetting.AdminComment = protectionExtensibleSetting.AdminComment;
                            elementProtectionExtensibleSetting.AdminCommentRtf = protectionExtensibleSetting.AdminCommentRtf;
                            elementProtectionExtensibleSetting.Reference = protectionExtensibleSetting.Reference;
                            elementProtectionExtensibleSetting.Username = protectionExtensibleSetting.Username;
                            elementProtectionExtensibleSetting.LastModifiedDateUTC = protectionExtensibleSetting.LastModifiedDateUTC;
                            elementProtectionExtensibleSetting.SupressPropertyChangedEvent = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as UpdateSelectedItemsAdminComment, but it copies intervention type,
        /// require-comment, user and time.
        /// </summary>
        private void UpdateSelectedItemsMode(ElementProtectionExtensibleSetting protectionExtensibleSetting)
        {
            if (SelectedElements != null && SelectedElements.Any())
            {
                if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(protectionExtensibleSetting))
                {
                    return;
                }

                var revitEntities = SelectedElements.Select(x => x.Payload as RevitEntity);
                foreach (var revitEntity in revitEntities)
                {
                    if (revitEntity != null)
                    {
                        ElementProtectionExtensibleSetting elementProtectionExtensibleSetting = null;
                        if (ForMirrorProtection)
                        {
                            elementProtectionExtensibleSetting = revitEntity.ProtectedElementExtensibleData?.MirrorProtectionSetting;
                        }
                        else
                        {
                            elementProtectionExtensibleSetting = revitEntity.ProtectedElementExtensibleData?.FamilyProtectionSetting;
                        }

                        if (elementProtectionExtensibleSetting != null && elementProtectionExtensibleSetting.GetHashCode() != protectionExtensibleSetting.GetHashCode())
                        {
                            elementProtectionExtensibleSetting.SupressPropertyChangedEvent = true;
                            elementProtectionExtensibleSetting.InterventionType = protectionExtensibleSetting.InterventionType;
                            elementProtectionExtensibleSetting.IsRequireComment = protectionExtensibleSetting.IsRequireComment;
                            elementProtectionExtensibleSetting.Username = protectionExtensibleSetting.Username;
                            elementProtectionExtensibleSetting.LastModifiedDateUTC = protectionExtensibleSetting.LastModifiedDateUTC;
                            elementProtectionExtensibleSetting.SupressPropertyChangedEvent = false;

                            // Raised after the suppress flag is cleared, so the caption of each
                            // copied setting updates for its new mode.
                            elementProtectionExtensibleSetting.RefreshProperty("ModeCaptionLocale");
                        }
                    }
                }
            }
        }
        #region Propertychanged
        /// <summary>
        /// Method to propagate _logonuser and last updated to setting and elementprotectiondata
        /// </summary>
        private void Entity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to IsAllowed changes of a family item. This is where checking and
            // unchecking turn into setting changes.
            if (sender is IPropertyItem item)
            {
                if (string.Equals(e?.PropertyName, nameof(IPropertyItem.IsAllowed)))
                {
                    // Read before any data is created, so for a family without data it is null and
                    // the new-setting branch below runs.
                    var setting = TargetProtectionSettings(item?.ProtectedElementExtensibleData);
                    if (item.GetIsAllowed())
                    {
                        if (item.ProtectedElementExtensibleData == null)
                        {
                            // The create flags follow the mode: family protection when not
                            // mirroring, mirror protection when mirroring.
                            item.ProtectedElementExtensibleData = ProtectedElementExtensibleData.Create(item.GetRevitElement(), !ForMirrorProtection, ForMirrorProtection);
                            if (item.ProtectedElementExtensibleData != null)
                            {
                                ElementProtectionExtensibleSetting elementProtectionExtensibleSetting = null;
                                if (ForMirrorProtection)
                                {
                                    elementProtectionExtensibleSetting = item.ProtectedElementExtensibleData.MirrorProtectionSetting;
                                }
                                else
                                {
                                    elementProtectionExtensibleSetting = item.ProtectedElementExtensibleData.FamilyProtectionSetting;
                                }

                                elementProtectionExtensibleSetting.PropertyChanged += Setting_PropertyChanged;
                            }
                        }

                        // An existing setting is only revived, with IsDeleted false and the data
                        // marked dirty. The method returns without stamping user and time.
                        if (setting != null)
                        {
                            setting.IsDeleted = false;
                            item.ProtectedElementExtensibleData.IsDirty = true;
                            return;
                        }
                        else
                        {
                            // Otherwise a new current-mode setting replaces the one on the data
                            // and receives the fixed default message. The property change is
                            // announced on the data. The setting is then stamped and subscribed
                            // below.
                            if (ForMirrorProtection)
                            {
                                setting = item.ProtectedElementExtensibleData.MirrorProtectionSetting = ElementProtectionExtensibleSetting.Create(item.GetRevitElement());
                                setting.AdminComment = "Mirroring the selected elements can cause issues in the family's function or model accuracy. Contact your project administrator for an altered/mirrored version of the desired family.";
                                setting.AdminCommentRtf = "Mirroring the selected elements can cause issues in the family's function or model accuracy. Contact your project administrator for an altered/mirrored version of the desired family.";
                                item.ProtectedElementExtensibleData.RefreshProperty(nameof(ProtectedElementExtensibleData.MirrorProtectionSetting));
                                setting.IsDeleted = false;
                            }
                            else
                            {
                                setting = item.ProtectedElementExtensibleData.FamilyProtectionSetting = ElementProtectionExtensibleSetting.Create(item.GetRevitElement());
                                setting.AdminComment = "The family you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                                setting.AdminCommentRtf = "The family you are attempting to override is set up according to company standards. Contact your project administrator and/or leave a comment as to the changes you have made.";
                                item.ProtectedElementExtensibleData.RefreshProperty(nameof(ProtectedElementExtensibleData.FamilyProtectionSetting));
                                setting.IsDeleted = false;
                            }
                        }

                        if (setting != null)
                        {
                            setting.Username = SoapApplication.LicenseInfo?.UserName;
                            setting.LastModifiedDateUTC = DateTime.UtcNow;
                            setting.PropertyChanged += Setting_PropertyChanged;
                        }

                        item.ProtectedElementExtensibleData.IsDirty = true;
                    }
                    else
                    {
                        // Unchecking keeps the data and only marks the setting deleted, stamped
                        // and dirty, so AcceptChanges clears it from the document. A family
                        // without a current-mode setting is left as it is.
                        if (setting != null)
                        {
                            setting.IsDeleted = true;
                            setting.Username = SoapApplication.LicenseInfo?.UserName;
                            setting.LastModifiedDateUTC = DateTime.UtcNow;
                            item.ProtectedElementExtensibleData.IsDirty = true;
                        }
                    }
                }
            }
        }

        private void Setting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e?.PropertyName;

            bool commentProperty = string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.AdminComment))
                || string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.AdminCommentRtf));

            // Only intervention type, instant notify, require-comment and the two admin comment
            // properties are handled. Any other property change does nothing.
            if (string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.InterventionType))
                || string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.IsInstantlyNotifyOnProtection))
                || string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.IsRequireComment))
                || commentProperty)
            {
                if (sender is ElementProtectionExtensibleSetting setting)
                {
                    if (setting != null)
                    {
                        // The setting is marked dirty, which is enough for AcceptChanges to count
                        // its family as dirty.
                        if (!setting.IsDirty)
                        {
                            setting.IsDirty = true;
                        }

                        // Intervention type 2 cannot keep IsRequireComment, so the flag is forced
                        // to false.
                        if (setting.InterventionType == 2 && setting.IsRequireComment) //rNotify and reqComment
                        {
                            setting.IsRequireComment = false;
                        }

                        setting.Username = SoapApplication.LicenseInfo?.UserName;
                        setting.LastModifiedDateUTC = DateTime.UtcNow;

                        // Propagation to other families happens only when more than one item is
                        // selected and the changed setting belongs to one of them.
                        if (SelectedElements != null && SelectedElements.Any())
                        {
                            if (SelectedElements.Count() == 1 || !IsSettingInSelectedItems(setting))
                            {
                                return;
                            }

                            // Cases triggerring this
                            // 1. UI ComboBox\Checkbox
                            // 2. After OK in AdminCommentWnd
                            // 3. New selected Family item
                            // 4. New selected Material items
                            var revitEntities = SelectedElements.Select(x => x.Payload as RevitEntity);
                            foreach (var revitEntity in revitEntities)
                            {
                                if (revitEntity != null)
                                {
                                    ElementProtectionExtensibleSetting elementProtectionExtensibleSetting = null;
                                    if (ForMirrorProtection)
                                    {
                                        elementProtectionExtensibleSetting = revitEntity.ProtectedElementExtensibleData?.MirrorProtectionSetting;
                                    }
                                    else
                                    {
                                        elementProtectionExtensibleSetting = revitEntity.ProtectedElementExtensibleData?.FamilyProtectionSetting;
                                    }

                                    // Only the property that changed is copied. For comment
                                    // changes, the other settings receive just the user and time
                                    // stamp.
                                    if (elementProtectionExtensibleSetting != null && elementProtectionExtensibleSetting.GetHashCode() != setting.GetHashCode())
                                    {
                                        elementProtectionExtensibleSetting.SupressPropertyChangedEvent = true;
                                        if (string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.InterventionType)))
                                        {
                                            elementProtectionExtensibleSetting.InterventionType = setting.InterventionType;
                                        }

                                        if (string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.IsInstantlyNotifyOnProtection)))
                                        {
                                            elementProtectionExtensibleSetting.IsInstantlyNotifyOnProtection = setting.IsInstantlyNotifyOnProtection;
                                        }

                                        // Require-comment is copied only to settings whose
                                        // IsNotMonitorModeType is true.
                                        if (string.Equals(propertyName, nameof(ElementProtectionExtensibleSetting.IsRequireComment)) && elementProtectionExtensibleSetting.IsNotMonitorModeType)
                                        {
                                            elementProtectionExtensibleSetting.IsRequireComment = setting.IsRequireComment;
                                        }

                                        elementProtectionExtensibleSetting.Username = SoapApplication.LicenseInfo?.UserName;
                                        elementProtectionExtensibleSetting.LastModifiedDateUTC = DateTime.UtcNow;
                                        elementProtectionExtensibleSetting.SupressPropertyChangedEvent = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false for a null setting or an empty selection. Otherwise it compares hash codes
        /// with the current-mode setting of each selected RevitEntity payload.
        /// </summary>
        private bool IsSettingInSelectedItems(ElementProtectionExtensibleSetting elementProtectionExtensibleSetting)
        {
            if (elementProtectionExtensibleSetting != null)
            {
                if (SelectedElements != null && SelectedElements.Any())
                {
                    if (ForMirrorProtection)
                    {
                        return SelectedElements.Any(x => (x.Payload as RevitEntity)?.ProtectedElementExtensibleData?.MirrorProtectionSetting?.GetHashCode() == elementProtectionExtensibleSetting.GetHashCode());
                    }
                    else
                    {
                        return SelectedElements.Any(x => (x.Payload as RevitEntity)?.ProtectedElementExtensibleData?.FamilyProtectionSetting?.GetHashCode() == elementProtectionExtensibleSetting.GetHashCode());
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
