using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Forms;
using Soap.MVVM;
using Soap.Utils;
using Soap.GuardianPropertyContract;
using Soap.Models;
using Soap.Models.Enums;
using Soap.GuardianLists.DisplayObject;
using Autodesk.Revit.DB;
using Soap.Extensions;
using Soap.Properties;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for ViewFiltersCompareView.xaml
    /// </summary>
    public partial class ViewFiltersCompareView : IAssociatedWindow
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentWindow">Parent window</param>
        public ViewFiltersCompareView(Window parentWindow)
        {
            InitializeComponent();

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
            get => DataContext;
            set => DataContext = value;
        }

        /// <inheritdoc />
        public Window GetWindow() => this;
    }

    /// <summary>
    /// View model for ViewFiltersCompareView
    /// </summary>
    public class ViewFiltersCompareViewModel : ViewModelBase
    {
        #region Instance Creation  

        /// <summary>
        /// Creates view model for ViewFiltersCompareView by using given property item and its counterpart property item.
        /// </summary>
        /// <param name="propertyItem">IPropertyItem</param>
        /// <param name="counterpartPropertyItem">IPropertyItem</param>
        private ViewFiltersCompareViewModel(IPropertyItem propertyItem, IPropertyItem counterpartPropertyItem)
        {
            // The spaces around the header text give the column headers some padding.
            HeaderInProject = " " + Resources.CompareView_InProjectColumnHeader + " ";
            HeaderInCloud = " " + Resources.CompareView_InCloudColumnHeader + " ";

            IPropertyItem projectPropertyItem;
            IPropertyItem cloudPropertyItem;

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

            // The Revit document is taken from the project side, and it must be set before the
            // category lists are built, because GetCategoryDisplayList resolves category names
            // through it.
            RevitDocument = projectPropertyItem.DocumentEntityManager.DocumentWrapper.GetRevitDocument();


            // Key 0 stands for AND and key 1 for OR; these keys are what the rule set grid binds
            // to.
            FilterRuleSetTypeDisplayList = new List<KeyValueBasedDisplayObject>()
                {
                    KeyValueBasedDisplayObject.Create(new KeyValuePair<int, string>(0,Resources.ViewFilters_LogicalAndCaption)),
                    KeyValueBasedDisplayObject.Create(new KeyValuePair<int, string>(1, Resources.ViewFilters_LogicalOrCaption)),
                };


            ProjectViewFilterCategoryDisplayList = GetCategoryDisplayList(projectPropertyItem);
            CloudViewFilterCategoryDisplayList = GetCategoryDisplayList(cloudPropertyItem);

            ProjectFilterRuleSetList = GetViewFilterSets(projectPropertyItem);
            CloudFilterRuleSetList = GetViewFilterSets(cloudPropertyItem);
        }

        /// <summary>
        /// Builds the category list for one side: the "all selected" entry with key -1 comes first,
        /// followed by one entry per filter category, named by looking it up in the project
        /// document.
        /// </summary>
        private IList<Key64ValueBasedDisplayObject> GetCategoryDisplayList(IPropertyItem propertyItem)
        {
            IList<Key64ValueBasedDisplayObject> viewFilterCategoryDisplayList = new List<Key64ValueBasedDisplayObject>();
            var  viewFilterCategoryForAll = Key64ValueBasedDisplayObject.Create(new KeyValuePair<long, string>(-1, Resources.Common_All_Selected_Categories));
            viewFilterCategoryDisplayList.Add(viewFilterCategoryForAll);
            foreach (var item in propertyItem.GuardianPropertyRepresentation.ViewFilterDetails.Categories)
            {
                // A category whose name lookup throws is left out of the list without an error, so
                // the dialog still opens and that row is simply missing.
                try
                {
                    viewFilterCategoryDisplayList.Add(Key64ValueBasedDisplayObject.Create(new KeyValuePair<long, string>(item.CategoryId.Value, RevitUtils.GetCategoryName(item.CategoryId.Value, RevitDocument))));
                }
                catch { }
            }

            return viewFilterCategoryDisplayList;
        }

        /// <summary>
        /// Use this to create instance of ViewFiltersCompareViewModel
        /// </summary>
        /// <param name="propertyItem">Project property item</param>
        /// <param name="counterpartPropertyItem">Cloud property item</param>
        /// <returns>ViewFiltersCompareViewModel</returns>
        public static ViewFiltersCompareViewModel Create(IPropertyItem propertyItem, IPropertyItem counterpartPropertyItem) => new ViewFiltersCompareViewModel(propertyItem, counterpartPropertyItem);

        #endregion
        #region Bindable Properties   
        private Autodesk.Revit.DB.Document _revitDocument;
        /// <summary>
        /// Gets or sets the Revit document
        /// This will be used to configure the Revit controls with document data
        /// </summary>
        public Document RevitDocument
        {
            get => _revitDocument;
            set
            {
                if (Equals(_revitDocument, value))
                    return;

                _revitDocument = value;
                OnPropertyChanged(nameof(RevitDocument));
            }
        }

        private string _headerInProject;
        /// <summary>
        /// Gets or sets column header for project
        /// </summary>
        public string HeaderInProject
        {
            get => _headerInProject;
            private set
            {
                // The comparison ignores case, so a value that differs only in letter case raises
                // no change notification.
                if (string.Equals(_headerInProject, value, StringComparison.OrdinalIgnoreCase))
                    return;

                _headerInProject = value;
                OnPropertyChanged(nameof(HeaderInProject));
            }
        }

        private string _headerInCloud;
        /// <summary>
        /// Gets or sets column header for cloud
        /// </summary>
        public string HeaderInCloud
        {
            get => _headerInCloud;
            private set
            {
                if (string.Equals(_headerInCloud, value, StringComparison.OrdinalIgnoreCase))
                    return;

                _headerInCloud = value;
                OnPropertyChanged(nameof(HeaderInCloud));
            }
        }

        private IList<KeyValueBasedDisplayObject> filterRuleSetTypeDisplayList;
        /// <summary>
        /// Gets a filterRuleSetTypeDisplayList
        /// </summary>
        /// <remarks>
        /// Visibility updated from private to public since needed in FilterRuleSetGridView to make ui trigger update on revisiting tab page
        /// Needed by Filter AND/OR logical options comparison
        /// </remarks>
        public IList<KeyValueBasedDisplayObject> FilterRuleSetTypeDisplayList
        {
            get => filterRuleSetTypeDisplayList;
            private set
            {
                if (Equals(filterRuleSetTypeDisplayList, value))
                    return;
                filterRuleSetTypeDisplayList = value;
                OnPropertyChanged(nameof(FilterRuleSetTypeDisplayList));
                // RefreshProperty runs after OnPropertyChanged so that the grid picks up the list
                // again when its tab page is revisited.
                RefreshProperty(nameof(FilterRuleSetTypeDisplayList));
            }
        }

        private IList<Key64ValueBasedDisplayObject> projectViewFilterCategoryDisplayList;
        /// <summary>
        /// Gets a project View Filter Rule Navigator Category Display List
        /// </summary>
        /// <remarks>
        /// Visibility updated from private to public since needed in FilterRuleSetGridView to make ui trigger update on revisiting tab page
        /// Needed by Filter AND/OR logical options comparison
        /// </remarks>
        public IList<Key64ValueBasedDisplayObject> ProjectViewFilterCategoryDisplayList
        {
            get => projectViewFilterCategoryDisplayList;
            set
            {
                if (Equals(projectViewFilterCategoryDisplayList, value))
                    return;
                projectViewFilterCategoryDisplayList = value;
                OnPropertyChanged(nameof(ProjectViewFilterCategoryDisplayList));
                RefreshProperty(nameof(ProjectViewFilterCategoryDisplayList));
            }
        }

        private IList<Key64ValueBasedDisplayObject> cloudViewFilterCategoryDisplayList;
        /// <summary>
        /// Gets a ICloud View Filter Rule Navigator Category Display List
        /// </summary>
        /// <remarks>
        /// Visibility updated from private to public since needed in FilterRuleSetGridView to make ui trigger update on revisiting tab page
        /// Needed by Filter AND/OR logical options comparison
        /// </remarks>
        public IList<Key64ValueBasedDisplayObject> CloudViewFilterCategoryDisplayList
        {
            get => cloudViewFilterCategoryDisplayList;
            set
            {
                if (Equals(cloudViewFilterCategoryDisplayList, value))
                    return;
                cloudViewFilterCategoryDisplayList = value;
                OnPropertyChanged(nameof(CloudViewFilterCategoryDisplayList));
                RefreshProperty(nameof(CloudViewFilterCategoryDisplayList));
            }
        }

        private List<GuardianFilterRuleSet> projectFilterRuleSetList;
        /// <summary>
        /// Gets or sets a Project FilterRuleSetList
        /// </summary>
        /// <remarks>
        /// Visibility updated from private to public since needed in FilterRuleSetGridView to make ui trigger update on revisiting tab page
        /// Needed by Filter AND/OR logical options comparison
        /// </remarks>
        public List<GuardianFilterRuleSet> ProjectFilterRuleSetList
        {
            get => projectFilterRuleSetList;
            private set
            {
                if (Equals(projectFilterRuleSetList, value))
                    return;
                projectFilterRuleSetList = value;
                OnPropertyChanged(nameof(ProjectFilterRuleSetList));
                RefreshProperty(nameof(ProjectFilterRuleSetList));
            }
        }

        private List<GuardianFilterRuleSet> cloudFilterRuleSetList;
        /// <summary>
        /// Gets a Cloud FilterRuleSetList
        /// </summary>
        public List<GuardianFilterRuleSet> CloudFilterRuleSetList
        {
            get => cloudFilterRuleSetList;
            private set
            {
                if (Equals(cloudFilterRuleSetList, value))
                    return;
                cloudFilterRuleSetList = value;
                OnPropertyChanged(nameof(CloudFilterRuleSetList));
                RefreshProperty(nameof(CloudFilterRuleSetList));
            }
        }

        /// <summary>
        /// Initializes view filter rule sets
        /// </summary>
        /// <param name="propertyItem"> Property Item</param>
        /// <returns>List holding a clone of the property item's filter rule set, if any</returns>
        private List<GuardianFilterRuleSet> GetViewFilterSets(IPropertyItem propertyItem)
        {
            // Always returns a list: it is empty when there is no rule set, and otherwise holds a
            // single deep-cloned rule set.
            var filterRuleSetList = new List<GuardianFilterRuleSet>();

            if (propertyItem.GuardianPropertyRepresentation?.ViewFilterDetails?.FilterRuleSet is GuardianFilterRuleSet filterRuleSet)
            {
                var clonedFilterRuleSet = SoapCommonUtils.DeepClone(filterRuleSet);
                if (clonedFilterRuleSet != null)
                {
                    // Deleting is turned off on the clone, so the compare view cannot remove
                    // rules; the original rule set is left unchanged.
                    clonedFilterRuleSet.AllowFilterRuleSetDelete = false;
                    filterRuleSetList.Add(clonedFilterRuleSet);
                }
            }

            return filterRuleSetList;
        }

        #endregion
    }
}
