/*
 * Drives the new-label dialog and supplies the item template choice for its category list. The
 * view model sorts the caller's categories and regroups them into standard entries, followed by a
 * header and the shared-parameter entries. It exposes them through a collection view filtered by
 * SearchText. Label names go through the same two-stage validation as in
 * CreateNewCategoryViewModel: an immediate check on every change and a debounced recheck after 300
 * ms, both feeding HasValidationError and so CanCreateMethod. IsColorOverriden is recomputed
 * whenever the colour or the category changes; it records whether the chosen colour differs from
 * the selected category's colour.
 */
using Soap.CustomControls;
using Soap.Labels.UI.ColorPalettePicker;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace Soap.Labels.UI.CreateNewLabel
{
    public class CreateNewLabelViewModel : NotifyPropertyBase
    {
        private readonly DispatcherTimer _debounceTimerForLabelName;

        /// <summary>
        /// Backing list for the category combobox: sorted entries from the caller's categories
        /// plus, when shared parameters exist, one section-header entry.
        /// </summary>
        private ObservableCollection<LabelCategory> _allCategories;

        /// <summary>
        /// Default view over _allCategories; its Filter is CategoryFilter, which is re-applied by
        /// FilterCategories.
        /// </summary>
        private ICollectionView _allProjectCategoryList;

        private string _labelDescription;

        private bool _hasValidationError;

        private string _searchText = string.Empty;

        private string _labelName;

        public CreateNewLabelView _view;

        private string _validationErrorMessage = string.Empty;

        private string _selectedColor;

        private LabelCategory _selectedCategory;

        /// <summary>
        /// The last non-header category set through SelectedCategory or the constructor; headers
        /// and assignments made while filtering never update it.
        /// </summary>
        private LabelCategory _originalSelectedCategory;

        /// <summary>
        /// True only while FilterCategories refreshes the view; in that window SelectedCategory
        /// stores values without notification or tracking.
        /// </summary>
        private bool _isFiltering;

        private List<string> _existingLabelNames;

        /// <summary>
        /// Expression-bodied, so each read builds a new command bound to ResetLabelColor.
        /// </summary>
        public ActionRelayParameterCommand ResetLabelColorCommand => new ActionRelayParameterCommand(ResetLabelColor);

        public ActionRelayParameterCommand SelectColorCommand { get; }

        public ActionRelayParameterCommand CreateCommand { get; }

        public ActionRelayParameterCommand CancelCommand { get; }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                // Every change, including clearing the box, re-runs the filter.
                if (_searchText != value)
                {
                    _searchText = value;
                    RefreshProperty(nameof(SearchText));
                    FilterCategories();
                }
            }
        }

        public string LabelDescription
        {
            get
            {
                return _labelDescription;
            }
            set
            {
                if (!string.Equals(_labelDescription, value, StringComparison.Ordinal))
                {
                    _labelDescription = value;

                    RefreshProperty(nameof(LabelDescription));
                }
            }
        }

        public string CharacterCountText
        {
            get
            {
                // Null-safe because _labelName stays null until a name is typed or proposed; it
                // then reads "0/30".
                return $"{LabelName?.Length ?? 0}/30";
            }
        }

        public string ValidationErrorMessage
        {
            get
            {
                return _validationErrorMessage;
            }
            set
            {
                if (!string.Equals(_validationErrorMessage, value, StringComparison.Ordinal))
                {
                    SetProperty(ref _validationErrorMessage, value);
                }
            }
        }

        public bool HasValidationError
        {
            get
            {
                return _hasValidationError;
            }
            set
            {
                if (_hasValidationError != value)
                {
                    if (SetProperty(ref _hasValidationError, value))
                    {
                        CommandManager.InvalidateRequerySuggested();
                    }
                }
            }
        }

        public string LabelName
        {
            get
            {
                return _labelName;
            }
            set
            {
                // The order matters: the count text is refreshed, the immediate check sets the
                // error state for the Create button, and only then is the debounced recheck
                // scheduled.
                if (_labelName != value)
                {
                    _labelName = value;
                    RefreshProperty(nameof(LabelName));
                    RefreshProperty(nameof(CharacterCountText));
                    ValidateImmediateForButton();
                    ValidateLabelName();
                }
            }
        }

        public string SelectedColor
        {
            get
            {
                return _selectedColor;
            }
            set
            {
                if (string.Equals(_selectedColor, value, StringComparison.Ordinal))
                {
                    return;
                }

                _selectedColor = value;
                RefreshProperty(nameof(SelectedColor));

                // Update IsColorOverriden when color changes manually
                if (SelectedCategory != null && SelectedColor != null && SelectedCategory.Color != SelectedColor)
                {
                    IsColorOverriden = true;
                }
                else
                {
                    IsColorOverriden = false;
                }
            }
        }

        public ICollectionView AllProjectCategoryList
        {
            get
            {
                return _allProjectCategoryList;
            }
            set
            {
                if (Equals(_allProjectCategoryList, value))
                {
                    return;
                }

                _allProjectCategoryList = value;
                RefreshProperty(nameof(AllProjectCategoryList));
            }
        }

        public LabelCategory SelectedCategory
        {
            get
            {
                return _selectedCategory;
            }
            set
            {
                // Outside filtering, a real change stores the value, remembers it when it is not a
                // header, and notifies. Selecting the header entry is stored but not tracked.
                // During filtering every value is stored silently, so any assignment made while
                // the view refreshes is neither announced nor tracked.
                if (_selectedCategory != value && !_isFiltering)
                {
                    _selectedCategory = value;

                    // Track the last actual category selection (not headers)
                    if (value != null && !value.IsSectionHeaderInAddNewLabelDialog)
                    {
                        _originalSelectedCategory = value;
                    }

                    RefreshProperty(nameof(SelectedCategory));
                }
                else if (_isFiltering)
                {
                    // Always allow setting when filtering, don't block
                    _selectedCategory = value;
                }

                // Update IsColorOverriden when category changes
                if (SelectedCategory != null && SelectedColor != null && SelectedCategory.Color != SelectedColor)
                {
                    IsColorOverriden = true;
                }
                else
                {
                    IsColorOverriden = false;
                }
            }
        }
        bool _isColorOverriden;
        public bool IsColorOverriden
        {
            get { return _isColorOverriden; }
            set
            {
                if (_isColorOverriden != value)
                {
                    _isColorOverriden = value;
                    RefreshProperty(nameof(IsColorOverriden));
                }
            }
        }

        /// <summary>
        /// A null existingLabelNames means no name counts as a duplicate; proposedLabelName, when
        /// given, pre-fills the name.
        /// </summary>
        public CreateNewLabelViewModel(CreateNewLabelView view, List<LabelCategory> allCategories, LabelCategory defaultCategory, List<string> existingLabelNames, string proposedLabelName = null)
        {
            IsColorOverriden = false;
            // Each LabelName change restarts this 300 ms timer; the tick calls
            // UpdateLabelNameAsync, which stops it, so one check runs per pause in typing.
            _debounceTimerForLabelName = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(300)
            };
            _debounceTimerForLabelName.Tick += async (s, e) =>
            {
                await UpdateLabelNameAsync().ConfigureAwait(false);
            };

            //Initialize list of existing label names first
            _existingLabelNames = existingLabelNames ?? new List<string>();

            _view = view;
            // Sorts default categories first and then by name, passing each entry through
            // DeepCopy; a null list yields an empty one. When a view is given,
            // AddSectionHeaderInCategoryList regroups this list; without a view this order is kept
            // and no header is added.
            var categoriesCopy = allCategories?.OrderBy(x => x.IsDefaultCategory != true).ThenBy(x => x.Name).Select(x => x.DeepCopy()).ToList() ?? new List<LabelCategory>();
            _allCategories = new ObservableCollection<LabelCategory>(categoriesCopy);
            AddSectionHeaderInCategoryList();
            // The Filter runs CategoryFilter for each item whenever the view refreshes.
            AllProjectCategoryList = CollectionViewSource.GetDefaultView(_allCategories);
            AllProjectCategoryList.Filter = CategoryFilter;
            // A shared-parameter default is not preselected; the project's default category is
            // chosen instead. Either lookup may find nothing and leave SelectedCategory null.
            if (defaultCategory != null && defaultCategory.IsSharedParameter == false)
            {
                SelectedCategory = _allCategories.FirstOrDefault(x => x.Id == defaultCategory.Id && !x.IsSectionHeaderInAddNewLabelDialog);
                _originalSelectedCategory = SelectedCategory;
            }
            else
            {
                SelectedCategory = _allCategories.Where(x => x.IsDefaultCategory == true && !x.IsSectionHeaderInAddNewLabelDialog).FirstOrDefault();
                _originalSelectedCategory = SelectedCategory;
            }
            // The colour is set after the category, so IsColorOverriden compares against the
            // chosen category. A shared-parameter default whose colour differs from the project
            // default's colour therefore starts out overridden.
            if (defaultCategory != null)
            {
                SelectedColor = defaultCategory?.Color;
            }
            else
            {
                SelectedColor = "#9ca3af";
            }
            CancelCommand = new ActionRelayParameterCommand(OnCancel);
            CreateCommand = new ActionRelayParameterCommand(OnCreate, CanCreateMethod);
            SelectColorCommand = new ActionRelayParameterCommand(OnSelectColor);

            // Pre-populate label name if provided (for label variations)
            if (!string.IsNullOrEmpty(proposedLabelName) || !string.IsNullOrWhiteSpace(proposedLabelName))
            {
                LabelName = proposedLabelName;
            }
        }

        /// <summary>
        /// Non-category items are hidden and an empty or whitespace search shows everything. The
        /// selected category always stays visible. Other entries match by case-insensitive
        /// substring, so "wall" keeps "Curtain Walls".
        /// </summary>
        private bool CategoryFilter(object item)
        {
            if (item is not LabelCategory category)
                return false;
            if (string.IsNullOrWhiteSpace(SearchText))
                return true;

            // Always keep selected category visible
            if (SelectedCategory != null && category.Id == SelectedCategory.Id && !category.IsSectionHeaderInAddNewLabelDialog)
                return true;

            // Show the "Linked parameter" header only when a linked parameter matches
            if (category.IsSectionHeaderInAddNewLabelDialog)
            {
                // The header's own name is never matched: "fire" shows the header only when some
                // non-header shared entry, such as "Fire Rating", contains it.
                return category.IsSharedParameter == true && _allCategories.Any(x => x.IsSharedParameter == true && !x.IsSectionHeaderInAddNewLabelDialog && x.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0);
            }

            // Filter by search text (case-insensitive) for both standard and shared parameters
            return category.Name.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Captures the selection and refreshes the view with _isFiltering set, so assignments
        /// during the refresh are stored without notification. It then restores the captured
        /// category. The finally clears the flag even if Refresh throws, and the trailing
        /// notification lets bindings re-read the restored selection.
        /// </summary>
        private void FilterCategories()
        {
            if (AllProjectCategoryList != null)
            {
                var currentSelection = SelectedCategory;
                _isFiltering = true;
                try
                {
                    AllProjectCategoryList.Refresh();
                    // Restore selection after refresh
                    if (currentSelection != null)
                    {
                        SelectedCategory = currentSelection;
                    }
                }
                finally
                {
                    _isFiltering = false;
                }
                // Ensure selection is visible
                RefreshProperty(nameof(SelectedCategory));
            }
        }

        /// <summary>
        /// Rebuilds _allCategories in display order: standard categories, defaults first and then
        /// by name, followed, if any shared parameters exist, by a header entry and those
        /// parameters sorted by name. Null entries are dropped. With no view nothing happens, so
        /// the list keeps the constructor's order and has no header.
        /// </summary>
        private void AddSectionHeaderInCategoryList()
        {
            // Computationally intensive filtering moved outside dispatcher thread
            var sharedParameterCategories = _allCategories.Where(x => x != null && x.IsSharedParameter == true).ToList();
            var standardCategories = _allCategories.Where(x => x != null && x.IsSharedParameter != true).ToList();

            // Only UI operations need to run on dispatcher
            if (_view != null)
            {
                _view.Dispatcher.Invoke(() =>
                {
                    _allCategories.Clear();

                    // Add standard categories
                    foreach (var cat in standardCategories.OrderBy(x => x.IsDefaultCategory != true).ThenBy(x => x.Name))
                    {
                        _allCategories.Add(cat);
                    }

                    // Add Shared parameter section only if there are shared parameters
                    if (sharedParameterCategories.Any())
                    {
                        // The header is marked as shared, so LabelCategoryTemplateSelector gives
                        // it SharedParameterTemplate and CategoryFilter can show or hide it with
                        // the shared group. Its section-header flag keeps it out of selection
                        // tracking and out of the default lookups.
                        _allCategories.Add(new LabelCategory
                        {
                            Name = Resources.LabelManager_CreateNewCategory_CategoryCombobox_LinkedParameterSectionHeader,
                            IsSharedParameter = true,
                            IsSectionHeaderInAddNewLabelDialog = true,
                        });

                        // Add shared parameters
                        foreach (var cat in sharedParameterCategories.OrderBy(x => x.Name))
                        {
                            _allCategories.Add(cat);
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Debounced recheck after typing pauses. It clears the error and leaves blank names
        /// without a message, then flags names over 30 characters before it looks for duplicates.
        /// </summary>
        private async Task UpdateLabelNameAsync()
        {
            _debounceTimerForLabelName.Stop();
            HasValidationError = false;
            ValidationErrorMessage = string.Empty;

            if (string.IsNullOrWhiteSpace(LabelName))
            {
                return;
            }

            if (LabelName.Length > 30)
            {
                HasValidationError = true;
                ValidationErrorMessage = Resources.LabelManager_CreateNewCategory_LabelNameValidationMessageWhenExceedMaxChar;
                return;
            }

            // Check if label name already exists
            string trimmedName = LabelName.Trim();
            // Both sides are trimmed and compared ordinally, so " Door" duplicates "Door" but
            // "door" does not; null entries are skipped.
            if (_existingLabelNames != null && _existingLabelNames.Any(name => name != null && string.Equals(name.Trim(), trimmedName, StringComparison.Ordinal)))
            {
                HasValidationError = true;
                ValidationErrorMessage = Resources.LabelManager_CreateNewCategory_LabelNameValidationMessageWhenNameDuplicate;
                return;
            }
        }


        private void OnCancel(object parameter)
        {
            if (_view != null)
            {
                _view.DialogResult = false;
                _view.Close();
            }
        }

        /// <summary>
        /// Synchronous check on each LabelName change, so the Create button state is current before
        /// the timer fires. The length test counts untrimmed characters, so trailing spaces can
        /// push a name past 30.
        /// </summary>
        private void ValidateImmediateForButton()
        {
            HasValidationError = false;
            ValidationErrorMessage = string.Empty;

            if (!string.IsNullOrWhiteSpace(LabelName) && LabelName.Length > 30)
            {
                HasValidationError = true;
                ValidationErrorMessage = Resources.LabelManager_CreateNewCategory_LabelNameValidationMessageWhenExceedMaxChar;
                return;
            }

            // Immediate check for duplicate names to enable/disable button
            if (!string.IsNullOrWhiteSpace(LabelName))
            {
                string trimmedName = LabelName.Trim();
                if (_existingLabelNames != null && _existingLabelNames.Any(name => name != null && string.Equals(name.Trim(), trimmedName, StringComparison.Ordinal)))
                {
                    HasValidationError = true;
                    ValidationErrorMessage = Resources.LabelManager_CreateNewCategory_LabelNameValidationMessageWhenNameDuplicate;
                    return;
                }
            }
        }

        /// <summary>
        /// Rechecks CanCreateMethod so that executing the command directly cannot close the dialog
        /// with an invalid name; with no view nothing happens.
        /// </summary>
        private void OnCreate(object parameter)
        {
            if (CanCreateMethod(parameter))
            {
                if (_view != null)
                {
                    _view.DialogResult = true;
                    _view.Close();
                }
            }
        }
        public bool CanCreateMethod(object parameter)
        {
            // A null name is treated as blank. A 30-character name with no error passes; a
            // 31-character name fails even before any validation has run.
            return !string.IsNullOrWhiteSpace(LabelName) && LabelName.Length <= 30 && !HasValidationError;
        }

        private void ValidateLabelName()
        {
            _debounceTimerForLabelName.Stop();
            _debounceTimerForLabelName.Start();
        }
        /// <summary>
        /// Opens the palette modally, seeded with the current colour; only a true result with a
        /// non-null colour changes SelectedColor.
        /// </summary>
        private void OnSelectColor(object parameter)
        {
            var colorPaletteView = new ColorPalettePickerView();
            var colorPaletteViewModel = new ColorPalettePickerViewModel(colorPaletteView, SelectedColor);
            colorPaletteView.DataContext = colorPaletteViewModel;
            colorPaletteView.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            if (colorPaletteView.ShowDialog() == true && _view != null && colorPaletteViewModel.CurrentColor != null)
            {
                _view.Dispatcher.Invoke(() =>
                {
                    SelectedColor = colorPaletteViewModel.CurrentColor.HexCode;
                    // The SelectedColor setter has just computed the flag from the category's
                    // colour; this line forces it true even when the picked colour equals that
                    // colour.
                    IsColorOverriden = true; // Set to true when user explicitly picks a color
                });
            }
        }
        /// <summary>
        /// Restores the category's colour and clears the override; with no category selected
        /// nothing changes.
        /// </summary>
        private void ResetLabelColor(object obj)
        {
            if (SelectedCategory != null)
            {
                SelectedColor = SelectedCategory.Color;
                IsColorOverriden = false;
            }
        }
    }

    /// <summary>
    /// Chooses the combobox item template. Shared-parameter entries, the section header included,
    /// get SharedParameterTemplate; all other categories and any non-category item get
    /// StandardTemplate.
    /// </summary>
    public class LabelCategoryTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SharedParameterTemplate { get; set; }
        public DataTemplate StandardTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is LabelCategory category)
            {
                return category.IsSharedParameter ? SharedParameterTemplate : StandardTemplate;
            }
            return StandardTemplate;
        }
    }
}
