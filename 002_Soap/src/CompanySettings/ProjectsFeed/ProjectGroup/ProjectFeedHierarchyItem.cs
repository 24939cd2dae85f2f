/*
 * Wraps one entry of the company project feed as a bindable node for a generic visual hierarchy: a
 * project group, an individual project, or a project inside a group. An item is built either from
 * a ProjectFeedInfo (a group or an individual project) or from a ProjectInfo (a child project).
 * Most computed flags choose their source by trying the individual-project data first and the
 * child-project data second. Each constructor stores its source object before calling
 * PrepareProjectTag, PrepareLabels and PrepareFileSizeTrendToolTipData, because all three read it
 * to build the tag, label and file-size chart data shown in the row. Dependencies link items into
 * a parent and child tree through AddToDependencies and RemoveFromDependencies, which also set
 * Parent on the added item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Soap.Labels;
using Soap.Mapping.ClientModel.Tags;
using Soap.Revit.Applications;
using Soap.Utils;
using Soap.VisualHierarchy;

namespace Soap.CompanySettings.ProjectsFeed.ProjectGroup
{
    /// <summary>
    /// Implements both hierarchy data interfaces, so one object can be a row of its own and an
    /// entry in another item's Dependencies. Change notification comes from NotifyPropertyBase.
    /// Setters compare against the stored value first, so assigning an unchanged value raises no
    /// events.
    /// </summary>
    public class ProjectFeedHierarchyItem : Soap.MVVM.NotifyPropertyBase, Soap.VisualHierarchy.IGenericHierarchyConcreteData, Soap.VisualHierarchy.IGenericHierarchyBaseData
    {
        private bool _isTagAssignPopupOpen;
        /// <summary>Gets or sets open/close the Tooltip popup</summary>
        public bool IsTagAssignPopupOpen
        {
            get => _isTagAssignPopupOpen;
            set
            {
                if (_isTagAssignPopupOpen == value)
                    return;
                _isTagAssignPopupOpen = value;
                RaisePropertyChanged(nameof(this.IsTagAssignPopupOpen));
                RefreshProperty(nameof(this.IsTagAssignPopupOpen));
            }
        }
        /// <summary>
        /// Gets or sets whether the project is allowed, i.e. within overall revit version and project group restrictions
        /// </summary>
        public bool? IsAllowed
        {
            get => m_isAllowed;
            set
            {
                if (m_isAllowed == value)
                    return;
                m_isAllowed = value;
                RaisePropertyChanged(nameof(this.IsAllowed));
            }
        }
        /// <summary>
        /// Starts as false rather than null, so a new item reads as not allowed until someone sets
        /// it. Null is a third state that the setter accepts like any other value.
        /// </summary>
        private bool? m_isAllowed = false;

        private string _caption;
        public string Caption
        {
            get => _caption;
            set
            {
                // Ordinal comparison treats captions that differ only in case as different, so
                // such a change still notifies.
                if (string.Equals(_caption, value, StringComparison.Ordinal))
                    return;
                _caption = value;
                // CaptionSortValue, CaptionWithSuffix and Tooltip all return Caption, so they are
                // announced before Caption itself. Without this, bound sort keys and tooltips
                // would keep the old text.
                RaisePropertyChanged(nameof(this.CaptionSortValue));
                RaisePropertyChanged(nameof(this.CaptionWithSuffix));
                RaisePropertyChanged(nameof(this.Tooltip));
                RaisePropertyChanged(nameof(this.Caption));
            }
        }

        public string CaptionSortValue => this.Caption;

        /// <summary>
        /// Always false, so the hierarchy treats no item of this type as checkable.
        /// </summary>
        public bool IsCheckableItem => false;

        public string CaptionWithSuffix => this.Caption;

        public string Tooltip => this.Caption;

        /// <summary>Gets whether this item has any dependencies, i.e. contains <see cref="Dependencies"/> with any items</summary>
        public bool HasDependencies => this.Dependencies?.Any() == true;

        private ObservableCollection<IGenericHierarchyBaseData> _dependencies;
        /// <summary>Optional dependencies for this group, i.e. other projects or groups that should be opened with this</summary>
        public ObservableCollection<IGenericHierarchyBaseData> Dependencies
        {
            get => _dependencies;
            set
            {
                if (object.Equals(_dependencies, value))
                    return;
                _dependencies = value;
                // HasDependencies is derived from the collection, but it is announced only when
                // the collection reference is replaced. Adding to or removing from the same
                // collection does not raise it here.
                RaisePropertyChanged(nameof(this.HasDependencies));
                RaisePropertyChanged(nameof(this.Dependencies));
            }
        }

        /// <summary>Parent of this item</summary>
        public IGenericHierarchyBaseData Parent
        {
            get => _parent;
            set
            {
                if (object.Equals(_parent, value))
                    return;
                _parent = value;
                RaisePropertyChanged(nameof(this.Parent));
            }
        }
        private IGenericHierarchyBaseData _parent;

        /// <summary>
        /// Concrete means a ProjectInfo is present, which is the child-project case. Feed-level
        /// groups and individual projects are not concrete unless a ProjectInfo is also assigned.
        /// </summary>
        public bool IsConcreteItem => ProjectInfo != null;

        private bool _isLocked;
        /// <summary>Gets or sets whether this project group is locked, i.e. non-modifiable by user</summary>
        public bool IsLocked
        {
            get => _isLocked;
            set
            {
                if (_isLocked == value)
                    return;
                _isLocked = value;
                RaisePropertyChanged(nameof(this.IsLocked));
            }
        }

        /// <summary>
        /// Group and individual project each need both the matching feed type and a non-null
        /// payload object. A feed entry whose type and payload disagree is therefore neither.
        /// </summary>
        public bool IsGroup => (ProjectFeedInfo is { ProjectFeedTypeEnum: MelreNix.Model.ProjectFeedType.ProjectGroup, ProjectGroup: not null });
        public bool IsIndividualProject => (ProjectFeedInfo is { ProjectFeedTypeEnum: MelreNix.Model.ProjectFeedType.IndividualProject, Project: not null });
        /// <summary>
        /// Any item with a ProjectInfo counts as a child project. If both sources were set, the
        /// status flags below would read the individual-project data, because they test that case
        /// first.
        /// </summary>
        public bool IsChildProject => ProjectInfo != null;
        public bool IsIndividualOrChildProject => IsIndividualProject || IsChildProject;
        public bool IsWorksharedModel
        {
            get
            {
                // A null IsWorkshared on the source counts as false. Groups always report false
                // because neither branch applies to them.
                bool isWorkshared = false;
                if (IsIndividualProject)
                {
                    isWorkshared = ProjectFeedInfo.Project.IsWorkshared ?? false;
                }
                else if(IsChildProject)
                {
                    isWorkshared = ProjectInfo.IsWorkshared ?? false;
                }
                return isWorkshared;
            }
        }

        public bool IsCloudModel
        {
            get
            {
                bool isCloudModel = false;
                // Uses the same source order as IsWorksharedModel: the feed project first, then
                // the child project, and false for groups.
                if (IsIndividualProject)
                {
                    isCloudModel = ProjectFeedInfo.Project.IsCloudModel;
                }
                else if(IsChildProject)
                {
                    isCloudModel = ProjectInfo.IsCloudModel;
                }
                return isCloudModel;
            }
        }

        public bool IsTemplateModel
        {
          get
          {
              // Only individual feed projects can report a template here; child projects and
              // groups yield false.
              bool isTemplateModel = false;
              if (IsIndividualProject)
              {
                  isTemplateModel = ProjectFeedInfo.Project.IsTemplate;
              }
              return isTemplateModel;
            }
        }

        /// <summary>Reference to underlaying <see cref="Soap.Models.ProjectFeedInfo"/></summary>
        public Soap.Models.ProjectFeedInfo ProjectFeedInfo
        {
            get => _projectFeedInfo;
            set
            {
                if (object.Equals(_projectFeedInfo, value))
                    return;
                // Announces every flag and derived view that reads ProjectFeedInfo, so bindings
                // re-evaluate. Announcing Tags makes bindings re-read it, but that getter returns
                // its cached list once it has been built.
                _projectFeedInfo = value;
                RaisePropertyChanged(nameof(this.IsGroup));
                RaisePropertyChanged(nameof(this.Tags));
                RaisePropertyChanged(nameof(this.IsIndividualProject));
                RaisePropertyChanged(nameof(this.IsIndividualOrChildProject));
                RaisePropertyChanged(nameof(this.IsWorksharedModel));
                RaisePropertyChanged(nameof(this.IsCloudModel));
                RaisePropertyChanged(nameof(this.IsTemplateModel));
                RaisePropertyChanged(nameof(this.OpenProjectStatusColumnToolTip));
                RaisePropertyChanged(nameof(this.IsProjectArchieved));
                RaisePropertyChanged(nameof(this.IsSettingsOverridden));
                RaisePropertyChanged(nameof(this.IsCurrentUserAdminInProject));
                RaisePropertyChanged(nameof(this.ProjectFeedInfo));
            }
        }
        private Soap.Models.ProjectFeedInfo _projectFeedInfo;

        /// <summary>Reference to underlaying <see cref="Soap.Models.ProjectInfo"/></summary>
        public Soap.Models.ProjectInfo ProjectInfo
        {
            get => _projectInfo;
            set
            {
                if (object.Equals(_projectInfo, value))
                    return;
                // Raises every property that depends on ProjectInfo, including IsConcreteItem and
                // IsChildProject, which depend only on this source.
                _projectInfo = value;
                RaisePropertyChanged(nameof(this.IsConcreteItem));
                RaisePropertyChanged(nameof(this.IsChildProject));
                RaisePropertyChanged(nameof(this.IsIndividualOrChildProject));
                RaisePropertyChanged(nameof(this.IsWorksharedModel));
                RaisePropertyChanged(nameof(this.IsCloudModel));
                RaisePropertyChanged(nameof(this.IsProjectArchieved));
                RaisePropertyChanged(nameof(this.IsSettingsOverridden));
                RaisePropertyChanged(nameof(this.IsCurrentUserAdminInProject));
                RaisePropertyChanged(nameof(this.Tags));
                RaisePropertyChanged(nameof(this.OpenProjectStatusColumnToolTip));
                RaisePropertyChanged(nameof(this.ProjectInfo));
            }
        }
        private Soap.Models.ProjectInfo _projectInfo;

        /// <summary>The close command of Tooltip</summary>
        public Soap.MVVM.ActionRelayParameterCommand TooltioCloseCommand => new Soap.MVVM.ActionRelayParameterCommand(OnStatusColumnToolTipClose);

        /// <summary>The tooltip to open on Status Column</summary>
        public Soap.Models.ProjectsActiveUsersDetail OpenProjectStatusColumnToolTip
        {
            get
            {
                // Nothing is stored. Each read asks ProjectsViewModel for the active-users detail
                // of the project's cookie GUID. The GUID comes from the feed project for
                // individual projects and from ProjectInfo otherwise, so a group without a
                // ProjectInfo passes null.
                return IsIndividualProject ? ProjectsViewModel.CreateToolTipForSelectedProject(ProjectFeedInfo?.Project?.ProjectCookieGuid) : ProjectsViewModel.CreateToolTipForSelectedProject(ProjectInfo?.ProjectCookieGuid);
            }
            set
            {
                // The setter keeps no value. It only raises a change when the assigned value
                // differs from what the getter currently computes, so bound views read the getter
                // again.
                if (object.Equals(OpenProjectStatusColumnToolTip, value))
                    return;
                RaisePropertyChanged(nameof(this.OpenProjectStatusColumnToolTip));
            }
        }

        /// <summary>Close the Tooltip</summary>
        private void OnStatusColumnToolTipClose(object obj)
        {
            // Runs on the UI dispatcher, so the change notification raised by the assignment
            // occurs on the UI thread. Assigning null makes the view re-read the computed tooltip.
            Soap.Utils.UIUtils.UIDispatcher.Invoke(() =>
            {
                this.OpenProjectStatusColumnToolTip = null;
            });
        }

        public bool IsProjectArchieved
        {
            get
            {
                // Uses the same source order as the other status flags. A null IsArchieved reads
                // as not archived.
                bool isProjectArchieved = false;
                if (IsIndividualProject)
                {
                    isProjectArchieved = ProjectFeedInfo.Project.IsArchieved ?? false;
                }
                else if (IsChildProject)
                {
                    isProjectArchieved = ProjectInfo.IsArchieved ?? false;
                }
                return isProjectArchieved;
            }
        }
        public bool IsSettingsOverridden
        {
            get
            {
                // True when the project source reports a project-level override value; groups
                // report false.
                bool isSettingsOverriden = false;
                if (IsIndividualProject)
                {
                    isSettingsOverriden = ProjectFeedInfo.Project.HasProjectOverrideValue;
                }
                else if (IsChildProject)
                {
                    isSettingsOverriden = ProjectInfo.HasProjectOverrideValue;
                }
                return isSettingsOverriden;
            }
        }

        public bool IsCurrentUserAdminInProject
        {
            get
            {
                // Reads a per-project admin flag from the project data. IsCurrentUserProjectAdmin
                // differs: it reads the global license info and gives the same answer for every
                // item.
                bool isCurrentUserAdminInProject = false;
                if (IsIndividualProject) 
                {
                    isCurrentUserAdminInProject = ProjectFeedInfo.Project.IsLoggedInUserAdminInProject;
                }
                else if (IsChildProject)
                {
                    isCurrentUserAdminInProject = ProjectInfo.IsLoggedInUserAdminInProject;
                }
                return isCurrentUserAdminInProject;
            }
        }

        public bool IsCurrentUserProjectAdmin
        {
            get
            {
                // Reads the logged-in license state on each access; this class gives it no setter
                // and raises no change notification for it.
                return Soap.Revit.Applications.SoapApplication.LicenseInfo.IsProjectAdminLogged;
            }
        }

        public IList<ProjectTagWrapper> Tags
        {
            get
            {
                // Built on first read and then cached. Only this getter sets _tagsPrepared, so
                // later reads return the same list, even after ProjectFeedInfo or ProjectInfo
                // change.
                if (!_tagsPrepared)
                {
                    _tags = new List<ProjectTagWrapper>();
                    IList<Soap.Models.ProjectTag> tags = null;

                    // The source order here is individual project, then group, then child project,
                    // so unlike the status flags, groups get their own tag list.
                    if (IsIndividualProject)
                    {

                        // Each applied category becomes one ProjectTag whose Values are the names
                        // of its applied labels. A category whose Labels is null gets null Values.
                        tags = ProjectFeedInfo.Project?.Tags?.Select(x => new Soap.Models.ProjectTag
                        {
                            TagName = x.CategoryName,
                            TagGuid = x.CategoryGuid,
                            Values = x.Labels?.Select(l => l.LabelName).ToList()
                        }).ToList();
                    }
                    else if (IsGroup)
                    {
                        tags = ProjectFeedInfo.ProjectGroup?.Tags?.Select(x => new Soap.Models.ProjectTag
                        {
                            TagName = x.CategoryName,
                            TagGuid = x.CategoryGuid,
                            Values = x.Labels?.Select(l => l.LabelName).ToList()
                        }).ToList();
                    }
                    else if (IsChildProject)
                    {
                        tags = ProjectInfo?.Tags?.Select(x => new Soap.Models.ProjectTag
                        {
                            TagName = x.CategoryName,
                            TagGuid = x.CategoryGuid,
                            Values = x.Labels?.Select(l => l.LabelName).ToList()
                        }).ToList();
                    }

                    if (tags != null && tags.Count > 0)
                    {
                        foreach (var tag in tags)
                        {
                            // Looks up the category in the shared label catalog by GUID to get its
                            // colour. A category missing from the catalog still yields wrappers,
                            // only without a background brush.
                            var category = Soap.Labels.LabelManagerHelper.Instance.AllProjectLabelCategories?.FirstOrDefault(x => x.Guid == tag.TagGuid);

                            SolidColorBrush backgroundColor = null;
                            var highlightColor = (SolidColorBrush?)null;
                            if (category is not null && !string.IsNullOrWhiteSpace(category.Color))
                            {
                                // BrushConverter parses the catalog colour string, a named or hex
                                // colour, into a SolidColorBrush.
                                backgroundColor = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(category.Color);
                            }

                            // Categories with no label values add nothing to the list.
                            if (tag.Values is null)
                                continue;
                            foreach (var value in tag.Values)
                            {
                                // One wrapper is made per label value. A category with values A
                                // and B yields two wrappers that share its GUID, name and brush;
                                // HighlightColor stays null.
                                var tagToBeAdded = new ProjectTagWrapper
                                {
                                    TagGuid = tag.TagGuid,
                                    TagName = tag.TagName,
                                    TagValue = value,
                                    BackgroundColor = backgroundColor,
                                    HighlightColor = highlightColor
                                };

                                _tags.Add(tagToBeAdded);
                            }
                        }
                    }

                    // Set even when no tags were found, so an item without tags caches an empty
                    // list instead of rebuilding it on every read.
                    _tagsPrepared = true;
                }

                return _tags;
            }
        }

        /// <summary>
        /// To keep track of whether the tags were already prepared
        /// </summary>
        private bool _tagsPrepared;

        private IList<Soap.Mapping.ClientModel.Tags.ProjectTagWrapper> _tags;

        private Soap.Models.Tag _projectTag;
        /// <summary>Gets or sets the project tag used for tag assignment header and panel</summary>
        public Soap.Models.Tag ProjectTag
        {
            get => _projectTag;
            set
            {
                if (object.Equals(_projectTag, value))
                    return;
                _projectTag = value;
                RaisePropertyChanged(nameof(this.ProjectTag));
                RefreshProperty(nameof(this.ProjectTag));
            }
        }

        private ObservableCollection<Soap.Models.Label> _labels;
        /// <summary>Gets or sets the list of labels applied to the project (taken from the latest status of projectinfo properties)</summary>
        public ObservableCollection<Soap.Models.Label> Labels
        {
            get => _labels;
            set
            {
                if (object.Equals(_labels, value))
                    return;
                _labels = value;
                RaisePropertyChanged(nameof(this.Labels));
                RefreshProperty(nameof(this.Labels));
            }
        }

        private FileSizeTrendToolTipData _fileSizeTrendToolTipData;
        public FileSizeTrendToolTipData FileSizeTrendToolTipData
        {
            get => _fileSizeTrendToolTipData;
            set
            {
                // Comparing first means assigning an equal object skips SetProperty entirely.
                if (object.Equals(_fileSizeTrendToolTipData, value))
                {
                    return;
                }
                SetProperty(ref _fileSizeTrendToolTipData, value);
            }
        }

        /// <summary>C'tor</summary>
        public ProjectFeedHierarchyItem(Models.ProjectFeedInfo projectFeedInfo, string caption)
        {
            // ProjectFeedInfo must be assigned before the Prepare calls, because each of them
            // decides the item kind from it. Dependencies starts empty, so HasDependencies reads
            // false for a new feed item.
            this.ProjectFeedInfo = projectFeedInfo;
            this.Caption = caption;
            this.Dependencies = new ObservableCollection<IGenericHierarchyBaseData>();
            PrepareProjectTag();
            PrepareLabels();
            this.PrepareFileSizeTrendToolTipData();
            

        }


        public void PrepareLabels()
        {
            // Writes the backing field directly and rebuilds the collection from scratch on each
            // call, so this method raises no Labels change notification.
            _labels = new ObservableCollection<Soap.Models.Label>();
            IEnumerable<Soap.Models.AppliedLabelCategory> tags;

            // Each branch walks the applied categories of one source and keeps only labels that
            // exist in the shared label catalog. Colour and category come from the catalog rather
            // than from the applied data. A label GUID applied under two categories is kept once,
            // with the first category's GUID.
            if (IsIndividualProject)
            {
                tags = ProjectFeedInfo.Project?.Tags;
                foreach (var category in tags ?? Enumerable.Empty<Soap.Models.AppliedLabelCategory>())
                {
                    foreach (var label in category?.Labels ?? Enumerable.Empty<Soap.Models.AppliedLabels>())
                    {
                        // Check if this label is not already added to avoid duplicates
                        if (!_labels.Any(x => x.Guid == label.LabelGuid))
                        {
                            // Searches the labels of every catalog category for the same GUID. A
                            // label missing from the catalog, or a missing catalog, yields null
                            // and the label is skipped.
                            var matchingLabel = Soap.Labels.LabelManagerHelper.Instance?.AllProjectLabelCategories?.SelectMany(cat => cat.Labels)?.FirstOrDefault(lbl => lbl.Guid == label.LabelGuid);
                            if (matchingLabel != null)
                            {
                                // Create a new Label object
                                var newLabel = new Soap.Models.Label
                                {
                                    Guid = label.LabelGuid,
                                    Name = label.LabelName,
                                    LabelCategoryGuid = category.CategoryGuid,
                                    Color = matchingLabel?.Color
                                };
                                // The category is resolved from the applied category's GUID. It
                                // can therefore be null even though the label itself was found
                                // under some catalog category.
                                newLabel.LabelCategory = Soap.Labels.LabelManagerHelper.Instance?.AllProjectLabelCategories?.FirstOrDefault(cat => cat.Guid == newLabel.LabelCategoryGuid);

                                if (!string.IsNullOrEmpty(newLabel.Color))
                                {
                                    // ColorConverter parses the stored colour string into a Color,
                                    // from which the helper derives the label's colour set. Labels
                                    // without a colour get no colour set.
                                    newLabel.LabelColorSet = Soap.Labels.LabelManagerHelper.GetLabelColorSet((System.Windows.Media.Color)ColorConverter.ConvertFromString(newLabel.Color));
                                }

                                // Add the new label to the observable collection
                                _labels.Add(newLabel);
                            }

                        }
                    }
                }
            }

            else if (IsGroup)
            {
                // Same steps as the individual-project branch, reading the group's applied tags
                // instead.
                tags = ProjectFeedInfo.ProjectGroup?.Tags;
                foreach (var category in tags ?? Enumerable.Empty<Soap.Models.AppliedLabelCategory>())
                {
                    foreach (var label in category?.Labels ?? Enumerable.Empty<Soap.Models.AppliedLabels>())
                    {
                        // Check if this label is not already added to avoid duplicates
                        if (!_labels.Any(x => x.Guid == label.LabelGuid))
                        {
                            var matchingLabel = Soap.Labels.LabelManagerHelper.Instance?.AllProjectLabelCategories?.SelectMany(cat => cat.Labels)?.FirstOrDefault(lbl => lbl.Guid == label.LabelGuid);
                            if (matchingLabel != null)
                            {
                                // Create a new Label object
                                var newLabel = new Soap.Models.Label
                                {
                                    Guid = label.LabelGuid,
                                    Name = label.LabelName,
                                    LabelCategoryGuid = category.CategoryGuid,
                                    Color = matchingLabel?.Color
                                };
                                newLabel.LabelCategory = Soap.Labels.LabelManagerHelper.Instance?.AllProjectLabelCategories?.FirstOrDefault(cat => cat.Guid == newLabel.LabelCategoryGuid);

                                if (!string.IsNullOrEmpty(newLabel.Color))
                                {
                                    newLabel.LabelColorSet = Soap.Labels.LabelManagerHelper.GetLabelColorSet((System.Windows.Media.Color)ColorConverter.ConvertFromString(newLabel.Color));
                                }

                                // Add the new label to the observable collection
                                _labels.Add(newLabel);
                            }

                        }
                    }
                }
            }

            else if (IsChildProject)
            {
                // Same steps again, reading the child project's applied tags from ProjectInfo.
                tags = ProjectInfo?.Tags;
                foreach (var category in tags ?? Enumerable.Empty<Soap.Models.AppliedLabelCategory>())
                {
                    foreach (var label in category?.Labels ?? Enumerable.Empty<Soap.Models.AppliedLabels>())
                    {
                        // Check if this label is not already added to avoid duplicates
                        if (!_labels.Any(x => x.Guid == label.LabelGuid))
                        {
                            var matchingLabel = Soap.Labels.LabelManagerHelper.Instance?.AllProjectLabelCategories?.SelectMany(cat => cat.Labels)?.FirstOrDefault(lbl => lbl.Guid == label.LabelGuid);
                            if (matchingLabel != null) 
                            {
                                // Create a new Label object
                                var newLabel = new Soap.Models.Label
                                {
                                    Guid = label.LabelGuid,
                                    Name = label.LabelName,
                                    LabelCategoryGuid = category.CategoryGuid,
                                    Color = matchingLabel?.Color
                                };
                                newLabel.LabelCategory = Soap.Labels.LabelManagerHelper.Instance?.AllProjectLabelCategories?.FirstOrDefault(cat => cat.Guid == newLabel.LabelCategoryGuid);

                                if (!string.IsNullOrEmpty(newLabel.Color))
                                {
                                    newLabel.LabelColorSet = Soap.Labels.LabelManagerHelper.GetLabelColorSet((System.Windows.Media.Color)ColorConverter.ConvertFromString(newLabel.Color));
                                }

                                // Add the new label to the observable collection
                                _labels.Add(newLabel);
                            }
                        }
                    }
                }
            }

            // Sorting _labels by Name in ascending order
            if (_labels != null && _labels.Any())
            {
                // Replaces the collection with a copy sorted by Name; for example, labels Zeta and
                // Alpha become Alpha, Zeta. The result is a new instance, not the collection
                // filled above.
                _labels = new ObservableCollection<Soap.Models.Label>(_labels?.OrderBy(x => x.Name)?.ToList());
            }

        }

        /// <summary>
        /// In the child-project constructor, ProjectInfo drives the item kind. Dependencies stays
        /// null until AddToDependencies creates it, and HasDependencies reads false meanwhile.
        /// </summary>
        public ProjectFeedHierarchyItem(Soap.Models.ProjectInfo projectInfo, string caption)
        {
            this.ProjectInfo = projectInfo;
            this.Caption = caption;
            PrepareProjectTag();
            PrepareLabels();
            this.PrepareFileSizeTrendToolTipData();
        }

        /// <summary>Optional handling when <see cref="GenericHierarchyItem.IsExpanded"/> changes</summary>
        public bool HandleExpandedChanged()
        {
            // Always returns false, reporting that this item handles nothing when it is expanded.
            bool handled = false;
            return handled;
        }

        /// <summary>Adds to dependencies, i.e. projects which will be implicitly opened when loading this itself</summary>
        public ProjectFeedHierarchyItem AddToDependencies(ProjectFeedHierarchyItem hierarchyItem)
        {
            ProjectFeedHierarchyItem item = null;
            // Creates the collection lazily. Items from the child-project constructor need this,
            // because they start without one.
            if (this.Dependencies == null)
            {
                this.Dependencies = new ObservableCollection<IGenericHierarchyBaseData>();
            }

            // Adds the item only when no existing dependency has the same ProjectCookieGuid. On
            // success, the added item's Parent is set to this and the item is returned. Otherwise
            // the method returns null and changes nothing.
            if (this.GetExistingDependencyItem(hierarchyItem) == null)
            {
                hierarchyItem.Parent = this;
                this.Dependencies.Add(hierarchyItem);
                item = hierarchyItem;
            }
            return item;
        }

        /// <summary>Removes this item from the dependencies of the supplied parent item</summary>
        public bool RemoveFromDependencies(GenericHierarchyItem parent)
        {
            bool action = false;
            // Returns true only when the parent's payload is an item of this type whose
            // Dependencies contained this object. The removed item's Parent is left as it was.
            if (parent.Payload != null)
            {
                if (parent.Payload is ProjectFeedHierarchyItem parentItem)
                {
                    if (parentItem != null && parentItem.Dependencies.Contains(this))
                    {
                        parentItem.Dependencies.Remove(this);
                        action = true;
                    }
                }
            }
            return action;
        }

        private IGenericHierarchyBaseData GetExistingDependencyItem(ProjectFeedHierarchyItem hierarchyItem)
        {
            // Matches on the ProjectCookieGuid of ProjectInfo, so only child-project items are
            // compared. hierarchyItem must carry a ProjectInfo; existing entries without one never
            // match.
            return this.Dependencies.FirstOrDefault(checkingItem =>
                {
                    if (checkingItem is ProjectFeedHierarchyItem projectFeedHierarchyItem)
                    {
                        if (projectFeedHierarchyItem.ProjectInfo != null && projectFeedHierarchyItem.ProjectInfo.ProjectCookieGuid == hierarchyItem.ProjectInfo.ProjectCookieGuid)
                        {
                            return true;
                        }
                    }
                    return false;
                });
        }


        /// <summary>
        /// Prepares the project tag for assignment
        /// </summary>
        public void PrepareProjectTag()
        {
            // Builds a fresh Tag on each call and assigns it through the ProjectTag setter, which
            // raises a change whenever the new object is not equal to the old one.
            var projectTag = new Soap.Models.Tag();
            IList<Soap.Models.ProjectTag> tags = null;
            if (IsIndividualProject)
            {

                tags = ProjectFeedInfo.Project?.Tags?.Select(x => new Soap.Models.ProjectTag
                {
                    TagName = x.CategoryName,
                    TagGuid = x.CategoryGuid,
                    Values = x.Labels?.Select(l => l.LabelName).ToList()
                }).ToList();
            }
            else if (IsGroup)
            {
                tags = ProjectFeedInfo.ProjectGroup?.Tags?.Select(x => new Soap.Models.ProjectTag
                {
                    TagName = x.CategoryName,
                    TagGuid = x.CategoryGuid,
                    Values = x.Labels?.Select(l => l.LabelName).ToList()
                }).ToList();
            }
            else if (IsChildProject)
            {
                tags = ProjectInfo?.Tags?.Select(x => new Soap.Models.ProjectTag
                {
                    TagName = x.CategoryName,
                    TagGuid = x.CategoryGuid,
                    Values = x.Labels?.Select(l => l.LabelName).ToList()
                }).ToList();
            }

            var tagValues = new List<Soap.Models.TagValue>();

            if (tags != null && tags.Count > 0)
            {
                foreach (var tag in tags)
                {
                    // Unlike the Tags list, values of categories missing from the catalog are
                    // dropped here, because each TagValue needs the catalog category's Id.
                    var category = Soap.Labels.LabelManagerHelper.Instance.AllProjectLabelCategories?.FirstOrDefault(x => x.Guid == tag.TagGuid);

                    SolidColorBrush? backgroundColor = null;
                    if (category is not null && !string.IsNullOrWhiteSpace(category.Color))
                    {
                        backgroundColor = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(category.Color);
                    }

                    // A single tag can have multiple values
                    if (category is not null)
                    {
                        // A found category whose Values is null contributes nothing.
                        if (tag.Values is null)
                            continue;
                        foreach (var value in tag.Values)
                        {
                            // One TagValue is made per label name. For example, category Phase
                            // with labels A and B gives two TagValues carrying Phase's Id and its
                            // brush.
                            var tagValue = new Soap.Models.TagValue
                            {
                                TagId = category.Id,
                                Value = value,
                                BackgroundColor = backgroundColor
                            };

                            tagValues.Add(tagValue);
                        }
                    }
                }
            }

            projectTag.TagValues = tagValues;

            ProjectTag = projectTag;
        }


        public void PrepareFileSizeTrendToolTipData()
        {
            // Any exception while building the status text or chart is caught and ignored.
            // FileSizeTrendToolTipData then stays as far as it was filled, which is at least the
            // placeholder once that has been assigned.
            try
            {
                // Only individual and child projects supply trend data. For groups every source
                // stays null, so they end with the placeholder message.
                Soap.Models.WeeklyTrend? customerTrendData = null;
                int? fileSizeTrend = null;
                long latestFileSize = 0;
                DateTime? projectLastSavedDate = null;

                if (this.IsIndividualProject)
                {
                    customerTrendData = this.ProjectFeedInfo?.Project?.FileSizeTrendData;
                    fileSizeTrend = this.ProjectFeedInfo?.Project?.FileSizeTrend;
                    // A missing latest size reads as 0 bytes.
                    latestFileSize = this.ProjectFeedInfo?.Project?.LatestFileSize ?? 0;
                    projectLastSavedDate = this.ProjectFeedInfo?.Project?.ProjectLastSavedDate;
                }
                else if (this.IsChildProject)
                {
                    customerTrendData = this.ProjectInfo?.FileSizeTrendData;
                    fileSizeTrend = this.ProjectInfo?.FileSizeTrend;
                    latestFileSize = this.ProjectInfo?.LatestFileSize ?? 0;
                    projectLastSavedDate = this.ProjectInfo?.ProjectLastSavedDate;
                }

                // The placeholder is installed before any check, so every early return leaves the
                // "at least 3 weeks" message with the chart hidden.
                this.FileSizeTrendToolTipData = new FileSizeTrendToolTipData()
                {
                    Line1Status = "File size trends will appear once at least",
                    Line2Status = "3 weeks of data have been collected",
                    ShowChartPanel = false,
                };


                // FAIL / early-out
                if (customerTrendData is null)
                {
                    return;
                }

                // An empty or null TrendDataList skips both the status text and the chart, keeping
                // the placeholder.
                if (customerTrendData.TrendDataList?.Any() == true)
                {

                    // early out if there is less than 3 data points
                    var filteredTrendList = customerTrendData.TrendDataList.Where(x => x.Value is not null && x.Value > 0).ToList();
                    // Only positive values count as collected weeks. Values 0, 5, null and 7 give
                    // just two usable points, so the placeholder is kept. Requiring three also
                    // guarantees that the chart loop below finds a non-null value.
                    if (filteredTrendList is null || filteredTrendList.Count <= 2)
                    {
                        this.FileSizeTrendToolTipData.Line1Status = "File size trends will appear once at least";
                        this.FileSizeTrendToolTipData.Line2Status = "3 weeks of data have been collected";
                        this.FileSizeTrendToolTipData.ShowChartPanel = false;
                        return;
                    }

                    // Status text is set only when a trend code exists. Without one, the chart is
                    // still built and shown, but the placeholder lines stay.
                    if (fileSizeTrend is not null)
                    {
                        // The baseline is the mean of the positive weekly sizes. Both sizes go
                        // through FileHelper as bytes and are rounded to whole megabytes, then the
                        // change is taken as a percentage rounded to one decimal. Example: latest
                        // 120 MB against a 100 MB baseline gives (120 - 100) / 100 * 100 = 20.0,
                        // shown as +20%.
                        double latestFileSizeMB = Math.Round(Soap.Utils.FileHelper.ConvertFileSizeToMB(new Tuple<double, String>(latestFileSize, "b")));
                        double baselineFileSizeMB = Math.Round(Soap.Utils.FileHelper.ConvertFileSizeToMB(new Tuple<double, String>( filteredTrendList.Average(x => x.Value.Value), "b")));
                        double deltaFileSizMB = Math.Round(((latestFileSizeMB - baselineFileSizeMB) / baselineFileSizeMB) * 100.0, 1);

                        // Codes 1 to 5 select the wording of each case, from large reduction to
                        // spike. Cases 4 and 5 put a plus sign before the delta, while cases 1 and
                        // 2 print it as computed. Any other code is reported as an inactive model,
                        // citing the last save date as abbreviated month and day when it is known.
                        switch (fileSizeTrend.Value)
                        {
                            case 1:
                                this.FileSizeTrendToolTipData.Line1Status = $"Large reduction detected: {deltaFileSizMB}%";
                                this.FileSizeTrendToolTipData.Line2Status = $"Baseline: {baselineFileSizeMB} MB";
                                break;
                            case 2:
                                this.FileSizeTrendToolTipData.Line1Status = $"File size decreased: {deltaFileSizMB}%";
                                this.FileSizeTrendToolTipData.Line2Status = $"Baseline: {baselineFileSizeMB} MB";
                                break;
                            case 3:
                                this.FileSizeTrendToolTipData.Line1Status = $"File size stable";
                                this.FileSizeTrendToolTipData.Line2Status = $"Baseline: {baselineFileSizeMB} MB";
                                break;
                            case 4:
                                this.FileSizeTrendToolTipData.Line1Status = $"File size increased: +{deltaFileSizMB}%";
                                this.FileSizeTrendToolTipData.Line2Status = $"Baseline: {baselineFileSizeMB} MB";
                                break;
                            case 5:
                                this.FileSizeTrendToolTipData.Line1Status = $"Spike detected: +{deltaFileSizMB}%";
                                this.FileSizeTrendToolTipData.Line2Status = $"Baseline: {baselineFileSizeMB} MB";
                                break;
                            default:
                                if (projectLastSavedDate.HasValue)
                                {
                                    this.FileSizeTrendToolTipData.Line1Status = $"No updates since {projectLastSavedDate.Value.ToString("MMM d")}";
                                }
                                else
                                {
                                    this.FileSizeTrendToolTipData.Line1Status = $"No updates recently";
                                }
                                this.FileSizeTrendToolTipData.Line2Status = $"Model appears to be inactive";
                                break;
                        }
                    }

                    var trendDataList = customerTrendData.TrendDataList;
                    // X values are days since the first week's start, falling back to the current
                    // time when that date is missing; a null week date maps to 0. A week starting
                    // 14 days after the first plots at x = 14.
                    DateTime baseDate = trendDataList.First().WeekStartDate ?? DateTime.Now;

                    double DateToDouble(DateTime? dt) => (dt - baseDate)?.TotalDays ?? 0;

                    // Builds the chart from several line series. Solid ones cover consecutive
                    // weeks with data; dashed ones bridge weeks without data, running from the
                    // last known size to the next.
                    var weeklySeriesCollection = new LiveCharts.SeriesCollection { };
                    var currentSegmentPoints = new LiveCharts.ChartValues<LiveCharts.Defaults.ObservablePoint>();


                    // Example with values 10, null, null, 12, 13 at days 0, 7, 14, 21, 28: day 0
                    // starts a segment at (0,10). Day 7 emits it as solid and restarts at (0,10),
                    // and day 14 adds nothing. Day 21 appends (21,12), emits the dashed bridge and
                    // restarts at (21,12). Day 28 appends (28,13) and, being last, emits the final
                    // solid series.
                    for (int i = 0; i < trendDataList.Count; i++)
                    {
                        Soap.Models.TrendData prevData = null;
                        double? prevValue;
                        var currentData = trendDataList[i];
                        var currentValue = currentData.Value;
                        double? nextValue = null;
                        if (i == 0)
                        {
                            // A missing first week is plotted at the first later known size, so
                            // the chart starts level with real data.
                            if (currentData.Value is null) // data for the very first week is missing, we will use the file size of the next week that has data
                            {
                                for (int j = i + 1; j < trendDataList.Count; j++)
                                {
                                    var nextPoint = trendDataList[j];
                                    if (nextPoint.Value is not null)
                                    {
                                        nextValue = nextPoint.Value.Value; break;
                                    }
                                }
                                currentSegmentPoints.Add(new LiveCharts.Defaults.ObservablePoint(DateToDouble(currentData.WeekStartDate), nextValue.Value));
                            }

                            else
                            {
                                currentSegmentPoints.Add(new LiveCharts.Defaults.ObservablePoint(DateToDouble(currentData.WeekStartDate), currentValue.Value));
                            }
                        }
                        else
                        {
                            if (currentData.Value is not null)//when data exists
                            {
                                prevData = trendDataList[i - 1];
                                prevValue = prevData.Value;
                                // Returning from a gap: this point ends the dashed bridge, which
                                // is emitted. A new solid segment then starts at the same point,
                                // so the two series join.
                                if (prevValue is null) // no data for last week
                                {
                                    currentSegmentPoints.Add(new LiveCharts.Defaults.ObservablePoint(DateToDouble(currentData.WeekStartDate), currentValue.Value));

                                    weeklySeriesCollection.Add(new LiveCharts.Wpf.LineSeries
                                    {
                                        Fill = System.Windows.Media.Brushes.Transparent,
                                        PointGeometry = null,
                                        LineSmoothness = 0,
                                        Stroke = System.Windows.Media.Brushes.White,
                                        StrokeDashArray = new System.Windows.Media.DoubleCollection { 2, 2 },
                                        StrokeThickness = 1,
                                        Values = currentSegmentPoints
                                    });

                                    currentSegmentPoints = new LiveCharts.ChartValues<LiveCharts.Defaults.ObservablePoint>();
                                    currentSegmentPoints.Add(new LiveCharts.Defaults.ObservablePoint(DateToDouble(currentData.WeekStartDate), currentValue.Value));
                                }
                                else
                                {
                                    currentSegmentPoints.Add(new LiveCharts.Defaults.ObservablePoint(DateToDouble(currentData.WeekStartDate), currentValue.Value));
                                }

                            }
                            else
                            {
                                prevData = trendDataList[i - 1];
                                prevValue = prevData.Value;
                                // Entering a gap: the solid segment up to the previous week is
                                // emitted, and the next segment, later drawn dashed, starts at
                                // that previous point. Further missing weeks in a row add nothing.
                                if (prevValue is not null)
                                {
                                    weeklySeriesCollection.Add(new LiveCharts.Wpf.LineSeries
                                    {
                                        Fill = System.Windows.Media.Brushes.Transparent,
                                        LineSmoothness = 0,
                                        PointGeometry = null,
                                        Stroke = System.Windows.Media.Brushes.White,
                                        StrokeThickness = 1,
                                        Values = currentSegmentPoints
                                    });

                                    currentSegmentPoints = new LiveCharts.ChartValues<LiveCharts.Defaults.ObservablePoint>();
                                    currentSegmentPoints.Add(new LiveCharts.Defaults.ObservablePoint(DateToDouble(prevData.WeekStartDate), prevValue.Value));
                                }
                            }

                            // Final add (and blank extension)
                            if (i == trendDataList.Count - 1)
                            {
                                // On the last week, a known value closes the solid segment. A
                                // missing value closes the pending bridge as a dashed series,
                                // appending a point at the previous week's date that repeats the
                                // segment's last Y, so the trailing gap holds the last known size.
                                if (currentData.Value is not null)
                                {
                                    weeklySeriesCollection.Add(new LiveCharts.Wpf.LineSeries
                                    {
                                        Fill = System.Windows.Media.Brushes.Transparent,
                                        LineSmoothness = 0,
                                        PointGeometry = null,
                                        Stroke = System.Windows.Media.Brushes.White,
                                        StrokeThickness = 1,
                                        Values = currentSegmentPoints
                                    });
                                }
                                else
                                {
                                    currentSegmentPoints.Add(new LiveCharts.Defaults.ObservablePoint(DateToDouble(prevData.WeekStartDate), currentSegmentPoints.Last().Y));

                                    weeklySeriesCollection.Add(new LiveCharts.Wpf.LineSeries
                                    {
                                        Fill = System.Windows.Media.Brushes.Transparent,
                                        PointGeometry = null,
                                        LineSmoothness = 0,
                                        Stroke = System.Windows.Media.Brushes.White,
                                        StrokeDashArray = new System.Windows.Media.DoubleCollection { 2, 2 },
                                        StrokeThickness = 1,
                                        Values = currentSegmentPoints
                                    });
                                }
                            }
                        }

                    }

                    // Publishes the series and reveals the chart; this is the only path that sets
                    // ShowChartPanel to true.
                    this.FileSizeTrendToolTipData.FileSizeTrendSeriesCollection = weeklySeriesCollection;
                    this.FileSizeTrendToolTipData.ShowChartPanel = true;

                }

            }
            catch (Exception)
            {
            }

        }

    }
}
