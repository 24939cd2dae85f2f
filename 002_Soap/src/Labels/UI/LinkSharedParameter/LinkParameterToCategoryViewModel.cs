/*
 * Backs the dialog for a category's other categories. It offers them as targets, preselects the
 * default one, and starts on "move labels" when the category has labels and on "delete category"
 * when it has none. Choosing the placeholder "create new" entry asks LabelManagerViewModel to
 * create a category, rebuilds the target list from that view model and selects the new entry.
 * Every command only closes the window. Delete and move both give a true result, so the choice
 * stays in IsDeleteCategorySelected, IsMoveLabelSelected and the selected target.
 */
using Soap.MVVM;
using Soap.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System;

#nullable enable
namespace Soap.Labels.UI.LinkSharedParameter
{
    public class LinkParameterToCategoryViewModel : NotifyPropertyBase
    {
        private string? _title;

        private ObservableCollection<LabelCategory>? _nonSharedLinkedLabelCategoryListForLabelView;

        private LabelCategory? _selectedNonSharedLinkedLabelCategoryForLabelView;

        private bool _isDeleteCategorySelected;

        private bool _isMoveLabelSelected;

        private LabelCategory? _selectedLabelCategory;

        private LinkParameterToCategoryView? _view;

        /// <summary>
        /// Assigned in the constructor, which is why the null-forgiving initializer is used.
        /// </summary>
        private LabelManagerViewModel _labelManagerViewModel = null!;

        private LabelManagerViewModel LabelManagerViewModel
        {
            get
            {
                return _labelManagerViewModel;
            }

            set
            {
                if (Equals(_labelManagerViewModel, value))
                {
                    return;
                }

                _labelManagerViewModel = value;
                RaisePropertyChanged(nameof(LabelManagerViewModel));
            }
        }

        public string? Title
        {
            get
            {
                return this._title;
            }

            set
            {
                // The comparison ignores case, so changing only the letter case raises no
                // notification.
                if (string.Equals(this._title, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                this._title = value;
                RaisePropertyChanged(nameof(Title));
                RefreshProperty(nameof(Title));
            }
        }

        public ObservableCollection<LabelCategory>? NonSharedLinkedLabelCategoryListForLabelView
        {
            get
            {
                return _nonSharedLinkedLabelCategoryListForLabelView;
            }

            set
            {
                if (Equals(_nonSharedLinkedLabelCategoryListForLabelView, value))
                {
                    return;
                }

                _nonSharedLinkedLabelCategoryListForLabelView = value;
                RaisePropertyChanged(nameof(NonSharedLinkedLabelCategoryListForLabelView));
                RefreshProperty(nameof(NonSharedLinkedLabelCategoryListForLabelView));
            }
        }

        public LabelCategory? SelectedNonSharedLinkedLabelCategoryForLabelView
        {
            get
            {
                return _selectedNonSharedLinkedLabelCategoryForLabelView;
            }

            set
            {
                if (Equals(_selectedNonSharedLinkedLabelCategoryForLabelView, value))
                {
                    return;
                }

                _selectedNonSharedLinkedLabelCategoryForLabelView = value;
                RaisePropertyChanged(nameof(SelectedNonSharedLinkedLabelCategoryForLabelView));
                RefreshProperty(nameof(SelectedNonSharedLinkedLabelCategoryForLabelView));

                // Clearing the selection does not run the handler. Selecting the new category from
                // inside the handler runs it again, but it stops there because that entry is not
                // the placeholder.
                if (SelectedNonSharedLinkedLabelCategoryForLabelView != null)
                {
                    SelectedNonSharedLinkedLabelCategoryForLabelViewChanged();
                }
            }
        }

        public bool IsDeleteCategorySelected
        {
            get
            {
                return _isDeleteCategorySelected;
            }

            set
            {
                if (this._isDeleteCategorySelected == value)
                {
                    return;
                }

                this._isDeleteCategorySelected = value;
                RaisePropertyChanged(nameof(IsDeleteCategorySelected));
                RefreshProperty(nameof(IsDeleteCategorySelected));
            }
        }

        public bool IsMoveLabelSelected
        {
            get
            {
                return _isMoveLabelSelected;
            }

            set
            {
                if (this._isMoveLabelSelected == value)
                {
                    return;
                }

                this._isMoveLabelSelected = value;
                RaisePropertyChanged(nameof(IsMoveLabelSelected));
                RefreshProperty(nameof(IsMoveLabelSelected));
            }
        }

        public ActionRelayParameterCommand CancelCommand
        {
            get;
        }

        public ActionRelayParameterCommand DeleteCommand
        {
            get;
        }

        public ActionRelayParameterCommand MoveLabelsCommand
        {
            get;
        }

        public LabelCategory? SelectedLabelCategory
        {
            get
            {
                return _selectedLabelCategory;
            }

            set
            {
                if (Equals(this._selectedLabelCategory, value))
                {
                    return;
                }

                this._selectedLabelCategory = value;
                RaisePropertyChanged(nameof(SelectedLabelCategory));
                RefreshProperty(nameof(SelectedLabelCategory));
            }
        }

        public LinkParameterToCategoryViewModel(LinkParameterToCategoryView? view, LabelCategory? labelCategory, List<LabelCategory>? nonSharedLinkedLabelCategoryListForLabelView, LabelManagerViewModel labelManagerViewModel) : base()
        {
            this.LabelManagerViewModel = labelManagerViewModel;

            this.Title = "Link Parameter to Category";

            // Null entries are dropped, and so is the category itself, matched by Id. Example:
            // with targets whose Ids are 3, 5 and 7 and labelCategory.Id 5, the list holds 3 and
            // 7. If labelCategory is null, only entries whose Id is null are dropped.
            var sourceList = nonSharedLinkedLabelCategoryListForLabelView?
                .Where(x => x != null && x.Id != labelCategory?.Id)
                .ToList()
                ?? new List<LabelCategory>();

            NonSharedLinkedLabelCategoryListForLabelView = new ObservableCollection<LabelCategory>(sourceList);

            if (NonSharedLinkedLabelCategoryListForLabelView != null && NonSharedLinkedLabelCategoryListForLabelView.Any())
            {
                // When no entry is marked as default, the selection stays null.
                this.SelectedNonSharedLinkedLabelCategoryForLabelView = NonSharedLinkedLabelCategoryListForLabelView.Where(x => x != null && x.IsDefaultCategory == true).FirstOrDefault();
            }

            // Delete is the default choice. Move wins whenever the category still holds at least
            // one label.
            this.IsDeleteCategorySelected = true;
            this.IsMoveLabelSelected = false;
            if (labelCategory != null && labelCategory.Labels != null && labelCategory.Labels.Any())
            {
                this.IsDeleteCategorySelected = false;
                this.IsMoveLabelSelected = true;
            }

            // _view is assigned only here, after the selection above. Any placeholder selected
            // during construction therefore fails the _view check in the handler and creates
            // nothing.
            _view = view;
            this.SelectedLabelCategory = labelCategory;
            this.CancelCommand = new ActionRelayParameterCommand(OnCancel);
            this.DeleteCommand = new ActionRelayParameterCommand(Delete);
            this.MoveLabelsCommand = new ActionRelayParameterCommand(MoveLabels);
        }

        private void OnCancel(object? parameter)
        {
            if (_view != null)
            {
                _view.DialogResult = false;
                _view.Close();
            }
        }

        private void SelectedNonSharedLinkedLabelCategoryForLabelViewChanged()
        {
            // The handler acts only for the placeholder entry, with a view and
            // LabelManagerViewModel present.
            if (SelectedNonSharedLinkedLabelCategoryForLabelView != null && SelectedNonSharedLinkedLabelCategoryForLabelView.IsDummyCategoryForLabelViewSelectedCategoryCombobox == true && _view != null && _view.Dispatcher != null && this.LabelManagerViewModel != null)
            {
                // A null result, for example a cancelled creation, leaves the list and the
                // selection unchanged.
                LabelCategory? newCategory = this.LabelManagerViewModel.CreateNewLabelCategory(false);
                if (newCategory != null)
                {
                    // The list is rebuilt from LabelManagerViewModel's list, excluding the current
                    // category, and assigned as a new collection so that bindings pick up the
                    // replacement.
                    var newList = this.LabelManagerViewModel.NonSharedLinkedLabelCategoryListForLabelView?
                        .Where(x => x != null && x.Id != SelectedLabelCategory?.Id)
                        .ToList()
                        ?? new List<LabelCategory>();

                    NonSharedLinkedLabelCategoryListForLabelView = new ObservableCollection<LabelCategory>(newList);

                    // The new category is matched by Id, with a null Id treated as 0. If it is not
                    // in the rebuilt list, the selection becomes null.
                    SelectedNonSharedLinkedLabelCategoryForLabelView = NonSharedLinkedLabelCategoryListForLabelView
                        .Where(x => x != null && x.Id == (newCategory.Id ?? 0))
                        .FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// This gives the same true result as MoveLabels, so the caller tells the two apart by
        /// IsDeleteCategorySelected.
        /// </summary>
        private void Delete(object? obj)
        {
            if (_view != null)
            {
                _view.DialogResult = true;
                _view.Close();
            }
        }

        private void MoveLabels(object? obj)
        {
            if (_view != null)
            {
                _view.DialogResult = true;
                _view.Close();
            }
        }
    }
}
