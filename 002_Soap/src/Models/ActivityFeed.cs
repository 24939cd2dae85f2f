/*
 * Holds one activity-feed entry as a bindable object: the JSON-mapped properties near the end
 * store the raw fields, and the display properties above them turn those fields into text, icon
 * paths and tooltips chosen by ReferredDocumentType. Each JSON-mapped setter compares with the
 * stored value and, on a change, raises notifications through RefreshProperty for the derived
 * properties that read it and then for itself. DisplayText, DisplayText1, IconPath, IconTooltip
 * and TransactionCounts build their result on a read that finds their cache field null, empty or
 * whitespace, and return the cached text after that. The two display tooltips are filled only as a
 * side effect of the DisplayText and DisplayText1 getters, so those must be read first. Entries
 * come from JSON, from the optional-argument constructor, or from Create, which copies an
 * ActivityFeedSearchModel.
 */
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.ProjectCentral.ActivityFeed;
using Soap.ProjectCentral.DataManipulation;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Soap.Models
{
    /// <summary>
    /// Besides the display data, DateTimeUtc, Value, SeriesCaption and Payload further down are
    /// read-only values derived from the stored fields for the ITimelineSourceData side of the
    /// class.
    /// </summary>
    public class ActivityFeed : NotifyPropertyBase, ITimelineSourceData
    {

        #region Public Properties

        /// <summary>
        /// Non-nullable view of UEHasBeforeScreenshot, where null reads as false. Setting false
        /// while the stored value is null counts as no change, so null stays stored. Setting true
        /// stores true, and the inner setter raises its own notifications before this one raises
        /// again.
        /// </summary>
        public bool UE_HasBefore_Screenshot
        {
            get => this.UEHasBeforeScreenshot ?? false;
            set
            {
                if (this.UE_HasBefore_Screenshot != value)
                {
                    this.UEHasBeforeScreenshot = value;

                    this.RefreshProperty(nameof(this.UE_HasBefore_Screenshot));
                }
            }
        }

        /// <summary>
        /// Same null-as-false wrapper over UEHasAfterScreenshot, with the same rule that writing
        /// false over null leaves null stored.
        /// </summary>
        public bool UE_HasAfter_Screenshot
        {
            get => this.UEHasAfterScreenshot ?? false;
            set
            {
                if (this.UE_HasAfter_Screenshot != value)
                {
                    this.UEHasAfterScreenshot = value;

                    this.RefreshProperty(nameof(this.UE_HasAfter_Screenshot));
                }
            }
        }

        /// <summary>
        /// Same null-as-false wrapper over UEHasComments; writing false over a null value changes
        /// nothing.
        /// </summary>
        public bool UE_Has_Comments
        {
            get => this.UEHasComments ?? false;
            set
            {
                if (this.UE_Has_Comments != value)
                {
                    this.UEHasComments = value;

                    this.RefreshProperty(nameof(this.UE_Has_Comments));
                }
            }
        }

        /// <summary>
        /// Parses SSTimeTaken with the invariant constant ("c") format, [-][d.]hh:mm:ss[.fffffff],
        /// so "00:02:30" gives 2 minutes 30 seconds and "1.02:00:00" gives 26 hours. Null, empty or
        /// unparseable text yields a zero TimeSpan, which DisplayText shows as "00:00", IconPath
        /// treats as under a minute and Value reports as 0.
        /// </summary>
        public TimeSpan SSTimeTakenValue
        {
            get
            {
                if (!string.IsNullOrEmpty(this.SSTimeTaken) && TimeSpan.TryParseExact(this.SSTimeTaken, @"c", System.Globalization.CultureInfo.InvariantCulture, out TimeSpan timeSpan))
                {
                    return timeSpan;
                }
                else
                {
                    return default(TimeSpan);
                }


            }
        }

        /// <summary>
        /// Example: "00:02:30" gives "02:30" and "01:05:00" gives "01:05:00". All hours are
        /// shown, so "1.02:00:00" shows as "26:00:00".
        /// </summary>
        public string SSTimeTaken_UserFriendly => this.SSTimeTakenValue.TotalHours >= 1 ? ((long)this.SSTimeTakenValue.TotalHours).ToString("00") + ":" + this.SSTimeTakenValue.ToString(@"mm\:ss") : this.SSTimeTakenValue.ToString(@"mm\:ss");

        /// <summary>
        /// Builds a comma-separated summary of the positive change counts, skipping null, zero and
        /// negative ones. Example: CHAdded 5, CHModified 0, CHDeleted 2 appends "5 Added, " and "2
        /// Deleted, ", and the trim gives "5 Added, 2 Deleted". If no count is positive the result
        /// stays null and the checks run again on the next read.
        /// </summary>
        public string TransactionCounts
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.transactionCounts))
                {
                    if (this.CHAdded.HasValue)
                    {
                        if (this.CHAdded.Value > 0)
                        {
                            this.transactionCounts += $"{this.CHAdded.Value} Added, ";
                        }
                    }

                    if (this.CHModified.HasValue)
                    {
                        if (this.CHModified.Value > 0)
                        {
                            this.transactionCounts += $"{this.CHModified.Value} Modified, ";
                        }
                    }

                    if (this.CHDeleted.HasValue)
                    {
                        if (this.CHDeleted.Value > 0)
                        {
                            this.transactionCounts += $"{this.CHDeleted.Value} Deleted, ";
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(this.transactionCounts))
                    {
                        // Drops the trailing ", " left by the last appended part. The guard keeps
                        // Remove from running on a null or empty string, where Length - 2 would be
                        // negative.
                        this.transactionCounts = this.transactionCounts.Remove(this.transactionCounts.Length - 2);
                    }
                }

                return this.transactionCounts;
            }
        }

        /// <summary>
        /// Cache for TransactionCounts; only that getter writes it, and once it holds text it is
        /// returned unchanged.
        /// </summary>
        private string transactionCounts;

        #region Display

        /// <summary>
        /// Builds displayText by ReferredDocumentType. A null type fails every == comparison, so it
        /// takes the caption path with no truncation. The untruncated form goes into
        /// displayTextTooltip for every type except 2, whose branch never sets the tooltip.
        /// </summary>
        public string DisplayText
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.displayText))
                {
                    // Type 2 reads the sync fields. For example, "00:02:30" with SSCompact true
                    // gives "Timespan: 02:30, Compacted".
                    if (this.ReferredDocumentType == 2)
                    {
                        this.displayText += $"Timespan: {this.SSTimeTaken_UserFriendly}";

                        if (this.SSCompact.HasValue && this.SSCompact.Value)
                        {
                            this.displayText += ", Compacted";
                        }
                    }
                    else
                    {
                        // Concatenating a null Caption onto a null field gives an empty string, so
                        // displayText is non-null from here on, which the Length checks below
                        // depend on.
                        this.displayText += this.Caption;

                        // An empty or null RuleName adds nothing. Otherwise the rule follows a
                        // colon, e.g. caption "Blocked" and rule "R1" give "Blocked: R1".
                        if (!string.IsNullOrEmpty(this.RuleName))
                        {
                            this.displayText += $": {this.RuleName}";
                        }

                        // Taken before any prefix or truncation, so the tooltip keeps the text the
                        // 45- and 26-character cuts below remove; the type 3 and type 1 branches
                        // update it further.
                        this.displayTextTooltip = this.displayText;

                        if (this.ReferredDocumentType == 3)
                        {
                            if (this.WRMaxWarningLevel.HasValue)
                            {
                                // Levels 0, 1 and 2 prefix "Low: ", "Medium: " or "High: " and
                                // copy the prefixed text to the tooltip. Any other level leaves
                                // the text unprefixed.
                                switch (this.WRMaxWarningLevel.Value)
                                {
                                    case 0:
                                        this.displayText = "Low: " + this.displayText;
                                        this.displayTextTooltip = this.displayText;
                                        break;

                                    case 1:
                                        this.displayText = "Medium: " + this.displayText;
                                        this.displayTextTooltip = this.displayText;
                                        break;

                                    case 2:
                                        this.displayText = "High: " + this.displayText;
                                        this.displayTextTooltip = this.displayText;
                                        break;
                                }
                            }
                            // The prefix counts toward the limit. A 60-character result shows as
                            // its first 45 characters plus "..." (48 in all), while the tooltip
                            // keeps all 60.
                            if (this.displayText.Length > 45)
                            {
                                this.displayText = this.displayText.Remove(45) + "...";
                            }
                        }
                        else if (this.ReferredDocumentType == 1)
                        {
                            // Type 1 appends the transaction CSV straight after the caption and
                            // rule, with no separator added here. The tooltip gets the whole CSV.
                            this.displayTextTooltip += this.CHTransactionCSV;

                            // With a null CSV, the null-conditional Length makes the comparison
                            // false, and the else branch appends null, which adds nothing. A
                            // 40-character CSV shows its first 26 characters plus "...".
                            if (this.CHTransactionCSV?.Length > 26)
                            {
                                this.displayText += this.CHTransactionCSV.Remove(26) + "...";
                            }
                            else
                            {
                                this.displayText += this.CHTransactionCSV;
                            }
                        }
                        else
                        {
                            // Type 0 gets the same 45-character cut as type 3, without a prefix.
                            // Null types and types above 3 keep their full length.
                            if (this.ReferredDocumentType == 0)
                            {
                                if (this.displayText.Length > 45)
                                {
                                    this.displayText = this.displayText.Remove(45) + "...";
                                }
                            }
                        }
                    }

                    // The tooltip has no logic of its own and is filled only above, so this
                    // notification makes bindings re-read it once the text exists. If displayText
                    // ends up empty, the whole build runs again on the next read.
                    this.RefreshProperty(nameof(this.DisplayTextTooltip));
                }

                return this.displayText;
            }
        }

        /// <summary>
        /// Null until DisplayText has been read for a type other than 2.
        /// </summary>
        public string DisplayTextTooltip => this.displayTextTooltip;

        /// <summary>
        /// Second display line, used only for type 1: ", " followed by TransactionCounts, e.g. ", 5
        /// Added, 2 Deleted", with the counts alone as its tooltip. For any other type displayText1
        /// stays null, so the check repeats on each read. When TransactionCounts is null the cached
        /// text is just ", ".
        /// </summary>
        public string DisplayText1
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.displayText1))
                {
                    if (this.ReferredDocumentType.HasValue)
                    {
                        if (this.ReferredDocumentType.Value == 1)
                        {
                            this.displayText1 += ", " + this.TransactionCounts;
                            this.displayText1Tooltip = this.TransactionCounts;
                        }
                    }

                    // As with DisplayText, the tooltip is set only as a side effect of this
                    // getter, so its notification is raised here.
                    this.RefreshProperty(nameof(this.DisplayText1Tooltip));
                }

                return this.displayText1;
            }
        }

        /// <summary>
        /// Null until DisplayText1 has been read for a type 1 entry.
        /// </summary>
        public string DisplayText1Tooltip => this.displayText1Tooltip;

        /// <summary>
        /// Picks an application resource image path for the entry's type and caches it in iconPath.
        /// Types 0 and 3 switch on UEInterventionModeCaption, matching exact, case-sensitive
        /// captions in several languages. Type 0 with an unmatched or null caption gets no icon,
        /// whereas type 3 falls back to the green warning. A null type or one outside 0 to 3
        /// returns null.
        /// </summary>
        public string IconPath
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.iconPath))
                {
                    if (this.ReferredDocumentType.HasValue)
                    {
                        switch (this.ReferredDocumentType.Value)
                        {
                            case 0:
                                switch (this.UEInterventionModeCaption)
                                {
                                    case "Guide":
                                    case "Hilfestellung":
                                    case "Guía":
                                        this.iconPath = "/Guardian;component/Resources/CommandYellow16.png";
                                        break;

                                    case "Monitor":
                                    case "Überwachen":
                                    case "Monitorer":
                                    case "Monitoree":
                                        this.iconPath = "/Guardian;component/Resources/CommandGreen16.png";
                                        break;

                                    case "Prevent":
                                    case "Empêche":
                                    case "Verhindern":
                                    case "Prevenir":
                                        this.iconPath = "/Guardian;component/Resources/CommandRed16.png";
                                        break;
                                }
                                break;

                            // Type 1 colours by CHAdded: 15 to 49 gives yellow and 50 or more
                            // gives red. Fewer than 15, or a null count, leaves iconPath empty, so
                            // the check below picks green. For example, 20 gives yellow and 8
                            // gives green.
                            case 1:
                                if (this.CHAdded.HasValue)
                                {
                                    if (this.CHAdded.Value >= 15 && this.CHAdded.Value < 50)
                                    {
                                        this.iconPath = "/Guardian;component/Resources/TransactionYellow16.png";
                                    }
                                    else if (this.CHAdded.Value >= 50)
                                    {
                                        this.iconPath = "/Guardian;component/Resources/TransactionRed16.png";
                                    }
                                }

                                if (string.IsNullOrWhiteSpace(this.iconPath))
                                {
                                    this.iconPath = "/Guardian;component/Resources/TransactionGreen16.png";
                                }
                                break;

                            // Type 2 colours by duration: under 1 minute is green, strictly
                            // between 1 and 3 minutes is yellow, and over 3 minutes is red. A
                            // duration of exactly 1 or exactly 3 minutes matches no branch and
                            // leaves iconPath null, so it is recomputed on each read. Unparseable
                            // SSTimeTaken reads as zero and gives green.
                            case 2:
                                if (this.SSTimeTakenValue.TotalMinutes < 1)
                                {
                                    this.iconPath = "/Guardian;component/Resources/SyncGreen16.png";
                                }
                                else if (this.SSTimeTakenValue.TotalMinutes > 1 && this.SSTimeTakenValue.TotalMinutes < 3)
                                {
                                    this.iconPath = "/Guardian;component/Resources/SyncYellow16.png";
                                }
                                else if (this.SSTimeTakenValue.TotalMinutes > 3)
                                {
                                    this.iconPath = "/Guardian;component/Resources/SyncRed16.png";
                                }
                                break;
                            case 3:
                                switch (this.UEInterventionModeCaption)
                                {
                                    case "Guide":
                                    case "Hilfestellung":
                                    case "Guía":
                                        this.iconPath = "/Guardian;component/Resources/WarningYellow16.png";
                                        break;

                                    case "Monitor":
                                    case "Überwachen":
                                    case "Monitorer":
                                    case "Monitoree":
                                        this.iconPath = "/Guardian;component/Resources/WarningGreen16.png";
                                        break;

                                    case "Prevent":
                                    case "Empêche":
                                    case "Verhindern":
                                    case "Prevenir":
                                        this.iconPath = "/Guardian;component/Resources/WarningRed16.png";
                                        break;
                                    default:
                                        this.iconPath = "/Guardian;component/Resources/WarningGreen16.png";
                                        break;
                                }

                                break;
                        }
                    }
                }

                return this.iconPath;
            }
        }

        /// <summary>
        /// Chooses the icon's tooltip with the same type and caption rules as IconPath and caches
        /// it in iconTooltip. Type 0 takes text from Resources and gets none for an unmatched
        /// caption. Types 1 to 3 use fixed English text, and type 3 falls back to "Warning".
        /// </summary>
        public string IconTooltip
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.iconTooltip))
                {
                    if (this.ReferredDocumentType.HasValue)
                    {
                        switch (this.ReferredDocumentType.Value)
                        {
                            case 0:
                                switch (this.UEInterventionModeCaption)
                                {
                                    case "Guide":
                                    case "Hilfestellung":
                                    case "Guía":
                                        this.iconTooltip = Resources.ProjectCentral_ActivityFeed_TypeName_Command_Guide;
                                        break;

                                    case "Monitor":
                                    case "Überwachen":
                                    case "Monitorer":
                                    case "Monitoree":
                                        this.iconTooltip = Resources.ProjectCentral_ActivityFeed_TypeName_Command_Monitor;
                                        break;

                                    case "Prevent":
                                    case "Empêche":
                                    case "Verhindern":
                                    case "Prevenir":
                                        this.iconTooltip = Resources.ProjectCentral_ActivityFeed_TypeName_Command_Prevent;
                                        break;
                                }
                                break;
                            case 1:
                                this.iconTooltip = "Transaction";
                                break;

                            case 2:
                                this.iconTooltip = "Sync with Central";
                                break;
                            case 3:
                                switch (this.UEInterventionModeCaption)
                                {
                                    case "Guide":
                                    case "Hilfestellung":
                                    case "Guía":
                                        this.iconTooltip = "Warning (Guide)";
                                        break;

                                    case "Monitor":
                                    case "Überwachen":
                                    case "Monitorer":
                                    case "Monitoree":
                                        this.iconTooltip = "Warning (Monitor)";
                                        break;

                                    case "Prevent":
                                    case "Empêche":
                                    case "Verhindern":
                                    case "Prevenir":
                                        this.iconTooltip = "Warning (Prevent)";
                                        break;
                                    default:
                                        this.iconTooltip = "Warning";
                                        break;
                                }

                                break;
                        }
                    }
                }

                return this.iconTooltip;
            }
        }


        /// <summary>
        /// Empty string when Date is null. Otherwise returns the text that
        /// DateTimeUtilsLocale.GetUserFriendlyShortDateAndTime builds from Date, with true as its
        /// second argument.
        /// </summary>
        public string Date_ShortUserFriendly
        {
            get
            {
                if (this.Date.HasValue)
                {
                    return DateTimeUtilsLocale.GetUserFriendlyShortDateAndTime(this.Date.Value, true);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        #endregion


        /// <summary>
        /// The setter is private and goes through SetProperty; outside code changes the flag only
        /// via SetIsIngestedFromSignalR.
        /// </summary>
        public bool IsIngestedFromSignalR { get => this.isIngestedFromSignalR; private set => this.SetProperty(ref this.isIngestedFromSignalR, value); }
        /// <summary>
        /// A null Date falls back to DateTime.UtcNow, so such an entry reports a different time on
        /// each read.
        /// </summary>
        public DateTime DateTimeUtc => this.Date.GetValueOrDefault(DateTime.UtcNow);
        /// <summary>
        /// Passes DateTimeUtc to DateTimeUtilsLocale.ConvertToLocalTime, so it inherits the UtcNow
        /// fallback for a null Date.
        /// </summary>
        public DateTime DateTimeLocal => DateTimeUtilsLocale.ConvertToLocalTime(this.DateTimeUtc);
        /// <summary>
        /// Numeric value by type: type 2 gives the duration in milliseconds ("00:02:30" gives
        /// 150000), type 3 gives 1, and a null or any other type gives NaN.
        /// </summary>
        public double Value
        {
            get
            {
                if (this.ReferredDocumentType == 2)
                {
                    return this.SSTimeTakenValue.TotalMilliseconds;
                }
                else if (this.ReferredDocumentType == 3)
                {
                    return 1f;
                }
                else
                {
                    return double.NaN;
                }
            }
        }
        /// <summary>
        /// Username, or "-" when it is null; an empty username is passed through as is.
        /// </summary>
        public string SeriesCaption => this.Username ?? "-";
        /// <summary>
        /// Payload returns the object itself, so it is kept out of JSON. Serializing it would lead
        /// Newtonsoft.Json back into the same object, which its default settings reject as a
        /// self-referencing loop.
        /// </summary>
        [JsonIgnore]
        public object Payload => this;

        /// <summary>
        /// Unlike the JSON-mapped properties, this one stores its value through SetProperty instead
        /// of a hand-written compare and RefreshProperty.
        /// </summary>
        public ActivityDetailsViewModel DetailsViewModel { get => this.detailsViewModel; set => this.SetProperty(ref this.detailsViewModel, value); }
        #endregion

        #region Public Methods

        /// <summary>
        /// Marks the entry as just ingested for about one second. The reset runs in a continuation
        /// of Task.Delay(1000) that queues a Task.Run, so the setter and its notification run on a
        /// thread-pool thread, not the caller's. Two calls within the second each schedule their
        /// own reset, so the first reset can clear the flag less than a second after the second
        /// call.
        /// </summary>
        public void SetIsIngestedFromSignalR()
        {
            this.IsIngestedFromSignalR = true;

            Task.Delay(1000).ContinueWith(t => Task.Run(() => this.IsIngestedFromSignalR = false));
        }

        /// <summary>
        /// Returns null for null input. Otherwise copies the search model's fields through the
        /// property setters, so each assignment raises its notifications on the new object. _etag,
        /// _ts and _ttl are not copied and stay null.
        /// </summary>
        public static ActivityFeed Create(ActivityFeedSearchModel feedSearchModel)
        {
            if (feedSearchModel == null)
            {
                return null;
            }
            else
            {
                ActivityFeed retval = new ActivityFeed()
                {
                    Caption = feedSearchModel.Caption,
                    CHTransactionCSV = feedSearchModel.CHTransactionCSV,
                    CompanyLicenseGuid = feedSearchModel.CompanyLicenseGuid,
                    Date = feedSearchModel.Date,
                    Id = feedSearchModel.Id,
                    ProjectGuid = feedSearchModel.ProjectGuid,
                    ProjectSessionGuid = feedSearchModel.ProjectSessionGuid,
                    ReferredDocumentType = feedSearchModel.ReferredDocumentType,
                    ReferredId = feedSearchModel.ReferredId,
                    ReferredSubId = feedSearchModel.ReferredSubId,
                    RuleName = feedSearchModel.RuleName,
                    SSCompact = feedSearchModel.SSCompact,
                    SSTimeTaken = feedSearchModel.SSTimeTaken,
                    UEHasAfterScreenshot = feedSearchModel.UEHasAfterScreenshot,
                    UEHasBeforeScreenshot = feedSearchModel.UEHasBeforeScreenshot,
                    UEHasComments = feedSearchModel.UEHasComments,
                    UEWasCancelled = feedSearchModel.UEWasCancelled,
                    CHAdded = feedSearchModel.CHAdded,
                    CHDeleted = feedSearchModel.CHDeleted,
                    CHModified = feedSearchModel.CHModified,
                    WRMaxWarningLevel = feedSearchModel.WRMaxWarningLevel,
                    Username = feedSearchModel.Username,
                    UEInterventionModeCaption = feedSearchModel.UEInterventionModeCaption
                };


                return retval;

            }

        }
        #endregion


        /// <summary>
        /// Caches for the display getters above. A getter builds its value only while its cache is
        /// null, empty or whitespace, and nothing in this class resets these fields, so a filled
        /// cache keeps its text after later changes to the raw fields.
        /// </summary>
        private string displayText;
        /// <summary>
        /// The two tooltip fields are written only as side effects of the DisplayText and
        /// DisplayText1 getters.
        /// </summary>
        private string displayTextTooltip;
        private string displayText1Tooltip;
        private string displayText1;
        private string iconPath;
        private string iconTooltip;

        private bool isIngestedFromSignalR;
        private ActivityDetailsViewModel detailsViewModel;

        /// <summary>
        /// Newtonsoft.Json uses a public parameterless constructor when one exists, then fills the
        /// JsonProperty-mapped setters.
        /// </summary>
        public ActivityFeed()
        {
        }

        /// <summary>
        /// Every argument is optional, and each one goes through its property setter, raising the
        /// same notifications as setting the properties one by one. A call with no arguments binds
        /// to the parameterless constructor, because C# prefers the overload that needs no default
        /// arguments.
        /// </summary>
        public ActivityFeed(string id = null, string _etag = null, long? _ts = null, int? _ttl = null, string companyLicenseGuid = null, string projectGuid = null, string projectSessionGuid = null, string referredId = null, string referredSubId = null, int? referredDocumentType = null, string ruleName = null, string caption = null, DateTime? date = null, string username = null, bool? uEHasBeforeScreenshot = null, bool? uEHasAfterScreenshot = null, bool? uEHasComments = null, string uEInterventionModeCaption = null, bool? uEWasCancelled = null, int? wRMaxWarningLevel = null, string cHTransactionCSV = null, int? cHAdded = null, int? cHModified = null, int? cHDeleted = null, string sSTimeTaken = null, bool? sSCompact = null)
        {
            this.Id = id;
            this._etag = _etag;
            this._ts = _ts;
            this._ttl = _ttl;
            this.CompanyLicenseGuid = companyLicenseGuid;
            this.ProjectGuid = projectGuid;
            this.ProjectSessionGuid = projectSessionGuid;
            this.ReferredId = referredId;
            this.ReferredSubId = referredSubId;
            this.ReferredDocumentType = referredDocumentType;
            this.RuleName = ruleName;
            this.Caption = caption;
            this.Date = date;
            this.Username = username;

            this.UEHasBeforeScreenshot = uEHasBeforeScreenshot;
            this.UEHasAfterScreenshot = uEHasAfterScreenshot;
            this.UEHasComments = uEHasComments;
            this.UEInterventionModeCaption = uEInterventionModeCaption;
            this.UEWasCancelled = uEWasCancelled;

            this.WRMaxWarningLevel = wRMaxWarningLevel;

            this.CHTransactionCSV = cHTransactionCSV;
            this.CHAdded = cHAdded;
            this.CHModified = cHModified;
            this.CHDeleted = cHDeleted;

            this.SSTimeTaken = sSTimeTaken;
            this.SSCompact = sSCompact;
        }

        /// <summary>
        /// The lowercase "id", "_etag", "_ts" and "_ttl" are the JSON names these four properties
        /// map to. The string setters here use ordinal string.Equals, so null and an empty string
        /// count as different values.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get => this.id; set { if (!string.Equals(this.id, value)) { this.id = value; this.RefreshProperty(nameof(this.Id)); } } }
        [JsonProperty(PropertyName = "_etag")]
        public string _etag { get => this.etag; set { if (!string.Equals(this.etag, value)) { this.etag = value; this.RefreshProperty(nameof(this._etag)); } } }
        [JsonProperty(PropertyName = "_ts")]
        public long? _ts { get => this.ts; set { if (this.ts != value) { this.ts = value; this.RefreshProperty(nameof(this._ts)); } } }
        [JsonProperty(PropertyName = "_ttl")]
        public int? _ttl { get => this.ttl; set { if (this.ttl != value) { this.ttl = value; this.RefreshProperty(nameof(this._ttl)); } } }
        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get => this.companyLicenseGuid; set { if (!string.Equals(this.companyLicenseGuid, value)) { this.companyLicenseGuid = value; this.RefreshProperty(nameof(this.CompanyLicenseGuid)); } } }
        [JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get => this.projectGuid; set { if (!string.Equals(this.projectGuid, value)) { this.projectGuid = value; this.RefreshProperty(nameof(this.ProjectGuid)); } } }
        [JsonProperty(PropertyName = "ProjectSessionGuid")]
        public string ProjectSessionGuid { get => this.projectSessionGuid; set { if (!string.Equals(this.projectSessionGuid, value)) { this.projectSessionGuid = value; this.RefreshProperty(nameof(this.ProjectSessionGuid)); } } }
        [JsonProperty(PropertyName = "ReferredId")]
        public string ReferredId { get => this.referredId; set { if (!string.Equals(this.referredId, value)) { this.referredId = value; this.RefreshProperty(nameof(this.ReferredId)); } } }
        [JsonProperty(PropertyName = "ReferredSubId")]
        public string ReferredSubId { get => this.referredSubId; set { if (!string.Equals(this.referredSubId, value)) { this.referredSubId = value; this.RefreshProperty(nameof(this.ReferredSubId)); } } }
        /// <summary>
        /// A type change announces every getter that switches on the type. Getters whose cache is
        /// already filled still return what they built for the old type.
        /// </summary>
        [JsonProperty(PropertyName = "ReferredDocumentType")]
        public int? ReferredDocumentType
        {
            get => this.referredDocumentType;
            set
            {
                if (this.referredDocumentType != value)
                {
                    this.referredDocumentType = value;

                    this.RefreshProperty(nameof(this.DisplayText));
                    this.RefreshProperty(nameof(this.DisplayText1));
                    this.RefreshProperty(nameof(this.IconPath));
                    this.RefreshProperty(nameof(this.IconTooltip));
                    this.RefreshProperty(nameof(this.Value));
                    this.RefreshProperty(nameof(this.ReferredDocumentType));
                }
            }
        }
        /// <summary>
        /// RuleName feeds the caption part of DisplayText, so DisplayText is announced before
        /// RuleName itself.
        /// </summary>
        [JsonProperty(PropertyName = "RuleName")]
        public string RuleName
        {
            get => this.ruleName; set
            {
                if (!string.Equals(this.ruleName, value))
                {
                    this.ruleName = value;

                    this.RefreshProperty(nameof(this.DisplayText));
                    this.RefreshProperty(nameof(this.RuleName));
                }
            }
        }
        /// <summary>
        /// Caption is the start of DisplayText for every type except 2; DisplayText is announced
        /// before Caption.
        /// </summary>
        [JsonProperty(PropertyName = "Caption")]
        public string Caption { get => this.caption; set { if (!string.Equals(this.caption, value)) { this.caption = value; this.RefreshProperty(nameof(this.DisplayText)); this.RefreshProperty(nameof(this.Caption)); } } }

        /// <summary>
        /// Announces the three date-derived views before Date itself.
        /// </summary>
        [JsonProperty(PropertyName = "Date")]
        public DateTime? Date
        {
            get => this.date; set
            {
                if (this.date != value)
                {
                    this.date = value;

                    this.RefreshProperty(nameof(this.Date_ShortUserFriendly));
                    this.RefreshProperty(nameof(this.DateTimeUtc));
                    this.RefreshProperty(nameof(this.DateTimeLocal));
                    this.RefreshProperty(nameof(this.Date));

                }
            }
        }
        /// <summary>
        /// SeriesCaption reads Username, so it is announced first.
        /// </summary>
        [JsonProperty(PropertyName = "Username")]
        public string Username
        {
            get => this.username; set
            {
                if (!string.Equals(this.username, value))
                {
                    this.username = value;

                    this.RefreshProperty(nameof(this.SeriesCaption));
                    this.RefreshProperty(nameof(this.Username));
                }
            }
        }
        /// <summary>
        /// The JSON field UE_HasBeforeScreenshot maps here. The non-nullable
        /// UE_HasBefore_Screenshot is announced too, because it reads this value.
        /// </summary>
        [JsonProperty(PropertyName = "UE_HasBeforeScreenshot")]
        public bool? UEHasBeforeScreenshot
        {
            get => this.uEHasBeforeScreenshot; set
            {
                if (this.uEHasBeforeScreenshot != value)
                {
                    this.uEHasBeforeScreenshot = value;

                    this.RefreshProperty(nameof(this.UE_HasBefore_Screenshot));
                    this.RefreshProperty(nameof(this.UEHasBeforeScreenshot));
                }
            }
        }
        /// <summary>
        /// Maps JSON UE_HasAfterScreenshot and announces the non-nullable UE_HasAfter_Screenshot
        /// that reads it.
        /// </summary>
        [JsonProperty(PropertyName = "UE_HasAfterScreenshot")]
        public bool? UEHasAfterScreenshot
        {
            get => this.uEHasAfterScreenshot; set
            {
                if (this.uEHasAfterScreenshot != value)
                {
                    this.uEHasAfterScreenshot = value;

                    this.RefreshProperty(nameof(this.UE_HasAfter_Screenshot));
                    this.RefreshProperty(nameof(this.UEHasAfterScreenshot));
                }
            }
        }
        /// <summary>
        /// Maps JSON UE_HasComments and announces the non-nullable UE_Has_Comments that reads it.
        /// </summary>
        [JsonProperty(PropertyName = "UE_HasComments")]
        public bool? UEHasComments
        {
            get => this.uEHasComments; set
            {
                if (this.uEHasComments != value)
                {
                    this.uEHasComments = value;

                    this.RefreshProperty(nameof(this.UE_Has_Comments));
                    this.RefreshProperty(nameof(this.UEHasComments));
                }
            }
        }
        /// <summary>
        /// Drives the caption switches in IconPath and IconTooltip. Those match exactly, so a
        /// caption that differs in case or spelling falls to the unmatched path.
        /// </summary>
        [JsonProperty(PropertyName = "UE_InterventionModeCaption")]
        public string UEInterventionModeCaption
        {
            get => this.uEInterventionModeCaption; set
            {
                if (!string.Equals(this.uEInterventionModeCaption, value))
                {
                    this.uEInterventionModeCaption = value;

                    this.RefreshProperty(nameof(this.IconPath));
                    this.RefreshProperty(nameof(this.IconTooltip));

                    this.RefreshProperty(nameof(this.UEInterventionModeCaption));
                }
            }
        }
        [JsonProperty(PropertyName = "UE_WasCancelled")]
        public bool? UEWasCancelled
        {
            get => this.uEWasCancelled; set
            {
                if (this.uEWasCancelled != value)
                {
                    this.uEWasCancelled = value;

                    this.RefreshProperty(nameof(this.UEWasCancelled));
                }
            }
        }
        /// <summary>
        /// DisplayText reads this only for type 3, and only values 0 to 2 produce a prefix.
        /// </summary>
        [JsonProperty(PropertyName = "WR_MaxWarningLevel")]
        public int? WRMaxWarningLevel
        {
            get => this.wRMaxWarningLevel; set
            {
                if (this.wRMaxWarningLevel != value)
                {
                    this.wRMaxWarningLevel = value;

                    this.RefreshProperty(nameof(this.DisplayText));
                    this.RefreshProperty(nameof(this.WRMaxWarningLevel));
                }
            }
        }
        /// <summary>
        /// DisplayText appends this text for type 1 entries, cut to 26 characters, so DisplayText
        /// is announced with it.
        /// </summary>
        [JsonProperty(PropertyName = "CH_TransactionCSV")]
        public string CHTransactionCSV
        {
            get => this.cHTransactionCSV; set
            {
                if (!string.Equals(this.cHTransactionCSV, value))
                {
                    this.cHTransactionCSV = value;

                    this.RefreshProperty(nameof(this.DisplayText));
                    this.RefreshProperty(nameof(this.CHTransactionCSV));
                }
            }
        }
        /// <summary>
        /// CHAdded also drives the type 1 icon colour, so IconPath is announced here but not by the
        /// CHModified and CHDeleted setters.
        /// </summary>
        [JsonProperty(PropertyName = "CH_Added")]
        public int? CHAdded
        {
            get => this.cHAdded; set
            {
                if (this.cHAdded != value)
                {
                    this.cHAdded = value;

                    this.RefreshProperty(nameof(this.TransactionCounts));
                    this.RefreshProperty(nameof(this.DisplayText1));
                    this.RefreshProperty(nameof(this.IconPath));
                    this.RefreshProperty(nameof(this.CHAdded));
                }
            }
        }
        /// <summary>
        /// Feeds TransactionCounts and, through it, DisplayText1; both are announced.
        /// </summary>
        [JsonProperty(PropertyName = "CH_Modified")]
        public int? CHModified
        {
            get => this.cHModified; set
            {
                if (this.cHModified != value)
                {
                    this.cHModified = value;

                    this.RefreshProperty(nameof(this.TransactionCounts));
                    this.RefreshProperty(nameof(this.DisplayText1));
                    this.RefreshProperty(nameof(this.CHModified));
                }
            }
        }
        /// <summary>
        /// Feeds TransactionCounts and DisplayText1 like the other two counts; it has no effect on
        /// the icon.
        /// </summary>
        [JsonProperty(PropertyName = "CH_Deleted")]
        public int? CHDeleted
        {
            get => this.cHDeleted; set
            {
                if (this.cHDeleted != value)
                {
                    this.cHDeleted = value;

                    this.RefreshProperty(nameof(this.TransactionCounts));
                    this.RefreshProperty(nameof(this.DisplayText1));
                    this.RefreshProperty(nameof(this.CHDeleted));
                }
            }
        }
        /// <summary>
        /// Announces every property derived from the duration: the parsed value, the friendly text,
        /// DisplayText, IconPath and Value.
        /// </summary>
        [JsonProperty(PropertyName = "SS_TimeTaken")]
        public string SSTimeTaken
        {
            get => this.sSTimeTaken; set
            {
                if (!string.Equals(this.sSTimeTaken, value))
                {
                    this.sSTimeTaken = value;

                    this.RefreshProperty(nameof(this.SSTimeTakenValue));
                    this.RefreshProperty(nameof(this.SSTimeTaken_UserFriendly));
                    this.RefreshProperty(nameof(this.DisplayText));
                    this.RefreshProperty(nameof(this.IconPath));
                    this.RefreshProperty(nameof(this.Value));
                    this.RefreshProperty(nameof(this.SSTimeTaken));
                }
            }
        }
        /// <summary>
        /// When true, adds ", Compacted" to the type 2 DisplayText; null or false adds nothing.
        /// </summary>
        [JsonProperty(PropertyName = "SS_Compact")]
        public bool? SSCompact
        {
            get => this.sSCompact; set
            {
                if (this.sSCompact != value)
                {
                    this.sSCompact = value;

                    this.RefreshProperty(nameof(this.DisplayText));
                    this.RefreshProperty(nameof(this.SSCompact));
                }
            }
        }

        /// <summary>
        /// Backing fields for the JSON-mapped properties. Assign through the properties so that
        /// notifications are raised.
        /// </summary>
        private string id;
        private string etag;
        private long? ts;
        private int? ttl;
        private string companyLicenseGuid;
        private string projectGuid;
        private string projectSessionGuid;
        private string referredId;
        private string referredSubId;
        private int? referredDocumentType;
        private string ruleName;
        private string caption;
        private DateTime? date;
        private string username;
        private bool? uEHasBeforeScreenshot;
        private bool? uEHasAfterScreenshot;
        private bool? uEHasComments;
        private string uEInterventionModeCaption;
        private bool? uEWasCancelled;
        private int? wRMaxWarningLevel;
        private string cHTransactionCSV;
        private int? cHAdded;
        private int? cHModified;
        private int? cHDeleted;
        private string sSTimeTaken;
        private bool? sSCompact;
    }
}
