using Soap.Models;
using Soap.Prism.Events;

namespace Soap.Events.Project
{
    /// <summary>
    /// Notifies the plugin that the mapping configuration has changed.
    /// </summary>
    public class ProjectMappingConfigurationChangedEvent : PubSubEvent<ProjectMappingConfigurationChangedEventArgs>
    {
    }

    /// <summary>
    /// The mapping set after the change.
    /// </summary>
    public class ProjectMappingConfigurationChangedEventArgs
    {
        public MappingSet UpdatedMappingSet { get; set; }
    }
}
