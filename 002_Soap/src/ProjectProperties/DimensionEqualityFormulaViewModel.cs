/*
 * Drives a modal dialog that builds an ordered list of DimensionEqualityFormula label entries for
 * a GuardianParameter. ShowDimensionEqualityFormulaDialog pairs the view model with its window,
 * blocks until the window closes and returns DialogResult. The constructor loads the available
 * items, preselects one and copies any existing entries. The commands then add the selected items
 * as new entries, remove an entry, reorder entries by swapping Order values, or open format
 * options. Edits change LabelParameters in place and ask the view to refresh its grid. OkProcess
 * is where the list is written back to the parameter.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using Color = System.Windows.Media.Color;
using Soap.MVVM;
using Soap.Models;
using Soap.Models.Enums;
using Soap.GuardianProperties;
using Soap.ClientModel.SpecialParameters;
using Soap.Windows;
using Soap.Utils;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using FormatOptions=Autodesk.Revit.DB.FormatOptions;

namespace Soap.ProjectProperties
{
    public class DimensionEqualityFormulaViewModel : ViewModelBase
    {
        public static bool ShowDimensionEqualityFormulaDialog(GuardianParameter guardianParameter)
        {
            DimensionEqualityFormulaViewModel viewModel = new DimensionEqualityFormulaViewModel(guardianParameter);
            DimensionEqualityFormulaView dimensionEqualityFormulaView = new DimensionEqualityFormulaView(null);
            // The window is attached before the dialog opens because View and OkProcess reach it
            // through AssociatedWindow.
            viewModel.AssociatedWindow = dimensionEqualityFormulaView;
            dimensionEqualityFormulaView.DataContext = viewModel;
            dimensionEqualityFormulaView.ShowDialog();
            // ShowDialog blocks until the window closes, so clearing DataContext here detaches the
            // bindings only after all editing is over.
            dimensionEqualityFormulaView.DataContext = null;
            return viewModel.DialogResult;
        }

        public DimensionEqualityFormulaViewModel(GuardianParameter guardianParameter)
        {
            this.Parameter = guardianParameter;

            // Each predicate decides when its command can run: adding needs at least one selected
            // item, removing and moving need a selected entry, format info needs a selected entry
            // with ValidFormatOption set, and OK needs at least one entry.
            AddParameterToLabelCommand = new ActionRelayCommand(AddParameterToLabel, () => (SelectedDimensionParameterList?.Count ?? 0) > 0);

            RemoveParameterFromLabelCommand = new ActionRelayCommand(RemoveParameterFromLabel, () => SelectedLabelParameter != null);

            MoveParameterUpCommand = new ActionRelayCommand(MoveParameterUp, CanMoveParameterUpExecute);

            MoveParameterDownCommand = new ActionRelayCommand(MoveParameterDown, CanMoveParameterDownExecute);
            
            ShowFormatOptionInfoCommand = new ActionRelayCommand(ShowFormatOptionInfo, () => SelectedLabelParameter?.ValidFormatOption ?? false);

            OkProcessCommand = new ActionRelayCommand(OkProcess, () => LabelParameters?.Any() ?? false);

            // The backing field is still null in a new instance, so the item list is always loaded
            // here, in the order the adapter returns it.
            if (DimensionParameters == null)
            {
                DimensionParameters = DimensionEqualityFormulaAdapter.GetParameterLabelTypesOrderAsPerRevit();
            }

            // Preselects the first item whose ItemValue is 3, if there is one, so the add command
            // is enabled at once. Otherwise SelectedDimensionParameterList stays null.
            var viewLevel = DimensionParameters?.Where(x => x.ItemValue == 3)?.FirstOrDefault();
            if (viewLevel != null)
            {
                SelectedDimensionParameterList = new List<object>();
                SelectedDimensionParameterList.Add(viewLevel);
            }

            // ToList makes a new list, so adding and removing entries leaves the parameter's
            // collection alone until OK. The entry objects are shared with the parameter, though,
            // so changes to their Order show on them right away. With no existing entries,
            // LabelParameters stays null until the first add.
            if (Parameter?.DimensionEqualityFormulaDetails?.Any() == true)
            {
                LabelParameters = Parameter.DimensionEqualityFormulaDetails.ToList();
            }
        }

        #region Commands

        private ActionRelayCommand addParameterToLabelCommand;
        public ActionRelayCommand AddParameterToLabelCommand
        {
            get { return addParameterToLabelCommand; }
            // Each command setter skips the change notification when the same instance is assigned
            // again.
            set { if (Equals(addParameterToLabelCommand, value)) return; addParameterToLabelCommand = value; RefreshProperty(() => AddParameterToLabelCommand); }
        }

        private ActionRelayCommand removeParameterFromLabelCommand;
        public ActionRelayCommand RemoveParameterFromLabelCommand
        {
            get { return removeParameterFromLabelCommand; }
            set { if (Equals(removeParameterFromLabelCommand, value)) return; removeParameterFromLabelCommand = value; RefreshProperty(() => RemoveParameterFromLabelCommand); }
        }


        private ActionRelayCommand moveParameterUpCommand;
        public ActionRelayCommand MoveParameterUpCommand
        {
            get { return moveParameterUpCommand; }
            set { if (Equals(moveParameterUpCommand, value)) return; moveParameterUpCommand = value; RefreshProperty(() => MoveParameterUpCommand); }
        }

        private ActionRelayCommand moveParameterDownCommand;
        public ActionRelayCommand MoveParameterDownCommand
        {
            get { return moveParameterDownCommand; }
            set { if (Equals(moveParameterDownCommand, value)) return; moveParameterDownCommand = value; RefreshProperty(() => MoveParameterDownCommand); }
        }

        private ActionRelayCommand showFormatOptionInfoCommand;
        public ActionRelayCommand ShowFormatOptionInfoCommand
        {
            get { return showFormatOptionInfoCommand; }
            set { if (Equals(showFormatOptionInfoCommand, value)) return; showFormatOptionInfoCommand = value; RefreshProperty(() => ShowFormatOptionInfoCommand); }
        }

        private ActionRelayCommand okProcessCommand;
        public ActionRelayCommand OkProcessCommand
        {
            get { return okProcessCommand; }
            set { if (Equals(okProcessCommand, value)) return; okProcessCommand = value; RefreshProperty(() => OkProcessCommand); }
        }

        #endregion

        #region Properties

        private GuardianParameter parameter;
        private GuardianParameter Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                if (Equals(parameter, value)) return;
                parameter = value;
                RefreshProperty(() => Parameter);
            }
        }

        /// <summary>
        /// Looks up the hosting window on every read. Any handler that refreshes the grid through
        /// it needs AssociatedWindow to have been set.
        /// </summary>
        private DimensionEqualityFormulaView View
        {
            get
            {
                return AssociatedWindow.GetWindow() as DimensionEqualityFormulaView;
            }
        }

        private List<DropDownItem> _dimensionParameters;
        public List<DropDownItem> DimensionParameters
        {
            get
            {
                return _dimensionParameters;
            }
            set
            {
                if (Equals(_dimensionParameters, value)) return;
                _dimensionParameters = value;
                RefreshProperty(() => DimensionParameters);
                RefreshProperty("DimensionParameters");
            }
        }

        private IList selectedDimensionParameterList;
        /// <summary>
        /// Holds the grid's multi-selection as untyped objects. Setting it also raises a change for
        /// SelectedDimensionParameters, which is derived from it.
        /// </summary>
        public IList SelectedDimensionParameterList
        {
            get
            {
                return selectedDimensionParameterList;
            }
            set
            {
                if (Equals(selectedDimensionParameterList, value)) return;
                selectedDimensionParameterList = value;
                RefreshProperty(() => SelectedDimensionParameters);
                RefreshProperty(() => SelectedDimensionParameterList);
            }
        }

        /// <summary>
        /// Builds a new list on every read and keeps only the DropDownItem elements. It returns an
        /// empty list when nothing is selected.
        /// </summary>
        public List<DropDownItem> SelectedDimensionParameters
        {
            get { 
                List<DropDownItem> dropDownItems = new List<DropDownItem>();
                if (SelectedDimensionParameterList != null)
                {
                    foreach (var item in SelectedDimensionParameterList)
                    {
                        if (item is DropDownItem dropDownItem)
                        {
                            dropDownItems.Add(dropDownItem);
                        }
                    }
                }
                return dropDownItems;    
            }
        }

        private List<DimensionEqualityFormula> _labelParameters;
        public List<DimensionEqualityFormula> LabelParameters
        {
            get
            {
                return _labelParameters;
            }
            set
            {
                if (Equals(_labelParameters, value)) return;
                _labelParameters = value;
                RefreshProperty(() => LabelParameters);
                RefreshProperty("LabelParameters");
            }
        }

        private DimensionEqualityFormula _selectedLabelParameter;
        public DimensionEqualityFormula SelectedLabelParameter
        {
            get
            {
                return _selectedLabelParameter;
            }
            set
            {
                if (Equals(_selectedLabelParameter, value)) return;
                _selectedLabelParameter = value;
                RefreshProperty(() => SelectedLabelParameter);
                RefreshProperty("SelectedLabelParameter");
            }
        }

        #endregion

        #region Methods

        private void AddParameterToLabel()
        {
            if (LabelParameters == null)
                LabelParameters = new List<DimensionEqualityFormula>();

            // New entries are numbered after the current count. For example, with 2 existing
            // entries and 3 selected items, the new entries get CountId and Order 3, 4 and 5.
            int i = LabelParameters.Count;
            foreach (var labelParameter in SelectedDimensionParameters)
            {
                i++;
                var newLabelparameter = new DimensionEqualityFormula
                {
                    CountId = i,
                    LabelTypeId = labelParameter.ItemValue,
                    LeadingSpace = 1,
                    Order = i,
                    Prefix = string.Empty,
                    Suffix = string.Empty
                };
                // Only the LengthOfSegment and TotalLength label types get format options. Entries
                // of any other type are added with ValidFormatOption left unset and no
                // FormatOptionDetails.
                switch (newLabelparameter.LabelTypeEnum)
                {
                    case ParameterLabelType.LengthOfSegment:
                    case ParameterLabelType.TotalLength:
                        newLabelparameter.ValidFormatOption = true;
                        // The empty FormatOptionInfo stays on the entry if no Revit format options
                        // are found below.
                        newLabelparameter.FormatOptionDetails = new FormatOptionInfo();
                        Units revitUnits = null;
                        FormatOptions formatOption = null;
                        string unitType = string.Empty;
                        // Units come from the parameter's Revit document when it is a Document.
                        // Otherwise a Units object is built for the unit system read from
                        // RevitDisplayUnit.Value.
                        if (Parameter.RevitDocument is Document document)
                        {
                            revitUnits = document.GetUnits();
                        }
                        else
                        {
                            revitUnits = new Units((UnitSystem)Parameter.RevitDisplayUnit.Value);
                        }

                        if (revitUnits != null)
                        {
                            // The type id text comes from SpecUnitTypeObject and falls back to
                            // SpecTypeIdString. When both are null, no format options are looked
                            // up.
                            unitType = Parameter.SpecUnitTypeObject?.ToString() ?? Parameter.SpecTypeIdString;
                            if (unitType != null)
                            {
                                ForgeTypeId typeId = new ForgeTypeId(unitType);
                                formatOption = revitUnits.GetFormatOptions(typeId);
                            }

                            if (formatOption != null)
                            {
                                // Replaces the empty details with ones converted from the Revit
                                // format options for this parameter.
                                newLabelparameter.FormatOptionDetails = FormatOptionAdapter.PrepareGuardianFormatOptionInfoFromRevit(Parameter, formatOption);
                            }
                        }


                        break;
                }
                LabelParameters.Add(newLabelparameter);
            }

            // The list raises no change events when entries are added, so the grid is told to
            // refresh after the whole batch.
            View.RefreshCollectionoView();
        }

        private void RemoveParameterFromLabel()
        {

            // The remaining entries keep their Order values; nothing is renumbered here.
            LabelParameters.Remove(SelectedLabelParameter);
            View.RefreshCollectionoView();
        }

        private void MoveParameterUp()
        {
            // The entry holding the previous Order, if any, takes the selected entry's Order.
            var previous = LabelParameters.FirstOrDefault(x => x != SelectedLabelParameter && x.Order == SelectedLabelParameter.Order - 1);
            // Example: moving the entry at Order 3 up gives the entry at Order 2 the value 3 and
            // the selected entry the value 2. If no entry had Order 2, only the selected entry
            // changes.
            if (previous != null) previous.Order = SelectedLabelParameter.Order;
            SelectedLabelParameter.Order = SelectedLabelParameter.Order - 1;
            View.RefreshCollectionoView();
        }
        private bool CanMoveParameterUpExecute()
        {
            // Up is disabled with no selection and for the entry at Order 1. Order must hold a
            // value, because .Value is read.
            if (SelectedLabelParameter == null) return false;

            return SelectedLabelParameter.Order.Value == 1 ? false : true;

        }

        private void MoveParameterDown()
        {
            // The entry holding the next Order, if any, takes the selected entry's Order.
            var next = LabelParameters.FirstOrDefault(x => x != SelectedLabelParameter && x.Order == SelectedLabelParameter.Order + 1);
            // Mirror of MoveParameterUp: with entries at Order 2 and 3, moving the entry at 2 down
            // swaps them to 3 and 2.
            if (next != null) next.Order = SelectedLabelParameter.Order;
            SelectedLabelParameter.Order = SelectedLabelParameter.Order + 1;
            View.RefreshCollectionoView();
        }

        private bool CanMoveParameterDownExecute()
        {
            // Down is disabled when the entry's Order equals the entry count, for example the
            // third of three entries.
            if (SelectedLabelParameter == null) return false;

            return SelectedLabelParameter.Order.Value == LabelParameters.Count ? false : true;
        }

        private void ShowFormatOptionInfo()
        {
            // The selected entry becomes the current formula only when none is set yet, so an
            // entry chosen earlier stays current even if another row is now selected.
            if (Parameter.CurrentSelectedEqualityFormula == null)
            {
                Parameter.CurrentSelectedEqualityFormula = SelectedLabelParameter;
            }
            FormatOptionViewModel.ShowFormatOptionDialog(Parameter);
        }

        private void OkProcess()
        {
            // The edited list instance itself is handed to the parameter. ConfirmDialog runs
            // before the window is closed.
            Parameter.DimensionEqualityFormulaDetails = LabelParameters;

            ConfirmDialog();
            this.AssociatedWindow.GetWindow().Close();

        }


        #endregion
    }
}
