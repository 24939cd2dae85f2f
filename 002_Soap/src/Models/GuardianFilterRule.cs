/*
 * A change-notifying model for one view-filter rule: its category, parameter, operator, value and
 * rule type, plus links to an element and a cloud property. Each setter stores a value only when
 * it differs from the current one and then raises PropertyChanged through the base class; string
 * values are compared case-insensitively. The explicit IPropertyAssociation members go through the
 * public properties, so setting the association GUID or element id that way updates
 * GuardianParameterId or AssociatedElementId and raises their notifications. Newtonsoft writes the
 * rule definition fields and AssociatedElementId; the link properties are JsonIgnore.
 * ViewFilterLight is a separate plain holder of a filter's id, name and category ids.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.CustomEqualityComparison.Attributes;
using Soap.Extensions;
using Soap.GuardianDTOContract;
using Soap.MVVM;

namespace Soap.Models
{
	/// <summary>
	/// With [Serializable], formatters that honour it copy every field except
	/// viewFilterRuleParameter, including the parent rule set reference.
	/// </summary>
	[Serializable]
	public class GuardianFilterRule : NotifyPropertyBase, IPropertyAssociation
	{
		private long? projectParameterId;

		private GuardianFilterRuleSet parentFilterRuleSet;

		[NonSerialized]
		private GuardianParameter viewFilterRuleParameter;

		private long? associatedElementId;

		private string associatedPropertyName;

		private List<ElementParameterWrapper> associatedProperties;

		private CloudProperty associatedProperty;

		private long? categoryId;

		private long? parameterId;

		private string guardianParameterId;

		private string parameterName;

		private int? conditionOperator;

		private string ruleValue;

		private int? filterRuleType;

		private int? associatedPropertyType;

		/// <summary>
		/// This property is internal and also JsonIgnore, so Newtonsoft never writes it.
		/// </summary>
		[JsonIgnore]
		[ComparerIgnore]
		internal long? ProjectParameterID
		{
			get
			{
				return projectParameterId;
			}
			set
			{
				if (!Nullable.Equals(projectParameterId, value))
				{
					projectParameterId = value;
					OnPropertyChanged(nameof(ProjectParameterID));
				}
			}
		}

		[JsonIgnore]
		public GuardianFilterRuleSet ParentFilterRuleSet
		{
			get
			{
				return parentFilterRuleSet;
			}
			set
			{
				if (!object.Equals(parentFilterRuleSet, value))
				{
					parentFilterRuleSet = value;
					OnPropertyChanged(nameof(ParentFilterRuleSet));
				}
			}
		}

		[JsonIgnore]
		[ComparerIgnore]
		public GuardianParameter ViewFilterRuleParameter
		{
			get
			{
				return viewFilterRuleParameter;
			}
			set
			{
				if (!object.Equals(viewFilterRuleParameter, value))
				{
					viewFilterRuleParameter = value;
					OnPropertyChanged(nameof(ViewFilterRuleParameter));
				}
			}
		}

		/// <summary>
		/// This property has no JsonProperty or JsonIgnore, but Newtonsoft still writes it under
		/// its own name because it is public.
		/// </summary>
		public long? AssociatedElementId
		{
			get
			{
				return associatedElementId;
			}
			set
			{
				if (!Nullable.Equals(associatedElementId, value))
				{
					associatedElementId = value;
					// Both nameof calls give the simple name "AssociatedElementId", so listeners
					// receive that name twice per change.
					OnPropertyChanged(nameof(IPropertyAssociation.AssociatedElementId));
					OnPropertyChanged(nameof(AssociatedElementId));
				}
			}
		}

		[JsonIgnore]
		[ComparerIgnore]
		public string AssociatedPropertyName
		{
			get
			{
				return associatedPropertyName;
			}
			set
			{
				// Because the comparison ignores case, assigning "WALL" over "Wall" keeps "Wall"
				// and raises nothing; the same holds for the other string setters.
				if (!string.Equals(associatedPropertyName, value, StringComparison.OrdinalIgnoreCase))
				{
					associatedPropertyName = value;
					OnPropertyChanged(nameof(AssociatedPropertyName));
				}
			}
		}

		[JsonIgnore]
		[ComparerIgnore]
		public List<ElementParameterWrapper> AssociatedProperties
		{
			get
			{
				return associatedProperties;
			}
			set
			{
				if (!object.Equals(associatedProperties, value))
				{
					associatedProperties = value;
					OnPropertyChanged(nameof(AssociatedProperties));
				}
			}
		}

		[JsonIgnore]
		[ComparerIgnore]
		public CloudProperty AssociatedProperty
		{
			get
			{
				return associatedProperty;
			}
			set
			{
				if (!object.Equals(associatedProperty, value))
				{
					associatedProperty = value;
					OnPropertyChanged(nameof(AssociatedProperty));
				}
			}
		}

		/// <summary>
		/// This property has no backing field; it reads GuardianParameterId, which is why that
		/// setter also raises AssociatedPropertyGuid.
		/// </summary>
		string IPropertyAssociation.AssociatedPropertyGuid => GuardianParameterId;

		long? IPropertyAssociation.AssociatedElementId
		{
			get
			{
				return AssociatedElementId;
			}
			set
			{
				// The public setter already raises this name, so a real change that comes through
				// the interface raises it again here.
				if (!Nullable.Equals(AssociatedElementId, value))
				{
					AssociatedElementId = value;
					OnPropertyChanged(nameof(IPropertyAssociation.AssociatedElementId));
				}
			}
		}

		/// <summary>
		/// The check here uses case-sensitive object.Equals, but the setter ignores case, so "wall"
		/// over "Wall" returns true while the stored text stays "Wall".
		/// </summary>
		public bool SetAssociatedPropertyName(string propertyName)
		{
			if (!object.Equals(AssociatedPropertyName, propertyName))
			{
				AssociatedPropertyName = propertyName;
				return true;
			}
			return false;
		}

		/// <summary>
		/// This returns true even when the GUID is unchanged, so callers cannot use the result to
		/// detect a change.
		/// </summary>
		bool IPropertyAssociation.SetAssociatedGuid(string value)
		{
			if (!object.Equals(GuardianParameterId, value))
			{
				GuardianParameterId = value;
			}
			return true;
		}

		bool IPropertyAssociation.SetAssociatedElementId(long elementIdValue)
		{
			// The long widens to long?, so a value that is already stored raises no event but
			// still returns true.
			AssociatedElementId = elementIdValue;
			return true;
		}

		/// <summary>
		/// The name is set before the GUID. A non-empty associatedCloudGuid takes precedence over
		/// the property's own CloudPropertyGuid. A null cloudProperty throws NullReferenceException
		/// before either value is set.
		/// </summary>
		void IPropertyAssociation.SetAssociatedProperty(CloudProperty cloudProperty, string associatedCloudGuid)
		{
			((IPropertyAssociation)this).SetAssociatedPropertyName(cloudProperty.PropertyBasicInfo.PropertyName);
			((IPropertyAssociation)this).SetAssociatedGuid((!string.IsNullOrEmpty(associatedCloudGuid)) ? associatedCloudGuid : cloudProperty.CloudPropertyGuid);
		}

		public GuardianFilterRule()
		{
		}

		/// <summary>
		/// Each argument goes through its property setter rather than the field, so the equality
		/// checks and notifications apply. A null argument leaves its field null without an event.
		/// </summary>
		public GuardianFilterRule(long? categoryID = null, long? parameterID = null, string guardianParameterId = null, string parameterName = null, int? conditionOperator = null, string value = null, int? filterRuleType = null, int? associatedPropertyType = null)
		{
			CategoryID = categoryID;
			ParameterID = parameterID;
			GuardianParameterId = guardianParameterId;
			ParameterName = parameterName;
			ConditionOperator = conditionOperator;
			Value = value;
			FilterRuleType = filterRuleType;
			AssociatedPropertyType = associatedPropertyType;
		}

		[JsonProperty(PropertyName = "CategoryID")]
		public long? CategoryID
		{
			get
			{
				return categoryId;
			}
			set
			{
				if (!Nullable.Equals(categoryId, value))
				{
					categoryId = value;
					OnPropertyChanged(nameof(CategoryID));
				}
			}
		}

		[JsonProperty(PropertyName = "ParameterID")]
		public long? ParameterID
		{
			get
			{
				return parameterId;
			}
			set
			{
				if (!Nullable.Equals(parameterId, value))
				{
					parameterId = value;
					OnPropertyChanged(nameof(ParameterID));
				}
			}
		}

		[JsonProperty(PropertyName = "GuardianParameterId")]
		public string GuardianParameterId
		{
			get
			{
				return guardianParameterId;
			}
			set
			{
				if (!string.Equals(guardianParameterId, value, StringComparison.OrdinalIgnoreCase))
				{
					guardianParameterId = value;
					// Listeners bound to the interface's read-only GUID are told to re-read it
					// here, because its value comes from this field.
					OnPropertyChanged(nameof(IPropertyAssociation.AssociatedPropertyGuid));
					OnPropertyChanged(nameof(GuardianParameterId));
				}
			}
		}

		[JsonProperty(PropertyName = "ParameterName")]
		public string ParameterName
		{
			get
			{
				return parameterName;
			}
			set
			{
				if (!string.Equals(parameterName, value, StringComparison.OrdinalIgnoreCase))
				{
					parameterName = value;
					OnPropertyChanged(nameof(ParameterName));
				}
			}
		}

		[JsonProperty(PropertyName = "ConditionOperator")]
		public int? ConditionOperator
		{
			get
			{
				return conditionOperator;
			}
			set
			{
				if (!Nullable.Equals(conditionOperator, value))
				{
					conditionOperator = value;
					OnPropertyChanged(nameof(ConditionOperator));
				}
			}
		}

		[JsonProperty(PropertyName = "Value")]
		public string Value
		{
			get
			{
				return ruleValue;
			}
			set
			{
				if (!string.Equals(ruleValue, value, StringComparison.OrdinalIgnoreCase))
				{
					ruleValue = value;
					OnPropertyChanged(nameof(Value));
				}
			}
		}

		[JsonProperty(PropertyName = "FilterRuleType")]
		public int? FilterRuleType
		{
			get
			{
				return filterRuleType;
			}
			set
			{
				if (!Nullable.Equals(filterRuleType, value))
				{
					filterRuleType = value;
					OnPropertyChanged(nameof(FilterRuleType));
				}
			}
		}

		[JsonProperty(PropertyName = "AssociatedPropertyType")]
		public int? AssociatedPropertyType
		{
			get
			{
				return associatedPropertyType;
			}
			set
			{
				if (!Nullable.Equals(associatedPropertyType, value))
				{
					associatedPropertyType = value;
					OnPropertyChanged(nameof(AssociatedPropertyType));
				}
			}
		}
	}
	/// <summary>
	/// A bare data holder with no change notification. CategoryIds stays null until a caller
	/// assigns it.
	/// </summary>
	public class ViewFilterLight
	{
		public long Id { get; set; }

		public string Name { get; set; }

		public IEnumerable<long> CategoryIds { get; set; }

		public ViewFilterLight()
		{
		}
	}
}
