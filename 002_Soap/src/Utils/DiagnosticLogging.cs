/*
 * Writes timestamped diagnostic lines to a per-session log under the LocalLow Guardian\Diagnostics
 * folder, but only while logging is enabled. DiagnosticLogging is a lazily created singleton:
 * SetEnabled changes the flag and saves it to the user profile, and enabling it creates a
 * timestamped log file with a header of Revit, license and clock details. Every logging call goes
 * through formatLine, which adds UTC and local times and an operation id, and then through
 * logLineToFile. By default that hands the line to LimitedLogWriter, which splits output into
 * numbered part files and deletes the oldest ones. OperationTracker supplies the short id that
 * ties the lines of one operation together.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Soap.Extensions;
using System.IO;
using System.Xml.Serialization;
using Soap.License;
using Soap.Revit.Applications;
using Soap.License.Login;
using Microsoft.VisualBasic.FileIO;

namespace Soap.Utils
{
    /// <summary>
    /// This is a helper class for logging useful information when needed.
    /// All logs will be written to the given 'logFilePath'
    /// Currently it will simply log when certain processes are invoked, but can be expanded to log even more information.
    /// This class can possibly be used to handle different log levels like Info, Error, Debug, Verbose.
    /// Used handled for logging exceptions, misalignment info, and operation info.
    /// </summary>
    public class DiagnosticLogging
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the first access creates the single
        /// shared object.
        /// </summary>
        private static DiagnosticLogging _instance;
        /// <summary>
        /// Starts false, so nothing is written until SetEnabled(true) or EnableOnStartup runs.
        /// </summary>
        private bool isEnabled = false;

        /// <summary>
        /// Reads the saved user-profile flag that SetEnabled writes, so a session that was enabled
        /// before is enabled again by EnableOnStartup.
        /// </summary>
        public static bool ENABLED_ON_STARTUP => UserProfileSetting.Instance.IsGuardianDiagnosticsEnabled;

        public static DiagnosticLogging Instance => _instance ?? (_instance = new DiagnosticLogging());

        public bool IsEnabled
        {
            get { return isEnabled; }
            // The flag is assigned before handleEnabledValueChange runs; in the other order
            // LogHeader would still see false and skip the header of a new file. Only SetEnabled
            // sets it.
            private set
            {
                isEnabled = value;
                handleEnabledValueChange();
            }
        }

        /// <summary>
        /// Lines per part file before LimitedLogWriter starts a new part; when null, every line is
        /// appended to the single timestamped file instead.
        /// </summary>
        public int? LimitLogs = 100_000; // this will limit the log file size and split it into smaller files

        /// <summary>
        /// Splits output into '&lt;name&gt;_PartN.log' files beside the base log path, numbering
        /// parts from 0 and keeping only the newest few.
        /// </summary>
        public class LimitedLogWriter
        {
            private string logFileFullPath;
            private string logDirectory;
            private int? limit;
            /// <summary>
            /// Number of the next part to create; it is post-incremented, so the first part is
            /// Part0.
            /// </summary>
            private int currentCount;

            private LimitedLogFilePart CurrentFilePart { get; set; }

            public class LimitedLogFilePart
            {
                public int PartNumber { get; private set; }
                private string logDirectory { get; set; }
                public int LinesLogged { get; private set; }
                private string currentlogFileFullPath { get; set; }

                /// <summary>
                /// Builds a part for the given number. With createFile false it only works out the
                /// path, which DeleteOlder relies on; with true, File.Create makes an empty file
                /// and truncates any existing one of that name.
                /// </summary>
                public static LimitedLogFilePart Create(string regularLogPath, int partNumber, bool createFile)
                {
                    LimitedLogFilePart limitedLogFilePart = new LimitedLogFilePart();
                    limitedLogFilePart.PartNumber = partNumber;

                    var fileName = Path.GetFileNameWithoutExtension(regularLogPath);

                    limitedLogFilePart.logDirectory = new FileInfo(regularLogPath).Directory.FullName;
                    // Example: base 'X\session.log' and part 3 give 'X\session_Part3.log'.
                    limitedLogFilePart.currentlogFileFullPath = Path.Combine(limitedLogFilePart.logDirectory, getFilePartName(fileName, partNumber, "log"));

                    if (createFile) using (File.Create(limitedLogFilePart.currentlogFileFullPath)) { }

                    return limitedLogFilePart;
                }
                private static string getFilePartName(string fileName, int count, string extension)
                {
                    return $"{fileName}_Part{count}.{extension}";
                }

                /// <summary>
                /// Each call opens the file, appends one line, and counts that line toward the
                /// limit.
                /// </summary>
                public void LogLine(String logLine)
                {
                    File.AppendAllText(currentlogFileFullPath, logLine + Environment.NewLine);
                    LinesLogged++;
                }

                public string getCurrentFilePath()
                {
                    return currentlogFileFullPath;
                }

                /// <summary>
                /// Any error is swallowed so that cleanup never interrupts logging.
                /// </summary>
                private void Delete()
                {
                    try
                    {
                        if (File.Exists(currentlogFileFullPath))
                            File.Delete(currentlogFileFullPath);
                    }
                    catch { }
                }

                /// <summary>
                /// Deletes parts 0 through currentCount-5. Example: with current part 6 the loop
                /// runs for i = 0 and 1, leaving parts 2 to 6, which are the current part and the
                /// four before it. Below part 5 nothing is deleted.
                /// </summary>
                internal static void DeleteOlder(string regularLogPath, int currentCount)
                {
                    for (int i = 0; i < currentCount - 4; i++)
                    {
                        var part = LimitedLogFilePart.Create(regularLogPath, i, false);
                        part.Delete();
                    }
                }
            }

            /// <summary>
            /// Serialises the creation of a new part and the increment of currentCount.
            /// </summary>
            private SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1);

            public LimitedLogWriter(string logFileFullPath, int limit)
            {
                this.logFileFullPath = logFileFullPath;
                this.logDirectory = new FileInfo(logFileFullPath).Directory.FullName;
                this.limit = limit;
            }

            public void LogLine(string logLine)
            {
                // A new part starts on the first line, or once the current part holds more than
                // limit lines, so a part can reach limit + 1 lines. With limit 100000, the
                // 100002nd call opens the next part.
                if (CurrentFilePart == null || CurrentFilePart.LinesLogged > limit)
                {
                    semaphoreSlim.Wait();
                    try
                    {
                        CurrentFilePart = LimitedLogFilePart.Create(logFileFullPath, currentCount++, true);
                    }
                    finally
                    {
                        semaphoreSlim.Release();
                    }

                    // Runs after the new part exists and trims older parts outside the semaphore.
                    LimitedLogFilePart.DeleteOlder(logFileFullPath, CurrentFilePart.PartNumber);
                }
                CurrentFilePart.LogLine(logLine);
            }

            /// <summary>
            /// Null until the first line has been written.
            /// </summary>
            public string getCurrentLogFilePath()
            {
                return CurrentFilePart?.getCurrentFilePath();
            }
        }

        /// <summary>
        /// Disabling leaves the path and files as they are; only enabling prepares a file.
        /// </summary>
        private void handleEnabledValueChange()
        {
            if (IsEnabled)
                ensureFile();
        }

        /// <summary>
        /// Created lazily by logLineToFile for the current logFilePath. Reset clears it, so the
        /// next line starts Part0 beside the new session file.
        /// </summary>
        LimitedLogWriter limitedLogWriter { get; set; }


        private string logFilePath { get; set; }
        /// <summary>
        /// Returns early once a path exists, so re-enabling continues the same session's log; Reset
        /// clears the path to force a new file.
        /// </summary>
        private void ensureFile()
        {
            if (logFilePath != null)
                return;

            string logFolder = Path.Combine(GetLocalLowFolderPath(), "Guardian", "Diagnostics");
            // Underscores stand in for colons, which Windows file names can't contain.
            string fileName = DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss");
            this.logFilePath = Path.Combine(logFolder, fileName + ".log");

            if (!Directory.Exists(logFolder))
                Directory.CreateDirectory(logFolder);

            // The header is written only when the file is new. With LimitLogs set, the header and
            // all later lines go to the part files, while this base file stays empty.
            if (!File.Exists(this.logFilePath))
            {
                using (File.Create(this.logFilePath)) { }

                this.LogHeader();
            }

        }

        /// <summary>
        /// Derives the sibling of LocalApplicationData: '...\AppData\Local' gives the name 'Local'
        /// plus 'Low' under the parent '...\AppData', which yields '...\AppData\LocalLow'.
        /// </summary>
        public static string GetLocalLowFolderPath()
        {
            string strAppData = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string strAppData_LocalLow = Path.GetFileNameWithoutExtension(strAppData) + "Low";
            string strMainPath = Path.GetDirectoryName(strAppData);
            return Path.Combine(strMainPath, strAppData_LocalLow);
        }

        /// <summary>
        /// Marks a license change in the current log with blank lines and a title, then repeats the
        /// header so the new license details appear.
        /// </summary>
        public void LogLicenseChange()
        {
            if (!IsEnabled)
                return;

            LogLine("");
            LogLine("");
            LogLine("LICENSE CHANGE");
            LogLine("");
            LogHeader();
        }

        /// <summary>
        /// Writes the Revit version and journal path, the Guardian version, the license fields (or
        /// a note when no license is loaded), and the current local and UTC times with the local
        /// clock offset.
        /// </summary>
        private void LogHeader()
        {
            if (!IsEnabled)
                return;

            LogLine("Guardian Diagnostics Logs");
            LogLine(0, "=============================");
            var revitVersion = SoapApplication.RevitVersionInfo;
            LogLine("REVIT");
            LogLine(1, revitVersion??"");
            var journal = RevitUtils.RevitJournalFile();
            if (!string.IsNullOrEmpty(journal))
            {
                LogLine(1, journal??"");
            }

            LogLine("");
            LogLine("GUARDIAN");
            LogLine(1, "Guardian - " + SoapCommonUtils.GetGuardianCurrentVersion());

            if (SoapApplication.LicenseInfo != null)
            {
                var license = SoapApplication.LicenseInfo;

                LogLine(1, $"{license.Privilege}, {license.UserName}, {license.RevitUserName}");
                LogLine(1, $"{license.CompanyId}, {license.DefaultCompanyId}, {license.CompanyName} ");
                LogLine(1, $"{license.MotherboardId}, {license.MotherboardId}");
            }
            else
            {
                LogLine(1, "License information not available.");
            }


           
            LogLine("");
            DateTime localTime = DateTime.Now;
            DateTime utcTime = DateTime.UtcNow;
            string formattedDateTime1 = localTime.ToString("yyyy_MM_dd-HH:mm:ss.ffff");
            string formattedDateTime2 = utcTime.ToString("yyyy_MM_dd-HH:mm:ss.ffff");
           
            LogLine("GENERAL");
            LogLine(1, $"Localtime: {formattedDateTime1}");
            LogLine(1, $"UtcTime: {formattedDateTime2}");
            LogLine(1, $"Current Local time offset: {LocalClock.Instance.LocalOffset}");
            LogLine(0, "=============================");
        }

        /// <summary>
        /// For an enabled session this starts a new timestamped file: disabling, then clearing the
        /// path and writer, lets the following enable run ensureFile afresh and write a new header.
        /// The setting is saved as false and then true along the way. Does nothing when logging is
        /// off.
        /// </summary>
        public void Reset()
        {
            if (IsEnabled)
            {
                SetEnabled(false);
                this.logFilePath = null;
                this.limitedLogWriter = null;
                SetEnabled(true);
            }
        }

        /// <summary>
        /// When the saved setting is on and logging is off, Reset does nothing and SetEnabled(true)
        /// creates this session's first file.
        /// </summary>
        public void EnableOnStartup()
        {
            if (ENABLED_ON_STARTUP && !IsEnabled)
            {
                this.Reset();
                this.SetEnabled(true);
            }
        }

        /// <summary>
        /// The in-memory flag changes even if saving the profile setting fails, because that
        /// failure is swallowed.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            this.IsEnabled = enabled;
            try
            {
                UserProfileSetting.Instance.IsGuardianDiagnosticsEnabled = enabled;
                UserProfileSetting.Instance.SaveToFile();
            }
            catch
            {
            }
        }

        public void ToggleEnabled()
        {
            SetEnabled(!IsEnabled);
        }

        /// <summary>
        /// A blank line goes before the tagged message so it stands apart in the log.
        /// </summary>
        public void LogLicenseNotAuthorized(String message, OperationTracker ot)
        {
            if (!this.IsEnabled)
                return;

            String returnString = "**License is not authorized**" + " - " + message;
            LogLine("");
            LogLine(returnString, ot);
        }
        public void LogGracePeriod(String message, OperationTracker ot)
        {
            if (!this.IsEnabled)
                return;

            String returnString = "**GRACE PERIOD**" + " - " + message;
            LogLine("");
            LogLine(returnString, ot);
            LogLine("");
        }

        /// <summary>
        /// Takes delegates, so the message and the tracker are built only when logging is on; when
        /// it is off, neither delegate is invoked.
        /// </summary>
        public void LogIfEnabled(int indent, Func<String> messageFunc, Func<OperationTracker> otFunc)
        {
            if (this.IsEnabled)
            {
                LogLine(indent, messageFunc(), otFunc());
            }
        }

        public void LogIfEnabled(Func<String> messageFunc, Func<OperationTracker> otFunc)
        {
            if (this.IsEnabled)
            {
                LogLine(messageFunc(), otFunc());
            }
        }

        public void LogIfEnabled(Func<String> messageFunc)
        {
            if (this.IsEnabled)
            {
                LogLine(messageFunc());
            }
        }

        /// <summary>
        /// Every LogLine overload ends here; a null tracker writes '------' in place of an id.
        /// </summary>
        public void LogLine(int indent, String message, OperationTracker ot)
        {
            this.logLineToFile(formatLine(indent, message, ot));
        }

        public void LogLine(String message, OperationTracker ot)
        {
            LogLine(0, message, ot);
        }

        public void LogLine(String message)
        {
            LogLine(0, message, null);
        }

        public void LogLine(int indent, String message)
        {
            LogLine(indent, message, null);
        }

        /// <summary>
        /// Produces 'UTC utc|local LOCAL - id - indent message', with both times as
        /// yyyy_MM_dd-HH:mm:ss.ffff. The indent is two spaces per level, so indent 2 gives four
        /// spaces, and zero or negative gives none.
        /// </summary>
        private string formatLine(int indent, string message, OperationTracker ot)
        {
            DateTime localTime = DateTime.Now;
            DateTime utcTime = DateTime.UtcNow;

            string formattedDateTime1 = utcTime.ToString("yyyy_MM_dd-HH:mm:ss.ffff");
            string formattedDateTime2 = localTime.ToString("yyyy_MM_dd-HH:mm:ss.ffff");


            var header = formattedDateTime1 + " utc|local " + formattedDateTime2;

            string prefix;
            if (indent > 0)
            {
                prefix = string.Join("", Enumerable.Repeat("  ", indent));
            }
            else
            {
                prefix = string.Empty;
            }

            string id;
            if (ot != null)
            {
                id = ot.Guid;
            }
            else
            {
                id = "------";
            }

            return $"{header} - {id} - {prefix}{message}";
        }

        /// <summary>
        /// Lines are dropped while logging is disabled, and any exception from writing is
        /// swallowed, so logging never throws into the caller.
        /// </summary>
        private void logLineToFile(String logLine)
        {
            try
            {
                if (this.IsEnabled)
                {
                    if (LimitLogs == null)
                        File.AppendAllText(this.logFilePath, logLine + Environment.NewLine);
                    else
                    {
                        if (limitedLogWriter == null)
                            limitedLogWriter = new LimitedLogWriter(logFilePath, (int)LimitLogs);

                        limitedLogWriter.LogLine(logLine);
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the text of the active part file when the writer exists, otherwise of the base
        /// file. Returns an empty string when logging is disabled, when the file is missing, when
        /// its size in MB is not above 0 or exceeds 5, or on any error.
        /// </summary>
        public string GetDiagnosticLogs()
        {
            string logs = string.Empty;

            try
            {
                if (!IsEnabled)
                    return logs;

                string logFilePath = null;

                if(limitedLogWriter!=null)
                {
                    logFilePath = limitedLogWriter.getCurrentLogFilePath();
                } else
                {
                    logFilePath = this.logFilePath;
                }

                if (File.Exists(logFilePath))
                {
                    // The byte count is converted to megabytes so the 5 MB cap can be applied.
                    var size = new System.IO.FileInfo(logFilePath)?.Length;
                    var fileSize = FileHelper.ConvertFileSizeToMB(new Tuple<double, string>(size ?? 0, "b"));

                    if (fileSize > 0 && fileSize <= 5)
                        logs = File.ReadAllText(logFilePath);
                }
            }
            catch
            {
                return logs;
            }

            return logs;
        }

		internal void LogException(Exception ex, PropertyContainer propertyContainer)
		{
			LogException(ex, null, null, propertyContainer);
		}

		/// <summary>
		/// Skips when logging is disabled or ex is null. The optional message, the exception's
		/// AllDetails text and any properties are joined into one multi-line entry. Only its first
		/// line carries the timestamp prefix, and it counts as one line toward the part limit.
		/// </summary>
		internal void LogException(Exception ex, string additionalMessage = null, OperationTracker ot = null, PropertyContainer propertyContainer = null)
		{
            if (!this.IsEnabled)
                return;

            if (ex == null)
                return;

			string exceptionString = $"Exception occurred: {additionalMessage} {Environment.NewLine}{ex.AllDetails()}";

			if(propertyContainer!=null)
			{
                exceptionString += Environment.NewLine + "Properties: " + propertyContainer.ToString();

            }
            if (ot != null)
                LogLine(exceptionString, ot);
			else
				LogLine(exceptionString);
		}
	}

	/// <summary>
	/// Carries with it info about what guid is for this operation, and what level it is at.
	/// </summary>
	public class OperationTracker
	{
		/// <summary>
		/// Nesting depth: 0 for a new entry and one more for each Forward; formatLine doesn't print
		/// it.
		/// </summary>
		public int Level { get; set; }
		/// <summary>
		/// Six-character id written into every log line of the operation.
		/// </summary>
		public String Guid { get; set; }
		/// <summary>
		/// The id is the first six characters of a new GUID's text, all hex digits, so it is short
		/// and two operations may share one.
		/// </summary>
		public static OperationTracker NewEntry()
		{
			return new OperationTracker
			{
				Level = 0,
				Guid = System.Guid.NewGuid().ToString().Substring(0, 6)
			};
		}

		/// <summary>
		/// Returns a new tracker rather than changing this one; it keeps the id and adds one to
		/// Level.
		/// </summary>
		public OperationTracker Forward()
		{
			return new OperationTracker
			{
				Level = this.Level + 1,
				Guid = this.Guid
			};
		}

		/// <summary>
		/// The tracker of a step done as part of the parent's operation; a new entry when there
		/// is no parent.
		/// </summary>
		public static OperationTracker StartChildOperation(OperationTracker parent)
		{
			return parent?.Forward() ?? NewEntry();
		}
	}
}
