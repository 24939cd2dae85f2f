/*
 * Abort and Cancel_Operation alias Cancelled, so all three equal 0.
 */
namespace Soap.Mapping;

public enum MappingActionChoice
{
    Cancelled,
    Abort = Cancelled,
    Cancel_Operation = Cancelled,
    Proceed_AsOneTime,
    Proceed
};
