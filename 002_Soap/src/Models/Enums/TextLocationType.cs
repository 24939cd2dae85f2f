/*
 * Inline (0) or Above (1), with plain Description text.
 */
using System.ComponentModel;

namespace Soap.Models.Enums
{
    public enum TextLocationType
    {
        [Description("Inline")]
        Inline = 0,

        [Description("Above")]
        Above = 1
    }
}
