namespace Soap.Models.Enums
{
    /// <summary>
    /// Names of another version for ParameterControlType, which the control-assignment code of
    /// GuardianAssignmentFactory uses; each member has the value of the ParameterControlType it
    /// stands for, so the stored control type is the same whichever name sets it.
    /// </summary>
    public enum GuardianParameterControlType
    {
        NumericUpDown = ParameterControlType.DoubleUnitControl,
        CheckBox = ParameterControlType.CustomCheckBox,
        DropDownList = ParameterControlType.DropDown,
        IntegerUpDown = ParameterControlType.NumericUpDown,
        TextBox = ParameterControlType.TextBox,
        ColorPicker = ParameterControlType.ColorButton,
        Ellipsis = ParameterControlType.EllipsisButton,
        Special = ParameterControlType.SpecialButton
    }

    /// <summary>
    /// Names of another version for ControlBehaviour: lengths were called Integer and plain
    /// numbers (slopes) Slope.
    /// </summary>
    public enum GuardianParameterControlBehaviour
    {
        Integer = ControlBehaviour.Length,
        Angle = ControlBehaviour.Angle,
        Slope = ControlBehaviour.Number
    }
}
