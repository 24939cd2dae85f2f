/*
 * Wraps an element's ID text and name for a display list: the name is both shown and sorted on,
 * and matching compares it with a value's string form.
 */
using System;
using static Soap.CustomControls.EditableComboBox;

namespace Soap.Models
{
    [Serializable]
    public class ElementParameterWrapper : IDisplayObject
    {
        public ElementParameterWrapper()
        {
        }

        public string ID { get; set; }
        public string ElementName { get; set; }

        /// <summary>
        /// A null ID gives 0; any other text must be an integer, or Convert.ToInt64 throws.
        /// </summary>
        public long GetIdAsNumber()
        {
            if (ID == null)
                return 0;

            return Convert.ToInt64(ID);
        }

        public string DisplayText => ElementName;

        public string DisplayTextOrderValue => ElementName;
        public bool MatchByValue(object value)
        {
            return string.Equals(ElementName, Convert.ToString(value));
        }
    }
}
