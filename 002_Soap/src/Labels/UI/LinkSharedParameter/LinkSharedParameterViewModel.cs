/*
 * Backs the dialog that picks one shared CloudProperty to link to a label category. The
 * constructor stores the view and the category, builds the commands and loads the parameter list,
 * with null treated as empty. LinkParameterCommand is enabled only while SelectedParameter is set,
 * and selection changes trigger a re-check of that state. Linking and cancelling only close the
 * window with a true or false result. The chosen parameter stays in SelectedParameter.
 */
using Soap.MVVM;
using Soap.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

#nullable enable
namespace Soap.Labels.UI.LinkSharedParameter
{
    public class LinkSharedParameterViewModel : NotifyPropertyBase
    {
        private string? _title;

        private LabelCategory? _selectedLabelCategory;

        private readonly LinkSharedParameterView? _view;

        private ObservableCollection<CloudProperty>? _availableParameters;
        private CloudProperty? _selectedParameter;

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
                if (string.Equals(this._title, value, System.StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }

                this._title = value;
                RaisePropertyChanged(nameof(Title));
                RefreshProperty(nameof(Title));
            }
        }

        public LabelCategory? SelectedLabelCategory
        {
            get
            {
                return this._selectedLabelCategory;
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

        public ActionRelayParameterCommand LinkParameterCommand { get; }
        public ActionRelayParameterCommand CancelCommand { get; }

        public ObservableCollection<CloudProperty>? AvailableParameters
        {
            get => _availableParameters;
            set
            {
                if (Equals(_availableParameters, value))
                {
                    return;
                }

                SetProperty(ref _availableParameters, value);
            }
        }

        public CloudProperty? SelectedParameter
        {
            get => _selectedParameter;
            set
            {
                if (Equals(_selectedParameter, value))
                {
                    return;
                }

                // When the value changes, WPF's CommandManager is asked to re-evaluate CanExecute,
                // so the link button's enabled state follows the selection.
                if (SetProperty(ref _selectedParameter, value))
                {
                    CommandManager.InvalidateRequerySuggested();
                }

                // CanLinkParameter is computed from the selection and has no setter, so its change
                // has to be announced by hand for bindings to update.
                RaisePropertyChanged(nameof(CanLinkParameter));
            }
        }

        public bool CanLinkParameter => SelectedParameter != null;

        public LinkSharedParameterViewModel(LinkSharedParameterView? view, List<CloudProperty>? sharedParamterList, LabelCategory? labelCategory) : base()
        {
            _view = view;
            SelectedLabelCategory = labelCategory;

            LinkParameterCommand = new ActionRelayParameterCommand(OnLinkParameter, CanExecuteLinkParameter);
            CancelCommand = new ActionRelayParameterCommand(OnCancel);

            Title = "Link Shared Parameter";

            LoadAvailableParameters(sharedParamterList);
        }

        private void LoadAvailableParameters(List<CloudProperty>? sharedParamterList)
        {
            // The list is copied into a new collection, and a null argument gives an empty list.
            AvailableParameters = new ObservableCollection<CloudProperty>(sharedParamterList ?? new List<CloudProperty>());
        }

        private bool CanExecuteLinkParameter(object? parameter)
        {
            return CanLinkParameter;
        }

        private void OnLinkParameter(object? parameter)
        {
            // This guard repeats CanExecuteLinkParameter in case the command is run without a
            // CanExecute check.
            if (SelectedParameter == null)
            {
                return;
            }

            // If setting the result or closing throws, a second attempt closes with false. An
            // exception there propagates.
            try
            {
                if (_view != null)
                {
                    _view.DialogResult = true;
                    _view.Close();
                }
            }
            catch
            {
                if (_view != null)
                {
                    _view.DialogResult = false;
                    _view.Close();
                }
            }
        }

        private void OnCancel(object? parameter)
        {
            if (_view != null)
            {
                _view.DialogResult = false;
                _view.Close();
            }
        }
    }
}
