/*
 * A change-notifying data model for one broadcast message, mapped to JSON through Newtonsoft
 * attributes. Every property setter compares the new value with its backing field, returns early
 * when they are equal and otherwise stores it and raises NotifyPropertyChanged, so bound views
 * only hear about real changes. Instances come from JSON deserialization, from the
 * optional-argument constructor, or from Create, which copies an extended message. IsSeen is local
 * state: it is excluded from JSON and starts as false rather than null.
 */
using Soap.MVVM;
using System;
using Newtonsoft.Json;
namespace Soap.Models
{
	[Serializable]
	public class BroadcastMessage : NotifyPropertyBase
	{
		/// <summary>
		/// Apart from isseen, every backing field starts null, so a setter given null on a fresh
		/// instance returns early without notifying.
		/// </summary>
		private string broadcastmessageguid;
		private string id;
		private string etag;
		private long? ts;
		private int? ttl;
		private string companylicenseguid;
		private string authoredmessageguid;
		private string userrole;
		private int? targettype;
		private string targetguid;
		private string subject;
		private string plaintext;
		private bool? ismessageedited;
		private bool? hasactiveviewinfo;
		private DateTime? expiryutc;
		private string sentby;
		private DateTime? sentdatetime;

		/// <summary>
		/// Because IsSeen is never read from JSON and the full constructor does not set it, this
		/// initializer is what leaves it false on those paths.
		/// </summary>
		private bool?isseen = false;

		/// <summary>
		/// Json.NET neither writes nor reads this property, so a round trip through JSON resets it
		/// to the false initializer.
		/// </summary>
		[JsonIgnore]		
		public bool? IsSeen { 
			get
			{
				return isseen;
			}
			set
			{
				// The lifted comparison treats null == null as equal and null versus false as
				// different, so changing from null to false still notifies.
				if (isseen == value)
					return;
				isseen = value;

				NotifyPropertyChanged(nameof(IsSeen));
			}
		}

		/// <summary>
		/// Copies the message fields but not Id, _etag, _ts or _ttl, which stay null on the result.
		/// A null IsSeen on the source becomes false here. Passing a null argument throws
		/// NullReferenceException on the first member access.
		/// </summary>
		public static BroadcastMessage Create(BroadcastMessageExtended broadcastMessageExtended)
		{
			return new BroadcastMessage()
			{
				BroadcastMessageGuid = broadcastMessageExtended.BroadcastMessageGuid,
				CompanyLicenseGuid = broadcastMessageExtended.CompanyLicenseGuid,
				AuthoredMessageGuid = broadcastMessageExtended.AuthoredMessageGuid,
				UserRole = broadcastMessageExtended.UserRole,
				TargetType = broadcastMessageExtended.TargetType,
				TargetGuid = broadcastMessageExtended.TargetGuid,
				Subject = broadcastMessageExtended.Subject,
				PlainText = broadcastMessageExtended.PlainText,
				IsMessageEdited = broadcastMessageExtended.IsMessageEdited,
				HasActiveViewInfo = broadcastMessageExtended.HasActiveViewInfo,
				ExpiryUTC = broadcastMessageExtended.ExpiryUTC,
				SentBy = broadcastMessageExtended.SentBy,
				SentDatetime = broadcastMessageExtended.SentDatetime,
				IsSeen = broadcastMessageExtended.IsSeen ?? false
			};
		}

		/// <summary>
		/// A bare new BroadcastMessage() binds here rather than to the all-optional constructor,
		/// because C# overload resolution prefers a candidate that needs no omitted optional
		/// arguments. Json.NET also uses a public parameterless constructor when one exists.
		/// </summary>
		public BroadcastMessage()
		{

		}

		/// <summary>
		/// Every parameter is optional, so callers can name only the fields they have. Omitted ones
		/// stay null.
		/// </summary>
		public BroadcastMessage(
			string broadcastMessageGuid = default(string), 
			string id = default(string), 
			string _etag = default(string), 
			long? _ts = default(long?), 
			int? _ttl = default(int?), 
			string companyLicenseGuid = default(string), 
			string authoredMessageGuid = default(string), 
			string userRole = default(string), 
			int? targetType = default(int?), 
			string targetGuid = default(string), 
			string subject = default(string), 
			string plainText = default(string), 
			bool? isMessageEdited = default(bool?), 
			bool? hasActiveViewInfo = default(bool?), 
			DateTime? expiryUTC = default(DateTime?), 
			string sentBy = default(string), 
			DateTime? sentDatetime = default(DateTime?)
			)
		{
			// Assignment goes through the property setters rather than the fields, so each
			// non-null argument raises its change notification during construction.
			this.BroadcastMessageGuid = broadcastMessageGuid;
			this.Id = id;
			this._etag = _etag;
			this._ts = _ts;
			this._ttl = _ttl;
			this.CompanyLicenseGuid = companyLicenseGuid;
			this.AuthoredMessageGuid = authoredMessageGuid;
			this.UserRole = userRole;
			this.TargetType = targetType;
			this.TargetGuid = targetGuid;
			this.Subject = subject;
			this.PlainText = plainText;
			this.IsMessageEdited = isMessageEdited;
			this.HasActiveViewInfo = hasActiveViewInfo;
			this.ExpiryUTC = expiryUTC;
			this.SentBy = sentBy;
			this.SentDatetime = sentDatetime;
			
		}

		[JsonProperty(PropertyName = "BroadcastMessageGuid")]
		public string BroadcastMessageGuid {
			get
			{
				return this.broadcastmessageguid;
			}
			set
			{				
				// Static String.Equals is ordinal and null-safe. Null equals null, but null and ""
				// differ, so setting "" on an unset property notifies.
				if (String.Equals(this.broadcastmessageguid, value))
					return;

				this.broadcastmessageguid = value;
				
				NotifyPropertyChanged(nameof(BroadcastMessageGuid));
			}
		}
		/// <summary>
		/// Unlike the other properties, the JSON name here is lowercase "id", so incoming JSON must
		/// use that spelling to fill Id.
		/// </summary>
		[JsonProperty(PropertyName = "id")]
		public string Id {
			get
			{
				return this.id;
			}
			set
			{				
				if (String.Equals(this.id, value))
					return;

				this.id = value;
				
				NotifyPropertyChanged(nameof(Id));
			}
		}
		[JsonProperty(PropertyName = "_etag")]
		public string _etag {
			get
			{
				return this.etag;
			}
			set
			{				
				if (String.Equals(this.etag, value))
					return;

				this.etag = value;
				
				NotifyPropertyChanged(nameof(_etag));
			}
		}
		[JsonProperty(PropertyName = "_ts")]
		public long? _ts {
			get
			{
				return this.ts;
			}
			set
			{				
				// Nullable long comparison, for example null to 0 counts as a change, and 0 to 0
				// does not.
				if (this.ts == value)
					return;

				this.ts = value;
				
				NotifyPropertyChanged(nameof(_ts));
			}
		}
		[JsonProperty(PropertyName = "_ttl")]
		public int? _ttl {
			get
			{
				return this.ttl;
			}
			set
			{				
				if (this.ttl == value)
					return;

				this.ttl = value;
				
				NotifyPropertyChanged(nameof(_ttl));
			}
		}
		[JsonProperty(PropertyName = "CompanyLicenseGuid")]
		public string CompanyLicenseGuid {
			get
			{
				return this.companylicenseguid;
			}
			set
			{				
				if (String.Equals(this.companylicenseguid, value))
					return;

				this.companylicenseguid = value;
				
				NotifyPropertyChanged(nameof(CompanyLicenseGuid));
			}
		}
		[JsonProperty(PropertyName = "AuthoredMessageGuid")]
		public string AuthoredMessageGuid {
			get
			{
				return this.authoredmessageguid;
			}
			set
			{				
				if (String.Equals(this.authoredmessageguid, value))
					return;

				this.authoredmessageguid = value;
				
				NotifyPropertyChanged(nameof(AuthoredMessageGuid));
			}
		}
		[JsonProperty(PropertyName = "UserRole")]
		public string UserRole {
			get
			{
				return this.userrole;
			}
			set
			{				
				if (String.Equals(this.userrole, value))
					return;

				this.userrole = value;
				
				NotifyPropertyChanged(nameof(UserRole));
			}
		}
		[JsonProperty(PropertyName = "TargetType")]
		public int? TargetType {
			get
			{
				return this.targettype;
			}
			set
			{				
				if (this.targettype == value)
					return;

				this.targettype = value;
				
				NotifyPropertyChanged(nameof(TargetType));
			}
		}
		[JsonProperty(PropertyName = "TargetGuid")]
		public string TargetGuid {
			get
			{
				return this.targetguid;
			}
			set
			{				
				if (String.Equals(this.targetguid, value))
					return;

				this.targetguid = value;
				
				NotifyPropertyChanged(nameof(TargetGuid));
			}
		}
		[JsonProperty(PropertyName = "Subject")]
		public string Subject {
			get
			{
				return this.subject;
			}
			set
			{				
				if (String.Equals(this.subject, value))
					return;

				this.subject = value;
				
				NotifyPropertyChanged(nameof(Subject));
			}
		}
		[JsonProperty(PropertyName = "PlainText")]
		public string PlainText {
			get
			{
				return this.plaintext;
			}
			set
			{				
				if (String.Equals(this.plaintext, value))
					return;

				this.plaintext = value;
				
				NotifyPropertyChanged(nameof(PlainText));
			}
		}
		[JsonProperty(PropertyName = "IsMessageEdited")]
		public bool? IsMessageEdited {
			get
			{
				return this.ismessageedited;
			}
			set
			{				
				// As with IsSeen, false and null are distinct values here, so clearing to null
				// notifies.
				if (this.ismessageedited == value)
					return;

				this.ismessageedited = value;
				
				NotifyPropertyChanged(nameof(IsMessageEdited));
			}
		}
		[JsonProperty(PropertyName = "HasActiveViewInfo")]
		public bool? HasActiveViewInfo {
			get
			{
				return this.hasactiveviewinfo;
			}
			set
			{				
				if (this.hasactiveviewinfo == value)
					return;

				this.hasactiveviewinfo = value;
				
				NotifyPropertyChanged(nameof(HasActiveViewInfo));
			}
		}
		[JsonProperty(PropertyName = "ExpiryUTC")]
		public DateTime? ExpiryUTC {
			get
			{
				return this.expiryutc;
			}
			set
			{				
				// DateTime equality compares ticks only and ignores Kind. A value for the same
				// instant with a different Kind is therefore treated as unchanged, and the stored
				// Kind is kept.
				if (this.expiryutc == value)
					return;

				this.expiryutc = value;
				
				NotifyPropertyChanged(nameof(ExpiryUTC));
			}
		}
		[JsonProperty(PropertyName = "SentBy")]
		public string SentBy {
			get
			{
				return this.sentby;
			}
			set
			{				
				if (String.Equals(this.sentby, value))
					return;

				this.sentby = value;
				
				NotifyPropertyChanged(nameof(SentBy));
			}
		}
		[JsonProperty(PropertyName = "SentDatetime")]
		public DateTime? SentDatetime {
			get
			{
				return this.sentdatetime;
			}
			set
			{				
				// Same tick-only comparison as ExpiryUTC, so a change only in Kind is dropped
				// without notification.
				if (this.sentdatetime == value)
					return;

				this.sentdatetime = value;
				
				NotifyPropertyChanged(nameof(SentDatetime));
			}
		}

	}
}
