/*
 * Describes a workspace's settings as a Json.NET document whose property names, including id,
 * _etag, _ts and _ttl, are fixed by JsonProperty attributes, so renaming a C# property does not
 * change the stored shape. GetDefault builds a starting instance from the current license and
 * Revit session. The parameterless and all-optional constructors let callers or the deserializer
 * fill every field. The class inherits NotifyPropertyBase, but its auto-properties raise no change
 * notifications themselves.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Revit.Applications;

namespace Soap.Models
{
	/// <summary>
	/// This class is only a data model, except for structures mimicking Entity DB structure.
	/// </summary>
	[Serializable]
	public class WorkspaceSettings : NotifyPropertyBase
	{
		/// <summary>
		/// The workspace guid comes from the session's FetchWorkspaceInfo and is null when that
		/// returns null. Id, sync, registration and interaction sections stay null here, so readers
		/// of a default instance must null-check them.
		/// </summary>
		public static WorkspaceSettings GetDefault(WorkspaceInfo workspaceInfo)
		{
			return new WorkspaceSettings
			{
				CompanyLicenseGuid = SoapApplication.LicenseInfo.CompanyId,
				SelectedCloudMapsetIds = new List<int?>(),
				WorkspaceGuid = RevitSessionLocal.Instance.FetchWorkspaceInfo()?.WorkspaceGuid,
				WorksetManagerSetting = WorksetManagerSetting.GetDefault(),
				CustomTabsSettings = CustomTabSettings.DefaultTab()
			};
		}

		/// <summary>
		/// Leaves every property null, so an instance can be created first and have its properties
		/// assigned afterwards, as Json.NET does when a public parameterless constructor exists.
		/// </summary>
		public WorkspaceSettings()
		{
		}

		/// <summary>
		/// Copies each argument onto its property with no validation or defaulting, so omitted
		/// arguments become null. A bare new WorkspaceSettings() still binds to the parameterless
		/// constructor, because C# prefers the overload that needs no default arguments.
		/// </summary>
		public WorkspaceSettings(string id = null, string _etag = null, long? _ts = default, int? _ttl = default,
			string companyLicenseGuid = null, int? entityDBOwnerCompanyId = default, string workspaceGuid = null,
			IList<int?> selectedCloudMapsetIds = null, ProjectRegistrationSettings projectRegistrationSettings = null,
			WorkspaceSyncSettings syncSettings = null, UserInteractionSettings userInteractionSettings = null,
			WorksetManagerSetting worksetManagerSetting = null, CustomInteractionSettings customInteractionSettings = null,
			RegistrationSetup projectRegistrationSetup = null, RegistrationSetup familyRegistrationSetup = null,
			FileRegistrationSetupV2 fileRegistrationSetupV2 = null, IList<CustomTabSettings> customTabsSettings = null)
		{
			Id = id;
			// The this. qualifier is needed because these parameters share their names with the
			// properties.
			this._etag = _etag;
			this._ts = _ts;
			this._ttl = _ttl;
			CompanyLicenseGuid = companyLicenseGuid;
			EntityDBOwnerCompanyId = entityDBOwnerCompanyId;
			WorkspaceGuid = workspaceGuid;
			SelectedCloudMapsetIds = selectedCloudMapsetIds;
			ProjectRegistrationSettings = projectRegistrationSettings;
			SyncSettings = syncSettings;
			UserInteractionSettings = userInteractionSettings;
			WorksetManagerSetting = worksetManagerSetting;
			CustomInteractionSettings = customInteractionSettings;
			ProjectRegistrationSetup = projectRegistrationSetup;
			FamilyRegistrationSetup = familyRegistrationSetup;
			FileRegistrationSetupV2 = fileRegistrationSetupV2;
			CustomTabsSettings = customTabsSettings;
		}

		/// <summary>
		/// Serialized as lowercase id, unlike most other properties, which keep their C# names.
		/// </summary>
		[JsonProperty(PropertyName = "id")]
		public string Id { get; set; }

		/// <summary>
		/// Along with _ts and _ttl, this value is only stored and passed through; within this class
		/// only the constructor assigns it.
		/// </summary>
		[JsonProperty(PropertyName = "_etag")]
		public string _etag { get; set; }

		[JsonProperty(PropertyName = "_ts")]
		public long? _ts { get; set; }

		[JsonProperty(PropertyName = "_ttl")]
		public int? _ttl { get; set; }

		[JsonProperty(PropertyName = "CompanyLicenseGuid")]
		public string CompanyLicenseGuid { get; set; }

		/// <summary>
		/// The JSON name contains an underscore, EntityDB_OwnerCompanyId, so it differs from the C#
		/// property name.
		/// </summary>
		[JsonProperty(PropertyName = "EntityDB_OwnerCompanyId")]
		public int? EntityDBOwnerCompanyId { get; set; }

		[JsonProperty(PropertyName = "WorkspaceGuid")]
		public string WorkspaceGuid { get; set; }

		/// <summary>
		/// Entries are nullable ints, so the list may hold null items; GetDefault starts it as an
		/// empty list rather than null.
		/// </summary>
		[JsonProperty(PropertyName = "SelectedCloudMapsetIds")]
		public IList<int?> SelectedCloudMapsetIds { get; set; }

		[JsonProperty(PropertyName = "ProjectRegistrationSettings")]
		public ProjectRegistrationSettings ProjectRegistrationSettings { get; set; }

		[JsonProperty(PropertyName = "SyncSettings")]
		public WorkspaceSyncSettings SyncSettings { get; set; }

		[JsonProperty(PropertyName = "UserInteractionSettings")]
		public UserInteractionSettings UserInteractionSettings { get; set; }

		[JsonProperty(PropertyName = "WorksetManagerSetting")]
		public WorksetManagerSetting WorksetManagerSetting { get; set; }

		[JsonProperty(PropertyName = "CustomInteractionSettings")]
		public CustomInteractionSettings CustomInteractionSettings { get; set; }

		[JsonProperty(PropertyName = "ProjectRegistrationSetup")]
		public RegistrationSetup ProjectRegistrationSetup { get; set; }

		[JsonProperty(PropertyName = "FamilyRegistrationSetup")]
		public RegistrationSetup FamilyRegistrationSetup { get; set; }

		[JsonProperty(PropertyName = "FileRegistrationSetupV2")]
		public FileRegistrationSetupV2 FileRegistrationSetupV2 { get; set; }

		/// <summary>
		/// GetDefault fills this list with the result of CustomTabSettings.DefaultTab().
		/// </summary>
		[JsonProperty(PropertyName = "CustomTabsSettings")]
		public IList<CustomTabSettings> CustomTabsSettings { get; set; }
	}
}
