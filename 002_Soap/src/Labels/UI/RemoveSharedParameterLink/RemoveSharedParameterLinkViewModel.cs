/*
 * Backs the confirmation dialog for removing a category's shared parameter link. It holds the
 * linked category for display and offers cancel and remove commands. Remove closes the window with
 * a true result.
 */
using Soap.MVVM;
using Soap.Models;

#nullable enable
namespace Soap.Labels.UI.RemoveSharedParameterLink
{
    public class RemoveSharedParameterLinkViewModel : NotifyPropertyBase
    {
        private LabelCategory? _linkedLabelCategory;

        private readonly RemoveSharedParameterLinkView? _view;

        /// <summary>
        /// Every read of this property builds a new command instance, and RemoveCommand does the
        /// same.
        /// </summary>
        public ActionRelayParameterCommand CancelCommand
        {
            get
            {
                return new ActionRelayParameterCommand(Cancel);
            }
        }

        public ActionRelayParameterCommand RemoveCommand
        {
            get
            {
                return new ActionRelayParameterCommand(Remove);
            }
        }

        public LabelCategory? LinkedLabelCategory
        {
            get
            {
                return _linkedLabelCategory;
            }

            set
            {
                if (Equals(_linkedLabelCategory, value))
                {
                    return;
                }

                _linkedLabelCategory = value;
                RaisePropertyChanged(nameof(LinkedLabelCategory));
                RefreshProperty(nameof(LinkedLabelCategory));
            }
        }

        /// <summary>
        /// No title is set here, unlike the sibling view models.
        /// </summary>
        public RemoveSharedParameterLinkViewModel(RemoveSharedParameterLinkView? view, LabelCategory? linkedLabelCategory) : base()
        {
            _view = view;
            this.LinkedLabelCategory = linkedLabelCategory;
        }

        private void Cancel(object? obj)
        {
            // The window closes without setting DialogResult, so a modal ShowDialog call returns
            // false.
            _view?.Close();
        }

        private void Remove(object? obj)
        {
            if (_view != null)
            {
                _view.DialogResult = true;
                _view.Close();
            }
        }
    }
}
