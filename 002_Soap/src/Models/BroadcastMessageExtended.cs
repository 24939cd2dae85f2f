namespace Soap.Models
{
    /// <summary>
    /// A broadcast message as the client shows it; BroadcastMessage.Create turns it back.
    /// </summary>
    public class BroadcastMessageExtended : BroadcastMessage
    {
        public static BroadcastMessageExtended Create(BroadcastMessage broadcastMessage)
        {
            if (broadcastMessage == null)
                return null;
            return new BroadcastMessageExtended()
            {
                BroadcastMessageGuid = broadcastMessage.BroadcastMessageGuid,
                Id = broadcastMessage.Id,
                CompanyLicenseGuid = broadcastMessage.CompanyLicenseGuid,
                AuthoredMessageGuid = broadcastMessage.AuthoredMessageGuid,
                UserRole = broadcastMessage.UserRole,
                TargetType = broadcastMessage.TargetType,
                TargetGuid = broadcastMessage.TargetGuid,
                Subject = broadcastMessage.Subject,
                PlainText = broadcastMessage.PlainText,
                IsMessageEdited = broadcastMessage.IsMessageEdited,
                HasActiveViewInfo = broadcastMessage.HasActiveViewInfo,
                ExpiryUTC = broadcastMessage.ExpiryUTC,
                SentBy = broadcastMessage.SentBy,
                SentDatetime = broadcastMessage.SentDatetime,
                IsSeen = broadcastMessage.IsSeen
            };
        }

        public static BroadcastMessageExtended Create(AuthoredMessage authoredMessage)
        {
            if (authoredMessage == null)
                return null;
            return new BroadcastMessageExtended()
            {
                CompanyLicenseGuid = authoredMessage.CompanyLicenseGuid,
                AuthoredMessageGuid = authoredMessage.AuthoredMessageGuid,
                TargetType = authoredMessage.TargetType,
                Subject = authoredMessage.Subject,
                PlainText = authoredMessage.PlainText,
                IsMessageEdited = authoredMessage.IsEdited,
                HasActiveViewInfo = authoredMessage.ActiveViewInfo != null,
                ExpiryUTC = authoredMessage.ExpiryUTC,
                SentBy = authoredMessage.CreatedBy,
                SentDatetime = authoredMessage.CreatedDate
            };
        }

        public bool IsEdited => IsMessageEdited == true;

        public MelreNix.Model.MessageTargetType MessageTargetType => (MelreNix.Model.MessageTargetType)TargetType.GetValueOrDefault();

        /// <summary>
        /// Takes the content and targeting values of an updated copy of this message.
        /// </summary>
        public void Acquire(BroadcastMessageExtended other)
        {
            if (other == null)
                return;
            CompanyLicenseGuid = other.CompanyLicenseGuid;
            AuthoredMessageGuid = other.AuthoredMessageGuid;
            UserRole = other.UserRole;
            TargetType = other.TargetType;
            TargetGuid = other.TargetGuid;
            Subject = other.Subject;
            PlainText = other.PlainText;
            IsMessageEdited = other.IsMessageEdited;
            HasActiveViewInfo = other.HasActiveViewInfo;
            ExpiryUTC = other.ExpiryUTC;
            SentBy = other.SentBy;
            SentDatetime = other.SentDatetime;
        }
    }
}
