/*
 * Models a label as JSON-mapped data plus state that only the user interface uses. The
 * JsonProperty properties, Id through Guid, carry the serialized values; the JsonIgnore ones hold
 * the category, selection, shared-parameter, tooltip and color state. Every setter skips unchanged
 * values and otherwise calls SendPropertyChanged, and some also call RefreshProperty. DisplayName
 * is derived from Name: the first read of DisplayName subscribes the label to its own
 * PropertyChanged event, so later Name changes refresh it. DeepCopy clones a label and rebuilds
 * its color set from the Color string.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Newtonsoft.Json;
using Soap.Labels;
using Soap.MVVM;
using Soap.Properties;
using Color = System.Windows.Media.Color;

namespace Soap.Models
{
    /// <summary>
    /// Label from the Guardian API
    /// </summary>
    public class Label : NotifyPropertyBase
    {
        #region Custom Properties
        /// <summary>The label's text as a category lists its values: its name.</summary>
        [JsonIgnore]
        public string DescriptionWithTrackerOrIndex => Name;

        /// <summary>
        /// Gets the display name for the label. Falls back to the name.
        /// </summary>
        [JsonIgnore]
        public string DisplayName 
        { 
            get
            {
                // Subscribes on the first read rather than in a constructor, so a label whose
                // DisplayName is never read never carries the handler.
                EnsureDisplayNameSubscription();
                // Fallback order: a non-empty explicit value wins, then a non-empty Name, then the
                // resource text LabelManager_NullLinkedLabelText. Example: with the backing field
                // null and Name "Steel", the result is "Steel"; with Name "", it is the resource
                // text.
                if (string.IsNullOrEmpty(_displayNameBacking))
                {
                    if (string.IsNullOrEmpty(Name))
                        return Resources.LabelManager_NullLinkedLabelText;
                    else
                        return Name;
                }
                else
                    return _displayNameBacking;
            }
            set
            {
                // Plain string inequality is ordinal. Setting "" over null counts as a change and
                // notifies, even though the getter returns the same fallback text in both cases.
                if (_displayNameBacking != value)
                {
                    _displayNameBacking = value;
                    // Sends the change notification first and then calls RefreshProperty for the
                    // same name; IsSharedParameter and LabelColorSet use the same pair.
                    SendPropertyChanged(nameof(DisplayName));
                    RefreshProperty("DisplayName");
                }
            }
        }

        /// <summary>
        /// The flag limits subscription to once per instance. Without it, every read of DisplayName
        /// would attach another handler, and a single Name change would refresh DisplayName that
        /// many times.
        /// </summary>
        private void EnsureDisplayNameSubscription()
        {
            if (_displayNameSubscriptionInitialized)
                return;
            _displayNameSubscriptionInitialized = true;
            PropertyChanged += Label_PropertyChanged;
        }

        /// <summary>
        /// Reacts to Name changes only while no explicit display name is set, because only then is
        /// DisplayName derived from Name; once an explicit value exists, Name changes leave
        /// DisplayName alone.
        /// </summary>
        private void Label_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name" && string.IsNullOrEmpty(_displayNameBacking))
               RefreshProperty("DisplayName");
        }

        /// <summary>
        /// LabelCategoryGuid is independent of CategoryGuid and LabelCategoryId; none of these
        /// setters updates the others.
        /// </summary>
        [JsonIgnore]
        public string LabelCategoryGuid 
        { 
            get { return _labelCategoryGuid;}
            set
            {
                if (string.Equals(_labelCategoryGuid, value, StringComparison.Ordinal))
                    return;
                _labelCategoryGuid = value;
                SendPropertyChanged(nameof(LabelCategoryGuid));
            }
        }
        [JsonIgnore]
        public bool? IsSelected { get { return _isSelected;} set { if ((_isSelected == value)) { return; } _isSelected = value; SendPropertyChanged(nameof(IsSelected)); } }

        [JsonIgnore]
        public string CategoryName 
        { 
            get { return _categoryName;}
            set
            {
                if (string.Equals(_categoryName, value, StringComparison.Ordinal))
                    return;
                _categoryName = value;
                SendPropertyChanged(nameof(CategoryName));
            }
        }

        [JsonIgnore]
        public string CategoryGuid 
        { 
            get { return _categoryGuid;}
            set
            {
                if (string.Equals(_categoryGuid, value, StringComparison.Ordinal))
                    return;
                _categoryGuid = value;
                SendPropertyChanged(nameof(CategoryGuid));
            }
        }

        [JsonIgnore]
        public bool IsSharedParameter
        {
            get { return _isSharedParameter; }
            set
            {
                if (_isSharedParameter != value)
                {
                    _isSharedParameter = value;
                    SendPropertyChanged(nameof(IsSharedParameter));
                    RefreshProperty("IsSharedParameter");
                }
            }
        }

        [JsonIgnore]
        public string SharedParameterName 
        { 
            get { return _sharedParameterName; }
            set
            {
                if (string.Equals(_sharedParameterName, value, StringComparison.Ordinal))
                    return;
                _sharedParameterName = value;
                SendPropertyChanged(nameof(SharedParameterName));
            }
        }

        [JsonIgnore]
        public bool IsAddButton
        {
            get { return _isAddButton; }
            set 
            { 
                if(_isAddButton == value)
                    return;
                _isAddButton = value;
                SendPropertyChanged(nameof(IsAddButton));
            }
        }

        [JsonIgnore]
        public LabelColorSet LabelColorSet
        {
            get { return _labelColorSet; }
            set
            {
                // object.Equals returns true for the same reference or for two nulls, and
                // otherwise uses LabelColorSet's own Equals, so a new but equal set is skipped
                // only if that type overrides equality.
                if (Equals(_labelColorSet, value))
                    return;
                _labelColorSet = value;
                SendPropertyChanged(nameof(LabelColorSet));
                RefreshProperty("LabelColorSet");
            }
        }

        [JsonIgnore]
        public LabelCategory LabelCategory
        {
            get { return _labelCategory; }
            set 
            { 
                if(Equals(_labelCategory, value))
                    return;
                _labelCategory = value;
                SendPropertyChanged(nameof(LabelCategory));
            }
        }

        [JsonIgnore]
        public string CustomTooltip
        {
            get { return _customTooltip; }
            set 
            { 
                if(string.Equals(_customTooltip, value, StringComparison.Ordinal))
                    return;
                _customTooltip = value;
                SendPropertyChanged(nameof(CustomTooltip));
            }
        }

        [JsonIgnore]
        public bool IsColorOverridden
        {
            get { return _isColorOverridden; }
            set 
            { 
                if(_isColorOverridden == value)
                    return;
                _isColorOverridden = value;
                SendPropertyChanged(nameof(IsColorOverridden));
            }
        }

        [JsonIgnore]
        public string LabelNameTooltip
        {
            get { return _labelNameTooltip; }
            set 
            { 
                if(string.Equals(_labelNameTooltip, value, StringComparison.Ordinal))
                    return;
                _labelNameTooltip = value;
                SendPropertyChanged(nameof(LabelNameTooltip));
            }
        }

        #region Private fields
        [JsonIgnore]
        private bool _displayNameSubscriptionInitialized;
        [JsonIgnore]
        private string _displayNameBacking;
        private string _labelCategoryGuid;
        private string _categoryName;
        private string _categoryGuid;

        [JsonIgnore]
        private bool _isSharedParameter;
        private string _sharedParameterName;
        private bool _isAddButton;
        [JsonIgnore]
        private LabelColorSet _labelColorSet;
        private LabelCategory _labelCategory;
        private string _customTooltip;
        private bool _isColorOverridden;
        private string _labelNameTooltip;
        /// <summary>
        /// The initializer makes a new label start unselected (false) rather than unknown (null).
        /// </summary>
        private bool? _isSelected = false;
        #endregion
        #endregion

        /// <summary>
        /// Deep copy the selected label for use in the user interface.
        /// </summary>
        public Label DeepCopy()
        {
            // Copies every JSON-mapped value and most interface state; these are values or
            // immutable strings, so the copy can be edited without touching this label.
            // LabelCategory, CustomTooltip and the explicit display name are not copied, so the
            // copy's DisplayName falls back to its Name. LabelColorSet is rebuilt rather than
            // shared: an empty or null Color gives null. Otherwise ColorConverter parses the
            // string, for example "#FF336699", and passes the result to
            // LabelManagerHelper.GetLabelColorSet. A string that ColorConverter cannot parse makes
            // it throw, so DeepCopy fails.
            var newLabel = new Label
            {
                Id = Id,
                LabelCategoryId = LabelCategoryId,
                Name = Name,
                UsageCount = UsageCount,
                CreatedByName = CreatedByName,
                CreatedDate = CreatedDate,
                ModifiedByName = ModifiedByName,
                ModifiedDate = ModifiedDate,
                Description = Description,
                Color = Color,
                Guid = Guid,
                LabelCategoryGuid = LabelCategoryGuid,
                IsSelected = IsSelected,
                CategoryName = CategoryName,
                CategoryGuid = CategoryGuid,
                IsSharedParameter = IsSharedParameter,
                SharedParameterName = SharedParameterName,
                IsAddButton = IsAddButton,
                LabelColorSet = !string.IsNullOrEmpty(Color) ? LabelManagerHelper.GetLabelColorSet((Color)ColorConverter.ConvertFromString(Color)) : null,
                IsColorOverridden = IsColorOverridden,
                LabelNameTooltip = LabelNameTooltip
            };

            return newLabel;
        }

        /// <summary>
        /// C# prefers this overload when no arguments are given, so the all-optional constructor
        /// runs only when at least one argument is passed.
        /// </summary>
        public Label()
        {
        }

        /// <summary>
        /// Sets only the JSON-mapped values, each through its setter; the interface-only properties
        /// keep their defaults, such as IsSelected false and every string null.
        /// </summary>
        public Label(int? id = default, int? labelCategoryId = default, string name = default, int? usageCount = default, string createdByName = default, DateTime? createdDate = default, string modifiedByName = default, DateTime? modifiedDate = default, string description = default, string color = default, string guid = default)
        {
            Id = id;
            LabelCategoryId = labelCategoryId;
            Name = name;
            UsageCount = usageCount;
            CreatedByName = createdByName;
            CreatedDate = createdDate;
            ModifiedByName = modifiedByName;
            ModifiedDate = modifiedDate;
            Description = description;
            Color = color;
            Guid = guid;
        }

        [JsonProperty(PropertyName = "Id")]
        public int? Id
        {
            get { return _id; }
            set
            {
                // Nullable.Equals treats null and null as equal, so reassigning a missing Id
                // raises nothing, while changing null to 0 notifies.
                if (Nullable.Equals(_id, value))
                    return;
                _id = value;
                SendPropertyChanged(nameof(Id));
            }
        }

        private int? _id;
        [JsonProperty(PropertyName = "LabelCategoryId")]
        public int? LabelCategoryId
        {
            get { return _labelCategoryId; }
            set
            {
                if (Nullable.Equals(_labelCategoryId, value))
                    return;
                _labelCategoryId = value;
                SendPropertyChanged(nameof(LabelCategoryId));
            }
        }

        private int? _labelCategoryId;
        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                    return;
                _name = value;
                // DisplayName is announced before Name because it is computed from Name whenever
                // no explicit display name is set; the Name notification then also reaches
                // Label_PropertyChanged once that handler is subscribed.
                SendPropertyChanged(nameof(DisplayName));
                SendPropertyChanged(nameof(Name));
            }
        }

        private string _name;
        [JsonProperty(PropertyName = "UsageCount")]
        public int? UsageCount
        {
            get { return _usageCount; }
            set
            {
                if (Nullable.Equals(_usageCount, value))
                    return;
                _usageCount = value;
                SendPropertyChanged(nameof(UsageCount));
            }
        }

        private int? _usageCount;
        [JsonProperty(PropertyName = "CreatedByName")]
        public string CreatedByName
        {
            get { return _createdByName; }
            set
            {
                if (string.Equals(_createdByName, value, StringComparison.Ordinal))
                    return;
                _createdByName = value;
                SendPropertyChanged(nameof(CreatedByName));
            }
        }

        private string _createdByName;
        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate
        {
            get { return _createdDate; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so the same tick value with a
                // different Kind counts as unchanged and does not notify.
                if (Nullable.Equals(_createdDate, value))
                    return;
                _createdDate = value;
                SendPropertyChanged(nameof(CreatedDate));
            }
        }

        private DateTime? _createdDate;
        [JsonProperty(PropertyName = "ModifiedByName")]
        public string ModifiedByName
        {
            get { return _modifiedByName; }
            set
            {
                if (string.Equals(_modifiedByName, value, StringComparison.Ordinal))
                    return;
                _modifiedByName = value;
                SendPropertyChanged(nameof(ModifiedByName));
            }
        }

        private string _modifiedByName;
        [JsonProperty(PropertyName = "ModifiedDate")]
        public DateTime? ModifiedDate
        {
            get { return _modifiedDate; }
            set
            {
                if (Nullable.Equals(_modifiedDate, value))
                    return;
                _modifiedDate = value;
                SendPropertyChanged(nameof(ModifiedDate));
            }
        }

        private DateTime? _modifiedDate;
        [JsonProperty(PropertyName = "Description")]
        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;
                _description = value;
                SendPropertyChanged(nameof(Description));
            }
        }

        private string _description;
        [JsonProperty(PropertyName = "Color")]
        public string Color
        {
            get { return _color; }
            set
            {
                // Color stays the raw string from JSON and is parsed only in DeepCopy, which
                // rebuilds LabelColorSet from it; setting Color alone does not change
                // LabelColorSet.
                if (string.Equals(_color, value, StringComparison.Ordinal))
                    return;
                _color = value;
                SendPropertyChanged(nameof(Color));
            }
        }

        private string _color;
        [JsonProperty(PropertyName = "Guid")]
        public string Guid
        {
            get { return _guid; }
            set
            {
                if (string.Equals(_guid, value, StringComparison.Ordinal))
                    return;
                _guid = value;
                SendPropertyChanged(nameof(Guid));
            }
        }

        private string _guid;
    }
}
