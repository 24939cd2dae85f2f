/*
 * Publish-subscribe event whose argument carries a list of ProjectInfo entries, the only data
 * passed to subscribers.
 */
using Soap.Models;
using Soap.Prism.Events;
using System.Collections.Generic;

namespace Soap.Events.ProjectCentral
{
    public class ProjectAdminChangedEvent : PubSubEvent<ProjectAdminChangedEventArgs>
    {
    }

    public class ProjectAdminChangedEventArgs
    {
        public List<ProjectInfo> ProjectInfos { get; set; }
    }
}
