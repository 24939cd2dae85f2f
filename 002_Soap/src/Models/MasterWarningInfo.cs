/*
 * Models one warning entry as a bindable object for lists the user can tick: a failure definition
 * id, a group, a name, a default flag and a priority. Each setter returns early when the value is
 * unchanged, and otherwise stores it and raises a change notice through the base class. Only
 * IsSelected is kept out of JSON; the other fields map to fixed JSON names.
 */
using System;
using Newtonsoft.Json;
using Soap.MVVM;

namespace Soap.Models
{
    [Serializable]
    public class MasterWarningInfo : NotifyPropertyBase
    {
        /// <summary>
        /// Defaults to false, so every new or deserialized entry starts unticked, and since
        /// IsSelected isn't serialized, a saved selection can't restore it.
        /// </summary>
        private bool _isSelected;
        private int? _id;
        private string _failureDefinitionId;
        private string _warningGroup;
        private string _warningName;
        private bool? _isDefault;
        private int? _priority;

        [JsonIgnore]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
                // After the standard notice, the same name is also passed to the base class's
                // RefreshProperty; both calls run only when the value actually changed.
                RefreshProperty("IsSelected");
            }
        }

        public MasterWarningInfo()
        {
        }

        /// <summary>
        /// All parameters are optional, but a call with no arguments binds to the parameterless
        /// constructor. Assigning through the setters raises a notice for each value that differs
        /// from its default.
        /// </summary>
        public MasterWarningInfo(int? id = default, string failureDefinitionId = null, string warningGroup = null, string warningName = null, bool? isDefault = default, int? priority = default)
        {
            Id = id;
            FailureDefinitionId = failureDefinitionId;
            WarningGroup = warningGroup;
            WarningName = warningName;
            IsDefault = isDefault;
            Priority = priority;
        }

        [JsonProperty(PropertyName = "Id")]
        public int? Id
        {
            get
            {
                return _id;
            }
            set
            {
                if (Nullable.Equals(_id, value)) return;
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        [JsonProperty(PropertyName = "FailureDefinitionId")]
        public string FailureDefinitionId
        {
            get
            {
                return _failureDefinitionId;
            }
            set
            {
                if (string.Equals(_failureDefinitionId, value, StringComparison.Ordinal)) return;
                _failureDefinitionId = value;
                OnPropertyChanged(nameof(FailureDefinitionId));
            }
        }

        [JsonProperty(PropertyName = "WarningGroup")]
        public string WarningGroup
        {
            get
            {
                return _warningGroup;
            }
            set
            {
                if (string.Equals(_warningGroup, value, StringComparison.Ordinal)) return;
                _warningGroup = value;
                OnPropertyChanged(nameof(WarningGroup));
            }
        }

        [JsonProperty(PropertyName = "WarningName")]
        public string WarningName
        {
            get
            {
                return _warningName;
            }
            set
            {
                if (string.Equals(_warningName, value, StringComparison.Ordinal)) return;
                _warningName = value;
                OnPropertyChanged(nameof(WarningName));
            }
        }

        [JsonProperty(PropertyName = "IsDefault")]
        public bool? IsDefault
        {
            get
            {
                return _isDefault;
            }
            set
            {
                if (Nullable.Equals(_isDefault, value)) return;
                _isDefault = value;
                OnPropertyChanged(nameof(IsDefault));
            }
        }

        [JsonProperty(PropertyName = "Priority")]
        public int? Priority
        {
            get
            {
                return _priority;
            }
            set
            {
                // Priority is nullable, so null and 0 are different values, and Nullable.Equals
                // counts a move between them as a change.
                if (Nullable.Equals(_priority, value)) return;
                _priority = value;
                OnPropertyChanged(nameof(Priority));
            }
        }
    }
}
