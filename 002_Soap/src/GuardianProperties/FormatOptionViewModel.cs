/*
 * Backs a modal dialog that edits the number-formatting settings stored on a GuardianParameter,
 * using Revit's FormatOptions to decide which choices apply. ShowFormatOptionDialog builds the
 * view model, and its constructor loads the stored FormatOptionInfo into bindable properties.
 * Choosing a unit reloads the rounding list and, when the unit really changed, rebuilds the Revit
 * FormatOptions, which then decide which controls are enabled and what their defaults are.
 * Toggling the project-setting flag either copies the document's FormatOptions for the spec type
 * and disables every control, or rebuilds custom options for the chosen unit. The save command
 * validates the rounding increment, writes every property back onto the FormatOptionInfo, confirms
 * the dialog and closes the window.
 */
using Autodesk.Revit.DB;
using Soap.ClientModel.SpecialParameters;
using Soap.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Holds two parallel sets of state: the editable values, and the Enable flags that gate each
    /// control. Both sets are written to the FormatOptionInfo on save and read back on load, so the
    /// dialog reopens with the same controls enabled.
    /// </summary>
    public class FormatOptionViewModel : MVVM.ViewModelBase
    {
        #region Fields

        #region RelayCommands
        private MVVM.ActionRelayCommand _useProjectSettingChangedCommand;
        private MVVM.ActionRelayCommand _saveCommand;
        #endregion

        #region Attributes
        /// <summary>
        /// Revit options for the unit being edited, read from the document's Units or built fresh.
        /// It is null until the project-setting toggle or a real unit change sets it. It is also
        /// cleared at the start of each toggle.
        /// </summary>
        private Autodesk.Revit.DB.FormatOptions _revitFormatOption;
        private GuardianParameter _parameter;
        #endregion

        #region Properties
        /// <summary>
        /// Comes from the stored options' Rounding, or 0 when that is null, and is written back
        /// unchanged on save; no control in this class edits it.
        /// </summary>
        private int revitRoundingMethod;
        /// <summary>
        /// The unit that RevitFormatOption was built for. PopulateCustomRevitFormatOption compares
        /// it with the selected unit to decide whether the Revit options must be rebuilt or only
        /// the symbol list reloaded.
        /// </summary>
        private ForgeTypeId forgeUnitTypeId;
        private IList<DropDownItem> _units;
        private IList<DropDownItem> _roundings;
        private IList<DropDownItem> _unitSymbols;
        /// <summary>
        /// Starts true. The unit setter turns it off for units that FormatOptionAdapter reports as
        /// fractional-inch, feet-and-inches or meter-and-centimeter types.
        /// </summary>
        private bool _showRoundingIncrement = true;
        private bool _useProjectSetting;
        private DropDownItem _selectedUnitTypeId;
        private DropDownItem _selectedRounding;
        private string _roundingIncrement;
        private DropDownItem _selectedSymbol;
        private bool _suppressTrailingZero;
        private bool _suppressLeadingZero;
        private bool _usePlusPrefix;
        private bool _useDigitGrouping;
        private bool _suppressSpace;
        private bool _enableUnits;
        private bool _enableRoundings;
        private bool _enableRoundingIncrement;
        private bool _enableSymbol;
        private bool _enableSuppressTrailingZero;
        private bool _enableSuppressLeadingZero;
        private bool _enableUsePlusPrefix;
        private bool _enableUseDigitGrouping;
        private bool _enableSuppressSpace;
        #endregion
        #endregion

        #region Events
        /// <summary>
        /// Opens the dialog modally and returns the view model's DialogResult once the window has
        /// closed. SaveFormatOptionInfo calls ConfirmDialog before closing the window.
        /// </summary>
        public static bool ShowFormatOptionDialog(Soap.Models.GuardianParameter parameter)
        {
            FormatOptionViewModel viewModel = new FormatOptionViewModel(parameter);

            FormatOptionViewDialog Formatdialog = new FormatOptionViewDialog(null);
            // AssociatedWindow is set before ShowDialog, so that SaveFormatOptionInfo can reach
            // and close this window.
            viewModel.AssociatedWindow = Formatdialog;

            Formatdialog.DataContext = viewModel;

            Formatdialog.ShowDialog();

            Formatdialog = null;

            return viewModel.DialogResult;
        }
        #endregion

        #region Ctors

        /// <summary>
        /// Parameter must be assigned before InitializeFormatOptionInfo, because every load step
        /// reads GuardianFormatOption through it.
        /// </summary>
        public FormatOptionViewModel(GuardianParameter parameter)
        {
            Parameter = parameter;
            UseProjectSettingChangedCommand = new MVVM.ActionRelayCommand(UseProjectSettingChanged);
            SaveCommand = new MVVM.ActionRelayCommand(SaveFormatOptionInfo);

            InitializeFormatOptionInfo();
        }

        #endregion

        #region Commands
        public MVVM.ActionRelayCommand UseProjectSettingChangedCommand
        {
            get { return _useProjectSettingChangedCommand; }
            set { if (Equals(_useProjectSettingChangedCommand, value)) { return; } _useProjectSettingChangedCommand = value; RefreshProperty("UseProjectSettingChangedCommand"); }
        }

        public MVVM.ActionRelayCommand SaveCommand
        {
            get { return _saveCommand; }
            set { if (Equals(_saveCommand, value)) { return; } _saveCommand = value; RefreshProperty("SaveCommand"); }
        }

        #endregion

        #region Properties

        private Autodesk.Revit.DB.FormatOptions RevitFormatOption
        {
            get { return _revitFormatOption; }
            set { if (Equals(_revitFormatOption, value)) { return; } _revitFormatOption = value; RefreshProperty("RevitFormatOption"); }
        }

        private GuardianParameter Parameter
        {
            get { return _parameter; }
            // Also raises GuardianFormatOption, because that property is computed from Parameter.
            set { if (Equals(_parameter, value)) { return; } _parameter = value; RefreshProperty("GuardianFormatOption"); RefreshProperty("Parameter"); }
        }

        /// <summary>
        /// Finds where the options live. FormatOption parameters keep them on the parameter itself,
        /// and DimensionEqualityFormula parameters keep them on the currently selected formula. Any
        /// other type gets null, and loading then stops early. The property is computed on each
        /// read, so a change of selected formula is seen at once.
        /// </summary>
        private FormatOptionInfo GuardianFormatOption
        {
            get
            {
                switch(Parameter.SpecialParameterType)
                {
                    case Models.Enums.SpecialParameterType.FormatOption:
                        return Parameter?.FormatOptionDetails;
                    case Models.Enums.SpecialParameterType.DimensionEqualityFormula:
                        return Parameter?.CurrentSelectedEqualityFormula?.FormatOptionDetails;
                    default:
                        return null;
                }
            }
        }


        private int RevitRoundingMethod
        {
            get { return revitRoundingMethod; }
            set { if (revitRoundingMethod == value) { return; } revitRoundingMethod = value; RefreshProperty("RevitRoundingMethod"); }
        }

        private ForgeTypeId ForgeUnitTypeId
        {
            get { return forgeUnitTypeId; }
            set { if (forgeUnitTypeId == value) { return; } forgeUnitTypeId = value; RefreshProperty("ForgeUnitTypeId"); }
        }

        public IList<DropDownItem> Units
        {
            get { return _units; }
            set { if (Equals(_units, value)) { return; } _units = value; RefreshProperty("Units"); RefreshProperty("Units"); }
        }

        public IList<DropDownItem> Roundings
        {
            get { return _roundings; }
            set { if (Equals(_roundings, value)) { return; } _roundings = value; RefreshProperty("Roundings"); RefreshProperty("Roundings"); }
        }

        public IList<DropDownItem> UnitSymbols
        {
            get { return _unitSymbols; }
            set { if (Equals(_unitSymbols, value)) { return; } _unitSymbols = value; RefreshProperty("UnitSymbols"); RefreshProperty("UnitSymbols"); }
        }

        public bool UseProjectSetting
        {
            get { return _useProjectSetting; }
            set { if (_useProjectSetting == value) { return; } _useProjectSetting = value; RefreshProperty("UseProjectSetting"); RefreshProperty("UseProjectSetting"); }
        }

        /// <summary>
        /// Changing the unit cascades. It reloads Roundings for that unit and selects the list's
        /// default entry, then rebuilds RevitFormatOption if the unit differs from ForgeUnitTypeId,
        /// then shows or hides the rounding increment.
        /// </summary>
        public DropDownItem SelectedUnitTypeId
        {
            get { return _selectedUnitTypeId; }
            set
            {
                if (Equals(_selectedUnitTypeId, value)) { return; } _selectedUnitTypeId = value; RefreshProperty("SelectedUnitTypeId");

                Roundings = FormatOptionAdapter.GetRoundings(_selectedUnitTypeId.StringId);
                // The default rounding is selected before PopulateCustomRevitFormatOption runs.
                // PrepareFormatOptionInfoBasedOnUnitSelection therefore keeps that default, and
                // matches by accuracy only when the list has no default.
                SelectedRounding = Roundings?.Where(x => x.IsDefault).FirstOrDefault();

                PopulateCustomRevitFormatOption();

                if (FormatOptionAdapter.IsValidFractionalInchesRounding(_selectedUnitTypeId.StringId) || FormatOptionAdapter.IsValidFeetInchesRounding(_selectedUnitTypeId.StringId) || FormatOptionAdapter.IsValidMeterAndCentimeterRounding(_selectedUnitTypeId.StringId)) 
                {
                    ShowRoundingIncrement = false;
                }
                else
                {
                    ShowRoundingIncrement = true;
                }

                RefreshProperty("SelectedUnitTypeId");
            }
        }

        /// <summary>
        /// Selecting the entry whose DisplayValue is exactly "Custom" enables free entry of the
        /// increment. Any other entry disables the field and copies its Tag into RoundingIncrement,
        /// so a Tag of 0.01 gives "0.01", while an entry without a Tag clears the increment.
        /// Clearing the selection only disables the field and leaves the last increment as it was.
        /// </summary>
        public DropDownItem SelectedRounding
        {
            get { return _selectedRounding; }
            set
            {
                if (Equals(_selectedRounding, value)) { return; }
                _selectedRounding = value;
                RefreshProperty("SelectedRounding");
                if (_selectedRounding != null)
                {
                    if (string.Equals(_selectedRounding.DisplayValue, "Custom"))
                    {
                        EnableRoundingIncrement = true;
                    }
                    else
                    {
                        if (EnableRoundingIncrement)
                        {
                            EnableRoundingIncrement = false;
                        }

                        if (_selectedRounding.Tag != null)
                        {
                            RoundingIncrement = Convert.ToString(_selectedRounding.Tag);
                        }
                        else
                        {
                            RoundingIncrement = null;
                        }
                    }
                }
                else
                {
                    if (EnableRoundingIncrement)
                    {
                        EnableRoundingIncrement = false;
                    }
                }

                RefreshProperty("SelectedRounding");
            }
        }

        /// <summary>
        /// Kept as text, so whatever the user types stays unparsed until Validate checks it on
        /// save.
        /// </summary>
        public string RoundingIncrement
        {
            get { return _roundingIncrement; }
            set { if (string.Equals(_roundingIncrement, value, StringComparison.Ordinal)) { return; } _roundingIncrement = value; RefreshProperty("RoundingIncrement"); RefreshProperty("RoundingIncrement"); }
        }

        public DropDownItem SelectedSymbol
        {
            get { return _selectedSymbol; }
            set { if (Equals(_selectedSymbol, value)) { return; } _selectedSymbol = value; RefreshProperty("SelectedSymbol"); RefreshProperty("SelectedSymbol"); }
        }

        public bool SuppressTrailingZero
        {
            get { return _suppressTrailingZero; }
            set { if (_suppressTrailingZero == value) { return; } _suppressTrailingZero = value; RefreshProperty("SuppressTrailingZero"); RefreshProperty("SuppressTrailingZero"); }
        }

        public bool SuppressLeadingZero
        {
            get { return _suppressLeadingZero; }
            set { if (_suppressLeadingZero == value) { return; } _suppressLeadingZero = value; RefreshProperty("SuppressLeadingZero"); RefreshProperty("SuppressLeadingZero"); }
        }

        public bool UsePlusPrefix
        {
            get { return _usePlusPrefix; }
            set { if (_usePlusPrefix == value) { return; } _usePlusPrefix = value; RefreshProperty("UsePlusPrefix"); RefreshProperty("UsePlusPrefix"); }
        }

        public bool UseDigitGrouping
        {
            get { return _useDigitGrouping; }
            set { if (_useDigitGrouping == value) { return; } _useDigitGrouping = value; RefreshProperty("UseDigitGrouping"); RefreshProperty("UseDigitGrouping"); }
        }

        public bool SuppressSpace
        {
            get { return _suppressSpace; }
            set { if (_suppressSpace == value) { return; } _suppressSpace = value; RefreshProperty("SuppressSpace"); RefreshProperty("SuppressSpace"); }
        }

        public bool EnableUnits
        {
            get { return _enableUnits; }
            set { if (_enableUnits == value) { return; } _enableUnits = value; RefreshProperty("EnableUnits"); RefreshProperty("EnableUnits"); }
        }

        public bool EnableRoundings
        {
            get { return _enableRoundings; }
            set { if (_enableRoundings == value) { return; } _enableRoundings = value; RefreshProperty("EnableRoundings"); RefreshProperty("EnableRoundings"); }
        }

        public bool EnableRoundingIncrement
        {
            get { return _enableRoundingIncrement; }
            set { if (_enableRoundingIncrement == value) { return; } _enableRoundingIncrement = value; RefreshProperty("EnableRoundingIncrement"); RefreshProperty("EnableRoundingIncrement"); }
        }

        public bool EnableSymbol
        {
            get { return _enableSymbol; }
            set { if (_enableSymbol == value) { return; } _enableSymbol = value; RefreshProperty("EnableSymbol"); RefreshProperty("EnableSymbol"); }
        }

        public bool EnableSuppressTrailingZero
        {
            get { return _enableSuppressTrailingZero; }
            set { if (_enableSuppressTrailingZero == value) { return; } _enableSuppressTrailingZero = value; RefreshProperty("EnableSuppressTrailingZero"); RefreshProperty("EnableSuppressTrailingZero"); }
        }

        public bool EnableSuppressLeadingZero
        {
            get { return _enableSuppressLeadingZero; }
            set { if (_enableSuppressLeadingZero == value) { return; } _enableSuppressLeadingZero = value; RefreshProperty("EnableSuppressLeadingZero"); RefreshProperty("EnableSuppressLeadingZero"); }
        }

        public bool EnableUsePlusPrefix
        {
            get { return _enableUsePlusPrefix; }
            set { if (_enableUsePlusPrefix == value) { return; } _enableUsePlusPrefix = value; RefreshProperty("EnableUsePlusPrefix"); RefreshProperty("EnableUsePlusPrefix"); }
        }

        public bool EnableUseDigitGrouping
        {
            get { return _enableUseDigitGrouping; }
            set { if (_enableUseDigitGrouping == value) { return; } _enableUseDigitGrouping = value; RefreshProperty("EnableUseDigitGrouping"); RefreshProperty("EnableUseDigitGrouping"); }
        }

        public bool EnableSuppressSpace
        {
            get { return _enableSuppressSpace; }
            set { if (_enableSuppressSpace == value) { return; } _enableSuppressSpace = value; RefreshProperty("EnableSuppressSpace"); RefreshProperty("EnableSuppressSpace"); }
        }

        public bool ShowRoundingIncrement
        {
            get { return _showRoundingIncrement; }
            set { if (_showRoundingIncrement == value) { return; } _showRoundingIncrement = value; RefreshProperty("ShowRoundingIncrement"); RefreshProperty("ShowRoundingIncrement"); }
        }
        #endregion

        #region Methods

        private void InitializeFormatOptionInfo()
        {
            PopulateFormatOptionInfoOnLoad();
        }

        /// <summary>
        /// Order matters here. Units must be filled before SelectedUnitTypeId is matched, and the
        /// unit setter fills Roundings and UnitSymbols, which the rounding and symbol lookups below
        /// rely on. The saved checkbox values and Enable flags are applied last, so they win over
        /// anything the unit setter derived.
        /// </summary>
        private void PopulateFormatOptionInfoOnLoad()
        {
            if (GuardianFormatOption == null)
            {
                return;
            }

            Units = FormatOptionAdapter.GetUnitTypeIdsBasedOnSpecType(GuardianFormatOption?.SpecTypeIdStringValue);
            // Assigned to the property directly rather than through the command, so loading does
            // not replace the stored values with the document's.
            UseProjectSetting = GuardianFormatOption?.UseDefault ?? false;

            if (GuardianFormatOption.Rounding != null)
            {
                RevitRoundingMethod = GuardianFormatOption.Rounding.Value;
            }
            else
            {
                RevitRoundingMethod = 0;
            }
            // ForgeUnitTypeId is set to the stored unit before that unit is selected.
            // PopulateCustomRevitFormatOption then sees no change and only reloads UnitSymbols, so
            // RevitFormatOption stays null when the dialog opens.
            ForgeUnitTypeId = new ForgeTypeId(GuardianFormatOption.UnitTypeIdString);

            SelectedUnitTypeId = Units?.FirstOrDefault(x => x?.StringId == ForgeUnitTypeId.TypeId);

            // For decimal units, the stored Accuracy is compared with each preset's numeric Tag
            // using exact double equality. A stored 0.01 matches a 0.01 tag, while 0.0125 with no
            // such preset falls through to Custom.
            if (FormatOptionAdapter.IsValidDecimalRoundings(GuardianFormatOption.UnitTypeIdString))
            {
                double? roundingInc = GuardianFormatOption.Accuracy;
                DropDownItem rounding = Roundings?.Where(x => x.Tag != null).FirstOrDefault(x => Convert.ToDouble(x.Tag) == roundingInc);
                if (rounding == null)
                {
                    // Custom is searched for only among entries that have a Tag, so it is found
                    // only if the list gives Custom a Tag.
                    SelectedRounding = Roundings?.Where(x => x.Tag != null).FirstOrDefault(x => string.Equals(x.DisplayValue, "Custom"));

                    double roundingIncVal = (double)roundingInc;
                    // Formats with up to 339 optional decimals, so the increment appears without
                    // exponent notation. For example, 0.00001 becomes "0.00001" rather than
                    // "1E-05". This is set after Custom is selected, because selecting a
                    // non-Custom rounding overwrites RoundingIncrement.
                    string formattedString = roundingIncVal.ToString("0." + new string('#', 339));
                    RoundingIncrement = Convert.ToString(formattedString);
                }
                else
                {
                    SelectedRounding = rounding;
                }

                // Called on the stored options before their symbol id is compared with UnitSymbols
                // by exact string equality.
                FormatOptionAdapter.FixSymbolTypeIdMissingColon(GuardianFormatOption);

                SelectedSymbol = UnitSymbols?.FirstOrDefault(x => string.Equals(x.StringId, GuardianFormatOption?.SymbolTypeIdString));
            }
            else
            {
                if (FormatOptionAdapter.IsValidFractionalInchesRounding(GuardianFormatOption.UnitTypeIdString) || FormatOptionAdapter.IsValidFeetInchesRounding(GuardianFormatOption.UnitTypeIdString) || FormatOptionAdapter.IsValidMeterAndCentimeterRounding(GuardianFormatOption.UnitTypeIdString))
                {

                    // Meter-and-centimeter accuracy below 0.0001 is raised to 0.0001, so a stored
                    // 0.00005 becomes 0.0001 and can match a preset tag below. This writes to the
                    // stored FormatOptionInfo itself, not only to the dialog state.
                    if (FormatOptionAdapter.IsValidMeterAndCentimeterRounding(GuardianFormatOption.UnitTypeIdString))
                    {
                        double? accuracy = GuardianFormatOption.Accuracy;
                        if (accuracy < 0.0001 && accuracy != null)
                        {
                            GuardianFormatOption.Accuracy = 0.0001;
                        }
                    }

                    SelectedRounding = Roundings?.Where(x => x.Tag != null).FirstOrDefault(x => Convert.ToDouble(x.Tag) == GuardianFormatOption.Accuracy);

                }
                else
                {
                    RoundingIncrement = null;  //For non-decimal rounding we do not have to save custom value
                }

            }

            SuppressTrailingZero = GuardianFormatOption?.SuppressTrailingZero ?? false;
            SuppressLeadingZero = GuardianFormatOption?.SuppressLeadingZero ?? false;
            UsePlusPrefix = GuardianFormatOption?.UsePlusPrefix ?? false;
            UseDigitGrouping = GuardianFormatOption?.UseDigitGrouping ?? false;
            SuppressSpace = GuardianFormatOption?.SuppressSpace ?? false;

            // Restoring the saved Enable flags here replaces whatever the unit setter computed.
            EnableUnits = GuardianFormatOption.EnableUnit;
            EnableRoundings = GuardianFormatOption.EnableRounding;
            EnableRoundingIncrement = GuardianFormatOption.EnableRoundingIncrement;
            EnableSymbol = GuardianFormatOption.EnableSymbol;
            EnableSuppressTrailingZero = GuardianFormatOption.EnableSuppressTrailingZero;
            EnableSuppressLeadingZero = GuardianFormatOption.EnableSuppressLeadingZero;
            EnableUsePlusPrefix = GuardianFormatOption.EnableUsePlusPrefix;
            EnableUseDigitGrouping = GuardianFormatOption.EnableUseDigitGrouping;
            EnableSuppressSpace = GuardianFormatOption.EnableSuppressSpace;
        }

        /// <summary>
        /// Runs when the project-setting checkbox changes. When it is turned on, the document's
        /// FormatOptions for the parameter's spec type are used, their unit is selected and every
        /// control is disabled. When it is turned off, ForgeUnitTypeId is cleared, which forces
        /// PopulateCustomRevitFormatOption to rebuild options for the selected unit and enable the
        /// controls again.
        /// </summary>
        private void UseProjectSettingChanged()
        {
            // Clearing first means that if the document Units cannot be obtained,
            // RevitFormatOption stays null, and PrepareFormatOptionInfoBasedOnUnitSelection
            // returns without changing anything.
            ResetRevitFormatOption();

            if (UseProjectSetting)
            {
                Units units = FormatOptionAdapter.GetUnits(Parameter.RevitDocument, GuardianFormatOption);

                if (units != null)
                {
                    ForgeUnitTypeId = null;
                    FormatOptionInfo formatOption = GuardianFormatOption;
                    // A blank spec type passes null to GetFormatOptions.
                    Autodesk.Revit.DB.ForgeTypeId specTypeId = !string.IsNullOrWhiteSpace(formatOption?.SpecTypeIdStringValue) ? new Autodesk.Revit.DB.ForgeTypeId(formatOption?.SpecTypeIdStringValue) : null;
                    RevitFormatOption = units.GetFormatOptions(specTypeId);
                    // ForgeUnitTypeId is set to the project's unit before that unit is selected.
                    // The unit setter's call to PopulateCustomRevitFormatOption then takes its
                    // symbols-only branch, so the project FormatOptions are kept rather than
                    // replaced by freshly built ones.
                    ForgeUnitTypeId = RevitFormatOption.GetUnitTypeId();
                    SelectedUnitTypeId = Units?.FirstOrDefault(x => x?.StringId == ForgeUnitTypeId.TypeId);
                    // Called explicitly because the unit setter returns early when the same unit
                    // item is already selected.
                    PrepareFormatOptionInfoBasedOnUnitSelection();

                }
            }
            else
            {
                ForgeUnitTypeId = null;
                PopulateCustomRevitFormatOption();
            }
        }

        /// <summary>
        /// Rebuilds RevitFormatOption only when no unit is tracked or the selection differs from
        /// the tracked unit. The new options take the chosen unit and copy only the Accuracy of the
        /// document's options for the spec type, or 0 if there are none. Every other setting stays
        /// at the FormatOptions constructor's values. When the units match, only the symbol list is
        /// refreshed.
        /// </summary>
        private void PopulateCustomRevitFormatOption()
        {
            if (string.IsNullOrWhiteSpace(ForgeUnitTypeId?.TypeId) || !string.Equals(ForgeUnitTypeId?.TypeId, SelectedUnitTypeId.StringId))
            {
                //populate RevitFormatOption using new SelectedUnitTypeId
                Units units = FormatOptionAdapter.GetUnits(Parameter?.RevitDocument, GuardianFormatOption);

                if (units != null)
                {
                    var specFormatOption = units.GetFormatOptions(new Autodesk.Revit.DB.ForgeTypeId(GuardianFormatOption?.SpecTypeIdStringValue));
                    ForgeUnitTypeId = new ForgeTypeId(SelectedUnitTypeId.StringId);
                    RevitFormatOption = new Autodesk.Revit.DB.FormatOptions(ForgeUnitTypeId)
                    {
                        Accuracy = specFormatOption?.Accuracy ?? 0
                    };

                    if (RevitFormatOption != null)
                    {
                        PrepareFormatOptionInfoBasedOnUnitSelection();
                    }
                }
            }
            else
            {
                UnitSymbols = FormatOptionAdapter.GetUnitSymbols(ForgeUnitTypeId.TypeId);
            }
        }

        /// <summary>
        /// Derives control state from RevitFormatOption. With the project setting on, every control
        /// is disabled. Otherwise each toggle is enabled as far as the FormatOptions Can checks
        /// allow for that unit, and rounding and digit grouping are enabled without a check. The
        /// checkbox values are then copied from RevitFormatOption.
        /// </summary>
        private void PrepareFormatOptionInfoBasedOnUnitSelection()
        {
            if (RevitFormatOption == null)
            {
                return;
            }

            if (UseProjectSetting)
            {
                EnableUnits = false;
                EnableRoundings = false;
                EnableRoundingIncrement = false;
                EnableSymbol = false;
                EnableSuppressTrailingZero = false;
                EnableSuppressLeadingZero = false;
                EnableUsePlusPrefix = false;
                EnableUseDigitGrouping = false;
                EnableSuppressSpace = false;
            }
            else
            {
                if (!EnableUnits)
                {
                    EnableUnits = true;
                }

                EnableSymbol = RevitFormatOption?.CanHaveSymbol() ?? false;
                EnableRoundings = true;
                EnableSuppressTrailingZero = RevitFormatOption.CanSuppressTrailingZeros();
                EnableSuppressLeadingZero = RevitFormatOption.CanSuppressLeadingZeros();
                EnableUsePlusPrefix = RevitFormatOption.CanUsePlusPrefix();
                EnableSuppressSpace = RevitFormatOption.CanSuppressSpaces();
                EnableUseDigitGrouping = true;
            }

            // Degrees-minutes gets no rounding list and no symbol, so the rounding choice, symbol
            // and increment are all cleared for it.
            if (string.Equals(SelectedUnitTypeId?.StringId, UnitTypeId.DegreesMinutes.TypeId))
            {
                if (EnableRoundings)
                {
                    EnableRoundings = false;
                }

                SelectedRounding = null;
                SelectedSymbol = null;
                RoundingIncrement = null;
            }
            else
            {
                UnitSymbols = FormatOptionAdapter.GetUnitSymbols(RevitFormatOption.GetUnitTypeId().TypeId);

                // Only fills an empty selection, by matching the options' Accuracy against the
                // preset Tags. An existing choice, such as the unit's default, is kept.
                if (SelectedRounding == null)
                {
                    SelectedRounding = Roundings?.Where(x => x.Tag != null).FirstOrDefault(x => Convert.ToDouble(x.Tag) == RevitFormatOption.Accuracy);
                }

                // A selection without a Tag, such as Custom, leaves any typed increment as it is.
                if (SelectedRounding?.Tag != null)
                {
                    RoundingIncrement = Convert.ToString(SelectedRounding?.Tag);
                }

                // Selects the first symbol whose id is not "None", replacing the previous symbol
                // choice.
                SelectedSymbol = UnitSymbols.FirstOrDefault(x => !string.Equals(x.StringId, "None"));
            }

            SuppressTrailingZero = RevitFormatOption.SuppressTrailingZeros;
            SuppressLeadingZero = RevitFormatOption.SuppressLeadingZeros;
            UsePlusPrefix = RevitFormatOption.UsePlusPrefix;
            UseDigitGrouping = RevitFormatOption.UseDigitGrouping;
            SuppressSpace = RevitFormatOption.SuppressSpaces;
        }

        /// <summary>
        /// Checks the increment only while its field is enabled. The text must parse as a double
        /// greater than 0 and at most 999999999999. For example, "0.5" passes, while "0", "-1" or
        /// "abc" fail and show an information message. A disabled field always passes.
        /// </summary>
        private bool Validate()
        {
            if (EnableRoundingIncrement)
            {
                bool isValidRounding = true;

                if (string.IsNullOrWhiteSpace(RoundingIncrement))
                {
                    isValidRounding = false;
                }
                else
                {
                    if (double.TryParse(RoundingIncrement, out double val))
                    {
                        if (val <= 0 || val > 999999999999)
                        {
                            isValidRounding = false;
                        }
                    }
                    else
                    {
                        isValidRounding = false;
                    }
                }


                if (!isValidRounding)
                {
                    Soap.MessageDialogs.MessageDialog.ShowOKDialog(Soap.Properties.Resources.FormatOptionView_Invalid_Rounding_increment, MessageDialogs.MessageDialogStyle.Information);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the dialog state back in place onto the FormatOptionInfo reached through
        /// GuardianFormatOption, so the parameter or formula that holds it sees the change. The
        /// rounding method is stored exactly as it was loaded. When validation fails, it returns
        /// without closing the window.
        /// </summary>
        private void SaveFormatOptionInfo()
        {
            if (!Validate())
            {
                return;
            }

            FormatOptionInfo formatOption = GuardianFormatOption;

            if (formatOption == null)
            {
                // This new instance is filled in but not attached to the parameter here. It takes
                // the parameter's spec type, so the line below leaves that spec type as it is.
                formatOption = new FormatOptionInfo { SpecTypeIdStringValue = Parameter.SpecTypeIdString };
            }

            // Reads the spec type from the options being saved, which may be the new instance
            // created above.
            Parameter.SpecTypeIdString = formatOption.SpecTypeIdStringValue;
            formatOption.UseDefault = UseProjectSetting;
            formatOption.UnitTypeIdString = SelectedUnitTypeId?.StringId;
            formatOption.SymbolTypeIdString = SelectedSymbol?.StringId;
            formatOption.Rounding = RevitRoundingMethod;

            // An empty increment stores a null Accuracy. This is the case, for example, after
            // degrees-minutes cleared the increment.
            if (!string.IsNullOrWhiteSpace(RoundingIncrement))
            {
                formatOption.Accuracy = double.Parse(RoundingIncrement);
            }
            else
            {
                formatOption.Accuracy = null;
            }

            formatOption.SuppressTrailingZero = SuppressTrailingZero;
            formatOption.SuppressLeadingZero = SuppressLeadingZero;
            formatOption.UsePlusPrefix = UsePlusPrefix;
            formatOption.UseDigitGrouping = UseDigitGrouping;
            formatOption.SuppressSpace = SuppressSpace;
            formatOption.EnableUnit = EnableUnits;
            formatOption.EnableRounding = EnableRoundings;
            formatOption.EnableRoundingIncrement = EnableRoundingIncrement;
            formatOption.EnableSymbol = EnableSymbol;
            formatOption.EnableSuppressTrailingZero = EnableSuppressTrailingZero;
            formatOption.EnableSuppressLeadingZero = EnableSuppressLeadingZero;
            formatOption.EnableUsePlusPrefix = EnableUsePlusPrefix;
            formatOption.EnableUseDigitGrouping = EnableUseDigitGrouping;
            formatOption.EnableSuppressSpace = EnableSuppressSpace;

            // Raises SpecialCaption on the parameter so that bindings to it re-read the new
            // formatting.
            Parameter.RefreshProperty("SpecialCaption");
            // ConfirmDialog runs before the window closes, that is, before ShowDialog returns in
            // ShowFormatOptionDialog and DialogResult is read.
            ConfirmDialog();
            AssociatedWindow.GetWindow().Close();
        }

        /// <summary>
        /// Drops the current Revit options, so that each project-setting toggle starts without any.
        /// </summary>
        private void ResetRevitFormatOption()
        {
            if (RevitFormatOption != null)
            {
                RevitFormatOption = null;
            }
        }

        #endregion
    }
}
