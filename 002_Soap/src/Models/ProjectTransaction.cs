/*
 * Holds one named project transaction with a nullable default flag and a nullable integer
 * interaction mode, serialized by Json.NET and raising change notifications for bound views. Each
 * setter returns early when the value is unchanged; on a real change it also notifies the
 * read-only properties derived from it, such as Caption and the mode flags. The Change helpers
 * assign a value and then set IsModelDirty, so edits made through them are recorded in that flag.
 * The default list is fetched by blocking on an asynchronous helper call.
 */
using Soap.MVVM;
using Soap.Mapping;
using Soap.Properties;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelreNix.Model;

namespace Soap.Models
{
    [Serializable]
    public class ProjectTransaction : NotifyPropertyBase
    {
        #region Helper Members
        private bool _isModelDirty = false;
        /// <summary>
        /// On change this both notifies and calls RefreshProperty, while IsDeleted only notifies.
        /// </summary>
        public bool IsModelDirty
        {
            get => _isModelDirty;
            set
            {
                if (_isModelDirty.Equals(value))
                    return;
                _isModelDirty = value;
                this.Notify(nameof(IsModelDirty));
                this.RefreshProperty(nameof(IsModelDirty));
            }
        }

        private bool _isDeleted = false;
        public bool IsDeleted
        {
            get => _isDeleted;
            set
            {
                if (_isDeleted.Equals(value))
                    return;
                _isDeleted = value;
                this.Notify(nameof(IsDeleted));
            }
        }

        /// <summary>
        /// A null IsDefault counts as false, so name "Main" with IsDefault null or false gives
        /// "Main", and with true gives "Main" followed by the default clue resource.
        /// </summary>
        public string Caption => $"{TransactionName}{(IsDefault.GetValueOrDefault(false) ? Resources.WorkspaceInfo_Transaction_DefaultClue : string.Empty)}";

        /// <summary>
        /// A null InteractionMode is read as this value, so a transaction with no stored mode
        /// reports IsNormalMode true and the other two flags false.
        /// </summary>
        public static readonly int DefaultInteractionMode = GuardianInteractionMode.Normal.GetHashCode();
        /// <summary>
        /// The stored int is compared with each enum member's GetHashCode, while
        /// ChangeInteractionMode stores the value with an (int) cast.
        /// </summary>
        public bool IsNormalMode => InteractionMode.GetValueOrDefault(DefaultInteractionMode) == GuardianInteractionMode.Normal.GetHashCode();
        public bool IsReadonlyMode => InteractionMode.GetValueOrDefault(DefaultInteractionMode) == GuardianInteractionMode.Readonly.GetHashCode();
        public bool IsSilentMode => InteractionMode.GetValueOrDefault(DefaultInteractionMode) == GuardianInteractionMode.Silent.GetHashCode();

        [JsonIgnore]
        public string InteractionModeCaption
        {
            get
            {
                if (IsSilentMode)
                    return Resources.CompanySettingsView_SilentModeCaption;
                if (IsReadonlyMode)
                    return Resources.CompanySettingsView_ReadonlyModeCaption;
                return IsNormalMode ? 
                    Resources.CompanySettingsView_NormalCaption
                    : Resources.CompanySettingsView_NormalCaption;
            }
        }

        public static List<ProjectTransaction> GetDefault() => GetDefaultProjectTransactions();

        /// <summary>
        /// Blocks the calling thread until the async fetch completes; a null result from the helper
        /// gives null here rather than an empty list.
        /// </summary>
        public static List<ProjectTransaction> GetDefaultProjectTransactions() => perform_GetDefaultProjectTransactions().ConfigureAwait(false).GetAwaiter().GetResult()?.ToList();

        private static async Task<IList<ProjectTransaction>> perform_GetDefaultProjectTransactions() =>
            await MelreNixAppHelper.Instance.GetDefaultTransactionsAsync2().ConfigureAwait(false);
        #endregion

        #region Helper Methods
        /// <summary>
        /// IsModelDirty becomes true even when the flag already had the requested value and no
        /// property change was raised.
        /// </summary>
        public void ChangeDeleteFlag(bool deleted = true)
        {
            IsDeleted = deleted;
            IsModelDirty = true;
        }
        public void ChangeDefaultFlag(bool isDefault = true)
        {
            IsDefault = isDefault;
            IsModelDirty = true;
        }

        public void ChangeInteractionMode(GuardianInteractionMode mode)
        {
            InteractionMode = (int)mode;
            IsModelDirty = true;
        }
        #endregion

        public ProjectTransaction() { }

        /// <summary>
        /// Assignments go through the setters, so notifications fire for every non-null argument.
        /// </summary>
        public ProjectTransaction(string transactionName = default, bool? isDefault = default, int? interactionMode = default)
        {
            TransactionName = transactionName;
            IsDefault = isDefault;
            InteractionMode = interactionMode;
        }

        [JsonProperty(PropertyName = "TransactionName")]
        public string TransactionName
        {
            get => _transactionName;
            set
            {
                // Null-safe ordinal comparison, so setting null over null or the same text raises
                // nothing.
                if (string.Equals(_transactionName, value))
                    return;
                _transactionName = value;

                Notify(nameof(Caption));
                Notify(nameof(TransactionName));
            }
        }
        private string _transactionName;

        [JsonProperty(PropertyName = "IsDefault")]
        public bool? IsDefault
        {
            get => _isDefault;
            set
            {
                // Nullable comparison treats null and false as different, so moving from null to
                // false still notifies Caption.
                if (_isDefault == value)
                    return;
                _isDefault = value;

                Notify(nameof(Caption));
                Notify(nameof(IsDefault));
            }
        }
        private bool? _isDefault;

        [JsonProperty(PropertyName = "InteractionMode")]
        public int? InteractionMode
        {
            get => _interactionMode;
            set
            {
                if (_interactionMode == value)
                    return;
                _interactionMode = value;

                // Every property derived from the mode is notified, because each reads
                // InteractionMode through GetValueOrDefault.
                Notify(nameof(IsNormalMode));
                Notify(nameof(InteractionModeCaption));
                Notify(nameof(IsReadonlyMode));
                Notify(nameof(IsSilentMode));
                Notify(nameof(InteractionMode));
            }
        }
        private int? _interactionMode;
    }
}
