using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using Soap.CompanySettings.ProjectsFeed;
using Soap.CompanySettings.ProjectsFeed.EditLabelsPopup;
using Soap.CompanySettings.ProjectsFeed.FilterLabelsPopup;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CustomControls;
using Soap.Models;
using Soap.MVVM;
using Soap.MVVM.AyncCommand;
using Soap.Prism.Events;
using Autodesk.Revit.DB;
using ProjectInfo = Soap.Models.ProjectInfo;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Fields behind the properties of the other ProjectsViewModel parts.
    /// </summary>
    public partial class ProjectsViewModel
    {
        internal Document document;
        private Autodesk.Revit.ApplicationServices.Application application;
        public Dispatcher UIDispatcher { get; private set; }

        private ActionRelayCommand _showFilterPanelCommand;
        private AsyncCommand<object> _addTabCommand;
        private AsyncParameterCommand<object> _closeTabCommand;
        private ActionRelayCommand _manageTabCommand;
        private ActionRelayCommand _saveTabFilterCommand;
        private ActionRelayCommand _discardTabFilterCommand;
        private System.Windows.Point _preferredPointForEditLabelsPopup;
        private AsyncCommand<object> _newGroupCommandAsync;
        private AsyncParameterCommand<object> _renameGroupCommandAsync;
        private AsyncCommand<object> _openManageProjectGroupCommand;
        private ActionRelayParameterCommand _deleteProjectGroupCommand;
        private AsyncParameterCommand<object> _addNewProjectsToProjectGroupCommand;
        private ActionRelayParameterCommand _assignLabelToProjectCommand;
        private AsyncParameterCommand<object> _removeProjectsFromProjectGroupCommand;
        private ActionRelayCommand _openLabelManagerCommand;
        private ActionRelayCommand _addLabelCommand;
        private ActionRelayParameterCommand _expandAllCommand;
        private ActionRelayParameterCommand _collapseAllCommand;
        private BasicCacheData _localBasicData;
        private bool _ignoreTabsCollectionChange;
        private bool _projectRegister;
        private bool _projectUnregister;
        private List<MenuItemMetaData> _addMenuOptions = new List<MenuItemMetaData>();
        private ProjectInfo _currentProjectInfoItemBeingEdited;
        private ProjectInfo _currentProjectTemplateInfoItemBeingEdited;
        private string _projectsSortColumn;
        private bool? _projectsIsAscendingSortOrder;
        private bool _hasPrivilege_AllowAddAsProjectAdmin;
        private DocumentInformation _currentProjectDocInfo;
        private string _currentOpenProjectGuid;
        private ProjectInfo _currentOpenProject;

        private long? _totalModelsCount;
        private string _totalModelsContent;
        private EditLabelsPopupViewModel _editLabelsPopupViewModel;
        private FilterLabelsPopupViewModel _filterLabelsPopupViewModel;
        private ProjectsTabViewModel _currentTab;
        private ProjectFeedInfo _currentOpenProjectFeedInfo;
        private string _activeUserStatus;
        private bool _isGroupInfoLoading;
        private FilterViewModel _currentSubscribedFilter;
        private SubscriptionToken _labelToken;
        private SubscriptionToken _labelCategoryToken;
    }
}
