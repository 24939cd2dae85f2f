/*
 * Keeps a process-wide estimate of how far the local clock is ahead of a reference time, stored as
 * LocalOffset (local minus reference), and uses it to convert times between local and corrected
 * forms. Calibration first polls five public NTP servers repeatedly under a time limit, averaging
 * every reading until at least four agree with a standard deviation of at most two seconds. If
 * that fails or times out, it falls back to five concurrent readings of the application server's
 * time. If those are not high confidence, it schedules another NTP attempt with a longer limit. A
 * Windows system time change triggers recalibration when the license check passes.
 */
using Microsoft.Win32;
using Soap.Extensions;
using Soap.Helpers;
using Soap.Mapping;
using Soap.Revit.Applications;
using Soap.SyncTrafficManager.Managers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Yort.Ntp;

namespace Soap.Utils
{
    /*Client side code*/

    internal class LocalClock
    {
        /// <summary>
        /// Single shared instance created on first access; its constructor subscribes to system
        /// time changes, so the subscription lasts from first use until Dispose.
        /// </summary>
        public static LocalClock Instance => _instance.Value;
        private static readonly Lazy<LocalClock> _instance = new(() => new LocalClock());

        /// <summary>
        /// Guards perform_CustomCalibration so that a call arriving while one is running returns at
        /// once; it is checked and set without a lock.
        /// </summary>
        private bool calibrationInProgress = false;

        /// <summary>
        /// Local minus reference time, positive when the local clock is ahead. It stays zero until
        /// a calibration sets it, and custom calibration resets it to zero when it gets no reading.
        /// </summary>
        public TimeSpan LocalOffset { get; private set; } = TimeSpan.Zero;

        private LocalClock()
        {
            SystemEvents.TimeChanged += SystemEvents_TimeChanged;
        }

        /// <summary>
        /// Creates the NTP clients under a lock on this instance and queues CalibrateAsync on the
        /// thread pool, returning before any calibration runs; the lock covers only this setup.
        /// </summary>
        public void Calibrate(OperationTracker ot)
        {
            lock (this)
            {
                initNTPClients();
                Task.Run(() => CalibrateAsync(ot));
            }
        }

        /// <summary>
        /// Starts a task and awaits nothing, so the returned task completes almost at once and
        /// callers cannot await the calibration outcome.
        /// </summary>
        public async Task CalibrateAsync(OperationTracker ot)
        {
            Task.Factory.StartNew(() =>
            {
                // Repeated here so the clients exist even when this method is called directly
                // rather than through Calibrate.
                initNTPClients();
                perform_CalibrationUsingNTP2WithTimeout(ot).ContinueWith(t =>
                {
                    // A faulted task or a false result (timeout or caught exception) sends control
                    // to the custom fallback; the short-circuit means GetResult is only read for a
                    // non-faulted task.
                    if (t.IsFaulted || !t.GetAwaiter().GetResult())
                    {
                        ClientSyncManager.Instance.AddLog(ot, "CLOCK", $"calibrationUsingNTPWithTimeout failed/timed-out, LocalOffset: {LocalOffset}; PC: {DateTime.Now} / {DateTime.UtcNow}");
                        // The fallback is not awaited; it runs on its own and its result is not
                        // observed here.
                        perform_CustomCalibration(ot.Forward()).ConfigureAwait(false);
                    }
                    else
                    {
                        ClientSyncManager.Instance.AddLog(ot, "CLOCK", $"Calibration using NTP2 done..  SETTING LocalOffset: {LocalOffset}; PC: {DateTime.Now} / {DateTime.UtcNow}");
                    }
                }).ConfigureAwait(false);
            }
            );
        }

#pragma warning disable S3604 // Member initializer values should not be redundant
        /// <summary>
        /// Source for the most recent NTP attempt; each new attempt cancels the previous token
        /// first, so an older loop stops at its next check.
        /// </summary>
        private CancellationTokenSource? Calibration2CancellationToken { get; set; } = null;
#pragma warning restore S3604 // Member initializer values should not be redundant

        /// <summary>
        /// Races the NTP loop against a delay of the same length; the loop also derives its
        /// per-server limit from this value, e.g. 10000 ms gives 2000 ms per server.
        /// </summary>
        private async Task<bool> perform_CalibrationUsingNTP2WithTimeout(OperationTracker ot, Int32 timeout = 10000)
        {
            try
            {
                Calibration2CancellationToken?.Cancel();
                Calibration2CancellationToken = new CancellationTokenSource();

                Task<bool> taskCalibrate = Task.Run(() =>
                               {
                                   return perform_CalibrationUsingNTP2(ot, Calibration2CancellationToken.Token, timeout);
                               });

                Task taskWait = Task.Delay(timeout);
                // Finishing before the delay counts as success; the loop's own bool result is not
                // inspected.
                if (await Task.WhenAny(taskCalibrate, taskWait).ConfigureAwait(false) == taskCalibrate)
                {
                    return true;
                }
                // On timeout the loop is cancelled and stops at its next check between server
                // queries; its task is left running unawaited.
                Calibration2CancellationToken.Cancel(true);

                DiagnosticLogging.Instance.LogIfEnabled(() => $"perform_CalibrationUsingNTPWithTimeout - perform_CalibrationUsingNTP2 timeout after {timeout}", () => ot);
                return false;
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exception - " + ex.AllDetails(), () => ot);
            }
            return false;
        }

#pragma warning disable S3604 // Member initializer values should not be redundant
        /// <summary>
        /// Clients are created once by initNTPClients and reused across calibrations; they are null
        /// until then, which is why the loop dereferences them with the null-forgiving operator.
        /// </summary>
        private NtpClient? ntpGoogle { get; set; } = null;

        private NtpClient? ntpFacebook { get; set; } = null;

        private NtpClient? ntpWindows { get; set; } = null;

        private NtpClient? ntpApple { get; set; } = null;

        private NtpClient? ntpApple2 { get; set; } = null;
#pragma warning restore S3604 // Member initializer values should not be redundant

        /// <summary>
        /// Creates each client only if it is still null, so repeated calls keep the existing
        /// instances.
        /// </summary>
        private void initNTPClients()
        {
            ntpGoogle = ntpGoogle ?? new NtpClient("time.google.com");
            ntpFacebook = ntpFacebook ?? new NtpClient("time1.facebook.com");
            ntpWindows = ntpWindows ?? new NtpClient("time.windows.com");
            ntpApple = ntpApple ?? new NtpClient("time.apple.com");
            ntpApple2 = ntpApple2 ?? new NtpClient("time.euro.apple.com");
        }

        /// <summary>
        /// Accumulates every successful reading across passes and repeats until the whole history
        /// is high confidence. Cancellation is the only early exit and returns false; otherwise
        /// LocalOffset becomes the mean of all readings.
        /// </summary>
        private bool perform_CalibrationUsingNTP2(OperationTracker ot, CancellationToken cancellationToken, Int32 timeout = 2000)
        {
            Stopwatch sw = Stopwatch.StartNew();

            bool highConfidenceValues = false;
            TimeSpan? localOffsetNTPRounded = null;
            Int32 loopCount = 0;
            List<TimeSpan> loopReadings = new List<TimeSpan>();

            do
            {
                // Servers are queried one after another, each limited to a fifth of timeout, so a
                // pass takes roughly timeout at most; cancellation is checked only between
                // queries.
                TimeSpan? t1 = poq(ntpGoogle!, timeout / 5);
                if (cancellationToken.IsCancellationRequested) { return false; }
                TimeSpan? t3 = poq(ntpWindows!, timeout / 5);
                if (cancellationToken.IsCancellationRequested) { return false; }
                TimeSpan? t2 = poq(ntpFacebook!, timeout / 5);
                if (cancellationToken.IsCancellationRequested) { return false; }
                TimeSpan? t4 = poq(ntpApple!, timeout / 5);
                if (cancellationToken.IsCancellationRequested) { return false; }
                TimeSpan? t5 = poq(ntpApple2!, timeout / 5);

                // Failed or timed-out queries come back null and are dropped.
                List<TimeSpan?> times = ListUtils.New(t1, t2, t3, t4, t5).Where(x => x != null).ToList();

                if (times.Any())
                {
                    times.ForEach(x =>
                    {
                        loopReadings.Add(x!.Value);
                    });
                    // Confidence is judged on all readings so far, not just this pass. For
                    // example, two readings from the first pass and two from the second make four,
                    // enough to pass if their spread is small.
                    highConfidenceValues = isReadingHighConfidence(loopReadings.Select(x => x.TotalSeconds).ToList());
                    // Mean of all accumulated readings in milliseconds, e.g. 1.0 s, 1.2 s, 0.8 s
                    // and 1.0 s give 1.0 s.
                    localOffsetNTPRounded = TimeSpan.FromMilliseconds(loopReadings.Average(x => x.TotalMilliseconds));

                    string allTimes = $"{t1}, {t2}, {t3}, {t4}, {t5}";
                    DiagnosticLogging.Instance.LogIfEnabled(() => $"perform_CalibrationUsingNTP2 - {sw.Elapsed.TotalMilliseconds} ms, highConfidenceValues: {highConfidenceValues}, Values: {allTimes}", () => ot);
                }
                ++loopCount;
            } while (!highConfidenceValues);

            sw.Stop();

            // The loop only exits here with high confidence, so this branch mainly catches a
            // cancellation that arrived after the last in-loop check.
            if (highConfidenceValues && !cancellationToken.IsCancellationRequested && localOffsetNTPRounded != null)
            {
                LocalOffset = localOffsetNTPRounded.Value;
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Calibration using NTP2 done. tt: {sw.Elapsed.TotalMilliseconds} ms; loopCount: {loopCount} SETTING LocalOffset: {LocalOffset}; PC: {DateTime.Now} / {DateTime.UtcNow}", () => ot);
            }
            else
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"exiting perform_CalibrationUsingNTP2 without setting. {sw.Elapsed.TotalMilliseconds} ms; loopCount: {loopCount} SETTING LocalOffset: {LocalOffset}; PC: {DateTime.Now} / {DateTime.UtcNow}", () => ot);
            }

            // True is returned on both branches.
            return true;
        }

        /// <summary>
        /// Runs on the system events thread; every exception is swallowed, so a failure never
        /// propagates into event dispatch.
        /// </summary>
        private void SystemEvents_TimeChanged(object? sender, EventArgs e)
        {
            try
            {
                OperationTracker ot = OperationTracker.NewEntry();

                // Without an authorized license the change is only logged and no calibration
                // starts.
                if (!SoapApplication.LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(SystemEvents_TimeChanged) + "()", ot);
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(() => nameof(SystemEvents_TimeChanged), () => ot);

                Calibrate(ot.Forward());
            }
            catch { };
        }

        /// <summary>
        /// Fallback that measures the offset against the application server. It takes five
        /// concurrent readings and averages the successful ones into LocalOffset. When confidence
        /// is low, it schedules a second NTP attempt after one second, with a 15 s limit, or 100 s
        /// when there were no readings at all.
        /// </summary>
        private async Task perform_CustomCalibration(OperationTracker ot)
        {
            if (calibrationInProgress)
            {
                return;
            }
            // Set before the first await, so a second call started while this one is pending sees
            // the flag and returns.
            calibrationInProgress = true;

            // Lets callers pass null and still get a tracker for logging.
            ot = ot ?? OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => "Starting LocalClock Calibration", () => ot);

            try
            {
                {
                    try
                    {
                        List<Task<LocalServerClockPair?>> tasks = new List<Task<LocalServerClockPair?>>();
                        for (Int32 i = 0; i < 5; i++)
                        {
                            // Not awaited individually, so all five requests run at once; each one
                            // retries on its own after exceptions.
                            var t = takeReading(0, ot.Forward());
                            tasks.Add(t);
                        }
                        await Task.WhenAll(tasks).ConfigureAwait(false);
                        // Results are read only after WhenAll, so GetResult does not block here.
                        List<LocalServerClockPair?> localServerPairs = tasks.Select(x => x.GetAwaiter().GetResult()).WhereNN().ToList();
                                               
                        // Computed before averaging. Fewer than four readings, or a spread over 2
                        // s, triggers the later NTP retry.
                        bool highConfidence = isReadingHighConfidence(localServerPairs);

                        Int32 preferredNTPSecondTryTimeout = 15000;

                        if (localServerPairs != null && localServerPairs.Any())
                        {
                            List<LocalServerClockPair> validOnes = localServerPairs.ToList();
                            // Each offset is local minus server, e.g. 300, 320 and 280 ms average
                            // to 300 ms.
                            double avgMS = validOnes.Average(x => x.GetOffset().TotalMilliseconds);
                            LocalOffset = TimeSpan.FromMilliseconds(avgMS);
                            DiagnosticLogging.Instance.LogIfEnabled(() => $"Custom Calibration done. LocalOffset: {LocalOffset}, readings: {validOnes.Count()}; PC: {DateTime.Now} / {DateTime.UtcNow}", () => ot);
                        }
                        else
                        {
                            // With no readings the conversions become identity until a later
                            // calibration sets an offset.
                            LocalOffset = TimeSpan.Zero;
                            preferredNTPSecondTryTimeout = 100000;
                            DiagnosticLogging.Instance.LogIfEnabled(() => $"Custom Calibration done, no reading. SETTING LocalOffset: {LocalOffset}; scoreHigh: {highConfidence}", () => ot);
                        }

                        if (!highConfidence)
                        {
                            // Fire-and-forget; this method returns and its finally clears the flag
                            // before the retry starts.
                            Task.Factory.StartNew(async () =>
                            {
                                await Task.Delay(1000).ConfigureAwait(false);
                                await perform_CalibrationUsingNTP2WithTimeout(ot.Forward(), preferredNTPSecondTryTimeout).ConfigureAwait(false);
                            });
                        }

                        return;
                    }
                    catch (Exception ex)
                    {
                        DiagnosticLogging.Instance.LogIfEnabled(() => "Exception - " + ex.AllDetails(), () => ot);
                        return;
                    }
                }
            }
            finally
            {
                // Cleared on every path, including exceptions, so later calls are not blocked.
                calibrationInProgress = false;
            }
        }

        /// <summary>
        /// Converts each pair's offset to seconds and applies the same rule as the overload below.
        /// </summary>
        private bool isReadingHighConfidence(List<LocalServerClockPair> readings)
        {
            return isReadingHighConfidence(readings.Select(x => x.GetOffset().TotalSeconds).ToList());
        }

        /// <summary>
        /// Needs at least four readings and a standard deviation of at most 2 seconds; three
        /// readings always fail, however close together they are.
        /// </summary>
        private bool isReadingHighConfidence(List<Double> readingsInNumberOfSeconds)
        {
            if (readingsInNumberOfSeconds.Count < 4)
            {
                return false;
            }
            if (MathUtils.StandardDeviation(readingsInNumberOfSeconds) > 2)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends one NTP request and blocks for up to reqTimeout ms. It returns local UTC now minus
        /// the NTP time, with the same sign as LocalOffset, or null on timeout, fault or empty
        /// result; a timed-out request is left running.
        /// </summary>
        internal static TimeSpan? poq(NtpClient client, Int32 reqTimeout = 500)
        {
            /*
            NTP http://en.wikipedia.org/wiki/Network_Time_Protocol
            Google Time servers time.google.com 	http://www.google.com/support/accounts/bin/answer.py?answer=190191
            Facebook Time servers 		time1.facebook.com, time2.facebook.com, time3.facebook.com, time4.facebook.com, time5.facebook.com 	https://www.facebook.com/note.php?note_id=10150396452778920
            Microsoft Time servers		time.microsoft.com 	http://support.microsoft.com/kb/262680
            Apple Time servers 		time.euro.apple.com, time.apple.com 	http://www.manpagez.com/man/8/sntp/
            */

            Task<RequestTimeResult?> getActionTask = client.RequestTimeAsync();
            Task timeoutTask = Task.Delay(reqTimeout);

            // Blocks the calling thread; the WhenAny result is ignored and the request task's
            // status is checked instead.
            Task.WhenAny(getActionTask, timeoutTask).ConfigureAwait(false).GetAwaiter().GetResult();
            if (getActionTask.Status == TaskStatus.RanToCompletion)
            {
                var result = getActionTask?.Result;
                if (result != null)
                {
                    TimeSpan? localOffsetNTP = DateTime.UtcNow - result.Value.NtpTime;
                    return localOffsetNTP;
                }
            }

            return null;
        }

        /// <summary>
        /// One paired observation; GetOffset has the same sign convention as LocalOffset.
        /// </summary>
        public class LocalServerClockPair
        {
            public DateTime LocalUtcTime { get; set; }
            public DateTime ServerUtcTime { get; set; }
            public TimeSpan GetOffset()
            {
                return LocalUtcTime - ServerUtcTime;
            }
        }

        /// <summary>
        /// returns OffSet as Local - server.... thus
        /// - hence when you do
        /// localNow - LocalOffset == serverNow
        /// </summary>
        /// <returns></returns>
        private async Task<LocalServerClockPair?> takeReading(Int32 attemptCount, OperationTracker ot)
        {
            // Offline, a null server time or a round trip over 2 s return null without retry. Only
            // exceptions retry, with attemptCount running from 0 up to 5, so there are at most six
            // attempts.
            bool failed = false;
            try
            {
                if (!InternetConnection.IsConnectedToInternet())
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "takeReading() - no internet, skipping the call", () => ot);
                    return null;
                }

                DateTime localTimeT0 = DateTime.UtcNow;
                DateTime? serverAdjusctedForLocal0 = await MelreNixAppHelper.Instance.GetServerUTCTimeAsync().ConfigureAwait(false);
                DateTime localTimeT1 = DateTime.UtcNow;

                if (serverAdjusctedForLocal0 != null)
                {
                    TimeSpan timeTaken = localTimeT1 - localTimeT0;
                    // Slow round trips are discarded because the midpoint estimate below can be
                    // off by up to half the trip.
                    if (timeTaken.TotalSeconds > 2)
                    {
                        DiagnosticLogging.Instance.LogIfEnabled(() => $"takeReading() - time taken is more than 2 seconds, skipping the results. Time taken: {timeTaken.TotalSeconds}", () => ot);
                        return null;
                    }
                    // Pairs the server time with the midpoint of the call, e.g. T0 12:00:00.000
                    // and T1 12:00:00.400 give 12:00:00.200.
                    DateTime localTimeAdjustedForServer0Call = localTimeT0 + TimeSpan.FromMilliseconds(timeTaken.TotalMilliseconds / 2);
                    return new LocalServerClockPair { LocalUtcTime = localTimeAdjustedForServer0Call, ServerUtcTime = serverAdjusctedForLocal0.Value };
                }
            }
            catch
            {
                failed = true;
            }

            if (failed && attemptCount < 5)
            {
                return await takeReading(attemptCount + 1, ot.Forward()).ConfigureAwait(false);
            }
            return null;
        }

        /// <summary>
        /// For example, with LocalOffset at +5 s, local 10:00:05 maps to server 10:00:00, marked
        /// Utc.
        /// </summary>
        public DateTime AdjustLocalTimeForServer(DateTime localUTC)
        {
            // ServerTime + localOffset == Local; hence ServerTime = Local - localOffset
            return DateTime.SpecifyKind(localUTC - LocalOffset, DateTimeKind.Utc);
        }

        /// <summary>
        /// Inverse of AdjustLocalTimeForServer, e.g. server 10:00:00 with +5 s gives 10:00:05.
        /// </summary>
        public DateTime AdjustServerTimeForLocal(DateTime serverUTC)
        {
            // ServerTime + localOffset == Local
            return DateTime.SpecifyKind(serverUTC + LocalOffset, DateTimeKind.Utc);
        }

        /// <summary>
        /// Current local UTC corrected by the offset into the reference clock's time.
        /// </summary>
        public DateTime GetAdjustedUtcNow()
        {
            return AdjustLocalTimeForServer(DateTime.UtcNow);
        }

        /// <summary>
        /// Local wall-clock time with its kind cleared to Unspecified and no offset applied.
        /// </summary>
        public DateTime GetUnspecifiedNow()
        {
            return new DateTime(DateTime.Now.Ticks, DateTimeKind.Unspecified);
        }

        public DateTime GetLocalCorrectedTime(DateTime localIncorrectTime)
        {
            // Subtracts the offset from a local time and marks the result Local.
            return DateTime.SpecifyKind(localIncorrectTime - LocalOffset, DateTimeKind.Local);
        }

        /// <summary>
        /// Used to get time on the local machine which is normally wrong... you have the correct time during training when using SYNC+
        /// </summary>
        /// <param name="localCorrectTime"></param>
        /// <returns></returns>
        public DateTime GetLocalInCorrectedTime(DateTime localCorrectTime)
        {
            // Adds the offset, the inverse of GetLocalCorrectedTime, and marks the result
            // Local.
            return DateTime.SpecifyKind(localCorrectTime + LocalOffset, DateTimeKind.Local);
        }

        /// <summary>
        /// Only unsubscribes from time changes. Because this is the shared instance, later system
        /// time changes no longer trigger recalibration.
        /// </summary>
        public void Dispose()
        {
            SystemEvents.TimeChanged -= SystemEvents_TimeChanged;
        }
    }
}
