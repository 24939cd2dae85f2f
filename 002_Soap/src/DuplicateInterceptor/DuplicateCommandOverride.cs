/*
 * Hooks the Revit built-in command looked up by the internal name ID_SYM_CLONE. Just before Revit
 * runs that command, a process-wide flag is raised and the rename override's flag is cleared. A
 * single shared instance is created through GetInstance and later found through
 * GetInstanceIfExists. RegisterWithBeforeExecute must succeed before Unregister has a binding to
 * remove. IsSkipDuplicateCheckOn lets document-change handling tell whether a change matches that
 * command's pattern: one transaction with the expected name that adds exactly one element and
 * changes nothing else.
 */
using System;
using System.Linq;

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
using Soap.Revit.Storage;

namespace Soap.DuplicateInterceptor
{
    public class DuplicateCommandOverride
    {
        /// <summary>
        /// Shared instance that stays null until GetInstance is first called, so
        /// GetInstanceIfExists can return null.
        /// </summary>
        private static DuplicateCommandOverride _instance;

        private string RevitCommandName;
        private RevitCommandId commandId;
        private UIControlledApplication App;
        private AddInCommandBinding binding;

        public static DuplicateCommandOverride GetInstanceIfExists()
        {
            return _instance;
        }

        /// <summary>
        /// Lazily creates the single instance. The app argument is used only on the first call;
        /// later calls return the existing object whatever app they pass.
        /// </summary>
        public static DuplicateCommandOverride GetInstance(UIControlledApplication app)
        {
            if (_instance == null)
            {
                _instance = new DuplicateCommandOverride(app);
            }

            return _instance;
        }

        /// <summary>
        /// Raised by Binding_BeforeExecuted and read through the shared instance in
        /// IsSkipDuplicateCheckOn.
        /// </summary>
        public bool SkipDuplicateCheck { get; set; }
     

        public DuplicateCommandOverride(UIControlledApplication app)
        {
            this.RevitCommandName = "ID_SYM_CLONE";
            this.App = app;
        }

        /// <summary>
        /// Returns true only when all three checks pass: exactly one transaction whose name equals
        /// the Transaction_ModifyTypeAttribute resource string, a changeset with 1 added, 0
        /// modified and 0 deleted elements, and an existing instance with SkipDuplicateCheck set. A
        /// null storage or changeset makes the count comparisons false, so the result is false.
        /// </summary>
        public static bool IsSkipDuplicateCheckOn(DocumentChangedEventArgs e, SoapInterceptedDocChangeEventStorage soapInterceptedTransactionStorage)
        {
             if(e.GetTransactionNames().Count == 1 && String.Equals(e.GetTransactionNames().FirstOrDefault(), Soap.Properties.Resources.Transaction_ModifyTypeAttribute))
            {
                if (soapInterceptedTransactionStorage?.EventChangeset?.AddedElementCount == 1 && soapInterceptedTransactionStorage?.EventChangeset?.ModifiedElementCount == 0 && 
                    soapInterceptedTransactionStorage?.EventChangeset?.DeletedElementCount == 0)
                {
                    if(GetInstanceIfExists()?.SkipDuplicateCheck?? false)
                    {   
                        return true;
                    }                    
                }
            }
             return false;
        }
      
        /// <summary>
        /// Removes the binding and, when asked, reposts the command so Revit runs it without this
        /// hook. Any exception is swallowed, including one from a null binding when registration
        /// never succeeded.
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

                // A binding is attempted only when the name resolved to a command that Revit lets
                // add-ins bind. Otherwise nothing is bound and nothing is logged.
                if ((commandId?.CanHaveBinding ?? false ))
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
            catch(Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex, "CommandBindingFailed2 - RevitCommandName: " + RevitCommandName + ", commandId: " + ((object)commandId)?.ToString());
            }
        }

        /// <summary>
        /// Runs before Revit executes the bound command and does not cancel it. The rename override
        /// is reached only if it has already been created.
        /// </summary>
        private void Binding_BeforeExecuted(object sender, BeforeExecutedEventArgs e)
        {
            this.SkipDuplicateCheck = true;

            if(RenameCommandOverride.GetInstanceIfExists() != null)
            {
                RenameCommandOverride.GetInstanceIfExists().ExplicitRenameActive = false;
            }
            
        }

    }
}
