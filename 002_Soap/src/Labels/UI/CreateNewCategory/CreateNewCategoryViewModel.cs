/*
 * Backs the new-category dialog: it holds the name, description and colour the user edits,
 * validates the name, and closes the owning view with a true or false dialog result. Each name
 * change runs an immediate length and duplicate check, so the Create button's state follows every
 * keystroke. It then restarts a 300 ms timer whose tick repeats the same checks once typing
 * pauses. Both paths write HasValidationError, which CanCreateMethod reads together with the
 * name's length. The colour comes from a modal palette picker seeded with the current colour.
 */
using Soap.CustomControls;
using Soap.Labels.UI.ColorPalettePicker;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Soap.Labels.UI.CreateNewCategory
{
    public class CreateNewCategoryViewModel : NotifyPropertyBase
    {
        /// <summary>
        /// Restarted on every name change, so it fires only after 300 ms without another change;
        /// its tick handler stops it again, so each pause yields one check.
        /// </summary>
        private readonly DispatcherTimer _debounceTimerForCategoryName;

        /// <summary>
        /// May be null; then Create, Cancel and the colour update leave every window alone.
        /// </summary>
        private readonly CreateNewCategoryView _view;

        private string _categoryName = string.Empty;

        private string _selectedColor;

        private string _categoryDescription = string.Empty;

        private string _validationErrorMessage = string.Empty;

        private bool _hasValidationError;

        /// <summary>
        /// Names the new category must not equal; the constructor replaces it with a copy of the
        /// caller's list.
        /// </summary>
        private List<string> _ExistingCategoryNames = new List<string>();
        public string SelectedColor
        {
            get
            {
                return _selectedColor;
            }
            set
            {
                if (!string.Equals(_selectedColor, value, StringComparison.Ordinal))
                {
                    SetProperty(ref _selectedColor, value);
                }
            }
        }

        public string CategoryName
        {
            get
            {
                return _categoryName;
            }
            set
            {
                if (!string.Equals(_categoryName, value, StringComparison.Ordinal))
                {
                    // The chain runs only when SetProperty reports a change. The count text is
                    // refreshed because it is computed from the name, the immediate check then
                    // sets the error state, and only then does the debounce timer restart.
                    if (SetProperty(ref _categoryName, value))
                    {
                        RefreshProperty(nameof(CharacterCountText));
                        ValidateImmediateForButton();
                        ValidateCategoryName();
                    }
                }
            }
        }

        public string CategoryDescription
        {
            get
            {
                return _categoryDescription;
            }
            set
            {
                if (!string.Equals(_categoryDescription, value, StringComparison.Ordinal))
                {
                    SetProperty(ref _categoryDescription, value);
                }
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
                        // Asking WPF's CommandManager to requery lets commands whose CanExecute
                        // depends on this flag, such as CreateCommand, be re-evaluated as soon as
                        // the error state flips.
                        CommandManager.InvalidateRequerySuggested();
                    }
                }
            }
        }

        public string CharacterCountText
        {
            get
            {
                // Counts raw characters, spaces included, against the 30-character limit; typing
                // "Doors" shows "5/30".
                return $"{CategoryName.Length}/30";
            }
        }

        public ActionRelayParameterCommand CreateCommand { get; }

        public ActionRelayParameterCommand CancelCommand { get; }

        public ActionRelayParameterCommand SelectColorCommand { get; }
        public List<string> ExistingCategoryNames
        {
            get { return _ExistingCategoryNames; }
            set
            {
                if (Equals(_ExistingCategoryNames, value))
                {
                    return;
                }

                _ExistingCategoryNames = value;
            }
        }
        public CreateNewCategoryViewModel(CreateNewCategoryView view, List<string> alreadyExistCategory)
        {
            _debounceTimerForCategoryName = new DispatcherTimer()
            {
                Interval = TimeSpan.FromMilliseconds(300)
            };
            // UpdateCategoryNameAsync contains no awaits, so its checks finish inside the tick on
            // the dispatcher thread that owns the timer.
            _debounceTimerForCategoryName.Tick += async (s, e) =>
            {
                await UpdateCategoryNameAsync().ConfigureAwait(false);
            };
            // Default colour shown until the user picks one from the palette.
            SelectedColor = "#9ca3af";
            _view = view;
            if (alreadyExistCategory != null)
            {
                // ToList copies the caller's list, so later changes to that list don't affect
                // duplicate checks; null becomes an empty list, and then no name counts as a
                // duplicate.
                ExistingCategoryNames = alreadyExistCategory.ToList();
            }
            else
            {
                ExistingCategoryNames = new List<string>();
            }

            // CanCreateMethod doubles as the command's CanExecute predicate.
            CreateCommand = new ActionRelayParameterCommand(OnCreate, CanCreateMethod);
            CancelCommand = new ActionRelayParameterCommand(OnCancel);
            SelectColorCommand = new ActionRelayParameterCommand(OnSelectColor);
        }

        /// <summary>
        /// Repeats the immediate rules after a pause. It first clears the error and leaves empty or
        /// whitespace names without a message, since CanCreateMethod already rejects them. It then
        /// flags names over 30 characters before it checks for duplicates.
        /// </summary>
        private async Task UpdateCategoryNameAsync()
        {
            _debounceTimerForCategoryName.Stop();
            HasValidationError = false;
            ValidationErrorMessage = string.Empty;

            if (string.IsNullOrWhiteSpace(CategoryName))
            {
                return;
            }

            if (CategoryName.Length > 30)
            {
                HasValidationError = true;
                ValidationErrorMessage = Resources.LabelManager_CreateNewCategory_NameValidationMessageWhenExceedMaxChar;
                return;
            }

            // Check if category name already exists
            string trimmedName = CategoryName.Trim();
            // Both sides are trimmed and compared ordinally, so " Walls " duplicates "Walls" but
            // "walls" does not; null entries are skipped.
            if (ExistingCategoryNames != null && ExistingCategoryNames.Any(name => name != null && string.Equals(name.Trim(), trimmedName, StringComparison.Ordinal)))
            {
                HasValidationError = true;
                ValidationErrorMessage = Resources.LabelManager_CreateNewCategory_NameValidationMessageWhenNameDuplicate;
                return;
            }
        }
        /// <summary>
        /// Rechecks CanCreateMethod because the view's Enter key executes this command without
        /// consulting CanExecute; with no view nothing is closed.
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

        private void OnCancel(object parameter)
        {
            if (_view != null)
            {
                _view.DialogResult = false;
                _view.Close();
            }
        }

        private void OnSelectColor(object parameter)
        {
            var colorPaletteView = new ColorPalettePickerView();
            var colorPaletteViewModel = new ColorPalettePickerViewModel(colorPaletteView, SelectedColor);
            colorPaletteView.DataContext = colorPaletteViewModel;
            colorPaletteView.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // The colour changes only when the picker returns true and supplies a colour;
            // cancelling or closing the picker keeps the current one.
            if (colorPaletteView.ShowDialog() == true && _view != null && colorPaletteViewModel.CurrentColor != null)
            {
                _view.Dispatcher.Invoke(() =>
                {
                    SelectedColor = colorPaletteViewModel.CurrentColor.HexCode;
                });
            }
        }

        /// <summary>
        /// Runs synchronously on each name change, so HasValidationError, and with it the Create
        /// button, is current before the debounce fires. The length test uses the untrimmed name:
        /// 29 letters plus two trailing spaces make 31 and fail, though the trimmed name would
        /// pass.
        /// </summary>
        private void ValidateImmediateForButton()
        {
            HasValidationError = false;
            ValidationErrorMessage = string.Empty;

            // Immediate validation for exceeding max characters
            if (!string.IsNullOrWhiteSpace(CategoryName) && CategoryName.Length > 30)
            {
                HasValidationError = true;
                ValidationErrorMessage = Resources.LabelManager_CreateNewCategory_NameValidationMessageWhenExceedMaxChar;
                return;
            }

            //Immediate check for duplicate names to enable/disable button
            if (!string.IsNullOrWhiteSpace(CategoryName))
            {
                string trimmedName = CategoryName.Trim();
                if (ExistingCategoryNames != null && ExistingCategoryNames.Any(name => name != null && string.Equals(name.Trim(), trimmedName, StringComparison.Ordinal)))
                {
                    HasValidationError = true;
                    ValidationErrorMessage = Resources.LabelManager_CreateNewCategory_NameValidationMessageWhenNameDuplicate;
                    return;
                }
            }
        }

        private void ValidateCategoryName()
        {
            _debounceTimerForCategoryName.Stop();
            _debounceTimerForCategoryName.Start();
        }

        /// <summary>
        /// Examples: "Doors" with no error passes; "" or "   " fails as blank; a 31-character name
        /// fails on length even before any validation has set the error flag.
        /// </summary>
        public bool CanCreateMethod(object parameter)
        {
            return !string.IsNullOrWhiteSpace(CategoryName) && CategoryName.Length <= 30 && !HasValidationError;
        }
    }
}
