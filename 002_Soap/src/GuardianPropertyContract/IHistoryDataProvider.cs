/*
 * Defines a provider of project change history. It holds a master observable changeset list, a
 * holder list, an async data provider and a Dispatcher, and it offers calls to start loading, sort
 * changesets by kind, adjust them for cleanup, process new ones, fetch those linked to elements
 * and update counts.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Threading;
using Soap.MVVM;
using Soap.NewDocLoader.Processor;

namespace Soap.GuardianPropertyContract
{
    public interface IHistoryDataProvider
    {
        Dispatcher Dispatcher { get; }
        AsyncDataProvider<IChangeset> AsyncDataProvider { get; set; }
        bool IsProjectHistoryLoading { get; set; }
        ObservableCollection<IChangeset> MasterChangesetList { get; set; }
        List<IChangeset> ChangesetHolderList { get; set; }

        /// <summary>
        /// Splits newChangesetList into added, modified and deleted sequences returned through
        /// three out parameters, which C# requires the implementer to assign before returning.
        /// </summary>
        void SegregateChangeset(bool hasSelectedElementValidForHistory, IList<IChangeset> newChangesetList, out IEnumerable<IChangeset> newChangesetHistory_added, out IEnumerable<IChangeset> newChangesetHistory_modified, out IEnumerable<IChangeset> newChangesetHistory_deleted);

        List<IChangeset> GetGuardianCleanupAdjustedChangesets(IEnumerable<IChangeset> changesets);

        void ProcessNewChangesets(IDocumentWrapper doumnetWrapper, string projectCookie, IList<IChangeset> newChangesetList);

        Task<IList<IChangeset>> GetChangesetRelatedToElement(string projectCookie, List<IPropertyItem> interseptedEntities, IDocumentWrapper documentWrapper);

        void UpdateChangesetCounts(IDocumentWrapper doumnetWrapper, string projectCookie);

        void UpdateChangesetCountsForProcessingResults(IDocumentWrapper doumnetWrapper, string projectCookie, ProcessingResult result);

        void InitDataLoading();
    }
}
