using Autodesk.Revit.ApplicationServices;
using Soap.Utils;
using Soap.Prism.Events;

namespace Soap.Events.General
{
    /// <summary>
    /// The old event launched during plugin startup.
    /// </summary>
    public class GuardianStartupEventOld : PubSubEvent { }


    /// <summary>
    /// Launches during plugin startup.
    /// </summary>
    public class GuardianStartupEvent : PubSubEvent<GuardianStartupEventArgs> { }


    /// <summary>
    /// Built during startup; OperationTracker records whether the add-in has launched.
    /// </summary>
    public class GuardianStartupEventArgs
    {
        /// <summary>
        /// Get the control application, launch in Revit_Startup
        /// </summary>
        public ControlledApplication ControlledApp { get; set; }

        ///<summary>
        ///Get the Revit application, launch in Revit_Startup
        ///</summary>
        public Application App { get; set; }
        
        /// <summary>
        /// Mark whether the guardian has been launched.
        /// </summary>
        public OperationTracker OperationTracker { get; set; }
    }
}
