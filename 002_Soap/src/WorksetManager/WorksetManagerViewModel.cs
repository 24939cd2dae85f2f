using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Mapping;
using Soap.Models;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.WorksetManager.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Soap.WorksetManager
{
    /// <summary>
    /// The workset manager window: the company's workset sets, the worksets of the selected set and
    /// the rules of the selected workset. Administrators edit them; the changed settings are saved
    /// to the workspace when the window closes.
    /// </summary>
    public class WorksetManagerViewModel : ViewModelBase
    {
        private readonly Document document;
        private readonly WorkspaceInfo workspaceInfo;
        private readonly Stack<Tuple<SetsSetting, List<Worksets>>> undoStack = new Stack<Tuple<SetsSetting, List<Worksets>>>();
        private Worksets copiedWorkset;
        private bool isChanged;
        private SetsSetting _selectedSet;
        private Worksets _selectedWorkset;
        private WorksetRules _selectedRule;

        public static WorksetManagerViewModel Create(Document document, WorksetManagerView view) => new WorksetManagerViewModel(document);

        private WorksetManagerViewModel(Document document)
        {
            this.document = document;
            workspaceInfo = SessionLightCache.Instance.GetWorkspaceInfo();
            Sets = new ObservableCollection<SetsSetting>(workspaceInfo?.WorkspaceSettings?.WorksetManagerSetting?.SetsSettings?.OrderBy(x => x.SetName) ?? Enumerable.Empty<SetsSetting>());
            CopySelectedWorksetAndRules = () => copiedWorkset = SelectedWorkset;
            PasteSelectedWorksetAndRules = PasteWorkset;
            EditSetCommand = new ActionRelayCommand(EditSet, () => HasAdminUser && SelectedSet != null);
            EditRuleCommand = new ActionRelayCommand(EditRule, () => HasAdminUser && SelectedRule != null);
            CopyWorksetAndRuleCommand = new ActionRelayCommand(() => CopySelectedWorksetAndRules?.Invoke(), () => SelectedWorkset != null);
            PasteWorksetAndRuleCommand = new ActionRelayCommand(() => PasteSelectedWorksetAndRules?.Invoke(), () => copiedWorkset != null && SelectedSet != null);
            UndoWorksetAndRuleCommand = new ActionRelayCommand(Undo, () => undoStack.Any());
            DeleteRuleCommand = new ActionRelayParameterCommand(DeleteRule, _ => HasAdminUser && SelectedRule != null);
            SelectedSet = Sets.FirstOrDefault();
        }

        public bool HasAdminUser => SoapApplication.LicenseInfo?.HasAdminPriviledges ?? false;

        public ObservableCollection<SetsSetting> Sets { get; }

        public ObservableCollection<Worksets> Worksets { get; } = new ObservableCollection<Worksets>();

        public ObservableCollection<WorksetRules> Rules { get; } = new ObservableCollection<WorksetRules>();

        public SetsSetting SelectedSet
        {
            get => _selectedSet;
            set
            {
                if (Equals(_selectedSet, value)) return;
                _selectedSet = value;
                RefreshProperty(nameof(SelectedSet));
                Fill(Worksets, _selectedSet?.Worksets, nameof(Worksets));
                SelectedWorkset = Worksets.FirstOrDefault();
            }
        }

        public Worksets SelectedWorkset
        {
            get => _selectedWorkset;
            set
            {
                if (Equals(_selectedWorkset, value)) return;
                _selectedWorkset = value;
                RefreshProperty(nameof(SelectedWorkset));
                Fill(Rules, _selectedWorkset?.WorksetRules, nameof(Rules));
                SelectedRule = Rules.FirstOrDefault();
            }
        }

        public WorksetRules SelectedRule
        {
            get => _selectedRule;
            set
            {
                if (Equals(_selectedRule, value)) return;
                _selectedRule = value;
                RefreshProperty(nameof(SelectedRule));
            }
        }

        public Action CopySelectedWorksetAndRules { get; set; }

        public Action PasteSelectedWorksetAndRules { get; set; }

        public ActionRelayCommand EditSetCommand { get; }

        public ActionRelayCommand EditRuleCommand { get; }

        public ActionRelayCommand CopyWorksetAndRuleCommand { get; }

        public ActionRelayCommand PasteWorksetAndRuleCommand { get; }

        public ActionRelayCommand UndoWorksetAndRuleCommand { get; }

        public ActionRelayParameterCommand DeleteRuleCommand { get; }

        /// <summary>
        /// Adds the selected workset to the project when the project has no workset of that name;
        /// while Revit's default workset is there (not yet one of the set's), the user chooses to
        /// rename it to the selected workset instead.
        /// </summary>
        public void EditAndAddWorksetToProject()
        {
            if (SelectedWorkset == null || document?.IsWorkshared != true) return;
            if (document.FindWorksetInRevit(SelectedWorkset.WorksetName) == null)
            {
                var revitDefaultWorkset = WorksetManagerHelper.GetCurrentProjectWorksets(document).FirstOrDefault(x => x.IsDefaultWorkset);
                var action = revitDefaultWorkset == null || Worksets.Any(x => string.Equals(x.WorksetName, revitDefaultWorkset.Name, StringComparison.OrdinalIgnoreCase))
                    ? WorksetAction.Add : AddOrRenameWorksetActionDialog.Show(AssociatedWindow, revitDefaultWorkset.Name, SelectedWorkset.WorksetName);
                if (action == WorksetAction.None) return;
                if (action == WorksetAction.Rename) WorksetManagerHelper.RenameRevitWorkset_WithAndWithoutTransaction(document, null, null, SelectedWorkset.WorksetName, true, true);
                else using (var transaction = new Transaction(document, Properties.Resources.WorksetManagerView_UpdateWorkset_TransactionName))
                {
                    transaction.Start();
                    Workset.Create(document, SelectedWorkset.WorksetName);
                    transaction.Commit();
                }
            }
            SelectedWorkset.AddedToProject = true;
            isChanged = true;
            RefreshView(nameof(Worksets));
        }

        private void EditSet()
        {
            var setViewModel = new AddSetViewModel(AssociatedWindow, Sets.Select(x => x.SetName).ToList(), SelectedSet.SetName, isEdit: true);
            if (!setViewModel.DialogResult) return;
            SelectedSet.SetName = setViewModel.SetName;
            isChanged = true;
            RefreshView(nameof(Sets));
        }

        /// <summary>
        /// Adds a condition of the kind chosen in the rule type dialog to the selected rule.
        /// </summary>
        private void EditRule()
        {
            var dialog = new RuleTypeActionDialog(AssociatedWindow?.GetWindow(), SelectedRule.CategoryRules?.Any() == true);
            dialog.ShowDialog();
            switch (dialog.SelectedConditionType)
            {
                case ConditionType.Parameter: SelectedRule.ParameterRules = Append(SelectedRule.ParameterRules, new ParameterRules { CompareOption = 1 }); break;
                case ConditionType.Category: SelectedRule.CategoryRules = CategoryRuleHelper.GetCategories(document).Select(x => new CategoryRules(x.Id.GetIdValue(), x.Name)).ToList(); break;
                case ConditionType.FileName: SelectedRule.FileNameRules = Append(SelectedRule.FileNameRules, StringRule.CreateRule()); break;
                case ConditionType.Family: SelectedRule.FamilyNameRules = Append(SelectedRule.FamilyNameRules, StringRule.CreateRule()); break;
                case ConditionType.FamilyType: SelectedRule.FamilyTypeNameRules = Append(SelectedRule.FamilyTypeNameRules, StringRule.CreateRule()); break;
                default: return;
            }
            isChanged = true;
            RefreshProperty(nameof(SelectedRule));
            RefreshView(nameof(Rules));
        }

        /// <summary>A condition's value or comparison was edited in the rule editor: the set is saved.</summary>
        public void RuleEdited() => isChanged = true;

        /// <summary>Removes the condition from the list of the selected rule that holds it.</summary>
        private void DeleteRule(object condition)
        {
            SelectedRule.ParameterRules = SelectedRule.ParameterRules?.Where(x => !Equals(x, condition)).ToList();
            SelectedRule.FileNameRules = SelectedRule.FileNameRules?.Where(x => !Equals(x, condition)).ToList();
            SelectedRule.FamilyNameRules = SelectedRule.FamilyNameRules?.Where(x => !Equals(x, condition)).ToList();
            SelectedRule.FamilyTypeNameRules = SelectedRule.FamilyTypeNameRules?.Where(x => !Equals(x, condition)).ToList();
            isChanged = true;
            RefreshProperty(nameof(SelectedRule));
        }

        private void PasteWorkset()
        {
            undoStack.Push(Tuple.Create(SelectedSet, (SelectedSet.Worksets ?? new List<Worksets>()).ToList()));
            var pasted = copiedWorkset.DeepClone();
            pasted.WorksetName = $"{copiedWorkset.WorksetName} - Copy";
            pasted.AddedToProject = false;
            SelectedSet.Worksets = Append(SelectedSet.Worksets, pasted);
            isChanged = true;
            Fill(Worksets, SelectedSet.Worksets, nameof(Worksets));
            SelectedWorkset = pasted;
        }

        private void Undo()
        {
            var (set, worksets) = undoStack.Pop();
            set.Worksets = worksets;
            if (Equals(set, SelectedSet)) Fill(Worksets, worksets, nameof(Worksets));
        }

        private static IList<T> Append<T>(IList<T> list, T item) => (list ?? new List<T>()).Concat(new[] { item }).ToList();

        private void Fill<T>(ObservableCollection<T> collection, IEnumerable<T> items, string propertyName)
        {
            collection.Clear();
            collection.AddRange(items);
            RefreshView(propertyName);
        }

        private void RefreshView(string propertyName) => (AssociatedWindow?.GetWindow() as WorksetManagerView)?.RefreshCollectionoView(propertyName);

        protected override void DisposeManaged()
        {
            if (isChanged && HasAdminUser && workspaceInfo != null)
                MelreNixAppHelper.Instance.UpdateWorkspaceSettingsAsync(workspaceInfo).ConfigureAwait(false).GetAwaiter().GetResult();
            base.DisposeManaged();
        }
    }
}
