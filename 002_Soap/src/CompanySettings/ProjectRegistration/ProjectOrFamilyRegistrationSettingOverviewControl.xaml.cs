/*
 * Code-behind for a user control that shows and edits the file registration preferences of the
 * workspace held in CurrentWorkspaceInfo. Four boolean properties read and write flags in that
 * workspace's copy-registration preference, mark the workspace dirty on change and raise
 * PropertyChanged themselves. The CurrentWorkspaceInfo change callback raises PropertyChanged for
 * all four, so bindings re-read them after a workspace swap. The edit command takes a rule index,
 * deep-clones the FileRegistrationSetupV2 from DataContext, opens RegistrationRulesView on the
 * chosen rule set of the clone, and hands the whole clone to the workspace only on OK.
 */
using PropertyChanged;
using Soap.Models;
using Soap.MVVM;
using Soap.NestedCondition;
using Soap.NestedCondition.Dialogs;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.SessionCaching;
using Soap.Utils;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using UIFramework;

namespace Soap.CompanySettings.ProjectRegistration
{
    /// <summary>
    /// Interaction logic for ProjectOrFamilyRegistrationSettingOverviewControl.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]

    public partial class ProjectOrFamilyRegistrationSettingOverviewControl : UserControl, INotifyPropertyChanged
    {
        public ProjectOrFamilyRegistrationSettingOverviewControl()
        {
            InitializeComponent();
            // The command passes its CommandParameter to EditProjectAutoRegistrationSettings,
            // which converts it to an int rule index.
            EditProjectAutoRegistrationSettingsCommand = new ActionRelayParameterCommand(EditProjectAutoRegistrationSettings);
        }
        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Used for refreshing values from outside
        /// </summary>
        /// <param name="propertyName"></param>
        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void RefreshAllProperties()
        {
            // GetProperties returns public instance and static properties, including those
            // inherited from UserControl, so one event is raised per public property name, not
            // only for the four flags.
            var allProperties = this.GetType().GetProperties();
            foreach (var propInfo in allProperties)
            {
                RefreshProperty(propInfo.Name);
            }
        }

        public static readonly DependencyProperty IsForFamilyRegistrationProperty = DependencyProperty.Register("IsForFamilyRegistration", typeof(bool), typeof(ProjectOrFamilyRegistrationSettingOverviewControl), new PropertyMetadata(false));
        public bool IsForFamilyRegistration
        {
            get { return (bool)GetValue(IsForFamilyRegistrationProperty); }
            set
            {
                // WPF bindings and styles call SetValue directly, so this guard only skips writes
                // made through the CLR setter in code.
                if (IsForFamilyRegistration == value) return;
                SetValue(IsForFamilyRegistrationProperty, value);
            }
        }

        /// <summary>
        /// Defaults to null, in which case all four flag getters return false.
        /// </summary>
        public static readonly DependencyProperty CurrentWorkspaceInfoProperty = DependencyProperty.Register("CurrentWorkspaceInfo", typeof(WorkspaceInfo), typeof(ProjectOrFamilyRegistrationSettingOverviewControl), new PropertyMetadata(null, CurrentWorkspaceInfoPropertyChanged));
        public WorkspaceInfo CurrentWorkspaceInfo
        {
            get { return (WorkspaceInfo)GetValue(CurrentWorkspaceInfoProperty); }
            set
            {
                if (object.Equals(CurrentWorkspaceInfo, value)) return;
                SetValue(CurrentWorkspaceInfoProperty, value);
            }
        }



    
        public bool UseExistingProjectConfigValue
        {
            get
            {
                // Any missing link in the chain, including no workspace, reads as false.
                return CurrentWorkspaceInfo?.WorkspaceSettings?.FileRegistrationSetupV2?.CopyRegistrationPeference?.UseExistingProjectConfigValue ?? false;
            }
            set
            {
                // The notification below is raised even when nothing was stored (same value or no
                // workspace). A bound control therefore re-reads the getter: ticking it while
                // CurrentWorkspaceInfo is null shows false again.
                if (UseExistingProjectConfigValue != value &&
                     CurrentWorkspaceInfo != null)
                {
                    CurrentWorkspaceInfo.WorkspaceSettings.FileRegistrationSetupV2.CopyRegistrationPeference.UseExistingProjectConfigValue = value;
                    MarkCurrentWorksapceAsDirty();
                }
                RefreshProperty(nameof(UseExistingProjectConfigValue));
            }
        }

        /// <summary>
        /// Same pattern as UseExistingProjectConfigValue, for the mapping config flag.
        /// </summary>
        public bool UseExistingMappingConfigValue
        {
            get
            {
                return CurrentWorkspaceInfo?.WorkspaceSettings?.FileRegistrationSetupV2?.CopyRegistrationPeference?.UseExistingMappingConfigValue ?? false;
            }
            set
            {
                if (UseExistingMappingConfigValue != value &&
                     CurrentWorkspaceInfo != null)
                {
                    CurrentWorkspaceInfo.WorkspaceSettings.FileRegistrationSetupV2.CopyRegistrationPeference.UseExistingMappingConfigValue = value;
                    MarkCurrentWorksapceAsDirty();
                }
                RefreshProperty(nameof(UseExistingMappingConfigValue));
            }
        }

        /// <summary>
        /// Same pattern, for the admins flag.
        /// </summary>
        public bool UseExistingAdminsValue
        {
            get
            {
                return CurrentWorkspaceInfo?.WorkspaceSettings?.FileRegistrationSetupV2?.CopyRegistrationPeference?.UseExistingAdminsValue ?? false;
            }
            set
            {
                if (UseExistingAdminsValue != value &&
                     CurrentWorkspaceInfo != null)
                {
                    CurrentWorkspaceInfo.WorkspaceSettings.FileRegistrationSetupV2.CopyRegistrationPeference.UseExistingAdminsValue = value;
                    MarkCurrentWorksapceAsDirty();
                }
                RefreshProperty(nameof(UseExistingAdminsValue));
            }
        }

        /// <summary>
        /// Same pattern, for the workset set flag.
        /// </summary>
        public bool UseExistingWorksetSetValue
        {
            get
            {
                return CurrentWorkspaceInfo?.WorkspaceSettings?.FileRegistrationSetupV2?.CopyRegistrationPeference?.UseExistingWorksetSetValue ?? false;
            }
            set
            {
                if (UseExistingWorksetSetValue != value &&
                     CurrentWorkspaceInfo != null)
                {
                    CurrentWorkspaceInfo.WorkspaceSettings.FileRegistrationSetupV2.CopyRegistrationPeference.UseExistingWorksetSetValue = value;
                    MarkCurrentWorksapceAsDirty();
                }
                RefreshProperty(nameof(UseExistingWorksetSetValue));
            }
        }

        private void MarkCurrentWorksapceAsDirty()
        {
            // The comparison with false is true only for an existing workspace not yet dirty. A
            // null workspace is skipped, and a workspace that is already dirty is not written
            // again.
            if (CurrentWorkspaceInfo?.IsModelDirty == false)
            {
                CurrentWorkspaceInfo.IsModelDirty = true;
            }
        }

        private static void CurrentWorkspaceInfoPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            // This static callback serves every instance. The source is cast back to the control,
            // and the four flag names are raised so bindings read them from the new workspace.
            var ctrl = source as ProjectOrFamilyRegistrationSettingOverviewControl;
            if (source is ProjectOrFamilyRegistrationSettingOverviewControl ctrlTemp)
                ctrlTemp.RefreshProperty(nameof(UseExistingMappingConfigValue));

            ctrl?.RefreshProperty(nameof(UseExistingProjectConfigValue));
            ctrl?.RefreshProperty(nameof(UseExistingAdminsValue));
            ctrl?.RefreshProperty(nameof(UseExistingWorksetSetValue));

        }

        /// <summary>
        /// Read from DataContext on each access; null when DataContext is of another type.
        /// </summary>
        public Soap.Models.FileRegistrationSetupV2 FileRegistrationSetupV2 => DataContext as FileRegistrationSetupV2;

        public ActionRelayParameterCommand EditProjectAutoRegistrationSettingsCommand { get; }

        /// <summary>
        /// Open the rules dialog for registering a Revit file
        /// </summary>
        /// <param name="param"></param>
        private void EditProjectAutoRegistrationSettings(object param)
        {
            // Convert.ToInt32 turns a null parameter into 0 and parses strings such as "2", so a
            // XAML CommandParameter can be numeric or text. The indexes mean 0 template, 1
            // non-workshared, 2 workshared and 3 family rules.
            var ruleIndex = Convert.ToInt32(param);

            // Editing happens on a deep clone, so cancelling the dialog leaves the original setup
            // untouched.
            FileRegistrationSetupV2 copyOfOriginal = FileRegistrationSetupV2.DeepClone();

            FileRegistrationRulesV2 ruleSetToEdit = null;
            // Reset on every call, so a previous family edit (index 3) does not carry over to the
            // other rule sets.
            IsForFamilyRegistration = false;
            if (ruleIndex == 0)
                ruleSetToEdit = copyOfOriginal.TemplateRules;
            else if (ruleIndex == 1)
                ruleSetToEdit = copyOfOriginal.NonWorksharedRules;
            else if (ruleIndex == 2)
                ruleSetToEdit = copyOfOriginal.WorksharedRules;
            else if (ruleIndex == 3)
            {
                ruleSetToEdit = copyOfOriginal.FamilyRules;
                IsForFamilyRegistration = true;
            }

            // A missing rule set on the clone gets a new empty one; for indexes 0 to 3 it is
            // attached to the clone, so edits to it are part of what gets saved.
            if (ruleSetToEdit == null)
            {
                ruleSetToEdit = FileRegistrationRulesV2.Create();
                if (ruleIndex == 0)
                    copyOfOriginal.TemplateRules = ruleSetToEdit;
                else if (ruleIndex == 1)
                    copyOfOriginal.NonWorksharedRules = ruleSetToEdit;
                else if (ruleIndex == 2)
                    copyOfOriginal.WorksharedRules = ruleSetToEdit;
                else if (ruleIndex == 3)
                    copyOfOriginal.FamilyRules = ruleSetToEdit;
            }

            var window = Window.GetWindow(this);
            RegistrationRulesView dialog = new RegistrationRulesView(window);
            // The Revit document is looked up only when an application object is available and
            // still valid. Otherwise doc stays null, as it also does when there is no active
            // document.
            var app = SoapApplication.TryGettingRevitApplication();
            Autodesk.Revit.DB.Document doc = null;
            if (app?.IsValidObject == true)
            {
                doc = (new Autodesk.Revit.UI.UIApplication(app)).ActiveUIDocument?.Document;
            }
            var dTCxt = DesignTimeContext.PrepateFor_ParameterCondition(doc);
            // The view model receives a rule set belonging to the clone, so its edits land in
            // copyOfOriginal.
            var vm = RegistrationRulesViewModel.Create(ruleSetToEdit, IsForFamilyRegistration, ruleIndex);
            dialog.DataContext = vm;
            vm.View = dialog; //viewmodel knows about view
            vm.AssociatedWindow = dialog; //viewmodel knows about view's window

            // ShowDialog blocks until the dialog closes; a false or null result leaves the
            // workspace as it was and drops the clone.
            var result = dialog.ShowDialog();
            if (result.GetValueOrDefault(false))
            {
                // On OK the whole clone is passed on, carrying the edited rule set together with
                // its copies of the other rule sets.
                CurrentWorkspaceInfo.ChangePreferenceForFileRegisteration(copyOfOriginal);
            }

        }
    }
}
