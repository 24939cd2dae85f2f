using System.Collections.Generic;
using System.Linq;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// View model of PropertyUsageView: the properties that are still used, with their use
    /// counts, most used first.
    /// </summary>
    public class PropertyUsageViewModel : ViewModelBase
    {
        public PropertyUsageViewModel(PropertyExplorerContext context, IEnumerable<IPropertyItem> propertiesInUse)
        {
            Context = context;
            PropertiesInUse = propertiesInUse?.OrderByDescending(x => x.PropertyUsageCount).ToList() ?? new List<IPropertyItem>();
        }

        public PropertyExplorerContext Context { get; }
        public List<IPropertyItem> PropertiesInUse { get; }
    }
}
