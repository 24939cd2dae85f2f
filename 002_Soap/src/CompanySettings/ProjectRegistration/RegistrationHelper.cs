/*
 * Static helpers that open a modal picker for a mapping set or a project config, given the current
 * value. Each returns the selection only when the dialog closes with a true DialogResult, and null
 * otherwise.
 */
using System.Windows;
using Soap.CloudProperties;
using Soap.Models;
using Soap.NestedCondition.Dialogs;
using Soap.ProjectConfigs;
using Soap.SessionCaching;
using Soap.Utils;

namespace Soap.CompanySettings.ProjectRegistration
{
    public class RegistrationHelper
    {
        public static MappingSet ShowMappingConfigDialog(MappingSet mappingSet, Window window)
        {
            MappingSet result = null;
            var vm = new MapsetsSelectionViewModel(null, mappingSet, addNoneOption: true);
            var view = new MapsetsSelectionView(window);
            vm.View = view;
            vm.AssociatedWindow = view;

            view.DataContext = vm;
            view.ShowDialog();

            // The selection is read before DataContext is cleared. A choice whose Item is not a
            // MappingSet, such as the added none option, also yields null, the same as cancelling.
            var selectedMappingSet = vm.SelectedMapset?.Item as MappingSet;
            view.DataContext = null;
            if (view.DialogResult.GetValueOrDefault(false))
            {
                result = selectedMappingSet;
            }

            return result;
        }

        public static ProjectConfig ShowProjectConfigDialog(ProjectConfig projectConfig, Window window)
        {
            ProjectConfig result = null;
            // There is no none option here, and unlike the mapping dialog, only AssociatedWindow
            // is assigned, not View.
            var vm = new SelectProjectConfigViewModel(projectConfig, addNoneOption: false);
            var view = new SelectProjectConfigView(window);
            vm.AssociatedWindow = view;

            view.DataContext = vm;
            view.ShowDialog();

            var selectedProjectConfig = vm.SelectedProjectConfig?.Item;
            view.DataContext = null;
            if (view.DialogResult.GetValueOrDefault(false))
            {
                result = selectedProjectConfig;
            }

            return result;
        }

    }
}
