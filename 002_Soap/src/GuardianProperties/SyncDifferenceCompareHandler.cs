/*
 * Opens a modal comparison window for a property item and its counterpart, picking the window and
 * view model by the primary item's property type. For each of the four handled types it builds the
 * view with no owner, creates the view model from both items, links the view model and the window
 * to each other, shows the window modally and detaches the DataContext once it closes. A null
 * primary item or any other property type opens nothing.
 */
using Soap.GuardianPropertyContract;
using MelreNix.Model;

namespace Soap.GuardianProperties
{
    public class SyncDifferenceCompareHandler
    {
        /// <summary>
        /// Column captions for the project side and the cloud side, read once from the localized
        /// resources when the class is first touched.
        /// </summary>
        public static readonly string InProjectColumnName = Properties.Resources.CompareView_InProjectColumnHeader;
        public static readonly string InCloudColumnName = Properties.Resources.CompareView_InCloudColumnHeader;

        /// <summary>
        /// Blocks until the chosen compare window is closed, since each branch calls ShowDialog;
        /// only the primary item's type selects the branch, and the counterpart is passed through
        /// to Create unchecked.
        /// </summary>
        public static void OpenCompareDialog(IPropertyItem propertyItem, IPropertyItem counterpartPropertyItem)
        {
            if (propertyItem != null)
            {
                switch (propertyItem.PropertyType)
                {
                    case PropertyType.SystemFamily:
                        var systemFamilyTypesCompareView = new SystemFamilyTypesCompareView(null);
                        // The using block releases the view model even if showing the window
                        // throws.
                        using (SystemFamilyTypesCompareViewModel viewModel = SystemFamilyTypesCompareViewModel.Create(propertyItem, counterpartPropertyItem))
                        {
                            viewModel.AssociatedWindow = systemFamilyTypesCompareView;
                            systemFamilyTypesCompareView.DataContext = viewModel;
                            systemFamilyTypesCompareView.ShowDialog();
                            // Clearing the DataContext after the modal window returns detaches its
                            // bindings before the view model is disposed.
                            systemFamilyTypesCompareView.DataContext = null;
                            viewModel.Dispose();
                        }
                        break;

                    case PropertyType.SharedParameter:
                        var sharedParametersCompareView = new SharedParametersCompareView(null);
                        using (SharedParametersCompareViewModel viewModel = SharedParametersCompareViewModel.Create(propertyItem, counterpartPropertyItem))
                        {
                            viewModel.AssociatedWindow = sharedParametersCompareView;
                            sharedParametersCompareView.DataContext = viewModel;
                            sharedParametersCompareView.ShowDialog();
                            sharedParametersCompareView.DataContext = null;
                            viewModel.Dispose();
                        }
                        break;

                    case PropertyType.ViewFilter:
                        var viewFiltersCompareView = new ViewFiltersCompareView(null);
                        using (ViewFiltersCompareViewModel viewModel = ViewFiltersCompareViewModel.Create(propertyItem, counterpartPropertyItem))
                        {
                            viewModel.AssociatedWindow = viewFiltersCompareView;
                            viewFiltersCompareView.DataContext = viewModel;
                            viewFiltersCompareView.ShowDialog();
                            viewFiltersCompareView.DataContext = null;
                            viewModel.Dispose();
                        }
                        break;

                    case PropertyType.LineStyle:
                        var lineStylesCompareView = new LineStylesCompareView(null);
                        using (LineStylesCompareViewModel viewModel = LineStylesCompareViewModel.Create(propertyItem, counterpartPropertyItem))
                        {
                            viewModel.AssociatedWindow = lineStylesCompareView;
                            lineStylesCompareView.DataContext = viewModel;
                            lineStylesCompareView.ShowDialog();
                            lineStylesCompareView.DataContext = null;
                            viewModel.Dispose();
                        }
                        break;
                }
            }
        }
    }
}
