using Soap.Mapping;

namespace MelreNix.Models
{
	/// <summary>
	/// A rule that keeps matching property identifiers out of mappings, as a mapping source, a
	/// mapping destination or both; PreventItemCreation makes it apply to item creation checks.
	/// </summary>
	public abstract class MappingRestrictionSpecifierBase
	{
		protected MappingRestrictionSpecifierBase(bool appliesToMappingSource, bool appliesToMappingDestination)
		{
			AppliesToMappingSource = appliesToMappingSource;
			AppliesToMappingDestination = appliesToMappingDestination;
		}

		public bool AppliesToMappingSource { get; set; }

		public bool AppliesToMappingDestination { get; set; }

		public bool PreventItemCreation { get; set; }

		public abstract bool Matches(PropertyIdentifierWithItemElementId propertyIdentifier);
	}

	/// <summary>
	/// Restricts one property identifier (compared conceptually).
	/// </summary>
	public class MappingRestrictionSpecifierByPropertyIdentifier : MappingRestrictionSpecifierBase
	{
		public MappingRestrictionSpecifierByPropertyIdentifier(bool appliesToMappingSource, bool appliesToMappingDestination)
			: base(appliesToMappingSource, appliesToMappingDestination)
		{ }

		public PropertyIdentifierWithItemElementId PropertyIdentifier { get; set; }

		public override bool Matches(PropertyIdentifierWithItemElementId propertyIdentifier)
		{
			return PropertyIdentifier?.AreConceptuallyEqual(propertyIdentifier) == true;
		}
	}

	/// <summary>
	/// Restricts every item of a property type in one built-in category.
	/// </summary>
	public class MappingRestrictionSpecifierByCategory : MappingRestrictionSpecifierBase
	{
		public MappingRestrictionSpecifierByCategory(bool appliesToMappingSource, bool appliesToMappingDestination, MelreNix.Model.PropertyType propertyType, Autodesk.Revit.DB.BuiltInCategory category)
			: base(appliesToMappingSource, appliesToMappingDestination)
		{
			PropertyType = propertyType;
			Category = category;
		}

		public MelreNix.Model.PropertyType PropertyType { get; }

		public Autodesk.Revit.DB.BuiltInCategory Category { get; }

		public override bool Matches(PropertyIdentifierWithItemElementId propertyIdentifier)
		{
			return propertyIdentifier?.PropertyType == (int)PropertyType && propertyIdentifier.CategoryId == (long)Category;
		}
	}

	/// <summary>
	/// Restricts every item of a property type whose category is not a built-in one (positive id).
	/// </summary>
	public class MappingRestrictionSpecifierByCustomCategory : MappingRestrictionSpecifierBase
	{
		public MappingRestrictionSpecifierByCustomCategory(bool appliesToMappingSource, bool appliesToMappingDestination, MelreNix.Model.PropertyType propertyType)
			: base(appliesToMappingSource, appliesToMappingDestination)
		{
			PropertyType = propertyType;
		}

		public MelreNix.Model.PropertyType PropertyType { get; }

		public override bool Matches(PropertyIdentifierWithItemElementId propertyIdentifier)
		{
			return propertyIdentifier?.PropertyType == (int)PropertyType && propertyIdentifier.CategoryId > 0;
		}
	}
}
