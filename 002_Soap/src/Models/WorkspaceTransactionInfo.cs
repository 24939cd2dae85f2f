using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelreNix.Model;
using Newtonsoft.Json;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.SessionCaching;

namespace Soap.Models
{
    [Serializable]
    public class WorkspaceTransactionInfo
    {
        [JsonProperty(PropertyName = "TransactionName")]
        public string TransactionName { get; set; }

        [JsonProperty(PropertyName = "IsDefault")]
        public bool? IsDefault { get; set; }

        [JsonProperty(PropertyName = "InteractionMode")]
        public int? InteractionMode { get; set; }

        public void ChangeInteractionMode(GuardianInteractionMode mode)
        {
            InteractionMode = (int)mode;
        }

        /// <summary>
        /// Whether every transaction only loads families, so that all the incoming items will be
        /// used in the project.
        /// </summary>
        public static bool IsAllTransaction_allItemWillBeUsed(IEnumerable<string> transactions)
        {
            return transactions != null && transactions.Any() && InterceptedTransactionHelper.HasAnyNonLoadFamilyTransaction(transactions) == false;
        }

        /// <summary>
        /// The most public interaction mode that the document's project settings give the
        /// transactions; a transaction they do not list has the default mode.
        /// </summary>
        public static GuardianInteractionMode GetMostPublicInteraction(IEnumerable<string> transactions, Document document)
        {
            var projectTransactions = SessionLightCache.Instance.GetProjectInfo(document, false, nameof(GetMostPublicInteraction))
                ?.GetApplicableProjectSettingsDetail()?.ProjectTransactions;

            GuardianInteractionMode? result = null;
            foreach (var transactionName in transactions ?? Enumerable.Empty<string>())
            {
                var match = projectTransactions?.FirstOrDefault(x => !x.IsDeleted && InterceptedTransactionHelper.DoesTransactionMatches(x.TransactionName, transactionName));
                var mode = (GuardianInteractionMode)(match?.InteractionMode ?? ProjectTransaction.DefaultInteractionMode);
                result = result.HasValue ? GetMostPublicInteractionMode(result.Value, mode) : mode;
            }
            return result ?? (GuardianInteractionMode)ProjectTransaction.DefaultInteractionMode;
        }

        /// <summary>
        /// The more public of two interaction modes: Silent, then Readonly, then Normal, then
        /// Interactive.
        /// </summary>
        public static GuardianInteractionMode GetMostPublicInteractionMode(GuardianInteractionMode one, GuardianInteractionMode two)
        {
            return PublicRank(two) > PublicRank(one) ? two : one;
        }

        private static int PublicRank(GuardianInteractionMode mode)
        {
            switch (mode)
            {
                case GuardianInteractionMode.Silent:
                    return 0;
                case GuardianInteractionMode.Readonly:
                    return 1;
                case GuardianInteractionMode.Normal:
                    return 2;
                default:
                    return 3;
            }
        }
    }
}
