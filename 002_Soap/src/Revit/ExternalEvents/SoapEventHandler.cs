/*
 * Processes the batches recorded in SoapApplication.Storage when Revit runs this handler, then
 * clears them. If a batch has a transaction name that is not on the property-duplication list, the
 * batches go through a load-interception view model that removes one-time mappings. Otherwise, if
 * the settings ask to prompt for duplicates, a duplicate-interception dialog is shown modally.
 * Errors are shown to the user and logged.
 */
using Soap.DuplicateInterceptor;
using Soap.Extensions;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.Mapping;
using Soap.Models;
using Soap.NewDocLoader.Explorer;
using Soap.Revit;
using Soap.Revit.Applications;
using Soap.Revit.Commands;
using Soap.Utils;
using System;
using System.Linq;
using System.Windows;

namespace Soap.Revit.ExternalEvents
{
    public class SoapEventHandler : Autodesk.Revit.UI.IExternalEventHandler
    {
        public void Execute(Autodesk.Revit.UI.UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            { DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(Execute) + "()", ot); return; }
            // Read before the try so the error dialog can use it; null when no UI document is
            // active.
            var doc = app.ActiveUIDocument_safe()?.Document;
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Entering - {nameof(SoapEventHandler)}.{nameof(Execute)}()"; }, () => { return ot; });

                // This return is inside the try, so the finally still clears Storage and pending
                // batches are dropped while scanning is paused.
                if (GuardianPausedFeatureFlags.IsIncomingScanningAndProcessingActive == false)
                { return; }

                // For names A and B with only A on the duplication list, B makes Any true and this
                // branch runs; with every name listed, or no names at all, the duplicate prompt
                // branch is tried instead.
                if (SoapApplication.Storage.TransactionNamesForAllBatches.Any(x => { return !InterceptedTransactionHelper.IsTransactionOnPropertyDuplicationList(x); }))
                {
                    var vm = new LoadIntersepterViewModel(SoapApplication.Storage, doc);
                    vm.RemoveAllOneTimeMappings(false);
                    foreach (var context in vm.MultiContext)
                    {
                        if (context?.GuardianPropertyManager?.MainDocumentWrapper != null)
                        {
                            Mapping.MappingHelper.GetSoapDocumentCookie(context?.GuardianPropertyManager.MainDocumentWrapper.GetRevitDocument());
                        }
                        // Each context is disposed whether or not it had a main document wrapper;
                        // the cookie returned above is not kept.
                        context?.Dispose();
                    }

                }
                else if (SoapCommonUtils.GetApplicableUserInteractionSettings(doc)?.PromptUserForDuplicates == true && GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                {
                    DuplicateInterceptorViewModel vm = DuplicateInterceptorViewModel.Create(SoapApplication.Storage, app);
                    if (vm != null)
                    {
                        if (vm.ValidNumberOfSourceElements)
                        {
                            DuplicateInterceptorView dev = new(null)
                            {
                                DataContext = vm
                            };
                            vm.AssociatedWindow = dev;
                            dev.ShowDialog();
                        } 
                        vm.Context.Dispose();

                    }
                }
            }
            catch (Exception e)
            {
                StringUtils.ShowGuardianExceptionDialog(e, doc);
                DiagnosticLogging.Instance.LogIfEnabled(() => { return "Handled Error: " + e.AllDetails(); }, () => { return ot; });
            }
            finally
            {
                // Runs on every licensed path, including the paused return and exceptions, so each
                // recorded batch is processed at most once.
                SoapApplication.Storage.Clear();

                if (SoapApplication.LicenseInfo_IsAuthorized)
                    DiagnosticLogging.Instance.LogIfEnabled(() => { return $"Exiting - {nameof(SoapEventHandler)}.{nameof(Execute)}()"; }, () => { return ot; });
            }

        }
        public string GetName()
        { return "Guardian App Event"; }

    }
}
