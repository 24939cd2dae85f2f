/*
 * Reads the DescriptionAttribute text on an enum member through reflection. It returns null when
 * the value has no named member or when the member has no such attribute.
 */
using System;
using System.ComponentModel;

namespace Soap.Extensions {

    public static class EnumExtension {

        public static string GetDescription(this Enum value) {
            var valueType = value.GetType();
            // This is null for values that are not a defined member, such as an out-of-range cast.
            string name = Enum.GetName(valueType, value);
            if (name != null) {
                var field = valueType.GetField(name);
                if (field != null) {
                    var attr = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (attr != null) {
                        return attr.Description;
                    }
                }
            }

            return null;
        }
    }
}
