/*
 * Holds one parameter definition as a model that reports its own changes. Each property setter
 * compares the new value with its backing field, using ordinal comparison for strings and
 * Nullable.Equals for nullable values, and calls SendPropertyChanged only when the value really
 * changes. Properties tagged JsonProperty map one-to-one to JSON keys of the same name through
 * Newtonsoft.Json. GuardianParameterGuidShort is JsonIgnore, so it lives only on the in-memory
 * object. GetCustomHashCode combines DataType and Name into a key that ignores every other field.
 */
using Newtonsoft.Json;

namespace Soap.Models
{
    [System.Serializable]
    public class GuardianParameterDefinition : MVVM.NotifyPropertyBase
    {
        #region Custom Properties

        /// <summary>
        /// Backing field for the JSON-ignored short GUID; it starts null and is set only through
        /// its property, never by either constructor.
        /// </summary>
        private string _guardianParameterGuidShort;

        [JsonIgnore]
        public string GuardianParameterGuidShort 
        { 
            get { return _guardianParameterGuidShort;}
            set
            {
                // Ordinal comparison makes the check case-sensitive: "ABC" replacing "abc" counts
                // as a change and notifies, while assigning null over null returns without
                // notifying.
                if (string.Equals(_guardianParameterGuidShort, value, System.StringComparison.Ordinal))
                    return;
                _guardianParameterGuidShort = value;
                SendPropertyChanged(nameof(GuardianParameterGuidShort));
            }
        }

        #endregion

        /// <summary>
        /// Gets a custom hash value based on multiple propperties.
        /// </summary>
        public int GetCustomHashCode()
        {
            // A null DataType or Name contributes 0, so a definition with both set to null hashes
            // to 0 instead of throwing.
            var hash1 = DataType?.GetHashCode() ?? 0;
            var hash2 = Name?.GetHashCode() ?? 0;
            // XOR makes the result symmetric and self-cancelling: swapping the DataType and Name
            // values gives the same hash, and DataType "Text" with Name "Text" gives 0. Equal
            // hashes therefore do not prove equal definitions; compare the two properties
            // themselves when that matters.
            return hash1 ^ hash2;
        }

        /// <summary>
        /// Runs for new GuardianParameterDefinition() and for JSON deserialization. C# prefers this
        /// overload over the all-optional one when no arguments are passed, so the other
        /// constructor runs only when at least one argument is given.
        /// </summary>
        public GuardianParameterDefinition()
        {
        }

        /// <summary>
        /// Assigns every argument through its property setter in order. A non-null argument raises
        /// a change notification, while a null one matches the null backing field and raises
        /// nothing. GuardianParameterGuidShort is not a parameter, so it stays null.
        /// </summary>
        public GuardianParameterDefinition(string guardianParameterGuid = default, long? builtInParameterId = default, int? sourceType = default, int? bindingType = default, int? storageType = default, string name = default, string definitionGroup = default, string groupId = default, string description = default, string dataType = default, bool? userModifiable = default, bool? visible = default, bool? isShared = default, bool? variesAcrossGroups = default)
        {
            GuardianParameterGuid = guardianParameterGuid;
            BuiltInParameterId = builtInParameterId;
            SourceType = sourceType;
            BindingType = bindingType;
            StorageType = storageType;
            Name = name;
            DefinitionGroup = definitionGroup;
            GroupId = groupId;
            Description = description;
            DataType = dataType;
            UserModifiable = userModifiable;
            Visible = visible;
            IsShared = isShared;
            VariesAcrossGroups = variesAcrossGroups;
        }

        /// <summary>
        /// The JSON key is spelled out explicitly, so renaming the C# property does not change the
        /// serialized name.
        /// </summary>
        [JsonProperty(PropertyName = "GuardianParameterGuid")]
        public string GuardianParameterGuid 
        { 
            get { return _guardianParameterGuid;}
            set
            {
                if (string.Equals(_guardianParameterGuid, value, System.StringComparison.Ordinal))
                    return;
                _guardianParameterGuid = value;
                SendPropertyChanged(nameof(GuardianParameterGuid));
            }
        }

        private string _guardianParameterGuid;
        [JsonProperty(PropertyName = "BuiltInParameterId")]
        public long? BuiltInParameterId 
        { 
            get { return _builtInParameterId;}
            set
            {
                // Nullable.Equals treats two nulls as equal and null versus a value as different,
                // so changing 5 to null or null to 0 notifies, while null to null does not.
                if (System.Nullable.Equals(_builtInParameterId, value))
                    return;
                _builtInParameterId = value;
                SendPropertyChanged(nameof(BuiltInParameterId));
            }
        }

        private long? _builtInParameterId;
        /// <summary>
        /// Kept as int? rather than an enum, so any integer from JSON is accepted without
        /// validation.
        /// </summary>
        [JsonProperty(PropertyName = "SourceType")]
        public int? SourceType 
        { 
            get { return _sourceType;}
            set
            {
                if (System.Nullable.Equals(_sourceType, value))
                    return;
                _sourceType = value;
                SendPropertyChanged(nameof(SourceType));
            }
        }

        private int? _sourceType;
        [JsonProperty(PropertyName = "BindingType")]
        public int? BindingType 
        { 
            get { return _bindingType;}
            set
            {
                if (System.Nullable.Equals(_bindingType, value))
                    return;
                _bindingType = value;
                SendPropertyChanged(nameof(BindingType));
            }
        }

        private int? _bindingType;
        [JsonProperty(PropertyName = "StorageType")]
        public int? StorageType 
        { 
            get { return _storageType;}
            set
            {
                if (System.Nullable.Equals(_storageType, value))
                    return;
                _storageType = value;
                SendPropertyChanged(nameof(StorageType));
            }
        }

        private int? _storageType;
        [JsonProperty(PropertyName = "Name")]
        public string Name 
        { 
            get { return _name;}
            set
            {
                // Name feeds GetCustomHashCode, so changing it changes that hash; the same holds
                // for DataType, and no other property affects the hash.
                if (string.Equals(_name, value, System.StringComparison.Ordinal))
                    return;
                _name = value;
                SendPropertyChanged(nameof(Name));
            }
        }

        private string _name;
        [JsonProperty(PropertyName = "DefinitionGroup")]
        public string DefinitionGroup 
        { 
            get { return _definitionGroup;}
            set
            {
                if (string.Equals(_definitionGroup, value, System.StringComparison.Ordinal))
                    return;
                _definitionGroup = value;
                SendPropertyChanged(nameof(DefinitionGroup));
            }
        }

        private string _definitionGroup;
        [JsonProperty(PropertyName = "GroupId")]
        public string GroupId 
        { 
            get { return _groupId;}
            set
            {
                if (string.Equals(_groupId, value, System.StringComparison.Ordinal))
                    return;
                _groupId = value;
                SendPropertyChanged(nameof(GroupId));
            }
        }

        private string _groupId;
        [JsonProperty(PropertyName = "Description")]
        public string Description 
        { 
            get { return _description;}
            set
            {
                if (string.Equals(_description, value, System.StringComparison.Ordinal))
                    return;
                _description = value;
                SendPropertyChanged(nameof(Description));
            }
        }

        private string _description;
        [JsonProperty(PropertyName = "DataType")]
        public string DataType 
        { 
            get { return _dataType;}
            set
            {
                if (string.Equals(_dataType, value, System.StringComparison.Ordinal))
                    return;
                _dataType = value;
                SendPropertyChanged(nameof(DataType));
            }
        }

        private string _dataType;
        [JsonProperty(PropertyName = "UserModifiable")]
        public bool? UserModifiable 
        { 
            get { return _userModifiable;}
            set
            {
                if (System.Nullable.Equals(_userModifiable, value))
                    return;
                _userModifiable = value;
                SendPropertyChanged(nameof(UserModifiable));
            }
        }

        private bool? _userModifiable;
        [JsonProperty(PropertyName = "Visible")]
        public bool? Visible 
        { 
            get { return _visible;}
            set
            {
                if (System.Nullable.Equals(_visible, value))
                    return;
                _visible = value;
                SendPropertyChanged(nameof(Visible));
            }
        }

        private bool? _visible;
        [JsonProperty(PropertyName = "IsShared")]
        public bool? IsShared 
        { 
            get { return _isShared;}
            set
            {
                if (System.Nullable.Equals(_isShared, value))
                    return;
                _isShared = value;
                SendPropertyChanged(nameof(IsShared));
            }
        }

        private bool? _isShared;
        [JsonProperty(PropertyName = "VariesAcrossGroups")]
        public bool? VariesAcrossGroups 
        { 
            get { return _variesAcrossGroups;}
            set
            {
                if (System.Nullable.Equals(_variesAcrossGroups, value))
                    return;
                _variesAcrossGroups = value;
                SendPropertyChanged(nameof(VariesAcrossGroups));
            }
        }

        private bool? _variesAcrossGroups;
    }
}
