/*
 * Publish-subscribe event whose argument carries a list of ProjectInfo entries together with an
 * IsSyncTrafficOn flag for subscribers to read.
 */
using Soap.Models;
using Soap.Prism.Events;
using System.Collections.Generic;

namespace Soap.Events.ProjectCentral
{
    public class CentralSyncMonitorEvent : PubSubEvent<CentralSyncMonitorEventArgs>
    {
    }

    public class CentralSyncMonitorEventArgs
    {
        public List<ProjectInfo> ProjectInfos { get; set; }
        public bool IsSyncTrafficOn { get; set; }
    }
}
