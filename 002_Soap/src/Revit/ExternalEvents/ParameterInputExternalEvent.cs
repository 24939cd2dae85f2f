/*
 * Queues parameter-setting groups in the shared EventOptions singleton and, when Revit runs the
 * event, shows the parameter input view for the elements that still need values. Callers append
 * groups with AddParameterrAndIntances, which merges entries whose settings compare equal, and
 * then raise the event. Execute filters the queue by license, the paused-feature flag, the
 * document's user-interaction settings, the Comments-parameter rule, element validity and
 * IsUsedInInstance. It logs the survivors and passes them to
 * ParameterPromptsUpdater.ShowParameterInputView, then empties the queue in its finally block.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Revit.Updaters;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Revit.ExternalEvents
{
    internal class ParameterInputExternalEvent : IExternalEventHandler
    {
        /// <summary>
        /// A lazily created singleton holding the pending groups between the moment they are queued
        /// and the moment Execute runs. Its private constructor forces all access through Instance.
        /// </summary>
        internal class EventOptions
        {
            private static EventOptions _instance;
            private EventOptions() { }
            public static EventOptions Instance
            {
                get
                {
                    if (_instance == null)
                    {
                        _instance = new EventOptions();
                    }

                    return _instance;

                }
            }

            private List<ParameterPromptsUpdater.ParameterSettingAndInstances> ParameterAndIntances { get; set; } = null;

            /// <summary>
            /// Never returns null, because the backing list is created on first access. Callers get
            /// the live list, not a copy.
            /// </summary>
            public List<ParameterPromptsUpdater.ParameterSettingAndInstances> GetParameterAndIntances()
            {
                if (ParameterAndIntances == null)
                {
                    ParameterAndIntances = new List<ParameterPromptsUpdater.ParameterSettingAndInstances>();
                }

                return ParameterAndIntances;
            }

            public void Clear()
            {
                if (ParameterAndIntances == null)
                {
                    ParameterAndIntances = new List<ParameterPromptsUpdater.ParameterSettingAndInstances>();
                }

                ParameterAndIntances.Clear();
            }
            /// <summary>
            /// The document is used only when a new entry is created; merged entries keep the
            /// document they were created with. For example, if the queue holds setting A with [e1]
            /// and the call brings A' (AreEqual to A) with [e2, e3] plus B with [e4], then A
            /// becomes [e1, e2, e3] and B is added with [e4]. Duplicate elements are not removed.
            /// </summary>
            public void AddParameterrAndIntances(Document document, List<ParameterPromptsUpdater.ParameterSettingAndInstances> parameterSettingAndInstances)
            {

                if (ParameterAndIntances == null)
                {
                    ParameterAndIntances = new List<ParameterPromptsUpdater.ParameterSettingAndInstances>();
                }

                foreach (var parameterSetting in parameterSettingAndInstances)
                {
                    // The lookup runs against the list as it is being updated, so two equal
                    // settings within the same call also collapse into one entry.
                    ParameterPromptsUpdater.ParameterSettingAndInstances existingItem = ParameterAndIntances
                        .FirstOrDefault(x => x.ParamSettings.AreEqual(parameterSetting.ParamSettings));

                    if (existingItem != null)
                    {
                        existingItem.AddedElements.AddRange(parameterSetting.AddedElements);
                    }
                    else
                    {
                        ParameterAndIntances.Add(new ParameterPromptsUpdater.ParameterSettingAndInstances(document,
                            parameterSetting.ParamSettings,
                            parameterSetting.AddedElements.ToList()));
                    }
                }

            }
        }

        public void Execute(UIApplication app)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized("ParameterInputExternalEvent.Execute()", ot);
                return;
            }
            try
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - ParameterInputExternalEvent.Execute()", () => ot);

                if (!GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
                {
                    return;
                }

                UIDocument uidoc = app.ActiveUIDocument_safe();
                Document doc = uidoc.Document;

                List<ParameterPromptsUpdater.ParameterSettingAndInstances> settingAndInstances = null;
                // The comparison with true turns a missing settings object or a missing flag into
                // false, so prompts stay off unless they are explicitly enabled.
                bool? enableParameterPrompt = SoapCommonUtils.GetApplicableUserInteractionSettings(doc, true)?.EnableParameterPrompts == true;

                if (enableParameterPrompt != true)
                {
                    return;
                }

                DiagnosticLogging.Instance.LogIfEnabled(1, () => "Basic checks done", () => ot);

                settingAndInstances = new List<ParameterPromptsUpdater.ParameterSettingAndInstances>();

                // The queued objects are added by reference. Reassigning AddedElements below
                // therefore changes the same instances that the queue holds until Clear runs.
                foreach (ParameterPromptsUpdater.ParameterSettingAndInstances paramAndInstances in EventOptions.Instance.GetParameterAndIntances())
                {
                    // If workshared model, continue
                    // else, check parameter
                    // if parameter is Guardian Id - Bypass

                    if (paramAndInstances.ParamSettings.ParameterId == (long)BuiltInParameter.IDENTITY_COMMENTS &&
                        !doc.IsWorkshared)
                    {
                        // Entries for the built-in Comments parameter are skipped only in
                        // non-workshared documents; in workshared ones they go on to the checks
                        // below.
                        continue;
                    }

                    settingAndInstances.Add(paramAndInstances);
                }

                settingAndInstances.ForEach(x =>
                {
                    // Drops null elements and elements whose IsValidObject is false, for example
                    // ones deleted between queuing and this run.
                    x.AddedElements = x.AddedElements.Where(y => y.Element?.IsValidObject == true).ToList();
                });

                // Groups with no valid elements left are removed before the usage check. For
                // example, a group of 3 with 1 deleted element keeps 2, and if neither passes
                // IsUsedInInstance below, the whole group is removed in the second pass.
                settingAndInstances = settingAndInstances.Where(x => x.AddedElements.Any()).ToList();

                settingAndInstances.ForEach(x =>
                {
                    x.AddedElements = x.AddedElements.Where(y => x.ParamSettings.IsUsedInInstance(y.Element, false)).ToList();

                });

                settingAndInstances = settingAndInstances.Where(x => x.AddedElements.Any()).ToList();

                if (settingAndInstances != null
                    && settingAndInstances.Any())
                {
                    // The surviving groups are logged with the "EE" subprefix before the view
                    // opens, so the log records exactly what the prompt was given.
                    EmitElementIdsToDL(doc, settingAndInstances, "EE", ot.Forward());

                    DiagnosticLogging.Instance.LogIfEnabled(1, () => $"calling ShowParameterInputView()", () => ot);
                    ParameterPromptsUpdater.ShowParameterInputView(doc, settingAndInstances, false, ot: ot.Forward());
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
            }
            finally
            {
                // Clearing in finally discards the queue after every authorized run, including the
                // early returns and any exception. The unlicensed path returns before the try
                // block, so in that case the queue is kept.
                ParameterInputExternalEvent.EventOptions.Instance.Clear();

                if (SoapApplication.LicenseInfo_IsAuthorized)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - ParameterInputExternalEvent.Execute()", () => ot);
                }
            }
        }
        /// <summary>
        /// Logs the group count, then one line per setting using ot and one line per element using
        /// a single forwarded tracker shared by all elements. A null or empty list logs only the
        /// count, shown as 0 for null.
        /// </summary>
        public static void EmitElementIdsToDL(Document document, List<ParameterPromptsUpdater.ParameterSettingAndInstances> settingAndInstances, string subprefix = "", OperationTracker ot = null)
        {
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Emit(): settingAndInstances: {settingAndInstances?.Count() ?? 0}", () => ot);

            if (settingAndInstances?.Any() == true)
            {
                var innerLoopOT = ot.Forward();

                // Iterate through the ParameterPrompts
                foreach (var pair in settingAndInstances)
                {
                    DiagnosticLogging.Instance.LogIfEnabled(() => $" - ParamPrompt {subprefix}:\tParam {pair.ParamSettings.ParameterName}, Id: {pair.ParamSettings.ParameterId}", () => ot);
                    // Iterate through the added Elements
                    foreach (var ele in pair.AddedElements)
                    {
                        DiagnosticLogging.Instance.LogIfEnabled(() => $" -- ParamPrompt {subprefix}:\t\t{FormatElement(ele.Element, ele.ElementType)}", () => innerLoopOT);
                    }
                }
            }
        }

        public static string FormatElement(Element element, ElementType elementType)
        {
            // Produces "type name, id, name; Type: type name". When elementType is null, the type
            // part is a single dash.
            return $"{element.GetType().Name}, {element.Id}, {element.Name}; Type: {elementType?.Name ?? '-'.ToString()}";
        }

        public string GetName()
        {
            return "Guardian Parameter Input Event";
        }
    }
}
