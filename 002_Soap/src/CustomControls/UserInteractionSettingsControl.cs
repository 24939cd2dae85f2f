using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Soap.CompanySettings;
using Soap.Extensions;
using Soap.Model;
using Soap.Models;
using Soap.MVVM;
using Soap.ProjectConfigs;
using Soap.Windows;

namespace Soap.CustomControls
{
    /// <summary>
    /// The project settings' user-interaction part; it also picks the configs that settings are
    /// copied to.
    /// </summary>
    public class UserInteractionSettingsControl : UserControl
    {
        public static readonly DependencyProperty UserInteractionSettingsProperty = DependencyProperty.Register(nameof(UserInteractionSettings),
            typeof(UserInteractionSettings), typeof(UserInteractionSettingsControl), new PropertyMetadata(null));

        public UserInteractionSettings UserInteractionSettings
        {
            get => (UserInteractionSettings)GetValue(UserInteractionSettingsProperty);
            set => SetValue(UserInteractionSettingsProperty, value);
        }

        /// <summary>
        /// The config whose settings these are, where configs are edited; only then are the copy
        /// buttons shown.
        /// </summary>
        public static readonly DependencyProperty SelectedProjectConfigProperty = DependencyProperty.Register(nameof(SelectedProjectConfig),
            typeof(ProjectConfig), typeof(UserInteractionSettingsControl), new PropertyMetadata(null,
                (d, e) => ((UserInteractionSettingsControl)d)._copyButtons.ForEach(x => x.Visibility = e.NewValue != null ? Visibility.Visible : Visibility.Collapsed)));

        public ProjectConfig SelectedProjectConfig
        {
            get => (ProjectConfig)GetValue(SelectedProjectConfigProperty);
            set => SetValue(SelectedProjectConfigProperty, value);
        }

        private readonly List<Button> _copyButtons = new List<Button>();

        /// <summary>
        /// Raised after the user ticks or clears one of the settings, or takes a setting's editor.
        /// </summary>
        public event EventHandler<UserInteractionSettingsChangedEventArgs> UserInteractionSettingsChanged;

        /// <summary>
        /// Raised when the user copies one setting of the selected config to other configs.
        /// </summary>
        public event EventHandler<PropagateProjectConfigSettingsEventArgs> PropagateProjectConfigSettings;

        /// <summary>
        /// One check box per setting, bound to that member of <see cref="UserInteractionSettings"/>;
        /// beside it the button copying the setting to other configs (with the flag naming it) and,
        /// for a setting with details, the button opening their editor.
        /// </summary>
        public UserInteractionSettingsControl()
        {
            var panel = new StackPanel();
            foreach (var (member, caption, propagateSettingsOptions, edit) in new (string, string, PropagateSettingsOptions, Action<UserInteractionSettings>)[]
            {
                (nameof(Models.UserInteractionSettings.PromptUserForUnpin), Properties.Resources.UserInteractionSettingsControl_ProtectedPin_Checkbox,
                    new PropagateSettingsOptions(propagatePinProtection: true), null),
                (nameof(Models.UserInteractionSettings.EnableEditFamilyProtection), Properties.Resources.UserInteractionSettingsControl_ProtectedFamily_Checkbox,
                    new PropagateSettingsOptions(propagateEditFamilyProtection: true), null),
                (nameof(Models.UserInteractionSettings.PromptUserForEditFamily), Properties.Resources.UserInteractionSettingsControl_EditFamilies_Checkbox,
                    null, null),
                (nameof(Models.UserInteractionSettings.EnableMirrorFamilyProtection), Properties.Resources.UserInteractionSettingsControl_MirrorProtectionSettings_Checkbox,
                    new PropagateSettingsOptions(propagateMirrorProtection: true), null),
                (nameof(Models.UserInteractionSettings.EnableFamilyTypeProtection), Properties.Resources.UserInteractionSettingsControl_ModifyTypePropertiesRules_Checkbox,
                    new PropagateSettingsOptions(propagateFamilyTypeProtection: true), null),
                (nameof(Models.UserInteractionSettings.EnableViewTemplateProtection), Properties.Resources.UserInteractionSettingsControl_ModifyViewTemplateRules_Checkbox,
                    new PropagateSettingsOptions(propagateViewTemplateProtection: true), null),
                (nameof(Models.UserInteractionSettings.EnableViewFilterProtection), Properties.Resources.UserInteractionSettingsControl_ModifyViewFilterRules_Checkbox,
                    new PropagateSettingsOptions(propagateViewFilterProtection: true), null),
                (nameof(Models.UserInteractionSettings.EnableGroupProtection), Properties.Resources.UserInteractionSettingsControl_GroupProtection_Checkbox,
                    new PropagateSettingsOptions(propagateGroupProtection: true), EditGroupProtectionSetting),
                (nameof(Models.UserInteractionSettings.PromptUserForCopyInPlaceFamily), Properties.Resources.UserInteractionSettingsControl_CopyInPlaceFamilies_Checkbox,
                    new PropagateSettingsOptions(propagateCopyProtection: true), EditCopyProtectionSetting),
                (nameof(Models.UserInteractionSettings.PromptUserForDeleteWithDependents), Properties.Resources.UserInteractionSettingsControl_DeleteWithDependents_Checkbox,
                    new PropagateSettingsOptions(propagateDeleteProtection: true), null),
                (nameof(Models.UserInteractionSettings.PromptUserForDuplicates), Properties.Resources.UserInteractionSettingsControl_DuplicateProperties_Checkbox,
                    new PropagateSettingsOptions(propagatePromptForUserDuplicates: true), null),
                (nameof(Models.UserInteractionSettings.AutoMergeIncomingDupFamilies), Properties.Resources.UserInteractionSettingsControl_AutoMergeDuplicateFamilies_Checkbox,
                    new PropagateSettingsOptions(propagateAutoMergeIncomingDupFamilies: true), null),
                (nameof(Models.UserInteractionSettings.AskToRememberOnRenameFamily), Properties.Resources.UserInteractionSettingsControl_RememberWhenRenameFamilies_Checkbox,
                    new PropagateSettingsOptions(propagateRememberOnRenameFamily: true), null),
                (nameof(Models.UserInteractionSettings.SuppressPromptOnRenameLevel), Properties.Resources.UserInteractionSettingsControl_SuppressPromptOnRenameLevel_Checkbox,
                    new PropagateSettingsOptions(propagateSuppressPromptOnRenameLevel: true), null),
                (nameof(Models.UserInteractionSettings.SuppressPromptOnRenameView), Properties.Resources.UserInteractionSettingsControl_SuppressPromptOnRenameView_Checkbox,
                    new PropagateSettingsOptions(propagateSuppressPromptOnRenameView: true), null),
                (nameof(Models.UserInteractionSettings.EnableHideElementsInView), Properties.Resources.UserInteractionSettingsControl_HideElementsInView_Checkbox,
                    new PropagateSettingsOptions(propagateHideElementsInView: true), null),
                (nameof(Models.UserInteractionSettings.EnableParameterPrompts), Properties.Resources.UserInteractionSettingsControl_EnableParameterPrompts_Checkbox,
                    new PropagateSettingsOptions(propagateParameterPrompts: true), null),
                (nameof(Models.UserInteractionSettings.EnableViewportSelectionTool), Properties.Resources.UserInteractionSettingsControl_EnableViewportSelectionTool_Checkbox,
                    new PropagateSettingsOptions(propagateViewportSelectionTool: true), null),
                (nameof(Models.UserInteractionSettings.EnableWorksetManagerTool), Properties.Resources.UserInteractionSettingsControl_EnableWorksetSharing_Checkbox,
                    new PropagateSettingsOptions(propagateWorksetManagerTool: true), null),
                (nameof(Models.UserInteractionSettings.EnableRunWorkSetAutomatically), Properties.Resources.UserInteractionSettingsControl_EnableRunWorksetAutomatically_Checkbox,
                    new PropagateSettingsOptions(propagateRunWorkSetAutomatically: true), null),
                (nameof(Models.UserInteractionSettings.EnableSetActiveWorkset), Properties.Resources.UserInteractionSettingsControl_EnableSetActiveWorkset_Checkbox,
                    new PropagateSettingsOptions(propagateSetActiveWorkset: true), null),
                (nameof(Models.UserInteractionSettings.EnableWarningTracking), Properties.Resources.UserInteractionSettingsControl_WarningTracking_Checkbox,
                    new PropagateSettingsOptions(propagateWarningTracking: true), null),
                (nameof(Models.UserInteractionSettings.EnableSyncManagement), Properties.Resources.UserInteractionSettingsControl_SyncManagement_Checkbox,
                    new PropagateSettingsOptions(propagateSyncManagement: true), EditSyncManagementSettings),
                (nameof(Models.UserInteractionSettings.EnableLibrarySettings), Properties.Resources.UserInteractionSettingsControl_LibrarySettings_Checkbox,
                    null, null),
                (nameof(Models.UserInteractionSettings.EnableFamilyLibrarySettings), Properties.Resources.UserInteractionSettingsControl_FamilyLibrarySettings_Checkbox,
                    new PropagateSettingsOptions(propagateFamilyLibraryProtection: true), null),
            })
            {
                var row = new DockPanel();
                if (propagateSettingsOptions != null)
                {
                    var copyButton = new Button { Content = Properties.Resources.Common_Copy, Visibility = Visibility.Collapsed,
                        ToolTip = Properties.Resources.UserInteractionSettingsControl_Tooltip_CopyThisSettingToProjectConfig };
                    copyButton.Click += (sender, e) => CopySettingToProjectConfigs(propagateSettingsOptions);
                    DockPanel.SetDock(copyButton, Dock.Right);
                    row.Children.Add(copyButton);
                    _copyButtons.Add(copyButton);
                }
                if (edit != null)
                {
                    var editButton = new Button { Content = Properties.Resources.Common_Edit };
                    editButton.Click += (sender, e) => { if (UserInteractionSettings != null) edit(UserInteractionSettings); };
                    DockPanel.SetDock(editButton, Dock.Right);
                    row.Children.Add(editButton);
                }
                var checkBox = new CheckBox { Content = caption };
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(UserInteractionSettings) + "." + member) { Source = this });
                checkBox.Click += (sender, e) => UserInteractionSettingsChanged?.Invoke(this, new UserInteractionSettingsChangedEventArgs(null, UserInteractionSettings));
                row.Children.Add(checkBox);
                panel.Children.Add(row);
            }
            Content = new ScrollViewer { Content = panel };
        }

        /// <summary>
        /// As the command settings are copied (<see cref="UserCommandSettingsControl"/>): the user
        /// picks the configs, and nothing goes when none is picked.
        /// </summary>
        private void CopySettingToProjectConfigs(PropagateSettingsOptions propagateSettingsOptions)
        {
            var projectConfigsTo = ShowProjectConfigDialog(SelectedProjectConfig, Window.GetWindow(this));
            if (projectConfigsTo?.Any() != true)
                return;
            PropagateProjectConfigSettings?.Invoke(this, new PropagateProjectConfigSettingsEventArgs(SelectedProjectConfig, projectConfigsTo, propagateSettingsOptions));
        }

        /// <summary>
        /// Shows a setting's editor; on OK its result is taken into the settings and they are
        /// reported changed.
        /// </summary>
        private void ShowEditor(SoapWindow view, ViewModelBase viewModel, Action takeResult)
        {
            view.DataContext = viewModel;
            viewModel.AssociatedWindow = view;
            if (view.ShowDialog() != true)
                return;
            takeResult();
            UserInteractionSettingsChanged?.Invoke(this, new UserInteractionSettingsChangedEventArgs(null, UserInteractionSettings));
        }

        /// <summary>
        /// The group protection that create-group checks against, edited on a copy.
        /// </summary>
        private void EditGroupProtectionSetting(UserInteractionSettings settings)
        {
            var viewModel = new GroupProtectionSettingViewModel((settings.GroupProtectionSetting ?? GroupProtectionSetting.GetDefault()).DeepClone());
            ShowEditor(new GroupProtectionSettingView(Window.GetWindow(this)), viewModel, () => settings.GroupProtectionSetting = viewModel.GroupProtectionSetting);
        }

        /// <summary>
        /// The copy in-place families prompt: its mode, comment, notice, message and protected
        /// element kinds, which the settings keep as members of their own.
        /// </summary>
        private void EditCopyProtectionSetting(UserInteractionSettings settings)
        {
            var viewModel = new CopyProtectionSettingViewModel(new CopyProtectionSetting
            {
                ProtectionMode = settings.ProtectionModeCopyInPlace ?? (int)ProtectionMode.Warn,
                SendEmail = settings.IsNotifyOnCopyInPlaceFamily,
                ReqComment = settings.IsRequireCommentOnCopyInPlaceFamily,
                Message = settings.AdminCommentForCopyInPlaceFamily,
                MessageRtf = settings.AdminCommentForCopyInPlaceFamilyRtf,
                RTFReference = settings.CopyInPlaceFamilyRTFReference,
                CopyProtectionElementSelection = (settings.CopyProtectionElementSelection ?? CopyProtectionElementSelection.GetDefault()).DeepClone(),
            });
            ShowEditor(new CopyProtectionSettingView(Window.GetWindow(this)), viewModel, () =>
            {
                var setting = viewModel.CopyProtectionSetting;
                settings.ProtectionModeCopyInPlace = setting.ProtectionMode;
                settings.IsNotifyOnCopyInPlaceFamily = setting.SendEmail;
                settings.IsRequireCommentOnCopyInPlaceFamily = setting.ReqComment;
                settings.IsRequirePasswordOnCopyInPlaceFamily = setting.ReqPwd;
                settings.AdminCommentForCopyInPlaceFamily = setting.Message;
                settings.AdminCommentForCopyInPlaceFamilyRtf = setting.MessageRtf;
                settings.CopyInPlaceFamilyRTFReference = setting.RTFReference;
                settings.CopyProtectionElementSelection = setting.CopyProtectionElementSelection;
            });
        }

        /// <summary>
        /// The sync management settings; the editor works on a copy of its own.
        /// </summary>
        private void EditSyncManagementSettings(UserInteractionSettings settings)
        {
            var viewModel = new SyncTrafficInteractionSettingsViewModel(settings.SyncManagementSettings ?? SyncManagementSettings.GetDefaultSyncManagementSettings());
            ShowEditor(new SyncMonitorInteractionSettingsView(Window.GetWindow(this)), viewModel, () => settings.SyncManagementSettings = viewModel.SyncManagementSetting);
        }

        /// <summary>
        /// Lets the user pick several configs other than the given one. Returns them on OK, and
        /// null on cancel.
        /// </summary>
        public static List<ProjectConfig> ShowProjectConfigDialog(ProjectConfig projectConfig, Window window)
        {
            var vm = new SelectProjectConfigViewModel(projectConfig, addNoneOption: false, allowProjectConfigMultiSelect: true);
            var view = new SelectProjectConfigView(window);
            vm.AssociatedWindow = view;

            view.DataContext = vm;
            view.ShowDialog();

            var selectedProjectConfigs = vm.SelectedProjectConfigs?.OfType<SelectableItem<ProjectConfig>>()
                .Select(x => x.Item).Where(x => x != null).ToList();
            view.DataContext = null;

            return view.DialogResult.GetValueOrDefault(false) ? selectedProjectConfigs : null;
        }
    }
}
