/*
 * Gathers the filters and paging values of a broadcast-message listing into one object that
 * Newtonsoft.Json serializes under the keys named in the attributes. It carries two paging schemes
 * side by side, a continuation token with a page size and a Top/Skip pair, and nothing in this
 * class requires one or forbids both. The constructor only copies its fifteen optional arguments
 * into properties.
 */
namespace Soap.Models
{
    using Newtonsoft.Json;
    
    /// <summary>
    /// Request options for AllBroadcastMessage
    /// </summary>
    public class RequestOptionPagedAllBroadcastMessage
    {
        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionPagedAllBroadcastMessage class.
        /// </summary>
        public RequestOptionPagedAllBroadcastMessage() { }

        /// <summary>
        /// Initializes a new instance of the
        /// RequestOptionPagedAllBroadcastMessage class.
        /// </summary>
        public RequestOptionPagedAllBroadcastMessage(string projectGuid = default(string), string groupGuid = default(string), string username = default(string), bool? showAllMessages = default(bool?), bool? showCompanyMessages = default(bool?), bool? showGroupMessages = default(bool?), bool? showProjectMessages = default(bool?), bool? showUnseenMessages = default(bool?), bool? showSeenMessages = default(bool?), bool? showScreenshotMessages = default(bool?), string searchText = default(string), string continuationToken = default(string), int? pageSize = default(int?), int? top = default(int?), int? skip = default(int?))
        {
            // Each assignment stores the argument unchanged; no trimming of SearchText and no
            // checking of the guid strings happens here.
            ProjectGuid = projectGuid;
            GroupGuid = groupGuid;
            Username = username;
            // The seven Show flags are nullable bools with no default, so a flag that is not
            // passed stays null instead of false, and no combination, such as ShowSeenMessages and
            // ShowUnseenMessages both true, is checked here.
            ShowAllMessages = showAllMessages;
            ShowCompanyMessages = showCompanyMessages;
            ShowGroupMessages = showGroupMessages;
            ShowProjectMessages = showProjectMessages;
            ShowUnseenMessages = showUnseenMessages;
            ShowSeenMessages = showSeenMessages;
            ShowScreenshotMessages = showScreenshotMessages;
            SearchText = searchText;
            ContinuationToken = continuationToken;
            PageSize = pageSize;
            Top = top;
            Skip = skip;
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ProjectGuid")]
        public string ProjectGuid { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "GroupGuid")]
        public string GroupGuid { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Username")]
        public string Username { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ShowAllMessages")]
        public bool? ShowAllMessages { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ShowCompanyMessages")]
        public bool? ShowCompanyMessages { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ShowGroupMessages")]
        public bool? ShowGroupMessages { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ShowProjectMessages")]
        public bool? ShowProjectMessages { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ShowUnseenMessages")]
        public bool? ShowUnseenMessages { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ShowSeenMessages")]
        public bool? ShowSeenMessages { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ShowScreenshotMessages")]
        public bool? ShowScreenshotMessages { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "SearchText")]
        public string SearchText { get; set; }

        /// <summary>
        /// The token is a string passed through as is; leaving it null while setting PageSize to 25
        /// sends "ContinuationToken": null and "PageSize": 25 under the serializer's default null
        /// handling.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "PageSize")]
        public int? PageSize { get; set; }

        /// <summary>
        /// Top and Skip are separate from PageSize and ContinuationToken; setting both pairs sends
        /// both, and this class does not choose between them.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "Top")]
        public int? Top { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Skip")]
        public int? Skip { get; set; }

    }
}
