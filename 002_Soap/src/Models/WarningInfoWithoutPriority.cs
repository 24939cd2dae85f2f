/*
 * Copies the serialized fields of WarningInfo into a type that has no Priority, so its JSON leaves
 * that field out. The list overload maps each input through the single-item overload and drops
 * null results. The element lists are assigned, not copied, so the new object and the source share
 * the same list instances.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Soap.Models
{
    public class WarningInfoWithoutPriority
    {
        /// <summary>
        /// A null input gives an empty list, and null items in the input are left out of the
        /// result.
        /// </summary>
        public static List<WarningInfoWithoutPriority> Create(List<WarningInfo> warningInfos)
        {
            var result = new List<WarningInfoWithoutPriority>();

            if (warningInfos == null)
            {
                return result;
            }

            foreach (var warningInfo in warningInfos)
            {
                var warningInfoWithoutPriority = Create(warningInfo);
                if (warningInfoWithoutPriority == null)
                {
                    continue;
                }

                result.Add(warningInfoWithoutPriority);
            }

            return result;
        }

        public static WarningInfoWithoutPriority Create(WarningInfo warningInfo)
        {
            if (warningInfo == null)
            {
                return null;
            }

            // The list properties point at the same list objects as warningInfo, so changing one
            // list also changes the other object's contents.
            return new WarningInfoWithoutPriority()
            {
                Description = warningInfo.Description,
                FailureDefinitionId = warningInfo.FailureDefinitionId,
                HasResolutions = warningInfo.HasResolutions,
                DefaultResolutionCaption = warningInfo.DefaultResolutionCaption,
                FailingElementInfoList = warningInfo.FailingElementInfoList,
                AdditionalElementInfoList = warningInfo.AdditionalElementInfoList
            };
        }

        #region Required Members
        /// <summary>
        /// These are the same JSON names WarningInfo uses, without Priority, so a consumer sees
        /// matching field names for both types.
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "FailureDefinitionId")]
        public string FailureDefinitionId { get; set; }

        [JsonProperty(PropertyName = "HasResolutions")]
        public bool? HasResolutions { get; set; }

        [JsonProperty(PropertyName = "DefaultResolutionCaption")]
        public string DefaultResolutionCaption { get; set; }

        [JsonProperty(PropertyName = "FailingElementInfoList")]
        public IList<ElementInfo> FailingElementInfoList { get; set; }

        [JsonProperty(PropertyName = "AdditionalElementInfoList")]
        public IList<ElementInfo> AdditionalElementInfoList { get; set; }
        #endregion

        public WarningInfoWithoutPriority()
        {
        }

        /// <summary>
        /// Each parameter defaults to null, so the constructor can be called with any subset of
        /// named arguments.
        /// </summary>
        public WarningInfoWithoutPriority(
            string description = default,
            string failureDefinitionId = default,
            bool? hasResolutions = default,
            string defaultResolutionCaption = default,
            IList<ElementInfo> failingElementInfoList = default,
            IList<ElementInfo> additionalElementInfoList = default)
        {
            Description = description;
            FailureDefinitionId = failureDefinitionId;
            HasResolutions = hasResolutions;
            DefaultResolutionCaption = defaultResolutionCaption;
            FailingElementInfoList = failingElementInfoList;
            AdditionalElementInfoList = additionalElementInfoList;
        }
    }
}
