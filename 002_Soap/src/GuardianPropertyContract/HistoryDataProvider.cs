/*
 * Supplies paged changeset history to a property explorer view and keeps the changesets'
 * existing-element counts current. The abstract base wires an AsyncDataProvider to
 * MasterChangesetList on the owner window's dispatcher and mirrors fetch activity into
 * IsProjectHistoryLoading. It leaves fetching, splitting by change type and recounting to
 * subclasses. ProjectHistoryDataProvider works on ChangesetV2 items keyed by project identity, and
 * CloudHistoryDataProvider on CloudPropertyChangesetV2 items keyed by workspace and cloud property
 * ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Soap.Analytics;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Models;
using Soap.NewDocLoader.Processor;
using MelreNix.Analytics.POCO;

namespace Soap.GuardianPropertyContract;

public abstract class HistoryDataProviderBase : NotifyPropertyBase, IHistoryDataProvider
{
    protected IPropertyExplorerViewModel VM
    {
        get => _vm;
        set
        {
            if (Equals(_vm, value))
            {
                return;
            }

            _vm = value;
            RefreshProperty(nameof(VM));
        }
    }
    private IPropertyExplorerViewModel _vm;

    /// <summary>
    /// Changing the window also raises Dispatcher, since that value is read through the window.
    /// </summary>
    public Window OwnerWindow
    {
        get => _ownerWindow;
        set
        {
            if (Equals(_ownerWindow, value))
            {
                return;
            }

            _ownerWindow = value;
            RefreshProperty(nameof(Dispatcher));
            RefreshProperty(nameof(OwnerWindow));
        }
    }
    private Window _ownerWindow;

    /// <summary>
    /// OwnerWindow must be set first; reading this with no window throws a NullReferenceException.
    /// </summary>
    public Dispatcher Dispatcher => OwnerWindow.Dispatcher;

    public bool IsProjectHistoryLoading
    {
        get => _isProjectHistoryLoading;
        set
        {
            if (_isProjectHistoryLoading == value)
            {
                return;
            }

            _isProjectHistoryLoading = value;
            RefreshProperty(nameof(IsProjectHistoryLoading));
        }
    }
    private bool _isProjectHistoryLoading;

    /// <summary>
    /// Collection handed to the AsyncDataProvider in the constructor. It is created before the
    /// provider so that the provider receives this instance rather than null.
    /// </summary>
    public ObservableCollection<IChangeset> MasterChangesetList
    {
        get => _masterChangesetList;
        set
        {
            if (Equals(_masterChangesetList, value))
            {
                return;
            }

            _masterChangesetList = value;
            RefreshProperty(nameof(MasterChangesetList));
        }
    }
    private ObservableCollection<IChangeset> _masterChangesetList;

    /// <summary>
    /// Changesets kept beside the master list; the UpdateChangesetCounts overrides merge both lists
    /// before recounting.
    /// </summary>
    public List<IChangeset> ChangesetHolderList
    {
        get => _changesetHolderList;
        set
        {
            if (Equals(_changesetHolderList, value))
            {
                return;
            }

            _changesetHolderList = value;
            RefreshProperty(nameof(ChangesetHolderList));
        }
    }
    private List<IChangeset> _changesetHolderList = new();

    /// <summary>
    /// ownerWindow must be non-null because its Dispatcher is read here. Pages are requested as 60
    /// items first and 30 after that, with a fetch threshold of 5. The provider is given
    /// DataFetchingStatusUpdatedDelegate and GetPagedProjectHistoryData as callbacks.
    /// </summary>
    public HistoryDataProviderBase(IPropertyExplorerViewModel vm, Window ownerWindow, AsyncDataProvider<IChangeset>.NewDataArrivedCallbackDelegate newDataArrivedCallback)
    {
        VM = vm;
        OwnerWindow = ownerWindow;
        MasterChangesetList = new ObservableCollection<IChangeset>();
        var dataLoadingOptions = new AsyncDataProviderOptions
        {
            FirstPageSize = 60, RegularPageSize = 30, FetchThreashold = 5
        };
        AsyncDataProvider = new AsyncDataProvider<IChangeset>(MasterChangesetList, dataLoadingOptions, OwnerWindow.Dispatcher, newDataArrivedCallback,
            DataFetchingStatusUpdatedDelegate, GetPagedProjectHistoryData);
    }

    /// <summary>
    /// Passes index 0 and false to the provider. If no provider exists, this does nothing.
    /// </summary>
    public void InitDataLoading()
    {
        AsyncDataProvider?.LastUsedIndex(0, false);
    }

    /// <summary>
    /// Receives whether a request is active. Repeating the current value raises no notification,
    /// because the setter ignores it.
    /// </summary>
    public void DataFetchingStatusUpdatedDelegate(bool requestActive)
    {
        IsProjectHistoryLoading = requestActive;
    }

    public AsyncDataProvider<IChangeset> AsyncDataProvider
    {
        get => _asyncDataProvider;
        set
        {
            if (Equals(_asyncDataProvider, value))
            {
                return;
            }

            _asyncDataProvider = value;
            RefreshProperty(nameof(AsyncDataProvider));
        }
    }
    private AsyncDataProvider<IChangeset> _asyncDataProvider;

    /// <summary>
    /// Invoked through the delegate given to the provider, so an override must return a whole page
    /// before returning.
    /// </summary>
    public abstract IPagedDataResponse<IChangeset> GetPagedProjectHistoryData(string continuationToken, string customaPagingContinuationCode, int skipCount, int pageSize);
    public abstract void UpdateChangesetCountsForProcessingResults(IDocumentWrapper doumnetWrapper, string projectCookie, ProcessingResult result);
    public abstract void SegregateChangeset(bool hasSelectedElementValidForHistory, IList<IChangeset> newChangesetList,
        out IEnumerable<IChangeset> newChangesetHistory_added,
        out IEnumerable<IChangeset> newChangesetHistory_modified,
        out IEnumerable<IChangeset> newChangesetHistory_deleted);
    public abstract List<IChangeset> GetGuardianCleanupAdjustedChangesets(IEnumerable<IChangeset> changesets);
    public abstract void ProcessNewChangesets(IDocumentWrapper doumnetWrapper, string projectCookie, IList<IChangeset> newChangesetList);
    public abstract Task<IList<IChangeset>> GetChangesetRelatedToElement(string projectCookie, List<IPropertyItem> interseptedEntities, IDocumentWrapper documentWrapper);
    public abstract void UpdateChangesetCounts(IDocumentWrapper doumnetWrapper, string projectCookie);
}

public class ProjectHistoryDataProvider : HistoryDataProviderBase
{
    public ProjectHistoryDataProvider(IPropertyExplorerViewModel vm, Window ownerWindow, AsyncDataProvider<IChangeset>.NewDataArrivedCallbackDelegate newDataArrivedCallback)
        : base(vm, ownerWindow, newDataArrivedCallback)
    {
    }

    /// <summary>
    /// Ignores hasSelectedElementValidForHistory. Each output is an independent deferred filter, so
    /// a changeset appears in every sequence whose type the helper reports, and the filters run
    /// only when enumerated. A null list yields three nulls.
    /// </summary>
    public override void SegregateChangeset(bool hasSelectedElementValidForHistory, IList<IChangeset> newChangesetList,
        out IEnumerable<IChangeset> newChangesetHistory_added, out IEnumerable<IChangeset> newChangesetHistory_modified,
        out IEnumerable<IChangeset> newChangesetHistory_deleted)
    {
        newChangesetHistory_added = newChangesetList?.Where(x => Soap.Analytics.AnalyticsStorageHelper.HasContentForChangeType(x, ChangeType.Added));
        newChangesetHistory_modified = newChangesetList?.Where(x => Soap.Analytics.AnalyticsStorageHelper.HasContentForChangeType(x, ChangeType.Modified));
        newChangesetHistory_deleted = newChangesetList?.Where(x => Soap.Analytics.AnalyticsStorageHelper.HasContentForChangeType(x, ChangeType.Deleted));
    }

    /// <summary>
    /// changesets must be non-null. Entries that are not ChangesetV2 reach the cache helper as
    /// null. The result is cast back to IChangeset, or is null if the helper returns null.
    /// </summary>
    public override List<IChangeset> GetGuardianCleanupAdjustedChangesets(IEnumerable<IChangeset> changesets) =>
        AnalyticsCaching.GetGuardianCleanupAdjustedChangesets_projectProperties((changesets.Select(x => x as ChangesetV2)))?.Select(x => (IChangeset)x)?.ToList();

    public override void ProcessNewChangesets(IDocumentWrapper doumnetWrapper, string projectCookie, IList<IChangeset> newChangesetList)
    {
        processNewChangesets(doumnetWrapper, projectCookie, newChangesetList);
    }

    /// <summary>
    /// Recounts each ChangesetV2 against the whole batch, rebuilding the batch as ChangesetV2 for
    /// every item. Other types appear as null in that batch and are not updated themselves.
    /// </summary>
    private static void processNewChangesets(IDocumentWrapper documentWrapper, string projectGuid, IList<IChangeset> newChangesetList)
    {
        if (newChangesetList != null)
            foreach (var newChangeType in newChangesetList)
            {
                (newChangeType as ChangesetV2)?.UpdateExistingElementCount(documentWrapper, projectGuid, 
                    newChangesetList.Select(x => x as ChangesetV2).ToList());
            }
    }

    /// <summary>
    /// Recounts only the master-list changesets where some change record matches some deleted item
    /// in result. Example: two changesets, one touching a deleted element, means only that one is
    /// processed. MasterChangesetList and result must be non-null.
    /// </summary>
    public override void UpdateChangesetCountsForProcessingResults(IDocumentWrapper doumnetWrapper, string projectCookie, ProcessingResult result)
    {

        var newChangesetList = new List<IChangeset>();
        foreach (var item in MasterChangesetList)
        {
            if (item.GetChangeRecords().Any(x => result.DeletedItems.Any(p => p.MatchesWithChangeRecord(x))))
            {
                newChangesetList.Add(item);
            }
        }
        processNewChangesets(doumnetWrapper, projectCookie, newChangesetList);
    }

    public override void UpdateChangesetCounts(IDocumentWrapper doumnetWrapper, string projectCookie)
    {
        // ToList makes a copy, so appending holder entries below leaves the bound collection
        // unchanged. OfType also drops null entries.
        List<IChangeset> newChangesetList = MasterChangesetList?.OfType<IChangeset>()?.ToList();
        if (newChangesetList == null)
        {
            newChangesetList = ChangesetHolderList?.OfType<IChangeset>().ToList();
        }
        else
        {
            newChangesetList.AddRange(ChangesetHolderList?.OfType<IChangeset>());
        }

        if (newChangesetList != null)
        {
            processNewChangesets(doumnetWrapper, projectCookie, newChangesetList);
        }
    }

    /// <summary>
    /// Blocks the calling thread until the project analytics page arrives, then wraps it. A null VM
    /// sends null for both the project cookie and the entity manager.
    /// </summary>
    public override IPagedDataResponse<IChangeset> GetPagedProjectHistoryData(string continuationToken, string customaPagingContinuationCode, int skipCount, int pageSize)
    {
        return PagedTokenResponseChangesetV2.Create(MelreNixAppHelper.Instance.GetProjectAnalyticsPagedAsync(VM?.ProjectCookie, VM?.DEM as Soap.NewDocLoader.DocumentLevel.RevitDocumentEntityManager, continuationToken, customaPagingContinuationCode, pageSize).ConfigureAwait(false).GetAwaiter().GetResult());
    }

    /// <summary>
    /// interseptedEntities must be non-null. Entities that yield no property identity are skipped,
    /// and the result is null if the service returns null.
    /// </summary>
    public override async Task<IList<IChangeset>> GetChangesetRelatedToElement(string projectCookie, List<IPropertyItem> interseptedEntities, IDocumentWrapper documentWrapper)
    {
        var requestOptions = new RequestOptionsGetChangesetData();
        requestOptions.ProjectGuid = projectCookie;
        requestOptions.PropertyIdentities = new List<PropertyIdentityInfo>();
        foreach (var prop in interseptedEntities)
        {
            var pIdentity = prop.GetPropertyIdentityForEntity();
            if (pIdentity != null)
            {
                var pInfo = PropertyIdentityInfo.Create(prop.GetElementOrCategoryUniqueId(), pIdentity);
                requestOptions.PropertyIdentities.Add(pInfo);
            }
        }
        var changesets = await MelreNixAppHelper.Instance.GetMatchingChangesetHistoryAsync(requestOptions).ConfigureAwait(false);
        return changesets?.Select(x => (IChangeset)x)?.ToList();

    }
}

public class CloudHistoryDataProvider : HistoryDataProviderBase
{
    public CloudHistoryDataProvider(IPropertyExplorerViewModel vm, Window ownerWindow, AsyncDataProvider<IChangeset>.NewDataArrivedCallbackDelegate newDataArrivedCallback)
        : base(vm, ownerWindow, newDataArrivedCallback)
    {
    }
    
    /// <summary>
    /// Merges the lists the same way as the project provider, but passes a null cookie, since the
    /// cloud ProcessNewChangesets override ignores it.
    /// </summary>
    public override void UpdateChangesetCounts(IDocumentWrapper doumnetWrapper, string projectCookie)
    {
        List<IChangeset> newChangesetList = MasterChangesetList?.OfType<IChangeset>()?.ToList();
        if (newChangesetList == null)
        {
            newChangesetList = ChangesetHolderList?.OfType<IChangeset>().ToList();
        }
        else
        {
            newChangesetList.AddRange(ChangesetHolderList?.OfType<IChangeset>());
        }

        if (newChangesetList != null)
        {
            ProcessNewChangesets(doumnetWrapper, null, newChangesetList);
        }
    }
    
    public override void ProcessNewChangesets(IDocumentWrapper doumnetWrapper, string projectCookie, IList<IChangeset> newChangesetList)
    {
        processNewChangesets(doumnetWrapper, newChangesetList);
    }
    /// <summary>
    /// Only CloudPropertyChangesetV2 entries are updated. Each one receives a fresh copy of the
    /// full batch, including entries of other types.
    /// </summary>
    private static void processNewChangesets(IDocumentWrapper doumnetWrapper, IList<IChangeset> newChangesetList)
    {
        if (newChangesetList != null)
            foreach (var newChangeType in newChangesetList)
            {
                (newChangeType as CloudPropertyChangesetV2)?.UpdateExistingElementCount(doumnetWrapper, newChangesetList?.ToList());
            }
    }

    public override void SegregateChangeset(bool hasSelectedElementValidForHistory, IList<IChangeset> newChangesetList, 
        out IEnumerable<IChangeset> newChangesetHistory_added,
        out IEnumerable<IChangeset> newChangesetHistory_modified,
        out IEnumerable<IChangeset> newChangesetHistory_deleted)
    {
        newChangesetHistory_added = newChangesetList?.Where(x => Soap.Analytics.AnalyticsStorageHelper.HasContentForChangeType(x, ChangeType.Added));
        newChangesetHistory_modified = newChangesetList?.Where(x => Soap.Analytics.AnalyticsStorageHelper.HasContentForChangeType(x, ChangeType.Modified));
        newChangesetHistory_deleted = newChangesetList?.Where(x => Soap.Analytics.AnalyticsStorageHelper.HasContentForChangeType(x, ChangeType.Deleted));
    }

    public override void UpdateChangesetCountsForProcessingResults(IDocumentWrapper doumnetWrapper, string projectCookie, ProcessingResult result)
    {
        var newChangesetList = new List<IChangeset>();
        foreach (var item in MasterChangesetList)
        {
            if (item.GetChangeRecords().Any(x => result.DeletedItems.Any(p => p.MatchesWithChangeRecord(x))))
            {
                newChangesetList.Add(item);
            }
        }
        processNewChangesets(doumnetWrapper, newChangesetList);
    }

    /// <summary>
    /// The workspace guid is null when the session has no workspace info. Null or empty cloud
    /// property ids are skipped. interseptedEntities must be non-null.
    /// </summary>
    public override async Task<IList<IChangeset>> GetChangesetRelatedToElement(string projectCookie, List<IPropertyItem> interseptedEntities, IDocumentWrapper documentWrapper)
    {
        var requestOptions = new RequestOptionsGetCloudChangesetData();
        requestOptions.WorkspaceGuid = Soap.Revit.Applications.RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid;
        requestOptions.CloudPropertyGuids = new List<string>();
        foreach (var prop in interseptedEntities)
        {
            var guid = prop.GetCloudPropertyUniqueId();
            if (!string.IsNullOrEmpty(guid))
                requestOptions.CloudPropertyGuids.Add(guid);
        }

        var changesets = await MelreNixAppHelper.Instance.GetMatchingCloudPropertyChangesetV2HistoryAsync(requestOptions).ConfigureAwait(false);
        return changesets?.Select(x => (IChangeset) x)?.ToList();
    }

    /// <summary>
    /// Mirrors the project variant: entries that are not CloudPropertyChangesetV2 reach the helper
    /// as null, and changesets must be non-null.
    /// </summary>
    public override List<IChangeset> GetGuardianCleanupAdjustedChangesets(IEnumerable<IChangeset> changesets) =>
        AnalyticsCaching.GetGuardianCleanupAdjustedChangesets_cloudProperties((changesets.Select(x => x as CloudPropertyChangesetV2)))?.Select(x => (IChangeset)x)?.ToList();

    /// <summary>
    /// Blocks until the cloud changeset page arrives, forwarding the continuation codes, page size
    /// and skip count.
    /// </summary>
    public override IPagedDataResponse<IChangeset> GetPagedProjectHistoryData(string continuationToken, string customaPagingContinuationCode, int skipCount, int pageSize)
    {
        return CustomPagedSearchResultCloudPropertyChangesetV2.Create(MelreNixAppHelper.Instance.GetCloudPropertyChangesetsPagedAsyncV2(continuationToken, customaPagingContinuationCode, pageSize, skipCount).ConfigureAwait(false).GetAwaiter().GetResult());
    }
}
