namespace Soap.CloudProperties
{
    /// <summary>
    /// How a shared parameter is bound to its categories, as stored in
    /// GuardianParameterDefinition.BindingType (0 is an instance parameter, as the family-parameter
    /// calls read it).
    /// </summary>
    public enum InstanceTypeBindingEnum
    {
        InstanceBinding = 0,
        TypeBinding = 1
    }
}
