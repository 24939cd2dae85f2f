using Soap.DuplicateInterceptor;
using Soap.Extensions;
using Soap.GuardianDTOContract;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CloudProperty = Soap.Models.CloudProperty;
using Soap.Models;
using Soap.CloudProperties.DynamicParameters;
using Soap.Models.Enums;
using Soap.CustomControls;
namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for SystemFamilyTypesCompareView.xaml
    /// </summary>
    public partial class SystemFamilyTypesCompareView : IAssociatedWindow
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentWindow">Parent window</param>
        public SystemFamilyTypesCompareView(Window parentWindow)
        {
            // Loads the XAML-defined controls first, so the owner assignment below applies to a
            // fully built window.
            InitializeComponent();

            // With no WPF parent, the Revit main window is made the owner so the dialog stays
            // above Revit; the early return keeps Owner from being overwritten with null.
            if (parentWindow == null)
            {
                RevitParentWindow.SetRevitAsParent(this);
                return;
            }

            Owner = parentWindow;
        }

        /// <inheritdoc />
        object IAssociatedWindow.DataContext
        {
            // Routes the interface's DataContext to the WPF DataContext, so setting it through
            // IAssociatedWindow drives the XAML bindings.
            get => DataContext;
            set => DataContext = value;
        }

        /// <inheritdoc />
        public Window GetWindow() => this;
    }

    /// <summary>
    /// View model for SystemFamilyTypesCompareView
    /// </summary>
    public class SystemFamilyTypesCompareViewModel : ViewModelBase
    {
        #region Instance Creation  

        /// <summary>
        /// Creates view model for SystemFamilyTypeCompareView by using given property item and its counterpart property item.
        /// </summary>
        /// <param name="propertyItem">IPropertyItem</param>
        /// <param name="counterpartPropertyItem">IPropertyItem</param>
        /// <returns>SystemFamilyTypesCompareViewModel</returns>
        private SystemFamilyTypesCompareViewModel(IPropertyItem propertyItem, IPropertyItem counterpartPropertyItem)
        {
            // The caller may pass either side first; IsCloudProperty on the first item decides
            // which one is the cloud side, and the other is taken as the project side.
            IPropertyItem projectPropertyItem = null;
            IPropertyItem cloudPropertyItem = null;

            if (propertyItem.IsCloudProperty)
            {
                cloudPropertyItem = propertyItem;
                projectPropertyItem = counterpartPropertyItem;
            }
            else
            {
                projectPropertyItem = propertyItem;
                cloudPropertyItem = counterpartPropertyItem;
            }

            var projectParameters = projectPropertyItem.GuardianPropertyRepresentation.ParameterCollection;
            var cloudParameters = cloudPropertyItem.GuardianPropertyRepresentation.ParameterCollection;

            // The clone cloud properties are saved here and written back at the end, so any change
            // made to them while the compare context is built is undone.
            var projectCloudProperty = (projectPropertyItem as IParameterizedProperty).CloneGuardianCloudProperty;
            var cloudCloudProperty = (cloudPropertyItem as IParameterizedProperty).CloneGuardianCloudProperty;

            // Deep clone to avoid disturbing the original instances of parameter
            // set their parameters for the view to manipulate.
            projectPropertyItem.GuardianPropertyRepresentation.ParameterCollection = SoapCommonUtils.DeepClone(projectParameters);
            // Both collections are swapped for deep clones before column names, compare mode and
            // difference flags are written, so the originals held in projectParameters and
            // cloudParameters stay unmarked.
            cloudPropertyItem.GuardianPropertyRepresentation.ParameterCollection = SoapCommonUtils.DeepClone(cloudParameters);

            // Update both property items' parameters in terms of the column name and compare mode.
            SetPropertyColumnName(projectPropertyItem);
            // Column names must be set before the adapter is initialised, because the adapter
            // reads the parameters as they stand when it builds the context.
            SetPropertyColumnName(cloudPropertyItem);

            var comparableProperties = new List<IPropertyItem>() { projectPropertyItem, cloudPropertyItem };
            // Difference flags are set on the cloned parameters only; they must be set before the
            // adapter builds the context so the view can show them.
            CompareProperties(projectPropertyItem, cloudPropertyItem);

            // Ensure the parameter data context for the compare mode of syncing differences.
            // A separate parameter data context is used for the compare mode so that the
            // dialog's own data context is not affected.
            var compareViewParameterAdapter = new PropertyTypeParameterAdapter(true);
            // The adapter is built in compare mode (true) and is given both items, so the context
            // holds the project and cloud columns side by side.
            compareViewParameterAdapter.InitializePropertyParameterDataContext(comparableProperties, propertyItem.Context, false);
            ParameterContext = compareViewParameterAdapter?.InitializeParameterControlContext();

            // Once done; revert to the original state of property item's parameter.
            ResetPropertyColumnName(projectPropertyItem);
            // Reset runs on the clones, which are still attached at this point; the context built
            // above keeps references to those clones.
            ResetPropertyColumnName(cloudPropertyItem);

            // Restores the original collections, so the property items leave this constructor with
            // the parameters they came in with.
            projectPropertyItem.GuardianPropertyRepresentation.ParameterCollection = projectParameters;
            cloudPropertyItem.GuardianPropertyRepresentation.ParameterCollection = cloudParameters;

            (projectPropertyItem as IParameterizedProperty).CloneGuardianCloudProperty = projectCloudProperty;
            (cloudPropertyItem as IParameterizedProperty).CloneGuardianCloudProperty = cloudCloudProperty;
        }

        /// <summary>
        /// Marks the parameters of both property items that differ from their counterparts.
        /// The ordinate dimension setting is excluded from the comparison unless it is set to ordinate.
        /// </summary>
        /// <param name="projectPropertyItem">IPropertyItem</param>
        /// <param name="cloudPropertyItem">IPropertyItem</param>
        private static void CompareProperties(IPropertyItem projectPropertyItem, IPropertyItem cloudPropertyItem)
        {
            // Descriptions in this list are skipped by the equality comparer.
            var filteredParameterDescription = new List<string>(); ;

            // Unless the dimension setting is ordinate, it is not compared
            var ordinateDimensionSettingTypes = projectPropertyItem.GuardianPropertyRepresentation.ParameterCollection?
                        .FirstOrDefault(x => x.ID == -1006467L)?.ValueAsString;

            // When the ordinate setting parameter is missing, its value is null, which never
            // equals the Ordinate description, so the ordinate details are excluded.
            if (!string.Equals(ordinateDimensionSettingTypes, DimensionStringType.Ordinate.GetDescription()))
                filteredParameterDescription.Add("OrdinateDimensionSettingDetails");

            var cloudParameters = cloudPropertyItem.GuardianPropertyRepresentation.ParameterCollection;
            var projectParameters = projectPropertyItem.GuardianPropertyRepresentation.ParameterCollection;

            var customEqualityComparer = new CustomEqualityComparer(additionalIgnoreProperties: filteredParameterDescription);

            foreach (var projectParameter in projectParameters)
            {
                // Parameters are matched by name and only the first cloud match is used; a project
                // parameter that has no cloud match is handled in the checks below.
                var cloudParameter = cloudParameters?.FirstOrDefault(x => x.Name == projectParameter.Name);

                // First cloud parameter of property should be matched against project parameter.
                if (cloudParameter != null && !CloudProperty.CompareParameter(customEqualityComparer, projectParameter, cloudParameter))
                {
                    projectParameter.IsCounterPartDifferent = true;
                    cloudParameter.IsCounterPartDifferent = true;
                }
            }

            // Runs in both directions, so a parameter that exists on only one side is flagged on
            // that side.
            CheckForAdditionalParameters(cloudParameters, projectParameters);
            CheckForAdditionalParameters(projectParameters, cloudParameters);
        }

        /// <summary>
        /// Compares additional added parameters in the parameter list in terms of counterpart differences
        /// </summary>
        /// <param name="parameters"> Current Compare Parameters</param>
        /// <param name="counterpartParameters">Counter Part Parameters</param>
        private static void CheckForAdditionalParameters(IList<GuardianParameter> parameters, IList<GuardianParameter> counterpartParameters)
        {
            // The check is skipped only when every parameter is marked as a family document; a
            // null entry counts as not a family document.
            if (parameters.Any(x=> x?.IsFamilyDocument != true))
            {
                var counterPartParameterNameList = counterpartParameters.Select(x => x.Name)?.ToList();

                foreach (var parameter in parameters)
                {
                    // Only positive IDs are checked, so parameters with zero or negative IDs are
                    // never flagged just for lacking a counterpart.
                    if (parameter.ID > 0 && !counterPartParameterNameList.Contains(parameter.Name))
                        parameter.IsCounterPartDifferent = true;
                }
            }
        }

        /// <summary>
        /// Set up column headers and compare mode on individual parameter.
        /// </summary>
        /// <param name="propertyItem">Property item</param>
        private static void SetPropertyColumnName(IPropertyItem propertyItem)
        {
            if (propertyItem is IParameterizedProperty parameterizedProperty)
            {
                // Setting up column header to distinct both property items from each other.
                // When cloud property; set "In Cloud", else "In Project"
                var headerName = SyncDifferenceCompareHandler.InProjectColumnName;
                if (propertyItem.IsCloudProperty)
                {
                    headerName = SyncDifferenceCompareHandler.InCloudColumnName;
                }

                parameterizedProperty.PropertyColumnName = headerName;

                // Set column header for all parameters as well so that the greyed out
                // parameter in case of counterpart missing will also display the column
                // header correctly.
                if (propertyItem.GuardianPropertyRepresentation?.ParameterCollection?.Any() == true)
                {
                    // Each parameter also gets the header and compare mode, so a parameter whose
                    // counterpart is missing still shows under the correct column.
                    foreach (var parameter in propertyItem.GuardianPropertyRepresentation?.ParameterCollection)
                    {
                        parameter.PropertyColumnName = headerName;
                        parameter.IsCompareMode = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resets column header and compare mode on individual parameter to their natural mode.
        /// </summary>
        /// <param name="propertyItem">Property item</param>
        private static void ResetPropertyColumnName(IPropertyItem propertyItem)
        {
            if (propertyItem is IParameterizedProperty parameterizedProperty)
            {
                // Null clears the header and returns the item to its normal, non-compare display.
                parameterizedProperty.PropertyColumnName = null;

                if (propertyItem.GuardianPropertyRepresentation?.ParameterCollection?.Any() == true)
                {
                    foreach (var parameter in propertyItem.GuardianPropertyRepresentation?.ParameterCollection)
                    {
                        parameter.PropertyColumnName = null;
                        parameter.IsCompareMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// Use this to create instance of SystemFamilyTypesCompareViewModel
        /// </summary>
        /// <param name="propertyItem">Project property item</param>
        /// <param name="counterpartPropertyItem">Cloud property item</param>
        /// <returns>SystemFamilyTypesCompareViewModel</returns>
        public static SystemFamilyTypesCompareViewModel Create(IPropertyItem propertyItem, IPropertyItem counterpartPropertyItem) => new SystemFamilyTypesCompareViewModel(propertyItem, counterpartPropertyItem);

        #endregion
        #region Bindable Properties   

        private ParameterControlContext _parameterContext;
        /// <summary>
        /// Gets or sets the parameter control context needed for the dynamic parameter control generator of 
        /// Common parameter in SystemFamilyTypeCompareView.
        /// NOTE: The actual property item data and configuration parameter is injected here.
        /// </summary>
        public ParameterControlContext ParameterContext
        {
            get => _parameterContext;
            set
            {
                if (Equals(_parameterContext, value))
                    return;

                _parameterContext = value;
                OnPropertyChanged(nameof(ParameterContext));
            }
        }

        #endregion
    }
}
