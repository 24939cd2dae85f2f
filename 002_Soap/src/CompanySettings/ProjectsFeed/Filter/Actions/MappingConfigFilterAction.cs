using Soap.CompanySettings.ProjectsFeed.Filter.Actions;

namespace Soap.CompanySettings.ProjectsFeed.Filter.Actions
{
    /// <summary>
    /// Mapping config-specific filtering actions for FilterViewModel.
    /// </summary>
    public class MappingConfigFilterAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MappingConfigFilterAction"/> class.
        /// </summary>
        public MappingConfigFilterAction()

        { }
    }
}
