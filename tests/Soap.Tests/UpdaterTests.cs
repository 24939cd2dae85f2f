using System;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Revit.Applications;
using Soap.Utils;
using Xunit;

namespace Soap.Tests
{
    // The updaters as OnStartup registers them (RegisterUpdaters), run by a committed transaction; the licence refuses,
    // so the parameter prompts updater stops at its licence check, which the diagnostics log records. (The viewport
    // updater's Execute names a type with a WPF field, so it doesn't load on Mono.)
    public class UpdaterTests
    {
        private static void Call(string method, UIControlledApplication application) =>
            typeof(SoapApplication).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new SoapApplication(), new object[] { application });

        [Fact]
        public void An_instance_added_in_a_committed_transaction_runs_the_parameter_prompts_updater_up_to_the_licence_check()
        {
            var application = new Application();
            var uiApplication = new UIControlledApplication(application) { ActiveAddInId = new AddInId(Guid.NewGuid()) };
            var document = new Document(application, "model", "/models/model.rvt");
            Call("RegisterUpdaters", uiApplication);
            DiagnosticLogging.Instance.SetEnabled(true);
            try
            {
                using (var transaction = new Transaction(document, "Place instance"))
                {
                    transaction.Start();
                    new FamilyInstance(document);
                    transaction.Commit();
                }

                Assert.Contains("**License is not authorized** - ParameterPromptsUpdater.Execute()", DiagnosticLogging.Instance.GetDiagnosticLogs());
            }
            finally
            {
                DiagnosticLogging.Instance.SetEnabled(false);
                Call("UnregisterUpdaters", uiApplication);
            }
        }
    }
}
