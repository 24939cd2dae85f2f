using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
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
