namespace Soap.CustomEqualityComparison.Attributes
{
    /// <summary>
    /// Apply this attribute if you need custom comparison behaviour and you have overridden the GetHashCode method
    /// 
    /// This will ensure the properties are compared on that implementation
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class CompareByHashCodeAttribute : System.Attribute
    {
    }
}
