using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using Soap.DuplicateInterceptor;
using MelreNix.Model;

namespace Soap.Revit.Applications {
    public partial class SoapApplication : IExternalApplication {
        /// <summary>
        /// Posts the command instead of undoing directly, so the undo runs after the current API
        /// context returns.
        /// </summary>
        internal static void RequestUndo(Document document) {
            var uiApplication = new UIDocument(document).Application;
            var revitCommandId = RevitCommandId.LookupPostableCommandId(PostableCommand.Undo);
            uiApplication.PostCommand(revitCommandId);
        }

        private static bool IsRegisterGuardianTransaction(System.Collections.Generic.IList<string> tranactions) {
            // Matches only when exactly one transaction ran and its name equals the setup resource
            // string; a null list or a batch of several never matches.
            return tranactions is not null && tranactions.Count == 1 && string.Equals(tranactions.FirstOrDefault(), Soap.Properties.Resources.Guardian_Transaction_SettingupCookie);
        }

        private static bool IsReloadLatestTransaction(System.Collections.Generic.IList<string> tranactions) {
            return tranactions is not null && tranactions.Count == 1 && string.Equals(tranactions.FirstOrDefault(), Soap.Properties.Resources.Transaction_ReloadLatest);
        }

        private static void TurnOnDuplicateCheckOnOtherChanges(DocumentChangedEventArgs e) {
            var instance = DuplicateCommandOverride.GetInstanceIfExists();
            // A missing instance is treated as the check already being on, so there is nothing to
            // do.
            if (instance?.SkipDuplicateCheck ?? false) {
                //Any change other than modifying a type attribute turns the duplicate check on again.
                var tranactions = e.GetTransactionNames();
                // A null name list, several transactions, or any other single name all count as
                // other changes and turn the check back on.
                if (!(tranactions?.Count == 1 && string.Equals(tranactions.FirstOrDefault(), Soap.Properties.Resources.Transaction_ModifyTypeAttribute))) {
                    DuplicateCommandOverride.GetInstanceIfExists().SkipDuplicateCheck = false;
                }
            }
        }

        private static GuardianExtendedInteractionMode? extendedInteractionMode { get; set; }

        /// <summary>
        /// Helper flag to track the leftover from transaction cancellation
        /// </summary>
        private static bool BlankTransactionHandled { get; set; }
        /// <summary>
        /// A rolled back transaction leaves a blank entry in Undo that adds, modifies and deletes nothing.
        /// When such an entry is undone, the delete command binding is reset and revised once so that guardian's binding recovers.
        /// </summary>
        private static bool HandleBlankTransaction(DocumentChangedEventArgs e) {
            var document = e.GetDocument();

            // All six conditions must hold: exactly one transaction whose name is the empty
            // string, no added, modified or deleted elements, and the operation is an undo. A null
            // name list fails the first check.
            if (e.GetTransactionNames()?.Count == 1 &&
               string.Equals(e.GetTransactionNames().FirstOrDefault(), string.Empty) &&
               e.GetAddedElementIds().Count == 0 &&
               e.GetModifiedElementIds().Count == 0 &&
               e.GetDeletedElementIds().Count == 0 &&
               e.Operation == UndoOperation.TransactionUndone) {
                if (BlankTransactionHandled is false) {
                    // to ensure the binding recover after cancelling the transactions.
                    UnbindDeleteCommandsAndRequestEEForRebinding(document);
                    BlankTransactionHandled = true;
                }
                // Returns true for every blank undo, even when the rebinding was already done for
                // this run.
                return true;
            }
            // Any event that is not a blank undo clears the flag, so the next blank undo rebinds
            // again; a run of consecutive blank undos rebinds only once.
            BlankTransactionHandled = false;
            return false;
        }

        private static void UnbindDeleteCommandsAndRequestEEForRebinding(Document document) {
            // to ensure the binding recover after cancelling the transactions.
            (GuardianCommandIntervention.Instance).ResetDeleteCommandBinding(document, false, true, false, false);
            (GuardianCommandIntervention.Instance).ReviseDeleteCommandBinding(true);
        }
    }
}
