using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.Models;
using System;
using System.Runtime.Serialization;

namespace Soap.Mapping
{
	/// <summary>
	/// A <see cref="PropertyIdentifier"/> that also carries the element id of the item it was built
	/// from (and, for subcategories and line styles, the subcategory id), so the item can be found
	/// again in its document.
	/// </summary>
	[Serializable]
	[DataContract(IsReference = true)]
	public class PropertyIdentifierWithItemElementId : PropertyIdentifier
	{
		private long? itemElementId;
		private long? subCategoryId;

		public PropertyIdentifierWithItemElementId(int? propertyIdentifierId, int? itemTypeCode, long? categoryId, string parentName, string itemName,
			string guidValue, string itemForgeTypeId, int? propertyType, SharedParameterInfo sharedParameterInfo)
			: base(propertyIdentifierId, itemTypeCode, categoryId, parentName, itemName, guidValue, itemForgeTypeId, propertyType, sharedParameterInfo)
		{ }

		/// <summary>
		/// An identifier of a subcategory (or line style) given by its own id and its parent category.
		/// </summary>
		public PropertyIdentifierWithItemElementId(int? propertyType, int? propertyIdentifierId, long? subCategoryId, long? categoryId, string parentName, string itemName)
			: base(propertyIdentifierId, null, categoryId, parentName, itemName, null, null, propertyType, null)
		{
			ItemElementId = subCategoryId;
			SubCategoryId = subCategoryId;
		}

		[JsonProperty(PropertyName = "ItemElementId")]
		public long? ItemElementId
		{
			get => itemElementId;
			set
			{
				if (Equals(itemElementId, value))
				{
					return;
				}

				itemElementId = value;
				RaisePropertyChanged(nameof(ItemElementId));
			}
		}

		[JsonProperty(PropertyName = "SubCategoryId")]
		public long? SubCategoryId
		{
			get => subCategoryId;
			set
			{
				if (Equals(subCategoryId, value))
				{
					return;
				}

				subCategoryId = value;
				RaisePropertyChanged(nameof(SubCategoryId));
			}
		}

		/// <summary>
		/// Like <see cref="PropertyIdentifier.CreatePropertyIdentifier(object, MelreNix.Model.PropertyType?)"/>, with the id of
		/// the element or category it was built from. An identifier with id is returned as is; a property item gives its UPI's.
		/// </summary>
		public static PropertyIdentifierWithItemElementId CreatePropertyIdentifierWithItemId(object elementOrCategory, MelreNix.Model.PropertyType? propertyType)
		{
			if (elementOrCategory is PropertyIdentifierWithItemElementId withId)
			{
				return withId;
			}

			if (elementOrCategory is IPropertyItem wrapper)
			{
				if (wrapper.UPI is not null)
				{
					return wrapper.UPI.AsPropertyIdentifierWithItemElementId();
				}

				elementOrCategory = wrapper.GetDataObject();
			}

			var pi = CreatePropertyIdentifierWithItemId(CreatePropertyIdentifier(elementOrCategory, propertyType));
			if (pi == null)
			{
				return null;
			}

			long? id = (elementOrCategory as Element)?.Id?.GetIdValue() ?? (elementOrCategory as Category)?.Id?.GetIdValue();
			pi.ItemElementId = id;
			if (propertyType == MelreNix.Model.PropertyType.Subcategory || propertyType == MelreNix.Model.PropertyType.LineStyle)
			{
				pi.SubCategoryId = id;
			}

			return pi;
		}

		/// <summary>
		/// The identifier with id for a plain <see cref="PropertyIdentifier"/>: the same instance when it already is one,
		/// else a copy of its fields without ids.
		/// </summary>
		public static PropertyIdentifierWithItemElementId CreatePropertyIdentifierWithItemId(PropertyIdentifier propertyIdentifier)
		{
			if (propertyIdentifier == null)
			{
				return null;
			}

			if (propertyIdentifier is PropertyIdentifierWithItemElementId withId)
			{
				return withId;
			}

			return new PropertyIdentifierWithItemElementId(propertyIdentifier.PropertyIdentifierId, propertyIdentifier.ItemTypeCode, propertyIdentifier.CategoryId,
				propertyIdentifier.ParentName, propertyIdentifier.ItemName, propertyIdentifier.GuidValue, propertyIdentifier.ItemForgeTypeId,
				propertyIdentifier.PropertyType, propertyIdentifier.SharedParameterInfo)
			{
				CloudPropertyGuid = propertyIdentifier.CloudPropertyGuid
			};
		}
	}
}
