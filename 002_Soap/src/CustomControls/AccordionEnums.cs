/*
 * Groups three accordion enums: the action pending on a panel, how many panels may be selected,
 * and whether collapse runs before expand.
 */
namespace Soap.CustomControls
{
    public enum AccordionAction
    {
        None = 0,
        Collapse = 1,
        Expand = 2,
        Resize = 3
    }

    public enum AccordionSelectionMode
    {
        One = 0,
        OneOrMore = 1,
        ZeroOrOne = 2,
        ZeroOrMore = 3
    }

    public enum SelectionSequence
    {
        CollapseBeforeExpand = 0,
        Simultaneous = 1
    }
}
