using static Soap.CustomControls.EditableComboBox;
using Soap.Extensions;
using System;

namespace Soap.Models
{
    /// <summary>
    /// Dropdown entry keyed by a long identifier or string id rather than an int value, so it can
    /// carry ids that do not fit in an int.
    /// </summary>
    [Serializable]
    public class DropDownIdItem : IDropDownItem, IDisplayObject
    {
        public int? ItemValue { get; set; }
        public long? ItemIdValue { get; set; }
        public string StringId { get; set; }
        public string DisplayValue { get; set; } //Item Display Value.
        public string ImagePath { get; set; }

        public bool IsDefault { get; set; }

        public bool AllowCustomInput { get; set; }

        //it's used as general purpose container which need to reference to other component
        public object Tag { get; set; }

        /// <summary>
        /// Kept private so callers always go through the constructor that sets the id and display
        /// text; serializers that can reach private constructors still use it.
        /// </summary>
        private DropDownIdItem() { }

        /// <summary>
        /// Create Dropdown list item with default value 
        /// </summary>
        /// <param name="itemIdValue"></param>
        /// <param name="displayValue"></param>
        public DropDownIdItem(long? itemIdValue, string displayValue)
        {
            this.ItemIdValue = itemIdValue;
            this.DisplayValue = displayValue;
        }

        public string DisplayText
        {
            get { return this.DisplayValue; }
        }

        /// <summary>
        /// The value used for matching is StringId when set, otherwise the long id as text; an
        /// entry with neither returns null.
        /// </summary>
        public string DisplayTextOrderValue
        {
            get
            {
                return StringId ?? ItemIdValue?.ToString();
            }
        }

        /// <summary>
        /// Compares with object equality, so a match needs a string equal to DisplayTextOrderValue;
        /// a boxed long 42 never matches "42", and null matches an entry with neither id set.
        /// </summary>
        public bool MatchByValue(object value)
        {
            return Object.Equals(value, DisplayTextOrderValue);
        }
    }
}
