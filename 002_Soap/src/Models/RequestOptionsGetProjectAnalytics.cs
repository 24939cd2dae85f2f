/*
 * Carries the inputs for a project analytics request as one flat JSON object, with each key fixed
 * by its JsonProperty attribute rather than by the serializer's naming policy. Every field is
 * nullable and nothing is validated, so a property left null simply means the caller did not
 * supply it.
 */
using System;
using Newtonsoft.Json;

namespace Soap.Models
{
    public class RequestOptionsGetProjectAnalytics
    {
        /// <summary>
        /// Newtonsoft uses this public parameterless constructor when reading JSON, then fills each
        /// property through its setter.
        /// </summary>
        public RequestOptionsGetProjectAnalytics() { }
        /// <summary>
        /// All parameters default to null, so callers can name only the ones they need; a bare new
        /// call binds to the parameterless overload instead, because C# prefers the overload that
        /// needs no defaults filled in.
        /// </summary>
        public RequestOptionsGetProjectAnalytics(Nullable<bool> isWorkshared = null, Nullable<int> currentLocalVersion = null, Nullable<bool> hasUnsynchedChangesInLocal = null, string userName = null, global::Soap.Models.DocumentInformation docInfoWithLocalPath = null, string continuationToken = null, string customaPagingContinuationCode = null, Nullable<int> pageSize = null)
        {
            this.IsWorkshared = isWorkshared;
            this.CurrentLocalVersion = currentLocalVersion;
            this.HasUnsynchedChangesInLocal = hasUnsynchedChangesInLocal;
            this.UserName = userName;
            this.DocInfoWithLocalPath = docInfoWithLocalPath;
            this.ContinuationToken = continuationToken;
            this.CustomaPagingContinuationCode = customaPagingContinuationCode;
            this.PageSize = pageSize;
        }
        [JsonProperty(PropertyName = "IsWorkshared")]
        public Nullable<bool> IsWorkshared { get; set; }

        [JsonProperty(PropertyName = "CurrentLocalVersion")]
        public Nullable<int> CurrentLocalVersion { get; set; }

        [JsonProperty(PropertyName = "HasUnsynchedChangesInLocal")]
        public Nullable<bool> HasUnsynchedChangesInLocal { get; set; }

        [JsonProperty(PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(PropertyName = "DocInfoWithLocalPath")]
        public global::Soap.Models.DocumentInformation DocInfoWithLocalPath { get; set; }

        [JsonProperty(PropertyName = "ContinuationToken")]
        public string ContinuationToken { get; set; }

        [JsonProperty(PropertyName = "CustomaPagingContinuationCode")]
        public string CustomaPagingContinuationCode { get; set; }

        [JsonProperty(PropertyName = "PageSize")]
        public Nullable<int> PageSize { get; set; }
    }
}
