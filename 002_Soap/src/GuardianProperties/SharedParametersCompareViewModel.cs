using System.Collections.Generic;
using Soap.GuardianPropertyContract;
using Soap.MVVM;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// View model of SharedParametersCompareView: the project side and the cloud side of a shared
    /// parameter shown next to each other.
    /// </summary>
    public class SharedParametersCompareViewModel : ViewModelBase
    {
        /// <summary>
        /// Either side may come first; IsCloudProperty on the first item decides which one is the
        /// cloud side.
        /// </summary>
        private SharedParametersCompareViewModel(IPropertyItem propertyItem, IPropertyItem counterpartPropertyItem)
        {
            var isFirstCloud = propertyItem.IsCloudProperty;
            ProjectPropertyItem = isFirstCloud ? counterpartPropertyItem : propertyItem;
            CloudPropertyItem = isFirstCloud ? propertyItem : counterpartPropertyItem;
            SharedParameterProperties = new List<IPropertyItem> { ProjectPropertyItem, CloudPropertyItem };
            IsNameDifferent = ProjectPropertyItem?.Name != CloudPropertyItem?.Name;
        }

        public IPropertyItem ProjectPropertyItem { get; }
        public IPropertyItem CloudPropertyItem { get; }
        public IList<IPropertyItem> SharedParameterProperties { get; }
        public bool IsNameDifferent { get; }

        public static SharedParametersCompareViewModel Create(IPropertyItem propertyItem, IPropertyItem counterpartPropertyItem)
        {
            return new SharedParametersCompareViewModel(propertyItem, counterpartPropertyItem);
        }
    }
}
