using System.Reflection;

namespace Soap.DuplicateInterceptor;
public static class TypeExtensions {
    /// <summary>
    /// Any value type counts as simple, so structs are compared with their own Equals, not member
    /// by member.
    /// </summary>
    public static bool IsSimpleType(this Type type) {
        return
            type.IsValueType ||
            type.IsPrimitive ||
            new[] {
                typeof(string),
                typeof(decimal),
                typeof(DateTime),
                typeof(DateTimeOffset),
                typeof(TimeSpan),
                typeof(Guid)
            }.Contains(type) ||
            Convert.GetTypeCode(type) != TypeCode.Object;
    }

    /// <summary>
    /// The member's attribute of type T, inherited ones included, or null.
    /// </summary>
    public static T GetAttribute<T>(this MemberInfo member) where T : Attribute {
        return member.GetCustomAttribute<T>(true);
    }

    /// <summary>
    /// Gets the Type of a FieldInfo, PropertyInfo, MethodInfo, EventInfo member.
    /// </summary>
    /// <param name="member">A FieldInfo, PropertyInfo, MethodInfo, EventInfo object</param>
    /// <returns>The Type of the underlying member.</returns>
    public static Type GetUnderlyingType(this MemberInfo member) {
        // For a method, the return type is given, not a delegate type.
        switch (member.MemberType) {
            case MemberTypes.Event:
                return ((EventInfo)member).EventHandlerType;
            case MemberTypes.Field:
                return ((FieldInfo)member).FieldType;
            case MemberTypes.Method:
                return ((MethodInfo)member).ReturnType;
            case MemberTypes.Property:
                return ((PropertyInfo)member).PropertyType;
            default:
                throw new ArgumentException(
                    "Input MemberInfo must be if type EventInfo, FieldInfo, MethodInfo, or PropertyInfo"
                );
        }
    }
}
