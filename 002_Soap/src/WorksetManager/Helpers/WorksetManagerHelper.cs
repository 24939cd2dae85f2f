using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.MessageDialogs;
using Soap.Models;
using Soap.MVVM;
using Soap.Properties;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.WorksetManager
{
    /// <summary>
    /// Workset manager work on a Revit document: the project's worksets, the set saved in the
    /// project, matching elements against workset rules and the workset manager windows.
    /// </summary>
    public static class WorksetManagerHelper
    {
        #region Worksets

        /// <summary>
        /// The user worksets of the document; empty for a null or non-workshared document.
        /// </summary>
        public static IList<Workset> GetCurrentProjectWorksets(Document document)
        {
            if (document?.IsValidObject != true || !document.IsWorkshared)
                return new List<Workset>();

            return new FilteredWorksetCollector(document).OfKind(WorksetKind.UserWorkset).ToWorksets().ToList();
        }

        /// <summary>
        /// The project workset of that name, an exact match first, then one ignoring case.
        /// </summary>
        public static Workset FindWorksetInRevit(this Document document, string worksetName)
        {
            if (string.IsNullOrWhiteSpace(worksetName))
                return null;

            var worksets = GetCurrentProjectWorksets(document);
            return worksets.FirstOrDefault(x => string.Equals(x.Name, worksetName))
                ?? worksets.FirstOrDefault(x => string.Equals(x.Name, worksetName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Marks each workset of the set as added to the project or not, and gives the added ones
        /// the project workset's id, so rules only target worksets the project has.
        /// </summary>
        public static void EnsureWorksetAvailableInProject(this Document document, SetsSetting setInfo)
        {
            if (setInfo?.Worksets == null)
                return;

            foreach (var worksetItem in setInfo.Worksets.Where(x => x != null))
            {
                var revitWorkset = document.FindWorksetInRevit(worksetItem.WorksetName);
                worksetItem.AddedToProject = revitWorkset != null;
                if (revitWorkset != null)
                {
                    worksetItem.Id = revitWorkset.Id.IntegerValue;
                    worksetItem.IsOpened = revitWorkset.IsOpen;
                }
            }
        }

        /// <summary>
        /// Moves the elements of one workset onto Revit's default workset. Must run inside an open
        /// transaction.
        /// </summary>
        public static void MoveElementsToRevitDefaultWorkset_WithoutTransaction(Document document, Workset revitDefaultWorkset, Workset revitWorkset)
        {
            if (document == null || revitDefaultWorkset == null || revitWorkset == null || revitDefaultWorkset.Id == revitWorkset.Id)
                return;

            var elements = new FilteredElementCollector(document)
                .WherePasses(new ElementWorksetFilter(revitWorkset.Id))
                .ToElements();

            foreach (var element in elements)
            {
                var parameter = element?.get_Parameter(BuiltInParameter.ELEM_PARTITION_PARAM);
                if (parameter != null && !parameter.IsReadOnly)
                {
                    parameter.Set(revitDefaultWorkset.Id.IntegerValue);
                }
            }
        }

        /// <summary>
        /// Renames Revit's default workset, or else its first other workset, to newName. Returns
        /// false when there is no such workset or the name is blank or already taken by another
        /// workset.
        /// </summary>
        public static bool RenameRevitWorkset_WithAndWithoutTransaction(Document document, IList<Workset> revitWorksets, string transactionName, string newName, bool withTransaction, bool renameDefaultWorkset)
        {
            if (document == null || string.IsNullOrWhiteSpace(newName))
                return false;

            revitWorksets ??= GetCurrentProjectWorksets(document);
            var workset = revitWorksets.FirstOrDefault(x => x.IsDefaultWorkset == renameDefaultWorkset);
            if (workset == null || string.Equals(workset.Name, newName))
                return false;

            if (revitWorksets.Any(x => x.Id != workset.Id && string.Equals(x.Name, newName, StringComparison.OrdinalIgnoreCase)))
                return false;

            if (!withTransaction)
            {
                WorksetTable.RenameWorkset(document, workset.Id, newName);
                return true;
            }

            using (var transaction = new Transaction(document, transactionName ?? Resources.WorksetManagerView_UpdateWorkset_TransactionName))
            {
                transaction.Start();
                WorksetTable.RenameWorkset(document, workset.Id, newName);
                transaction.Commit();
            }

            return true;
        }

        #endregion Worksets

        #region Set saved in the project

        /// <summary>
        /// The set saved in the project, taken from the workspace settings when the set is still
        /// there, so later changes to the set apply; otherwise the saved copy.
        /// </summary>
        public static SetsSetting GetSetInfoFromProject(this Document document)
        {
            var savedSet = WorksetManagerExtensibleStorageHelper.GetWorksetManagerInfo(document);
            if (string.IsNullOrEmpty(savedSet?.SetGuid))
                return savedSet;

            var workspaceSet = SessionLightCache.Instance.GetWorkspaceInfo()?.WorkspaceSettings?.WorksetManagerSetting?.SetsSettings?
                .FirstOrDefault(x => string.Equals(x?.SetGuid, savedSet.SetGuid));

            return workspaceSet ?? savedSet;
        }

        /// <summary>
        /// Saves the set to the project; with a transaction name in its own transaction, without
        /// one inside the caller's open transaction.
        /// </summary>
        public static void SaveSetInfoToProject(Document document, SetsSetting setInfo, string transactionName = null)
        {
            if (string.IsNullOrEmpty(transactionName))
                WorksetManagerExtensibleStorageHelper.CreateNewWorksetManagerIdentifierFromDocumentWithoutTransaction(document, setInfo);
            else
                WorksetManagerExtensibleStorageHelper.CreateNewWorksetManagerIdentifierForDocument(document, setInfo, transactionName);
        }

        #endregion Set saved in the project

        #region Rules

        /// <summary>
        /// The parameter data types a parameter rule can compare.
        /// </summary>
        public static List<GuardianParameterType> GetRevitParameterTypes()
        {
            var specTypeIds = new[]
            {
                SpecTypeId.String.Text, SpecTypeId.Int.Integer, SpecTypeId.Number, SpecTypeId.Length, SpecTypeId.Boolean.YesNo
            };

            return specTypeIds.Select(x => new GuardianParameterType
            {
                SpecTypeId = x.TypeId,
                Name = RevitUtils.GetLabelForParameterType(x),
                IsApplicable = true
            }).ToList();
        }

        /// <summary>
        /// Fills the parameter type of each parameter rule from the document's parameter of that
        /// id or name, as the first element holding it has it; with overwrite a type already held is
        /// read again.
        /// </summary>
        public static void EnsureGuardainParameterTypeInParameterRule(this Document document, IEnumerable<ParameterRules> parameterRules, bool overwrite = false)
        {
            if (document == null || parameterRules == null)
                return;

            foreach (var parameterRule in parameterRules.Where(x => x != null))
            {
                if (parameterRule.ParameterType != null && !overwrite)
                    continue;

                var dataType = GetParameterDataType(document, parameterRule);
                if (dataType == null)
                    continue;

                parameterRule.ParameterType = new GuardianParameterType
                {
                    SpecTypeId = dataType.TypeId,
                    Id = parameterRule.Id,
                    Name = parameterRule.Name,
                    IsApplicable = true
                };
            }
        }

        /// <summary>
        /// The data type of the rule's parameter, read from the first element that has it.
        /// </summary>
        private static ForgeTypeId GetParameterDataType(Document document, ParameterRules parameterRule)
        {
            var parameter = new FilteredElementCollector(document)
                .WhereElementIsNotElementType()
                .ToElements()
                .Select(x => FindParameter(x, parameterRule))
                .FirstOrDefault(x => x != null);

            return parameter?.Definition?.GetDataType();
        }

        /// <summary>
        /// True when the element passes every condition the rule holds: its category is one of the
        /// rule's checked categories (by id, or by name among the project's categories, since custom
        /// category ids differ between projects), and its file, family and type names and
        /// parameter values pass the rule's comparisons. A rule without conditions matches
        /// nothing.
        /// </summary>
        public static bool GetWorksetRuleElementFilters(Document document, WorksetRules rule, Element element, IEnumerable<Category> categories)
        {
            if (document == null || rule == null || element?.IsValidObject != true)
                return false;

            bool hasCondition = false;

            if (rule.CategoryRules?.Any(x => x?.HasChecked == true) == true)
            {
                hasCondition = true;
                if (!CategoryMatches(rule.CategoryRules.Where(x => x?.HasChecked == true), element, categories))
                    return false;
            }

            if (rule.FileNameRules?.Any() == true)
            {
                hasCondition = true;
                if (!rule.FileNameRules.All(x => x.EvaluateRule(GetFileName(element) ?? string.Empty)))
                    return false;
            }

            if (rule.FamilyNameRules?.Any() == true)
            {
                hasCondition = true;
                if (!rule.FamilyNameRules.All(x => x.EvaluateRule(GetFamilyName(element) ?? string.Empty)))
                    return false;
            }

            if (rule.FamilyTypeNameRules?.Any() == true)
            {
                hasCondition = true;
                if (!rule.FamilyTypeNameRules.All(x => x.EvaluateRule(GetTypeName(element) ?? string.Empty)))
                    return false;
            }

            if (rule.ParameterRules?.Any() == true)
            {
                hasCondition = true;
                if (!rule.ParameterRules.All(x => x.EvaluateRule(GetParameterValue(element, x) ?? string.Empty)))
                    return false;
            }

            return hasCondition;
        }

        /// <summary>
        /// The elements that match at least one of the rules.
        /// </summary>
        public static List<Element> EvaluateElementsManually(IList<WorksetRules> rules, IEnumerable<Category> categories, IEnumerable<Element> elements, Document document)
        {
            if (rules == null || !rules.Any() || elements == null)
                return new List<Element>();

            return elements.Where(element => rules.Any(rule => GetWorksetRuleElementFilters(document, rule, element, categories))).ToList();
        }

        private static bool CategoryMatches(IEnumerable<CategoryRules> categoryRules, Element element, IEnumerable<Category> categories)
        {
            var category = element.Category;
            if (category == null)
                return false;

            var categoryId = category.Id.GetIdValue();
            if (categoryRules.Any(x => x?.Id == categoryId))
                return true;

            var projectCategory = categories?.FirstOrDefault(x => x.Id.GetIdValue() == categoryId);
            return projectCategory != null && categoryRules.Any(x => string.Equals(x?.Name, projectCategory.Name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The linked or imported file's name for links and imports; null for other elements.
        /// </summary>
        private static string GetFileName(Element element)
        {
            if (element is RevitLinkInstance)
                return element.Document.GetElement(element.GetTypeId())?.Name;

            if (element is ImportInstance)
                return element.Category?.Name;

            return null;
        }

        private static string GetFamilyName(Element element)
        {
            if (element is FamilyInstance familyInstance)
                return familyInstance.Symbol?.FamilyName;

            if (element is ElementType elementType)
                return elementType.FamilyName;

            return (element.Document.GetElement(element.GetTypeId()) as ElementType)?.FamilyName;
        }

        private static string GetTypeName(Element element)
        {
            if (element is ElementType)
                return element.Name;

            return element.Document.GetElement(element.GetTypeId())?.Name;
        }

        /// <summary>
        /// The rule's parameter on the element, else on its type, as displayed.
        /// </summary>
        private static string GetParameterValue(Element element, ParameterRules parameterRule)
        {
            var parameter = FindParameter(element, parameterRule)
                ?? FindParameter(element.Document.GetElement(element.GetTypeId()), parameterRule);

            if (parameter == null || !parameter.HasValue)
                return null;

            return parameter.StorageType == StorageType.String ? parameter.AsString() : parameter.AsValueString();
        }

        private static Parameter FindParameter(Element element, ParameterRules parameterRule)
        {
            if (element == null)
                return null;

            if (parameterRule.Id is long id && id < 0)
                return element.get_Parameter((BuiltInParameter)id);

            return string.IsNullOrEmpty(parameterRule.Name) ? null : element.LookupParameter(parameterRule.Name);
        }

        #endregion Rules

        #region Windows

        /// <summary>
        /// Lets the user pick the active workset of a workshared project, where the project's user
        /// interaction settings enable it.
        /// </summary>
        public static void ShowSetActiveWorksetView(Document document)
        {
            if (document?.IsValidObject != true || document.IsFamilyDocument || !document.IsWorkshared
                || document.GetApplicableUserInteractionSettings()?.EnableSetActiveWorkset != true)
                return;

            var view = new SetActiveWorksetView(null);
            using (var viewModel = new SetActiveWorksetViewModel(document))
            {
                viewModel.AssociatedWindow = view;
                view.DataContext = viewModel;
                view.ShowDialog();
                view.DataContext = null;
            }
        }

        /// <summary>
        /// Asks which set, active workset and rule run the newly workshared project gets; nothing
        /// is asked when the company has no sets.
        /// </summary>
        public static void ShowWorksharingEnableView(Document document)
        {
            if (document?.IsValidObject != true || document.IsFamilyDocument)
                return;

            using (var viewModel = new WorksharingEnableViewModel(document))
            {
                if (!viewModel.Sets.Any())
                    return;

                var view = new WorksharingEnableView(null);
                viewModel.AssociatedWindow = view;
                view.DataContext = viewModel;
                view.ShowDialog();
                view.DataContext = null;
            }
        }

        /// <summary>
        /// Lets the user place elements that no rule of the active workset accepts.
        /// </summary>
        public static void ShowChooseWorksetView(Document document, List<Worksets> worksets, List<Element> notMatchedElements)
        {
            var view = new ChooseWorksetView(null);
            using (var viewModel = new ChooseWorksetViewModel(document, worksets ?? new List<Worksets>(), notMatchedElements))
            {
                viewModel.AssociatedWindow = view;
                view.DataContext = viewModel;
                view.ShowDialog();
                view.DataContext = null;
            }
        }

        /// <summary>
        /// Tells the user which elements go back to their former workset.
        /// </summary>
        public static void ShowProhibitedWorksetView(List<Element> elements)
        {
            var view = new ProhibitedWorksetsView(null);
            using (var viewModel = new ProhibitedWorksetViewModel(elements))
            {
                viewModel.AssociatedWindow = view;
                view.DataContext = viewModel;
                view.ShowDialog();
                view.DataContext = null;
            }
        }

        /// <summary>
        /// Lists the elements the workset rules moved; nothing is shown when none moved.
        /// </summary>
        public static void ShowWorksetRulesReportView(Document document, IList<DisplayElement> processedElements)
        {
            if (processedElements == null || !processedElements.Any())
                return;

            var view = new RulesReportView(null);
            using (var viewModel = new RulesReportViewModel(document, processedElements))
            {
                viewModel.AssociatedWindow = view;
                view.DataContext = viewModel;
                view.ShowDialog();
                view.DataContext = null;
            }
        }

        /// <summary>
        /// Explains that the name given for the item is not a valid Revit name.
        /// </summary>
        public static void ShowNameValidationMessage(IAssociatedWindow associatedWindow, string itemCaption)
        {
            MessageDialog.ShowOKDialog(string.Format(Resources.WorksetManager_NameValidationMessage_Textblock, itemCaption), MessageDialogStyle.Warning);
        }

        #endregion Windows
    }
}
