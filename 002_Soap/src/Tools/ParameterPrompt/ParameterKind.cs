/*
 * Parameter kinds numbered by order, with None as the default 0.
 */
namespace Soap.Tools.ParameterPrompt
{
    public enum ParameterKind
    {
        None,
        ProjectParameter,
        SharedParameter,
        BuiltInParameter,
        FamilyParameter
    }
}
