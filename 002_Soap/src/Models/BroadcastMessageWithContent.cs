using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    /// <summary>
    /// A broadcast message together with the authored message that holds its content.
    /// </summary>
    [Serializable]
    public class BroadcastMessageWithContent : NotifyPropertyBase
    {
        private bool isIngestedFromSignalR;

        [JsonProperty(PropertyName = "AuthoredMessage")]
        public AuthoredMessage AuthoredMessage { get; set; }

        [JsonProperty(PropertyName = "BroadcastMessage")]
        public BroadcastMessageExtended BroadcastMessage { get; set; }

        [JsonIgnore]
        public Soap.Messaging.BroadcastMessageViewModel BroadcastMessageViewModel { get; set; }

        [JsonIgnore]
        public bool ContentLoaded { get; set; }

        [JsonIgnore]
        public bool IsIngestedFromSignalR { get => this.isIngestedFromSignalR; private set => this.SetProperty(ref this.isIngestedFromSignalR, value); }

        /// <summary>
        /// Raises the flag for about one second and then clears it again, as ActivityFeed does.
        /// </summary>
        public void SetIsIngestedFromSignalR()
        {
            this.IsIngestedFromSignalR = true;

            Task.Delay(1000).ContinueWith(t => Task.Run(() => this.IsIngestedFromSignalR = false));
        }

        /// <summary>
        /// A copy through JSON: the view model is not copied, the read state is.
        /// </summary>
        public BroadcastMessageWithContent DeepClone()
        {
            var copy = JsonConvert.DeserializeObject<BroadcastMessageWithContent>(JsonConvert.SerializeObject(this));
            copy.ContentLoaded = ContentLoaded;
            if (copy.BroadcastMessage != null)
                copy.BroadcastMessage.IsSeen = BroadcastMessage?.IsSeen;
            return copy;
        }

        /// <summary>The authored message of this broadcast, fetched from the back end when not loaded yet.</summary>
        public async Task<AuthoredMessage> GetAuthoredMessageAsync()
        {
            if (AuthoredMessage != null && ContentLoaded)
                return AuthoredMessage;

            var authoredMessageGuid = AuthoredMessage?.AuthoredMessageGuid ?? BroadcastMessage?.AuthoredMessageGuid;
            if (string.IsNullOrEmpty(authoredMessageGuid))
                return AuthoredMessage;

            var authoredMessage = await Mapping.MelreNixAppHelper.Instance.GetAuthoredMessageAsync(authoredMessageGuid).ConfigureAwait(false);
            if (authoredMessage != null)
            {
                AuthoredMessage = authoredMessage;
                ContentLoaded = true;
            }
            return AuthoredMessage;
        }

        [JsonProperty(PropertyName = "IsDeleted")]
        public bool IsDeleted { get; set; }
    }
}
