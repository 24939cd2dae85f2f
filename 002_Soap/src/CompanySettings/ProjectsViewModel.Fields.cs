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

        private ActionRelayCommand arcv;
        private AsyncCommand<object> arcw;
        private AsyncParameterCommand<object> arcx;
        private ActionRelayCommand arcy;
        private ActionRelayCommand arcz;
        private ActionRelayCommand arda;
        private System.Windows.Point ardb;
        private AsyncCommand<object> ardc;
        private AsyncParameterCommand<object> ardd;
        private AsyncCommand<object> arde;
        private ActionRelayParameterCommand ardf;
        private AsyncParameterCommand<object> ardg;
        private ActionRelayParameterCommand ardh;
        private AsyncParameterCommand<object> ardi;
        private ActionRelayCommand ardj;
        private ActionRelayCommand ardk;
        private ActionRelayParameterCommand ardl;
        private ActionRelayParameterCommand ardm;
        private BasicCacheData ardn;
        private bool ardo;
        private bool ardp;
        private bool ardq;
        private List<MenuItemMetaData> ardr = new List<MenuItemMetaData>();
        private ProjectInfo ards;
        private ProjectInfo ardt;
        private string ardu;
        private bool? ardv;
        private bool ardw;
        private DocumentInformation ardx;
        private string ardy;
        private ProjectInfo ardz;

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
