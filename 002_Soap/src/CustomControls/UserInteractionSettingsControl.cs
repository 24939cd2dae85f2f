using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Soap.Model;
using Soap.Models;
using Soap.ProjectConfigs;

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
        /// Raised after the user ticks or clears one of the settings.
        /// </summary>
        public event EventHandler<UserInteractionSettingsChangedEventArgs> UserInteractionSettingsChanged;

        /// <summary>
        /// One check box per setting, bound to that member of <see cref="UserInteractionSettings"/>.
        /// </summary>
        public UserInteractionSettingsControl()
        {
            var panel = new StackPanel();
            foreach (var (member, caption) in new[]
            {
                (nameof(Models.UserInteractionSettings.PromptUserForUnpin), Properties.Resources.UserInteractionSettingsControl_ProtectedPin_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableEditFamilyProtection), Properties.Resources.UserInteractionSettingsControl_ProtectedFamily_Checkbox),
                (nameof(Models.UserInteractionSettings.PromptUserForEditFamily), Properties.Resources.UserInteractionSettingsControl_EditFamilies_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableMirrorFamilyProtection), Properties.Resources.UserInteractionSettingsControl_MirrorProtectionSettings_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableFamilyTypeProtection), Properties.Resources.UserInteractionSettingsControl_ModifyTypePropertiesRules_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableViewTemplateProtection), Properties.Resources.UserInteractionSettingsControl_ModifyViewTemplateRules_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableViewFilterProtection), Properties.Resources.UserInteractionSettingsControl_ModifyViewFilterRules_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableGroupProtection), Properties.Resources.UserInteractionSettingsControl_GroupProtection_Checkbox),
                (nameof(Models.UserInteractionSettings.PromptUserForCopyInPlaceFamily), Properties.Resources.UserInteractionSettingsControl_CopyInPlaceFamilies_Checkbox),
                (nameof(Models.UserInteractionSettings.PromptUserForDeleteWithDependents), Properties.Resources.UserInteractionSettingsControl_DeleteWithDependents_Checkbox),
                (nameof(Models.UserInteractionSettings.PromptUserForDuplicates), Properties.Resources.UserInteractionSettingsControl_DuplicateProperties_Checkbox),
                (nameof(Models.UserInteractionSettings.AutoMergeIncomingDupFamilies), Properties.Resources.UserInteractionSettingsControl_AutoMergeDuplicateFamilies_Checkbox),
                (nameof(Models.UserInteractionSettings.AskToRememberOnRenameFamily), Properties.Resources.UserInteractionSettingsControl_RememberWhenRenameFamilies_Checkbox),
                (nameof(Models.UserInteractionSettings.SuppressPromptOnRenameLevel), Properties.Resources.UserInteractionSettingsControl_SuppressPromptOnRenameLevel_Checkbox),
                (nameof(Models.UserInteractionSettings.SuppressPromptOnRenameView), Properties.Resources.UserInteractionSettingsControl_SuppressPromptOnRenameView_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableHideElementsInView), Properties.Resources.UserInteractionSettingsControl_HideElementsInView_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableParameterPrompts), Properties.Resources.UserInteractionSettingsControl_EnableParameterPrompts_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableViewportSelectionTool), Properties.Resources.UserInteractionSettingsControl_EnableViewportSelectionTool_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableWorksetManagerTool), Properties.Resources.UserInteractionSettingsControl_EnableWorksetSharing_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableRunWorkSetAutomatically), Properties.Resources.UserInteractionSettingsControl_EnableRunWorksetAutomatically_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableSetActiveWorkset), Properties.Resources.UserInteractionSettingsControl_EnableSetActiveWorkset_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableWarningTracking), Properties.Resources.UserInteractionSettingsControl_WarningTracking_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableSyncManagement), Properties.Resources.UserInteractionSettingsControl_SyncManagement_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableLibrarySettings), Properties.Resources.UserInteractionSettingsControl_LibrarySettings_Checkbox),
                (nameof(Models.UserInteractionSettings.EnableFamilyLibrarySettings), Properties.Resources.UserInteractionSettingsControl_FamilyLibrarySettings_Checkbox),
            })
            {
                var checkBox = new CheckBox { Content = caption };
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding(nameof(UserInteractionSettings) + "." + member) { Source = this });
                checkBox.Click += (sender, e) => UserInteractionSettingsChanged?.Invoke(this, new UserInteractionSettingsChangedEventArgs(null, UserInteractionSettings));
                panel.Children.Add(checkBox);
            }
            Content = new ScrollViewer { Content = panel };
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
