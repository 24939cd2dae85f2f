/*
 * Identifies a Revit category by id and name for serialization and comparison. Create replaces the
 * given name with Revit's own name when the id is a built-in category. Equality and hashing use
 * only the id and the name.
 */
using Autodesk.Revit.DB;
using Soap.CustomEqualityComparison.Attributes;
using Soap.Utils;
using Newtonsoft.Json;

namespace Soap.Models
{
    [Serializable]
    public class GuardianCategory : IEquatable<GuardianCategory>
    {
        /// <summary>
        /// Only CategoryId and CategoryName decide equality. CategoryType and the two display flags
        /// are ignored.
        /// </summary>
        public bool Equals(GuardianCategory other)
        {
            return other != null && CategoryId == other.CategoryId && CategoryName == other.CategoryName;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Null parts hash as 0, and multiplying by the prime 397 before the XOR keeps
                // swapped values from colliding. The hash uses the same two fields as Equals, so
                // it stays consistent with it.
                return ((CategoryId?.GetHashCode() ?? 0) * 397) ^ (CategoryName?.GetHashCode() ?? 0);
            }
        }

        /// <summary>
        /// Because of JsonIgnore, both flags come back as true from their initializers after
        /// deserialization.
        /// </summary>
        [JsonIgnore]
        [ComparerIgnore]
        public bool AllowsTypeBoundParameters { get; set; } = true;

        [JsonIgnore]
        [ComparerIgnore]
        public bool ShowInViewFilter { get; set; } = true;

        public static GuardianCategory Create(long categoryId, string categoryName, bool showInViewFilter = true, bool allowsTypeBoundParameters = true)
        {
            // Enum.IsDefined needs a value of the enum's underlying type. If BuiltInCategory is
            // not backed by long, a long argument throws, so the id is cast to the enum and
            // the round trip rejects ids outside the enum's range.
            if (Enum.IsDefined(typeof(BuiltInCategory), (BuiltInCategory)categoryId) && (long)(BuiltInCategory)categoryId == categoryId)
            {
                // For a built-in category, Revit's name overrides the caller's, and any other id
                // keeps the name it was given. Create never sets CategoryType, so it stays null.
                categoryName = RevitUtils.GetCategoryName(categoryId);
            }

            return new GuardianCategory(categoryId, categoryName)
            {
                ShowInViewFilter = showInViewFilter,
                AllowsTypeBoundParameters = allowsTypeBoundParameters
            };
        }

        public GuardianCategory()
        {
        }

        public GuardianCategory(long? categoryId = default, string? categoryName = null, int? categoryType = default)
        {
            CategoryId = categoryId;
            CategoryName = categoryName;
            CategoryType = categoryType;
        }

        [JsonProperty(PropertyName = "CategoryId")]
        public long? CategoryId { get; set; }

        [JsonProperty(PropertyName = "CategoryName")]
        public string? CategoryName { get; set; }

        [JsonProperty(PropertyName = "CategoryType")]
        public int? CategoryType { get; set; }
    }
}
