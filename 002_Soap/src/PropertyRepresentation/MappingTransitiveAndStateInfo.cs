/*
 * Holds the mapping state of one node for a comparison view: an existing mapping, an affected
 * mapping, and snapshots of the source and destination identifiers and the modification details
 * captured on load. Two derived flags compare the current mappings against those snapshots. They
 * have no backing fields, so each setter feeding them raises their notifications as well as its
 * own. An external flag for a match with a mapset mapping can force the "unchanged" result to
 * true.
 */
namespace Soap.PropertyRepresentation
{
	using Soap.MVVM;
	using Soap.GuardianPropertyContract;
	using Soap.Models;
	using System.Runtime.CompilerServices;

	public class MappingTransitiveAndStateInfo : ItemNode
	{
		private MappingInfo _existingMapping;

		private MappingInfo _affectedMapping;

		/// <summary>
		/// When this flag is true, IsExistingAndUnchangedMapping reports true whatever the mapping
		/// comparison gives.
		/// </summary>
		private bool _matchesWithAMapsetMapping;



		public MappingInfo ExistingMapping
		{
			get
			{
				return _existingMapping;
			}
			set
			{
				// Changing the existing mapping can change whether it still equals the load-time
				// snapshot, so the derived flag is refreshed too.
				if (object.Equals(_existingMapping, value)) return;
				_existingMapping = value;

				RefreshProperty(nameof(IsExistingAndUnchangedMapping));
				RefreshProperty(nameof(ExistingMapping));
			}
		}
		

		public MappingInfo AffectedMapping
		{
			get
			{
				return _affectedMapping;
			}
			set
			{
				if (object.Equals(this._affectedMapping, value)) return;
				this._affectedMapping = value;

				RefreshProperty(nameof(IsAffectedMappingDestSameAsOriginal));
				RefreshProperty(nameof(AffectedMapping));
			}
		}
		
		/// <summary>
		/// These identifiers are captured on load and are compared against ExistingMapping and
		/// AffectedMapping.
		/// </summary>
		private PropertyIdentifier _original_SourcePIOnLoad;

		private PropertyIdentifier _original_DestPIOnLoad;

		public PropertyIdentifier Original_SourcePIOnLoad
		{
			get
			{
				return this._original_SourcePIOnLoad;
			}
			set
			{
				if (object.Equals(this._original_SourcePIOnLoad, value)) return;
				this._original_SourcePIOnLoad = value;

				RefreshProperty(nameof(IsExistingAndUnchangedMapping));
				RefreshProperty(nameof(Original_SourcePIOnLoad));
			}
		}

		public PropertyIdentifier Original_DestPIOnLoad
		{
			get
			{
				return this._original_DestPIOnLoad;
			}
			set
			{
				// The load-time destination feeds both derived flags, so both notifications are
				// raised here.
				if (object.Equals(this._original_DestPIOnLoad, value)) return;
				this._original_DestPIOnLoad = value;

				RefreshProperty(nameof(IsExistingAndUnchangedMapping));
				RefreshProperty(nameof(IsAffectedMappingDestSameAsOriginal));
				RefreshProperty(nameof(Original_DestPIOnLoad));
			}
		}


		private string _original_ModifiedFriendlyDate;

		public string Original_ModifiedFriendlyDate
		{
			get
			{
				return _original_ModifiedFriendlyDate;
			}
			set
			{
				if (string.Equals(_original_ModifiedFriendlyDate, value)) return;

				_original_ModifiedFriendlyDate = value;

				RefreshProperty(nameof(Original_ModifiedFriendlyDate));
			}
		}

		private string _original_ModifiedBy;

		public string Original_ModifiedBy
		{
			get
			{
				return _original_ModifiedBy;
			}
			set
			{
				if (string.Equals(_original_ModifiedBy, value)) return;

				_original_ModifiedBy = value;

				RefreshProperty(nameof(Original_ModifiedBy));
			}
		}

		public IPropertyBaseItem Payload
		{
			get
			{
				// The node hands itself out as the payload.
				return this;
			}
		}

		public bool matchesWithAMapsetMapping
		{
			get
			{
				return this._matchesWithAMapsetMapping;
			}
			set
			{
				if (this._matchesWithAMapsetMapping == value) return;

				this._matchesWithAMapsetMapping = value;

				RefreshProperty(nameof(IsExistingAndUnchangedMapping));
				RefreshProperty(nameof(matchesWithAMapsetMapping));
			}
		}

		public override bool IsExistingAndUnchangedMapping
		{
			get
			{
				// First the existing mapping is checked: the result is true only if the mapping
				// exists, is not one-time, and still equals the snapshots. Any false result then
				// falls back to the mapset flag. For example, a one-time mapping with the flag
				// false gives false, and the same mapping with the flag true gives true.
				bool bRet = false;
				if (ExistingMapping != null)
				{
					if (ExistingMapping.IsOneTimeMapping)
						bRet = false;
					else
						bRet = this.AreMappingValuesSameAsOriginal();
				}
				else
				{
					bRet = false;
				}

				if (bRet == false)
				{
					bRet = matchesWithAMapsetMapping;
				}

				return bRet;
			}
		}

		/// <summary>
		/// The comparison uses AreConceptuallyEqual rather than reference equality. A missing
		/// snapshot source always gives false. Destinations match when both are null or when the
		/// snapshot is non-null and conceptually equal to the current one.
		/// </summary>
		private bool AreMappingValuesSameAsOriginal()
		{
			if (ExistingMapping != null
				&& Original_SourcePIOnLoad != null)
			{
				if (Original_SourcePIOnLoad.AreConceptuallyEqual(ExistingMapping?.SourcePropertyIdentifier))
				{
					if ((Original_DestPIOnLoad == null && ExistingMapping.DestinationPropertyIdentifier == null)
						|| (Original_DestPIOnLoad != null && Original_DestPIOnLoad.AreConceptuallyEqual( ExistingMapping.DestinationPropertyIdentifier)))
						return true;
				}
			}

			return false;
		}

		public bool IsAffectedMappingDestSameAsOriginal
		{
			get
			{
				// The result is false when either destination is null, so a mapping with no
				// destination never counts as matching the original.
				if (this.AffectedMapping?.DestinationPropertyIdentifier != null
					&& this.Original_DestPIOnLoad != null)
				{
					return this.Original_DestPIOnLoad?.AreConceptuallyEqual(this.AffectedMapping?.DestinationPropertyIdentifier) ?? false;
				}

				return false;
			}
		}



		public MappingTransitiveAndStateInfo() : base(null, null)
		{
		}
	}
}
