/*
 * Builds the workset list for a chooser dialog and, on confirmation, can make the chosen workset
 * the document's active one. The constructor walks the worksets Revit reports for the document and
 * pairs each with a supplied Worksets model by name, first exactly and then ignoring case. Where
 * no model matches, it creates a placeholder. It copies the Revit workset id onto each entry and
 * sorts the list by name. Elements passed in are wrapped as DisplayElement items for display.
 * ProcessAction reads SelectedWorkset and SetSelectedWorksetActive, which the bound view sets, and
 * then closes the associated window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.WorksetManager
{
    public class ChooseWorksetViewModel : ViewModelBase
    {

        #region Private/Protected Member
        private Document _document;
        private ActionRelayCommand _processCommand;
        // ReSharper disable once InconsistentNaming
        private IList<DisplayElement> _unMatchedElements;
        private IList<Worksets> _worksets;
        private Worksets _selectedWorkset;
        private bool _setSelectedWorksetActive;
        #endregion

        /// <summary>
        /// Only worksets that exist in the project end up in Worksets, so supplied models with no
        /// matching project workset name are dropped.
        /// </summary>
        public ChooseWorksetViewModel(Document document,List<Worksets> worksets, List<Element> notMatchedElementsWithRunRuleAutomatically)
        {
            if(Worksets == null) Worksets = new List<Worksets>();
            RevitDocument = document;
            foreach (var worksetItem in WorksetManagerHelper.GetCurrentProjectWorksets(document))
            {
                // The exact (ordinal) comparison runs first so that a case-only match is used only
                // as a fallback; for a project workset "Levels" with models "levels" and "Levels",
                // the exact pass picks "Levels".
                var addedworkset = worksets.Where(x => string.Equals(x.WorksetName, worksetItem.Name))
                    .FirstOrDefault();
                if (addedworkset == null)
                {
                    addedworkset = worksets.Where(x => string.Equals(x.WorksetName, worksetItem.Name,StringComparison.OrdinalIgnoreCase))
                        .FirstOrDefault();
                }
                if (addedworkset == null)
                {
                    // A project workset with no matching model still appears, marked as not added
                    // to the project, with no rules and both rule flags off.
                    var workset = new Worksets
                    {
                        WorksetName = worksetItem.Name,
                        IsDefault = worksetItem.IsDefaultWorkset,
                        RunRuleAutomaticallyWhenNewElementAdded = false,
                        OnlyAllowElementThatMatchesRules = false,
                        AddedToProject = false,
                        WorksetRules = null,
                        Id = worksetItem.Id.IntegerValue
                    };
                    Worksets.Add(workset);
                    continue;
                }
                // The supplied model's Id is overwritten with the project workset's integer id,
                // because ProcessAction builds a WorksetId from it.
                addedworkset.Id = worksetItem.Id.IntegerValue;
                Worksets.Add(addedworkset);
            }

            //Noticied that if we dont order element alphabetically revit has a trouble of creating a new element because of a workset rule hit

            Worksets = Worksets.OrderBy(x=>x.WorksetName).ToList();
            // With a null or empty element list, UnMatchedElements stays null rather than becoming
            // an empty list.
            if (notMatchedElementsWithRunRuleAutomatically != null &&
                notMatchedElementsWithRunRuleAutomatically.Any())
            {
                if (UnMatchedElements == null) UnMatchedElements = new List<DisplayElement>();
                foreach (var item in notMatchedElementsWithRunRuleAutomatically)
                {
                    var element = DisplayElement.Create(item);
                    UnMatchedElements.Add(element);
                }
            }
            ProcessActionCommand = new ActionRelayCommand(ProcessAction);
        }

        #region Public Member

        /// <summary>
        /// Get or Sets the revit document
        /// </summary>
        private Document RevitDocument
        {
            get => _document;
            set
            {
                if (Equals(_document, value)) return;
                _document = value;
                OnPropertyChanged(nameof(RevitDocument));
            }
        }


        /// <summary>
        /// Gets or Sets the Process Action Command
        /// </summary>
        public ActionRelayCommand ProcessActionCommand
        {
            get => _processCommand;
            set
            {
                if (Equals(_processCommand, value)) return;
                _processCommand = value;
                OnPropertyChanged(nameof(ProcessActionCommand));
            }
        }


        /// <summary>
        /// List of UnMatchedElements - List of elements that did not have permission to move in OnShared param while creating new element
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public IList<DisplayElement> UnMatchedElements
        {
            get => _unMatchedElements;
            set
            {
                if (Equals(_unMatchedElements, value)) return;
                _unMatchedElements = value;
                OnPropertyChanged(nameof(UnMatchedElements));
                RefreshProperty(nameof(UnMatchedElements));
            }
        }


        /// <summary>
        /// List of added worksets
        /// </summary>
        public IList<Worksets> Worksets
        {
            get => _worksets;
            set
            {
                if (Equals(_worksets, value)) return;
                _worksets = value;
                OnPropertyChanged(nameof(Worksets));
                RefreshProperty(nameof(Worksets));
            }
        }


        /// <summary>
        /// PRoperty to get or set the selected workset
        /// </summary>
        public Worksets SelectedWorkset
        {
            get => _selectedWorkset;
            set
            {
                if (Equals(_selectedWorkset, value)) return;
                _selectedWorkset = value;
                // IsWorksetSelected is computed from SelectedWorkset and has no setter of its own,
                // so its change is announced here whenever the selection changes.
                OnPropertyChanged(nameof(IsWorksetSelected));
                OnPropertyChanged(nameof(SelectedWorkset));
                RefreshProperty(nameof(SelectedWorkset));
                RefreshProperty(nameof(IsWorksetSelected));
            }
        }


        /// <summary>
        /// Property to know whether to set the workset active or not
        /// </summary>
        public bool SetSelectedWorksetActive
        {
            get => _setSelectedWorksetActive;
            set
            {
                if (_setSelectedWorksetActive == value) return;
                _setSelectedWorksetActive = value;
                OnPropertyChanged(nameof(SetSelectedWorksetActive));
                RefreshProperty(nameof(SetSelectedWorksetActive));

            }
        }

        /// <summary>
        /// If the selected workset is not null, the view model will return true.
        /// </summary>
        public bool IsWorksetSelected
        {
            get { return this.SelectedWorkset != null; }
        }
        #endregion
        
        #region Private/Public
        private void ProcessAction()
        {
            // SelectedWorkset.Id holds the Revit workset id stamped in the constructor. When the
            // option is off, the active workset is left unchanged.
            if (SetSelectedWorksetActive)
            {
                var worksettable = RevitDocument.GetWorksetTable();
                worksettable?.SetActiveWorksetId(new WorksetId(SelectedWorkset.Id));
            }
            // The window closes whether or not the active workset was changed.
            AssociatedWindow.GetWindow().Close();
        }
        #endregion
    }
}
