/*
 * Lets the user choose one of the current Revit project's worksets and make it the active workset,
 * then closes the associated window, or closes it anyway after two minutes. The constructor starts
 * the auto-close timer, keeps the document and copies each workset into an observable list of
 * models holding name, default flag, integer id and open state. The bound command then rebuilds a
 * WorksetId from the selected model and sets it active inside a committed transaction. The command
 * is enabled only while a workset is selected and the document is valid and workshared. Disposal
 * stops the timer and detaches its handler.
 */
using Autodesk.Revit.DB;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace Soap.WorksetManager
{
    public class SetActiveWorksetViewModel: ViewModelBase
    {
        private DispatcherTimer dispatcherTimer;
        private Document _activeDocument;
        private ActionRelayCommand _addWorksetCommand;

        public SetActiveWorksetViewModel(Document document)
        {
            // The countdown starts before the document or worksets are read, so it runs from
            // construction even if no worksets load.
            StartAutoCloseWindowTimer();

            RevitDocument = document;
            AddWorksetCommand = new ActionRelayCommand(AddWorkset, CanExecuteAddWorksetCommand);

            var worksets = WorksetManagerHelper.GetCurrentProjectWorksets(document);
            // When the helper returns null or an empty list, ActiveWorksets is never created and
            // stays null.
            if (worksets != null && worksets.Any())
            {
                if (ActiveWorksets == null)
                {
                    ActiveWorksets = new ObservableCollection<Models.Worksets>();
                }

                foreach (var workset in worksets)
                {
                    // Id keeps the integer form of the WorksetId so AddWorkset can rebuild it
                    // later; AddedToProject is true for every entry because all of them come from
                    // the document itself.
                    ActiveWorksets.Add(new Models.Worksets()
                    {
                        WorksetName = workset.Name,
                        AddedToProject = true,
                        IsDefault = workset.IsDefaultWorkset,
                        Id = workset.Id.IntegerValue,
                        IsOpened = workset.IsOpen,
                    });
                }
            }
        }

        #region Properties

        /// <summary>
        /// Private, yet it still raises change notification like the public properties.
        /// </summary>
        private Document RevitDocument
        {
            get { return _activeDocument; }
            set
            {
                if (Equals(_activeDocument, value)) return;
                _activeDocument = value;
                OnPropertyChanged(nameof(RevitDocument));
            }
        }

        public ActionRelayCommand AddWorksetCommand
        {
            get { return _addWorksetCommand; }
            set
            {
                if (Equals(_addWorksetCommand, value)) return;
                _addWorksetCommand = value;
                OnPropertyChanged(nameof(AddWorksetCommand));
            }
        }

        private ObservableCollection<Models.Worksets> _workets;

        public ObservableCollection<Models.Worksets> ActiveWorksets
        {
            get { return _workets; }
            set
            {
                if (Equals(_workets, value)) return;
                _workets = value;
                OnPropertyChanged(nameof(ActiveWorksets));
                this.RefreshProperty(nameof(ActiveWorksets));

            }
        }

        private Models.Worksets _selectedWorkset;

        public Models.Worksets SelectedWorkset
        {
            get { return _selectedWorkset; }
            set
            {
                if (Equals(_selectedWorkset, value)) return;
                _selectedWorkset = value;
                OnPropertyChanged(nameof(SelectedWorkset));
                this.RefreshProperty(nameof(SelectedWorkset));

            }
        }


        #endregion

        #region Command Methods

        private void AddWorkset()
        {
            // The active-workset change is wrapped in a named transaction that is committed before
            // the window is closed.
            using (var transaction = new Transaction(RevitDocument, Properties.Resources.WorksetManager_SetActiveWorkset_TransactionName))
            {
                transaction.Start();
                WorksetTable worksetTable = RevitDocument.GetWorksetTable();

                // The command's CanExecute requires a selection, so SelectedWorkset is expected to
                // be set here; its stored integer Id is turned back into a WorksetId.
                worksetTable?.SetActiveWorksetId(new WorksetId(SelectedWorkset.Id));

                transaction.Commit();
            }
            // close this window if operation completed
            AssociatedWindow?.GetWindow()?.Close();
        }

        /// <summary>
        /// For example, a selected workset in a document that is not workshared leaves the command
        /// disabled, as does a document whose IsValidObject is false.
        /// </summary>
        private bool CanExecuteAddWorksetCommand()
        {
            return SelectedWorkset != null && RevitDocument != null && RevitDocument.IsValidObject && RevitDocument.IsWorkshared;
        }


        #endregion

        #region Timer

        private void StartAutoCloseWindowTimer()
        {
            dispatcherTimer = new DispatcherTimer();
            // With a two-minute interval, the first tick closes the window two minutes after the
            // view model was built.
            dispatcherTimer.Interval = TimeSpan.FromMinutes(2);
            dispatcherTimer.Tick += DispatcherTimerTick;
            dispatcherTimer.Start();
        }

        /// <summary>
        /// if time elapsed, close the window
        /// </summary>
        private void DispatcherTimerTick(object sender, EventArgs e)
        {
            var ot = OperationTracker.NewEntry();
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - DispatcherTimerTick()", () => ot);
                // Stopping first makes the close run on the first tick only, never again.
                dispatcherTimer.Stop();
                // close this window if operation time reached after two minutes
                AssociatedWindow?.GetWindow()?.Close();
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - DispatcherTimerTick()", () => ot);
            }
        }

        private void DisposeDispatcherTimer()
        {
            if (dispatcherTimer != null)
            {
                dispatcherTimer.Stop();
                // Removing the handler lets the timer no longer call back into this view model
                // once disposed.
                dispatcherTimer.Tick -= DispatcherTimerTick;
                dispatcherTimer = null;
            }
        }

        #endregion

        protected override void DisposeManaged()
        {
            // must always be called
            base.DisposeManaged();
            // safely cleanup timer
            DisposeDispatcherTimer();
        }
    }

}
