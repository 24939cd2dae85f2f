using Autodesk.Revit.UI;
using Soap.Models;
using Soap.Mapping;

namespace Soap.Revit.Applications
{
    public partial class GuardianCommandIntervention
    {
        /// <summary>
        /// The constructors in the form the registration code calls them: a binding's settings
        /// given as settings, its name as caption.
        /// </summary>
        public partial class CommandBindingIntervention
        {
            public CommandBindingIntervention(UIControlledApplication app, PostableCommand postableCommand, PostableCommandSettings settings)
                : this(app, postableCommand, settings?.CommandCode, settings, false) { }

            public CommandBindingIntervention(UIControlledApplication app, string revitCommandName, PostableCommandSettings settings)
                : this(app, revitCommandName, settings, false) { }

            public CommandBindingIntervention(UIControlledApplication app, PostableCommand postableCommand, InterventionSettings settings)
                : this(app, postableCommand, RevitCommandId.LookupPostableCommandId(postableCommand)?.Name, null, settings) { }

            public CommandBindingIntervention(UIControlledApplication app, PostableCommand postableCommand, string caption)
                : this(app, postableCommand, caption, null, null) { }

        }
    }
}
