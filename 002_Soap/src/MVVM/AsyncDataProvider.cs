/*
 * Loads data page by page on demand. performance_FetchNextSet runs the GetDataAsync delegate on a
 * background task, keeps the paging state from each response, and hands the new items to
 * NewDataArrivedCallback on UIDispatcher. The continuation token, custom paging code and Skip/Top
 * from one response make up the next request, so fetches have to run one after another.
 * IsRequestInProgress and the status of fetchDataTask stop a second fetch from starting while one
 * is running. DataFetchingStatusUpdated gets true before each request and false after it.
 * FetchNextSet and LastUsedIndex start a fetch without waiting for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.MVVM
{
    /// <summary>
    /// T is the item type of a page. TargetList is only read, to pick the page size and to apply
    /// the fetch threshold; adding the items to it is left to NewDataArrivedCallback.
    /// </summary>
    public class AsyncDataProvider<T> where T : class
    {
        public delegate void DataFetchingStatusUpdatedDelegate(bool requestActive);

        public delegate IPagedDataResponse<T> GetDataAsyncDeletage(string continuationToken,
            string customaPagingContinuationCode, int skipCount, int pageSize);

        public delegate void NewDataArrivedCallbackDelegate(IEnumerable<T> newdata);

        /// <summary>
        /// Starts true and is recalculated from each non-null response. Once it is false,
        /// performance_FetchNextSet does nothing, and no member here sets it back to true.
        /// </summary>
        public bool HasMoreData { get; private set; } = true;
        private string lastReceivedContinuationToken { get; set; }
        private string lastReceivedCustomPagingContinuationCode { get; set; }
        private int lastTopCount { get; set; } = 0;
        /// <summary>
        /// Skip and Top of the last response. Their sum is the skip count of the next request; for
        /// example, Skip 40 and Top 20 ask for skip 60.
        /// </summary>
        private int lastSkipCount { get; set; } = 0;
        private Task<IPagedDataResponse<T>>? fetchDataTask { get; set; }
        public IEnumerable<T>? TargetList { get; set; }
        public AsyncDataProviderOptions Options { get; set; }
        public System.Windows.Threading.Dispatcher UIDispatcher { get; set; }
        public NewDataArrivedCallbackDelegate NewDataArrivedCallback { get; set; }
        public DataFetchingStatusUpdatedDelegate? DataFetchingStatusUpdated { get; set; }
        public GetDataAsyncDeletage GetDataAsync { get; set; }

        public AsyncDataProvider(IEnumerable<T>? targetList, AsyncDataProviderOptions options,
            System.Windows.Threading.Dispatcher uiDispatcher, NewDataArrivedCallbackDelegate newDataArrivedCallback,
            DataFetchingStatusUpdatedDelegate? dataFetchingStatusUpdated,
            GetDataAsyncDeletage getDataAsync)
        {
            this.TargetList = targetList;
            this.Options = options;
            this.UIDispatcher = uiDispatcher;
            this.NewDataArrivedCallback = newDataArrivedCallback;
            this.DataFetchingStatusUpdated = dataFetchingStatusUpdated;
            this.GetDataAsync = getDataAsync;
        }

        public bool FetchNextSet()
        {
            // The task is not awaited, so this returns true at once, whatever the fetch later
            // does.
            Task<bool> task = performance_FetchNextSet();
            task.ConfigureAwait(false);
            task.GetAwaiter();
            task.ContinueWith(t =>
            {
                // Reading Exception marks the fault as observed. The UI is then told that fetching
                // has stopped, because the faulted run never sent its own false status.
                _ = t.Exception;
                UIDispatcher.InvokeAsync(() => { DataFetchingStatusUpdated?.Invoke(false); });
            }, TaskContinuationOptions.OnlyOnFaulted);
            return true;
        }

        private bool IsRequestInProgress { get; set; }

        public async Task<bool> performance_FetchNextSet()
        {
            // A fetch starts only while more data is expected, no request is flagged as running,
            // and the previous task is absent or has finished.
            if (this.HasMoreData && !(IsRequestInProgress) && (fetchDataTask == null || fetchDataTask.Status ==
                TaskStatus.RanToCompletion || fetchDataTask.Status == TaskStatus.Created ||
                fetchDataTask.Status == TaskStatus.Canceled || fetchDataTask.Status == TaskStatus.Faulted))
            {
                if (!IsRequestInProgress)
                {
                    IsRequestInProgress = true;

                    try
                    {
                        //Make UI aware that request is happening and it might take a while
                        await UIDispatcher.InvokeAsync(() => { DataFetchingStatusUpdated?.Invoke(true); });

                        int pageSize = 0;

                        // A null or empty TargetList gets FirstPageSize; every later page gets
                        // RegularPageSize.
                        pageSize = ((this.TargetList ?? []).Any())
                            ? this.Options.RegularPageSize
                            : this.Options.FirstPageSize;

                        //Fetch new data async
                        fetchDataTask = InvokeGetData(lastReceivedContinuationToken,
                            lastReceivedCustomPagingContinuationCode, (lastSkipCount + lastTopCount), pageSize);

                        IPagedDataResponse<T>? response = await fetchDataTask;

                        // A null response leaves all paging values and HasMoreData unchanged, so
                        // the next call asks for the same page again.
                        if (response == null)
                        {
                            await UIDispatcher.InvokeAsync(() =>
                            {
                                //Make UI aware that request is done
                                if (DataFetchingStatusUpdated is not null)
                                    DataFetchingStatusUpdated(false);
                            });

                            return false;
                        }

                        //Save the current continuation token
                        lastReceivedContinuationToken = response.ContinuationToken;
                        lastReceivedCustomPagingContinuationCode = response.CustomaPagingContinuationCode;
                        lastSkipCount = response.Skip;
                        lastTopCount = response.Top;

                        //Request the actual data list
                        IList<T> dataList = response.GetDataList();


                        if (Options.UseSkipTop)
                        {
                            if (response.TotalRecordCount != null)
                            {
                                // For example, Skip 40 with 20 items gives 60 collected; against a
                                // TotalRecordCount of 60 there is no more data, but against 100
                                // there is.
                                long collectedRecordCount = lastSkipCount + (dataList?.Count ?? 0);

                                HasMoreData = !(collectedRecordCount == response.TotalRecordCount.GetValueOrDefault());
                            }
                            else
                                HasMoreData = ((dataList?.Count) ?? 0) > 0;
                        }
                        else
                        {
                            // Without skip/top paging, more data is expected as long as the
                            // response carries a non-empty token or custom code.
                            HasMoreData = (!string.IsNullOrEmpty(response.ContinuationToken) ||
                                           !string.IsNullOrEmpty(response.CustomaPagingContinuationCode));
                        }

                        // Cleared before the callback runs, so a fetch started from
                        // NewDataArrivedCallback or from the status handler passes the guard and
                        // is not dropped.
                        IsRequestInProgress = false;

                        //Make UI aware that request is done
                        await UIDispatcher.InvokeAsync(() =>
                        {
                            //Merge new data with existing list
                            if (NewDataArrivedCallback is not null) NewDataArrivedCallback(dataList);

                            //Make UI aware that request is done
                            if (DataFetchingStatusUpdated is not null)
                                DataFetchingStatusUpdated(false);
                        });
                    }
                    finally
                    {
                        // Also runs on the null-response return and on exceptions. An exception
                        // still reaches the caller, and there FetchNextSet's continuation sends
                        // the false status.
                        IsRequestInProgress = false;
                    }
                }
            }

            return true;
        }

        private async Task<IPagedDataResponse<T>?> InvokeGetData(string continuationToken,
            string customaPagingContinuationCode, int skipCount, int pageSize)
        {
            IPagedDataResponse<T> result = null;
            // StartNew runs the delegate on a thread-pool thread, so a blocking GetDataAsync does
            // not hold up the thread that awaits here. The closure captures the result.
            await Task.Factory.StartNew(() =>
            {
                result = GetDataAsync(continuationToken, customaPagingContinuationCode, skipCount, pageSize);
            });
            return result;
        }

        public bool LastUsedIndex(int index, bool forceFetch)
        {
            // With 100 items and a threshold of 10, index 91 triggers a fetch and index 90 does
            // not. The return is true even when the guard then skips the fetch.
            if (forceFetch || index > TargetList.Count() - Options.FetchThreashold)
            {
                FetchNextSet();
                return true;
            }

            return false;
        }
    }
}
