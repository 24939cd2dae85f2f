/*
 * Routes untyped incoming data to typed events. Distribute checks the object's runtime type and
 * publishes it through the application's shared event aggregator, so subscribers to
 * ActivityFeedReceivedEvent or ProjectSessionReceivedEvent receive it already cast.
 */
using Soap.Models;
using Soap.Prism.Events;
using Soap.Revit.Applications;

namespace Soap.Events.ProjectCentral
{
    /// <summary>
    /// Activity Feed information received event
    /// </summary>
    public class ActivityFeedReceivedEvent : PubSubEvent<ActivityFeed>
    {
    }

    /// <summary>
    /// Project Session information received event
    /// </summary>
    public class ProjectSessionReceivedEvent : PubSubEvent<ProjectSession>
    {
    }



    public class ProjectCentralSignalRDataDistributor
    {
        public static void Distribute(object data)
        {
            if (data is ActivityFeed activityFeed)
            {
                SoapApplication.EventAggregator
                .GetEvent<ActivityFeedReceivedEvent>()
                .Publish(activityFeed);
            }
            // This is a separate check rather than an else-if. A null, or an object of any other
            // type, publishes nothing.
            if (data is ProjectSession projectSession)
            {
                SoapApplication.EventAggregator
                .GetEvent<ProjectSessionReceivedEvent>()
                .Publish(projectSession);
            }
        }
    }
}
