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
    }
}
