/*
 * Decides whether a holder's New and Old objects agree on one named property, reading every member
 * by reflection so that any holder type with the expected property names can be bound. Convert
 * passes the value and parameter to getByReflection. The parameter is either a single property
 * name or an array naming a reference property and a text property. Command-override cases are
 * compared through GetPropertyValue, name pairs through GetEffectiveHashCode, and a single name
 * with Equals. ProvideValue returns the instance itself, so XAML can use it inline, and
 * ConvertBack simply returns false.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Markup;
using Soap.Models;
using Soap.NestedCondition.Dialogs;

namespace Soap.CustomControls.Converters
{
    /// <summary>
    /// Returns true when the compared property of the holder's new and old values is unchanged
    /// </summary>
    [ValueConversion(typeof(object), typeof(bool))]
    public class CompareHolderToBoolConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Returns true for "unchanged" and also whenever the comparison cannot be made: null
        /// holder, empty parameter, or missing New, Old, IsForCompanySettings, IsNewCommand or
        /// IsForCommandOverride properties.
        /// </summary>
        private bool getByReflection(object value, object parameter)
        {
            var holderType = value?.GetType();

            var property = string.Empty;

            var property1 = string.Empty;
            var property2 = string.Empty;

            // An array parameter must hold at least two non-null elements; element 0 names the
            // RTFReference property and element 1 the plain-text property, and property stays
            // empty.
            if (parameter is object[])
            {
                var param = parameter as object[];
                property1 = param[0].ToString();
                property2 = param[1].ToString();
            }
            else
            {
                // A parameter that is neither an array nor a string leaves property null, which
                // the check below treats like an empty name and so yields true.
                property = parameter as string;
            }
            // In the array case only the first name is checked here; an empty first name skips all
            // comparison.
            if (holderType != null && (!string.IsNullOrEmpty(property) || !string.IsNullOrEmpty(property1)))
            {
                var newProperty = holderType.GetProperty("New");
                var oldProperty = holderType.GetProperty("Old");
                var isCompanyOverride = holderType.GetProperty("IsForCompanySettings");
                var isNewCommand = holderType.GetProperty("IsNewCommand");
                var isNestedRule = holderType.GetProperty("IsForCommandOverride");

                // A holder without IsForCommandOverride also falls back to true.
                if (oldProperty != null && newProperty != null && isCompanyOverride!=null && isNewCommand!=null && isNestedRule!=null)
                {
                    var newValue = newProperty.GetValue(value);
                    var oldValue = oldProperty.GetValue(value);
                    // These unboxing casts need the three flag properties to hold bool values; a
                    // null value would throw here.
                    var isCo = (bool)isCompanyOverride.GetValue(value);
                    var isNc = (bool)isNewCommand.GetValue(value);
                    var isNr = (bool)isNestedRule.GetValue(value);
                    var holderNewTypeObject = newValue?.GetType();

                    // Company-settings holders are reported unchanged whatever their New and Old
                    // contain.
                    if (isCo)
                    {
                        return true;
                    }
                    // For nested rules and the two flag names, the property is read from each
                    // side's CommandOverride instead of from New and Old directly.
                    if (isNr || property == "UserCanEdit" || property == "AllowNever")
                    {
                        // The runtime type of New picks how both sides are unwrapped; if New is
                        // neither type, the raw New and Old objects are compared as they are.
                        if (newValue is PostableCommandSettings)
                        {
                            newValue = GetPropertyValue((newValue as PostableCommandSettings)?.CommandOverride, property);
                            oldValue = GetPropertyValue((oldValue as PostableCommandSettings)?.CommandOverride, property);
                        }
                        else if (newValue is IOrderableRule)
                        {
                            newValue = GetPropertyValue((newValue as IOrderableRule)?.CommandOverride, property);
                            oldValue = GetPropertyValue((oldValue as IOrderableRule)?.CommandOverride, property);
                        }

                        // A missing override or flag counts as false, so null against false is
                        // unchanged: new override null, old UserCanEdit false gives false and
                        // false, which returns true.
                        if (property == "UserCanEdit" || property == "AllowNever")
                        {
                            newValue = newValue ?? false;
                            oldValue = oldValue ?? false;
                        }
                        // Both null gives true; otherwise a null old value gives false, and old 5
                        // against new 5 gives true through Equals.
                        return newValue != null||oldValue!=null? oldValue?.Equals(newValue) ?? false:true;
                    }

                    if (holderNewTypeObject != null)
                    {
                        // GetProperty finds nothing for an empty name, so with a single name only
                        // childProperty can match, and with an array only the pair can match.
                        var childProperty = holderNewTypeObject.GetProperty(property);
                        var childProperty2 = holderNewTypeObject.GetProperty(property1);
                        var childProperty3 = holderNewTypeObject.GetProperty(property2);
                        // Each side of the pair is reduced to one hash, and the two hashes decide
                        // the result.
                        if (childProperty2 != null && childProperty3 != null)
                        {
                            var newRef = 0;
                            var oldRef = 0;
                            RTFReference newRefToCompare = null;
                            RTFReference oldRefToCompare = null;

                            var newPRef = string.Empty;
                            var oldPRef = string.Empty;

                            var newPlainText = childProperty2.GetValue(newValue);
                            // A null Old, as for a newly added holder, makes the old side hash to
                            // -1.
                            var oldPlainText = oldValue != null ? childProperty2.GetValue(oldValue) : null;

                            // Values of other types are ignored and keep the null or empty
                            // defaults, so they also hash to -1.
                            if (newPlainText != null && newPlainText is RTFReference)
                                newRefToCompare = newPlainText as RTFReference;
                            if (oldPlainText != null && oldPlainText is RTFReference)
                                oldRefToCompare = oldPlainText as RTFReference;

                            var newPlainText2 = childProperty3.GetValue(newValue);
                            var oldPlainText2 = oldValue != null ? childProperty3.GetValue(oldValue) : null;

                            if (newPlainText2 != null && newPlainText2 is string)
                                newPRef = newPlainText2.ToString();

                            if (oldPlainText2 != null && oldPlainText2 is string)
                                oldPRef = oldPlainText2.ToString();
                            
                            //set to -1 to always be able to continue
                            newRef = GetEffectiveHashCode(newRefToCompare, newPRef);

                            oldRef = GetEffectiveHashCode(oldRefToCompare, oldPRef);
                            
                            // New with an RTFReference hash of 42 against an old side with no
                            // reference and empty text gives 42 against -1, which is false; two
                            // empty sides give -1 == -1, which is true.
                            return newRef == oldRef;
                        }

                        if (childProperty != null)
                        {
                            // A null Old gives a null old child. When both children are null, the
                            // result is true only if IsNewCommand is false; for a new command,
                            // both-null counts as changed.
                            var newChildProperty = childProperty.GetValue(newValue);
                            var oldChildProperty = oldValue != null ? childProperty.GetValue(oldValue) : null;
                            //if previous value is null and so far the new one too, allow it [this.OverrideComments]
                            return oldChildProperty != null || newChildProperty != null || isNc?oldChildProperty?.Equals(newChildProperty)?? false : true;
                        }
                    }
                }
            }
           
            // Reached when New is null, a required holder property is missing, or no child
            // property matches the name.
            return true;
        }
        /// <summary>
        /// Uses -1 as "no content". A non-null RTFReference takes precedence over the text even
        /// when its content hash is null, in which case the result is -1.
        /// </summary>
        public static int GetEffectiveHashCode(RTFReference rtfRef, string messageRtf)
        {
            int result = -1;

            if (rtfRef != null)
            {
                result = rtfRef.RTFContentHashCode ?? -1;
            }
            else if (!string.IsNullOrEmpty(messageRtf))
            {
                result = messageRtf.GetHashCode();
            }

            return result;
        }

        /// <summary>
        /// Returns null both for a null holder and for a missing property, so callers cannot tell
        /// an absent property from a null value.
        /// </summary>
        private static object GetPropertyValue(object holder, string propertyName)
        {
            if (holder != null)
            {
                var hType = holder.GetType();
                if (hType != null)
                {
                    var hProperty = hType.GetProperty(propertyName);
                    if (hProperty != null)
                    {
                        var objValue = hProperty.GetValue(holder);
                        return objValue;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// targetType and culture are ignored; the result is always a boxed bool.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return getByReflection(value,parameter);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }

        /// <summary>
        /// Returns this, so each XAML use gets its own instance.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
