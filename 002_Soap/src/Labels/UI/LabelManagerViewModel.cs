/*
 * View model behind the label manager window. It holds the project's label categories, the
 * selected category and label, and the text being edited for them. Name, description and search
 * edits go through 300 ms DispatcherTimers, so work runs only after typing pauses. A category
 * rename goes from the SelectedLabelCategoryName setter to a timer restart, then to
 * UpdateSelectedCategoryNameAsync, which validates the name, saves it through MelreNixAppHelper
 * and publishes the change. Selecting a category or label subscribes to its PropertyChanged so
 * color and flag edits are forwarded to commands. UI-bound state is written through the view's
 * Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using Soap.CustomControls;
using Soap.Events.Labels;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;

namespace Soap.Labels.UI
{
    public partial class LabelManagerViewModel : NotifyPropertyBase
    {
        #region fields

        /// <summary>
        /// Guids of labels queued for deletion. The DeletedLabelGuids setter compares list
        /// references, so adding to this same list raises no notification; only assigning a
        /// different list does.
        /// </summary>
        List<string> _deletedLabelGuids = new List<string>();
        private bool _selectedLabelCategoryIsSharedParameter;
        private string _validationMessageForCategoryName;
        /// <summary>
        /// Restarted on every category-name keystroke. Its tick runs the rename validation once
        /// typing has paused for 300 ms.
        /// </summary>
        private readonly DispatcherTimer _debounceTimerForSelectedCategoryName;
        private readonly DispatcherTimer _debounceTimerForSelectedLabelCategoryDescription;
        private string _selectedLabelCategoryName;
        /// <summary>
        /// Backing field for SelectedLabelCategory. While a category is held here, this view model
        /// is subscribed to its PropertyChanged.
        /// </summary>
        private LabelCategory __selectedLabelCategory;
        private string _selectedLabelCategoryDescription;
        private ObservableCollection<LabelCategory> _nonSharedLinkedLabelCategoryListForLabelView;
        private LabelCategory _selectedNonSharedLinkedLabelCategoryForLabelView;
        private string _selectedLabelDescription;
        private readonly DispatcherTimer _debounceTimerForSelectedLabelDescription;
        private string _validationMessageForLabelName;
        private string _selectedLabelName;
        private Label _seletedLabel;
        /// <summary>
        /// Re-entrancy guard for SelectedLabel. While it is true, a SelectedLabel assignment skips
        /// copying name, description and linked category into the editor properties.
        /// </summary>
        private bool _isUpdatingCategorySelection = false;
        /// <summary>
        /// Debounces label-name edits with the same 300 ms stop-and-start pattern as the
        /// category-name timer.
        /// </summary>
        private readonly DispatcherTimer _debounceTimerForSelectedLabelName;
        private ActionRelayParameterCommand _displayPopupToAddNewLabelFromLabelListOfCategoryViewCommand;
        /// <summary>
        /// Its tick calls UpdateSearchTextAsync(true) after the search text has been still for 300
        /// ms.
        /// </summary>
        private readonly DispatcherTimer _debounceTimerForSearchText;
        /// <summary>
        /// Menu entries for the add button, filled by loadAddMenuOptions in the constructor.
        /// </summary>
        private List<MenuItemMetaData> _addMenuOptions = new List<MenuItemMetaData>();
        private bool _addNewLabelFromLabelListOfCategoryViewPopupOpen;
        private UIElement _targetElementForAddNewLabelFromLabelListOfCategoryViewPopup;
        private bool _isThereIsOnlyDefaultCategory;
        private bool _isExpanderInCategoryViewIsExpanded;
        private bool _isExpandAll;
        /// <summary>
        /// Starts as Visible in the constructor, while the category list is loaded without waiting.
        /// </summary>
        private Visibility _progressbarVisibility;
        private string _searchText;
        private ObservableCollection<LabelCategory> _allProjectLabelCategoryList;
        private ICollectionView _projectLabelCategoryCollectionView;
        /// <summary>
        /// View whose Dispatcher marshals property writes back to the UI thread. The rename path
        /// calls _view.Dispatcher.Invoke without a null check, so the constructor needs a non-null
        /// view for that path.
        /// </summary>
        LabelManagerView _view;
        List<CloudProperty> _sharedParameterList = new List<CloudProperty>();
        private string _searchTextInAddNewLabelFromLabelListOfCategoryViewPopup;
        private LabelCategory _uncategorizedLabelCategory;
        private ObservableCollection<Label> _searchedUncategorizedLabelList;

        #endregion fields

        #region properties

        /// <summary>
        /// Gets or sets the list of label guids that should be deleted.
        /// </summary>
        public List<string> DeletedLabelGuids
        {
            get => _deletedLabelGuids;
            private set
            {
                // List<T> does not override Equals, so this is a reference comparison and only a
                // different list instance gets past it.
                if (Equals(_deletedLabelGuids, value))
                    return;
                _deletedLabelGuids = value;
                // The command getters build a new ActionRelayParameterCommand on every read, so
                // refreshing their names makes bindings fetch fresh instances along with the list.
                RefreshProperty(nameof(DeleteSelectedLabelCommand));
                RefreshProperty(nameof(RemoveLabelFromCategoryCommand));
                RefreshProperty(nameof(DeletedLabelGuids));
            }
        }

        /// <summary>
        /// Gets the DeleteCategoryCommand.
        /// </summary>
        public ActionRelayParameterCommand DeleteCategoryCommand => new ActionRelayParameterCommand(DeleteSelectedCategory);

        /// <summary>
        /// Indicates that the current selected Label Category is Shared Parameter.
        /// </summary>
        public bool SelectedLabelCategoryIsSharedParameter
        {
            get => _selectedLabelCategoryIsSharedParameter;
            set
            {
                // Value-type comparison, so notifications fire only on a real true/false change.
                if (_selectedLabelCategoryIsSharedParameter == value)
                    return;
                _selectedLabelCategoryIsSharedParameter = value;
                RefreshProperty(nameof(SelectedLabelCategoryIsSharedParameter));
                RefreshProperty("SelectedLabelCategoryIsSharedParameter");
            }
        }

        public string ValidationMessageForCategoryName
        {
            get => _validationMessageForCategoryName;
            set
            {
                if (string.Equals(_validationMessageForCategoryName, value, StringComparison.Ordinal))
                    return;
                _validationMessageForCategoryName = value;
                RefreshProperty(nameof(ValidationMessageForCategoryName));
                RefreshProperty("ValidationMessageForCategoryName");
            }
        }

        /// <summary>
        /// Text in the category-name editor. Storing it does not rename anything; it restarts the
        /// debounce timer, and UpdateSelectedCategoryNameAsync later decides whether to apply it.
        /// </summary>
        public string SelectedLabelCategoryName
        {
            get => _selectedLabelCategoryName;
            set
            {
                if (string.Equals(_selectedLabelCategoryName, value, StringComparison.Ordinal))
                    return;
                _selectedLabelCategoryName = value;
                RefreshProperty(nameof(SelectedLabelCategoryName));
                RefreshProperty("SelectedLabelCategoryName");
                SelectedLabelCategoryNameChanged();
            }
        }

        /// <summary>
        /// Gets the UpdateLabelCategoryColorCommand.
        /// </summary>
        public ActionRelayParameterCommand UpdateLabelCategoryColorCommand => new ActionRelayParameterCommand(UpdateLabelCategoryColor);

        /// <summary>
        /// Gets the UpdateLabelColorCommand.
        /// </summary>
        public ActionRelayParameterCommand UpdateLabelColorCommand => new ActionRelayParameterCommand(UpdateLabelColor);

        /// <summary>
        /// Indicates that the current selected Label Category.
        /// </summary>
        public LabelCategory SelectedLabelCategory
        {
            get => __selectedLabelCategory;
            set
            {
                // Assigning the category already selected returns before any unsubscribe or
                // resubscribe, so the handler is never attached twice to it.
                if (__selectedLabelCategory == value)
                    return;
                // Unsubscribe from previous property changed event
                if (__selectedLabelCategory != null)
                {
                    // Detaches from the outgoing category so its later Color, IsSharedParameter or
                    // IncludeNullValue changes no longer run commands here.
                    __selectedLabelCategory.PropertyChanged -= SelectedLabelCategory_PropertyChanged;
                }
                __selectedLabelCategory = value;
                RefreshProperty(nameof(DeleteCategoryCommand));
                RefreshProperty(nameof(ToggleSyncStatusForSelectedCategoryCommand));
                RefreshProperty(nameof(IncludeNullValueChangedForCategoryCommand));
                RefreshProperty(nameof(AddLabelCommand));
                RefreshProperty(nameof(AddNewLabelFromPopupCommand));
                RefreshProperty(nameof(MoveSelectedUncategorizedLabelToSelectedCategoryCommand));
                RefreshProperty(nameof(SelectedLabelCategory));
                RefreshProperty("SelectedLabelCategory");

                // The expander is collapsed on every selection change, including a change to null,
                // but only once a view is attached.
                if (_view != null)
                {
                    _view.Dispatcher.Invoke(() =>
                    {
                        IsExpanderInCategoryViewIsExpanded = false;
                    });
                }

                // The flag and the add-button command are refreshed in both branches, so they
                // always follow the new selection.
                if (SelectedLabelCategory != null)
                {
                    SelectedLabelCategoryIsSharedParameter = SelectedLabelCategory.IsSharedParameter;
                    UpdateAddButtonCommand();

                    if (SelectedLabelCategory.Labels != null && SelectedLabelCategory.Labels.Any())
                    {
                        foreach (Label label in SelectedLabelCategory.Labels)
                        {
                            if (label == null)
                                continue;
                            // Only labels without a color set receive one. The label's own Color
                            // is preferred and the category's Color is the fallback. If the
                            // label's Color is blank and the category's is set, the category's
                            // color is cached for it. If both are blank, LabelColorSet stays null.
                            if (label.LabelColorSet == null)
                            {
                                var colorHex = !String.IsNullOrWhiteSpace(label.Color) ? label.Color : SelectedLabelCategory.Color;
                                if (!string.IsNullOrWhiteSpace(colorHex))
                                {
                                    label.LabelColorSet = LabelColorSetCache.Get(colorHex);
                                }
                            }

                            // Populate back reference for label
                            label.LabelCategory = SelectedLabelCategory;
                        }
                    }

                    // An empty category name is not copied, so the editor keeps the previous
                    // category's text. When a name is copied, it restarts the debounce timer. The
                    // later tick finds the text equal to the stored name and only clears the
                    // message, unless another category already has that trimmed name.
                    if (!String.IsNullOrEmpty(SelectedLabelCategory.Name))
                    {
                        SelectedLabelCategoryName = SelectedLabelCategory.Name;
                    }
                    // A missing description is normalised to an empty string, so the editor never
                    // shows the previous category's description.
                    if (!String.IsNullOrEmpty(SelectedLabelCategory.Description))
                    {
                        SelectedLabelCategoryDescription = SelectedLabelCategory.Description;
                    }
                    else
                    {
                        SelectedLabelCategoryDescription = "";
                    }

                    // Subscribe to property changed event
                    SelectedLabelCategory.PropertyChanged += SelectedLabelCategory_PropertyChanged;
                }
                else
                {
                    // With no selection, the shared-parameter flag falls back to false before the
                    // add command is rebuilt.
                    SelectedLabelCategoryIsSharedParameter = false;
                    UpdateAddButtonCommand();
                }
            }
        }

        /// <summary>
        /// Only the selected category is subscribed, so SelectedLabelCategory is the sender here.
        /// Each of the three property names is checked independently, and other property names are
        /// ignored.
        /// </summary>
        private void SelectedLabelCategory_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(LabelCategory.IncludeNullValue)) 
            {
                // A change to the category's IncludeNullValue flag runs the same command the UI
                // binds to, with no parameter.
                IncludeNullValueChangedForCategoryCommand.Execute(null);
            }
            if (e.PropertyName == nameof(LabelCategory.IsSharedParameter))
            {
                // The flag is re-read from the category rather than toggled, so it stays in step
                // with the model.
                SelectedLabelCategoryIsSharedParameter = SelectedLabelCategory?.IsSharedParameter ?? false;
                UpdateAddButtonCommand();
            }
            if (e.PropertyName == nameof(LabelCategory.Color)) 
            {
                UpdateLabelCategoryColorCommand.Execute(SelectedLabelCategory);
            }
        }

        /// <summary>
        /// Category description editor text. After notifying, it hands off to
        /// SelectedLabelCategoryDescriptionChanged; the description timer ticks into
        /// UpdateSelectedLabelCategoryDescriptionAsync.
        /// </summary>
        public string SelectedLabelCategoryDescription
        {
            get => _selectedLabelCategoryDescription;
            set
            {
                if (string.Equals(_selectedLabelCategoryDescription, value, StringComparison.Ordinal))
                    return;
                _selectedLabelCategoryDescription = value;
                RefreshProperty(nameof(SelectedLabelCategoryDescription));
                RefreshProperty("SelectedLabelCategoryDescription");
                SelectedLabelCategoryDescriptionChanged();
            }
        }

        public ObservableCollection<LabelCategory> NonSharedLinkedLabelCategoryListForLabelView
        {
            get => _nonSharedLinkedLabelCategoryListForLabelView;
            set
            {
                if (Equals(_nonSharedLinkedLabelCategoryListForLabelView, value))
                    return;
                _nonSharedLinkedLabelCategoryListForLabelView = value;
                RefreshProperty(nameof(DeleteCategoryCommand));
                RefreshProperty(nameof(NonSharedLinkedLabelCategoryListForLabelView));
                RefreshProperty("NonSharedLinkedLabelCategoryListForLabelView");
            }
        }

        /// <summary>
        /// Category picker shown in the label view.
        /// SelectedNonSharedLinkedLabelCategoryForLabelViewChanged runs only for a non-null choice,
        /// so clearing the picker triggers nothing further.
        /// </summary>
        public LabelCategory SelectedNonSharedLinkedLabelCategoryForLabelView
        {
            get => _selectedNonSharedLinkedLabelCategoryForLabelView;
            set
            {
                if (Equals(_selectedNonSharedLinkedLabelCategoryForLabelView, value))
                    return;
                _selectedNonSharedLinkedLabelCategoryForLabelView = value;
                RefreshProperty(nameof(SelectedNonSharedLinkedLabelCategoryForLabelView));
                RefreshProperty("SelectedNonSharedLinkedLabelCategoryForLabelView");
                if (SelectedNonSharedLinkedLabelCategoryForLabelView != null)
                {
                    SelectedNonSharedLinkedLabelCategoryForLabelViewChanged();
                }
            }
        }

        /// <summary>
        /// Label description editor text. The label description timer's tick runs
        /// UpdateSelectedLabelDescriptionAsync.
        /// </summary>
        public string SelectedLabelDescription
        {
            get => _selectedLabelDescription;
            set
            {
                if (string.Equals(_selectedLabelDescription, value, StringComparison.Ordinal))
                    return;
                _selectedLabelDescription = value;
                RefreshProperty(nameof(SelectedLabelDescription));
                RefreshProperty("SelectedLabelDescription");
                SelectedLabelDescriptionChanged();
            }
        }

        public string ValidationMessageForLabelName
        {
            get => _validationMessageForLabelName;
            set
            {
                if (string.Equals(_validationMessageForLabelName, value, StringComparison.Ordinal))
                    return;
                _validationMessageForLabelName = value;
                RefreshProperty(nameof(ValidationMessageForLabelName));
                RefreshProperty("ValidationMessageForLabelName");
            }
        }

        /// <summary>
        /// Gets the DeleteSelectedLabelCommand.
        /// </summary>
        public ActionRelayParameterCommand DeleteSelectedLabelCommand => new ActionRelayParameterCommand(DeleteSelectedLabel);

        /// <summary>
        /// Gets the ResetLabelColorCommand.
        /// </summary>
        public ActionRelayParameterCommand ResetLabelColorCommand => new ActionRelayParameterCommand(ResetLabelColor);

        /// <summary>
        /// Label name editor text, forwarded to SelectedLabelNameChanged on each real change.
        /// </summary>
        public string SelectedLabelName
        {
            get => _selectedLabelName;
            set
            {
                if (string.Equals(_selectedLabelName, value, StringComparison.Ordinal))
                    return;
                _selectedLabelName = value;
                RefreshProperty(nameof(SelectedLabelName));
                RefreshProperty("SelectedLabelName");
                SelectedLabelNameChanged();
            }
        }

        /// <summary>
        /// Indicates that the Current Selected Label.
        /// </summary>
        public Label SelectedLabel
        {
            get => _seletedLabel;
            set
            {
                // Equals on the label; for the same label nothing is unsubscribed, refreshed or
                // re-synced.
                if (Equals(_seletedLabel, value))
                    return;
                if (_seletedLabel != null)
                {
                    _seletedLabel.PropertyChanged -= SelectedLabel_PropertyChanged;
                }
                _seletedLabel = value;
                RefreshProperty(nameof(DeleteSelectedLabelCommand));
                RefreshProperty(nameof(ResetLabelColorCommand));
                RefreshProperty(nameof(AddLabelCommand));
                RefreshProperty(nameof(AddNewLabelFromPopupCommand));
                RefreshProperty(nameof(SelectedLabel));
                RefreshProperty("SelectedLabel");
                // Editor sync runs only for a non-null label and only outside the guard.
                if (!_isUpdatingCategorySelection && SelectedLabel != null)
                {

                    // A label with no name shows the LabelManager_NullLinkedLabelText resource in
                    // the editor. SelectedLabelNameChanged is then called explicitly, so it runs
                    // even when the setter returned early because the text was unchanged.
                    SelectedLabelName = !String.IsNullOrEmpty(SelectedLabel.Name) ? SelectedLabel.Name : Resources.LabelManager_NullLinkedLabelText;
                    SelectedLabelNameChanged();

                    if (!string.IsNullOrEmpty(SelectedLabel.Description))
                    {
                        SelectedLabelDescription = SelectedLabel.Description;
                    }
                    else
                    {
                        SelectedLabelDescription = "";
                    }

                    // The guard is raised before the linked category is picked, so a SelectedLabel
                    // assignment made during that pick skips this block. The finally clears it
                    // even if the pick throws.
                    _isUpdatingCategorySelection = true;
                    try
                    {
                        if (NonSharedLinkedLabelCategoryListForLabelView != null)
                        {
                            // A label without a category id leaves the picker on its previous
                            // value. An id with no match yields null, and the picker setter then
                            // skips its changed handler.
                            if (SelectedLabel.LabelCategoryId.HasValue)
                            {
                                SelectedNonSharedLinkedLabelCategoryForLabelView = NonSharedLinkedLabelCategoryListForLabelView.Where(x => x.Id == SelectedLabel.LabelCategoryId).FirstOrDefault();
                            }
                        }
                    }
                    finally
                    {
                        _isUpdatingCategorySelection = false;
                    }
                }
                if (SelectedLabel != null)
                {
                    // Subscription happens whether or not the sync ran, so color edits on the
                    // label are seen in every case.
                    SelectedLabel.PropertyChanged += SelectedLabel_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Only Color changes are handled. They run UpdateLabelColorCommand with the currently
        /// selected label, which is the only label subscribed.
        /// </summary>
        private void SelectedLabel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Label.Color))
            {
                UpdateLabelColorCommand.Execute(SelectedLabel);
            }
        }

        /// <summary>
        /// Gets the ToggleSyncStatusForSelectedCategoryCommand.
        /// </summary>
        public ActionRelayParameterCommand ToggleSyncStatusForSelectedCategoryCommand => new ActionRelayParameterCommand(ToggleSyncStatusForSelectedCategory);

        /// <summary>
        /// Gets the IncludeNullValueChangedForCategoryCommand.
        /// </summary>
        public ActionRelayParameterCommand IncludeNullValueChangedForCategoryCommand => new ActionRelayParameterCommand(IncludeNullValueChangedForCategory);

        /// <summary>
        /// Gets the LinkCategoryToSharedParameterCommand.
        /// </summary>
        public ActionRelayParameterCommand LinkCategoryToSharedParameterCommand => new ActionRelayParameterCommand(LinkCategoryToSharedParameter);

        /// <summary>
        /// Gets the RemoveLabelFromCategoryCommand.
        /// </summary>
        public ActionRelayParameterCommand RemoveLabelFromCategoryCommand => new ActionRelayParameterCommand(RemoveLabelFromCategory);

        /// <summary>
        /// Gets the RemoveLinkedSharedParameterCommand.
        /// </summary>
        public ActionRelayParameterCommand RemoveLinkedSharedParameterCommand => new ActionRelayParameterCommand(RemoveLinkedSharedParameter);

        /// <summary>
        /// Gets the DisplayPopupToAddNewLabelFromLabelListOfCategoryViewCommand.
        /// </summary>
        public ActionRelayParameterCommand DisplayPopupToAddNewLabelFromLabelListOfCategoryViewCommand
        {
            // Unlike the expression-bodied commands, this one is stored and replaced through its
            // setter, so bindings see the same instance until it is set again.
            get => _displayPopupToAddNewLabelFromLabelListOfCategoryViewCommand;
            set
            {
                if (Equals(_displayPopupToAddNewLabelFromLabelListOfCategoryViewCommand, value))
                    return;
                _displayPopupToAddNewLabelFromLabelListOfCategoryViewCommand = value;
                RefreshProperty(nameof(DisplayPopupToAddNewLabelFromLabelListOfCategoryViewCommand));
                RefreshProperty("DisplayPopupToAddNewLabelFromLabelListOfCategoryViewCommand");
            }
        }

        /// <summary>
        /// Gets the AddNewLabelFromPopupCommand.
        /// </summary>
        public ActionRelayParameterCommand AddNewLabelFromPopupCommand => new ActionRelayParameterCommand(AddNewLabelFromLabelListOfCategoryView);

        /// <summary>
        /// Gets the ExpandAndCollapsedToggleCommand.
        /// </summary>
        public ActionRelayParameterCommand ExpandAndCollapsedToggleCommand => new ActionRelayParameterCommand(ExpandAndCollapsedToggle);

        /// <summary>
        /// Gets the NewLabelCategoryCommand.
        /// </summary>
        public ActionRelayParameterCommand NewLabelCategoryCommand => new ActionRelayParameterCommand(NewLabelCategory);

        /// <summary>
        /// Gets the AddLabelCommand.
        /// </summary>
        public ActionRelayParameterCommand AddLabelCommand => new ActionRelayParameterCommand(AddLabel);

        /// <summary>
        /// Gets the BulkCreateLabelsCommand.
        /// </summary>
        public ActionRelayParameterCommand BulkCreateLabelsCommand => new ActionRelayParameterCommand(BulkCreateLabels);

        /// <summary>
        /// Gets the LabelClickInCustomControlOfCategoryViewCommand.
        /// </summary>
        public ActionRelayParameterCommand LabelClickInCustomControlOfCategoryViewCommand => new ActionRelayParameterCommand(LabelClickInCustomControlOfCategoryView);

        public bool AddNewLabelFromLabelListOfCategoryViewPopupOpen
        {
            get => _addNewLabelFromLabelListOfCategoryViewPopupOpen;
            set
            {
                if (_addNewLabelFromLabelListOfCategoryViewPopupOpen == value)
                    return;
                _addNewLabelFromLabelListOfCategoryViewPopupOpen = value;
                RefreshProperty(nameof(AddNewLabelFromLabelListOfCategoryViewPopupOpen));
                RefreshProperty("AddNewLabelFromLabelListOfCategoryViewPopupOpen");
            }
        }

        public UIElement TargetElementForAddNewLabelFromLabelListOfCategoryViewPopup
        {
            get => _targetElementForAddNewLabelFromLabelListOfCategoryViewPopup;
            set
            {
                if (Equals(_targetElementForAddNewLabelFromLabelListOfCategoryViewPopup, value))
                    return;
                _targetElementForAddNewLabelFromLabelListOfCategoryViewPopup = value;
                RefreshProperty(nameof(TargetElementForAddNewLabelFromLabelListOfCategoryViewPopup));
                RefreshProperty("TargetElementForAddNewLabelFromLabelListOfCategoryViewPopup");
            }
        }

        public bool IsThereIsOnlyDefaultCategory
        {
            get => _isThereIsOnlyDefaultCategory;
            set
            {
                if (_isThereIsOnlyDefaultCategory == value)
                    return;
                _isThereIsOnlyDefaultCategory = value;
                RefreshProperty(nameof(IsThereIsOnlyDefaultCategory));
                RefreshProperty("IsThereIsOnlyDefaultCategory");
            }
        }

        /// <summary>
        /// Equals here is a reference check, so a new list must be assigned for the menu to
        /// refresh.
        /// </summary>
        public List<MenuItemMetaData> AddMenuOptions
        {
            get => _addMenuOptions;
            set
            {
                if (Equals(_addMenuOptions, value))
                    return;
                _addMenuOptions = value;
                RefreshProperty(nameof(AddMenuOptions));
            }
        }

        public bool IsExpanderInCategoryViewIsExpanded
        {
            get => _isExpanderInCategoryViewIsExpanded;
            set
            {
                if (_isExpanderInCategoryViewIsExpanded == value)
                    return;
                _isExpanderInCategoryViewIsExpanded = value;
                RefreshProperty(nameof(IsExpanderInCategoryViewIsExpanded));
                RefreshProperty("IsExpanderInCategoryViewIsExpanded");
            }
        }

        public bool IsExpandAll
        {
            get => _isExpandAll;
            set
            {
                if (_isExpandAll == value)
                    return;
                _isExpandAll = value;
                RefreshProperty(nameof(ExpandAndCollapsedToggleCommand));
                RefreshProperty(nameof(IsExpandAll));
                RefreshProperty("IsExpandAll");
            }
        }

        public Visibility ProgressbarVisibility
        {
            get => _progressbarVisibility;
            set
            {
                if (_progressbarVisibility == value)
                    return;
                _progressbarVisibility = value;
                RefreshProperty(nameof(ProgressbarVisibility));
                RefreshProperty("ProgressbarVisibility");
            }
        }

        /// <summary>
        /// Besides notifying, each real change calls searchTextChangedAsync without awaiting it, so
        /// the setter returns before that work finishes.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set
            {
                if (string.Equals(_searchText, value, StringComparison.Ordinal))
                    return;
                _searchText = value;
                RefreshProperty(nameof(AddLabelCommand));
                RefreshProperty(nameof(AddNewLabelFromPopupCommand));
                RefreshProperty(nameof(SearchText));
                RefreshProperty("SearchText");
                searchTextChangedAsync();
            }
        }

        public ObservableCollection<LabelCategory> AllProjectLabelCategoryList
        {
            get => _allProjectLabelCategoryList;
            set
            {
                if (Equals(_allProjectLabelCategoryList, value))
                    return;
                _allProjectLabelCategoryList = value;
                RefreshProperty(nameof(DeleteCategoryCommand));
                RefreshProperty(nameof(ResetLabelColorCommand));
                RefreshProperty(nameof(ToggleSyncStatusForSelectedCategoryCommand));
                RefreshProperty(nameof(IncludeNullValueChangedForCategoryCommand));
                RefreshProperty(nameof(LabelClickInCustomControlOfCategoryViewCommand));
                RefreshProperty(nameof(AllProjectLabelCategoryList));
                RefreshProperty("AllProjectLabelCategoryList");
                // Assigning null leaves the previous ProjectLabelCategoryCollectionView in place.
                // For a non-null list, WPF's default view for that collection is fetched and
                // configured. That view is shared with any other binding to the same collection.
                if (_allProjectLabelCategoryList != null)
                {
                    // Bind Project Labels in AllProjectLabelCategoryList Collection View
                    ProjectLabelCategoryCollectionView =
                        CollectionViewSource.GetDefaultView(_allProjectLabelCategoryList);
                        ConfigureCollectionView();
                }
              
            }
        }

        public ICollectionView ProjectLabelCategoryCollectionView
        {
            get => _projectLabelCategoryCollectionView;
            set
            {
                if (Equals(_projectLabelCategoryCollectionView, value))
                    return;
                _projectLabelCategoryCollectionView = value;
                RefreshProperty(nameof(ProjectLabelCategoryCollectionView));
                RefreshProperty("ProjectLabelCategoryCollectionView");
            }
        }

        #endregion properties

        #region methods

        /// <summary>
        /// Field order matters here. _view is assigned before AllProjectLabelCategoryList, and the
        /// timers are created before the load starts. DispatcherTimers tick on the dispatcher of
        /// the thread that runs this constructor.
        /// </summary>
        public LabelManagerViewModel(LabelManagerView view)
        {
            AddNewLabelFromLabelListOfCategoryViewPopupOpen = false;
            IsExpanderInCategoryViewIsExpanded = false;
            _view = view;
            ValidationMessageForCategoryName = "";
            AllProjectLabelCategoryList = new ObservableCollection<LabelCategory>();
            ProgressbarVisibility = Visibility.Visible;
            IsExpandAll = true;
            _debounceTimerForSelectedCategoryName = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };
            // ConfigureAwait(false) lets code after the first await in the handler run off the UI
            // thread. For that reason the Update methods write bound properties through
            // _view.Dispatcher.Invoke.
            _debounceTimerForSelectedCategoryName.Tick += async (s, e) => await UpdateSelectedCategoryNameAsync().ConfigureAwait(false);
            _debounceTimerForSelectedLabelName = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };
            _debounceTimerForSelectedLabelName.Tick += async (s, e) => await UpdateSelectedLabelNameAsync().ConfigureAwait(false);
            _debounceTimerForSelectedLabelCategoryDescription = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };
            _debounceTimerForSelectedLabelCategoryDescription.Tick += async (s, e) => await UpdateSelectedLabelCategoryDescriptionAsync().ConfigureAwait(false);
            _debounceTimerForSelectedLabelDescription = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };
            _debounceTimerForSelectedLabelDescription.Tick += async (s, e) => await UpdateSelectedLabelDescriptionAsync().ConfigureAwait(false);
            _debounceTimerForSearchText = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(300) };
            _debounceTimerForSearchText.Tick += async (s, e) => await UpdateSearchTextAsync(true).ConfigureAwait(false);
            // The menu options are filled before the category load starts.
            loadAddMenuOptions();
            // No need to await, so calling with no wait
            fillAllProjectsLabelCategoriesAsync().ConfigureAwait(false);
        }

        #region Handle Category

        /// <summary>
        /// Runs when the category-name timer ticks. Steps in order: no selection clears the
        /// message; empty or whitespace text gets the name-required message; a name used by another
        /// category gets the duplicate message; unchanged text clears the message; anything else
        /// renames, saves, then publishes the rename.
        /// </summary>
        async Task UpdateSelectedCategoryNameAsync()
        {
            // Stopping first turns the repeating timer into a one-shot, so each pause in typing
            // produces a single run.
            _debounceTimerForSelectedCategoryName.Stop();

            // here is the delayed logic - user stopped typing
            if (SelectedLabelCategory == null)
            {
                _view.Dispatcher.Invoke(() =>
                {
                    ValidationMessageForCategoryName = "";
                });
            }

            // thread-safe copy of Category Name
            String categoryNameLocal = new string((this.SelectedLabelCategoryName ?? String.Empty).ToCharArray());

            // Nullable check. Sometimes, after deleting a category, SelectedLabelCategory object may become Null.
            // So, no need to continue filling validations. 
            if (SelectedLabelCategory == null)
            {
                _view.Dispatcher.Invoke(() =>
                {
                    ValidationMessageForCategoryName = "";
                });
                return;
            }
            #region Validations
            // Text that is empty or only whitespace, such as "   ", skips to the else branch and
            // shows LabelManager_CategoryView_NameValidation. A null SelectedLabelCategoryName was
            // already turned into an empty string and lands there too.
            if (!String.IsNullOrEmpty(categoryNameLocal) && !String.IsNullOrWhiteSpace(categoryNameLocal.Trim()))
            {
                #region Repeated Name Validation

                // The duplicate check trims both the stored names and the typed name. For example
                // a typed "Doors " matches a stored " Doors " in another category.
                if (AllProjectLabelCategoryList.Any(t =>
                {
                    // Names are compared case-sensitively, so "doors" does not clash with "Doors".
                    // Categories with blank names are skipped, and the selected category is
                    // excluded by Id, so its own current name never counts as a duplicate.
                    if (!String.IsNullOrWhiteSpace(t.Name) &&
                        t.Name.Trim().Equals(categoryNameLocal.Trim(), StringComparison.Ordinal)
                        && !(t.Id == SelectedLabelCategory?.Id)
                        )
                    {
                        return true;
                    }
                    return false;
                }))
                {
                    _view.Dispatcher.Invoke(() =>
                    {
                        // The message is the trimmed name followed by the
                        // LabelManager_CategoryView_ErrorTextForCategoryName resource text, and
                        // the run stops before anything is renamed or saved.
                        ValidationMessageForCategoryName = categoryNameLocal.Trim() +
                                                     Resources.LabelManager_CategoryView_ErrorTextForCategoryName;
                    });
                    return;
                }

                #endregion Repeated Name Validation

                #region Repeated Value Validation

                string selectedLabelCategoryName = new string((SelectedLabelCategory?.Name ?? String.Empty).ToCharArray());

                if (SelectedLabelCategory != null)
                {
                    // Text that differs only in outer spaces counts as unchanged. For example, a
                    // stored "Doors" and a typed "Doors  " clear the message, and no save is made.
                    if (String.Equals(selectedLabelCategoryName?.Trim(), categoryNameLocal?.Trim(), StringComparison.Ordinal))
                    {
                        _view.Dispatcher.Invoke(() =>
                        {
                            ValidationMessageForCategoryName = "";
                        });
                        return;
                    }
                }

                #endregion Repeated Value Validation

                // The trimmed name is written on the UI thread because bound views observe the
                // category object.
                _view.Dispatcher.Invoke(() =>
                {
                    ValidationMessageForCategoryName = "";
                    if(SelectedLabelCategory != null)
                    {
                        SelectedLabelCategory.Name = categoryNameLocal.Trim();
                    }
                });

                LabelCategory renamedCategory = SelectedLabelCategory;
                // The save uses LabelType.Project as a string, the category's Guid and its new
                // name. With ConfigureAwait(false), what follows may run on a pool thread, so the
                // next step goes back through the Dispatcher.
                await MelreNixAppHelper.Instance.UpdateCategoryNameAsync(LabelType.Project.ToString(), renamedCategory?.Guid, renamedCategory?.Name).ConfigureAwait(false);

                _view.Dispatcher.Invoke(() =>
                {
                    // The category is looked up again by Id in the current list. If it is gone by
                    // the time the save finishes, no rename event is published.
                    var updatedCategory = AllProjectLabelCategoryList.FirstOrDefault(x => x.Id == renamedCategory?.Id);
                    if (updatedCategory != null)
                    {
                        // The category captured before the await is used here, so a selection
                        // changed while the request ran does not affect which category is updated.
                        updatedCategory.Name = renamedCategory?.Name;
                        // Others are told about the rename only after the save call has completed.
                        LabelManagerHelper.Instance.PublishLabelCategoryUpdated(updatedCategory, LabelCategoryUpdateType.Renamed, null);
                    }
                });
            }
            else
            {
                _view.Dispatcher.Invoke(() =>
                {
                    // Empty or whitespace text leaves the category name untouched and only sets
                    // the validation message.
                    ValidationMessageForCategoryName = Resources.LabelManager_CategoryView_NameValidation;
                });
                return;
            }

            #endregion
        }

        /// <summary>
        /// Stop followed by Start restarts the 300 ms interval. Typing "Doo" then "Door" within 300
        /// ms gives one tick, 300 ms after "Door", which validates "Door" only.
        /// </summary>
        void SelectedLabelCategoryNameChanged()
        {
            _debounceTimerForSelectedCategoryName.Stop();
            _debounceTimerForSelectedCategoryName.Start();
        }
        #endregion
    }
    #endregion methods
}
