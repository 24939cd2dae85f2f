/*
 * A serializable filter condition, made of the member path being filtered, a comparison operator
 * and the value to compare against. It can also carry the value's Type, text and an image for
 * display, and flags marking it as a value filter and as checkable. The operator-based
 * constructors chain down to the three-value overload. Clone builds a separate copy.
 */
using System;
using Soap.Utils;

namespace Soap.CustomControls.TreeListView.FilterControl
{
    [Serializable]
    public class FilterDescription : IFilterDescription
    {
        private bool _isValueFilter;
        private string _memberPath;
        private ComparisonOperator _comparisonOperator;
        private object _value;
        private Type _type;
        private string _displayText;
        private bool _isCheckable;
        private string _imagePath;

        public bool IsValueFilter
        {
            get { return _isValueFilter; }
            set { _isValueFilter = value; }
        }

        public string MemberPath
        {
            get { return _memberPath; }
            set { _memberPath = value; }
        }

        public ComparisonOperator ComparisonOperator
        {
            get { return _comparisonOperator; }
            set { _comparisonOperator = value; }
        }

        public string DisplayText
        {
            get { return _displayText; }
            set { _displayText = value; }
        }

        public object Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public Type Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool IsCheckable
        {
            get => _isCheckable;
            set => _isCheckable = value;
        }

        public string ImagePath
        {
            get => _imagePath;
            set => _imagePath = value;
        }

        #region Constructors

        public FilterDescription()
        {
        }

        /// <summary>
        /// IsCheckable defaults to true. ComparisonOperator keeps its enum default, IsValueFilter
        /// stays false, and Type and ImagePath stay null.
        /// </summary>
        public FilterDescription(string memberPath, string displayText, object value, bool checkable = true)
        {
            _memberPath = memberPath;
            _displayText = displayText;
            _value = value;
            _isCheckable = checkable;
        }

        /// <summary>
        /// Does not chain to the overload above, so every field is assigned here. Only this
        /// overload sets ImagePath.
        /// </summary>
        public FilterDescription(string memberPath, string displayText, object value, string imagePath, bool checkable = true)
        {
            _memberPath = memberPath;
            _displayText = displayText;
            _value = value;
            _imagePath = imagePath;
            _isCheckable = checkable;

        }

        /// <summary>
        /// Chains to the three-value overload, so IsCheckable ends up true and ImagePath stays
        /// null.
        /// </summary>
        public FilterDescription(string memberPath, string displayText, object value, ComparisonOperator comparisonOperator) :
            this(memberPath, displayText, value)
        {
            _displayText = displayText;
            _comparisonOperator = comparisonOperator;
        }

        /// <summary>
        /// Runs the operator overload first, so the operator is set and Type stays null before the
        /// flag is stored.
        /// </summary>
        public FilterDescription(string memberPath, string displayText, object value, ComparisonOperator comparisonOperator, bool isValueFilter) :
            this(memberPath, displayText, value, comparisonOperator)
        {
            _displayText = displayText;
            _isValueFilter = isValueFilter;
        }




        /// <summary>
        /// IsValueFilter stays false here. Use the next overload to set both Type and the flag.
        /// </summary>
        public FilterDescription(string memberPath, string displayText, object value, ComparisonOperator comparisonOperator, Type type) :
            this(memberPath, displayText, value, comparisonOperator)
        {
            _type = type;
        }

        /// <summary>
        /// Chains through the Type overload, then the operator overload, then the three-value
        /// overload. As a result, every field except ImagePath is filled.
        /// </summary>
        public FilterDescription(string memberPath, string displayText, object value, ComparisonOperator comparisonOperator, Type type, bool isValueFilter) :
           this(memberPath, displayText, value, comparisonOperator, type)
        {
            _isValueFilter = isValueFilter;
        }

        #endregion

        /// <summary>
        /// Strings, the Type, the enum and the booleans are assigned directly. Only Value is passed
        /// through DeepClone instead of being copied by reference, so a change to this method's
        /// handling of Value affects every cloned filter.
        /// </summary>
        public IFilterDescription Clone()
        {
            return new FilterDescription()
            {
                ComparisonOperator = this.ComparisonOperator,
                DisplayText = this.DisplayText,
                IsValueFilter = this.IsValueFilter,
                MemberPath = this.MemberPath,
                Type = this.Type,
                IsCheckable = this.IsCheckable,
                ImagePath = this.ImagePath,
                Value = Value.DeepClone()
            };
        }
    }
}
