/*
 * Publish-subscribe event whose argument object carries one OpenProjectSignalR detail, which
 * subscribers can set and read.
 */
using MelreNix.Model;
using Soap.Prism.Events;

namespace Soap.Events.Project
{
    public class OpenProjectChangeEvent : PubSubEvent<OpenProjectChangeEventArgs>
    {
    }

    public class OpenProjectChangeEventArgs
    {
        public OpenProjectSignalR OpenProjectDetail { set; get; }
    }
}
