/*
 * Backs a modal dialog where the user picks registration settings for a Revit document: a mapping
 * set, a workset set, a project configuration and a list of project admins. The constructor runs
 * the file-registration rules against the document. If a rule matches, its values are preselected;
 * otherwise the defaults come from the session cache. Each selection command opens a sub-dialog,
 * stores the result and then recomputes the matching caption, because the property setters never
 * touch captions. GetUserChoice creates the view and view model, shows the dialog, and on
 * acceptance copies the choices into a new RegistrationSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Soap.License;
using Soap.Models;
using Soap.MVVM;
using Soap.NestedCondition;
using Soap.NestedCondition.Evaluation;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using Soap.WorksetManager;

namespace Soap.CompanySettings.ProjectRegistration
{
    public class GetProjectRegistrationSettingsViewModel : ViewModelBase
    {
        private readonly Autodesk.Revit.ApplicationServices.Application app;
        /// <summary>
        /// Read only at the end of the constructor, to decide whether the workset section is
        /// visible.
        /// </summary>
        private readonly Document doc;

        //Properties------------------
        private bool _isWorksetVisible;

        //Commands--------------------
        private ActionRelayCommand _acceptCommand;
        private MappingSet _mapset;
        private SetsSetting _worksetSet;
        private ProjectConfig _projectConfig;
        private List<AdminInfo> _adminList;
        public string _mapsetCaption;
        public string _worksetSetCaption;
        public string _projectConfigCaption;
        public string _adminCaption;
        public string _adminCaptionTooltip;

        //Commands--------------------
        public ActionRelayCommand MapsetSelectionCommand { get; }

        public ActionRelayCommand WorksetSelectionCommand { get; }

        public ActionRelayCommand ProjectConfigSelectionCommand { get; }

        public ActionRelayCommand AdminSelectionCommand { get; }

        //Properties------------------
        public ActionRelayCommand AcceptCommand
        {
            get => _acceptCommand;
            set
            {
                if (Equals(_acceptCommand, value)) return;
                _acceptCommand = value;
                RaisePropertyChanged(nameof(AcceptCommand));
            }
        }

        /// <summary>
        /// Setting this does not refresh MapsetCaption; callers must call UpdateMapsetCaption
        /// afterwards.
        /// </summary>
        public MappingSet Mapset
        {
            get => _mapset;
            set
            {
                if (Equals(_mapset, value)) return;
                _mapset = value;
                RaisePropertyChanged(nameof(Mapset));
            }
        }

        public SetsSetting WorksetSet
        {
            get => _worksetSet;
            set
            {
                if (Equals(_worksetSet, value)) return;
                _worksetSet = value;
                RaisePropertyChanged(nameof(WorksetSet));
            }
        }

        public ProjectConfig ProjectConfig
        {
            get => _projectConfig;
            set
            {
                if (Equals(_projectConfig, value)) return;
                _projectConfig = value;
                RaisePropertyChanged(nameof(ProjectConfig));
            }
        }

        /// <summary>
        /// Equals here compares list references, so adding to the existing list raises no
        /// notification. Only assigning a new list does, and the captions still need explicit
        /// updates.
        /// </summary>
        public List<AdminInfo> AdminList
        {
            get => _adminList;
            set
            {
                if (Equals(_adminList, value)) return;
                _adminList = value;
                RaisePropertyChanged(nameof(AdminList));
                RefreshProperty(nameof(AdminList));
            }
        }

        //Captions--------------------
        public string MapsetCaption
        {
            get => _mapsetCaption;
            set
            {
                if (string.Equals(_mapsetCaption, value)) return;
                _mapsetCaption = value;
                RaisePropertyChanged(nameof(MapsetCaption));
                RefreshProperty(nameof(MapsetCaption));
            }
        }

        public string WorksetSetCaption
        {
            get => _worksetSetCaption;
            set
            {
                if (string.Equals(_worksetSetCaption, value)) return;
                _worksetSetCaption = value;
                RaisePropertyChanged(nameof(WorksetSetCaption));
                RefreshProperty(nameof(WorksetSetCaption));
            }
        }

        public string ProjectConfigCaption
        {
            get => _projectConfigCaption;
            set
            {
                if (string.Equals(_projectConfigCaption, value)) return;
                _projectConfigCaption = value;
                RaisePropertyChanged(nameof(ProjectConfigCaption));
                RefreshProperty(nameof(ProjectConfigCaption));
            }
        }

        public string AdminCaption
        {
            get => _adminCaption;
            set
            {
                if (string.Equals(_adminCaption, value)) return;
                _adminCaption = value;
                RaisePropertyChanged(nameof(AdminCaption));
                RefreshProperty(nameof(AdminCaption));
            }
        }

        public string AdminCaptionTooltip
        {
            get => _adminCaptionTooltip;
            set
            {
                if (string.Equals(_adminCaptionTooltip, value)) return;
                _adminCaptionTooltip = value;
                RaisePropertyChanged(nameof(AdminCaptionTooltip));
                RefreshProperty(nameof(AdminCaptionTooltip));
            }
        }

        /// <summary>
        /// Null when no license info is loaded, so every use goes through a null-conditional
        /// operator.
        /// </summary>
        public List<BackendlessAdminInfo> AllBackendlessAdminsOfCompany => SoapApplication.LicenseInfo?.BackendlessAdminsInfoList;

        public GetProjectRegistrationSettingsViewModel(Autodesk.Revit.ApplicationServices.Application application, Document document)
        {
            app = application;
            doc = document;

            // Fetched once and used both for rule evaluation and for resolving the rule's workset
            // set GUID.
            var workspaceInfo = RevitSessionLocal.Instance.FetchWorkspaceInfo();

            MapsetSelectionCommand = new ActionRelayCommand(MapsetSelection);
            WorksetSelectionCommand = new ActionRelayCommand(WorksetSelection);
            ProjectConfigSelectionCommand = new ActionRelayCommand(ProjectConfigSelection);
            AdminSelectionCommand = new ActionRelayCommand(AdminSelection);

            // IsValid doubles as the command's can-execute check and as the guard inside Accept.
            AcceptCommand = new ActionRelayCommand(Accept, IsValid);

            // Returns null when no registration rule matches this document.
            var matchingRegistrationSetting = MatchManualRegistrationRules(workspaceInfo, document);

            // Created before either branch below, because both the rule branch and the license
            // block add to it.
            AdminList = new List<AdminInfo>();
            if (matchingRegistrationSetting == null)
            {
                // No rule matched, so only the cache defaults are used; WorksetSet stays null and
                // AdminList stays empty unless the license block below adds the user.
                Mapset = SessionLightCache.Instance.GetDefaultOrFirstMappingConfig();
                ProjectConfig = SessionLightCache.Instance.GetDefaultOrFirstProjectConfig();
            }
            else
            {
                // A rule without a mapset id is looked up as id -1.
                Mapset = SessionLightCache.Instance.GetMappingConfigById(matchingRegistrationSetting.MapsetId ?? -1);
                ProjectConfig = SessionLightCache.Instance.GetProjectConfigByGuid(matchingRegistrationSetting.ProjectConfigGuid);

                // Only rule emails that belong to a known company admin survive, compared
                // case-sensitively. The rest are dropped. For example, rule emails [a, z] with
                // company admins [a, a, c] give [a, a] from Where, and the per-email check then
                // adds a only once.
                if (matchingRegistrationSetting.Email != null)
                {
                    // add email list to admin list
                    AllBackendlessAdminsOfCompany
                        ?.Where(x => matchingRegistrationSetting.Email.Any(y => string.Equals(x.Email, y)))
                        ?.Select(x => AdminInfo.Create(x, DateTime.Now))
                        ?.ToList()
                        ?.ForEach(x =>
                                  {
                                      if (!AdminList.Any(y => string.Equals(y.Email, x.Email)))
                                          AdminList.Add(x);
                                  });
                }

                // Resolved against the workspace's workset manager sets by GUID. If no set carries
                // that GUID, WorksetSet is set to null.
                if (!string.IsNullOrEmpty(matchingRegistrationSetting.WorksetSetGuid))
                {
                    var worksetSet = workspaceInfo.WorkspaceSettings?.WorksetManagerSetting?.SetsSettings?.FirstOrDefault(x => string.Equals(x.SetGuid, matchingRegistrationSetting.WorksetSetGuid));
                    WorksetSet = worksetSet;
                }
            }

            // if mathing license is admin settings && admins are automatically added as admins --> add current user as admin
            var licInfo = SoapApplication.LicenseInfo;
            // The current user is added only when both license flags are true, their email is in
            // the company admin list, and no entry with that email is already present.
            if (licInfo?.HasAdminPriviledges == true)
            {
                if (licInfo?.AutoAddAsAdminToProjects == true)
                {
                    var adminInfo = AllBackendlessAdminsOfCompany?.FirstOrDefault(x => string.Equals(x.Email, licInfo.UserEmail));
                    if (adminInfo != null && AdminList.Any(x => string.Equals(x.Email, adminInfo.Email)) == false)
                        AdminList.AddSafeUnique(AdminInfo.Create(adminInfo, DateTime.Now));
                }
            }

            // Runs after all selections are settled, since none of the setters above recompute
            // captions.
            UpdateMapsetCaption();
            UpdateWorksetSetCaption();
            UpdateProjectConfigCaption();
            UpdateAdminCaption();
            UpdateAdminCaptionTooltip();
            
            // Assigns the field directly, skipping the setter's notifications during construction.
            // Family documents hide the workset section.
            _isWorksetVisible = !doc.IsFamilyDocument;
        }

        /// <summary>
        /// Wraps the document in DocumentInformation and builds an evaluation context from its
        /// project path. It then evaluates the workspace's file-registration rules using the
        /// document's family, template and workshared flags.
        /// </summary>
        private RegistrationSettings MatchManualRegistrationRules(WorkspaceInfo workspaceInfo, Document document)
        {
            var docInfo = DocumentInformation.Create(document, null);
            var evaluationContext = ConditionEvaluationContext.PrepareFor_FileRegistrationEvaluation(docInfo.ProjectPath, document);
            var featureSet = FeatureConditionSet.GetFeatureSetFor(NestedConditionFeatureSetTypes.FileRegistration, false, 1);

            var matchingRegistrationSetting = workspaceInfo.EvaluateRulesForFileRegistrationSettingsV2(docInfo.IsFamily,
                                                                                                        docInfo.IsProjectTemplate,
                                                                                                        docInfo.IsWorkshared,
                                                                                                        evaluationContext,
                                                                                                        featureSet,
                                                                                                        false
                );
            
            return matchingRegistrationSetting;
        }

        public bool IsWorksetVisible
        {
            get => _isWorksetVisible;
            set
            {
                if (_isWorksetVisible == value) return;
                _isWorksetVisible = value;
                // InitialAndMinHeight depends on this flag, so its change is announced too.
                RaisePropertyChanged(nameof(InitialAndMinHeight));
                RaisePropertyChanged(nameof(IsWorksetVisible));
                RefreshProperty(nameof(IsWorksetVisible));
            }
        }

        /// <summary>
        /// 531 when the workset section shows and 437 when hidden, a difference of 94.
        /// </summary>
        public double InitialAndMinHeight => IsWorksetVisible ? 531 : 437;

        /// <summary>
        /// Returns null unless the dialog closes with DialogResult true. All parameters default to
        /// null.
        /// </summary>
        public static RegistrationSettings GetUserChoice(Autodesk.Revit.ApplicationServices.Application application = null, Document document = null, System.Windows.Window parentWindow = null)
        {
            RegistrationSettings result = null;

            var view = new GetProjectRegistrationSettingsView(parentWindow);
            var viewModel = new GetProjectRegistrationSettingsViewModel(application, document)
            {
                AssociatedWindow = view
            };
            view.DataContext = viewModel;
            // Blocks until the dialog closes. Accept is the path shown here that sets the result
            // to true.
            var dialogResult = view.ShowDialog();
            if (dialogResult == true)
            {
                // Any selection left null gives a null field; for example, no mapping set gives
                // MapsetId null.
                result = new RegistrationSettings
                {
                    WorksetSetGuid = viewModel.WorksetSet?.SetGuid,
                    MapsetId = viewModel.Mapset?.Id,
                    ProjectConfigGuid = viewModel.ProjectConfig?.ProjectConfigGuid
                };

                var adminList = viewModel.AdminList;
                // On acceptance Email is never null. It holds the admins' emails in list order,
                // or, when the list is empty, possibly just the current user's email, if both
                // license flags are true.
                if (adminList.Any())
                {
                    result.Email = adminList.Select(x => x.Email).ToList();
                }
                else
                {
                    result.Email = new List<string>();
                    var licInfo = SoapApplication.LicenseInfo;
                    if(licInfo?.HasAdminPriviledges == true && licInfo?.AutoAddAsAdminToProjects == true)
                        result.Email.Add(licInfo.UserEmail);
                }
            }

            return result;
        }

        private void Accept()
        {
            if (IsValid())
            {
                // DialogResult must be set before Close so that ShowDialog in GetUserChoice
                // returns true.
                AssociatedWindow.GetWindow().DialogResult = true;
                AssociatedWindow.GetWindow().Close();
            }
        }

        private bool IsValid()
        {
            return true;
        }

        public void UpdateMapsetCaption()
        {
            // A literal "<None>" is used here, while the admin caption uses the
            // Resources.Common_None string.
            MapsetCaption = Mapset?.Name ?? "<None>";
        }

        private void MapsetSelection()
        {
            // The dialog's return value is assigned even when it is null, which clears the mapset
            // and shows "<None>". ProjectConfigSelection handles null differently.
            var newMapset = RegistrationHelper.ShowMappingConfigDialog(Mapset, AssociatedWindow.GetWindow());
            Mapset = newMapset;
            UpdateMapsetCaption();
        }

        public void UpdateWorksetSetCaption()
        {
            WorksetSetCaption = WorksetSet?.SetName ?? "<None>";
        }

        private void WorksetSelection()
        {
            // The sub-dialog starts from the current workset set.
            var viewModel = new SelectWorksetSetViewModel(WorksetSet, true);
            var view = new SelectWorksetSetView(AssociatedWindow.GetWindow()) { DataContext = viewModel };
            viewModel.AssociatedWindow = view;
            view.ShowDialog();

            // The selection is read before the DataContext is detached. It is applied only if the
            // dialog returned true, so cancelling keeps the previous set.
            var newWs = viewModel.SelectedSet?.Item;
            view.DataContext = null;
            if (view.DialogResult == true)
            {
                WorksetSet = newWs;
                UpdateWorksetSetCaption();
            }
        }

        public void UpdateProjectConfigCaption()
        {
            ProjectConfigCaption = ProjectConfig?.Name ?? "<None>";
        }


        private void ProjectConfigSelection()
        {
            var newConfig = RegistrationHelper.ShowProjectConfigDialog(ProjectConfig, AssociatedWindow.GetWindow());
            // A null result keeps the current configuration unchanged.
            if (newConfig != null)
            {
                ProjectConfig = newConfig;
                UpdateProjectConfigCaption();
            }
        }

        public void UpdateAdminCaption()
        {
            // No admins gives Common_None, two or more give Common_Multiple, and exactly one gives
            // "First Last", e.g. "Ann Lee".
            if (AdminList.Any() == false)
                AdminCaption = Resources.Common_None;
            else if (AdminList?.Count > 1)
                AdminCaption = Resources.Common_Multiple;
            else
                AdminCaption = $"{AdminList?.FirstOrDefault()?.FirstName} {AdminList?.FirstOrDefault()?.LastName}";
        }

        public void UpdateAdminCaptionTooltip()
        {
            var result = string.Empty;
            // Each admin appends "First Last," and the final comma is then cut off. For example,
            // two admins give "Ann Lee,Bob Ray", with no space after the comma.
            if (AdminList?.Any() != true)
                result = "<None>";
            else
            {
                foreach (var item in AdminList)
                {
                    result += $"{item?.FirstName} {item?.LastName},";
                }

                result = result.Substring(0, result.Length - 1);
            }

            AdminCaptionTooltip = result;
        }

        private void AdminSelection()
        {
            var view = new ProjectAdministratorsView(AssociatedWindow?.GetWindow());
            // Passes the current admins' emails, every company admin and the MoreThanOne result
            // for the current list.
            var viewModel = new ProjectAdministratorsViewModel(AdminList?.Select(x => x.Email).ToList(), AllBackendlessAdminsOfCompany, AdminList.MoreThanOne());
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;

            if (view.ShowDialog() == true)
            {
                // Assigning a new list makes the AdminList setter notify. It becomes null if the
                // dialog's list is null. Captions are then recomputed by hand.
                AdminList = viewModel.ProjectAdminInfoList?.ToList();
                UpdateAdminCaption();
                UpdateAdminCaptionTooltip();
            }
        }

        /// <summary>
        /// Uses the same case-sensitive email check as the constructor, so an admin whose email is
        /// already listed is not added again.
        /// </summary>
        private void AddAdminIfUnique(AdminInfo x)
        {
            if (AdminList.Any(y => string.Equals(y.Email, x.Email)) == false)
                AdminList.Add(x);
        }
    }
}
