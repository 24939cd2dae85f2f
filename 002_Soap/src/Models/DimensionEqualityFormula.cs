/*
 * Holds one labelled formatting entry as a bindable object that Newtonsoft.Json can round-trip:
 * label type, leading space, order, prefix, suffix and a nested FormatOptionInfo. Each setter
 * compares the new value with the stored one and returns early when they match, so
 * RaisePropertyChanged is called only on a real change. LabelTypeId feeds two computed members,
 * LabelTypeEnum and LabelTypeDescription, which are marked JsonIgnore and have no setters, so the
 * LabelTypeId setter is what refreshes them.
 */
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.Extensions;
using Soap.GuardianDTOContract;
using Soap.MVVM;
using Soap.Utils;
using System;

namespace Soap.Models
{
	/// <summary>
	/// This class contains the actual fields
	/// </summary>
	[Serializable]
	public class DimensionEqualityFormula : NotifyPropertyBase
	{
		#region property fields

		private int countId;
		private bool validFormatOption;
		private int? labelTypeId;
		private int? leadingSpace;
		private int? order;
		private string prefix;
		private string suffix;
		/// <summary>
		/// The reference itself is stored, so edits made inside the nested object do not pass
		/// through this class's setters.
		/// </summary>
		private FormatOptionInfo formatOptionDetails;

		#endregion

		#region .ctor

		#region wrap

		public int CountId
		{
			get { return countId; }
			set
			{
				if (countId == value)
					return;
				countId = value;
				RaisePropertyChanged(nameof(CountId));
			}
		}

		/// <summary>
		/// Requires LabelTypeId to have a value: while it is null, Nullable.Value throws
		/// InvalidOperationException. Any integer is cast without a range check, so an undefined
		/// number yields an unnamed enum value.
		/// </summary>
		[JsonIgnore]
		public Enums.ParameterLabelType LabelTypeEnum => (Enums.ParameterLabelType)LabelTypeId.Value;

		[JsonIgnore]
		public string LabelTypeDescription => LabelTypeEnum.GetDescription();

		public bool ValidFormatOption
		{
			get { return validFormatOption; }
			set
			{
				if (validFormatOption == value)
					return;
				validFormatOption = value;
				RaisePropertyChanged(nameof(ValidFormatOption));
			}
		}

		/// <summary>
		/// Assigns through the FormatOptionDetails setter, so an equal object raises nothing, and
		/// it returns true in every case.
		/// </summary>
		public bool SetFormatOptionInfo(FormatOptionInfo formatOptionInfo)
		{
			FormatOptionDetails = formatOptionInfo;
			return true;
		}

		/// <summary>
		/// A call with no arguments binds here rather than to the all-optional constructor below,
		/// because C# prefers the overload that needs no default values.
		/// </summary>
		public DimensionEqualityFormula()
		{

		}

		/// <summary>
		/// Assigns through the property setters. Every field starts null, so a null argument
		/// matches it and raises no notification. CountId and ValidFormatOption keep their
		/// defaults.
		/// </summary>
		public DimensionEqualityFormula(int? labelTypeId = null,
			int? leadingSpace = null,
			int? order = null,
			string prefix = null,
			string suffix = null,
			FormatOptionInfo formatOptionDetails = null)
		{
			LabelTypeId = labelTypeId;
			LeadingSpace = leadingSpace;
			Order = order;
			Prefix = prefix;
			Suffix = suffix;
			FormatOptionDetails = formatOptionDetails;
		}

		#endregion

		#endregion

		#region ItemSource Related

		/// <summary>
		/// Label Type ID
		///
		/// </summary>
		[JsonProperty(PropertyName = "LabelTypeId")]
		public int? LabelTypeId
		{
			get { return labelTypeId; }
			set
			{
				// Equals compares the boxed int? contents, so null equals null and 5 equals 5, and
				// only a real change goes on to notify.
				if (Equals(labelTypeId, value))
					return;
				labelTypeId = value;
				// The two derived members are announced before LabelTypeId itself. A listener that
				// reads LabelTypeEnum after LabelTypeId was set to null gets an exception.
				RaisePropertyChanged(nameof(LabelTypeEnum));
				RaisePropertyChanged(nameof(LabelTypeDescription));
				RaisePropertyChanged(nameof(LabelTypeId));
			}
		}

		/// <summary>
		/// Leading Space
		///
		/// </summary>
		[JsonProperty(PropertyName = "LeadingSpace")]
		public int? LeadingSpace
		{
			get { return leadingSpace; }
			set
			{
				if (Equals(leadingSpace, value))
					return;
				leadingSpace = value;
				RaisePropertyChanged(nameof(LeadingSpace));
			}
		}

		/// <summary>
		/// Order
		///
		/// </summary>
		[JsonProperty(PropertyName = "Order")]
		public int? Order
		{
			get { return order; }
			set
			{
				if (Equals(order, value))
					return;
				order = value;
				RaisePropertyChanged(nameof(Order));
			}
		}


		/// <summary>
		/// Prefix Text
		///
		/// </summary>
		[JsonProperty(PropertyName = "Prefix")]
		public string Prefix
		{
			get { return prefix; }
			set
			{
				// The comparison is ordinal and case-sensitive, so changing only the case
				// (for example "mm" to "MM") is stored and raises a notification.
				if (string.Equals(prefix, value, StringComparison.Ordinal))
					return;
				prefix = value;
				RaisePropertyChanged(nameof(Prefix));
			}
		}

		/// <summary>
		/// Suffix Text
		///
		/// </summary>
		[JsonProperty(PropertyName = "Suffix")]
		public string Suffix
		{
			get { return suffix; }
			set
			{
				// Same rule as Prefix: a suffix edit that only changes case is stored.
				if (string.Equals(suffix, value, StringComparison.Ordinal))
					return;
				suffix = value;
				RaisePropertyChanged(nameof(Suffix));
			}
		}

		/// <summary>
		/// Format Option Detail
		///
		/// </summary>
		[JsonProperty(PropertyName = "FormatOptionDetails")]
		public FormatOptionInfo FormatOptionDetails
		{
			get { return formatOptionDetails; }
			set
			{
				if (Equals(formatOptionDetails, value))
					return;
				formatOptionDetails = value;
				RaisePropertyChanged(nameof(FormatOptionDetails));
			}
		}

		#endregion
	}
}
