/*
 * Retries a failing action a bounded number of times, with async and blocking forms, logging each
 * failure and the wait before the next attempt. A call makes at most maxRetries + 1 attempts and
 * rethrows the last exception once they are used up. The second async overload wraps the first and
 * can return default(T) instead. All log lines of one call share a single OperationTracker entry,
 * created when none is passed in.
 */
#region References

using System;
using System.Threading.Tasks;
using Soap.Extensions;
#endregion

namespace Soap.Utils
{
    public static class ExecutionUtils
    {

        /// <summary>
        /// Example: with maxRetries 3, delayBetweenTries 100 and incrementalDelay true, it waits
        /// 100, 200 and 300 ms after the first three failures and rethrows the fourth. A zero or
        /// negative delay retries at once. A negative maxRetries rethrows on the first failure.
        /// </summary>
        public static async Task<T> RetryOnFailure<T>(Func<Task<T>> action, string actionCodeName, int maxRetries = 3, int delayBetweenTries = 0, bool incrementalDelay = false, OperationTracker operationTracker = null)
        {
            if (operationTracker == null)
            {
                operationTracker = OperationTracker.NewEntry();
            }
            int retries = 0;
            do
            {
                try
                {
                    return await action();
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() =>
                            $"RetryOnFailure(); Action {actionCodeName} failed; retries: {retries} / {maxRetries}; {ex.AllDetails()}",
                        () => operationTracker);
                    // retries counts retries already made, so this allows maxRetries further
                    // attempts after the first.
                    if (retries < maxRetries)
                    {
                        retries += 1;
                        var delay = incrementalDelay ? delayBetweenTries * retries : delayBetweenTries;
                        if (delay > 0)
                        {
                            DiagnosticLogging.Instance.LogIfEnabled(() =>
                                    $"RetryOnFailure(); Action {actionCodeName} failed; Will retry after delay of {delay}ms;",
                                () => operationTracker);
                            await Task.Delay(delay);
                        }
                        else
                        {
                            DiagnosticLogging.Instance.LogIfEnabled(() =>
                                    $"RetryOnFailure(); Action {actionCodeName} failed; No delay; retrying immediately;",
                                () => operationTracker);
                        }
                    }
                    else
                    {
                        // A bare throw keeps the original stack trace of the last failure.
                        throw;
                    }
                }
            }
            while (true);
        }

        /// <summary>
        /// With throwExceptionAtLast false, the final exception is swallowed and default(T) is
        /// returned, which is null for reference types. ConfigureAwait(false) lets the rest of this
        /// method run without returning to the caller's synchronization context.
        /// </summary>
        public static async Task<T> RetryOnFailure<T>(Func<Task<T>> action, string actionCodeName, int maxRetries = 3, int delayBetweenTries = 0, bool incrementalDelay = false, OperationTracker operationTracker = null, bool throwExceptionAtLast = true)
        {
            try
            {
                return await RetryOnFailure(action, actionCodeName, maxRetries, delayBetweenTries, incrementalDelay, operationTracker).ConfigureAwait(false);
            }
            catch (Exception)
            {
                if (throwExceptionAtLast) throw;
                return default;
            }
        }

        /// <summary>
        /// Blocking counterpart with the same attempt count and delay rule. Thread.Sleep holds the
        /// calling thread for each wait instead of awaiting.
        /// </summary>
        public static T RetryOnFailure<T>(Func<T> action, string actionCodeName, int maxRetries = 3, int delayBetweenTries = 0, bool incrementalDelay = false, OperationTracker operationTracker = null)
        {
            if (operationTracker == null)
            {
                operationTracker = OperationTracker.NewEntry();
            }
            int retries = 0;
            do
            {
                try
                {
                    return action();
                }
                catch (Exception ex)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() =>
                            $"RetryOnFailure(); Action {actionCodeName} failed; retries: {retries} / {maxRetries}; {ex.AllDetails()}",
                        () => operationTracker);
                    if (retries < maxRetries)
                    {
                        retries += 1;
                        var delay = incrementalDelay ? delayBetweenTries * retries : delayBetweenTries;
                        if (delay > 0)
                        {
                            DiagnosticLogging.Instance.LogIfEnabled(() =>
                                    $"RetryOnFailure(); Action {actionCodeName} failed; Will retry after delay of {delay}ms;",
                                () => operationTracker);
                            System.Threading.Thread.Sleep(delay);
                        }
                        else
                        {
                            DiagnosticLogging.Instance.LogIfEnabled(() =>
                                    $"RetryOnFailure(); Action {actionCodeName} failed; No delay; retrying immediately;",
                                () => operationTracker);
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            while (true);
        }


    }
}
