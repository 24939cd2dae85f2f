/*
 * Provides two XAML helpers for enums. GenericEnumBindingSourceExtension takes an enum type and
 * supplies the array of its values as a binding source. GenericEnumDescriptionTypeConverter
 * renders an enum value as the text of its Description attribute when converting to string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Markup;

namespace Soap.MVVM.Converters;
    /// <summary>
    /// Extension to return all Enum values from a given Enum type
    /// </summary>
    public class GenericEnumBindingSourceExtension : MarkupExtension
    {
        private Type _enumType;

        /// <summary>
        /// The setter does no checking. ProvideValue passes the type to Enum.GetValues, which
        /// throws for a null or non-enum type.
        /// </summary>
        public Type EnumType
        {
            get { return this._enumType; }
            set
            {
                if (value != this._enumType)
                {
                    this._enumType = value;
                }
            }
        }

        public GenericEnumBindingSourceExtension() { }

        public GenericEnumBindingSourceExtension(Type enumType)
        {
            this.EnumType = enumType;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // For a nullable enum, the underlying enum's values are used, and the returned array
            // gets one extra leading slot.
            Type enumType = Nullable.GetUnderlyingType(this._enumType) ?? this._enumType;
            Array values = Enum.GetValues(enumType);

            if (enumType == this._enumType)
                return values;

            // For a nullable enum with three members, this builds a four-element array. Slot 0
            // keeps the enum type's default, numeric zero, and the three values fill slots 1 to 3.
            Array tempArray = Array.CreateInstance(enumType, values.Length + 1);
            values.CopyTo(tempArray, 1);
            return tempArray;
        }
    }

    public class GenericEnumDescriptionTypeConverter : EnumConverter
    {
        public GenericEnumDescriptionTypeConverter(Type type)
            : base(type)
        {
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value != null)
                {
                    // Looks up the public field named by the value's text. A combined flags value
                    // or an undefined number has no such field, so fi is null and the result is
                    // string.Empty.
                    FieldInfo fi = value.GetType().GetField(value.ToString());
                    if (fi != null)
                    {
                        var attributes = (DescriptionAttribute[])
                            fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
                        // Only the first Description attribute is read, and an empty description
                        // falls back to the member name.
                        return ((attributes.Length > 0) && (!String.IsNullOrEmpty(attributes[0].Description)))
                            ? attributes[0].Description
                            : value.ToString();
                    }
                }

                return string.Empty;
            }

            // Any destination type other than string goes to EnumConverter's own handling.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
