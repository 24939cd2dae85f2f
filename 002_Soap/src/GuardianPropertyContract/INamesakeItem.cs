/*
 * Exposes a settable list of names next to a read-only qualified caption.
 */
namespace Soap.GuardianPropertyContract
{
    using System.Collections.Generic;

    public interface INamesakeItem
    {
        string QualifiedNamesakeCaption { get; }

        List<string> NamesakeList { get; set; }
    }
}
