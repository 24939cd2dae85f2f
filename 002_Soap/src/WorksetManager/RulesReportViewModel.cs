using Autodesk.Revit.DB;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Soap.WorksetManager
{
    /// <summary>
    /// QAQC Report View Model.
    /// </summary>
    public class RulesReportViewModel : ViewModelBase
    {
        #region Private Fields

        private Document _revitDocument;
        private MVVM.ActionRelayCommand _showInProjectCommand;
        private IList<DisplayElement> _worksetElements;
        private IList _selectedWorksetElements;

        #endregion Private Fields

        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RulesReportViewModel"/> class.
        /// </summary>
        /// <param name="document">Revit document.</param>
        /// <param name="processedElements">List of elements processed.</param>
        public RulesReportViewModel(Document document, IList<DisplayElement> processedElements)
        {
            RevitDocument = document;

            // HasWorksetElements is derived from this list, so the setter raises a change for it
            // alongside the list.
            WorksetElements = processedElements;

            ShowInProjectCommand = new MVVM.ActionRelayCommand(ShowInProject, CanExecuteShowInProject);
        }

        #endregion Public Constructors

        #region Private Properties

        /// <summary>
        /// Gets or sets the revit document.
        /// </summary>
        private Document RevitDocument
        {
            get => _revitDocument;
            set
            {
                if (Equals(_revitDocument, value))
                    return;

                _revitDocument = value;
                OnPropertyChanged(nameof(RevitDocument));
            }
        }

        #endregion Private Properties

        #region Public Properties

        /// <summary>
        /// When the user click to show worksets in project.
        /// </summary>
        public MVVM.ActionRelayCommand ShowInProjectCommand
        {
            get => _showInProjectCommand;
            set
            {
                if (Equals(_showInProjectCommand, value))
                    return;

                _showInProjectCommand = value;
                OnPropertyChanged(nameof(ShowInProjectCommand));
            }
        }

        /// <summary>
        /// Has workset elements.
        /// </summary>
        public bool HasWorksetElements => WorksetElements?.Any() ?? false;

        /// <summary>
        /// Gets or sets the workset elements.
        /// </summary>
        public IList<DisplayElement> WorksetElements
        {
            get => _worksetElements;
            set
            {
                if (Equals(_worksetElements, value))
                    return;

                _worksetElements = value;
                // Raised before the list's own notice so anything bound to the flag updates along
                // with the list.
                OnPropertyChanged(nameof(HasWorksetElements));
                OnPropertyChanged(nameof(WorksetElements));
                RefreshProperty(nameof(WorksetElements));
            }
        }

        /// <summary>
        /// Gets or sets the selected worksets.
        /// </summary>
        public IList SelectedWorksetElements
        {
            get => _selectedWorksetElements;
            set
            {
                if (Equals(_selectedWorksetElements, value))
                    return;

                _selectedWorksetElements = value;
                OnPropertyChanged(nameof(SelectedWorksetElements));
                RefreshProperty(nameof(SelectedWorksetElements));
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// When the user clicks to show selected found worksets in Revit.
        /// </summary>
        private void ShowInProject()
        {
            // SelectedWorksetElements is the list box's untyped selection; Cast throws if any
            // selected item is not a DisplayElement.
            var elementIds = SelectedWorksetElements.Cast<DisplayElement>()?.Select(x => new ElementId(x.ElementId));

            // Each DisplayElement keeps a raw id, which becomes a Revit ElementId here before the
            // elements are shown.
            RevitUtils.ShowInProject(RevitDocument, elementIds?.ToList());
        }

        /// <summary>
        /// Can execute the ShowInProject command.
        /// </summary>
        /// <returns>Returns true if document is valid object and the selected workset elements are greater than zero. Otherwise, returns false.</returns>
        private bool CanExecuteShowInProject() => (RevitDocument?.IsValidObject ?? false) && (SelectedWorksetElements?.Count ?? 0) > default(int);

        #endregion Private Methods
    }
}
