/*
 * Holds workspace sync options for JSON storage. The update mode is kept as a raw nullable int,
 * and a typed enum view is exposed over it. The enum getter returns null for missing or undefined
 * values. The dirty flag notifies listeners only when its value actually changes.
 */
using MelreNix.Model;
using Soap.MVVM;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography.X509Certificates;
using Soap.Revit.Applications;

namespace Soap.Models
{
	/// <summary>
	/// Workspace related settings.
	/// </summary>
	[Serializable]
	public class WorkspaceSyncSettings : NotifyPropertyBase
	{
		private bool _isModelDirty = false;
		public bool IsModelDirty
		{
			get =>_isModelDirty;
			set
			{
				// Returning early on an equal value keeps bindings from being notified when
				// nothing changed.
				if (_isModelDirty == value) return;

				_isModelDirty = value;

				RefreshProperty(nameof(IsModelDirty));
			}
		}

		public UpdateSyncedProjectPropertiesMode? UpdateSyncedProjectPropertiesMode
		{
			get
			{
				if (UpdateSyncedProjectPropertiesModeValue != null)
				{
					var mode =
						(UpdateSyncedProjectPropertiesMode?)UpdateSyncedProjectPropertiesModeValue;
					// A stored number the enum does not define yields null rather than an
					// out-of-range enum value.
					if (Enum.IsDefined(typeof(UpdateSyncedProjectPropertiesMode), mode))
						return mode;
				}

				return null;
			}
			set
			{
				// The comparison goes through the getter. If the stored int is not a defined mode,
				// the getter reads null, so assigning null returns early and leaves that raw int
				// in place.
				if (UpdateSyncedProjectPropertiesMode == value) return;

				UpdateSyncedProjectPropertiesModeValue = (int?)value;
			}
		}

		/// <summary>
		/// The raw value 2 is written directly, bypassing the enum check.
		/// </summary>
		public static WorkspaceSyncSettings GetDefault()
		{
			return new WorkspaceSyncSettings
			{
				IsAutomaticallySetSyncRelationships = false,
				UpdateSyncedProjectPropertiesModeValue = 2
			};
		}

		public WorkspaceSyncSettings()
		{
		}

		public WorkspaceSyncSettings(bool? isAutomaticallySetSyncRelationships = default, int? updateSyncedProjectPropertiesModeValue = default)
		{
			IsAutomaticallySetSyncRelationships = isAutomaticallySetSyncRelationships;
			UpdateSyncedProjectPropertiesModeValue = updateSyncedProjectPropertiesModeValue;
		}

		[JsonProperty(PropertyName = "IsAutomaticallySetSyncRelationships")]
		public bool? IsAutomaticallySetSyncRelationships { get; set; }

		[JsonProperty(PropertyName = "UpdateSyncedProjectPropertiesModeValue")]
		public int? UpdateSyncedProjectPropertiesModeValue { get; set; }
	}
}
