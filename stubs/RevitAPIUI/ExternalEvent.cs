// Stand-in for Autodesk.Revit.UI.ExternalEvent and IExternalEventHandler of Revit's RevitAPIUI.dll.
// Raise runs the handler at once with a UIApplication of the session's application.
namespace Autodesk.Revit.UI
{
    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public class ExternalEvent
    {
        private readonly IExternalEventHandler handler;

        private ExternalEvent(IExternalEventHandler handler) { this.handler = handler; }
        public static ExternalEvent CreateJournalable(IExternalEventHandler handler) => new ExternalEvent(handler);

        public bool IsPending { get; private set; }

        public ExternalEventRequest Raise()
        {
            IsPending = true;
            try
            {
                handler.Execute(new UIApplication(UIApplication.Current));
            }
            finally
            {
                IsPending = false;
            }
            return ExternalEventRequest.Accepted;
        }
    }

    public enum ExternalEventRequest
    {
        Accepted = 0,
    }
}
