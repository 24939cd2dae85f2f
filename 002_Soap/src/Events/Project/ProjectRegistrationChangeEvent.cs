/*
 * Publish-subscribe event whose argument object carries the Revit Document concerned, so
 * subscribers can act on it.
 */
using Soap.Prism.Events;
using Autodesk.Revit.DB;

namespace Soap.Events.Project
{
    public class ProjectRegistrationChangeEvent : PubSubEvent<ProjectRegistrationChangeEventArgs>
    {
    }

    public class ProjectRegistrationChangeEventArgs
    {
        public Document Document { get; set; }
    }
}
