/*
 * Contract for the change-history state of the property explorer. Changesets are kept as project,
 * all-element and filtered lists, each with modified and deleted variants, plus current added,
 * modified and deleted views and their selections. Changesets come in through the loading and
 * arrival methods. FilterHistoryStack narrows them by project cookie, and optionally by selected
 * entities and document.
 */
using MelreNix.Analytics.POCO;
using Soap.MVVM;
using Soap.NewDocLoader.Processor;
using System.Collections;
using System.ComponentModel;
using System.Windows;

namespace Soap.GuardianPropertyContract.Behaviors;

/// <summary>
/// Extends INotifyPropertyChanged, so implementations must raise PropertyChanged when they reassign
/// history lists, or bound views will not refresh.
/// </summary>
public interface IPropertyExplorerHistoryBehavior : INotifyPropertyChanged
{
    ActionRelayParameterCommand PreviewMonitoredTransasctionCommand { get; }
    ActionRelayParameterCommand PreviewUnmonitoredTransasctionCommand { get; }

    IEnumerable<IChangeset>? ProjectHistory { get; set; }
    IEnumerable<IChangeset>? ProjectHistory_modified { get; set; }
    IEnumerable<IChangeset>? ProjectHistory_deleted { get; set; }

    List<IChangeset> AllElementHistoryUnsegregated { get; set; }
    IEnumerable<IChangeset>? AllElementHistory { get; set; }
    IEnumerable<IChangeset>? AllElementHistory_modified { get; set; }
    IEnumerable<IChangeset>? AllElementHistory_deleted { get; set; }

    IEnumerable<IChangeset>? FilteredProjectHistory { get; set; }
    IEnumerable<IChangeset>? FilteredProjectHistory_modified { get; set; }
    IEnumerable<IChangeset>? FilteredProjectHistory_deleted { get; set; }

    IEnumerable<IChangeset>? CurrentProjectHistoryList_added { get; }
    IEnumerable<IChangeset>? CurrentProjectHistoryList_modified { get; }
    IEnumerable<IChangeset>? CurrentProjectHistoryList_deleted { get; }

    IHistoryDataProvider HistoryDataProvider { get; set; }
    ChangeType LastChangeType { get; set; }

    /// <summary>
    /// Only projectCookie is required; when the caller omits selectedEntities and documentWrapper,
    /// they arrive as null.
    /// </summary>
    void FilterHistoryStack(string projectCookie, List<IPropertyItem>? selectedEntities = null, IDocumentWrapper? documentWrapper = null);
    void NewChangesetArrived(IEnumerable<IChangeset> newRecords);
    void ProjectHistoryLoaded(IList<IChangeset>? newChangesetList);
    bool firstBatchOfHistoryAssigned { get; set; }
    IDocumentWrapper DocumentWrapper { get; set; }
    IList<IChangeset>? InMemoryChangesets { get; set; }
    /// <summary>
    /// Untyped IList setters fit WPF multi-select SelectedItems bindings, with one setter each for
    /// the added, modified and deleted lists.
    /// </summary>
    IList? SelectedProjectHistoryChangesetsAdded { get; set; }
    IList? SelectedProjectHistoryChangesetsModified { get; set; }
    IList? SelectedProjectHistoryChangesetsDeleted { get; set; }
    /// <summary>
    /// Typed, read-only counterpart to the untyped property below; both may be null.
    /// </summary>
    IEnumerable<IChangeset>? SelectedProjectHistoryChangesetCasted { get; }
    IList? SelectedProjectHistoryChangesetUncasted { get; }

    void RefreshHistoryTabSelection();
    Window OwnerWindow { get; set; }
    void UpdateChangesetCounts();
    void LastHistoryRecordInViewChanged(int lastUsedRecord, bool forceFetch);
    void UpdateChangesetCountsForProcessingResults(IDocumentWrapper doumnetWrapper, string projectCookie, ProcessingResult result);
}
