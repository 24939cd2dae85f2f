/*
 * Builds and drives the list behind a restore-defaults dialog for postable commands. The static
 * Create compares the current commands with the defaults by CommandCode and keeps only those that
 * differ, tags each kept item with a SaveAction, and subscribes to its PropertyChanged. The view
 * binds to holders that pair each kept item with the current command of the same code. It filters
 * them by SearchText through a CollectionViewSource found in the window, and it copies a checkbox
 * change on one item to every row in the multi-selection. UnregisterPropertyChangedEvents undoes
 * Create's subscriptions when the window closes.
 */
using Soap.CustomControls;
using Soap.Models;
using Soap.MVVM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;

namespace Soap.CompanySettings
{
    public class MasterPostableCommandsRestoreDefaultsViewModel : ViewModelBase
    {
        private CompareHolder<MasterPostableCommandInfo> selectedMasterRevitCommand;


        /// <summary>
        /// Recomputed on each read, and false when the list is null or empty; the view calls
        /// HandleIsSelectedChanged to re-raise it after a checkbox changes.
        /// </summary>
        public bool IsAnyCommandSelected
        {
            get
            {
                return MasterPostableCommandList?.Any(x => x.IsSelected) ?? false;
            }
        }


        ActionRelayParameterCommand openMessageCommand;
        /// <summary>
        /// Assigned once in the constructor; its parameter is passed to OpenMessage.
        /// </summary>
        public ActionRelayParameterCommand OpenMessageCommand
        {
            get
            {
                return openMessageCommand;
            }
            set
            {
                if (Equals(openMessageCommand, value)) return;
                openMessageCommand = value;
                this.OnPropertyChanged(() => OpenMessageCommand);
            }
        }

        IEnumerable<CompareHolder<MasterPostableCommandInfo>> _compareHolderMasterPostableCommandList;
        public IEnumerable<CompareHolder<MasterPostableCommandInfo>> CompareHolderMasterPostableCommandList
        {
            get
            {
                // Built on the first read and cached after that. Items with a DontShowAfter value
                // are left out. The query is deferred, so the lookup against
                // MasterPostableCommandListForComparison runs when the query is enumerated, and it
                // uses whatever that list holds at that point.
                if (_compareHolderMasterPostableCommandList is null)
                {
                    this._compareHolderMasterPostableCommandList = MasterPostableCommandList?.Where(x => x.DontShowAfter is null).Select(x => new CompareHolder<MasterPostableCommandInfo>(GetMatchingMasterPostableCommandForComparison(x), x));
                }
                return _compareHolderMasterPostableCommandList;
            }
        }


        IEnumerable<MasterPostableCommandInfo> _masterPostableCommandList;
        public IEnumerable<MasterPostableCommandInfo> MasterPostableCommandList
        {
            get
            {
                return _masterPostableCommandList;
            }
            set
            {
                // Besides the list itself, this also notifies the two properties derived from it.
                if (Equals(_masterPostableCommandList, value)) return;
                this._masterPostableCommandList = value;
                this.OnPropertyChanged(() => IsAnyCommandSelected);
                this.OnPropertyChanged(() => CompareHolderMasterPostableCommandList);
                this.OnPropertyChanged(() => MasterPostableCommandList);
                RefreshProperty(nameof(MasterPostableCommandList));
            }
        }

        IEnumerable<MasterPostableCommandInfo> _masterPostableCommandListForComparison;
        public IEnumerable<MasterPostableCommandInfo> MasterPostableCommandListForComparison
        {
            get
            {
                return _masterPostableCommandListForComparison;
            }
            set
            {
                if (Equals(_masterPostableCommandListForComparison, value)) return;
                this._masterPostableCommandListForComparison = value;
                this.OnPropertyChanged(() => CompareHolderMasterPostableCommandList);
                this.OnPropertyChanged(() => MasterPostableCommandListForComparison);
            }
        }

        IList _selectedMasterPostableCommandList;
        /// <summary>
        /// Holds the view's multi-selected rows as untyped objects; SelectedMasterRevitCommands
        /// casts them back to holders.
        /// </summary>
        public IList SelectedMasterPostableCommandList
        {
            get
            {
                return _selectedMasterPostableCommandList;
            }
            set
            {
                if (Equals(_selectedMasterPostableCommandList, value)) return;
                this._selectedMasterPostableCommandList = value;
                this.OnPropertyChanged(() => SelectedMasterPostableCommandList);
                RefreshProperty(nameof(SelectedMasterPostableCommandList));
            }
        }

        public CompareHolder<MasterPostableCommandInfo> SelectedMasterRevitCommand
        {
            get
            {
                return selectedMasterRevitCommand;
            }
            set
            {
                if (Equals(selectedMasterRevitCommand, value)) return;
                selectedMasterRevitCommand = value;
                this.OnPropertyChanged(() => SelectedMasterRevitCommand);
            }
        }

        /// <summary>
        /// Set while MasterPostableCommand_PropertyChanged writes IsSelected on other items, so any
        /// PropertyChanged events those writes raise are ignored instead of re-entering the loop.
        /// </summary>
        bool IsSelectUnSelectInProgress = false;

        /// <summary>
        /// Empty when there is no selection list; yields null for any entry that is not a
        /// CompareHolder of MasterPostableCommandInfo.
        /// </summary>
        public IEnumerable<CompareHolder<MasterPostableCommandInfo>> SelectedMasterRevitCommands
        {
            get
            {
                if (SelectedMasterPostableCommandList != null)
                {
                    foreach (var selectedHolder in SelectedMasterPostableCommandList)
                    {
                        yield return selectedHolder as CompareHolder<MasterPostableCommandInfo>;
                    }
                }
            }
        }

        string _searchText;
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                if (string.Equals(_searchText, value)) return;
                this._searchText = value;
                OnPropertyChanged(() => SearchText);
                RefreshProperty($"SearchText");
                // The filter goes on the window's CollectionViewSource resource, not on the list,
                // and nothing is filtered when the window or the resource cannot be found.
                var window = this.AssociatedWindow.GetWindow() as MasterPostableCommandsRestoreDefaultsView;
                var listViewSource = (window?.contentControl.FindResource("MasterPostableCommandsViewSource") as CollectionViewSource);
                if (listViewSource != null && listViewSource.View != null)
                {
                    // The first assignment of Filter makes the view apply it. Later changes only
                    // need Refresh, because the predicate reads _searchText each time it runs.
                    if (listViewSource.View.Filter == null)
                        listViewSource.View.Filter = new Predicate<object>(x => CommandsFilter(x));
                    else
                        listViewSource.View.Refresh();
                }
            }
        }

        /// <summary>
        /// Private, so instances come only from Create, which fills the lists and hooks the item
        /// events.
        /// </summary>
        private MasterPostableCommandsRestoreDefaultsViewModel()
        {
            this.OpenMessageCommand = new ActionRelayParameterCommand(this.OpenMessage);
        }

        /// <summary>
        /// Example: current A, B, C and defaults B, C, D, where B is identical and C has a
        /// different Name. The result is A tagged Delete, the default C tagged Modify and D tagged
        /// Add, with B left out.
        /// </summary>
        public static MasterPostableCommandsRestoreDefaultsViewModel Create(IEnumerable<MasterPostableCommandInfo> masterPostableCommandList, IEnumerable<MasterPostableCommandInfo> defaultMasterPostableCommandList)
        {
            var returnValue = new MasterPostableCommandsRestoreDefaultsViewModel();

            List<MasterPostableCommandInfo> _masterPostableCommandList;
            // Every default starts selected with NoChange. The loops below overwrite SaveAction on
            // each default that ends up in the result.
            foreach (var defaultMasterPostableCommandInfo in defaultMasterPostableCommandList)
            {
                defaultMasterPostableCommandInfo.IsSelected = true;
                defaultMasterPostableCommandInfo.SaveAction = SaveAction.NoChange;
            }

            _masterPostableCommandList = new List<MasterPostableCommandInfo>();

            foreach (MasterPostableCommandInfo masterPostableCommandInfo in masterPostableCommandList)
            {
                MasterPostableCommandInfo defaultmasterPostableCommandInfo = defaultMasterPostableCommandList?.FirstOrDefault(x => x.CommandCode == masterPostableCommandInfo.CommandCode);
                if (defaultmasterPostableCommandInfo == null)
                {
                    // A current command with no default of the same code is offered for deletion
                    // and starts selected.
                    masterPostableCommandInfo.SaveAction = SaveAction.Delete;
                    masterPostableCommandInfo.IsSelected = true;
                    _masterPostableCommandList.Add(masterPostableCommandInfo);
                }
                else
                {
                    // Every compared field is equal, including the RTF message compared through
                    // GetEffectiveHashCode, so there is nothing to restore and the command stays
                    // out of the list.
                    if (string.Equals(masterPostableCommandInfo.Name, defaultmasterPostableCommandInfo.Name) &&
                        string.Equals(masterPostableCommandInfo.CommandInterventionMessage, defaultmasterPostableCommandInfo.CommandInterventionMessage) &&
                        masterPostableCommandInfo.CaptureBeforeScreenshot == defaultmasterPostableCommandInfo.CaptureBeforeScreenshot &&
                        masterPostableCommandInfo.CaptureAfterScreenshot == defaultmasterPostableCommandInfo.CaptureAfterScreenshot &&
                        masterPostableCommandInfo.CaptureActiveViewInfo == defaultmasterPostableCommandInfo.CaptureActiveViewInfo &&
                        masterPostableCommandInfo.CaptureBeforeSelectedElementInfo == defaultmasterPostableCommandInfo.CaptureBeforeSelectedElementInfo &&
                        masterPostableCommandInfo.CaptureAfterSelectedElementInfo == defaultmasterPostableCommandInfo.CaptureAfterSelectedElementInfo &&
                        string.Equals(masterPostableCommandInfo.DefaultMessage, defaultmasterPostableCommandInfo.DefaultMessage) &&
                        CustomControls.Converters.CompareHolderToBoolConverter.GetEffectiveHashCode(masterPostableCommandInfo.RTFReference, masterPostableCommandInfo.MessageRtf) ==
                            CustomControls.Converters.CompareHolderToBoolConverter.GetEffectiveHashCode(defaultmasterPostableCommandInfo.RTFReference, defaultmasterPostableCommandInfo.MessageRtf))
                        continue;
                    // The default version goes into the list, not the current one, so the Modify
                    // restores the default values.
                    defaultmasterPostableCommandInfo.SaveAction = SaveAction.Modify;
                    _masterPostableCommandList.Add(defaultmasterPostableCommandInfo);
                }
            }
            foreach (var defaultMasterPostableCommandInfo in defaultMasterPostableCommandList)
            {
                // A default with no current command of that code is added.
                if (masterPostableCommandList?.FirstOrDefault(x => x.CommandCode == defaultMasterPostableCommandInfo.CommandCode) == null)
                {
                    defaultMasterPostableCommandInfo.SaveAction = SaveAction.Add;
                    _masterPostableCommandList.Add(defaultMasterPostableCommandInfo);
                }
            }
            returnValue.MasterPostableCommandList = _masterPostableCommandList;
            // Kept so that holders can show each item next to the current command it would
            // replace.
            returnValue.MasterPostableCommandListForComparison = masterPostableCommandList;
            // Each listed item is hooked here, and UnregisterPropertyChangedEvents removes the
            // same handler on close.
            foreach (var masterPostableCommandInfo in returnValue.MasterPostableCommandList)
            {
                masterPostableCommandInfo.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(returnValue.MasterPostableCommand_PropertyChanged);
            }
            return returnValue;
        }

        /// <summary>
        /// When an item's IsSelected changes, the new value is copied to the New item of every row
        /// in the view's multi-selection, so toggling one selected row toggles them all. Changes to
        /// any other property pass through the loop with no effect.
        /// </summary>
        public void MasterPostableCommand_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (!IsSelectUnSelectInProgress && sender is MasterPostableCommandInfo treeModel)
            {
                IsSelectUnSelectInProgress = true;
                foreach (var selectedHolder in SelectedMasterRevitCommands)
                {
                    MasterPostableCommandInfo selected = selectedHolder.New;
                    if (string.Equals(e.PropertyName, nameof(treeModel.IsSelected)))
                    {
                        // Rows that already hold the value are not written, so no further change
                        // events come from them.
                        if (treeModel.IsSelected != selected.IsSelected &&
                            selected is MasterPostableCommandInfo)
                        {
                            selected.IsSelected = treeModel.IsSelected;
                            continue;
                        }
                    }
                }
                IsSelectUnSelectInProgress = false;
            }
        }

        /// <summary>
        /// Opens the message dialog modally over this view model's window for the given command; a
        /// null parameter or one of any other type does nothing.
        /// </summary>
        private void OpenMessage(object setting)
        {
            if (setting != null && setting is MasterPostableCommandInfo)
            {
                var masterPostableCommandInfo = setting as MasterPostableCommandInfo;
                PostableCommandMessageView postableCommandMessageView = new PostableCommandMessageView(this.AssociatedWindow.GetWindow());
                PostableCommandMessageViewModel postableCommandMessageViewModel = PostableCommandMessageViewModel.Create(masterPostableCommandInfo);
                postableCommandMessageView.DataContext = postableCommandMessageViewModel;
                postableCommandMessageViewModel.AssociatedWindow = postableCommandMessageView;
                postableCommandMessageView.ShowDialog();
            }
        }

        /// <summary>
        /// Returns the current command with the same CommandCode, or null when the comparison list
        /// is null or has no match, as for items tagged Add.
        /// </summary>
        private MasterPostableCommandInfo GetMatchingMasterPostableCommandForComparison(MasterPostableCommandInfo masterPostableCommandInfo)
        {
            return MasterPostableCommandListForComparison?.FirstOrDefault(x => x.CommandCode == masterPostableCommandInfo.CommandCode);
        }

        /// <summary>
        /// Called by the view's Selected_Changed after a checkbox toggles, because
        /// IsAnyCommandSelected gets no notification of its own from item changes.
        /// </summary>
        public void HandleIsSelectedChanged()
        {
            this.RefreshProperty(nameof(IsAnyCommandSelected));
        }

        /// <summary>
        /// Keeps an item when the search text is blank, when the object is not a holder, or when
        /// New's Name or CommandInterventionMessage contains the text, ignoring case. Regex.Escape
        /// makes the text match literally, so "wall" matches "Create Wall", and "a.b" matches only
        /// an actual dot.
        /// </summary>
        private bool CommandsFilter(object obj)
        {
            bool returnValue = true;
            var commandInfo = obj as CompareHolder<MasterPostableCommandInfo>;
            if (commandInfo != null && !string.IsNullOrWhiteSpace(SearchText))
            {
                returnValue = Regex.IsMatch(commandInfo.New.Name, Regex.Escape(_searchText), RegexOptions.IgnoreCase) ||
                    Regex.IsMatch(commandInfo.New.CommandInterventionMessage?.ToString() ?? string.Empty, Regex.Escape(_searchText), RegexOptions.IgnoreCase);
            }
            return returnValue;
        }

        /// <summary>
        /// Removes the handler Create attached to each listed item; the view calls this from its
        /// Closing handler.
        /// </summary>
        internal void UnregisterPropertyChangedEvents()
        {
            if (MasterPostableCommandList?.Any() == true)
            {
                foreach (MasterPostableCommandInfo masterPostableCommandInfo in this.MasterPostableCommandList)
                {
                    masterPostableCommandInfo.PropertyChanged -= MasterPostableCommand_PropertyChanged;
                }
            }
        }
    }
}
