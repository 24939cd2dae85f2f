/*
 * Represents one category entry, identified by a nullable numeric Id and a Name, that can be
 * checked, shown by name and matched against a typed string. Setters raise a change only when the
 * value differs. The Name setter also announces DisplayText and DisplayTextOrderValue, which both
 * return Name. Id and Name are the JSON fields; the Revit document is kept out of JSON and binary
 * serialization.
 */
using static Soap.CustomControls.EditableComboBox;
using Soap.MVVM;
using System;
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using Document = Autodesk.Revit.DB.Document;

namespace Soap.Models
{
    [Serializable]
    public class CategoryRules : NotifyPropertyBase, IDisplayObject
    {
        #region Fields

        private bool _hasChecked;
        [NonSerialized]
        private Document _revitDocument;

        private long? _id;
        private string _name;

        #endregion Fields

        #region Properties

        public bool HasChecked
        {
            get => _hasChecked;
            set
            {
                if (_hasChecked == value)
                {
                    return;
                }
                _hasChecked = value;
                RaisePropertyChanged(nameof(HasChecked));
            }
        }

        [JsonIgnore]
        public Document RevitDocument
        {
            get => _revitDocument;
            set
            {
                if (Equals(_revitDocument, value))
                {
                    return;
                }
                _revitDocument = value;
                RaisePropertyChanged(nameof(RevitDocument));
            }
        }

        #endregion Properties

        #region IDisplayObject

        public string DisplayText => Name;

        public string DisplayTextOrderValue => Name;

        /// <summary>
        /// Matches only a string that parses as an int equal to Id: with Id 42, "42" gives true,
        /// while "abc", the number 42 itself, a null Id or a numeric string beyond int range all
        /// give false.
        /// </summary>
        public bool MatchByValue(object value)
        {
            if (value is string s && int.TryParse(s, out int id))
            {
                return id == Id;
            }
            return false;
        }

        public override string ToString()
        {
            return DisplayText;
        }

        #endregion IDisplayObject

        /// <summary>
        /// An argumentless new CategoryRules() binds here rather than to the all-optional
        /// constructor, and leaves Id and Name null.
        /// </summary>
        public CategoryRules()
        {
        }

        public CategoryRules(long? id = null, string name = null)
        {
            // Assigns through the setters, so construction already raises change notifications.
            Id = id;
            Name = name;
        }

        [JsonProperty(PropertyName = "Id")]
        public long? Id
        {
            get => _id;
            set
            {
                if (Equals(_id, value))
                {
                    return;
                }
                _id = value;
                RaisePropertyChanged(nameof(Id));
            }
        }

        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }
                _name = value;
                RaisePropertyChanged(nameof(DisplayText));
                RaisePropertyChanged(nameof(DisplayTextOrderValue));
                RaisePropertyChanged(nameof(Name));
            }
        }
    }
}
