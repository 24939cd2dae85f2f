namespace Soap.CustomEqualityComparison.Attributes
{
    /// <summary>
    /// Apply this attribute to collections whose sequence we can rely on to be the same!!!!
    /// This can massively improve comparison performance
    /// 
    /// !!! Use the same sequence when building collections and the gaurantee performrance
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class CanCompareInSequenceAttribute : System.Attribute
    {
    }
}
