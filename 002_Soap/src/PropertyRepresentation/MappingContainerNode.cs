/*
 * Wraps one mapping model so a view can bind to it. Almost every property reads through to the
 * current MappingInfo and tolerates a null model. Assigning a new MappingInfo raises notifications
 * for all of those derived properties. Setting the deleted flag or the mapping id also marks the
 * model dirty by going through the IsDirty setter. Create builds a node from a change record,
 * taking the source from the record's element and the destination from its mapping state.
 */
using Soap.Models;
using Soap.GuardianPropertyContract;
using Soap.Mapping.ClientModel;
using MelreNix.Model;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Soap.PropertyRepresentation;

public class MappingContainerNode : Soap.MVVM.NotifyPropertyBase, IMappingContainer, INotifyPropertyChanged
{
	private Models.MappingInfo _mappingInfo;

	/// <summary>
	/// Only the rename-candidate flag has a backing field on the node itself. Every other property
	/// reads the model, so replacing it must raise a notification for each of them. Assigning an
	/// instance equal by object.Equals raises nothing.
	/// </summary>
	public Models.MappingInfo MappingInfo
	{
		get
		{
			return this._mappingInfo;
		}
		set
		{
			if (object.Equals(this._mappingInfo, value))
				return;
			this._mappingInfo = value;
			RefreshProperty(nameof(IsTransitiveMapping));
			RefreshProperty(nameof(IsCleanupMapping));
			RefreshProperty(nameof(DestinationPropertyDescription));
			RefreshProperty(nameof(DestinationPropertyAnnotation));
			RefreshProperty(nameof(IsDeleted));
			RefreshProperty(nameof(IsDirty));
			RefreshProperty(nameof(MappingId));
			RefreshProperty(nameof(SourcePropertyDescription));
			RefreshProperty(nameof(IsOneTimeMapping));
			RefreshProperty(nameof(MappingInfo));
		}
	}
	public bool IsTransitiveMapping
	{
		get
		{
			// A mapping counts as transitive whenever the model has any destination identifier,
			// even one with a blank item name.
			return MappingInfo?.DestinationPropertyIdentifier != null;
		}
	}
	public bool IsCleanupMapping
	{
		get
		{
			// This is true when the destination item name is null, empty or whitespace, which
			// includes having no model or no destination. For example, a node whose MappingInfo is
			// null reports IsCleanupMapping true and IsTransitiveMapping false.
			return string.IsNullOrWhiteSpace(MappingInfo?.DestinationPropertyIdentifier?.ItemName);
		}
	}
	public string DestinationPropertyDescription
	{
		get
		{
			return MappingContainer.GetDestinationPropertyDescription(MappingInfo, IsCleanupMapping);
		}
	}
	public string DestinationPropertyAnnotation
	{
		get
		{
			return GetDestinationPropertyAnnotation(MappingInfo, IsCleanupMapping);
		}
	}

	/// <summary>
	/// Only a non-cleanup mapping whose source type code is 102 gets an annotation: the short GUID
	/// of the destination. Every other case returns an empty string. When isCleanupMapping is
	/// false, mappingInfo and its SourcePropertyIdentifier must be non-null, because they are read
	/// without a null check.
	/// </summary>
	public static string GetDestinationPropertyAnnotation(Models.MappingInfo mappingInfo, bool isCleanupMapping)
	{
		if (isCleanupMapping == false)
		{
			var sourcePIType = mappingInfo.SourcePropertyIdentifier.PropertyType;
			if (sourcePIType == 102) // SoapPropertyType.SharedParameter.
			{
				return Soap.Utils.RevitUtils.SharedParams.GetShortGuid(mappingInfo?.DestinationPropertyIdentifier?.GuidValue);
			}
		}
		return string.Empty;
	}
	public bool? IsDeleted
	{
		get
		{
			return MappingInfo?.IsDeleted;
		}
		set
		{
			// Any real change to the deleted flag is also recorded as a model edit through
			// SetDirty. With no model the value is dropped, and the getter keeps returning null.
			if (IsDeleted == value) return;

			if (MappingInfo != null)
				MappingInfo.IsDeleted = value;

			SetDirty();

			RefreshProperty(nameof(IsDeleted));
		}
	}

	public bool IsDirty
	{
		get
		{
			// The dirty flag is stored on the model. With no model it reads false and writes are
			// dropped, although a notification is still raised.
			return MappingInfo?.IsModelDirty ?? false;
		}
		set
		{
			if (IsDirty == value) return;

			if (MappingInfo != null)
				MappingInfo.IsModelDirty = value;

			RefreshProperty(nameof(IsDirty));
		}
	}

	private bool? _isRenameCandidate;

	public bool? IsRenameCandidate
	{
		get { return _isRenameCandidate; }
		set
		{
			if (_isRenameCandidate == value)
				return;

			_isRenameCandidate = value;

			RefreshProperty(nameof(IsRenameCandidate));
			RefreshProperty(nameof(this.IsRenameCandidate));
		}
	}

	public int? MappingId
	{
		get
		{
			return MappingInfo?.MappingId;
		}
		set
		{
			// Unlike the IsDeleted setter, this one marks the model dirty only when a model exists
			// to hold the new id.
			if (MappingId == value)
				return;

			if (MappingInfo != null)
			{
				MappingInfo.MappingId = value;
				SetDirty();
			}

			RefreshProperty(nameof(MappingId));
		}
	}

	/// <summary>
	/// Going through the IsDirty setter makes the flag change raise its own notification. This
	/// helper only ever sets the flag and never clears it.
	/// </summary>
	private void SetDirty()
	{
		IsDirty = true;
	}

	public string SourcePropertyDescription
	{
		get
		{
			return MappingInfo?.SourcePropertyIdentifier?.ToString() ?? string.Empty;
		}
	}

	public bool IsOneTimeMapping
	{
		get
		{
			return MappingInfo?.IsOneTimeMapping ?? false;
		}
		// Changing this flag does not mark the model dirty, unlike IsDeleted and MappingId.
		set
		{
			if (IsOneTimeMapping == value) return;

			if (MappingInfo != null)
				MappingInfo.IsOneTimeMapping = value;

			RefreshProperty(nameof(IsOneTimeMapping));
		}
	}

	/// <summary>
	/// The destination is chosen by the record's mapping state from the element's property
	/// identifier and is applied together with the state's action type. If the element has no
	/// identifier, the source is null. Missing one-time and rename flags default to false.
	/// MappingInfo is assigned last, so its setter notifies once for a fully built model.
	/// </summary>
	public static MappingContainerNode Create(IChangeRecord changeRecord)
	{
		var state = changeRecord.MappingState;

		MappingContainerNode mappingVM = new MappingContainerNode();
		var newMapping = Models.MappingInfo.Create();
		PropertyIdentifier sourcePI = changeRecord.GetOrCreateElementPIII().PI?.AsPropertyIdentifier();

		newMapping.SourcePropertyIdentifier = sourcePI;
		newMapping.SetDesitnation(state.GetDestinationPI(changeRecord.GetOrCreateElementPIII().PI)?.AsPropertyIdentifier(), state.ActionType);
			
		newMapping.IsOneTimeMapping = state.OneTimeMapping.GetValueOrDefault(false);
		newMapping.IsRenamedByUser = state.WasRenameCandidate.GetValueOrDefault(false);
		mappingVM.MappingInfo = newMapping;
		return mappingVM;
	}

	public Soap.Mapping.ClientModel.MappingContainer Clone()
	{
		return null;
	}

	public PropertyIdentifier ValidateAndSetDestinationProperty(IPropertyItem propertyItemForValidation, PropertyIdentifier newDestProperty, bool oneTimeMapping, bool skipRefreshingProperties, GuardianInteractionMode interactionMode_Mapping, int? newActionType)
	{
		return null;
	}

	public void UnregisterForMappingInfoPropertyChange()
	{
		
	}

	
}
