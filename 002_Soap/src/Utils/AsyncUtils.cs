/*
 * Extension helpers for running an async action over many items with bounded concurrency, either
 * in fixed-size batches or through a parallel loop with a pool limit, plus a helper that awaits a
 * task only when it has not already failed. The batch path counts the items, then takes one slice
 * at a time and blocks a thread-pool thread until every task in that slice completes before moving
 * to the next. The pool path lets Parallel.ForEach cap how many items run at once and blocks each
 * worker on its action.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.Utils
{
    public static class AsyncUtils
    {
        /// <summary>
        /// Batches run one after another, so at most batchSize actions are in flight; the source is
        /// enumerated once for the count and again for each slice.
        /// </summary>
        public static async Task ProcessInBatches<T>(this IEnumerable<T> itemsToProcess, Func<T, Task> asyncProcessAction, int batchSize = 8)
        {
            int totalItemsToProcess = itemsToProcess.Count();

            int takeCount = batchSize;

            // The loop runs count/size + 1 times: 20 items with size 8 give slices of 8, 8 and 4,
            // while 16 items give a third slice that is empty and ends the loop at the break.
            for (int maximumStep = 0; maximumStep <= (totalItemsToProcess / takeCount); maximumStep++)
            {
                var batch = itemsToProcess.Skip(takeCount * maximumStep).Take(takeCount);
                if (!batch.Any())
                {
                    break;
                }

                await Task.Factory
                    .StartNew(
                        () => ProcessBatch(batch, asyncProcessAction)
                        )
                    .ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Starts every action in the slice at once, then blocks until all finish; a failing action
        /// surfaces as an AggregateException from WaitAll.
        /// </summary>
        private static void ProcessBatch<T>(IEnumerable<T> batchItems, Func<T, Task> asyncProcessAction)
        {
            var tasks = batchItems
                        .Select(p => asyncProcessAction(p))
                        .ToList();

            foreach (Task task in tasks)
            {
                task.ConfigureAwait(false);
            }

            Task.WaitAll(tasks.ToArray());
        }

        public static void AwaitDepenentTask(Task dependentTask)
        {
            AwaitDepenentTaskAsync(dependentTask).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// A null, faulted or canceled task is skipped without throwing; only a task in another
        /// state is awaited, so a task that faults later still throws here.
        /// </summary>
        public static async Task AwaitDepenentTaskAsync(Task dependentTask)
        {
            if (dependentTask != null &&
                !dependentTask.IsFaulted &&
                !dependentTask.IsCanceled)
            {
                await dependentTask.ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Each loop body blocks until its action's task completes, so simultaneousRunCount bounds
        /// the number of actions running at the same time, not just the number started.
        /// </summary>
        public static ParallelLoopResult ProcessWithPoolSize<T>(IEnumerable<T> itemsToProcess, Func<T, Task> asyncProcessAction, int simultaneousRunCount)
        {
            ParallelOptions parallelOptions = new ParallelOptions()
            {
                MaxDegreeOfParallelism = simultaneousRunCount
            };

            return Parallel.ForEach(itemsToProcess, parallelOptions, x => InvokeAndAwait(asyncProcessAction, x));
        }

        private static void InvokeAndAwait<T>(Func<T, Task> asyncProcessAction, T payload)
        {
            asyncProcessAction(payload)
                .ConfigureAwait(false)
                .GetAwaiter()
                .GetResult();
        }
    }
}
