// .NET Framework 4.8 keeps this nullable-analysis attribute internal to its own library; the
// compiler reads it from any assembly, so the add-in declares its own copy.
namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = true, Inherited = false)]
    internal sealed class NotNullIfNotNullAttribute : Attribute
    {
        public NotNullIfNotNullAttribute(string parameterName) { ParameterName = parameterName; }

        public string ParameterName { get; }
    }
}
