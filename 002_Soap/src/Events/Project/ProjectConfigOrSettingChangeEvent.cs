using Soap.Models;
using Soap.Prism.Events;
namespace Soap.Events.Project
{
    /// <summary>
    /// When a different project is set via the Interface service, this event is fired.
    /// This would be received by the plugin dockable panel, and all plugin functions that's dependent on project to begin.
    /// </summary>
    public class ProjectConfigOrSettingChangeEvent : PubSubEvent<ProjectConfigOrSettingChangeEventArgs>
    {
    }

    /// <summary>
    /// The list of project info after the change; it may hold several projects.
    /// </summary>
    public class ProjectConfigOrSettingChangeEventArgs
    {
        public System.Collections.Generic.List<ProjectInfo> UpdatedProjectsInfo { get; set; }
    }

}
