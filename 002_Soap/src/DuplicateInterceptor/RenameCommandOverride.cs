/*
 * Hooks the Revit built-in command looked up by the internal name ID_PRJBROWSER_RENAME so that,
 * just before it runs, ExplicitRenameActive is set on a single shared instance. The instance is
 * created by GetInstance and read through GetInstanceIfExists. DuplicateCommandOverride clears the
 * same flag before its own command runs, so the flag reflects whichever of the two hooked commands
 * started last.
 */
using System;

using Soap;
using Soap.Revit;
using Soap.Windows;
using Soap.Utils;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;

namespace Soap.DuplicateInterceptor
{
    public class RenameCommandOverride
    {
        /// <summary>
        /// Set true by Binding_BeforeExecuted here and set false by the duplicate override's
        /// BeforeExecuted handler.
        /// </summary>
        public bool ExplicitRenameActive { get; set; }
        private static RenameCommandOverride _instance;

        private string RevitCommandName;
        private RevitCommandId commandId;
        private UIControlledApplication App;
        private AddInCommandBinding binding;

        public static RenameCommandOverride GetInstanceIfExists()
        {
            return _instance;
        }

        /// <summary>
        /// Lazily creates the single instance; the app argument is used only on the first call.
        /// </summary>
        public static RenameCommandOverride GetInstance(UIControlledApplication app)
        {
            if (_instance == null)
            {
                _instance = new RenameCommandOverride(app);
            }

            return _instance;
        }

        public RenameCommandOverride(UIControlledApplication app)
        {
            this.RevitCommandName = "ID_PRJBROWSER_RENAME";
            this.App = app;
        }

        /// <summary>
        /// Passing postCommand together with a UIApplication reposts the command after the binding
        /// is removed, so it runs without this hook. Failures, including a null binding, are
        /// swallowed silently.
        /// </summary>
        public void Unregister(UIApplication uiApplication = null, bool postCommand = false)
        {
            try
            {
                App.RemoveAddInCommandBinding(binding.RevitCommandId);
                if (uiApplication != null && commandId != null && postCommand)
                {
                    uiApplication.PostCommand(commandId);
                }
            }
            catch { }
        }

        public void RegisterWithBeforeExecute()
        {
            try
            {
                if (!String.IsNullOrEmpty(RevitCommandName))
                {
                    commandId = RevitCommandId.LookupCommandId(RevitCommandName);
                }

                // If the lookup left commandId null, the null-conditional makes this check false,
                // so no binding is attempted.
                if ((commandId?.CanHaveBinding ?? false))
                {
                    try
                    {
                        binding = App.CreateAddInCommandBinding(commandId);
                        binding.BeforeExecuted += Binding_BeforeExecuted;
                    }
                    catch (Exception ex)
                    {
                        DiagnosticLogging.Instance.LogException(ex, "CommandBindingFailed - RevitCommandName: " + RevitCommandName + ", commandId: " + ((object)commandId)?.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, "CommandBindingFailed2 - RevitCommandName: " + RevitCommandName + ", commandId: " + ((object)commandId)?.ToString());
            }
        }

        private void Binding_BeforeExecuted(object sender, BeforeExecutedEventArgs e)
        {
            this.ExplicitRenameActive = true;
        }

    }
}
