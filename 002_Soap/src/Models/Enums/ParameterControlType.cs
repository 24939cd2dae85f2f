namespace Soap.Models.Enums
{
    // Type used for the control to display in setting dialogs
    public enum ParameterControlType
    {
        /// <summary>
        /// None is 0 by implicit numbering, so an unassigned control type maps to no control.
        /// </summary>
        None,
        DoubleUnitControl,
        CustomCheckBox,
        DropDown,
        NumericUpDown,
        TextBox,
        ColorButton,
        /// <summary>
        /// Numbering is implicit, so inserting a member shifts every later value.
        /// </summary>
        TempDropdown,
        EllipsisButton,
        SpecialButton,
    }
}
