/*
 * Backs a window that lists protected pinned Revit elements as a category tree, lets the user
 * change their pin state, mode and message or remove them, and writes the changes back into the
 * document. The constructor reads each element's current pin and group state, then builds a tree
 * of ProtectedElementHierarchyObject nodes whose element rows carry the ProtectedPinInfo entries;
 * VisualRoot wraps that tree for display, selection and filtering. Edits made in rows or dialogs
 * only flag entries as dirty or deleted, and a property change on one selected entry is copied to
 * the other selected entries. Nothing reaches the document until ProceedWithAction runs, which
 * first clears stored data for deleted entries and then writes pin state and settings for dirty
 * ones.
 */
using Autodesk.Revit.UI;
using Soap.CompanySettings;
using Soap.Extensions;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using Soap.VisualHierarchy;
using Soap.Mapping;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using BuiltInCategory = Autodesk.Revit.DB.BuiltInCategory;
using Document = Autodesk.Revit.DB.Document;
using Element = Autodesk.Revit.DB.Element;
using ElementId = Autodesk.Revit.DB.ElementId;
using ElementSet = Autodesk.Revit.DB.ElementSet;
using ElementType = Autodesk.Revit.DB.ElementType;
using FamilyInstance = Autodesk.Revit.DB.FamilyInstance;
using Transaction = Autodesk.Revit.DB.Transaction;
using View = Autodesk.Revit.DB.View;
using ViewFamilyType = Autodesk.Revit.DB.ViewFamilyType;
using ViewSchedule = Autodesk.Revit.DB.ViewSchedule;
using ViewSheet = Autodesk.Revit.DB.ViewSheet;
using ViewType = Autodesk.Revit.DB.ViewType;

namespace Soap.ProtectedPins;

public class ProtectedPinnedElementsViewModel : ViewModelBase
{
    #region Constructor

    /// <summary>
    /// Each entry is resolved through its ElementGuid; an entry whose element cannot be found is
    /// shown unpinned, with the pin column disabled.
    /// </summary>
    public ProtectedPinnedElementsViewModel(Document document, List<ProtectedPinInfo> protectedPins)
    {
        this.document = document;
        // The flag is true unless settings exist and set PromptUserForUnpin to true, so missing
        // settings (null) count as prompting being off.
        IsPromptUserForUnpinOff = document.GetApplicableUserInteractionSettings(true)?.PromptUserForUnpin != true;
        AllPinnedElementList = protectedPins;

        ProceedWithActionCommand = new ActionRelayCommand(ProceedWithAction);
        // Deleting and showing both need at least one selected row; a null selection list makes
        // the condition false.
        DeleteSelectedPinnedElementCommand = new ActionRelayCommand(DeletePinnedElement,
            () => SelectedPinnedElementList?.Count > 0);
        ShowElementInProjectCommand = new ActionRelayCommand(ShowElementInProject,
            () => SelectedPinnedElementList?.Count > 0);
        OpenMessageCommand = new ActionRelayParameterCommand(OpenMessage);
        EditProtectedPinInfoCommand = new ActionRelayParameterCommand(EditProtectedPinInfo);

        foreach (var item in AllPinnedElementList)
        {
            // Pin state is read from the document, not from stored data, so the grid starts from
            // what the model currently holds.
            item.IsPinned = document.GetElement(item.ElementGuid)?.Pinned ?? false;
            // The pin column is enabled only for elements outside any group, where GroupId equals
            // the invalid id; a missing element compares null against that value and gets false.
            item.ShouldPinnedColumnEnable =
                document.GetElement(item.ElementGuid)?.GroupId?.GetIdValue() == ElementId.InvalidElementId.GetIdValue();


            // Subscribing after the two assignments above means any change notifications they
            // raise never reach Element_PropertyChanged, which would otherwise mark every entry
            // dirty at load.
            item.PropertyChanged += Element_PropertyChanged;
        }


        // Must run after AllPinnedElementList is set, since the tree is built from
        // PinnedElementList, and before any search text arrives, since FilterContent works on
        // VisualRoot.
        BuildObjectHierarchy();
    }

    #endregion

    #region Public Properties

    public ActionRelayCommand ProceedWithActionCommand { get; }
    public ActionRelayCommand DeleteSelectedPinnedElementCommand { get; }
    public ActionRelayCommand ShowElementInProjectCommand { get; }
    public ActionRelayParameterCommand OpenMessageCommand { get; }
    public ActionRelayParameterCommand EditProtectedPinInfoCommand { get; }

    public bool IsPromptUserForUnpinOff
    {
        get => isPromptUserForUnpinOff;
        set
        {
            if (isPromptUserForUnpinOff == value) { return; }
            isPromptUserForUnpinOff = value;
            RaisePropertyChanged();
        }
    }

    public string SearchText
    {
        get => _searchText;
        set
        {
            // Ordinal comparison means a change in letter case alone still counts as new text and
            // refilters the tree.
            if (string.Equals(_searchText, value, StringComparison.Ordinal)) return;
            _searchText = value;
            RaisePropertyChanged();
            RefreshProperty(nameof(SearchText));
            // Filtering runs on every change of the text and needs VisualRoot, which the
            // constructor has already built.
            FilterContent();
        }
    }

    public List<ProtectedPinInfo> AllPinnedElementList
    {
        get => _allPinnedElementList;
        set
        {
            if (Equals(_allPinnedElementList, value)) return;
            _allPinnedElementList = value;
            // PinnedElementList is derived from this list, so its change is announced as well.
            RaisePropertyChanged(nameof(PinnedElementList));
            RaisePropertyChanged();
            RefreshProperty(nameof(AllPinnedElementList));
        }
    }

    public List<ProtectedPinInfo> PinnedElementList
    {
        get
        {
            // Recomputed on every read, so entries flagged IsDeleted drop out as soon as the
            // property is refreshed.
            _pinnedElementList = AllPinnedElementList.Where(x => !x.IsDeleted).ToList();
            return _pinnedElementList;
        }
    }

    public ProtectedPinInfo CurrentPinneItemBeingEdited
    {
        get => _currentPinnedElementBeingEdited;
        set
        {
            if (Equals(_currentPinnedElementBeingEdited, value)) return;
            _currentPinnedElementBeingEdited = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Holds the raw rows selected in the tree view, which may be grouping nodes as well as element
    /// rows.
    /// </summary>
    public IList SelectedPinnedElementList
    {
        get => _selectedPinnedElementList;
        set
        {
            if (Equals(_selectedPinnedElementList, value)) return;
            _selectedPinnedElementList = value;
            RaisePropertyChanged();
            RefreshProperty(nameof(SelectedPinnedElementList));
        }
    }

    /// <summary>
    /// Turns selected rows into entries: an element row yields its own entry, while a row with
    /// children yields the entries of its direct children only. A child that is itself a grouping
    /// node yields null, since such nodes carry no ProtectedPinInfo, so callers filter with
    /// WhereNN; rows that are not GenericHierarchyItem are skipped. Example: selecting a family
    /// node with two element rows under it yields those two entries, while a category whose
    /// children are family nodes yields only nulls.
    /// </summary>
    public IEnumerable<ProtectedPinInfo> SelectedPinnedElements
    {
        get
        {
            if (SelectedPinnedElementList is not null)
                foreach (var selectedPinnedElement in SelectedPinnedElementList)
                {
                    if (selectedPinnedElement is GenericHierarchyItem selectedPinnedElementHierarchyItem)
                    {
                        if (!selectedPinnedElementHierarchyItem.HasDependencies )
                            yield return
                                ((selectedPinnedElement as GenericHierarchyItem)?.Payload as
                                    ProtectedElementHierarchyObject)
                                .ProtectedPinInfo;
                        else
                            foreach (var child in selectedPinnedElementHierarchyItem.Dependencies)
                                yield return ((child as GenericHierarchyItem)?.Payload as ProtectedElementHierarchyObject)
                                    .ProtectedPinInfo;
                    }
                }
        }
    }

    /// <summary>
    /// Top-level category nodes in the order their first entry was seen; GetOrCreateCategory fills
    /// it while the tree is built, and BuildObjectHierarchy then hangs each one under
    /// ElementCategoryListRoot.
    /// </summary>
    public List<ProtectedElementHierarchyObject> ElementCategoryList
    {
        get => elementCategoryList;
        set
        {
            if (Equals(elementCategoryList, value)) return;
            elementCategoryList = value;
            RaisePropertyChanged();
        }
    }

    public ProtectedElementHierarchyObject ElementCategoryListRoot
    {
        get { return _elementCategoryListRoot; }
        set
        {
            if (Equals(_elementCategoryListRoot, value)) return;
            _elementCategoryListRoot = value;
            RaisePropertyChanged();
        }
    }

    /// <summary>
    /// Display wrapper over ElementCategoryListRoot; selection, row removal and filtering all go
    /// through it.
    /// </summary>
    public GenericHierarchyRoot VisualRoot
    {
        get => _visualRoot;
        set
        {
            if (Equals(_visualRoot, value)) return;
            _visualRoot = value;
            RaisePropertyChanged();
            RefreshProperty(nameof(VisualRoot));
        }
    }

    /// <summary>
    /// One node of the element tree. Nodes built with a ProtectedPinInfo are element rows; nodes
    /// built with null (root, category, family, type) are grouping nodes that only hold
    /// Dependencies, and IsConcreteItem is the test other methods use to tell the two apart.
    /// ModeTypeList is keyed by the integer value of Monitor, Guide and Prevent, the same integers
    /// stored in an entry's ProtectionMode, and every node, grouping nodes included, builds its own
    /// copy in the constructor. AddToDependencies creates the child collection on first use and
    /// sets the child's Parent, so HasDependencies stays false until a child is added; it does no
    /// duplicate check, which callers do by comparing captions first. HandleExpandedChanged returns
    /// false in every case and does no work.
    /// </summary>
    public class ProtectedElementHierarchyObject : IGenericHierarchyConcreteData
    {
        #region Constructor

        public ProtectedElementHierarchyObject(ProtectedPinInfo protectedPinInfo, string caption)
        {
            ProtectedPinInfo = protectedPinInfo;
            Caption = caption;
            GetModeTypeList();
        }

        #endregion

        #region Public Properties

        public ProtectedPinInfo ProtectedPinInfo { get; set; }
        public Dictionary<int, string> ModeTypeList { get; set; }
        public string Caption { get; set; }
        public string CaptionSortValue => this.Caption;
        public bool IsCheckableItem => true;
        public string CaptionWithSuffix => this.Caption;
        public bool? IsAllowed { get; set; } = false;
        public bool HasDependencies => Dependencies?.Any() ?? false;
        public ObservableCollection<IGenericHierarchyBaseData> Dependencies { get; set; }
        public IGenericHierarchyBaseData Parent { get; set; }
        public bool IsConcreteItem => ProtectedPinInfo != null;
        public bool IsLocked { get; set; }
        public string Tooltip => Caption;

        public bool HandleExpandedChanged()
        {
            return false;
        }

        public void AddToDependencies(ProtectedElementHierarchyObject data)
        {
            if (Dependencies is null) Dependencies = new ObservableCollection<IGenericHierarchyBaseData>();
            data.Parent = this;
            Dependencies.Add(data);
        }

        #endregion

        #region Private Methods

        void GetModeTypeList()
        {
            Dictionary<int, string> modeType = new Dictionary<int, string>();
            modeType.Add((int)InterventionModeType.Monitor, Resources.UserInteractionSettings_RevitCommand_ModeType_Monitor);
            modeType.Add((int)InterventionModeType.Guide, Resources.UserInteractionSettings_RevitCommand_ModeType_Guide);
            modeType.Add((int)InterventionModeType.Prevent, Resources.UserInteractionSettings_RevitCommand_ModeType_Prevent);
            ModeTypeList = modeType;
        }

        #endregion
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Opens the mode dialog for the node passed in; a grouping node has no ProtectedPinInfo and
    /// opens nothing.
    /// </summary>
    void EditProtectedPinInfo(object param)
    {
        var item = param as ProtectedElementHierarchyObject;
        var items = item?.ProtectedPinInfo;
        if (items is not null)
        {
            var view = new EditUserCommandsModeView(AssociatedWindow.GetWindow(), false);
            // The dialog starts from the clicked row's caption and entry, not from the selection.
            var vm = EditUserCommandsModeViewModel.Create(item.CaptionWithSuffix, items);
            view.DataContext = vm;
            vm.AssociatedWindow = view;

            if (view.ShowDialog() == true)
            {
                // The dialog is opened for the clicked row; the result goes to every selected
                // element when that row is among them, otherwise only to the clicked row.
                var selectedPins = SelectedPinnedElements.WhereNN().ToList();
                var targetPins = selectedPins.Any(x => x.ElementGuid == items.ElementGuid)
                    ? selectedPins
                    : new List<ProtectedPinInfo> { items };
                foreach (var protectedPinInfo in targetPins)
                {
                    if (protectedPinInfo is not null)
                    {
                        // Assigning ProtectionMode can reach Element_PropertyChanged, which marks
                        // the entry dirty and copies the value to other selected entries.
                        protectedPinInfo.ProtectionMode = (int)vm.InterventionMode;
                        // The comment requirement is taken from the dialog only for Guide and
                        // Prevent; for Monitor the old value stays here, and
                        // Element_PropertyChanged clears it when it sees a change on an entry
                        // whose ProtectionModeType is Monitor.
                        if ((vm.InterventionMode == (int)InterventionModeType.Guide) || (vm.InterventionMode == (int)InterventionModeType.Prevent))
                        {
                            protectedPinInfo.IsRequireCommentForUnpin = vm.ReqComment ?? false;
                        }
                        // The mode caption is refreshed by name so bindings to it reread it after
                        // the mode changed.
                        protectedPinInfo.RefreshProperty(nameof(protectedPinInfo.ModeCaptionLocale));
                    }
                }

            }
        }
    }

    /// <summary>
    /// Edits the admin message for one entry. Only a ProtectedPinInfo opens the dialog; anything
    /// else, a tree node included, is ignored.
    /// </summary>
    void OpenMessage(object selectedInfo)
    {
        if (selectedInfo is not null)
        {
            var selected = selectedInfo as ProtectedPinInfo;
            if (selected is not null)
            {
                var view = new PostableCommandMessageView(AssociatedWindow?.GetWindow());
                // The dialog is seeded with the entry's current settings; a null
                // ProtectionModeType falls back to Guide.
                var vm = PostableCommandMessageViewModel.Create(new PostableCommandSettings
                {
                    MessageRtf = selected?.AdminCommentRtf,
                    Message = selected?.AdminComment,
                    ReqComment = selected?.IsRequireCommentForUnpin,
                    SendEmail = selected?.IsInstantlyNotifyOnUnpin,
                    Mode = selected?.ProtectionMode,
                    ModeType = selected?.ProtectionModeType ?? InterventionModeType.Guide,
                    RTFReference = selected?.RTFReference,
                    CommandInterventionMessage = Resources.GuardianInterventionView_CommandMessage_Unpin

                });
                view.DataContext = vm;
                vm.AssociatedWindow = view;

                if (view.ShowDialog() == true)
                {
                    selected.AdminComment = vm.MessageText;
                    selected.AdminCommentRtf = vm.MessageTextRtf;
                    // Set explicitly so ProceedWithAction writes the entry even if the text
                    // assignments raise no change notification.
                    selected.IsDirty = true;
                    if (vm.RTFReference is null)
                    {
                        selected.RTFReference = null;
                    }
                    else
                    {
                        // A new RTFReference is built from the three size values instead of
                        // keeping the dialog's object; a null reference from the dialog clears the
                        // entry's one.
                        selected.RTFReference = new RTFReference
                        {
                            ExtentHeight = vm.RTFReference.ExtentHeight,
                            ExtentWidth = vm.RTFReference.ExtentWidth,
                            MinWidth = vm.RTFReference.MinWidth
                        };
                    }
                }
                else
                {
                    // On cancel the message text stays as it was, but RTF fetched by the dialog is
                    // kept when the entry had none; IsDirty is not set explicitly on this path.
                    if (string.IsNullOrWhiteSpace(selected.AdminCommentRtf) && !string.IsNullOrWhiteSpace(vm.DownloadedRTF))
                    {
                        selected.AdminCommentRtf = vm.DownloadedRTF;
                    }

                }
            }
        }

    }
    /// <summary>
    /// Runs for every property change of every entry. It marks the entry dirty, forces the comment
    /// requirement off in Monitor mode and, when the changed entry is part of the selection, copies
    /// the changed property to the other selected entries.
    /// </summary>
    void Element_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (sender is ProtectedPinInfo modifiedSettings)
        {
            // The check stops the repeat call that setting IsDirty would start if IsDirty raises
            // its own change notification.
            if (modifiedSettings.IsDirty == false)
            {
                modifiedSettings.IsDirty = true;
            }

            // Monitor mode never requires a comment for unpinning, whatever the grid or a dialog
            // set.
            if (modifiedSettings.ProtectionModeType == InterventionModeType.Monitor)
            {
                if (modifiedSettings?.IsRequireCommentForUnpin == true)
                {
                    modifiedSettings.IsRequireCommentForUnpin = false;
                }
            }

            //Check whether need to multi-select
            if (SelectedPinnedElements?.Any(x => x?.ElementGuid == modifiedSettings.ElementGuid) == true)
            {
                // Each copy can raise this handler on the receiving entry, which copies on again;
                // the inequality checks end that chain once every selected entry holds the same
                // value. Example: with A, B and C selected and IsPinned cleared on A, B and C are
                // set false, and their own runs find nothing left to change.
                foreach (var protectedPinInfo in SelectedPinnedElements.WhereNN())
                {
                    // The changed entry itself is skipped, and only the property named by the
                    // event is copied, out of the seven listed below.
                    if (protectedPinInfo.ElementGuid != modifiedSettings.ElementGuid)
                    {
                        if (string.Equals(e?.PropertyName, nameof(protectedPinInfo.IsPinned)))
                        {
                            // Pin state is copied only to entries whose pin column is enabled, so
                            // grouped elements keep their own value.
                            if (protectedPinInfo.IsPinned != modifiedSettings.IsPinned && protectedPinInfo.ShouldPinnedColumnEnable is true)
                                protectedPinInfo.IsPinned = modifiedSettings.IsPinned;
                        }

                        if (string.Equals(e?.PropertyName, nameof(protectedPinInfo.IsDirty)))
                        {
                            if (protectedPinInfo.IsDirty != modifiedSettings.IsDirty)
                                protectedPinInfo.IsDirty = modifiedSettings.IsDirty;
                        }
                        
                        if (string.Equals(e?.PropertyName, nameof(protectedPinInfo.IsInstantlyNotifyOnUnpin)))
                        {
                            if (protectedPinInfo.IsInstantlyNotifyOnUnpin != modifiedSettings.IsInstantlyNotifyOnUnpin)
                                protectedPinInfo.IsInstantlyNotifyOnUnpin = modifiedSettings.IsInstantlyNotifyOnUnpin;
                        }
                        
                        if (string.Equals(e?.PropertyName, nameof(protectedPinInfo.IsRequireCommentForUnpin)))
                        {
                            if (protectedPinInfo.IsRequireCommentForUnpin != modifiedSettings.IsRequireCommentForUnpin)
                                protectedPinInfo.IsRequireCommentForUnpin = modifiedSettings.IsRequireCommentForUnpin;
                        }
                        
                        if (string.Equals(e?.PropertyName, nameof(protectedPinInfo.ProtectionMode)))
                        {
                            if (protectedPinInfo.ProtectionMode != modifiedSettings.ProtectionMode)
                                protectedPinInfo.ProtectionMode = modifiedSettings.ProtectionMode;
                        }

                        if (string.Equals(e?.PropertyName, nameof(protectedPinInfo.AdminComment)))
                        {
                            if (protectedPinInfo.AdminComment != modifiedSettings.AdminComment)
                                protectedPinInfo.AdminComment = modifiedSettings.AdminComment;
                        }
                        
                        if (string.Equals(e?.PropertyName, nameof(protectedPinInfo.AdminCommentRtf)))
                        {
                            if (protectedPinInfo.AdminCommentRtf != modifiedSettings.AdminCommentRtf)
                                protectedPinInfo.AdminCommentRtf = modifiedSettings.AdminCommentRtf;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Writes pending edits into the document in two transactions: deleted entries first, whose
    /// stored protection data is cleared, then dirty entries that are not deleted, whose pin state
    /// is synced and settings stored. Each transaction opens only when its list has work, so an
    /// unchanged list touches nothing. IsDirty flags are not cleared here, so a second call writes
    /// the same entries again.
    /// </summary>
    private void ProceedWithAction()
    {
        if (document is null) return;

        if (AllPinnedElementList is not null)
        {
            if (AllPinnedElementList.Any(e => e.IsDeleted))
                using (var t = new Transaction(document))
                {
                    t.Start(Resources.Guardian_Transaction_PinProtection);
                    foreach (var pinnedInfo in AllPinnedElementList.Where(p => p.IsDeleted))
                    {
                        // Elements are resolved again by ElementGuid at write time.
                        var element = RevitUtils.GetElement(document, pinnedInfo.ElementGuid);
                        PinExtensibleStorageHelper.ClearProtectedPinInfoFromDocument(document, element);
                    }

                    t.Commit();
                }
        }

        if (AllPinnedElementList is not null)
        {
            if (AllPinnedElementList.Any(x => x.IsDirty && !x.IsDeleted))
                using (var t = new Transaction(document))
                {
                    t.Start(Resources.Guardian_Transaction_PinProtection);
                    foreach (var pinnedInfo in AllPinnedElementList.Where(p => p.IsDirty && !p.IsDeleted))
                    {
                        var element = RevitUtils.GetElement(document, pinnedInfo.ElementGuid);

                        // Pinned is assigned only when it differs, so elements whose state did not
                        // change are not modified.
                        if (element.Pinned != pinnedInfo.IsPinned)
                            element.Pinned = pinnedInfo.IsPinned;

                        PinExtensibleStorageHelper.UpdateAndSetProtectedPinInfoObject(element, pinnedInfo);
                    }

                    t.Commit();
                }
        }
    }

    /// <summary>
    /// Removes the selected rows from the tree and flags their entries IsDeleted; entries stay in
    /// AllPinnedElementList and in the document until ProceedWithAction runs.
    /// </summary>
    private void DeletePinnedElement()
    {
        if (SelectedPinnedElementList is not null)
        {
            var objectToRemove = new List<IGenericHierarchyConcreteData>();
            var hierarchyToRemove = new List<GenericHierarchyItem>();
            foreach (var pinnedElements in SelectedPinnedElementList)
            {
                var pinnedElement = pinnedElements as GenericHierarchyItem;
                var protectedElement = pinnedElement.Payload as ProtectedElementHierarchyObject;
                if (protectedElement is not null)
                {
                    var elementsToMarkAsDeleted = new List<ProtectedPinInfo>();
                    // Collects every element entry under the selected node, however deep, with
                    // duplicate ElementGuids dropped.
                    EnsureConcereteItemAddedToCollection(pinnedElement.Payload, elementsToMarkAsDeleted);

                    // Rows with children are removed as tree items and element rows through their
                    // payload, matching the two removal calls after the loop.
                    if (protectedElement.HasDependencies)
                        hierarchyToRemove.Add(pinnedElement);
                    else
                        objectToRemove.Add(protectedElement);

                    foreach (ProtectedPinInfo element in elementsToMarkAsDeleted)
                    {
                        // Entries are matched by ElementGuid, so the flag lands on the instance
                        // held in AllPinnedElementList.
                        var removingIt = AllPinnedElementList.FirstOrDefault(p => p.ElementGuid == element.ElementGuid);
                        if (removingIt is not null)
                            removingIt.IsDeleted = true;
                    }
                }
            }

            VisualRoot.HandleItemRemoved(objectToRemove);
            hierarchyToRemove.ForEach(hierarcchyItem => VisualRoot.RemoveDependencyItem(hierarcchyItem));
        }

        // Refreshed so bindings reread the list without the flagged entries.
        RefreshProperty(nameof(PinnedElementList));
    }

    /// <summary>
    /// Walks a node depth-first and adds the ProtectedPinInfo of each element row it reaches to the
    /// given list; grouping nodes add nothing themselves. Example: a category holding one family
    /// node with two element rows adds those two entries, and an element row passed directly adds
    /// just itself.
    /// </summary>
    private void EnsureConcereteItemAddedToCollection(IGenericHierarchyBaseData hierarchyItem,
        List<ProtectedPinInfo> makeElementAsDeleted)
    {
        if (hierarchyItem is null) return;
        if (makeElementAsDeleted is null) makeElementAsDeleted = new List<ProtectedPinInfo>();

        if (hierarchyItem.HasDependencies)
        {
            foreach (IGenericHierarchyConcreteData dependencyItem in hierarchyItem.Dependencies)
                if (dependencyItem.HasDependencies)
                    EnsureConcereteItemAddedToCollection(dependencyItem, makeElementAsDeleted);
                else
                    GetAndAddConceretItem(dependencyItem);
        }
        else
        {
            GetAndAddConceretItem(hierarchyItem as IGenericHierarchyConcreteData);
        }

        void GetAndAddConceretItem(IGenericHierarchyConcreteData dependencyItem)
        {
            var pinnedInfo = GetProtectedPinFromPayload(dependencyItem);
            if (pinnedInfo is not null)
            {
                // Skips an entry whose ElementGuid is already collected, so an element reached
                // twice is flagged once.
                if (!makeElementAsDeleted.Any(x => string.Equals(x.ElementGuid, pinnedInfo.ElementGuid)))
                    makeElementAsDeleted.Add(pinnedInfo);
            }
        }
    }

    /// <summary>
    /// Returns the entry only for element rows; grouping nodes and other payload types give null.
    /// </summary>
    private ProtectedPinInfo GetProtectedPinFromPayload(IGenericHierarchyConcreteData concreteHierarchyObject)
    {
        ProtectedPinInfo result = null;
        if (concreteHierarchyObject is null) return result;

        if (concreteHierarchyObject is ProtectedElementHierarchyObject protectedElement)
            if (protectedElement is not null && protectedElement.IsConcreteItem)
                result = protectedElement.ProtectedPinInfo;

        return result;
    }

    /// <summary>
    /// Selects the chosen elements in the Revit UI and brings them into view.
    /// </summary>
    private void ShowElementInProject()
    {
        if (document is null) return;
        if (SelectedPinnedElementList?.Count > 0)
        {
            var uidoc = new UIDocument(document);

            if (uidoc is not null)
            {
                // Ids come from SelectedPinnedElements, so a selected grouping row contributes the
                // element rows directly under it, while the element set below takes only selected
                // rows that carry an entry themselves.
                var ids = GetElementIds();
                var elementSet = GetSelectedElementset();
                if (ids is not null && ids.Any()) uidoc?.Selection?.SetElementIds(ids);
                // ShowElements is skipped when none of the selected rows resolves to an element.
                if (elementSet is not null && !elementSet.IsEmpty) uidoc.ShowElements(elementSet);
            }
        }
    }

    /// <summary>
    /// Builds ids from each entry's numeric ElementId instead of resolving its GUID through the
    /// document.
    /// </summary>
    private ICollection<ElementId> GetElementIds()
    {
        ICollection<ElementId> ids = new List<ElementId>();
        if (SelectedPinnedElementList?.Count > 0)
            foreach (var item in SelectedPinnedElements.WhereNN())
            {
                ids.Add(new ElementId(item.ElementId));
            }

        return ids;
    }

    /// <summary>
    /// Resolves each selected element row by ElementGuid; grouping rows and rows whose element is
    /// missing are left out.
    /// </summary>
    private ElementSet GetSelectedElementset()
    {
        var result = new ElementSet();
        if (document is null) return result;

        if (SelectedPinnedElementList?.Count > 0)
            foreach (var selectedPinnedElement in SelectedPinnedElementList)
            {
                var protectedhierarchyobject = (selectedPinnedElement as GenericHierarchyItem)?.Payload as ProtectedElementHierarchyObject;
                var item = protectedhierarchyobject?.ProtectedPinInfo;

                if (item is not null)
                {
                    var element = RevitUtils.GetElement(document, item.ElementGuid);
                    if (element is not null) result.Insert(element);
                }
            }

        return result;
    }

    #endregion

    #region Private Fields

    Document? document;
    bool isPromptUserForUnpinOff;
    string? _searchText;
    List<ProtectedPinInfo>? _allPinnedElementList;
    List<ProtectedPinInfo>? _pinnedElementList;
    ProtectedPinInfo? _currentPinnedElementBeingEdited;
    private IList _selectedPinnedElementList;
    /// <summary>
    /// Starts empty so GetOrCreateCategory can search and add without a null check.
    /// </summary>
    private List<ProtectedElementHierarchyObject>? elementCategoryList = new();
    private ProtectedElementHierarchyObject? _elementCategoryListRoot;
    private GenericHierarchyRoot? _visualRoot;


    #endregion

    #region Private Methods

    /// <summary>
    /// Filters the tree on SearchText: a row matches when the text occurs, ignoring case, in its
    /// entry's Name or its Caption. The predicate returns true for grouping nodes and for an empty
    /// or blank search. Regex.Escape makes characters such as "(" literal, so searching "(1234)"
    /// matches a row captioned "Door (1234)".
    /// </summary>
    void FilterContent()
    {
        VisualRoot.FilterHierarchy(x =>
        {
            bool isMatch = true;
            if (x.Payload is ProtectedElementHierarchyObject objectHierarchy)
                if (!string.IsNullOrWhiteSpace(_searchText) && objectHierarchy.ProtectedPinInfo != null)
                    isMatch =
                        Regex.IsMatch(objectHierarchy.ProtectedPinInfo.Name, Regex.Escape(_searchText),
                            RegexOptions.IgnoreCase) || Regex.IsMatch(objectHierarchy.Caption, Regex.Escape(_searchText),
                            RegexOptions.IgnoreCase);

            return isMatch;
        });
    }

    /// <summary>
    /// Fills ElementCategoryList from the non-deleted entries, hangs each category under a new
    /// grouping root captioned "root", and wraps that root in VisualRoot.
    /// </summary>
    private void BuildObjectHierarchy()
    {
        foreach (var item in PinnedElementList)
        {
            MakeItemHierarchy(item);
        }

        ElementCategoryListRoot = new ProtectedElementHierarchyObject(null, "root");
        ElementCategoryList.ForEach(x => { ElementCategoryListRoot.AddToDependencies(x); });

        VisualRoot = GenericHierarchyRoot.Create(ElementCategoryListRoot, null, null);
    }

    /// <summary>
    /// True only for a View in the Views category whose ViewType is Legend; both tests must hold.
    /// </summary>
    private bool isLegendView(Element revitElement)
    {
        var legendView = revitElement as View;
        if (legendView is not null)
            if (legendView.Category?.Id?.GetIdValue() == (long)BuiltInCategory.OST_Views &&
                legendView.ViewType == ViewType.Legend)
                return true;
        return false;
    }

    /// <summary>
    /// True only for a ViewSchedule in the Schedules category whose ViewType is Schedule.
    /// </summary>
    private bool isScheduleView(Element revitElement)
    {
        var scheduleView = revitElement as ViewSchedule;
        if (scheduleView is not null)
            if (scheduleView.Category?.Id?.GetIdValue() == (long)BuiltInCategory.OST_Schedules &&
                scheduleView.ViewType == ViewType.Schedule)
                return true;
        return false;
    }

    /// <summary>
    /// True only for a ViewSheet in the Sheets category whose ViewType is DrawingSheet.
    /// </summary>
    private bool isSheetView(Element revitElement)
    {
        var sheetView = revitElement as ViewSheet;
        if (sheetView is not null)
            if (sheetView.Category?.Id?.GetIdValue() == (long)BuiltInCategory.OST_Sheets &&
                sheetView.ViewType == ViewType.DrawingSheet)
                return true;
        return false;
    }

    /// <summary>
    /// Uses the element's own category name and, when that is empty, looks the category up by id in
    /// the document; an element without a category passes -1 to that lookup, and a null result
    /// later becomes "Others".
    /// </summary>
    private string? GetCategoryName(Element? revitElement)
    {
        string catName = revitElement?.Category?.Name;

        if (string.IsNullOrEmpty(catName))
        {
            catName = RevitUtils.GetCategoryOrNull(document, revitElement?.Category?.Id?.GetIdValue() ?? -1)?.Name;
        }

        return catName;
    }

    /// <summary>
    /// Finds a top-level category node by exact caption or creates and appends one; an empty name
    /// maps to "Others", so uncategorised entries share one node.
    /// </summary>
    private ProtectedElementHierarchyObject? GetOrCreateCategory(string? categoryName)
    {
        if (string.IsNullOrEmpty(categoryName))
        {
            categoryName = "Others";
        }

        var objectAlreadyExists =
            ElementCategoryList.FirstOrDefault(x => string.Equals(x.Caption, categoryName));

        if (objectAlreadyExists is not null) return objectAlreadyExists;

        var objectHierarchy = new ProtectedElementHierarchyObject(null, categoryName);
        ElementCategoryList.Add(objectHierarchy);
        return objectHierarchy;
    }

    /// <summary>
    /// Looks for an existing child named dependancyName under the top-level category captioned
    /// parentName; parentName is matched against top-level captions only. When none is found, it
    /// returns a new node that is not attached anywhere, so the caller must add it. An empty child
    /// name becomes "-".
    /// </summary>
    private ProtectedElementHierarchyObject? GetOrCreateChildNode(string? parentName, string? dependancyName)
    {
        if (string.IsNullOrEmpty(dependancyName))
        {
            dependancyName = "-";
        }

        var parentDependency =
            ElementCategoryList.FirstOrDefault(x => string.Equals(x.Caption, parentName))?.Dependencies
                ?.FirstOrDefault(y => string.Equals(y.Caption, dependancyName));

        if (parentDependency is not null) return parentDependency as ProtectedElementHierarchyObject;

        return new ProtectedElementHierarchyObject(null, dependancyName);
    }

    /// <summary>
    /// Places one entry in the tree by element kind: legends, schedules and sheets go straight
    /// under a category named after their type's family; other views go category, view family, view
    /// type, element; element types and family instances go category, family, element; groups go
    /// under "Groups" by family; everything else goes straight under its category. Each level is
    /// reused when a node with the same caption already exists.
    /// </summary>
    void MakeItemHierarchy(ProtectedPinInfo p)
    {
        string caption = string.Empty;
        var typeId = p.RevitElement.GetTypeId();

        ElementType? type = null;
        // The type is looked up in the element's own document; an element without a type keeps
        // type null.
        if (typeId != ElementId.InvalidElementId) type = p.RevitElement.Document.GetElement(typeId) as ElementType;

        if (isLegendView(p.RevitElement) || isScheduleView(p.RevitElement) || isSheetView(p.RevitElement))
        {
            var typeName = type?.FamilyName;
            var category = GetOrCreateCategory(typeName);
            var currentView = p.RevitElement as View;
            if (currentView is not null && !string.IsNullOrEmpty(currentView.Name))
                caption = currentView.Name + " (" + p.ElementId + ")";
            else
                caption = "(" + p.ElementId + ")";

            var newViewToAdd = new ProtectedElementHierarchyObject(p, caption);
            // A row with the same caption, and so the same element id, is not added twice.
            if (category?.Dependencies?.Any(x => string.Equals(x.Caption, caption)) != true) 
                category.AddToDependencies(newViewToAdd);
            
        }
        else if (p.RevitElement is View || type is ViewFamilyType)
        {
            var typeName = GetCategoryName(p.RevitElement);
            var category = GetOrCreateCategory(typeName);

            var viewTypeFamilyName = type?.FamilyName;
            var viewTypeFamily = GetOrCreateChildNode(typeName, viewTypeFamilyName);
            // The type name is used first as the caption of the view-type node, before caption is
            // overwritten with the element caption below.
            if (!string.IsNullOrEmpty(type.Name)) caption = type?.Name;

            // parentName here is a family name, matched against top-level category captions.
            var viewType = GetOrCreateChildNode(viewTypeFamilyName, caption);

          
            if (p.RevitElement is View currentView && !string.IsNullOrEmpty(currentView.Name))
                caption = currentView.Name + " (" + p.ElementId + ")";
            else
                caption = "(" + p.ElementId + ")";

            var newViewToAdd = new ProtectedElementHierarchyObject(p, caption);
            if (viewType?.Dependencies?.Any(x => string.Equals(x.Caption, caption)) != true) 
                viewType.AddToDependencies(newViewToAdd);

            // When the family node already holds a type node with this type name, the element row
            // goes into that existing node instead, because viewType may be a fresh node that is
            // not attached.
            if (viewTypeFamily?.Dependencies?.Any(x => string.Equals(x.Caption, type?.Name)) != true) 
                viewTypeFamily.AddToDependencies(viewType);
            else
            {
                var existing = viewTypeFamily.Dependencies.FirstOrDefault(x => string.Equals(x.Caption, type.Name));
                if (existing?.Dependencies?.Any(x => string.Equals(x.Caption, newViewToAdd.Caption)) == false)
                    existing.Dependencies.Add(newViewToAdd);
            }

            // A family node is attached only when the category has no child with that family name
            // yet.
            if (category?.Dependencies?.Any(x => string.Equals(x.Caption, viewTypeFamilyName)) != true) 
                category.AddToDependencies(viewTypeFamily);
        }
        else if (p.RevitElement is ElementType)
        {
            var typeName = GetCategoryName(p.RevitElement);
            var category = GetOrCreateCategory(typeName);

            var currentType = p.RevitElement as ElementType;
            var viewTypeFamilyName = currentType?.FamilyName;
            var viewTypeFamily = GetOrCreateChildNode(typeName, viewTypeFamilyName);

            // Example: type "Generic 200" with id 1234 gives "Type: Generic 200 (1234)"; a type
            // without a name leaves the caption empty.
            if (!string.IsNullOrEmpty(currentType?.Name)) caption = "Type: " + currentType.Name + " (" + p.ElementId + ")";

            if (viewTypeFamily?.Dependencies?.Any(x => string.Equals(x.Caption, caption)) != true) 
                viewTypeFamily.AddToDependencies(new ProtectedElementHierarchyObject(p, caption));
            
            if (category?.Dependencies?.Any(x => string.Equals(x.Caption, viewTypeFamilyName)) != true) 
                category.AddToDependencies(viewTypeFamily);
        }
        else if (p.RevitElement is FamilyInstance)
        {
            var typeName = GetCategoryName(p.RevitElement);
            var category = GetOrCreateCategory(typeName);

            var viewTypeFamilyName = type?.FamilyName;
            var viewTypeFamily = GetOrCreateChildNode(typeName, viewTypeFamilyName);
            // Family instances are captioned by type name and id, under a node named after the
            // type's family.
            if (!string.IsNullOrEmpty(type.Name)) caption = type.Name + " (" + p.ElementId + ")";

            if (viewTypeFamily?.Dependencies?.Any(x => string.Equals(x.Caption, caption)) != true) 
                viewTypeFamily.AddToDependencies(new ProtectedElementHierarchyObject(p, caption));
            
            if (category?.Dependencies?.Any(x => string.Equals(x.Caption, viewTypeFamilyName)) != true) 
                category.AddToDependencies(viewTypeFamily);
            
        }
        else
        {
            // Elements with no type go straight under their category with an id-only caption and
            // no duplicate check.
            if (p.RevitElement.GetTypeId() == ElementId.InvalidElementId)
            {
                var parentName = GetCategoryName(p.RevitElement);
                var category = GetOrCreateCategory(parentName);
                caption = "(" + p.ElementId + ")";

                category?.AddToDependencies(new ProtectedElementHierarchyObject(p, caption));
                return;
            }

            // Model and detail groups share one "Groups" category, whatever their own category
            // name is.
            if ((p.RevitElement?.Category?.Id?.GetIdValue() == (long)BuiltInCategory.OST_IOSModelGroups)
                || (p.RevitElement?.Category?.Id?.GetIdValue() == (long)BuiltInCategory.OST_IOSDetailGroups))
            {
                string groupName = "Groups";
                var category = GetOrCreateCategory(groupName);

                var typeFamilyName = type?.FamilyName;
                var containerTypeFamily = GetOrCreateChildNode(groupName, typeFamilyName);
                if (!string.IsNullOrEmpty(type.Name)) caption = type.Name + " (" + p.ElementId + ")";

                if (containerTypeFamily?.Dependencies?.Any(x => string.Equals(x.Caption, caption)) != true) 
                    containerTypeFamily.AddToDependencies(new ProtectedElementHierarchyObject(p, caption));

                if (category?.Dependencies?.Any(x => string.Equals(x.Caption, typeFamilyName)) != true) 
                    category.AddToDependencies(containerTypeFamily);

                return;
            }

            // Remaining typed elements get one row under their category. Example: family "Basic
            // Wall", type "Generic 200", id 1234 gives "Basic Wall : Generic 200 (1234)"; with no
            // family name it becomes "Generic 200 (1234)", and with neither it becomes "(1234)".
            caption = string.Empty;
            string? categoryName = GetCategoryName(p.RevitElement);
            var parentDependency = GetOrCreateCategory(categoryName);

            string? typeCaption = type?.FamilyName;
            if (!string.IsNullOrEmpty(typeCaption)) caption = typeCaption;

            if (!string.IsNullOrEmpty(caption) && !string.IsNullOrEmpty(type.Name))
                caption = $"{caption} : {type.Name}";
            else
                caption = type?.Name;

            if (!string.IsNullOrEmpty(caption))
                caption = $"{caption} ({p.ElementId})";
            else
                caption = $"({p.ElementId})";

            parentDependency?.AddToDependencies(new ProtectedElementHierarchyObject(p, caption));
        }
    }

    #endregion
}
