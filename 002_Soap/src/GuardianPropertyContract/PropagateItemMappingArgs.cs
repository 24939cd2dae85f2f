/*
 * Carries the inputs for propagating one property item's mapping: the item, its manager, the
 * selection, a three-state check value and a one-time flag.
 */
using System.Collections.Generic;
using Soap.NewDocLoader.Explorer;

namespace Soap.GuardianPropertyContract
{
    public class PropagateItemMappingArgs
    {
        public IPropertyItem PropertyItem { get; set; }
        public GuardianPropertyManager GuardianPropertyManager { get; set; }
        public List<IPropertyItem> SelectedItems { get; set; }
        public bool? Check { get; set; }
        public bool OneTimeMapping { get; set; }
    }
}
