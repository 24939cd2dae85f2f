/*
 * Describes a tag with identity, company, naming, ordering, color and audit fields, plus a list of
 * TagValue items, and maps each property to a JSON key of the same name. Clone builds a new Tag by
 * copying each scalar property. On request it also rebuilds the value list by cloning every item
 * through TagValue.Clone, so edits to the copy's values leave the source's items untouched. The
 * two constructors either leave every property at its default or set each one from optional
 * arguments.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Models
{
    [System.Serializable]
    public class Tag
    {
        /// <summary>
        /// Copies every property except TagValues directly; strings and nullable values are
        /// immutable, so TagValues is the only place the copy could share mutable state with the
        /// source. A null tag throws NullReferenceException on the first property read.
        /// </summary>
        public static Tag Clone(Tag tag, bool alongWithTagValues = true)
        {
            var clonedTag = new Tag
            {
                Id = tag.Id,
                Color = tag.Color,
                CompanyGuid = tag.CompanyGuid,
                CompanyId = tag.CompanyId,
                CreatedBy = tag.CreatedBy,
                CreatedDate = tag.CreatedDate,
                HighlightColor = tag.HighlightColor,
                ModifiedBy = tag.ModifiedBy,
                ModifiedDate = tag.ModifiedDate,
                Name = tag.Name,
                OrderNumber = tag.OrderNumber,
                SharedParameterGuid = tag.SharedParameterGuid,
                TagGuid = tag.TagGuid,
                Type = tag.Type
            };
            // If alongWithTagValues is false or the source list is null, the clone's TagValues
            // stays null; for example, cloning a tag with three values and the flag false gives a
            // copy with no list at all.
            if (alongWithTagValues && tag.TagValues != null)
            {
                // A fresh List is made even when the source list is empty, so an empty source
                // gives an empty list rather than null; a null item inside the source list makes
                // TagValue.Clone throw.
                clonedTag.TagValues = new List<TagValue>();
                if (tag.TagValues.Any())
                {
                    foreach (var tagValue in tag.TagValues)
                    {
                        clonedTag.TagValues.Add(TagValue.Clone(tagValue));
                    }
                }
            }
            return clonedTag;
        }

        /// <summary>
        /// Leaves all properties null, so JSON deserialization and object initializers such as the
        /// one in Clone can fill them.
        /// </summary>
        public Tag()
        {
        }

        /// <summary>
        /// Every argument is optional, so named arguments can set any subset; the tagValues list is
        /// stored by reference and is not copied.
        /// </summary>
        public Tag(
            int? id = default,
            string tagGuid = null,
            int? companyId = default,
            string companyGuid = null,
            string name = null,
            string sharedParameterGuid = null,
            string type = null,
            int? orderNumber = default,
            string highlightColor = null,
            string color = null,
            string createdBy = null,
            System.DateTime? createdDate = default,
            string modifiedBy = null,
            System.DateTime? modifiedDate = default,
            System.Collections.Generic.IList<TagValue> tagValues = null
        )
        {
            this.Id = id;
            this.TagGuid = tagGuid;
            this.CompanyId = companyId;
            this.CompanyGuid = companyGuid;
            this.Name = name;
            this.SharedParameterGuid = sharedParameterGuid;
            this.Type = type;
            this.OrderNumber = orderNumber;
            this.HighlightColor = highlightColor;
            this.Color = color;
            this.CreatedBy = createdBy;
            this.CreatedDate = createdDate;
            this.ModifiedBy = modifiedBy;
            this.ModifiedDate = modifiedDate;
            this.TagValues = tagValues;
        }

        [JsonProperty(PropertyName = "Id")]
        public int? Id
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "TagGuid")]
        public string TagGuid
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "CompanyId")]
        public int? CompanyId
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "CompanyGuid")]
        public string CompanyGuid
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "SharedParameterGuid")]
        public string SharedParameterGuid
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "Type")]
        public string Type
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "HighlightColor")]
        public string HighlightColor
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "Color")]
        public string Color
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "CreatedBy")]
        public string CreatedBy
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "CreatedDate")]
        public System.DateTime? CreatedDate
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "ModifiedBy")]
        public string ModifiedBy
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "ModifiedDate")]
        public System.DateTime? ModifiedDate
        {
            get;
            set;
        }

        [JsonProperty(PropertyName = "TagValues")]
        public System.Collections.Generic.IList<TagValue> TagValues
        {
            get;
            set;
        }

    }
}
