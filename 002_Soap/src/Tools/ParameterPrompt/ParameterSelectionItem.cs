/*
 * Models one selectable parameter node in the parameter prompt tree and tracks whether the user
 * has enabled it. The factory methods build nodes from Revit shared, family, project and built-in
 * parameters, or a placeholder dummy. Each factory then looks for a matching entry in previously
 * saved settings and attaches it. Setting IsAllowed to a different value through the base setter
 * calls HandleIsAllowedChanged, which creates or clears the per-parameter settings and marks the
 * node dirty. The PromptOnEachInstance and IsEachInstanceAvailable properties read from those
 * settings, so each settings change raises notifications for them.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.Properties;
using static Soap.Utils.RevitUtils;
using System;
using System.Linq;

using static Soap.Tools.ParameterPrompt.ParameterSelectionListSource;

namespace Soap.Tools.ParameterPrompt
{
	public class ParameterSelectionItem: ParameterSelectionItemBase, Soap.VisualHierarchy.IGenericHierarchyConcreteData
	{
		private string _parameterName;
		private long _paramId;
		private string _paramGuid;
		private string _paramDescription;
		private string _paramGroup;
		private string _familyName;
		private int? _viewType;

		public string ParameterName
		{
			get => _parameterName;
			set
			{
				// Caption reads ParameterName, so bound captions are notified along with the name
				// itself.
				if (string.Equals(_parameterName, value, StringComparison.Ordinal)) return;
				_parameterName = value;
				NotifyPropertyChanged(nameof(Caption));
				NotifyPropertyChanged();
			}
		}
		public long ParameterId
		{
			get => _paramId;
			set
			{
				if (_paramId == value) return;
				_paramId = value;
				NotifyPropertyChanged();
			}
		}
		public string ParameterGuid
		{
			get => _paramGuid;
			set
			{
				if (string.Equals(_paramGuid, value, StringComparison.Ordinal)) return;
				_paramGuid = value;
				// CaptionAnnotation is built from the GUID for shared parameters, so it must be
				// refreshed when the GUID changes.
				NotifyPropertyChanged(nameof(CaptionAnnotation));
				NotifyPropertyChanged();
			}
		}
		public string ParameterDescription
		{
			get => _paramDescription;
			set
			{
				if (string.Equals(_paramDescription, value, StringComparison.Ordinal)) return;
				_paramDescription = value;
				NotifyPropertyChanged();
			}
		}
		public string ParameterGroupCaption
		{
			get => _paramGroup;
			set
			{
				if (string.Equals(_paramGroup, value, StringComparison.Ordinal)) return;
				_paramGroup = value;
				NotifyPropertyChanged();
			}
		}
		public string FamilyName
		{
			get => _familyName;
			set
			{
				if (string.Equals(_familyName, value)) return;
				_familyName = value;
				NotifyPropertyChanged();
			}
		}
		public int? ViewType
		{
			get => _viewType;
			set
			{
				if (Equals(_viewType, value)) return;
				_viewType = value;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// Defaults to true. IsEachInstanceAvailable combines this flag with the presence of
		/// settings, so it is notified here too.
		/// </summary>
		bool _allowEveryInstance = true;
		public bool AllowEveryInstance
		{
			get => _allowEveryInstance;
			set
			{
				if (_allowEveryInstance == value) return;
				_allowEveryInstance = value;
				NotifyPropertyChanged(nameof(IsEachInstanceAvailable));
				NotifyPropertyChanged();
			}
		}

		public override string Caption
		{
			get => ParameterName;
			set => ParameterName = value;
		}
		public override string CaptionAnnotation
		{
			get
			{
				// A shared parameter with a non-empty GUID shows its short GUID. Every other case
				// falls back to the base annotation, which is an empty string.
				if (ParameterKind == ParameterKind.SharedParameter && !string.IsNullOrEmpty(ParameterGuid))
				{
					return SharedParams.GetShortGuid(ParameterGuid);
				}
				return base.CaptionAnnotation;
			}
		}

		ParameterKind _kind = ParameterKind.None;
		public ParameterKind ParameterKind
		{
			get => _kind;
			set
			{
				if (_kind == value) return;
				_kind = value;
				NotifyPropertyChanged(nameof(CaptionAnnotation));
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// True if this this item can serve as the basis for a context parameter
		/// </summary>
		public override bool IsConcreteItem => true;

		/// <summary>
		/// Parent is assigned through the base setter, so parent-change notifications are raised
		/// during construction.
		/// </summary>
		public ParameterSelectionItem(ParameterSelectionItemBase parent)
		{
			Parent = parent;
		}
		ParameterSelectionSettings _settings;
		public ParameterSelectionSettings SelectionSettings
		{
			get => _settings;
			set
			{
				if (Equals(_settings, value)) return;
				_settings = value;
				NotifyPropertyChanged(nameof(PromptOnEachInstance));
				NotifyPropertyChanged(nameof(IsEachInstanceAvailable));
				NotifyPropertyChanged();
			}
		}

		public bool PromptOnEachInstance
		{
			// With no settings the value reads false. The setter stores nothing in that case, so
			// the getter keeps returning false even though IsDirty is still set and a change is
			// still announced.
			get => SelectionSettings?.PromptOnEachInstance??false;
			set
			{
				if (PromptOnEachInstance == value) return;
				if (SelectionSettings != null)
				{
					SelectionSettings.PromptOnEachInstance = value;
				}
				SelectionSettings?.UpdateModifiedInfo();
				IsDirty = true;
				NotifyPropertyChanged();
			}
		}

		/// <summary>
		/// True only while settings exist (the parameter is allowed) and the parameter permits
		/// per-instance prompting.
		/// </summary>
		public bool IsEachInstanceAvailable => SelectionSettings != null && AllowEveryInstance;
		private bool _isDummy = false;
		/// <summary>
		/// Excluded from Newtonsoft JSON serialization, as is IsDirty.
		/// </summary>
		[JsonIgnore]
		public bool IsDummy
		{
			get => _isDummy;
			set
			{
				if (_isDummy == value) return;
				_isDummy = value;
				NotifyPropertyChanged();
			}
		}

		private bool _dirty;
		[JsonIgnore]
		public bool IsDirty
		{
			get => _dirty;
			set
			{
				if (_dirty == value) return;
				this._dirty = value;
				NotifyPropertyChanged();
			}
		}
		/// <summary>
		/// Saved settings are matched on kind, id, name, GUID and family name, and the first match
		/// wins. FamilyName is explicitly null, so only settings stored without a family name can
		/// match.
		/// </summary>
		public static ParameterSelectionItem Create(SharedParameterElement sharedParameterElement, ParameterSelectionItemBase parent, string group, ParameterPromptSelectionSchema savedParameterSettings)
		{
			ParameterSelectionItem parameterItem = new ParameterSelectionItem(parent);
			var definition = sharedParameterElement.GetDefinition();
			parameterItem.ParameterName = sharedParameterElement.Name;
			parameterItem.ParameterGuid = sharedParameterElement.GuidValue.ToString();
			parameterItem.ParameterGroupCaption = group;
			parameterItem.FamilyName = null;
			parameterItem.ParameterId = sharedParameterElement.Id.GetIdValue();
			parameterItem.ParameterKind = ParameterKind.SharedParameter;

			var settings = savedParameterSettings?.ParameterList?.FirstOrDefault(x => x.AreEqual((int)parameterItem.ParameterKind, parameterItem.ParameterId, parameterItem.ParameterName, parameterItem.ParameterGuid, parameterItem.FamilyName));
			if (settings != null)
			{
				parameterItem.SetSavedSettings(settings);
			}
			return parameterItem;
		}

		/// <summary>
		/// A family parameter gets no id or GUID, so the lookup is made with ParameterId 0 and a
		/// null GUID.
		/// </summary>
		internal static ParameterSelectionItem Create(FamilyParameter familyParameter, ParameterSelectionItemBase parent, string group, ParameterPromptSelectionSchema savedParameterSettings)
		{
			ParameterSelectionItem parameterItem = new ParameterSelectionItem(parent);
			var definition = familyParameter.Definition;
			parameterItem.ParameterName = definition.Name;
			parameterItem.ParameterGroupCaption = group;
			parameterItem.FamilyName = null;
			parameterItem.ParameterKind = ParameterKind.FamilyParameter;

			var settings = savedParameterSettings?.ParameterList?.FirstOrDefault(x => x.AreEqual((int)parameterItem.ParameterKind, parameterItem.ParameterId, parameterItem.ParameterName, parameterItem.ParameterGuid, parameterItem.FamilyName));
			if (settings != null)
			{
				parameterItem.SetSavedSettings(settings);
			}
			return parameterItem;
		}

		/// <summary>
		/// Used for comparing a <paramref name="x"/> that is already known to be <see cref="ParameterKind.SharedParameter"/> or <see cref="ParameterKind.BuiltInParameter"/> against this, which should also be
		/// the same kind. Helper to reduce repetition of these compares.
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		internal bool AreEqual(ParameterSelectionSettings x)
		{
			// When x is null, x?.ParameterKind is null and the int comparison is false. The &&
			// then short-circuits, so x.AreEqual is never called on null.
			return (int)this.ParameterKind == x?.ParameterKind && x.AreEqual((int)this.ParameterKind, ParameterId, ParameterName, ParameterGuid, FamilyName);
		}

		/// <summary>
		/// Builds a non-checkable placeholder row showing the "no instance parameter found" text.
		/// Because IsDummy is set, HandleIsAllowedChanged will never create settings for it.
		/// </summary>
		public static ParameterSelectionItem CreateDummy(ParameterSelectionItemBase parent, string group)
		{
			return new ParameterSelectionItem(parent)
			{
				ParameterName = Resources.ParameterSelection_NoInstanceParameterFound,
				ParameterGroupCaption = group,
				IsCheckableItem = false,
				IsDummy = true,
				ParameterKind = ParameterKind.None
			};
		}

		internal static ParameterSelectionItem Create(ParameterElement parameterElement, ParameterSelectionItemBase parent, string groupName, ParameterPromptSelectionSchema savedParameterSettings)
		{
			ParameterSelectionItem parameterItem = new ParameterSelectionItem(parent);
			Definition definition = parameterElement.GetDefinition();
			parameterItem.ParameterName = parameterElement.Name;
			parameterItem.ParameterGroupCaption = groupName;
			parameterItem.FamilyName = null;
			parameterItem.ParameterId = parameterElement.Id.GetIdValue();
			parameterItem.ParameterKind = ParameterKind.ProjectParameter;
			// Unlike the other factories, a project parameter is looked up with null in place of
			// its name.
			var settings = savedParameterSettings?.ParameterList?.FirstOrDefault(x => x.AreEqual((int)parameterItem.ParameterKind, parameterItem.ParameterId, null, parameterItem.ParameterGuid, parameterItem.FamilyName));
			if (settings != null)
			{
				parameterItem.SetSavedSettings(settings);
			}
			return parameterItem;
		}

		/// <summary>
		/// The caption comes from GetParameterLabel and the group caption from the parent's
		/// caption. A non-null family name override replaces the family name defined on the
		/// built-in entry.
		/// </summary>
		internal static ParameterSelectionItem Create(ParameterSelectionItemBase parent, PredefinedBuiltinParam builtinParam, ParameterPromptSelectionSchema savedParameterSettings, string forExternalFamily_familyNameOverride = null)
		{
			ParameterSelectionItem parameterItem = new ParameterSelectionItem(parent);
			parameterItem.Caption = (GetParameterLabel(builtinParam));
			parameterItem.ParameterId = builtinParam.ParameterId;
			parameterItem.ParameterGroupCaption = parent.Caption;
			parameterItem.FamilyName = forExternalFamily_familyNameOverride??builtinParam.FamilyName;
			parameterItem.ViewType = builtinParam.ViewType;
			parameterItem.AllowEveryInstance = builtinParam.AllowEveryInstance;
			parameterItem.ParameterKind = ParameterKind.BuiltInParameter;
			var settings = savedParameterSettings?.ParameterList?.FirstOrDefault(x => x.AreEqual((int)parameterItem.ParameterKind, parameterItem.ParameterId, parameterItem.ParameterName, parameterItem.ParameterGuid, parameterItem.FamilyName));
			if (settings != null)
			{
				parameterItem.SetSavedSettings(settings);
			}
			return parameterItem;
		}
		internal static string GetParameterLabel(PredefinedBuiltinParam builtinParam)
		{
			// A null entry yields an empty caption. A custom parameter uses its enum description
			// in place of the Revit label lookup.
			if (builtinParam == null) return string.Empty;
			if (builtinParam.CustomParameter.HasValue)
			{
				return builtinParam.CustomParameter.Value.GetDescription();
			}
			return LabelUtils.GetLabelFor(builtinParam.BuiltInParameter);
		}

		private void SetSavedSettings(ParameterSelectionSettings settings)
		{
			// The backing field is written directly so that the IsAllowed setter, and with it
			// HandleIsAllowedChanged, does not run. Going through the setter would replace the
			// loaded settings with fresh defaults and mark the node dirty on load. No IsAllowed
			// change notification is raised here.
			_isAllowed = true;
			SelectionSettings = settings;
		}
		protected override void HandleIsAllowedChanged()
		{
			// Only an explicit true on a non-dummy item creates fresh settings from the current
			// identity fields. False, null (indeterminate) and dummy items all clear them.
			if (IsAllowed == true && !IsDummy)
			{
				SelectionSettings = ParameterSelectionSettings.Create(ParameterId, ParameterName, ParameterGuid, ParameterKind, ParameterGroupCaption, FamilyName, ViewType, AllowEveryInstance);
			}
			else
			{
				SelectionSettings = null;
			}
			// Every allowed-state change marks the item dirty, whichever branch ran.
			IsDirty = true;
		}
		public override bool HandleExpandedChanged()
		{
			// Always returns false, for every parameter item.
			return false;
		}
	}
}
