/*
 * Publish-subscribe event whose argument object carries a single RevitActiveUser for subscribers
 * to read.
 */
using Soap.Models;
using Soap.Prism.Events;

namespace Soap.Events.Project
{
    public class ProjectActiveUserEvent : PubSubEvent<ProjectActiveUserEventArgs>
    {
    }


    public class ProjectActiveUserEventArgs
    {
        public RevitActiveUser ActiveUser { get; set; }
    }
}
