/*
 * Represents one value of a tag: identifiers, text, a usage count and audit fields that map to
 * JSON keys, plus IsActive and two brush properties for display. Through NotifyPropertyBase, every
 * setter compares the incoming value with its backing field and returns early on a match, so
 * change notifications go out only when a value really changes. Clone and the parameterized
 * constructor both assign through these setters, and Tag.Clone relies on Clone to copy each item
 * of a tag's value list.
 */
using System;
using System.Windows.Media;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [System.Serializable]
    public class TagValue : NotifyPropertyBase
    {
        private bool _isActive;

        public bool IsActive
        {
            get => _isActive;
            set
            {
                // The early return skips SetProperty when the state is unchanged, so setting false
                // on a new instance raises nothing.
                if (_isActive == value)
                {
                    return;
                }
                this.SetProperty(ref _isActive, value);
            }
        }

        private SolidColorBrush _backgroundColor;
        /// <summary>
        /// Brushes are display state kept out of JSON, so after deserialization both brushes are
        /// null until something sets them.
        /// </summary>
        [JsonIgnore]
        public SolidColorBrush BackgroundColor
        {
            get => _backgroundColor;
            set
            {
                // The static object.Equals accepts null on either side, so assigning null to a
                // brush that is already null raises no notification.
                if (Equals(_backgroundColor, value))
                {
                    return;
                }
                _backgroundColor = value;
                OnPropertyChanged(nameof(BackgroundColor));
            }
        }

        private SolidColorBrush _highlightColor;
        [JsonIgnore]
        public SolidColorBrush HighlightColor
        {
            get => _highlightColor;
            set
            {
                if (Equals(_highlightColor, value))
                {
                    return;
                }
                _highlightColor = value;
                OnPropertyChanged(nameof(HighlightColor));
            }
        }

        private int? _id;
        [JsonProperty(PropertyName = "Id")]
        public int? Id
        {
            get => _id;
            set
            {
                // Lifted nullable comparison treats two nulls as equal, so null to null is no
                // change, while null to 0 counts as a change and notifies.
                if (_id == value)
                {
                    return;
                }
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        private int? _tagId;
        [JsonProperty(PropertyName = "TagId")]
        public int? TagId
        {
            get => _tagId;
            set
            {
                if (_tagId == value)
                {
                    return;
                }
                _tagId = value;
                OnPropertyChanged(nameof(TagId));
            }
        }

        private string _value;
        [JsonProperty(PropertyName = "Value")]
        public string Value
        {
            get => _value;
            set
            {
                // String == compares contents ordinally, so assigning an equal string held in a
                // different instance raises nothing.
                if (_value == value)
                {
                    return;
                }
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        private int? _usageCount;
        [JsonProperty(PropertyName = "UsageCount")]
        public int? UsageCount
        {
            get => _usageCount;
            set
            {
                if (_usageCount == value)
                {
                    return;
                }
                _usageCount = value;
                OnPropertyChanged(nameof(UsageCount));
            }
        }

        private string _createdBy;
        [JsonProperty(PropertyName = "CreatedBy")]
        public string CreatedBy
        {
            get => _createdBy;
            set
            {
                if (_createdBy == value)
                {
                    return;
                }
                _createdBy = value;
                OnPropertyChanged(nameof(CreatedBy));
            }
        }

        private DateTime? _createdDate;
        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate
        {
            get => _createdDate;
            set
            {
                // DateTime? equality treats two nulls as equal and compares the ticks of two
                // values, so assigning an identical timestamp raises no notification.
                if (_createdDate == value)
                {
                    return;
                }
                _createdDate = value;
                OnPropertyChanged(nameof(CreatedDate));
            }
        }

        private string _modifiedBy;
        [JsonProperty(PropertyName = "ModifiedBy")]
        public string ModifiedBy
        {
            get => _modifiedBy;
            set
            {
                if (_modifiedBy == value)
                {
                    return;
                }
                _modifiedBy = value;
                OnPropertyChanged(nameof(ModifiedBy));
            }
        }

        private DateTime? _modifiedDate;
        [JsonProperty(PropertyName = "ModifiedDate")]
        public DateTime? ModifiedDate
        {
            get => _modifiedDate;
            set
            {
                if (_modifiedDate == value)
                {
                    return;
                }
                _modifiedDate = value;
                OnPropertyChanged(nameof(ModifiedDate));
            }
        }

        /// <summary>
        /// Builds the copy through the property setters. The brushes are reference types, so the
        /// copy and the source share the same two SolidColorBrush objects. Notifications raised
        /// while the initializer runs reach no handlers, since the new object has none yet. A null
        /// tagValue throws NullReferenceException.
        /// </summary>
        public static TagValue Clone(TagValue tagValue)
        {
            return new TagValue
            {
                Id = tagValue.Id,
                BackgroundColor = tagValue.BackgroundColor,
                HighlightColor = tagValue.HighlightColor,
                CreatedBy = tagValue.CreatedBy,
                CreatedDate = tagValue.CreatedDate,
                IsActive = tagValue.IsActive,
                ModifiedBy = tagValue.ModifiedBy,
                ModifiedDate = tagValue.ModifiedDate,
                Value = tagValue.Value,
                TagId = tagValue.TagId,
                UsageCount = tagValue.UsageCount
            };
        }
        /// <summary>
        /// Leaves every field at its default: IsActive false, both brushes null and all values
        /// null.
        /// </summary>
        public TagValue()
        {
        }

        /// <summary>
        /// IsActive and the brushes are not parameters, so they stay false and null; each argument
        /// goes through its setter, which notifies only when the argument differs from the default.
        /// </summary>
        public TagValue(
            int? id = default,
            int? tagId = default,
            string value = null,
            int? usageCount = default,
            string createdBy = null,
            DateTime? createdDate = default,
            string modifiedBy = null,
            DateTime? modifiedDate = default
        )
        {
            this.Id = id;
            this.TagId = tagId;
            this.Value = value;
            this.UsageCount = usageCount;
            this.CreatedBy = createdBy;
            this.CreatedDate = createdDate;
            this.ModifiedBy = modifiedBy;
            this.ModifiedDate = modifiedDate;
        }
    }
}
