namespace Soap.ClientModel.SystemFamilyKinds
{
    /// <summary>
    /// The kind of category a mapping change is checked against: text types carry the shared
    /// parameters of labels, dimension types the rest. The values are the GuardianPropertyKinds
    /// numbers of the text type and of the linear dimension type.
    /// </summary>
    public enum SystemFamilyKind
    {
        Text = Soap.Models.GuardianPropertyKinds.SystemFamilyType_Text,
        Dimension = Soap.Models.GuardianPropertyKinds.SystemFamilyType_DimensionType_Linear
    }
}
