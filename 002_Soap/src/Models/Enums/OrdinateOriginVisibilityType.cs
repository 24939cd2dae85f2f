/*
 * Lists how an ordinate origin is shown, with values 0 to 2; the LocalizedDescription keys are
 * plain strings, so renaming a member leaves its key unchanged.
 */
using Soap.Mapping;

namespace Soap.Models.Enums
{
    public enum OrdinateOriginVisibilityType
    {
        [LocalizedDescription("OrdinateOriginVisibilityType_None")]
        None = 0,
        [LocalizedDescription("OrdinateOriginVisibilityType_WitnessLinewithText")]
        WitnessLineWithText = 1,
        [LocalizedDescription("OrdinateOriginVisibilityType_WitnessLineonly")]
        WitnessLineOnly = 2
    }
}
