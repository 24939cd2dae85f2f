/*
 * Turns the warnings of a Revit document, or a set of failure messages, into records that
 * serialize to JSON. Each record holds the description, the failure definition GUID string,
 * resolution info, and the failing and additional elements converted by ElementInfo.Create. The
 * document-level Create keeps only warnings whose definition id appears in the tracking settings.
 * The accessor overload also copies the tracking fields from a given setting. DoesWarningExists
 * treats a new record as already present when an existing record with the same id contains all of
 * its failing elements, matched by unique id.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models
{
    public class WarningInfo
    {
        public static List<WarningInfo> Create(Document document, List<WarningTrackingSetting> ourWarningTrackingSettings)
        {
            var result = new List<WarningInfo>();

            // An invalid or null document, or null settings, gives an empty list rather than null,
            // so callers can enumerate the result without a check.
            if (!(document?.IsValidObject ?? false) || ourWarningTrackingSettings == null)
            {
                return result;
            }

            var warnings = document.GetWarnings();

            // A document with no warnings also gives an empty list.
            if (!(warnings?.Any() ?? false))
            {
                return result;
            }

            foreach (var warning in warnings)
            {
                // The GUID is turned into a string so it can be compared with the setting ids; a
                // null warning or a missing id is skipped.
                var revitFailureDefinitionId = warning?.GetFailureDefinitionId()?.Guid.ToString();
                if (string.IsNullOrWhiteSpace(revitFailureDefinitionId))
                {
                    continue;
                }

                // string.Equals is ordinal and case-sensitive, so setting ids must match
                // Guid.ToString() output exactly, which is the lowercase hyphenated form.
                if (!ourWarningTrackingSettings.Any(x => string.Equals(x.FailureDefiniationId, revitFailureDefinitionId)))
                {
                    continue;
                }

                // GetWarnings yields FailureMessage objects, so this calls the FailureMessage
                // overload. The result carries no Priority or other tracking fields from the
                // matched setting.
                var warningInfo = Create(document, warning);

                if (warningInfo == null)
                {
                    continue;
                }

                result.Add(warningInfo);
            }

            return result;
        }

        public static List<WarningInfo> Create(Document document, IList<FailureMessage> failureMessages)
        {
            // Every message maps to one entry, so a null message leaves a null in the returned
            // list.
            var result = failureMessages.Select(x => Create(document, x));
            return result.ToList();
        }

        /// <summary>
        /// Only a null accessor is checked; warningTrackingSetting is dereferenced directly, so it
        /// must not be null.
        /// </summary>
        public static WarningInfo Create(Document document, FailureMessageAccessor failureMessageAccessor, WarningTrackingSetting warningTrackingSetting)
        {
            if (failureMessageAccessor == null)
            {
                return null;
            }

            // The default resolution caption is read only when resolutions exist, otherwise it
            // stays null. Unset Mode becomes 2 and unset flags become false; Priority is copied as
            // is and may be null.
            var result = new WarningInfo()
            {
                Description = failureMessageAccessor.GetDescriptionText(),
                FailureDefinitionId = failureMessageAccessor.GetFailureDefinitionId()?.Guid.ToString(),
                HasResolutions = failureMessageAccessor.HasResolutions(),
                DefaultResolutionCaption = failureMessageAccessor.HasResolutions() ? failureMessageAccessor.GetDefaultResolutionCaption() : null,

                FailingElementInfoList = failureMessageAccessor.GetFailingElementIds().Select(x => ElementInfo.Create(document, x)).ToList(),
                AdditionalElementInfoList = failureMessageAccessor.GetAdditionalElementIds().Select(x => ElementInfo.Create(document, x)).ToList(),

                Priority = warningTrackingSetting.Priority,
                SendEmail = warningTrackingSetting.SendEmail ?? false,
                Mode = warningTrackingSetting.Mode ?? 2,
                ReqComment = warningTrackingSetting.ReqComment ?? false,
                Message = warningTrackingSetting.Message,
                MessageRtf = warningTrackingSetting.MessageRtf,
                RTFReference = warningTrackingSetting.RTFReference,
                CommandOverride = warningTrackingSetting.CommandOverride
            };

            return result;
        }

        public static WarningInfo Create(Document document, FailureMessage failureMessage)
        {
            if (failureMessage == null)
            {
                return null;
            }

            var result = new WarningInfo();

            result.Description = failureMessage.GetDescriptionText();

            result.FailureDefinitionId = failureMessage.GetFailureDefinitionId()?.Guid.ToString();

            result.HasResolutions = failureMessage.HasResolutions();
            // HasResolutions is nullable here, so a null value is treated as no resolutions and
            // the caption stays null.
            if (result.HasResolutions ?? false)
            {
                result.DefaultResolutionCaption = failureMessage.GetDefaultResolutionCaption();
            }

            result.FailingElementInfoList = failureMessage.GetFailingElements().Select(x => ElementInfo.Create(document, x)).ToList();
            result.AdditionalElementInfoList = failureMessage.GetAdditionalElements().Select(x => ElementInfo.Create(document, x)).ToList();

            return result;
        }

        /// <summary>
        /// Only existing records with the same FailureDefinitionId are compared. For example, new
        /// failing elements {A,B} against an existing {A,B,C} give true, but against an existing
        /// {A} give false.
        /// </summary>
        public static bool DoesWarningExists(WarningInfo newWarning, List<WarningInfo> existingWarnings)
        {
            var newWarningElements = newWarning.FailingElementInfoList;

            var existingWarnings2 = existingWarnings?.Where(x => x.FailureDefinitionId == newWarning.FailureDefinitionId)?.ToList();
            // This is null only when existingWarnings itself is null. An empty filtered list falls
            // through, and Any then returns false.
            if (existingWarnings2 == null)
            {
                return false;
            }

            var result = existingWarnings2.Any(x => IsSubsetOfAny(newWarning, x));

            return result;
        }

        private static bool IsSubsetOfAny(WarningInfo warningInfoToCheck, WarningInfo warningInfoToCheckAgaints)
        {
            // All over an empty failing list is true, so a new warning with no failing elements
            // counts as existing once any record has the same id. A null list on either side gives
            // false.
            var result = warningInfoToCheck.FailingElementInfoList?.All(xElement => warningInfoToCheckAgaints?.FailingElementInfoList?.Any(yElement => xElement.IsSameElementByUniqueId(yElement)) ?? false);
            return result ?? false;
        }

        #region Properties

        /// <summary>
        /// The tracking fields from here down are marked JsonIgnore, so they never appear in the
        /// serialized output.
        /// </summary>
        [JsonIgnore]
        public bool SendEmail { get; set; }

        [JsonIgnore]
        public int Mode { get; set; }

        [JsonIgnore]
        public bool ReqComment { get; set; }

        [JsonIgnore]
        public string Message { get; set; }

        [JsonIgnore]
        public string MessageRtf { get; set; }

        [JsonIgnore]
        public RTFReference RTFReference { get; set; }

        [JsonIgnore]
        public CommandOverride CommandOverride { get; set; }
        #endregion

        #region Required Members
        /// <summary>
        /// These members are written to JSON under the names shown in the attributes.
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "FailureDefinitionId")]
        public string FailureDefinitionId { get; set; }

        [JsonProperty(PropertyName = "HasResolutions")]
        public bool? HasResolutions { get; set; }

        [JsonProperty(PropertyName = "DefaultResolutionCaption")]
        public string DefaultResolutionCaption { get; set; }

        [JsonProperty(PropertyName = "Priority")]
        public int? Priority { get; set; }

        [JsonProperty(PropertyName = "FailingElementInfoList")]
        public IList<ElementInfo> FailingElementInfoList { get; set; }

        [JsonProperty(PropertyName = "AdditionalElementInfoList")]
        public IList<ElementInfo> AdditionalElementInfoList { get; set; }
        #endregion

        #region Constructor
        public WarningInfo()
        {
        }

        /// <summary>
        /// Sets only the serialized members; the tracking fields keep their defaults (false, 0 or
        /// null).
        /// </summary>
        public WarningInfo(
            string description = default,
            string failureDefinitionId = default,
            bool? hasResolutions = default,
            string defaultResolutionCaption = default,
            int? priority = default,
            IList<ElementInfo> failingElementInfoList = default,
            IList<ElementInfo> additionalElementInfoList = default)
        {
            Description = description;
            FailureDefinitionId = failureDefinitionId;
            HasResolutions = hasResolutions;
            DefaultResolutionCaption = defaultResolutionCaption;
            Priority = priority;
            FailingElementInfoList = failingElementInfoList;
            AdditionalElementInfoList = additionalElementInfoList;
        }
        #endregion
    }
}
