using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class AuthoredMessage : NotifyPropertyBase
    {
        [JsonProperty(PropertyName = "ActiveViewInfo")]
        public ViewInfo ActiveViewInfo { get; set; }

        [JsonProperty(PropertyName = "AuthorNameTitle")]
        public string AuthorNameTitle { get; set; }

        [JsonProperty(PropertyName = "AuthoredMessageGuid")]
        public string AuthoredMessageGuid { get; set; }

        [JsonProperty(PropertyName = "CompanyLicenseGuid")]
        public string CompanyLicenseGuid { get; set; }

        [JsonProperty(PropertyName = "CreatedBy")]
        public string CreatedBy { get; set; }

        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate { get; set; }

        [JsonProperty(PropertyName = "ExpiryUTC")]
        public DateTime? ExpiryUTC { get; set; }

        [JsonProperty(PropertyName = "ExtentHeight")]
        public double? ExtentHeight { get; set; }

        [JsonProperty(PropertyName = "ExtentWidth")]
        public double? ExtentWidth { get; set; }

        [JsonProperty(PropertyName = "IsEdited")]
        public bool? IsEdited { get; set; }

        [JsonProperty(PropertyName = "IsMessageEdited")]
        public bool IsMessageEdited { get; set; }

        [JsonProperty(PropertyName = "IsTargetMultiple")]
        public bool? IsTargetMultiple { get; set; }

        [JsonProperty(PropertyName = "LastModifiedBy")]
        public string LastModifiedBy { get; set; }

        [JsonIgnore]
        public MelreNix.Model.MessageTargetType MessageTargetType => (MelreNix.Model.MessageTargetType)TargetType.GetValueOrDefault();

        [JsonProperty(PropertyName = "MessageViewTitle")]
        public string MessageViewTitle { get; set; }

        [JsonProperty(PropertyName = "MinWidth")]
        public double? MinWidth { get; set; }

        [JsonProperty(PropertyName = "PlainText")]
        public string PlainText { get; set; }

        [JsonProperty(PropertyName = "RTFMessage")]
        public string RTFMessage { get; set; }

        [JsonProperty(PropertyName = "Subject")]
        public string Subject { get; set; }

        [JsonProperty(PropertyName = "TargetType")]
        public int? TargetType { get; set; }

        [JsonProperty(PropertyName = "Title")]
        public string Title { get; set; }

        /// <summary>Takes every value of another copy of this message, as an edit of it arrives.</summary>
        public void Acquire(AuthoredMessage other)
        {
            if (other == null)
                return;
            ActiveViewInfo = other.ActiveViewInfo;
            AuthorNameTitle = other.AuthorNameTitle;
            AuthoredMessageGuid = other.AuthoredMessageGuid;
            CompanyLicenseGuid = other.CompanyLicenseGuid;
            CreatedBy = other.CreatedBy;
            CreatedDate = other.CreatedDate;
            ExpiryUTC = other.ExpiryUTC;
            ExtentHeight = other.ExtentHeight;
            ExtentWidth = other.ExtentWidth;
            IsEdited = other.IsEdited;
            IsMessageEdited = other.IsMessageEdited;
            IsTargetMultiple = other.IsTargetMultiple;
            LastModifiedBy = other.LastModifiedBy;
            MessageViewTitle = other.MessageViewTitle;
            MinWidth = other.MinWidth;
            PlainText = other.PlainText;
            RTFMessage = other.RTFMessage;
            Subject = other.Subject;
            TargetType = other.TargetType;
            Title = other.Title;
        }
    }
}
