/*
 * Backs the delete-label confirmation dialog. It holds the label and a localized title, and
 * creates its two commands once in the constructor. Delete closes the view with DialogResult true
 * only when the window is loaded, visible and not minimized. Cancel closes it with DialogResult
 * false whenever a view is present.
 */
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using System;
using System.Windows;

namespace Soap.Labels.UI.DeleteLabel
{
    public class DeleteLabelViewModel : NotifyPropertyBase
    {
        #region Private
        private string _title;
        private readonly DeleteLabelView _view;
        #endregion

        #region Public
        public string Title { get { return _title; } set { if (string.Equals(_title, value, StringComparison.Ordinal)) return; _title = value; RefreshProperty(nameof(Title)); } }
        public Label Label { get; }
        /// <summary>
        /// Both commands are created once and reused for every binding read.
        /// </summary>
        public ActionRelayParameterCommand DeleteCommand { get; }
        public ActionRelayParameterCommand CancelCommand { get; }

        #endregion
        #region Constructor
        public DeleteLabelViewModel(DeleteLabelView view, Label label)
        {
            Title = Resources.LabelManager_DeleteLabelTitle;
            _view = view;
            Label = label;
            DeleteCommand = new ActionRelayParameterCommand(OnDelete);
            CancelCommand = new ActionRelayParameterCommand(OnCancel);
        }
        #endregion Constructor

        #region Methods Private

        private async void OnDelete(object obj)
        {

            // Close only when the window is present, loaded, visible and not minimized
            if (_view != null
                && _view.IsLoaded
                && _view.IsVisible
                && _view.WindowState != WindowState.Minimized)
            {
                // Setting DialogResult to true makes the ShowDialog call return true. If the guard
                // fails, the window stays open and nothing is reported.
                _view.DialogResult = true;
                _view.Close();
            }
        }

        private void OnCancel(object obj)
        {
            if (_view != null)
            {
                // Setting false makes the ShowDialog call return false, which is the same outcome
                // as dismissing the window another way.
                _view.DialogResult = false;
                _view.Close();
            }
        }

        #endregion Methods Private

    }


}
