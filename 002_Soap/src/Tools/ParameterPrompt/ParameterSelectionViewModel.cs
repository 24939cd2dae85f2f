/*
 * View model for a window that lets the user pick which parameters of a Revit document should
 * prompt. The constructor builds three hierarchical parameter lists from the document: project,
 * built-in and family. It also wires two commands and loads the user interaction settings. Typing
 * search text filters all three lists by caption, and the check command flips the allowed state of
 * a clicked item across the current tab's selection. AcceptChanges collects the dirty items. It
 * writes project and built-in ones into the document's stored selection schema, and family ones
 * into each owning family's own schema, saving a schema only when it was updated.
 */
using Autodesk.Revit.DB;
using Soap.CustomControls;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.VisualHierarchy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Soap.Tools.ParameterPrompt
{
    internal class ParameterSelectionViewModel : ViewModelBase
    {
        #region Member fields
        private ActionRelayParameterCommand _checkCommand;
        private ActionRelayCommand _acceptChangesCommand;
        private Document _document;
        private UserInteractionSettings _applicableUserInteractionSettings;
        private ParameterSelectionListSource _projetParameterListSource;
        private ParameterSelectionListSource _builtInParameterListSource;
        private ParameterSelectionListSource _familyParameterListSource;
        /// <summary>
        /// Source of the current tab's selection; SelectedElements reads from it, so replacing it
        /// raises SelectedElements as well.
        /// </summary>
        private TreeViewSelectionHandler<GenericHierarchyItem> _selectionHandler_CurrentTab;
        private string _searchText;
        #endregion

        #region Public Properties
        
        public ActionRelayParameterCommand CheckCommand 
        { 
            get => _checkCommand; 
            set => SetValueCore(ref _checkCommand, value);
        }

        public ActionRelayCommand AcceptChangesCommand
        {
            get => _acceptChangesCommand;
            set => SetValueCore(ref _acceptChangesCommand, value);
        }

        public Document Document
        {
            get => _document;
            set => SetValueCore(ref _document, value);
        }

        public UserInteractionSettings ApplicableUserInteractionSettings
        {
            get => _applicableUserInteractionSettings;
            set
            {
                // Assigning equal settings raises no change notifications.
                if (Equals(_applicableUserInteractionSettings, value)) return;
                _applicableUserInteractionSettings = value;
                // IsModeFeatureTurnedOff is derived from these settings, so its change is raised
                // alongside them.
                OnPropertyChanged(nameof(IsModeFeatureTurnedOff));
                OnPropertyChanged(nameof(ApplicableUserInteractionSettings));
            }
        }
        
        /// <summary>
        /// True when the settings are null or EnableParameterPrompts is false, so the feature
        /// counts as off until settings say otherwise.
        /// </summary>
        public Boolean IsModeFeatureTurnedOff => !(ApplicableUserInteractionSettings?.EnableParameterPrompts ?? false);
        #endregion

        public ParameterSelectionViewModel(Document document)
        {
            // Each of the three calls sets exactly one of the three boolean flags, giving one list
            // source per parameter kind.
            ProjetParameterListSource = ParameterSelectionListSource.GetParameterSource(document, true, false, false);
            BuiltInParameterListSource = ParameterSelectionListSource.GetParameterSource(document, false, true, false);
            FamilyParameterListSource = ParameterSelectionListSource.GetParameterSource(document, false, false, true);
            
            CheckCommand = new ActionRelayParameterCommand(Check);
            AcceptChangesCommand = new ActionRelayCommand(AcceptChanges);

            // AcceptChanges reads and writes stored settings through this Document.
            Document = document;
            ApplicableUserInteractionSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(document, true);
        }

        public ParameterSelectionListSource ProjetParameterListSource
        {
            get => _projetParameterListSource;
            set => SetValueCore(ref _projetParameterListSource, value);
        }

        public ParameterSelectionListSource BuiltInParameterListSource
        {
            get => _builtInParameterListSource;
            set => SetValueCore(ref _builtInParameterListSource, value);
        }

        public ParameterSelectionListSource FamilyParameterListSource
        {
            get => _familyParameterListSource;
            set => SetValueCore(ref _familyParameterListSource, value);
        }

        public TreeViewSelectionHandler<GenericHierarchyItem> SelectionHandler_CurrentTab
        {
            get => _selectionHandler_CurrentTab;
            set
            {
                // Replacing the handler with an equal one raises nothing and skips
                // ContentSelectionChanged.
                if (Equals(_selectionHandler_CurrentTab, value)) return;
                _selectionHandler_CurrentTab = value;
                OnPropertyChanged(nameof(SelectedElements));
                OnPropertyChanged(nameof(SelectionHandler_CurrentTab));
                ContentSelectionChanged();
            }
        }

        /// <summary>
        /// Filters the parameter lists by their captions.
        /// </summary>
        public string SearchText 
        { 
            get => _searchText; 
            set
            {
                // The static String.Equals handles null on either side, so an unchanged value does
                // not refilter the lists.
                if (String.Equals(_searchText, value)) return;
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                RefreshProperty(nameof(SearchText));

                FilterContent();
            }
        }

        #region Public methods
        /// <summary>
        /// Uses the same predicate for all three list roots; EnsurePropertyTab is called on the
        /// view both before and after filtering, and the view is only used when the associated
        /// window is a ParameterSelectionView.
        /// </summary>
        private void FilterContent()
        {
            var view = (AssociatedWindow?.GetWindow() as ParameterSelectionView);
            view?.EnsurePropertyTab();
            var filterFunc = GetFilterFunc(SearchText);
            ProjetParameterListSource.VisualRoot?.FilterHierarchy(filterFunc);
            BuiltInParameterListSource.VisualRoot?.FilterHierarchy(filterFunc);
            FamilyParameterListSource.VisualRoot?.FilterHierarchy(filterFunc);
            view?.EnsurePropertyTab();
        }

        private Func<GenericHierarchyItem, bool> GetFilterFunc(String searchText)
        {
            // A null or empty search gives a predicate that accepts everything, which clears any
            // earlier filter.
            if (String.IsNullOrEmpty(searchText)) return x => true;
            return x =>
            {
                var isVisible = true; 
                // Nodes whose payload is not a ParameterSelectionItem, such as grouping nodes,
                // always pass the predicate.
                if (x.Payload is ParameterSelectionItem parameterSelectionItem)
                {
                    // Escaping makes the search a literal, case-insensitive substring match: "wid"
                    // matches "Width", and "a.b" matches only the text "a.b", not "axb".
                    isVisible = Regex.IsMatch(parameterSelectionItem.Caption, Regex.Escape(searchText), RegexOptions.IgnoreCase);
                }

                return isVisible;
            };
        }

        #endregion

        #region Commands
        public IEnumerable<GenericHierarchyItem> SelectedElements
        {
            get
            {
                // A new list is built on each read, so callers get a snapshot; it is empty, never
                // null, when there is no handler or no selected list.
                var orderedElementsInTab = new List<GenericHierarchyItem>();
                if (SelectionHandler_CurrentTab?.SelectedList != null)
                {
                    foreach (var element in SelectionHandler_CurrentTab.SelectedList)
                    {
                        orderedElementsInTab.Add(element);
                    }
                }
                return orderedElementsInTab;
            }
        }

        private void Check(object obj)
        {
            // Command parameters that are not hierarchy items are ignored.
            if (obj is GenericHierarchyItem clickedItem)
            {
                CheckItem(clickedItem, SelectedElements, AssociatedWindow);
            }
        }

        public static void CheckItem(GenericHierarchyItem clickedItem, IEnumerable<GenericHierarchyItem> selectedHierarchyItems, IAssociatedWindow associatedWindow)
        {
            if (clickedItem != null)
            {
                // The flag marks the item as being inside an allowed-state operation; the finally
                // block clears it even if propagation throws.
                clickedItem.IsAllowedActiveOperation = true;
                try
                {
                    // Works out which items the change spreads to, given the current selection.
                    var propagatedItems = clickedItem.PreviewPropagate(selectedHierarchyItems, null);
                    // The new value is the negation of the clicked item's state, with null
                    // counting as false: null or false becomes true, and true becomes false.
                    clickedItem.Propagate(propagatedItems, !(clickedItem.IsAllowed ?? false));
                    clickedItem.RefreshProperty(nameof(clickedItem.IsAllowed));
                }
                finally
                {
                    clickedItem.IsAllowedActiveOperation = false;
                }
            }
        }

        private void AcceptChanges()
        {
            // Document-level schema that collects project and built-in parameter changes; it is
            // written back only if updated below.
            var documentSelectionSettings = ParameterPromptExtensibleStorage.GetParameterSelectionSettings(Document);
            
            // Project items sit two levels below the root (root, group, item); nodes that are not
            // ParameterSelectionItem become null and are dropped by the null-safe IsDirty check.
            var dirtyParams = ProjetParameterListSource?.ParameterListRoot?.Dependencies?.SelectMany(x => x.Dependencies.Select(y => y as ParameterSelectionItem)).Where(x => x?.IsDirty ?? false).ToList();
            // Built-in items sit one level deeper than project items, three levels below the root.
            var dirtyParams_2 = BuiltInParameterListSource?.ParameterListRoot.Dependencies?.SelectMany(x => x.Dependencies.SelectMany(y => y.Dependencies.Select(z => z as ParameterSelectionItem))).Where(x => x?.IsDirty ?? false).ToList();
            // Union drops duplicates, and a null list counts as empty, so dirty built-in items are
            // saved even when the project list is null.
            var dirtyParamsToSave = (dirtyParams ?? new List<ParameterSelectionItem>()).Union(dirtyParams_2 ?? new List<ParameterSelectionItem>()).ToList();
            if (dirtyParamsToSave != null && dirtyParamsToSave.Any())
            {
                // Stored settings are written only when at least one item changed the schema.
                if (UpdateParameterPromptSelectionSchmeForDirtyItems(documentSelectionSettings, dirtyParamsToSave))
                {
                    // Persists the modified document-level schema.
                    ParameterPromptExtensibleStorage.SetOrCreateDocumentParameterDataStore(Document, documentSelectionSettings);
                }
            }


            // Family items sit three levels below the root; grouping by Parent lets each family's
            // schema be read and written once for all of its dirty items.
            var dirtyFamilyGroups = this.FamilyParameterListSource?.ParameterListRoot?.Dependencies?.SelectMany(x => x.Dependencies.SelectMany(y => y.Dependencies)).Select(z => z as ParameterSelectionItem).Where(p => p?.IsDirty ?? false).ToList().GroupBy(x => x.Parent).ToList();

            if (dirtyFamilyGroups != null && dirtyFamilyGroups.Any())
            {
                foreach (var g in dirtyFamilyGroups)
                {
                    // Only groups whose parent is a ParameterSelectionGroupItem carry the FamilyId
                    // needed to find the family.
                    if (g.Key is ParameterSelectionGroupItem psgi)
                    {
                        // A null FamilyId is replaced by InvalidElementId; the group is skipped
                        // unless the lookup yields a Family.
                        if (this.Document.GetElement(psgi.FamilyId ?? ElementId.InvalidElementId) is Family fam)
                        {
                            // Each family keeps its own stored schema, read fresh here and
                            // separate from the document-level one.
                            var currentSettingSchema = ParameterPromptExtensibleStorage.GetParameterSelectionSettings(fam);
                            var dirtyParamsFam = g.ToList();
                            if (UpdateParameterPromptSelectionSchmeForDirtyItems(currentSettingSchema, dirtyParamsFam))
                            {
                                ParameterPromptExtensibleStorage.SetOrCreateFamilyParameterSelection(fam, currentSettingSchema);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies every item without stopping early and returns true if any item reported an
        /// update; a null or empty list returns false.
        /// </summary>
        private static bool UpdateParameterPromptSelectionSchmeForDirtyItems(ParameterPromptSelectionSchema currentFamilySettings, List<ParameterSelectionItem> dirtyParams)
        {
            var hasUpdated = false;
            if (dirtyParams != null && dirtyParams.Any())
            {
                foreach (var dirtyParam in dirtyParams)
                {
                    if (UpdateParamPromptSelectionSchemaForDirtyItem(currentFamilySettings, dirtyParam))
                    {
                        hasUpdated = true;
                    }
                }
            }
            return hasUpdated;
        }

        /// <summary>
        /// A null SelectionSettings removes the first schema entry that AreEqual matches; otherwise
        /// the matching entry copies the new data through AcquireData, or the settings are appended
        /// when none matches. Any non-null item returns true, even when there was nothing to
        /// remove, so the caller saves in that case too.
        /// </summary>
        private static bool UpdateParamPromptSelectionSchemaForDirtyItem(ParameterPromptSelectionSchema currentSettingSchema, ParameterSelectionItem dirtyParamItem)
        {
            if (dirtyParamItem != null)
            {
                if (dirtyParamItem.SelectionSettings == null)
                {
                    var toBeRemoved = currentSettingSchema.ParameterList.FirstOrDefault(x => dirtyParamItem.AreEqual(x));
                    if (toBeRemoved != null)
                    {
                        currentSettingSchema.ParameterList.Remove(toBeRemoved);
                    }
                }
                else
                {
                    var toBeUpdated = currentSettingSchema.ParameterList.FirstOrDefault(x => dirtyParamItem.AreEqual(x));
                    if (toBeUpdated != null)
                    {
                        toBeUpdated.AcquireData(dirtyParamItem.SelectionSettings);
                    }
                    else
                    {
                        currentSettingSchema.ParameterList.Add(dirtyParamItem.SelectionSettings);
                    }
                }

                return true;
            }
            return false;
        }

        #endregion

        /// <summary>Stores the value and raises its change when it differs.</summary>
        private void SetValueCore<T>(ref T storage, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) =>
            SetProperty(ref storage, value, null, propertyName);

        /// <summary>
        /// Called by the SelectionHandler_CurrentTab setter after its change notifications, each
        /// time a different handler is assigned.
        /// </summary>
        public void ContentSelectionChanged()
        {
        }
    }
}
