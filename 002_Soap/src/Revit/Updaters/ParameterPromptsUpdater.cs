using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.GuardianParameters;
using Soap.Models;
using Soap.Revit.Applications;
using Soap.Revit.ExternalEvents;
using Soap.Tools.ParameterPrompt;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.Revit.Updaters
{
    /// <summary>
    /// Watches element additions. Each new instance that carries a parameter chosen in the
    /// document's parameter prompt selection is queued with that setting, and the parameter input
    /// external event is raised to ask the user for the values once the updater is done.
    /// </summary>
    public class ParameterPromptsUpdater : IUpdater
    {
        private static AddInId addInId;
        private static UpdaterId updaterId;

        /// <summary>
        /// Set while Guardian itself adds elements, so its own additions are not prompted.
        /// </summary>
        public static bool SkipParameterPromptUpdater { get; set; }

        public ParameterPromptsUpdater(AddInId id)
        {
            addInId = id;
            updaterId = new UpdaterId(addInId, new Guid("2f1b6c9e-4d7a-4e35-9b0c-7a6e1d3f5c82"));
        }

        public void Execute(UpdaterData data)
        {
            OperationTracker ot = OperationTracker.NewEntry();
            if (!SoapApplication.LicenseInfo_IsAuthorized)
            {
                DiagnosticLogging.Instance.LogLicenseNotAuthorized(nameof(ParameterPromptsUpdater) + "." + nameof(Execute) + "()", ot);
                return;
            }
            if (SkipParameterPromptUpdater || !GuardianPausedFeatureFlags.IsMessagesAndPromptsActive)
            {
                return;
            }
            try
            {
                Document document = data.GetDocument();
                if (SoapCommonUtils.GetApplicableUserInteractionSettings(document, true)?.EnableParameterPrompts != true)
                {
                    return;
                }
                var newElements = data.GetAddedElementIds()?.Select(x => document.GetElement(x))
                    .Where(x => x != null && x is not ElementType && x.IsValidObject)
                    .ToList();
                if (newElements == null || !newElements.Any())
                {
                    return;
                }
                // The document's choices apply to every new element; those saved on a family only
                // to the new instances of that family.
                var settings = ParameterPromptExtensibleStorage.GetParameterSelectionSettings(document).ParameterList
                    .Select(setting => Tuple.Create(setting, newElements))
                    .Concat(newElements.OfType<FamilyInstance>().Where(x => x.Symbol?.Family != null).GroupBy(x => x.Symbol.Family.Id)
                        .SelectMany(family => ParameterPromptExtensibleStorage.GetParameterSelectionSettings(family.First().Symbol.Family).ParameterList
                            .Select(setting => Tuple.Create(setting, family.ToList<Element>()))));
                var settingAndInstances = settings
                    .Select(x => new ParameterSettingAndInstances(document, x.Item1,
                        x.Item2.Where(y => x.Item1.IsUsedInInstance(y, false)).Select(y => new AddedElementInfo(y)).ToList()))
                    .Where(x => x.AddedElements.Any())
                    .ToList();
                if (settingAndInstances.Any())
                {
                    ParameterInputExternalEvent.EventOptions.Instance.AddParameterrAndIntances(document, settingAndInstances);
                    SoapApplication.ParameterInputExternalEvent.CheckAndRaise();
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => $"Unhandled Error: {ex.AllDetails()}", () => ot);
            }
        }

        /// <summary>
        /// Shows the input view for the queued settings; the values the user accepts are written
        /// to the instances by the view model.
        /// </summary>
        public static void ShowParameterInputView(Document document, List<ParameterSettingAndInstances> settingAndInstances, bool activeAsParent, OperationTracker ot = null)
        {
            if (document == null || settingAndInstances == null || !settingAndInstances.Any())
            {
                return;
            }
            DiagnosticLogging.Instance.LogIfEnabled(() => $"ShowParameterInputView(): {settingAndInstances.Count} settings", () => ot);
            settingAndInstances.ForEach(x => ParameterPromptHelper.SetGuardianListForParam(document, x, x.AddedElements));
            var view = new ParameterInputView(null);
            var viewModel = new ParameterInputViewModel(document, settingAndInstances);
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;
            view.ShowDialog();
        }

        public UpdaterId GetUpdaterId() => updaterId;

        public ChangePriority GetChangePriority() => ChangePriority.FloorsRoofsStructuralWalls;

        public string GetUpdaterName() => "Guardian Parameter Prompts Updater";

        public string GetAdditionalInformation() => "Prompts for parameter values of newly added instances";

        /// <summary>
        /// An element added to the document, with the parameter value it will be given.
        /// </summary>
        public class AddedElementInfo
        {
            public AddedElementInfo(Element element)
            {
                Element = element;
            }

            public Element Element { get; set; }

            public ElementType ElementType => Element?.Document?.GetElement(Element.GetTypeId()) as ElementType;
        }

        /// <summary>
        /// One prompt setting with the new instances it applies to, and the Guardian parameter
        /// that the input view edits for them.
        /// </summary>
        public class ParameterSettingAndInstances
        {
            public ParameterSettingAndInstances(Document document, ParameterSelectionSettings paramSettings, List<AddedElementInfo> addedElements)
            {
                ParamSettings = paramSettings;
                AddedElements = addedElements ?? new List<AddedElementInfo>();
                Parameter parameter = AddedElements.Select(x => paramSettings?.GetParameter(document, x.Element)).FirstOrDefault(x => x != null);
                if (paramSettings != null && parameter != null)
                {
                    paramSettings.ParameterType = parameter.Definition?.GetDataType();
                }
                var storageType = GuardianParameterHelper.ConvertToParameterStorageType(parameter?.StorageType ?? StorageType.None, parameter?.Definition?.GetDataType());
                GuardianParameter = new GuardianParameter
                {
                    PropertyName = paramSettings?.ParameterName ?? parameter?.Definition?.Name,
                    ParameterStorageType = (int)storageType,
                    ControlType = (int)GuardianParameterHelper.GetControlTypeBasedOnDataType(storageType),
                    SpecTypeIdString = parameter?.Definition?.GetDataType()?.TypeId,
                    RevitDocument = document
                };
            }

            public ParameterSelectionSettings ParamSettings { get; set; }
            public List<AddedElementInfo> AddedElements { get; set; }
            public GuardianParameter GuardianParameter { get; set; }
            public string ParameterGroupName => ParamSettings?.ParameterGroupCaption;
        }
    }
}
