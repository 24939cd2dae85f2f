/*
 * Provides the code behind a WPF control for adding or editing one mapping whose DataContext is an
 * AddEditMappingViewModel. Dependency properties carry the Revit application, document, a few
 * flags and the selected action type. List properties feed the combo boxes. Handlers on the combo
 * boxes put the first list item into the view model's SourcePI when a field is empty, and clear
 * chosen names, Guids and shared-parameter info when the property type changes. The action list is
 * switched by property type from two places, the view model's PropertyChanged and the PropertyType
 * combo. Two buttons open a shared-parameter dialog and put its choice into SourcePI or
 * DestinationPI.
 */
using Soap.LoadIntersepter.InterseptedElements;
using Soap.LoadIntersepter.Mappings;
using Soap.Models;
using Soap.Models.Enums;
using Soap.Revit;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for AddEditMappingControl.xaml
    /// </summary>
    public partial class AddEditMappingControl : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for ActionTypeList. It holds a reference to one of the action list fields
        /// below, not a copy, and the getter fills it lazily with actionTypeList_AllActions.
        /// </summary>
        private List<Tuple<ActionType, string>> _actionTypeList;
        /// <summary>
        /// Cache for PropertyTypeList, built once by GetPropertyList on first read.
        /// </summary>
        private List<Tuple<MelreNix.Model.PropertyType, string>> _propertyTypeList;
        /// <summary>
        /// True only while SourceSharedParameterButton_Click swaps in a new SourcePI, so
        /// propertyTypeCombobox_SelectionChanged, fired by the refresh, does not clear the
        /// parameter that was just picked.
        /// </summary>
        private bool isSourcePIUpdateInProcess;

        #region Constructor
        /// <summary>
        /// Wires the view model subscription to the control's life cycle: subscribe when the
        /// DataContext changes, unsubscribe on unload.
        /// </summary>
        public AddEditMappingControl()
        {
            InitializeComponent();
            this.DataContextChanged += AddEditMappingControl_DataContextChanged;
            this.Unloaded += AddEditMappingControl_Unloaded;
        }

        /// <summary>
        /// Detaches from the current view model first, then from DataContextChanged. After that,
        /// setting DataContext to null no longer reaches AddEditMappingControl_DataContextChanged.
        /// </summary>
        private void AddEditMappingControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (MappingViewModel != null)
            {
                MappingViewModel.PropertyChanged -= MappingViewModel_PropertyChanged;
            }
            this.DataContextChanged -= AddEditMappingControl_DataContextChanged;
            this.DataContext = null;
        }

        /// <summary>
        /// When this runs, DataContext already holds the new value, so MappingViewModel is the new
        /// view model. Nothing is attached if the new DataContext is not an
        /// AddEditMappingViewModel.
        /// </summary>
        private void AddEditMappingControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (MappingViewModel != null)
            {
                MappingViewModel.PropertyChanged += MappingViewModel_PropertyChanged;
            }
        }

        /// <summary>
        /// Listens only for "PropertyType". SharedParameter gets the three-entry list that adds
        /// FamilyParameter, and every other type gets the two-entry list. All other property names
        /// are ignored.
        /// </summary>
        private void MappingViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            var vm = MappingViewModel;

            switch (propertyName)
            {
                case "PropertyType":
                    if (vm.PropertyType == MelreNix.Model.PropertyType.SharedParameter)
                    {
                        this.ActionTypeList = this.actionTypeList_AllActions_ForSharedParameters;
                        return;
                    }
                    this.ActionTypeList = this.actionTypeList_AllActions;
                    break;
            }
        }

        #endregion Constructor

        #region View LifeCycle
        /// <summary>
        /// The field-targeted attribute keeps the event's delegate field out of binary
        /// serialization.
        /// </summary>
        [field: NonSerialized]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// To trigger manually the PropertyChanged Event in order to refresh the binding
        /// </summary>
        /// <param name="propertyName">The Property Name to update</param>
        public void RefreshProperty(string propertyName)
        {
            // Raised with this control as sender, so bindings whose source is the control re-read
            // the named property.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raise property changed to all the properties of the current instance
        /// </summary>
        /// <returns></returns>
        public void RefreshAllProperties()
        {
            // Reflects over every public property of the runtime type, inherited UserControl and
            // FrameworkElement properties included, and raises one notification per property.
            var properties = this.GetType().GetProperties();
            foreach (var p in properties)
            {
                RefreshProperty(p.Name);
            }
        }

        #endregion View LifeCycle

        #region Properties

        /// <summary>
        /// A Revit Application object
        /// </summary>
        public Autodesk.Revit.ApplicationServices.Application RevitApplication
        {
            get { return (Autodesk.Revit.ApplicationServices.Application)GetValue(RevitApplicationProperty); }
            set
            {
                // The check skips notification when the value is unchanged. The WPF binding engine
                // writes through SetValue directly, so this setter and its RefreshProperty run
                // only when code assigns the CLR property.
                if (Equals(RevitApplication, value)) return;
                SetValue(RevitApplicationProperty, value);
                RefreshProperty(nameof(RevitApplication));
            }
        }

        /// <summary>
        /// Registered without metadata, so the value is null until set.
        /// </summary>
        public static readonly DependencyProperty RevitApplicationProperty =
            DependencyProperty.Register("RevitApplication", typeof(Autodesk.Revit.ApplicationServices.Application), typeof(AddEditMappingControl));

        /// <summary>
        /// A Revit Document object
        /// </summary>
        public Autodesk.Revit.DB.Document RevitDocument
        {
            // Same compare, set and notify pattern as RevitApplication. Both Revit objects are
            // passed to the shared-parameter dialog's view model.
            get { return (Autodesk.Revit.DB.Document)GetValue(RevitDocumentProperty); }
            set
            {
                if (Equals(RevitDocument, value)) return;
                SetValue(RevitDocumentProperty, value);
                RefreshProperty(nameof(RevitDocument));
            }
        }
        /// <summary>
        /// No metadata, so the default is null.
        /// </summary>
        public static readonly DependencyProperty RevitDocumentProperty =
            DependencyProperty.Register("RevitDocument", typeof(Autodesk.Revit.DB.Document), typeof(AddEditMappingControl));

        /// <summary>
        /// True, user can change the MappingPropertyType, no otherwise
        /// </summary>
        public bool CanUserChangeMappingPropertyType
        {
            // Compares against the current value so PropertyChanged fires only on a real change.
            get { return (bool)GetValue(CanUserChangeMappingPropertyTypeProperty); }
            set
            {
                if (CanUserChangeMappingPropertyType == value) return;
                SetValue(CanUserChangeMappingPropertyTypeProperty, value);
                RefreshProperty(nameof(CanUserChangeMappingPropertyType));
            }
        }

        /// <summary>
        /// Defaults to true, so the property type can be changed unless a caller sets this to
        /// false.
        /// </summary>
        public static readonly DependencyProperty CanUserChangeMappingPropertyTypeProperty =
            DependencyProperty.Register("CanUserChangeMappingPropertyType", typeof(bool), typeof(AddEditMappingControl), new PropertyMetadata(true));

        /// <summary>
        /// Reference to AddEditMappingViewModel ViewModel from DataContext
        /// </summary>
        public AddEditMappingViewModel MappingViewModel
        {
            // Not a dependency property. It is the DataContext cast with as, so it is null
            // whenever the DataContext is another type, and every handler below guards or relies
            // on that.
            get { return DataContext as AddEditMappingViewModel; }
        }

        /// <summary>
        /// Selected ActionType for the Mapping
        /// </summary>
        public ActionType? ActionType
        {
            // Nullable, so "no action chosen" is null and the pattern tests in
            // actionType_SourceUpdated fail for it.
            get { return (ActionType?)GetValue(ActionTypeProperty); }
            set
            {
                if (ActionType == value) return;
                SetValue(ActionTypeProperty, value);
                RefreshProperty(nameof(ActionType));
            }
        }

        public static readonly DependencyProperty ActionTypeProperty =
            DependencyProperty.Register("ActionType", typeof(ActionType?), typeof(AddEditMappingControl));


        /// <summary>
        /// Selected Action is Cleanup True, False Otherwise
        /// </summary>
        public bool IsSelectedActionCleanup
        {
            // Same compare, set and notify pattern as the properties above.
            get { return (bool)GetValue(IsSelectedActionCleanupProperty); }
            set
            {
                if (IsSelectedActionCleanup == value) return;
                SetValue(IsSelectedActionCleanupProperty, value);
                RefreshProperty(nameof(IsSelectedActionCleanup));
            }
        }
        
        /// <summary>
        /// Defaults to true.
        /// </summary>
        public static readonly DependencyProperty IsSelectedActionCleanupProperty =
            DependencyProperty.Register("IsSelectedActionCleanup", typeof(bool), typeof(AddEditMappingControl), new PropertyMetadata(true));

        /// <summary>
        /// Each tuple pairs an action value with its localized display text. This list holds only
        /// AlwaysRemove.
        /// </summary>
        public List<Tuple<ActionType, string>> actionTypeList_OnlyCleanup = new List<Tuple<ActionType, string>>()
        {
                new Tuple<ActionType, string>(Soap.Models.Enums.ActionType.AlwaysRemove, Soap.Properties.Resources.AddEditMapping_AlwaysRemove)
        };

        /// <summary>
        /// Default action list for every property type other than SharedParameter: AlwaysRemove and
        /// Mapping, two entries. The count checks in PropertyType_SelectionChanged compare against
        /// this length.
        /// </summary>
        public List<Tuple<ActionType, string>> actionTypeList_AllActions = new List<Tuple<ActionType, string>>()
        {
                new Tuple<ActionType, string>(Soap.Models.Enums.ActionType.AlwaysRemove, Soap.Properties.Resources.AddEditMapping_AlwaysRemove),
                new Tuple<ActionType, string>(Soap.Models.Enums.ActionType.Mapping, Soap.Properties.Resources.AddEditMapping_Mapping),
        };
        /// <summary>
        /// Three-entry list for SharedParameter, with FamilyParameter first.
        /// </summary>
        public List<Tuple<ActionType, string>> actionTypeList_AllActions_ForSharedParameters = new List<Tuple<ActionType, string>>()
        {
                new Tuple<ActionType, string>(Soap.Models.Enums.ActionType.FamilyParameter, Soap.Properties.Resources.AddEditMapping_FamilyParameter),
                new Tuple<ActionType, string>(Soap.Models.Enums.ActionType.AlwaysRemove, Soap.Properties.Resources.AddEditMapping_AlwaysRemove),
                new Tuple<ActionType, string>(Soap.Models.Enums.ActionType.Mapping, Soap.Properties.Resources.AddEditMapping_Mapping),
        };

        /// <summary>
        /// Action choices bound by the view. It starts as actionTypeList_AllActions and is swapped
        /// by MappingViewModel_PropertyChanged and PropertyType_SelectionChanged.
        /// </summary>
        public List<Tuple<ActionType, string>> ActionTypeList
        {
            get
            {
                if (_actionTypeList == null)
                {
                    _actionTypeList = actionTypeList_AllActions;
                }
                return _actionTypeList;
            }
            set
            {
                // List Equals is reference equality, so assigning the list already held does
                // nothing.
                if (Equals(_actionTypeList, value)) return;
                _actionTypeList = value;
                this.RefreshProperty(nameof(ActionTypeList));
                this.RefreshProperty(nameof(ActionTypeList));
            }
        }

        /// <summary>
        /// List of possible PropertyType in the format (PropertyType, User Displayed LocalName)
        /// </summary>
        public List<Tuple<MelreNix.Model.PropertyType, string>> PropertyTypeList
        {
            // Built on first access and reused after that, so the captions are resolved once per
            // control instance.
            get
            {
                if (_propertyTypeList == null)
                {
                    _propertyTypeList = GetPropertyList();
                }
                return _propertyTypeList;
            }
        }

        /// <summary>
        /// Fetch the list of possible PropertyType
        /// </summary>
        /// <returns></returns>
        private List<Tuple<MelreNix.Model.PropertyType, string>> GetPropertyList()
        {

            // Eleven property types in the order they are offered. Each caption comes from
            // GetTopNodeCaptionByPropertyType with its second argument set to true.
            return new List<Tuple<MelreNix.Model.PropertyType, string>>()
            {
                Tuple.Create(MelreNix.Model.PropertyType.ExternalFamily, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.ExternalFamily, true)),
                Tuple.Create(MelreNix.Model.PropertyType.FillPattern, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.FillPattern, true)),
                Tuple.Create(MelreNix.Model.PropertyType.LinePattern, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.LinePattern, true)),
                Tuple.Create(MelreNix.Model.PropertyType.Material, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.Material, true)),
                Tuple.Create(MelreNix.Model.PropertyType.SharedParameter, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.SharedParameter, true)),
                Tuple.Create(MelreNix.Model.PropertyType.Subcategory, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.Subcategory, true)),
                Tuple.Create(MelreNix.Model.PropertyType.LineStyle, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.LineStyle, true)),
                Tuple.Create(MelreNix.Model.PropertyType.SystemFamily, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.SystemFamily, true)),
                Tuple.Create(MelreNix.Model.PropertyType.ViewFilter, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.ViewFilter, true)),
                Tuple.Create(MelreNix.Model.PropertyType.LoadClassification, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.LoadClassification, true)),
                Tuple.Create(MelreNix.Model.PropertyType.ViewTemplate, SoapInterceptedItemBase.GetTopNodeCaptionByPropertyType(MelreNix.Model.PropertyType.ViewTemplate, true))
            };
        }

        /// <summary>
        /// Get List<KeyValuePair<long, string>> of Revit categories from RevitCategories collection
        /// </summary>
        /// <returns></returns>
        public List<KeyValuePair<long, string>> CategoryList
        {
            get
            {
                // Builds a new list on each read. It holds every category except the one keyed
                // -2000051, which CategoryList_LineStyle offers alone.
                return Soap.Revit.BuiltInItemCollection.RevitCategories.CategoryList.Where(x => x.Key != -2000051).ToList();
            }
        }

        /// <summary>
        /// List of Categories for the LineStyle
        /// </summary>
        public List<KeyValuePair<long, string>> CategoryList_LineStyle
        {
            get
            {
                // The complement of CategoryList: only the entry keyed -2000051, or an empty list
                // if the collection lacks it.
                return Soap.Revit.BuiltInItemCollection.RevitCategories.CategoryList.Where(x => x.Key == -2000051).ToList();
            }
        }


        /// <summary>
        /// List of Revit System Families
        /// </summary>
        public List<string> SystemFamilyList
        {
            get
            {
                // Returns the collection's list as is, without filtering.
                return Soap.Revit.BuiltInItemCollection.RevitSystemFamilies.SystemFamilyList;
            }
        }

        /// <summary>
        /// DiscpilineWise RevitParameterTypes
        /// </summary>
        public Dictionary<string, List<KeyValuePair<string, string>>> DisciplineWiseParamTypeList { get => Soap.Revit.BuiltInItemCollection.RevitParameterTypes.DisciplineWiseParamTypeList; }
        #endregion Properties

        #region Event Handlers
        /// <summary>
        /// To Update the Binding
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void propertyTypeCombobox_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Runs after the binding pushes new values into the combo. If SourcePI has no
            // ItemForgeTypeId yet, it takes the key of the first item, which must be a
            // KeyValuePair<string, string>.
            var combo = sender as ComboBox;
            if (combo == null) { return; }

            // The null-conditional chain makes this true both for a missing view model or SourcePI
            // and for an empty id.
            if (String.IsNullOrEmpty(MappingViewModel?.SourcePI?.ItemForgeTypeId))
            {
                var enumarator = combo?.ItemsSource?.GetEnumerator();
                if (enumarator != null && enumarator.MoveNext())
                {
                    MappingViewModel.SourcePI.ItemForgeTypeId = ((KeyValuePair<string, string>)enumarator.Current).Key;
                }
            }
        }

        /// <summary>
        /// To Update the Binding
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void propertyTypeCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Has two jobs: defaulting an empty selection to the first item, and clearing stale
            // picks when the user changes the type.
            var combo = sender as ComboBox;

            // The default applies only when nothing is selected and SourcePI's ItemForgeTypeId is
            // empty, so an existing id is never overwritten.
            if (combo != null && combo.SelectedItem == null)
            {
                var enumarator = combo?.ItemsSource?.GetEnumerator();
                if (enumarator != null && enumarator.MoveNext())
                {
                    if (MappingViewModel?.SourcePI != null && String.IsNullOrEmpty(MappingViewModel.SourcePI.ItemForgeTypeId))
                    {
                        MappingViewModel.SourcePI.ItemForgeTypeId = ((KeyValuePair<string, string>)enumarator.Current).Key;
                    }
                }
            }

            // IsLoaded skips the changes raised while the view first fills in. The flag skips the
            // change raised by SourceSharedParameterButton_Click's own SourcePI swap.
            if (this.IsLoaded && isSourcePIUpdateInProcess == false)
            {
                // Ids that start with the family prefix keep their picks. For any other id, the
                // ItemName, Guid and SharedParameterInfo of both SourcePI and DestinationPI are
                // cleared, so a parameter chosen under the old type is not kept.
                if (!StringUtils.StringStartsWith(MappingViewModel?.SourcePI?.ItemForgeTypeId, "autodesk.revit.category.family", true))
                {
                    if (MappingViewModel?.SourcePI != null)
                    {
                        MappingViewModel.SourcePI.ItemName = null;
                        MappingViewModel.SourcePI.Guid = null;
                        MappingViewModel.SourcePI.SharedParameterInfo = null;
                    }


                    // Clean up DestinationPI
                    if (MappingViewModel?.DestinationPI != null)
                    {
                        MappingViewModel.DestinationPI.ItemName = null;
                        MappingViewModel.DestinationPI.Guid = null;
                        MappingViewModel.DestinationPI.SharedParameterInfo = null;
                    }
                }
            }
            // Runs on every selection change, cleared or not, so the view model re-evaluates
            // IsInValidState.
            MappingViewModel?.RefreshProperty("IsInValidState");
        }

        /// <summary>
        /// To Update the Binding
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void categoryCombobox_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Same defaulting as the property type combo, but for CategoryId, which is tested
            // against null rather than empty. The items must be KeyValuePair<long, string>.
            var combo = sender as ComboBox;
            if (combo == null) { return; }

            if (MappingViewModel?.SourcePI?.CategoryId == null)
            {
                var enumarator = combo?.ItemsSource?.GetEnumerator();
                if (enumarator != null && enumarator.MoveNext())
                {
                    MappingViewModel.SourcePI.CategoryId = ((KeyValuePair<long, string>)enumarator.Current).Key;
                }
            }
        }


        /// <summary>
        /// To Update the Binding
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void systemFamilyTypeDisciplineCombo_TargetUpdated(object sender, DataTransferEventArgs e)
        {
            // Fills an empty ParentName with the first discipline. The as cast gives null if that
            // item is not a string.
            var combo = sender as ComboBox;
            if (combo == null) { return; }

            if (String.IsNullOrEmpty(MappingViewModel?.SourcePI?.ParentName))
            {
                var enumarator = combo?.ItemsSource?.GetEnumerator();
                if (enumarator != null && enumarator.MoveNext())
                {
                    MappingViewModel.SourcePI.ParentName = enumarator.Current as string;
                }
            }
        }

        /// <summary>
        /// To Update the Binding
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void systemFamilyTypeDisciplineCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Defaults only when the combo has no SelectedValue and ParentName is null. Unlike the
            // TargetUpdated handler, an empty string is kept here.
            var combo = sender as ComboBox;
            if (combo == null) { return; }

            if (combo.SelectedValue == null)
            {
                var enumarator = combo?.ItemsSource?.GetEnumerator();
                if (enumarator != null && enumarator.MoveNext())
                {
                    if (MappingViewModel?.SourcePI != null && MappingViewModel.SourcePI.ParentName == null)
                    {
                        MappingViewModel.SourcePI.ParentName = enumarator.Current as string;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after the binding writes ActionType back to its source. For AlwaysRemove or
        /// FamilyParameter it clears DestinationPI.ItemName, so a destination name left from a
        /// Mapping action does not stay. A null ActionType matches neither test.
        /// </summary>
        private void actionType_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            if (this.ActionType is Soap.Models.Enums.ActionType.AlwaysRemove || this.ActionType is Soap.Models.Enums.ActionType.FamilyParameter)
            {
                MappingViewModel.DestinationPI.ItemName = null;
            }
        }

        /// <summary>
        /// Opens the shared-parameter dialog owned by the window that contains this control. If the
        /// user confirms with a selection, the dialog's choice replaces DestinationPI.
        /// </summary>
        private void DestinationSharedParameterButton_Click(object sender, RoutedEventArgs e)
        {
            if (MappingViewModel == null)
            {
                return;
            }

            var selectSharedParameterView = new SelectSharedParameterView(Window.GetWindow(this));
            

            // The dialog gets SourcePI's ItemForgeTypeId together with the Value of the selected
            // parameter type item. The source button passes that item's Key instead.
            var selectedPT = MappingViewModel.SourcePI.SelectedParameterTypeItem;
            var selectSharedParameterViewModel = new SelectSharedParameterViewModel(this.RevitApplication, this.RevitDocument, this.MappingViewModel.MappingList, MappingViewModel.SourcePI.ItemForgeTypeId, selectedPT.Value);            
            selectSharedParameterView.DataContext = selectSharedParameterViewModel;
            if (selectSharedParameterView.ShowDialog() == true && selectSharedParameterViewModel.SelectedSharedParameterElementInfo != null)
            {
                var propIdent = PropertyIdentifier.CreatePropertyIdentifier(selectSharedParameterViewModel.SelectedSharedParameterElementInfo, MelreNix.Model.PropertyType.SharedParameter);
                // DestinationPI is replaced with a new view model, not edited in place, and
                // RefreshAllProperties then re-notifies every view model property that bindings
                // read.
                MappingViewModel.DestinationPI = PropertyIdentifierViewModel.Create(propIdent);
                MappingViewModel.RefreshAllProperties();
            }

            // Cleared whether the dialog was confirmed or cancelled.
            selectSharedParameterView.DataContext = null;
        }

        /// <summary>
        /// Same dialog flow as the destination button, but the result becomes SourcePI, and it
        /// keeps the parameter type item the user had selected.
        /// </summary>
        private void SourceSharedParameterButton_Click(object sender, RoutedEventArgs e)
        {
            if (MappingViewModel == null)
            {
                return;
            }

            var selectSharedParameterView = new SelectSharedParameterView(Window.GetWindow(this));

            var selectedPT = MappingViewModel.SourcePI.SelectedParameterTypeItem;
            var selectSharedParameterViewModel = new SelectSharedParameterViewModel(this.RevitApplication, this.RevitDocument, this.MappingViewModel.MappingList, selectedPT.Key, selectedPT.Value);
            selectSharedParameterView.DataContext = selectSharedParameterViewModel;
            if (selectSharedParameterView.ShowDialog() == true && selectSharedParameterViewModel.SelectedSharedParameterElementInfo != null)
            {
                var updatedSharedParamInfo = PropertyIdentifierViewModel.Create(PropertyIdentifier.CreatePropertyIdentifier(selectSharedParameterViewModel.SelectedSharedParameterElementInfo, MelreNix.Model.PropertyType.SharedParameter));
                // Copies the current parameter type selection onto the new SourcePI, so the type
                // combo keeps its choice after the swap.
                updatedSharedParamInfo.SelectedParameterTypeItem = MappingViewModel.SourcePI.SelectedParameterTypeItem;

                // Runs before SourcePI is replaced, so the parameter type list already holds the
                // new fully qualified id when the refreshed bindings read it.
                ReplaceFamilyTypePlaceholderItemWithFullyQualified(updatedSharedParamInfo.ItemForgeTypeId);

                // The flag covers only the assignment and refresh, the steps that can fire
                // propertyTypeCombobox_SelectionChanged. Without it, that handler would clear the
                // new SourcePI's ItemName, Guid and SharedParameterInfo.
                isSourcePIUpdateInProcess = true;
                MappingViewModel.SourcePI = updatedSharedParamInfo;
                MappingViewModel.RefreshAllProperties();
                isSourcePIUpdateInProcess = false;
            }

            selectSharedParameterView.DataContext = null;
        }

        /// <summary>
        /// For ids that start with the family prefix, re-keys the "&lt;Family Type&gt;" entry of
        /// the "Common" list in place and keeps its display text. Example: if that entry sits at
        /// index 4 with key K1, a pair of the new id and "&lt;Family Type&gt;" is inserted at 4,
        /// pushing the old pair to 5, which is then removed. The entry stays at index 4. This
        /// requires a "Common" key in the dictionary, since the indexer throws otherwise.
        /// </summary>
        private void ReplaceFamilyTypePlaceholderItemWithFullyQualified(string newFullyQualifiedForgeTypeId)
        {
            if (StringUtils.StringStartsWith(newFullyQualifiedForgeTypeId, "autodesk.revit.category.family", true))
            {
                var commonList = this.DisciplineWiseParamTypeList["Common"];
                var foundFamilyTypePlaceholderItem = commonList.FirstOrDefault(x => x.Value == "<Family Type>");
                // Does nothing when the entry already carries this id, so picking the same
                // parameter again raises no refresh.
                if (!string.Equals(newFullyQualifiedForgeTypeId, foundFamilyTypePlaceholderItem.Key))
                {
                    commonList.Insert(commonList.IndexOf(foundFamilyTypePlaceholderItem), new KeyValuePair<string, string>(newFullyQualifiedForgeTypeId, foundFamilyTypePlaceholderItem.Value));
                    commonList.Remove(foundFamilyTypePlaceholderItem);
                    // Notifies so bindings on DisciplineWiseParamTypeList re-read the changed
                    // list.
                    this.RefreshProperty(nameof(DisciplineWiseParamTypeList));
                }
            }
        }


        private void propertyTypeDisciplineCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Runs on the view's PropertyType selection as well as MappingViewModel_PropertyChanged,
        /// so both may set ActionTypeList for one change.
        /// </summary>
        private void PropertyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // For LineStyle, CategoryId is cleared so a category picked under another type is not
            // kept. categoryCombobox_TargetUpdated fills a null CategoryId with the first item on
            // its next update.
            if (this.MappingViewModel?.SourcePI != null && this.MappingViewModel.PropertyType == MelreNix.Model.PropertyType.LineStyle)
            {
                this.MappingViewModel.SourcePI.CategoryId = null;
            }

            if (this.MappingViewModel?.PropertyType == MelreNix.Model.PropertyType.SharedParameter)
            {
                // Switches by count, not by reference. With the two-entry list held, 2 < 3
                // triggers the switch. When the three-entry list is already held, nothing happens.
                if (_actionTypeList == null || _actionTypeList.Count < (actionTypeList_AllActions_ForSharedParameters?.Count ?? 0))
                {
                    this.ActionTypeList = this.actionTypeList_AllActions_ForSharedParameters;
                }
                return;
            }
            // Any list whose count is not two is replaced. For example, the three-entry
            // shared-parameter list (3 ≠ 2) goes back to AlwaysRemove and Mapping.
            if (_actionTypeList == null || _actionTypeList.Count != (actionTypeList_AllActions?.Count ?? 0))
            {
                this.ActionTypeList = this.actionTypeList_AllActions;
            }
        }

        #endregion Event Handlers


    }
}
