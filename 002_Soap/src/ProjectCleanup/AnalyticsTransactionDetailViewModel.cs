using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.Properties;

namespace Soap.ProjectCleanup
{
    /// <summary>
    /// The details of one transaction of the project history: who made it, when, its transactions
    /// and the change records it holds. The other changesets of the list can be stepped through.
    /// </summary>
    public class AnalyticsTransactionDetailViewModel : ViewModelBase
    {
        private IChangeset _changeset;

        public AnalyticsTransactionDetailViewModel(IDocumentWrapper documentWrapper, IChangeset changeset, bool forMonitoredTransaction, List<IChangeset> changesets)
        {
            DocumentWrapper = documentWrapper;
            ForMonitoredTransaction = forMonitoredTransaction;
            Changesets = changesets ?? new List<IChangeset> { changeset };
            Changeset = changeset;
            PreviousCommand = new ActionRelayCommand(() => Changeset = Changesets[Index - 1], () => Index > 0);
            NextCommand = new ActionRelayCommand(() => Changeset = Changesets[Index + 1], () => Index >= 0 && Index < Changesets.Count - 1);
            CloseCommand = new ActionRelayCommand(() => AssociatedWindow?.GetWindow()?.Close());
        }

        public IDocumentWrapper DocumentWrapper { get; }

        public bool ForMonitoredTransaction { get; }

        public List<IChangeset> Changesets { get; }

        public string WindowTitle => Resources.AnalyticsTransactionDetailView_Title;

        public string DetailsCaption => Resources.AnalyticsTransactionDetailView_TransactionDetails;

        public IChangeset Changeset
        {
            get => _changeset;
            set
            {
                if (Equals(_changeset, value)) return;
                _changeset = value;
                RefreshProperty(nameof(Changeset));
                RefreshProperty(nameof(ChangeRecords));
            }
        }

        /// <summary>
        /// For a monitored transaction only the records of the monitored changes are listed.
        /// </summary>
        public ObservableCollection<IChangeRecord> ChangeRecords => new ObservableCollection<IChangeRecord>(
            (Changeset?.GetChangeRecords() ?? new List<IChangeRecord>()).Where(x => !ForMonitoredTransaction || x.InOriginalScope != false));

        private int Index => Changesets.IndexOf(Changeset);

        public ActionRelayCommand PreviousCommand { get; }

        public ActionRelayCommand NextCommand { get; }

        public ActionRelayCommand CloseCommand { get; }
    }
}
