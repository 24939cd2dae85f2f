/*
 * Builds and drives the project-at-a-glance tree for the active Revit document. A first load or
 * the refresh command runs one scan on the UI dispatcher. The scan calls eight builders, one per
 * issue kind: default-named groups, groups with at most one instance, in-place families, mirrored
 * instances, duplicate families, unpinned protected elements, worksets outside the configured set,
 * and missing linked files. Each builder returns its own collection of Model/Detail or category
 * groups holding leaf ProjectGlanceData items. Counts from these collections are formatted into
 * the captions of eight ordered sections under a fresh root, which becomes VisualRoot. The
 * selection then feeds show-in-project and rename; a rename is committed through an external
 * event, and a static callback later patches the renamed captions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using FastCloner.Code;
using Soap.Extensions;
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter;
using Soap.LoadIntersepter.InterseptedElements;
using Soap.LoadIntersepter.RevitKnowledgebase;
using Soap.Mapping;
using Soap.Models;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.NestedCondition.Evaluation;
using Soap.NewDocLoader.FamilyMapper;
using Soap.Properties;
using Soap.ProtectedFamilies;
using Soap.ProtectedPins;
using Soap.Revit.ExternalEvents;
using Soap.RevitKnowledgebase;
using Soap.Utils;
using Soap.VisualHierarchy;
using Soap.WorksetManager;
using MelreNix.Model;
using WorksetManagerExtensibleStorageHelper = Soap.WorksetManager.WorksetManagerExtensibleStorageHelper;

namespace Soap.ProjectCentral.ProjectGlance
{
    public partial class ProjectGlanceViewModel
    {
        /// <summary>
        /// Loads only once; later scans go through RefreshCommand. IsLoading is always reset when
        /// the call ends.
        /// </summary>
        protected override async Task InternalLoadDataAsync()
        {
            // IsLoading is raised before the try so that the finally always clears it, even when
            // the scan throws.
            IsLoading = true;
            try
            {
                // IsLoaded is set only after the refresh returns normally. If the refresh throws,
                // IsLoaded stays false and the next load retries the scan.
                if (!IsLoaded)
                {
                    await RefreshProjectAtGlance();
                    IsLoaded = true;
                }
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task RefreshProjectAtGlance()
        {
            // The stopwatch is declared outside the try so the finally can read it; the null check
            // covers a failure before StartNew has assigned it.
            Stopwatch stopwatch = null;

            try
            {
                stopwatch = Stopwatch.StartNew();
                SetBusyCursor();
                await InitializeProjectAtGlanceAsync();
            }
            finally
            {
                // The cursor is reset in the finally so a failed scan does not leave the busy
                // cursor showing.
                SetNormalCursor();

                if (stopwatch != null)
                {
                    stopwatch.Stop();
                    TimeSpan ts = stopwatch.Elapsed;
                    // RunTime is written in the finally, so the label is updated even when the
                    // scan throws.
                    this.RunTime = string.Format(TimeToRuneString, ts.ToFriendlyString(false));
                }
            }

        }

        private async Task InitializeProjectAtGlanceAsync()
        {
            // Invoke runs the whole scan synchronously on the UI dispatcher and blocks until it
            // ends. The await on an already completed task does not yield, so callers effectively
            // wait for the complete scan.
            UIUtils.UIDispatcher.Invoke(() =>
            {
                InitializeProjectAtGlance();
            });

            await Task.FromResult(true);
        }

        private void InitializeProjectAtGlance()
        {
            // Takes a snapshot of the session's basic cache data. GetNonStandardWorksets reads its
            // workset settings, so this must be assigned before the builders run.
            LocalBasicData = SessionCaching.SessionLightCacheSync.Instance.CloneBasicData();

            // Setting null first raises notifications, so the view drops the old tree before the
            // new one is built.
            if (this.VisualRoot != null)
            {
                this.VisualRoot = null;
            }

            // The fresh root is passed as the parent to every builder. Its Dependencies are
            // replaced below with the eight section nodes.
            var rootHierarchyBaseData = GetRootLevel();

            var groupWithDefaultName = GetGroupWithDefaultNames(rootHierarchyBaseData);
            var groupWithLimitedUsage = GetGroupsWithLimitedUsage(rootHierarchyBaseData);
            var inPlaceFamilies = GetInPlaceFamilies(rootHierarchyBaseData);
            var mirroredFamilyInstances = GetMirroredFamilyInstances(rootHierarchyBaseData);
            var duplicateFamilies = GetDuplicateFamilies(rootHierarchyBaseData);
            var protectedElementUnpinned = GetProtectedElementUnpinned(rootHierarchyBaseData);
            var nonStandardWorksets = GetNonStandardWorksets(rootHierarchyBaseData);
            var missingFiles = GetMissingLinkedFiles(rootHierarchyBaseData);

            // Counts the grandchildren, meaning the leaves under each group. For example, a Model
            // group with 3 leaves and a Detail group with 2 leaves give 5.
            var totalGroupsWithoutName = GetDependenciesTotalCount(groupWithDefaultName);
            var totalGroupsWithLimitedUsage = GetDependenciesTotalCount(groupWithLimitedUsage);
            var totalInPlaceFamilies = GetDependenciesTotalCount(inPlaceFamilies);
            var totalMirroredFamilyInstances = GetDependenciesTotalCount(mirroredFamilyInstances);
            var totalDuplicateFamilies = GetDependenciesTotalCount(duplicateFamilies);
            var totalProtectedFamiliesUnpinned = GetDependenciesTotalCount(protectedElementUnpinned);
            // The worksets collection is flat, so its Count is the number of listed worksets. It
            // is null for non-workshared documents, giving 0. The missing-files collection holds
            // one group per file kind, so its Count is the number of kinds with missing files.
            var totalNonStandardWorksets = nonStandardWorksets?.Count ?? 0;
            var totalMissingLinkedFiles = missingFiles?.Count ?? 0;

            var groupsWithoutNameLabel = string.Format(Resources.ProjectCentral_ProjectGlance_GroupsWithoutNames, totalGroupsWithoutName);
            var groupsWithLimitedUsageLabel = string.Format(Resources.ProjectCentral_ProjectGlance_GroupsWithLimitedUsage, totalGroupsWithLimitedUsage);
            var inPlaceFamiliesLabel = string.Format(Resources.ProjectCentral_ProjectGlance_InPlaceFamilies, totalInPlaceFamilies);
            var familyInstancesMirroredLabel = string.Format(Resources.ProjectCentral_ProjectGlance_FamilyInstancesMirrored, totalMirroredFamilyInstances);
            var duplicateFamiliesLabel = string.Format(Resources.ProjectCentral_ProjectGlance_DuplicateFamilies, totalDuplicateFamilies);
            var protectedPinsUnpinnedLabel = string.Format(Resources.ProjectCentral_ProjectGlance_ProtectedPinsUnpinned, totalProtectedFamiliesUnpinned);
            var nonStandardWorksetsLabel = string.Format(Resources.ProjectCentral_ProjectGlance_NonStandardWorksets, totalNonStandardWorksets);
            var missingRevitLinkLabel = string.Format(Resources.ProjectCentral_ProjectGlance_MissingRevitLink, totalMissingLinkedFiles);
            var visualRoot = rootHierarchyBaseData;

            // Each section's Order drives the sort in GlanceCollection, so display order comes
            // from these numbers rather than from the list position.
            visualRoot.Dependencies = new ObservableCollection<IGenericHierarchyBaseData>
            {
                new ProjectGlanceData
                {
                    Order = 1,
                    Caption = groupsWithoutNameLabel,
                    Dependencies = groupWithDefaultName
                },
                new ProjectGlanceData
                {
                    Order = 2,
                    Caption = groupsWithLimitedUsageLabel,
                    Dependencies = groupWithLimitedUsage
                },
                new ProjectGlanceData
                {
                    Order = 3,
                    Caption = inPlaceFamiliesLabel,
                    Dependencies = inPlaceFamilies
                },
                new ProjectGlanceData
                {
                    Order = 4,
                    Caption = familyInstancesMirroredLabel,
                    Dependencies = mirroredFamilyInstances
                },
                new ProjectGlanceData
                {
                    Order = 5,
                    Caption = duplicateFamiliesLabel,
                    Dependencies = duplicateFamilies
                },
                new ProjectGlanceData
                {
                    Order = 6,
                    Caption = protectedPinsUnpinnedLabel,
                    Dependencies = protectedElementUnpinned
                },
                new ProjectGlanceData
                {
                    Order = 7,
                    Caption = nonStandardWorksetsLabel,
                    Dependencies = nonStandardWorksets
                },
                new ProjectGlanceData
                {
                    Order = 8,
                    Caption = missingRevitLinkLabel,
                    Dependencies = missingFiles
                }
            };

            // Assigning through the property raises notifications for VisualRoot and
            // GlanceCollection, which rebuilds the bound view.
            VisualRoot = GenericHierarchyRoot.Create(visualRoot);
        }

        private void Refresh()
        {
            // The returned task is not awaited. Because the scan runs inside a blocking dispatcher
            // Invoke, the work is still done before this call returns.
            RefreshProjectAtGlance().ConfigureAwait(false);
        }

        /// <summary>
        /// Collects Revit ids to show for every selected item that has an element id, then either
        /// shows them in the project or warns that no instances exist.
        /// </summary>
        private void ShowElementInProject()
        {
            // Only items with a GlanceElementId are used. The cast on Payload throws for a payload
            // of another type, while a null payload is filtered out by the null-conditional.
            var projectInfo = SelectedElement?.Cast<GenericHierarchyItem>()
                .Where(x => ((ProjectGlanceData)x.Payload)?.GlanceElementId.HasValue ?? false)
                .Select(x => x.Payload as ProjectGlanceData);

            List<ElementId> elemIds = new List<ElementId>();

            foreach (var item in projectInfo)
            {
                var element = Document.GetElement(new ElementId(item.GlanceElementId.Value));
                // Group sections store GroupType ids, so the type's placed groups must be looked
                // up to get something showable.
                if (element is GroupType groupType)
                {
                    switch (item.GlanceDataType)
                    {
                        case ProjectGlanceDataType.GroupsWithoutNames:
                            // For default-named types, only the first placed group is shown; a
                            // type with no placed group adds nothing.
                            var group = groupType?.Groups?.OfType<Group>().FirstOrDefault();
                            if (group == null)
                                continue;

                            elemIds.Add(group.Id);
                            break;
                        case ProjectGlanceDataType.GroupsWithLimitedUsagae:
                            // Limited-usage types have zero or one placed group. A size of 0 skips
                            // the item, and a size of 1 adds that single group.
                            if (groupType.Groups.Size <= 0)
                                continue;
                            var ids = groupType?.Groups?.OfType<Group>().Where(x => x?.Id != null).Select(x => x.Id);
                            if (ids == null || !ids.Any())
                                continue;
                            elemIds.AddRange(ids);
                            break;
                    }
                }
                else if (element is Family family)
                {
                    switch (item.GlanceDataType)
                    {
                        case ProjectGlanceDataType.InPlaceFamilies:
                        case ProjectGlanceDataType.DuplicateFamilies:
                            // For each type of the family, the first placed instance is collected.
                            // A family with 3 types, two of them placed, therefore adds 2 ids.
                            foreach (var symbol in family.GetFamilySymbolIds())
                            {
                                var filter = new FamilyInstanceFilter(Document, symbol);

                                var instance = new FilteredElementCollector(Document)
                                    ?.WherePasses(filter)?.OfType<Element>()?.FirstOrDefault();

                                if (instance != null)
                                    elemIds.Add(instance.Id);
                            }
                            break;
                    }
                }
                else if (element?.Id != null)
                {
                    elemIds.Add(element.Id);
                }
            }

            // When nothing resolved to an id, for example families whose types are all unplaced,
            // the warning dialog is shown instead.
            if (elemIds.Any(x => x != null))
            {
                Utils.RevitUtils.ShowInProject(Document, elemIds.ToList());
                return;
            }
            MessageDialogs.MessageDialog.ShowOKDialog(Resources.Common_InstancesNotExistInProject, MessageDialogs.MessageDialogStyle.Warning);
        }

        /// <summary>
        /// Enables show-in-project only when the document is valid, at least one selected item has
        /// an element id, and no selected item is a duplicate family or a non-standard workset.
        /// </summary>
        private bool ExecuteShowElementInProject()
        {
            var projectInfo = SelectedElement?.Cast<GenericHierarchyItem>().Select(x => x.Payload as ProjectGlanceData);

            var selectionItems = projectInfo?.Any(x => x.GlanceElementId.HasValue) ?? false;
            var isDuplicateFamiliesSelected = projectInfo?.Any(x =>
                    x.GlanceDataType == ProjectGlanceDataType.DuplicateFamilies ||
                    x.GlanceDataType == ProjectGlanceDataType.NonStandardWorkset) ?? false;
            return Document?.IsValidObject == true && selectionItems == true &&
                   isDuplicateFamiliesSelected == false;
        }

        /// <summary>
        /// Callback for the renamed object.
        /// </summary>
        ///    value 1 -> ElementId
        ///    value 2 -> new name
        public static Func<KeyValuePair<long, string>, bool> UpdateProjectGlanceInfo { get; set; }

        /// <summary>
        /// Opens the rename dialog for the first selected item. Its sibling captions are passed as
        /// the name list. On confirmation the rename is sent to Revit through an external event.
        /// Any failure, including a missing selection or id, is logged with document properties and
        /// shown in an exception dialog.
        /// </summary>
        private void RenameElement()
        {
            try
            {
                var glanceDataItem = SelectedElement?.Cast<GenericHierarchyItem>().FirstOrDefault();

                var nameList = glanceDataItem?.Parent?.Dependencies?.Select(x => x?.Caption)?.ToList();

                // Value throws when the item has no id; the catch below handles that case.
                var element = Document.GetElement(new ElementId(((ProjectGlanceData)glanceDataItem.Payload).GlanceElementId.Value));

                // DialogResult is read immediately after construction, with no separate show call
                // made here.
                var viewModel = new Soap.LoadIntersepter.Rename.RenameViewModel(element.Name,
                    nameList, AssociatedWindow?.GetWindow());

                if (viewModel.DialogResult)
                {
                    // The callback is assigned before the event is raised so it is already in
                    // place when the external event is processed. Because it is static, the view
                    // model that renamed last owns it.
                    UpdateProjectGlanceInfo = (x) => UpdateProjectGlanceRenamedInfo(x);
                    ProjectCentralCommonExternalEventArgs.Instance.SetArgsForProjectGlanceRename(Document, viewModel.NewName, element.Id);
                    ProjectCentralCommonExternalEventArgs.Instance.RaiseCommonEvent();
                }
            }
            catch (Exception e)
            {
                DiagnosticLogging.Instance.LogException(e, PropertyContainer.Create().CollectDocumentProperties(Document));
                StringUtils.ShowGuardianExceptionDialog(e, Document);
            }
        }

        /// <summary>
        /// Walks three levels below the root, from sections to groups to leaves, and sets the
        /// caption of every leaf whose id matches the renamed element. It then refreshes the view's
        /// collection view. Group captions and counts are left unchanged, and the method returns
        /// true in every case.
        /// </summary>
        private bool UpdateProjectGlanceRenamedInfo(KeyValuePair<long, string> data)
        {
            var groupObjects = VisualRoot?.Dependencies?
                .Where(x => x?.Dependencies?.Any() == true)
                .SelectMany(x => x?.Dependencies).Where(x =>
                    x?.Dependencies?.Any() == true).SelectMany(x => x.Dependencies);

            var renameObj = groupObjects?.Select(x => x?.Payload as ProjectGlanceData)
                .Where(x => x.GlanceElementId == data.Key);

            if (renameObj?.Any() == true)
            {
                foreach (var item in renameObj)
                {
                    if (item?.GlanceElementId == data.Key)
                    {
                        item.Caption = data.Value;
                    }
                }
            }
            if (View != null)
            {
                this.View?.RefreshCollectionView();
            }
            return true;
        }

        /// <summary>
        /// Allows rename only for a single selected item marked IsRename in a valid document. When
        /// the item's id resolves to a Group, the group type's CanBeRenamed also has to be true;
        /// any other element leaves canBeRenamed true.
        /// </summary>
        private bool ExecuteRenameElement()
        {
            var glanceDataItem = SelectedElement?.Cast<GenericHierarchyItem>().
                FirstOrDefault()?.Payload as ProjectGlanceData;
            bool canBeRenamed = true;
            if (Document?.IsValidObject == true && glanceDataItem != null)
            {
                if (glanceDataItem.GlanceElementId.HasValue)
                {
                    if (Document?.GetElement(new ElementId(glanceDataItem.GlanceElementId.Value)) is Group group)
                    {
                        canBeRenamed = group?.GroupType?.CanBeRenamed ?? false;
                    }
                }
            }
            return Document?.IsValidObject == true &&
                ((SelectedElement?.Count ?? 0) == 1 && (glanceDataItem?.IsRename ?? false)
                && canBeRenamed);
        }

        /// <summary>
        /// Creates the unnamed-parent root node with the glance caption and an empty child
        /// collection. InitializeProjectAtGlance replaces that collection with the sections.
        /// </summary>
        public IGenericHierarchyBaseData GetRootLevel()
        {
            var hierarchyBaseData = new ProjectGlanceData
            {
                Caption = Resources.ProjectCentral_ProjectGlanceCaption,
                Parent = null,
                Dependencies = new System.Collections.ObjectModel.ObservableCollection<IGenericHierarchyBaseData>(),
            };
            return hierarchyBaseData;
        }

        private int GetDependenciesTotalCount(
            ObservableCollection<IGenericHierarchyBaseData> dependencies)
        {
            // Flattens one level, so each child must have a Dependencies collection. A null
            // argument gives 0.
            return dependencies?.SelectMany(x => x.Dependencies)?.Count() ?? 0;
        }

        /// <summary>
        /// Appends the item to its group and then rewrites the group caption as "label (count)".
        /// Because this runs after every add, the final caption always shows the full count.
        /// </summary>
        private void PrepareHierarchyBaseData(ProjectGlanceData glanceData, ProjectGlanceData parent)
        {
            if (parent != null)
            {
                parent.Dependencies.Add(glanceData);

                if (parent.HasDependencies)
                {
                    // The group's CategoryId is read as a Revit built-in category to get its
                    // label.
                    var parentName = RevitUtils.GetLabelFor(Document, (BuiltInCategory)parent.CategoryId);
                    if (string.IsNullOrWhiteSpace(parentName))
                    {
                        // When no label is found, the MissingFiles description is used instead.
                        // For example, id 3 yields "CAD Formats (2)" after the second add.
                        parentName = ((MissingFiles)parent.CategoryId).GetDescription();
                    }

                    parent.Caption = $"{parentName} ({parent.Dependencies.Count})";
                }
            }
        }

        /// <summary>
        /// Finds the group in the collection with the given CategoryId by a linear search. If none
        /// exists, it creates one with no caption and appends it. The caption is filled in later by
        /// PrepareHierarchyBaseData. Every entry in the collection must be a ProjectGlanceData for
        /// the cast in the search.
        /// </summary>
        private ProjectGlanceData GetOrCreateCategoryGroup(IGenericHierarchyBaseData root,
            long categoryId, ObservableCollection<IGenericHierarchyBaseData> categoryCollection)
        {
            var categoryGroup = categoryCollection?.FirstOrDefault(x => ((ProjectGlanceData)x).CategoryId == categoryId);
            if (categoryGroup == null)
            {
                categoryGroup = new ProjectGlanceData
                {
                    Parent = root,
                    CategoryId = categoryId,
                    Dependencies = new ObservableCollection<IGenericHierarchyBaseData>()
                };

                categoryCollection.Add(categoryGroup);
            }

            return categoryGroup as ProjectGlanceData;
        }

        private ObservableCollection<IGenericHierarchyBaseData> GetGroupWithDefaultNames(IGenericHierarchyBaseData parent)
        {
            // The tracker entry ties the entering, exiting and error log lines of this call
            // together.
            var methodToTrack = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - GetGroupWithDefaultNames",
                () => methodToTrack);

            var nameGroupCollection = new ObservableCollection<IGenericHierarchyBaseData>();

            try
            {
                var modelTypeGroups = ElementStore.GetGroupsInProjectBasedOnCategory(Document, BuiltInCategory.OST_IOSModelGroups);
                var detailTypeGroups = ElementStore.GetGroupsInProjectBasedOnCategory(Document, BuiltInCategory.OST_IOSDetailGroups);

                // The Model caption counts every model group type, not only the default-named
                // ones. With 10 types and 3 default-named, it reads "Model (10)" with 3 leaves,
                // and the section total is 3.
                if (modelTypeGroups?.Any() == true)
                {
                    var modelBaseData = new ProjectGlanceData
                    {
                        Parent = parent
                    };
                    modelBaseData.Caption = $"Model ({modelTypeGroups?.Count()})";
                    modelBaseData.Dependencies = GetGroupDependenciesWithoutName(modelBaseData, modelTypeGroups);

                    // A Model or Detail node is added only when at least one of its types matched.
                    if (modelBaseData.Dependencies?.Any() == true)
                    {
                        nameGroupCollection.Add(modelBaseData);
                    }
                }

                if (detailTypeGroups?.Any() == true)
                {
                    var detailBaseData = new ProjectGlanceData
                    {
                        Parent = parent
                    };
                    detailBaseData.Caption = $"Detail ({detailTypeGroups?.Count()})";
                    detailBaseData.Dependencies = GetGroupDependenciesWithoutName(detailBaseData, detailTypeGroups);

                    if (detailBaseData.Dependencies?.Any() == true)
                    {
                        nameGroupCollection.Add(detailBaseData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and whatever was collected so far is
                // returned.
                DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => methodToTrack);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - GetGroupWithDefaultNames", () => methodToTrack);
            }

            return nameGroupCollection;
        }

        /// <summary>
        /// Keeps group types whose names start with a default prefix, such as "Group 2" or "Detail
        /// Group 5", and makes one renamable leaf per type, keyed by the GroupType id.
        /// </summary>
        private ObservableCollection<IGenericHierarchyBaseData> GetGroupDependenciesWithoutName(IGenericHierarchyBaseData parent, IEnumerable<GroupType> groupsType)
        {
            const string defaultModelGroupName = "Group";
            const string defaultDetailGroupName = "Detail Group";

            var groupArray = new ObservableCollection<IGenericHierarchyBaseData>();

            var filterGroup = groupsType?.Where(x =>
                StringUtils.StringStartsWith(x.Name, defaultModelGroupName, true)
                || StringUtils.StringStartsWith(x.Name, defaultDetailGroupName, true)
                || StringUtils.StringStartsWith(x.Name, defaultDetailGroupName?.Trim(), true)
            );

            foreach (var item in filterGroup)
            {
                var defaultNameGroup = new ProjectGlanceData
                {
                    Parent = parent,
                    GlanceElementId = item?.Id?.GetIdValue(),
                    Caption = item.Name,
                    IsRename = true,
                    GlanceDataType = ProjectGlanceDataType.GroupsWithoutNames
                };
                groupArray.Add(defaultNameGroup);
            }
            return groupArray;

        }

        private ObservableCollection<IGenericHierarchyBaseData> GetGroupsWithLimitedUsage(IGenericHierarchyBaseData parent)
        {
            var methodToTrack = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - GetGroupsWithLimitedUsage",
                () => methodToTrack);

            var groupAndInstanceDependencies = new ObservableCollection<IGenericHierarchyBaseData>();

            try
            {
                // Size <= 1 keeps types that are placed once or not at all. A type placed twice is
                // excluded.
                var groupTypesWithModelCategory = ElementStore.GetGroupsInProjectBasedOnCategory(Document, BuiltInCategory.OST_IOSModelGroups)?.Where(x => x.Groups.Size <= 1);
                var groupTypesWithDetailCategory = ElementStore.GetGroupsInProjectBasedOnCategory(Document, BuiltInCategory.OST_IOSDetailGroups)?.Where(x => x.Groups.Size <= 1);

                if (groupTypesWithModelCategory?.Any() == true)
                {
                    var modelBaseData = new ProjectGlanceData
                    {
                        Parent = parent
                    };
                    // Here the caption count equals the number of leaves, since every filtered
                    // type gets one leaf.
                    modelBaseData.Caption = $"Model ({groupTypesWithModelCategory?.Count()})";
                    modelBaseData.Dependencies = GetAndAddGroupToDependency(modelBaseData, groupTypesWithModelCategory);

                    if (modelBaseData.Dependencies?.Any() == true)
                    {
                        groupAndInstanceDependencies.Add(modelBaseData);
                    }
                }
                var groupTypesWithDetailGroupCategory = groupTypesWithDetailCategory?.Where(x => x.Groups.Size <= 1);

                if (groupTypesWithDetailGroupCategory?.Any() == true)
                {
                    var detailBaseData = new ProjectGlanceData
                    {
                        Parent = parent
                    };
                    detailBaseData.Caption = $"Detail ({groupTypesWithDetailGroupCategory?.Count()})";
                    detailBaseData.Dependencies = GetAndAddGroupToDependency(detailBaseData, groupTypesWithDetailGroupCategory);

                    if (detailBaseData.Dependencies?.Any() == true)
                    {
                        groupAndInstanceDependencies.Add(detailBaseData);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => methodToTrack);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - GetGroupsWithLimitedUsage", () => methodToTrack);
            }

            return groupAndInstanceDependencies;
        }

        /// <summary>
        /// Creates one renamable leaf per group type, keyed by the GroupType id, with no further
        /// filtering.
        /// </summary>
        private ObservableCollection<IGenericHierarchyBaseData> GetAndAddGroupToDependency(IGenericHierarchyBaseData parent, IEnumerable<GroupType> groupTypes)
        {
            var groupWithOneInstance = new ObservableCollection<IGenericHierarchyBaseData>();

            foreach (var item in groupTypes)
            {
                var groupInstance = new ProjectGlanceData
                {
                    Parent = parent,
                    GlanceElementId = item?.Id?.GetIdValue(),
                    Caption = item.Name,
                    IsRename = true,
                    GlanceDataType = ProjectGlanceDataType.GroupsWithLimitedUsagae
                };
                groupWithOneInstance.Add(groupInstance);

            }
            return groupWithOneInstance;
        }

        private ObservableCollection<IGenericHierarchyBaseData> GetInPlaceFamilies(IGenericHierarchyBaseData parent)
        {
            var methodToTrack = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - GetInPlaceFamilies",
                () => methodToTrack);

            var collection = new ObservableCollection<IGenericHierarchyBaseData>();

            try
            {
                // GetAllFamilies is filtered to in-place families, which are then grouped by
                // family category.
                var families = ElementStore.GetAllFamilies(Document)?.Where(x => x.IsInPlace);
                var inPlaceFamilies = new List<Family>(families);

                foreach (var item in inPlaceFamilies)
                {
                    // Families without a category are skipped because the group key comes from the
                    // category id.
                    if (item.FamilyCategory == null)
                        continue;

                    // The category id is cast to BuiltInCategory and back to long, so the group
                    // key is the raw category id value.
                    var category = (BuiltInCategory)item?.FamilyCategory?.Id?.GetIdValue();
                    var categoryGroup = GetOrCreateCategoryGroup(parent, (long)category, collection);

                    if (categoryGroup == null)
                        continue;

                    var inPlaceFamily = new ProjectGlanceData
                    {
                        Caption = item.Name,
                        Parent = parent,
                        GlanceElementId = item?.Id?.GetIdValue(),
                        IsRename = true,
                        GlanceDataType = ProjectGlanceDataType.InPlaceFamilies
                    };
                    var inPlaceFamilyData = inPlaceFamily as ProjectGlanceData;
                    PrepareHierarchyBaseData(inPlaceFamilyData, categoryGroup);
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => methodToTrack);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - GetInPlaceFamilies",
                    () => methodToTrack);
            }

            return collection;
        }

        private ObservableCollection<IGenericHierarchyBaseData> GetMirroredFamilyInstances(IGenericHierarchyBaseData parent)
        {
            var methodToTrack = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - GetMirroredFamilyInstances",
                () => methodToTrack);

            var collection = new ObservableCollection<IGenericHierarchyBaseData>();

            try
            {
                // Candidates are mirrored instances in model or annotation categories, excluding
                // curtain wall panels, curtain wall mullions and detail components.
                var instances = ElementStore.GetAllFamilyInstances(Document)?.Where(x =>
                            x.Mirrored &&
                            ((x?.Category?.CategoryType == CategoryType.Model ||
                             x?.Category?.CategoryType == CategoryType.Annotation)
                            && x?.Category?.Id?.GetIdValue() != (long)BuiltInCategory.OST_CurtainWallPanels
                            && x?.Category?.Id?.GetIdValue() != (long)BuiltInCategory.OST_CurtainWallMullions
                            && x?.Category?.Id?.GetIdValue() != (long)BuiltInCategory.OST_DetailComponents));
                if (instances?.Any() == true)
                {
                    // User settings and rules are read once, and only when there is at least one
                    // candidate. The rules are sorted by OrderNumber before evaluation.
                    var currentUserSettings = SoapCommonUtils.GetApplicableUserInteractionSettings(Document);
                    var orderedRules = currentUserSettings?.MirrorProtectionSettings?.Rules
                            ?.OrderBy(x => x.OrderNumber)?.ToList();

                    foreach (var item in instances)
                    {
                        // Protection info is stored on the family, which is reached through the
                        // instance's type.
                        var mirrored = Document.GetElement(item.GetTypeId()) as FamilySymbol;
                        if (mirrored?.Family == null)
                            continue;

                        var info = ProtectedElementExtensibleStorageHelper.GetFamilyProtectionInfo(mirrored.Family);

                        // The family counts as protected only when its stored mirror setting
                        // refers to the family's own id.
                        var isMirrored = info?.MirrorProtectionSetting != null
                                         && info.MirrorProtectionSetting.ElementId ==
                                         mirrored.Family.Id.GetIdValue();

                        var passMirroredRules = MirrorProtectionRuleEvaluation(item, orderedRules);

                        // An instance is listed if either its family is protected or any user rule
                        // passes for it. The helper returns the same collection it was given.
                        if (isMirrored || passMirroredRules)
                            collection = PrepareTreeForMirroredProtectedFamilyInstances(parent, item, collection);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => methodToTrack);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - GetMirroredFamilyInstances",
                    () => methodToTrack);
            }

            return collection;
        }

        /// <summary>
        /// Returns true at the first rule that passes. It returns false when the document is null,
        /// the list is null or empty, or no rule passes. The evaluation context is built once per
        /// instance and shared by all the rules.
        /// </summary>
        private bool MirrorProtectionRuleEvaluation(Element mirroredFamilyInstanceElement, List<IOrderableRule> orderedRulesList)
        {
            bool passedMirroredRule = false;
            if (Document == null)
                return passedMirroredRule;
            if (orderedRulesList != null && orderedRulesList.Any())
            {
                var mirrorProtectionContext = ConditionEvaluationContext.PrepareFor_MirrorFamilyProtectionEvaluation(mirroredFamilyInstanceElement, Document);
                var mirrorProtectionFeatureConditionSet = FeatureConditionSet.GetFeatureSetFor(NestedConditionFeatureSetTypes.MirrorProtection, false, 1);
                foreach (var rule in orderedRulesList)
                {
                    if (rule?.DoesPass(mirrorProtectionContext, mirrorProtectionFeatureConditionSet) == true)
                    {
                        passedMirroredRule = true;
                        break;
                    }
                }
            }
            return passedMirroredRule;

        }

        /// <summary>
        /// Places a mirrored instance under the group for its category. The caption comes from
        /// RelatedElementInfo, and IsRename is left unset, so this leaf cannot be renamed.
        /// </summary>
        private ObservableCollection<IGenericHierarchyBaseData> PrepareTreeForMirroredProtectedFamilyInstances(IGenericHierarchyBaseData parent, FamilyInstance familyInstanceMirrorItem, ObservableCollection<IGenericHierarchyBaseData> collection)
        {
            var categoryGroup = GetOrCreateCategoryGroup(parent,
                (long)(BuiltInCategory)familyInstanceMirrorItem.Category.Id.GetIdValue(),
                collection);

            if (categoryGroup != null)
            {
                var mirrorInstance = familyInstanceMirrorItem as Element;

                var mirroredFamilyInstance = RelatedElementInfo.Create(Document, mirrorInstance);

                var mirroredFamilyInstanceData = new ProjectGlanceData
                {
                    Caption = mirroredFamilyInstance.DataCaption,
                    Parent = parent,
                    GlanceElementId = mirrorInstance?.Id?.GetIdValue(),
                    GlanceDataType = ProjectGlanceDataType.MirroredFamilyInstances
                };

                PrepareHierarchyBaseData(mirroredFamilyInstanceData, categoryGroup);
            }

            return collection;
        }

        private ObservableCollection<IGenericHierarchyBaseData> GetDuplicateFamilies(IGenericHierarchyBaseData parent)
        {
            var methodToTrack = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - GetDuplicateFamilies",
                () => methodToTrack);

            var collection = new ObservableCollection<IGenericHierarchyBaseData>();

            try
            {
                // Every family is tested against the full family list, which is copied once and
                // passed to each check.
                var families = ElementStore.GetAllFamilies(Document);
                var allFamiliesFromDoc = new List<Family>(families);

                foreach (var item in families)
                {
                    // Only families that resolve to an original and are mapping-compatible with it
                    // are listed, grouped by family category.
                    if (IsAutoIncrementedFamilyToAnOrigianlOne(Document, item, allFamiliesFromDoc) == true)
                    {
                        if (item.FamilyCategory == null)
                            continue;

                        var category = (BuiltInCategory)item?.FamilyCategory?.Id?.GetIdValue();
                        var categoryGroup = GetOrCreateCategoryGroup(parent, (long)category, collection);

                        if (categoryGroup == null)
                            continue;

                        var duplicateFamily = new ProjectGlanceData
                        {
                            Caption = item.Name,
                            Parent = parent,
                            GlanceElementId = item?.Id?.GetIdValue(),
                            GlanceDataType = ProjectGlanceDataType.DuplicateFamilies,
                            IsRename = true
                        };
                        var duplicateFamilyData = duplicateFamily as ProjectGlanceData;
                        PrepareHierarchyBaseData(duplicateFamilyData, categoryGroup);
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => methodToTrack);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - GetDuplicateFamilies",
                    () => methodToTrack);
            }

            return collection;
        }

        /// <summary>
        /// Asks a helper for the original family that this family's name may derive from. It
        /// returns true only when that original exists in the document and the two wrapped families
        /// are mapping-compatible.
        /// </summary>
        private bool IsAutoIncrementedFamilyToAnOrigianlOne(Document document,
            Family family, List<Family> allFamilies)
        {
            var name = family.Name;
            PropertyIdentifierWithItemElementId pi =
                SoapExternalFamiliesGroupItem.GetPIwIDForOriginalFamilyForPotentiallyRenumberedFamily(document, name,
                    allFamilies);
            if (pi != null)
            {
                Family originalFamily = null;

                if (pi != null)
                {
                    // A null ItemElementId becomes -1. That resolves to no family, so the method
                    // returns false.
                    originalFamily = document.GetElement(new ElementId(pi.ItemElementId ?? -1L)) as Family;
                }

                if (originalFamily != null)
                {
                    var thisFamilyWrapper = new RevitFamilyWrapper(document, family);
                    var originalFWrapper = new RevitFamilyWrapper(document, originalFamily);
                    return thisFamilyWrapper?.IsMappingCompatible(originalFWrapper, family, originalFamily) == true;
                }
            }
            return false;
        }

        private ObservableCollection<IGenericHierarchyBaseData> GetProtectedElementUnpinned(IGenericHierarchyBaseData parent)
        {
            var methodToTrack = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - GetProtectedElementUnpinned",
                () => methodToTrack);

            var collection = new ObservableCollection<IGenericHierarchyBaseData>();
            try
            {
                // Selects every element that carries protected-pin info but is currently unpinned.
                // The elements are grouped by category and listed without rename.
                var allStoredElements = ElementStore.GetAllElements(Document)?.Where(x => x != null &&
                    PinExtensibleStorageHelper.GetEntityOfProtectedPinInfo(x) != null
                    && !x.Pinned);

                if (allStoredElements?.Any() == true)
                {
                    foreach (var item in allStoredElements)
                    {
                        var category = (BuiltInCategory)item?.Category?.Id?.GetIdValue();
                        var categoryGroup = GetOrCreateCategoryGroup(parent, (long)category, collection);
                        if (categoryGroup == null)
                            continue;

                        var unPinnedInstance = RelatedElementInfo.Create(Document, item);
                        var unPinnedInstanceData = new ProjectGlanceData
                        {
                            Caption = unPinnedInstance.DataCaption,
                            Parent = parent,
                            GlanceElementId = item?.Id?.GetIdValue(),
                            GlanceDataType = ProjectGlanceDataType.ProtectedElementsUnpinned
                        };

                        PrepareHierarchyBaseData(unPinnedInstanceData, categoryGroup);
                    }

                }

            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => methodToTrack);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - GetProtectedElementUnpinned", () => methodToTrack);
            }

            return collection;
        }

        /// <summary>
        /// Lists current worksets that are not in the project's configured workset set. It runs
        /// only for workshared documents that store a set GUID; otherwise it returns null and the
        /// section count is 0.
        /// </summary>
        private ObservableCollection<IGenericHierarchyBaseData> GetNonStandardWorksets(IGenericHierarchyBaseData parent)
        {
            var methodToTrack = OperationTracker.NewEntry();

            DiagnosticLogging.Instance.LogIfEnabled(() => "Entering - GetNonStandardWorksets",
                () => methodToTrack);

            ObservableCollection<IGenericHierarchyBaseData> collection = null;
            try
            {
                if (Document?.IsWorkshared == true)
                {
                    var worksetManagerInfo = WorksetManagerExtensibleStorageHelper.GetWorksetManagerInfo(Document);
                    if (!string.IsNullOrWhiteSpace(worksetManagerInfo?.SetGuid))
                    {
                        // The set is looked up in the cached settings copied into LocalBasicData
                        // by an ordinal GUID match. If no set matches, projectSetInfo is null and
                        // every workset is listed.
                        var projectSetInfo = LocalBasicData.PrimaryWorkspace.WorkspaceSettings.WorksetManagerSetting.SetsSettings
                            .Where(x => string.Equals(x.SetGuid, worksetManagerInfo.SetGuid)).FirstOrDefault();

                        collection = new ObservableCollection<IGenericHierarchyBaseData>();
                        foreach (var item in WorksetManagerHelper.GetCurrentProjectWorksets(Document))
                        {
                            // Names are compared ignoring case. If the set holds "Shared Levels"
                            // and the project has "shared levels" and "Workset1", only Workset1 is
                            // listed.
                            var matchedWorkset = projectSetInfo?.Worksets?.Where(x => string.Equals(x.WorksetName, item.Name, StringComparison.OrdinalIgnoreCase))
                            .FirstOrDefault();

                            if (matchedWorkset == null)
                            {
                                // Workset leaves carry no element id, so rename is disabled for
                                // them and show-in-project explicitly excludes them.
                                var worksetItem = new ProjectGlanceData
                                {
                                    Caption = item.Name,
                                    Parent = parent,
                                    GlanceDataType = ProjectGlanceDataType.NonStandardWorkset
                                };
                                collection.Add(worksetItem);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Unhandled Error: " + ex.AllDetails(), () => methodToTrack);
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                DiagnosticLogging.Instance.LogIfEnabled(() => "Exiting - GetNonStandardWorksets", () => methodToTrack);
            }
            return collection;
        }

        private ObservableCollection<IGenericHierarchyBaseData> GetMissingLinkedFiles(IGenericHierarchyBaseData rootParent)
        {
            // Unlike the other builders, this method has no try/catch, so an exception here
            // propagates out of the scan.
            ObservableCollection<IGenericHierarchyBaseData> missingLinkedFileCollection = null;
            missingLinkedFileCollection = new ObservableCollection<IGenericHierarchyBaseData>();
            // The local functions attach items to whichever group was last assigned here. Each
            // GetOrCreateCategoryGroup call must therefore come before its AddMissingData call.
            ProjectGlanceData parentCategoryGroup = null;

            //Get Missing Revit Link
            var revitLinkTypes = ElementStore.GetRevitLinks(Document)?.Where(x =>
                x.GetLinkedFileStatus() == LinkedFileStatus.NotFound
                || x.GetLinkedFileStatus() == LinkedFileStatus.Unloaded
                || x.GetLinkedFileStatus() == LinkedFileStatus.LocallyUnloaded);

            //Get Missing IFC Link
            if (revitLinkTypes?.Any() == true)
            {
                // Links are split by name. For example, "Site.rvt" goes to Revit Links (id 1) and
                // "Survey.ifc" goes to IFC (id 2). A link whose name contains neither is not
                // listed.
                var revitLinks = revitLinkTypes.Where(x => x.Name.Contains(".rvt"));
                if (revitLinks?.Any() == true)
                {
                    parentCategoryGroup = GetOrCreateCategoryGroup(rootParent, 1, missingLinkedFileCollection);

                    AddMissingData(revitLinks);
                }

                var ifcProjectLinks = revitLinkTypes.Where(x => x.Name.Contains(".ifc"));
                if (ifcProjectLinks?.Any() == true)
                {
                    parentCategoryGroup = GetOrCreateCategoryGroup(rootParent, 2, missingLinkedFileCollection);

                    AddMissingData(ifcProjectLinks);
                }
            }

            //Get all CAD Links
            var cadLinksTypes = ElementStore.GetAllCADLinkTypes(Document)?.Where(x =>

                x is not null && x.IsExternalFileReference() && x.GetExternalFileReference() is not null
                );
            if (cadLinksTypes?.Any() == true)
            {
                var missingCADLinks = cadLinksTypes.Where(x =>
                 x.GetExternalFileReference().GetLinkedFileStatus() == LinkedFileStatus.NotFound
                 || x.GetExternalFileReference().GetLinkedFileStatus() == LinkedFileStatus.Unloaded ||
                 (int)x.GetExternalFileReference().GetLinkedFileStatus() == -1
                 );

                //Get Missing CAD Links
                if (missingCADLinks?.Any() == true)
                {
                    // Both helpers receive the same missing set and split it by reference type:
                    // CAD links go to id 3 and DWF markups to id 4.
                    AddCADFormats(missingCADLinks);

                    //Get Missing DWF Markups
                    AddDWFFormats(missingCADLinks);
                }
            }

            //Get Missing Point Clouds
            var pointCloudTypes = ElementStore.GetPointClouds(Document);
            if (pointCloudTypes?.Any() == true)
            {
                // Point cloud types that are not found or unloaded are listed under Point Clouds
                // (id 5).
                var missingPointClouds = pointCloudTypes.Where(x =>
                     x.FoundStatus == PointCloudFoundStatus.NotFound ||
                     x.FoundStatus == PointCloudFoundStatus.Unloaded);

                if (missingPointClouds?.Any() == true)
                {
                    parentCategoryGroup = GetOrCreateCategoryGroup(rootParent, 5, missingLinkedFileCollection);

                    AddMissingData(missingPointClouds);
                }
            }

            //Get Missing Images
            var missingImageTypes = ElementStore.GetAllRasterImages(Document)?.Where(x =>
                x.Status == ImageTypeStatus.NotFound ||
                x.Status == ImageTypeStatus.Unloaded ||
                x.Status == ImageTypeStatus.BadPath);

            if (missingImageTypes?.Any() == true)
            {
                //Get Missing Raster Image
                var missingRasterImage = missingImageTypes?.Where(x =>
                    string.Equals(x.FamilyName, "Raster image"));

                if (missingRasterImage?.Any() == true)
                {
                    parentCategoryGroup = GetOrCreateCategoryGroup(rootParent, 8, missingLinkedFileCollection);

                    AddMissingData(missingRasterImage);
                }

                //Get Missing PDF Image
                var missingPdfImage = missingImageTypes?.Where(x =>
                    string.Equals(x.FamilyName, "PDF image"));

                if (missingPdfImage?.Any() == true)
                {
                    parentCategoryGroup = GetOrCreateCategoryGroup(rootParent, 7, missingLinkedFileCollection);

                    AddMissingData(missingPdfImage);
                }
            }

            // Adds each type as a leaf captioned with its name under the current
            // parentCategoryGroup. PrepareHierarchyBaseData then refreshes that group's "label
            // (count)" caption.
            void AddMissingData(IEnumerable<ElementType> elementTypes)
            {
                foreach (var item in elementTypes)
                {
                    var elementType = new ProjectGlanceData
                    {
                        Caption = item.Name,
                        Parent = parentCategoryGroup,
                        GlanceDataType = ProjectGlanceDataType.MissingLinkedFile
                    };

                    PrepareHierarchyBaseData(elementType, parentCategoryGroup);
                }
            }

            // Keeps only CAD-link references, assigns the CAD Formats group, and then adds them.
            void AddCADFormats(IEnumerable<CADLinkType> cadFormats)
            {
                var missingCADLinks = cadFormats.Where(x =>
                             x.GetExternalFileReference().ExternalFileReferenceType ==
                             ExternalFileReferenceType.CADLink);


                if (missingCADLinks?.Any() == true)
                {
                    parentCategoryGroup = GetOrCreateCategoryGroup(rootParent, 3, missingLinkedFileCollection);

                    AddMissingData(missingCADLinks);
                }
            }

            // Keeps only DWF markup references, assigns the DWF Markups group, and then adds them.
            void AddDWFFormats(IEnumerable<CADLinkType> dwfMarkups)
            {
                var missingDwfMarkups = dwfMarkups.Where(x =>
                     x.GetExternalFileReference().ExternalFileReferenceType ==
                     ExternalFileReferenceType.DWFMarkup);
                if (missingDwfMarkups?.Any() == true)
                {
                    parentCategoryGroup = GetOrCreateCategoryGroup(rootParent, 4, missingLinkedFileCollection);

                    AddMissingData(missingDwfMarkups);
                }
            }

            // Returns the file-kind groups. Their count becomes the number in the missing-files
            // section label.
            return missingLinkedFileCollection;
        }
    }
}
