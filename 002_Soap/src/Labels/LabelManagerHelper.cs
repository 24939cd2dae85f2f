/*
 * Keeps one process-wide cache of the project's label categories and labels, fetched through
 * MelreNixAppHelper, and works on that cache. Loading is deferred:
 * ResetAndInitializeLazyAllProjectLabelCategories installs a Lazy that wraps a cached task, and
 * the first read of AllProjectLabelCategories starts LoadAllProjectLabelCategoriesAsync and blocks
 * until it finishes. The load fills in colours, colour overrides and shared-parameter details. The
 * _loading and _loaded flags stop a reset while a load runs and stop the Lazy from being replaced
 * once loaded. Other methods use the cache to diff a project's tags, read label values from Revit
 * shared parameters, create labels through a dialog and publish change events.
 */
using Soap.Mapping;
using Soap.Models;
using Soap.Events.Labels;
using Soap.Prism.Events;
using Soap.Labels.UI.CreateNewLabel;
using Soap.Revit.Applications;
using Soap.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.ComponentModel;
using Autodesk.Revit.DB;
using System.Windows.Documents;
using System.Net.NetworkInformation;
using Microsoft.VisualBasic;
using Soap.SessionCaching;
using Color = System.Windows.Media.Color;
namespace Soap.Labels
{
    /// <summary>
    /// Singleton label manager
    /// </summary>
    public class LabelManagerHelper : IDisposable
    {
        #region Fields
        /// <summary>
        /// Created on first read of Instance and cleared by Reset or Dispose, after which the next
        /// read builds a fresh helper with a new VersionGuid.
        /// </summary>
        private static LabelManagerHelper _instance;
        /// <summary>
        /// Set when a load finishes without throwing. While true,
        /// InitializeLazyAllProjectLabelCategories keeps the existing Lazy. Only
        /// ResetAndInitializeLazyAllProjectLabelCategories clears it.
        /// </summary>
        private bool _loaded = false;
        /// <summary>
        /// True only while LoadAllProjectLabelCategoriesAsync runs; both initialise methods return
        /// early while it is set, so a running load is never replaced by them.
        /// </summary>
        private bool _loading = false;

        /// <summary>
        /// Cached load task, so repeated reads of LoadAllProjectLabelCategoriesTask share one
        /// request until ResetLoadAllProjectLabelCategoriesTask clears it.
        /// </summary>
        private Task<List<LabelCategory>> _loadAllProjectLabelCategoriesTask;
        /// <summary>
        /// Deep copies built on first read of AllProjectLabelCategoriesCopy, kept apart from the
        /// live categories so edits to the copies do not touch them.
        /// </summary>
        private List<LabelCategory> _allProjectLabelCategoriesCopy;
        /// <summary>
        /// Null until one of the initialise methods runs. Its Value is the shared load task, so
        /// creating the Lazy does not start any loading.
        /// </summary>
        public Lazy<Task<List<LabelCategory>>> LazyAllProjectLabelCategories;

        #endregion Fields

        #region Properties
        public static LabelManagerHelper Instance
        {
            get
            {
                // Check-then-create with no lock, so the instance is expected to be first read
                // from one thread.
                if (_instance == null)
                {
                    _instance = new LabelManagerHelper();
                    _instance.VersionGuid = Guid.NewGuid().ToString();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Starts LoadAllProjectLabelCategoriesAsync on the first read and hands back the same task
        /// on later reads until the field is reset.
        /// </summary>
        public Task<List<LabelCategory>> LoadAllProjectLabelCategoriesTask
        {
            get
            {
                if (_loadAllProjectLabelCategoriesTask == null)
                {
                    _loadAllProjectLabelCategoriesTask = LoadAllProjectLabelCategoriesAsync();
                }
                return _loadAllProjectLabelCategoriesTask;
            }
        }

        public List<LabelCategory> AllProjectLabelCategories
        {
            get
            {
                // Reading Value starts the load if the Lazy has not run yet, and .Result blocks
                // the caller until the load finishes. A load that failed returns null and falls
                // through to an empty list.
                var result = LazyAllProjectLabelCategories?.Value?.Result;
                if (result != null)
                {
                    return result;
                }
                else
                    return new List<LabelCategory>();
            }
        }

        public List<LabelCategory> AllProjectLabelCategoriesCopy
        {
            get
            {
                // Built once from AllProjectLabelCategories, which may start and wait for the
                // load. A reset of the live list does not rebuild this copy unless the setter is
                // given null.
                if (_allProjectLabelCategoriesCopy == null)
                {
                    _allProjectLabelCategoriesCopy = new List<LabelCategory>();
                    foreach (var category in AllProjectLabelCategories)
                    {
                        _allProjectLabelCategoriesCopy.Add(category.DeepCopy());
                    }
                }
                return _allProjectLabelCategoriesCopy;
            }
            set
            {
                _allProjectLabelCategoriesCopy = value;
            }
        }

        /// <summary>
        /// Set to a new Guid when the instance is created and again on every
        /// ResetAndInitializeLazyAllProjectLabelCategories, so a changed value shows the cache was
        /// rebuilt.
        /// </summary>
        public string VersionGuid { get; set; }


        private IEventAggregator EventAggregator => SoapApplication.EventAggregator;
        #endregion Properties
         #region Events

        /// <summary>
        /// Raised only from ResetAndInitializeLazyAllProjectLabelCategories, after the new Lazy and
        /// VersionGuid are in place.
        /// </summary>
        public event EventHandler LabelsChanged;

        #endregion Events
        #region Methods
        public void ResetLoadAllProjectLabelCategoriesTask(bool forceReset = false)
        {
            // Without forceReset, a task that is still running is kept, so a request in progress
            // is not dropped and restarted.
            if (forceReset || _loadAllProjectLabelCategoriesTask?.IsCompleted == true)
            {
                _loadAllProjectLabelCategoriesTask = null;
            }
        }

        public void InitializeLazyAllProjectLabelCategories()
        {
            if (_loading)
            {
                return;
            }
            // Once a load has succeeded the existing Lazy stays, so repeated calls do not trigger
            // another fetch.
            if (!_loaded)
            {
                LazyAllProjectLabelCategories = new Lazy<Task<List<LabelCategory>>>(() => LoadAllProjectLabelCategoriesTask);
            }
        }

        public void ResetAndInitializeLazyAllProjectLabelCategories()
        {
            if (_loading)
            {
                return;
            }
            // Order matters: _loaded must be false and the task forced to null before
            // InitializeLazyAllProjectLabelCategories runs. Otherwise it would keep the old Lazy
            // or wrap the finished task again.
            LazyAllProjectLabelCategories = null;
            _loaded = false;
            ResetLoadAllProjectLabelCategoriesTask(true);
            InitializeLazyAllProjectLabelCategories();
            VersionGuid = Guid.NewGuid().ToString();
            // Listeners get the event before any new data is fetched; the fetch starts on their
            // first read of AllProjectLabelCategories.
            RaiseLabelsChanged();
        }
        #region Helpers

        /// <summary>
        /// Takes the red, green and blue bytes from bits 16–23, 8–15 and 0–7. For example, 0x336699
        /// gives red 51, green 102 and blue 153. Any higher bits are ignored.
        /// </summary>
        private SolidColorBrush GetMediaColorFromLong(long colorValue)
        {
            var red = (byte)((colorValue >> 16) & 0xFF);
            var green = (byte)((colorValue >> 8) & 0xFF);
            var blue = (byte)(colorValue & 0xFF);
            return new SolidColorBrush(Color.FromRgb(red, green, blue));
        }

        #endregion Helpers

        #endregion Methods

        #region Event Handlers
        private void RaiseLabelsChanged()
        {
            LabelsChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion Event Handlers

        public async Task<List<LabelCategory>> LoadAllProjectLabelCategoriesAsync()
        {
            List<LabelCategory> result = null;
            try
            {
                // Cleared in the finally block, so a failed load cannot leave the helper stuck
                // refusing resets.
                _loading = true;
            
                // This call blocks the thread until the shared parameter list arrives, unlike the
                // awaited label request that follows.
                var allSharedParameterList = MelreNixAppHelper.Instance
                    .GetLinkableCloudSharedParametersForCategoryAsync()
                    .ConfigureAwait(false).GetAwaiter().GetResult();
                var labels = await MelreNixAppHelper.Instance.GetFullLabelSetAsync(LabelType.Project.ToString())
                    .ConfigureAwait(false);
                if (labels != null && labels.Any())
                {
                    // The sort puts non-default categories first, then orders by name, but it only
                    // sets the order in which items are processed. The returned list keeps the
                    // order the service gave.
                    foreach (var labelCategory in labels.OrderBy(x => x.IsDefaultCategory).ThenBy(x => x.Name).ToList())
                    {

                        if (!string.IsNullOrEmpty(labelCategory.SharedParameterGuid))
                        {
                            labelCategory.IsSharedParameter = true;
                            // Matches the category's SharedParameterGuid against each shared
                            // parameter's GuardianParameterGuid. If nothing matches, the category
                            // keeps IsSharedParameter set but has no SharedParameter.
                            var parameterDefinition = allSharedParameterList?.Where(x => x?.ParameterDetails?.GuardianParameterDefinition?.GuardianParameterGuid == labelCategory.SharedParameterGuid).Select(x => x.ParameterDetails.GuardianParameterDefinition).FirstOrDefault();
                            if (parameterDefinition is not null)
                            {
                                labelCategory.SharedParameter=parameterDefinition;
                                int charOffsetFromEnd = 4;
                                labelCategory.SharedParameter= labelCategory.SharedParameter;
                                // Shortens a GUID longer than 4 characters to "..." plus its last
                                // 4, so "a1b2c3d4" becomes "...c3d4". Shorter or blank values are
                                // copied unchanged.
                                labelCategory.SharedParameter.GuardianParameterGuidShort = !string.IsNullOrEmpty(labelCategory.SharedParameter.GuardianParameterGuid) && !string.IsNullOrWhiteSpace(labelCategory.SharedParameter.GuardianParameterGuid) && labelCategory.SharedParameter.GuardianParameterGuid.Length > charOffsetFromEnd ? "..." + labelCategory.SharedParameter.GuardianParameterGuid?.Substring(Math.Max(0, labelCategory.SharedParameter.GuardianParameterGuid.Length - 4)) : labelCategory.SharedParameter.GuardianParameterGuid;

                            }
                        }
                        // A missing IncludeNullValue is treated as false from here on.
                        labelCategory.IncludeNullValue = labelCategory.IncludeNullValue ?? false;
                        if (labelCategory.Labels != null && labelCategory.Labels.Any())
                        {
                            foreach (var label in labelCategory.Labels)
                            {
                                if (label != null)
                                {
                                    if (label.Color == null)
                                    {
                                        label.IsColorOverridden = false;
                                    }
                                    // A label counts as overridden only when it has its own colour
                                    // that differs from the category's. This check runs before the
                                    // next step copies the category colour into colourless labels.
                                    if (label.Color != null && label.Color != labelCategory.Color)
                                    {
                                        label.IsColorOverridden = true;
                                    }
                                    else
                                    {
                                        label.IsColorOverridden = false;
                                    }

                                    if (label.Color == null)
                                    {
                                        label.Color = labelCategory.Color;
                                    }
                                    // Whitespace-only names are stored as null, so later name
                                    // comparisons see no name rather than blanks.
                                    if (string.IsNullOrEmpty(label?.Name) || string.IsNullOrWhiteSpace(label?.Name))
                                    {
                                        label.Name = null;
                                    }

                                    // ConvertFromString throws if the colour string is invalid or
                                    // both colours are null. Such a label gets no colour set and
                                    // the load goes on with the remaining labels.
                                    try
                                    {
                                        label.LabelColorSet
                                            = GetLabelColorSet((Color)ColorConverter.ConvertFromString(
                                                string.IsNullOrEmpty(label?.Color) ? labelCategory.Color : label?.Color));
                                    }
                                    catch (Exception colorEx)
                                    {
                                        DiagnosticLogging.Instance.LogException(colorEx);
                                    }

                                    // Links each label back to its category, both by Guid and by
                                    // object reference.
                                    label.LabelCategoryGuid = labelCategory.Guid;
                                    label.LabelCategory = labelCategory;
                                }
                            }
                        }


                    }
                }
               
                result = labels?.ToList();
                // Reached only when no step above threw; on an exception, _loaded stays false and
                // null is returned after logging.
                _loaded = true;
                return result;
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
            finally
            {
                _loading = false;
            }
            return result;
        }
        public static void Reset()
        {
            // Only drops the static reference; the old object and its cache remain for anyone who
            // still holds it.
            _instance = null;
        }

        public void ResetInstance()
        {
            // Reading AllProjectLabelCategories can start a load and wait for it. The copy getter
            // builds its deep copies first if none exist, then clears them.
            AllProjectLabelCategories?.Clear();
            AllProjectLabelCategoriesCopy?.Clear();
        }

        /// <summary>
        /// Compares the wanted categories with the project's current tags and sends one add/remove
        /// request holding only the differences. Any exception is logged, not passed on.
        /// </summary>
        public async Task SaveSharedParameterProjectLabelsAsync(string projectGuid, List<LabelCategory> labelCategories)
        {
            try
            {
                // A blank projectGuid, or a project the session cache cannot find, ends the method
                // without sending any request.
                if (!string.IsNullOrWhiteSpace(projectGuid))
                {
                    RequestOptionsAddOrRemoveLabelToProjectOrGroup labelsToAdd =
                        new RequestOptionsAddOrRemoveLabelToProjectOrGroup();
                    labelsToAdd.ProjectGuid = projectGuid;
                    labelsToAdd.Username = SoapApplication.LicenseInfo.UserName;
                   var  existingProjectInfo =
                        await SessionLightCache.Instance.GetProjectInfoAsync(projectGuid, false, "SaveProjectTagValuesAsync")
                        .ConfigureAwait(false);
                    if (existingProjectInfo != null)
                    {
                        if (labelCategories?.Any() == true)
                        {
                            if (existingProjectInfo.Tags == null)
                            {
                                labelsToAdd.AddedTagValues = labelCategories;
                            }
                            else
                            {
                                labelsToAdd.AddedTagValues = new List<LabelCategory>();
                                labelsToAdd.RemovedTagValues = new List<LabelCategory>();
                                foreach (var tag in labelCategories)
                                {
                                    // Existing tags are matched by CategoryGuid against the wanted
                                    // category's Guid. If no tag matches, the whole wanted
                                    // category is queued as added.
                                    var existingTag = existingProjectInfo.Tags.FirstOrDefault(x => string.Equals(x.CategoryGuid, tag.Guid));
                                    if (existingTag != null)
                                    {
                                        if (tag?.Labels!=null)
                                        {
                                            var addedTag = new LabelCategory()
                                            {
                                                CompanyGuid = tag.CompanyGuid,
                                                Name = tag.Name,
                                                SharedParameterGuid = tag.SharedParameterGuid,
                                                Guid = tag.Guid,
                                                Labels = new List<Label>()
                                            };
                                            foreach (var label in tag.Labels)
                                            {
                                                // Labels are compared by name only. For example, if
                                                // the existing tag holds {A, B} and the wanted
                                                // category holds {B, C}, C is queued for adding here
                                                // and A for removal below.
                                                if (!existingTag.Labels.Any(x => string.Equals(x.LabelName, label.Name)))
                                                {
                                                    addedTag.Labels.Add(label);
                                                }
                                            }

                                            if (addedTag.Labels.Any())
                                            {
                                                labelsToAdd.AddedTagValues.Add(addedTag);
                                            }
                                        }
                                        // If the wanted category has no label list, every existing
                                        // label in that tag is queued for removal.
                                        List<AppliedLabels> removedLabels = existingTag.Labels.Where(x=>tag.Labels==null || !tag.Labels.Any(y=>string.Equals(y.Name,x.LabelName))
                                            ).ToList();
                                        if (removedLabels != null && removedLabels.Any())
                                        {
                                            var removedTag = new LabelCategory()
                                            {
                                                CompanyGuid = tag.CompanyGuid,
                                                Name = tag.Name,
                                                SharedParameterGuid = tag.SharedParameterGuid,
                                                Guid = tag.Guid,
                                                Labels = new List<Label>()
                                            };
                                            foreach (var label in removedLabels)
                                            {
                                                
                                                    // Removed labels are rebuilt from the applied
                                                    // label's name and Guid, because the wanted category
                                                    // no longer carries them.
                                                    removedTag.Labels.Add(new Label(){Name = label.LabelName,Guid = label.LabelGuid});
                                                
                                            }
                                            labelsToAdd.RemovedTagValues.Add(removedTag);
                                        }
                                    }
                                    else
                                    {
                                        labelsToAdd.AddedTagValues.Add(tag);
                                    }

                                    
                                }
                            }
                        }
                        else
                        {
                            // With no wanted categories, every category on the project is queued
                            // for removal by Guid. The label list starts empty and looping over
                            // that same empty list adds nothing, so each removal carries no
                            // labels.
                            if (existingProjectInfo?.Tags?.Any() == true)
                            {
                                labelsToAdd.RemovedTagValues = new List<LabelCategory>();
                                foreach (var tag in existingProjectInfo.Tags)
                                {
                                    var categoryToRemove = new LabelCategory();
                                    categoryToRemove.Guid = tag.CategoryGuid;
                                    categoryToRemove.Labels = new List<Label>();
                                    foreach (var label in categoryToRemove.Labels)
                                    {
                                        categoryToRemove.Labels.Add(label); 
                                    }
                                    labelsToAdd.RemovedTagValues.Add(categoryToRemove);
                                }
                            }
                        }
                        // A request is sent only when at least one addition or removal was found.
                        if (labelsToAdd?.AddedTagValues.Any() == true ||
                            labelsToAdd?.RemovedTagValues.Any() == true)
                        {
                            if (await MelreNixAppHelper.Instance
                                .AddOrRemoveLabelToMultipleProjectOrGroupAsync(
                                    new List<RequestOptionsAddOrRemoveLabelToProjectOrGroup>()
                                    {
                                        labelsToAdd
                                    }).ConfigureAwait(false) == true)
                            {
                                // After a successful save the label cache is reset, so the next
                                // read fetches the new state. The project's tags are then
                                // refreshed from the server onto the object returned by the
                                // session cache.
                                ResetAndInitializeLazyAllProjectLabelCategories();
                                var returnedUpdated = await MelreNixAppHelper.Instance
                                    .GetProjectInfoByCookieAsync(existingProjectInfo?.ProjectCookieGuid)
                                    .ConfigureAwait(false);
                                if (returnedUpdated != null && returnedUpdated.Tags != null)
                                {
                                    existingProjectInfo.Tags = returnedUpdated.Tags;
                                }

                            }
                        }

                      



                    }
                }

            }
            catch (Exception e)
            {
                DiagnosticLogging.Instance.LogException(e);
            }
        }
        public List<LabelCategory> GetProjectInformationLabels(Document document)
        {
            List<LabelCategory> categories = null;
            // Returns null when the document or its project information has no parameters, and an
            // empty list when none of them match a category.
            if (document?.ProjectInformation?.Parameters?.Size > 0)
            {
                categories = new List<LabelCategory>();
                foreach (Parameter parameter in document.ProjectInformation.Parameters)
                {
                    if (parameter.IsShared)
                    {
                        string sharedParameterGuid = parameter.GUID.ToString();
                        // Reading AllProjectLabelCategories can block until the label load
                        // finishes. Parameters are matched to categories by their shared parameter
                        // GUID.
                        var tag = AllProjectLabelCategories
                            ?.FirstOrDefault(x => string.Equals(x.SharedParameterGuid, sharedParameterGuid));
                        
                        if (tag != null)
                        {
                            // Only categories with sync explicitly enabled are read; false or null
                            // skips the parameter.
                            if (tag.IsSyncEnabled == true)
                            {
                                
                                var category = new LabelCategory();
                                category.Name = tag.Name;
                                category.SharedParameterGuid = sharedParameterGuid;
                                category.Guid = tag.Guid;
                                var paramValue = RevitUtils.GetElementParameterValue(parameter)
                                    ?.ToString();
                                category.Labels = new List<Label>();
                                // The value is split on commas, and duplicates are removed before
                                // trimming. So "Red,Blue,Red" gives Red and Blue, but "A, A" gives
                                // two labels named A.
                                var splitted = paramValue?.Split(',').Distinct();
                                if (splitted != null && splitted.Any())
                                {
                                    foreach (var txt in splitted)
                                    {

                                        var newLabel = new Label();
                                        // Each parsed label gets a new random Guid, so it does not
                                        // carry the Guid of a stored label with the same name.
                                        newLabel.Guid = Guid.NewGuid().ToString();
                                        // Reads Color from the category built just above, not from
                                        // the matched tag.
                                        newLabel.Color = category?.Color;
                                        // Empty entries, as in "A,,B", are kept as a label with an
                                        // empty name only when the category's IncludeNullValue is
                                        // true. False or null skips them. Whitespace-only entries
                                        // are not empty here and become empty names after
                                        // trimming.
                                        if (string.IsNullOrEmpty(txt))
                                        {
                                            if (tag != null && tag.IncludeNullValue == false)
                                            {
                                                continue;
                                            }

                                            if (tag.IncludeNullValue==null)
                                            {
                                                continue;
                                            }
                                        }
                                        newLabel.Name =!string.IsNullOrEmpty(txt)?txt?.Trim():string.Empty;
                                        category.Labels.Add(newLabel);
                                    }
                                }

                                categories.Add(category);
                            }
                        }
                    }
                }
            }

            return categories;
        }


        /// <summary>
        /// A static wrapper, so the static AddNewLabel and the load can both build colour sets the
        /// same way.
        /// </summary>
        public static LabelColorSet GetLabelColorSet(Color labelColor)
        {
            return LabelColorSet.Create(labelColor);
        }

        public void PublishLabelCategoryUpdated(LabelCategory updatedCategory, LabelCategoryUpdateType updateType, string updatedBy = null)
        {
            try
            {
                // Nothing is published when the application's aggregator or the category is null.
                // Any exception from publishing is swallowed without logging.
                if (EventAggregator != null && updatedCategory != null)
                {
                    LabelCategoryUpdatedEventArgs eventArgs = new LabelCategoryUpdatedEventArgs(updatedCategory, updateType, updatedBy);
                    EventAggregator.GetEvent<LabelCategoryUpdatedEvent>().Publish(eventArgs);
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void PublishLabelUpdated(Label updatedLabel, LabelCategory parentCategory, LabelUpdateType updateType, string updatedBy = null, int oldCatId =0)
        {
            try
            {
                // Like the category event, this does nothing for a null label or aggregator and
                // swallows exceptions silently. oldCatId is passed through unchanged, with 0 as
                // its default.
                if (EventAggregator != null && updatedLabel != null)
                {
                    LabelUpdatedEventArgs eventArgs = new LabelUpdatedEventArgs(updatedLabel, parentCategory, updateType, updatedBy, oldCatId);
                    EventAggregator.GetEvent<LabelUpdatedEvent>().Publish(eventArgs);
                }
            }
            catch (Exception ex)
            {
            }
        }

        public static (Label oldLabel, Label newLabel) AddNewLabel(string proposedLabelName = null, LabelCategory defaultCategory = null)
        {
            List<string> existingNames = new List<string>();
            // Gathers every label name across all loaded categories and hands the flat list to the
            // dialog's view model. This read can block until the label load finishes.
            List<IEnumerable<string>> categoryNames = LabelManagerHelper.Instance.AllProjectLabelCategories
                ?.Where(x => x.Labels != null && x.Labels.Any()).Select(
                    x => x.Labels.Select(y => y.Name)).ToList();
            foreach (IEnumerable<string> names in categoryNames)
            {
                foreach (string name in names)
                {
                    existingNames.Add(name);
                }
            }
            CreateNewLabelView dialog = new CreateNewLabelView();
            // The dialog lists default categories first and then sorts by name, the opposite of
            // the order used while loading.
            CreateNewLabelViewModel viewModel = new CreateNewLabelViewModel(dialog
                , LabelManagerHelper.Instance.AllProjectLabelCategories?.OrderBy(x => !x.IsDefaultCategory).ThenBy(x => x.Name).ToList()
                , defaultCategory
                , existingNames
                , proposedLabelName);
            dialog.DataContext = viewModel;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Blocks until the modal dialog closes. Anything but an explicit true result returns
            // (null, null) without creating anything.
            bool? dialogResult = dialog.ShowDialog();
            if (dialogResult == true)
            {
                Label newLabel = new Label()
                {
                    Name = viewModel.LabelName.Trim(),
                    Color = viewModel.IsColorOverriden ? viewModel.SelectedColor : null,
                    CreatedByName = SoapApplication.LicenseInfo.UserName,
                    CreatedDate = DateTime.UtcNow,
                    Description = viewModel.LabelDescription?.Trim(),
                    LabelCategoryId = viewModel.SelectedCategory?.Id ?? 0,
                    ModifiedByName = SoapApplication.LicenseInfo.UserName,
                    ModifiedDate = DateTime.UtcNow,
                    UsageCount = 0,
                    IsColorOverridden = viewModel.IsColorOverriden
                };
                // Blocks the calling thread until the service returns. A null result means nothing
                // was created, and the method then returns (null, newLabel).
                Label addedLabel = MelreNixAppHelper.Instance.AddNewLabelAsync(newLabel).ConfigureAwait(false).GetAwaiter().GetResult();
                if (addedLabel != null)
                {
                    // The category is looked up by the selected Id and used below without a null
                    // check, so the selected category must be present in the loaded list.
                    var category = LabelManagerHelper.Instance?.AllProjectLabelCategories?.FirstOrDefault(x => x.Id == newLabel.LabelCategoryId);
                    newLabel.Id = addedLabel.Id;
                    newLabel.Guid = addedLabel.Guid;
                    if (string.IsNullOrEmpty(newLabel.Color))
                    {
                        newLabel.Color = category.Color;
                    }

                    if (!string.IsNullOrEmpty(newLabel.Color))
                    {
                        newLabel.LabelColorSet = GetLabelColorSet((Color)ColorConverter.ConvertFromString(!string.IsNullOrEmpty(newLabel?.Color) ? newLabel?.Color : category.Color));
                    }
                    // The Created event carries the label object returned by the service, not the
                    // local newLabel that is added to the category.
                    LabelManagerHelper.Instance.PublishLabelUpdated(addedLabel, category, LabelUpdateType.Created);
                    if (category.Labels == null)
                    {
                        category.Labels = new List<Label>();
                    }

                    // Guarding by Guid keeps the label from being added twice if the category
                    // already got it some other way. A label collection that is not an ICollection
                    // is replaced by a new list instead of being changed in place.
                    if (!category.Labels.Any(x => x.Guid == newLabel.Guid))
                    {
                        if (category.Labels is ICollection<Label> collection)
                        {
                            collection.Add(newLabel);
                        }
                        else
                        {
                            var newList = category.Labels.ToList();
                            newList.Add(newLabel);
                            category.Labels = newList;
                        }
                    }
                }

                // The first element, named oldLabel, holds the service's returned label, and the
                // second holds the locally built label with the server's Id and Guid copied in.
                return (addedLabel, newLabel);
            }

            return (null,null);
        }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #region IDisposable Support

    private bool disposedValue = false;

    /// <summary>
    /// Disposing clears the static singleton even if this object is no longer the current instance.
    /// disposedValue makes further calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                LabelManagerHelper.Reset();
            }

            disposedValue = true;
        }
    }

    #endregion IDisposable Support
}
}
