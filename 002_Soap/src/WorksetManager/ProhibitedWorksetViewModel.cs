/*
 * Wraps each Revit Element whose workset is to be reverted in a DisplayElement when the view model
 * is built, for display in a list. It also exposes one command, which only closes the associated
 * window. Both properties raise change notification through the ViewModelBase helpers only when
 * their value actually changes.
 */
using Autodesk.Revit.DB;
using Soap.Models;
using Soap.MVVM;
using System.Collections.Generic;
using System.Linq;

namespace Soap.WorksetManager
{
    /// <summary>
    /// Prohibited Workset View Model.
    /// </summary>
    public class ProhibitedWorksetViewModel : ViewModelBase
    {
        #region Private Fields

        private MVVM.ActionRelayCommand _processActionCommand;
        private List<DisplayElement> _elementsWorksetToBeRevert;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProhibitedWorksetViewModel"/> class.
        /// </summary>
        /// <param name="elements">List of elements whose workset is to be reverted.</param>
        public ProhibitedWorksetViewModel(List<Element> elements)
        {
            // With a null or empty input the list stays null rather than becoming an empty list,
            // so bindings see no collection at all.
            if (elements is not null && elements.Any())
            {
                // The ??= creates the list only while the property is still null, and it assigns
                // through the setter, so change notification is raised once before any items are
                // added.
                ElementsWorksetToBeRevert ??= [];

                foreach (var elem in elements)
                {
                    var displayElement = DisplayElement.Create(elem);
                    ElementsWorksetToBeRevert.Add(displayElement);
                }
            }

            // The command is created whatever the input was, so ProcessActionCommand is never null
            // after construction.
            ProcessActionCommand = new MVVM.ActionRelayCommand(ProcessAction);
        }

        #endregion Public Constructors

        #region Public Properties

        public MVVM.ActionRelayCommand ProcessActionCommand
        {
            get => _processActionCommand;
            set
            {
                if (Equals(_processActionCommand, value))
                    return;

                _processActionCommand = value;
                OnPropertyChanged(nameof(ProcessActionCommand));
            }
        }

        /// <summary>
        /// List of elements which are not in the corrent workset
        /// </summary>
        public List<DisplayElement> ElementsWorksetToBeRevert
        {
            get => _elementsWorksetToBeRevert;
            set
            {
                if (Equals(_elementsWorksetToBeRevert, value))
                    return;

                _elementsWorksetToBeRevert = value;
                OnPropertyChanged(nameof(ElementsWorksetToBeRevert));
                RefreshProperty(nameof(ElementsWorksetToBeRevert));
            }
        }

        #endregion Public Properties

        #region Private Methods

        private void ProcessAction()
        {
            // The command only closes the window returned by AssociatedWindow.GetWindow; no
            // element or workset is changed here.
            AssociatedWindow.GetWindow().Close();
        }

        #endregion Private Methods

    }
}
