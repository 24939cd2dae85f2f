/*
 * Builds and compares property identifiers that also carry Revit family flags: whether the item is
 * a nested family type reference, whether it is a family symbol, and whether that symbol's family
 * is shared. The static factory first asks RelatedElementInfo for a property type. When one is
 * found, it copies the base identifier's fields; otherwise it reads category, id and name straight
 * from the Revit element. AreConceptuallyEqual uses the base comparison for typed identifiers, and
 * the nested-reference flag plus the item name for untyped ones.
 */
#region Namespaces
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Models;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using System;
using System.Runtime.CompilerServices;
#endregion

namespace Soap.Mapping
{
	public class BroadPropertyIdentifierWithItemElementId: PropertyIdentifierWithItemElementId
	{
		private bool _NestedFamilyTypeReference;
		private bool _FamilySymbol;
		private bool _belongsToSharedFamily;

		public bool IsNestedFamilyTypeReference
		{
			get { return _NestedFamilyTypeReference; }
			// Notifies only on a real change, so assigning the same value again raises no event;
			// the other two flags follow the same pattern.
			set
			{
				if (_NestedFamilyTypeReference == value) return;
				_NestedFamilyTypeReference = value;
				OnPropertyChanged(nameof(IsNestedFamilyTypeReference));
			}
		}

		public bool IsFamilySymbol
		{
			get { return _FamilySymbol; }
			set
			{
				if (_FamilySymbol == value) return;
				_FamilySymbol = value;
				OnPropertyChanged(nameof(IsFamilySymbol));
			}
		}

		public bool DoesBelongToASharedFamily
		{
			get { return _belongsToSharedFamily; }
			set
			{
				if (_belongsToSharedFamily == value) return;
				_belongsToSharedFamily = value;
				OnPropertyChanged(nameof(DoesBelongToASharedFamily));
			}
		}

		/// <summary>
		/// Only the factory below creates instances; the base gets all-null arguments and every
		/// field is then assigned one by one.
		/// </summary>
		private BroadPropertyIdentifierWithItemElementId()
			: base(null, null, null, null, null, null)
		{ }

		public static bool AreConceptuallyEqual(BroadPropertyIdentifierWithItemElementId one, BroadPropertyIdentifierWithItemElementId two)
		{
			if (one == null || two == null)
				return false;

			// Only the first argument's PropertyType picks the branch. In the untyped branch, both
			// must be nested family type references and their ItemName values must match
			// ordinally, so two untyped ordinary elements are never equal.
			if (one.PropertyType != null)
			{
				return PropertyIdentifier.AreConceptuallyEqual(one, two, false);
			}
			else
			{
				return (one.IsNestedFamilyTypeReference && two.IsNestedFamilyTypeReference) == true && string.Equals(one.ItemName, two.ItemName);
			}
		}


		public static BroadPropertyIdentifierWithItemElementId CreatePropertyIdentifierWithItemId(Document document, object elementOrCategory)
		{
			var propType = RelatedElementInfo.DetectPropertyType(document, elementOrCategory, false, false);
			if (propType != null)
			{
				var broadPropId = new BroadPropertyIdentifierWithItemElementId();

				var propId = PropertyIdentifierWithItemElementId.CreatePropertyIdentifierWithItemId(elementOrCategory, propType);
				broadPropId.CategoryId = propId.CategoryId;
				broadPropId.CloudPropertyGuid = propId.CloudPropertyGuid;
				broadPropId.ItemElementId = propId.ItemElementId;
				broadPropId.ItemName = propId.ItemName;
				broadPropId.ItemForgeTypeId = propId.ItemForgeTypeId;
				broadPropId.ParentName = propId.ParentName;
				broadPropId.PropertyIdentifierId = propId.PropertyIdentifierId;
				broadPropId.PropertyType = propId.PropertyType;
				broadPropId.SubCategoryId = propId.SubCategoryId;

				// A FamilySymbol without a Family yields null rather than a half-filled
				// identifier; other inputs skip this block and keep both family flags false.
				if (elementOrCategory is FamilySymbol fs)
				{
					if (fs?.Family != null)
					{
						broadPropId.IsFamilySymbol = true;
						broadPropId.DoesBelongToASharedFamily = RevitUtils.IsSharedFamily(fs?.Family);
					}
					else
					{
						return null;
					}
				}

				return broadPropId;
			}
			else
			{
				// An ElementId is resolved through the document; anything else is cast to Element,
				// so a Category or any other non-element input leaves element null and the method
				// falls through to return null.
				var element = elementOrCategory as ElementId is null ? elementOrCategory as Element : document.GetElement(elementOrCategory as ElementId);
				if (element != null)
				{
					var broadPropId = new BroadPropertyIdentifierWithItemElementId();

					broadPropId.CategoryId = element?.Category?.Id?.GetIdValue();
					broadPropId.ItemElementId = element?.Id?.GetIdValue();
					broadPropId.ItemName = RevitUtils.GetElementName(element);
					broadPropId.IsNestedFamilyTypeReference = element is NestedFamilyTypeReference;

					if (elementOrCategory is FamilySymbol fs)
					{
						if (fs?.Family != null)
						{
							broadPropId.IsFamilySymbol = true;
							broadPropId.DoesBelongToASharedFamily = RevitUtils.IsSharedFamily(fs?.Family);
						}
						else
						{
							return null;
						}
					}

					return broadPropId;
				}
			}

			return null;
		}
	}
}
