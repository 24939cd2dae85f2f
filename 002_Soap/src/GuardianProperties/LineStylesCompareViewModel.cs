/*
 * Holds the data for comparing the line styles of a property item with its counterpart. The Create
 * factory is the only way to build an instance; it puts the two items into a two-element list for
 * display and compares their LineStyleDetails once, setting one flag per attribute: weight, color
 * and pattern name. Each flag is true when that attribute differs between the two items. Values
 * are worked out only at construction, so later changes to the items are not reflected.
 */
using System.Collections.Generic;
using Soap.GuardianPropertyContract;
using Soap.MVVM;

namespace Soap.GuardianProperties
{
    public class LineStylesCompareViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Always holds exactly two items after construction: the item first, then its counterpart.
        /// </summary>
        private IList<IPropertyItem> _lineStyleProperties;
        private bool _isLineWeightDifferent;
        private bool _isLineColorDifferent;
        private bool _isLinePatternDifferent;

        #endregion

        #region Properties

        public IList<IPropertyItem> LineStyleProperties
        {
            get => _lineStyleProperties; 
            set
            {
                if (Equals(_lineStyleProperties, value))
                    return;
                _lineStyleProperties = value;
                RefreshProperty(() => LineStyleProperties);
            }
        }

        public bool IsLineWeightDifferent
        {
            get => _isLineWeightDifferent;
            set
            {
                if (_isLineWeightDifferent == value)
                    return;
                _isLineWeightDifferent = value;
                RefreshProperty(() => IsLineWeightDifferent);
            }
        }

        public bool IsLineColorDifferent
        {
            get => _isLineColorDifferent;
            set
            {
                if (_isLineColorDifferent == value)
                    return;
                _isLineColorDifferent = value;
                RefreshProperty(() => IsLineColorDifferent);
            }
        }

        public bool IsLinePatternDifferent
        {
            get => _isLinePatternDifferent;
            set
            {
                if (_isLinePatternDifferent == value)
                    return;
                _isLinePatternDifferent = value;
                RefreshProperty(() => IsLinePatternDifferent);
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Neither item nor its GuardianPropertyRepresentation may be null, since LineStyleDetails
        /// is read from both without checks.
        /// </summary>
        private LineStylesCompareViewModel(IPropertyItem propertyItem, IPropertyItem counterpartPropertyItem)
        {
            LineStyleProperties = new List<IPropertyItem> { propertyItem, counterpartPropertyItem };

            var modelLineStyle = propertyItem.GuardianPropertyRepresentation.LineStyleDetails;
            var counterpartModelLineStyle = counterpartPropertyItem.GuardianPropertyRepresentation.LineStyleDetails;

            IsLineWeightDifferent = modelLineStyle.LineWeight != counterpartModelLineStyle.LineWeight;
            IsLineColorDifferent = modelLineStyle.LineColor != counterpartModelLineStyle.LineColor;
            // Patterns are compared by name only, so two patterns with the same name count as
            // equal.
            IsLinePatternDifferent = modelLineStyle.LinePatternName != counterpartModelLineStyle.LinePatternName;

        }
        
        /// <summary>
        /// Factory over the private constructor; it runs all the comparisons before returning.
        /// </summary>
        public static LineStylesCompareViewModel Create(IPropertyItem propertyItem, IPropertyItem counterpartPropertyItem)
        {
            var compareInstance = new LineStylesCompareViewModel(propertyItem,counterpartPropertyItem);
            return compareInstance;
        }
        #endregion
    }


}
