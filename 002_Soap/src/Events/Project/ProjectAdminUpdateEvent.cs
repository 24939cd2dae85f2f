/*
 * Declares an event type whose payload class carries the updated project admin names as a single
 * string.
 */
using Soap.Prism.Events;

namespace Soap.Events.Project {
    public class ProjectAdminUpdateEvent : PubSubEvent<ProjectAdminUpdateEventArgs> { }

    public class ProjectAdminUpdateEventArgs {
        public string UpdatedProjectAdminNames { get; set; }
    }
}
