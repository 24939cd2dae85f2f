using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using Soap.Properties;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// The properties that are in use, each with how many elements use it.
    /// </summary>
    public class PropertyUsageViewModel : ViewModelBase
    {
        public PropertyUsageViewModel(PropertyExplorerContext context, IEnumerable<IPropertyItem> entitiesHavingUsage)
        {
            Context = context;
            PropertyItems = new ObservableCollection<IPropertyItem>(entitiesHavingUsage ?? Enumerable.Empty<IPropertyItem>());
            CloseCommand = new ActionRelayCommand(() => AssociatedWindow?.GetWindow()?.Close());
        }

        public PropertyExplorerContext Context { get; }

        public string WindowTitle => Resources.PropertyUsageView_Title;

        public string Caption => Resources.PropertyUsageView_Caption;

        public ObservableCollection<IPropertyItem> PropertyItems { get; }

        public ActionRelayCommand CloseCommand { get; }
    }
}
