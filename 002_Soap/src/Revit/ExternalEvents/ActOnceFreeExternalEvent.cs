/*
 * Runs a shared queue of one-shot actions when Revit raises this external event. Callers enqueue
 * delegates through the static Options object. Execute takes a snapshot of that queue and, for
 * each entry, removes the action before invoking it, so each enqueue runs once. Nothing runs when
 * the license is not authorized. An exception is logged rather than rethrown, and it leaves any
 * actions after the failing one queued for the next pass.
 */
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Revit.ExternalEvents
{
    public class ActOnceFreeExternalEvent : IExternalEventHandler
    {
        /// <summary>
        /// Created lazily on first read of Options and then shared by every instance of the
        /// handler.
        /// </summary>
        private static EventOptions _options;

        public static EventOptions Options 
        { 
            get 
            {
                if (null == _options)
                {
                    _options = new EventOptions();
                }
                return _options;
            }
        }

        // Execute the intent information
        public void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();

            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized("ActOnceFreeExternalEvent.Execute()", ot); return;
            }

            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - ActOnceFreeExternalEvent.Execute()", () => ot);

                // Takes a copy of the queue, because PerformAndRemoveAction removes items from the
                // underlying list, and enumerating that list directly while it changes would
                // throw.
                List<Action> actions = Options.GetActionList();

                if (actions?.Any() == true)
                {
                    actions.ForEach((x) =>
                    {
                        // Removal happens before the call, so an action that throws is already
                        // gone from the queue and is not retried.
                        Options.PerformAndRemoveAction(x);
                    });
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
            }
            finally
            {
                if (SoapApplication.LicenseInfo_IsAuthorized) DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - ActOnceFreeExternalEvent.Execute()", () => ot); ;
            }
        }

        public string GetName()
        {
            return "Act Once Free Event";
        }

        public class EventOptions
        {
            private List<Action> Actions { get;  set; } = new List<Action>();

            public void AddAction(Action action)
            {
                this.Actions.Add(action);
            }

            /// <summary>
            /// Returns a new list, so later adds or removes do not change what the caller is
            /// iterating.
            /// </summary>
            public List<Action> GetActionList()
            {
                var node = this.Actions;

                if (null == node)
                {
                    return null;
                }
                else
                {
                    return node.ToList();
                }
            }

            /// <summary>
            /// The Contains check skips an action that is no longer queued. Remove uses delegate
            /// equality and deletes only the first match, so a delegate added twice stays queued
            /// once after one call.
            /// </summary>
            public void PerformAndRemoveAction(Action action)
            {
                if (this.Actions.Contains(action))
                {
                    this.Actions.Remove(action);
                    action.Invoke();
                }
            }


        }
    }
}
