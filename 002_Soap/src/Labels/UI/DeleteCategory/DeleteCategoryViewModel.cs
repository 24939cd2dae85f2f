/*
 * Backs the delete-category dialog. It lists the other non-shared categories as targets for moving
 * labels and preselects the default category. It also picks the initial option: move labels when
 * the category holds labels and is not a shared parameter, otherwise delete. Choosing the dummy
 * entry in the target list asks LabelManagerViewModel to create a new category, then rebuilds the
 * list and selects the new one. Delete and MoveLabels both close the view with DialogResult true,
 * so only IsDeleteCategorySelected, IsMoveLabelSelected and the selected target tell the two
 * outcomes apart.
 */
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Soap.Labels.UI.DeleteCategory
{
    public class DeleteCategoryViewModel : NotifyPropertyBase
    {
        #region Private
        private string _title;
        private ObservableCollection<LabelCategory> _nonSharedLinkedLabelCategoryListForLabelView;
        private LabelCategory _selectedNonSharedLinkedLabelCategoryForLabelView;
        private bool _isDeleteCategorySelected;
        private bool _isMoveLabelSelected;
        private bool _isEmptyCategory;
        private DeleteCategoryView _view;
        private LabelCategory _tobeDeleteCategory;
        private LabelManagerViewModel _labelManagerViewModel;
        #endregion

        #region Public
        public string Title { get { return _title; } set { if (string.Equals(_title, value, StringComparison.Ordinal)) return; _title = value; RefreshProperty(nameof(Title)); } }
        public ObservableCollection<LabelCategory> NonSharedLinkedLabelCategoryListForLabelView { get { return _nonSharedLinkedLabelCategoryListForLabelView; } set { if (Equals(_nonSharedLinkedLabelCategoryListForLabelView, value)) return; _nonSharedLinkedLabelCategoryListForLabelView = value; RefreshProperty(nameof(NonSharedLinkedLabelCategoryListForLabelView)); } }
        /// <summary>
        /// The handler runs only for a non-null selection, so clearing the selection never triggers
        /// category creation.
        /// </summary>
        public LabelCategory SelectedNonSharedLinkedLabelCategoryForLabelView { get { return _selectedNonSharedLinkedLabelCategoryForLabelView; } set { if (Equals(_selectedNonSharedLinkedLabelCategoryForLabelView, value)) return; _selectedNonSharedLinkedLabelCategoryForLabelView = value; RefreshProperty(nameof(SelectedNonSharedLinkedLabelCategoryForLabelView)); if (SelectedNonSharedLinkedLabelCategoryForLabelView != null) { SelectedNonSharedLinkedLabelCategoryForLabelViewChanged(); } } }
        public bool IsDeleteCategorySelected { get => _isDeleteCategorySelected; set { if (_isDeleteCategorySelected == value) return; _isDeleteCategorySelected = value; RefreshProperty(nameof(IsDeleteCategorySelected)); } }
        public bool IsMoveLabelSelected { get => _isMoveLabelSelected; set { if (_isMoveLabelSelected == value) return; _isMoveLabelSelected = value; RefreshProperty(nameof(IsMoveLabelSelected)); } }
        public bool IsEmptyCategory { get => _isEmptyCategory; set { if (_isEmptyCategory == value) return; _isEmptyCategory = value; RefreshProperty(nameof(IsEmptyCategory)); } }
        /// <summary>
        /// Each read of these command properties builds a new command instance.
        /// </summary>
        public ActionRelayParameterCommand CancelCommand => new ActionRelayParameterCommand(Cancel);
        public ActionRelayParameterCommand DeleteCommand => new ActionRelayParameterCommand(Delete);
        public ActionRelayParameterCommand MoveLabelsCommand => new ActionRelayParameterCommand(MoveLabels);
        public LabelCategory TobeDeleteCategory { get { return _tobeDeleteCategory; } set { if (Equals(_tobeDeleteCategory, value)) return; _tobeDeleteCategory = value; RefreshProperty(nameof(TobeDeleteCategory)); } }
        private LabelManagerViewModel LabelManagerViewModel { get { return _labelManagerViewModel; } set { if (Equals(_labelManagerViewModel, value)) return; _labelManagerViewModel = value; RefreshProperty(nameof(LabelManagerViewModel)); } }
        #endregion

        #region Constructor
        public DeleteCategoryViewModel(DeleteCategoryView view, LabelCategory tobeDeleteCategory, List<LabelCategory> nonSharedLinkedLabelCategoryListForLabelView, LabelManagerViewModel labelManagerViewModel)
        {
            // This is assigned before the initial selection, but _view is still null at that
            // point. Because of that, the selection handler cannot create a category during
            // construction.
            LabelManagerViewModel = labelManagerViewModel;
            Title = Resources.LabelManager_DeleteCategoryTitle;
            // Null entries and the category being deleted (matched by Id) are removed. A null
            // input list becomes an empty collection.
            NonSharedLinkedLabelCategoryListForLabelView = new ObservableCollection<LabelCategory>(nonSharedLinkedLabelCategoryListForLabelView?.Where(x => x != null && x.Id != tobeDeleteCategory?.Id).ToList() ?? new List<LabelCategory>());
            // The sort puts the default category first, then non-dummy entries before the dummy,
            // then orders by Name. For example, Zeta, dummy, Alpha (default) and Beta becomes
            // Alpha, Beta, Zeta, dummy.
            NonSharedLinkedLabelCategoryListForLabelView = new ObservableCollection<LabelCategory>(NonSharedLinkedLabelCategoryListForLabelView?.OrderBy(x => x.IsDefaultCategory != true).ThenBy(x => x.IsDummyCategoryForLabelViewSelectedCategoryCombobox).ThenBy(x => x.Name).ToList() ?? new List<LabelCategory>());
            if (NonSharedLinkedLabelCategoryListForLabelView != null && NonSharedLinkedLabelCategoryListForLabelView.Any())
            {
                // If no entry is marked as the default, the selection stays null.
                SelectedNonSharedLinkedLabelCategoryForLabelView = NonSharedLinkedLabelCategoryListForLabelView.Where(x => x != null && x.IsDefaultCategory == true).FirstOrDefault();
            }
            // These are the defaults for a category with no labels: it is treated as empty and
            // deletion is preselected.
            IsEmptyCategory = true;
            IsDeleteCategorySelected = true;
            IsMoveLabelSelected = false;
            if (tobeDeleteCategory != null && tobeDeleteCategory.Labels != null && tobeDeleteCategory.Labels.Any())
            {
                IsEmptyCategory = false;
                // A category with labels that is neither a shared parameter nor has a shared GUID
                // defaults to moving its labels. A shared one keeps delete preselected.
                if (tobeDeleteCategory.IsSharedParameter == false && string.IsNullOrEmpty(tobeDeleteCategory.SharedParameterGuid) == true)
                {
                    IsDeleteCategorySelected = false;
                    IsMoveLabelSelected = true;
                }
            }
            // The view is assigned last, which keeps the constructor's selection from reaching the
            // category-creation path.
            _view = view;
            TobeDeleteCategory = tobeDeleteCategory;
        }
        #endregion Constructor
        #region Methods private
        private void Cancel(object obj)
        {
            if (_view != null)
            {
                // DialogResult is left unset, so a ShowDialog call returns false.
                _view.Close();
            }
        }

        private void Delete(object obj)
        {
            if (_view != null)
            {
                _view.DialogResult = true;
                _view.Close();
            }
        }

        private void MoveLabels(object obj)
        {
            if (_view != null)
            {
                _view.DialogResult = true;
                _view.Close();
            }
        }

        #endregion Method private

        #region Methods Private
        private void SelectedNonSharedLinkedLabelCategoryForLabelViewChanged()
        {
            // Only the dummy entry starts creation; picking a real category just records the
            // selection.
            if (SelectedNonSharedLinkedLabelCategoryForLabelView != null && SelectedNonSharedLinkedLabelCategoryForLabelView.IsDummyCategoryForLabelViewSelectedCategoryCombobox)
            {
                if (_view != null && _view.Dispatcher != null)
                {
                    if (LabelManagerViewModel != null)
                    {
                        // If this returns null, the dummy entry stays selected and the list is
                        // unchanged.
                        var newCategory = LabelManagerViewModel.CreateNewLabelCategory(false);
                        if (newCategory != null)
                        {
                            // The list is rebuilt from the manager's current list, again excluding
                            // the category being deleted. The constructor's sort is not reapplied
                            // here.
                            NonSharedLinkedLabelCategoryListForLabelView = new ObservableCollection<LabelCategory>(LabelManagerViewModel.NonSharedLinkedLabelCategoryListForLabelView?.Where(x => x != null && x.Id != TobeDeleteCategory?.Id).ToList() ?? new List<LabelCategory>());
                            // If the new category's Id is not found in the rebuilt list, the
                            // selection becomes null and the handler does not run again.
                            SelectedNonSharedLinkedLabelCategoryForLabelView = NonSharedLinkedLabelCategoryListForLabelView?.Where(x => x != null && x.Id == (newCategory.Id ?? 0)).FirstOrDefault();
                        }
                    }
                }
            }
        }
        #endregion Method private
    }
}
