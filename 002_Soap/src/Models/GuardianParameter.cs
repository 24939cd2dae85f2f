/*
 * Holds one Revit parameter as a bindable object. The value lives in typed slots (LongValue,
 * DoubleValue, StringValue, BooleanValue) plus the display text ValueAsString, and the storage
 * type and control type decide which slot ParameterValue reads and writes. Each setter stores
 * through the private Set helper. On a change it raises notifications for itself and for the
 * derived properties that read it, so bound views recompute captions, validity and value. Writes
 * through the Extended wrappers, the SetParameter overloads and ValueAsString mark IsDirty only
 * once IsLoaded is true, so values filled in while loading are not flagged as edits. For
 * TempDropdown controls, the GuardianList options and SelectedGuardianListOption are the shared
 * state that the value getter, the setter and validation all consult.
 */
namespace Soap.Models
{
    #region Usings
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Visual;
    using Enums;
    using static Soap.CustomControls.EditableComboBox;
    using Soap.CustomEqualityComparison.Attributes;
    using Soap.Extensions;
    using Soap.GuardianDTOContract;
    using Soap.GuardianLists;
    using Soap.GuardianLists.DisplayObject;
    using Soap.GuardianPropertyContract;
    using Soap.Models.Enums;
    using Soap.MVVM;
    using Soap.Mapping.ClientModel.Factory;
    using Soap.NewDocLoader;
    using Soap.NewDocLoader.DocumentLevel;
    using Soap.NewDocLoader.Explorer;
    using Soap.Utils;
    using MelreNix.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Soap.CloudProperties.Models;
    using ClientModel.SpecialParameters;
    using Newtonsoft.Json;
    #endregion

    /// <summary>
    /// Serializable allows runtime serialization, which skips the fields marked NonSerialized that
    /// hold document objects. JsonIgnore keeps runtime-only properties out of Json output, and
    /// JsonProperty gives the stored properties their names.
    /// </summary>
    [Serializable]
    public class GuardianParameter : NotifyPropertyBase, IPropertyAssociation
    {
        /// <summary>
        /// Caption that SpecialCaption returns for the Ordinates special type; unlike the other
        /// special types, it does not depend on any stored details.
        /// </summary>
        private const string OrdinateDimensionSettingCaption = "Edit...";

        /// <summary>Reads a backing field.</summary>
        private T Get<T>(ref T field) => field;

        /// <summary>Stores value in the backing field; true when it changed. The caller raises the notification.</summary>
        private bool Set<T>(ref T field, T value)
        {
            // EqualityComparer<T>.Default compares nullable values by value and reference types by
            // their Equals, so assigning the same list instance again, or 3.0 over 3.0, reports no
            // change and raises nothing.
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            return true;
        }

        //----------------------------------------------------------------------
        public GuardianParameter(bool defaultInitialize = true)
        {
            // Passing true, the default, gives a non-null empty formula list; passing false leaves
            // DimensionEqualityFormulaDetails null until SetDimensionEqualityFormula or
            // SetDefaultValues assigns one.
            if (defaultInitialize)
            {
                DimensionEqualityFormulaDetails = new List<DimensionEqualityFormula>();
            }
        }

        //----------------------------------------------------------------------
        [JsonIgnore]
        public long? AssociatedElementId
        {
            // Revit element id as a raw number. SetParameter(ElementId) fills it, and a null
            // ElementId or SetIsDirtyParameter(null) clears it. Non-cloud parameters use it in
            // SetAssociatedProperty to find their associated property.
            get { return this.Get(ref _associatedElementId); }
            set { if (this.Set(ref _associatedElementId, value)) OnPropertyChanged(nameof(AssociatedElementId)); }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public string AssociatedPropertyName
        {
            get { return this.Get(ref _associatedPropertyName); }
            set { if (this.Set(ref _associatedPropertyName, value)) OnPropertyChanged(nameof(AssociatedPropertyName)); }
        }

        /// <summary>
        /// Returns true only when the name actually changed; assigning the current value, null over
        /// null included, returns false and raises nothing.
        /// </summary>
        public bool SetAssociatedPropertyName(string propertyName)
        {
            if (!Equals(AssociatedPropertyName, propertyName))
            {
                AssociatedPropertyName = propertyName;

                return true;
            }


            return false;
        }

        public void SetAssociatedProperty(CloudProperty cloudProperty, string associatedCloudGuid)
        {
        }

        [JsonIgnore]
        public object DocumentWrapper
        {
            get { return this.Get(ref _documentWrapper); }
            set { if (this.Set(ref _documentWrapper, value)) OnPropertyChanged(nameof(DocumentWrapper)); }
        }

        /// <summary>
        /// Held as object. IsFamilyDocument and IsAnnotationFamily cast it to a Revit Document, so
        /// anything else makes both report false.
        /// </summary>
        [JsonIgnore]
        public object RevitDocument
        {
            get { return this.Get(ref _documentValue); }
            set
            {
                if (this.Set(ref _documentValue, value))
                {
                    // Both derived flags read this field, so they are notified alongside
                    // RevitDocument whenever the document instance changes.
                    OnPropertyChanged(nameof(IsFamilyDocument));
                    OnPropertyChanged(nameof(IsAnnotationFamily));
                    OnPropertyChanged(nameof(RevitDocument));
                }
            }
        }

        [JsonIgnore]
        public CloudDocument CloudDocument
        {
            get { return this.Get(ref _CloudDocument); }
            set { if (this.Set(ref _CloudDocument, value)) OnPropertyChanged(nameof(CloudDocument)); }
        }

        [JsonIgnore]
        public PropertyExplorerContext PropertyExplorerContext
        {
            get { return this.Get(ref _propertyExplorerContext); }
            set { if (this.Set(ref _propertyExplorerContext, value)) OnPropertyChanged(nameof(PropertyExplorerContext)); }
        }

        //----------------------------------------------------------------------
        [JsonIgnore]
        public string StringValueExtended
        {
            // Pass-through to StringValue for edits. Unlike setting StringValue directly, a change
            // made while IsLoaded is true also sets IsDirty to true; changes made before IsLoaded
            // is set leave IsDirty as it was.
            get { return StringValue; }
            set
            {
                // string.Equals is ordinal and case-sensitive, so "abc" replacing "ABC" counts as
                // a change and, once loaded, marks the parameter dirty.
                if (!string.Equals(StringValueExtended, value))
                {
                    StringValue = value;
                    if (IsLoaded)
                        SetIsDirtyParameter(true);
                    OnPropertyChanged(nameof(StringValueExtended));
                }
            }
        }

        [JsonIgnore]
        public double? DoubleValueExtented
        {
            // Same pattern as StringValueExtended, but for DoubleValue: a real change after
            // loading sets IsDirty.
            get { return DoubleValue; }
            set
            {
                // Nullable.Equals treats two nulls as equal and null against 2.0 as different, so
                // clearing a value after loading also marks it dirty.
                if (!Nullable.Equals(DoubleValueExtented, value))
                {
                    DoubleValue = value;
                    if (IsLoaded)
                        SetIsDirtyParameter(true);
                    OnPropertyChanged(nameof(DoubleValueExtented));
                }
            }
        }

        [JsonIgnore]
        public long? LongValueExtended
        {
            // Same pattern for LongValue. SetParameter(int?) and SetParameter(long?) both go
            // through here, so their changes are dirty-tracked too.
            get { return LongValue; }
            set
            {
                if (!Nullable.Equals(LongValueExtended, value))
                {
                    LongValue = value;
                    if (IsLoaded)
                        SetIsDirtyParameter(true);
                    OnPropertyChanged(nameof(LongValueExtended));
                }
            }
        }

        /// <summary>
        /// Maps the stored int onto the enum, with None when no storage type is set. The cast does
        /// not check the number, so an undefined value passes through and matches no storage-type
        /// case below. That leaves validation false and the value cache untouched.
        /// </summary>
        public ParameterStorageType ParameterStorageTypeEnum
        {
            get
            {
                if (ParameterStorageType.HasValue)
                    return (ParameterStorageType)ParameterStorageType;
                else
                    return Enums.ParameterStorageType.None;
            }
        }

        /// <summary>
        /// Same mapping for AssociatedPropertyType, with None for an unset value; the
        /// AssociatedPropertyType setter notifies this view.
        /// </summary>
        public GuardianPropertyKinds AssociatedPropertyTypeEnum
        {
            get
            {
                if (AssociatedPropertyType.HasValue)
                    return (GuardianPropertyKinds)AssociatedPropertyType;
                else
                    return GuardianPropertyKinds.None;
            }
        }

        /// <summary>
        /// Enum view of PropertyKind, None when unset; the PropertyKind setter notifies it.
        /// </summary>
        public GuardianPropertyKinds PropertyKindEnum
        {
            get
            {
                if (PropertyKind.HasValue)
                    return (GuardianPropertyKinds)PropertyKind;
                else
                    return GuardianPropertyKinds.None;
            }
        }

        /// <summary>
        /// Enum view of ControlType used by the switch statements in the value getter; None when
        /// unset.
        /// </summary>
        public ParameterControlType ControlTypeEnum
        {
            get
            {
                if (ControlType.HasValue)
                    return (ParameterControlType)ControlType;
                else
                    return ParameterControlType.None;
            }
        }

        /// <summary>
        /// Builds the label from GroupType. The number is cast to BuiltInParameterGroup, turned
        /// into a type-id string by MigrationUtils, wrapped in a ForgeTypeId and looked up through
        /// LabelUtils. An unset GroupType gives an empty string, and the GroupType setter notifies
        /// this name.
        /// </summary>
        public string GroupName
        {
            get
            {
                if (GroupType.HasValue)
                    return LabelUtils.GetLabelForGroup(new ForgeTypeId(MigrationUtils.GetForgeTypeIdFromBuiltInParameterGroup((BuiltInParameterGroup)GroupType.Value)));
                else
                    return String.Empty;
            }
        }

        //----------------------------------------------------------------------
        [JsonIgnore]
        public string CommonStringValue
        {
            // Picks the text both sources agree on. If only one of StringValue and ValueAsString
            // is non-blank, that one is returned; if both are set and equal, that text is
            // returned. Both blank, or both set but different, give an empty string. For example
            // "A" and "" give "A", "A" and "A" give "A", and "A" and "B" give "".
            get
            {
                string commonStringValue = String.Empty;

                if (string.IsNullOrWhiteSpace(StringValue) && !string.IsNullOrWhiteSpace(ValueAsString))
                {
                    commonStringValue = ValueAsString;
                }
                else if (!string.IsNullOrWhiteSpace(StringValue) && string.IsNullOrWhiteSpace(ValueAsString))
                {
                    commonStringValue = StringValue;
                }
                else if (!string.IsNullOrWhiteSpace(StringValue) && !string.IsNullOrWhiteSpace(ValueAsString))
                {
                    // Ordinal, case-sensitive comparison: "a" against "A" counts as a disagreement
                    // and yields an empty string.
                    if (StringValue.Equals(ValueAsString))
                    {
                        commonStringValue = ValueAsString;
                    }
                    else
                    {
                        commonStringValue = string.Empty;
                    }
                }

                return commonStringValue;
            }

        }

        /// <summary>
        /// Caption chosen by SpecialParameterType. Format options and equality formulas are
        /// described by their adapters, Ordinates always shows the fixed edit caption, and every
        /// other type gives an empty string.
        /// </summary>
        [JsonIgnore]
        public string SpecialCaption
        {
            get
            {
                string result = string.Empty;
                switch (SpecialParameterType)
                {
                    case SpecialParameterType.FormatOption:
                        result = FormatOptionAdapter.GetFormatOptionCaption(this);
                        break;
                    case SpecialParameterType.DimensionEqualityFormula:
                        result = DimensionEqualityFormulaAdapter.GetEqualityFormualCaption(DimensionEqualityFormulaDetails);
                        break;
                    case SpecialParameterType.Ordinates:
                        result = OrdinateDimensionSettingCaption;
                        break;
                    default:
                        break;
                }
                return result;
            }
        }

        /// <summary>
        /// Display text of the value. The Double and Boolean setter paths write it through
        /// SetAsStringParameter. CommonStringValue, validation of Boolean and ElementId text
        /// controls, and GetValueStringWithUnitSymbol read it.
        /// </summary>
        [JsonIgnore]
        public string ValueAsString
        {
            get
            {
                return _valueAsString;
            }
            set
            {
                if (_valueAsString != value)
                {
                    _valueAsString = value;
                    OnPropertyChanged(nameof(CommonStringValue));
                    OnPropertyChanged(nameof(ParameterValue));
                    OnPropertyChanged(nameof(IsValidParameterValue));
                    OnPropertyChanged(nameof(ValueAsString));
                    // As with the Extended wrappers, only a change made after IsLoaded is true
                    // sets IsDirty.
                    if (IsLoaded)
                        SetIsDirtyParameter(true);
                }

                // Runs on every assignment, an unchanged value included, unlike the notifications
                // above, which fire only on a change.
                RefreshProperty(nameof(ValueAsString));
            }
        }

        public int? PropertyKind
        {
            get { return this.Get(ref _propertyKind); }
            set { if (this.Set(ref _propertyKind, value)) { OnPropertyChanged(nameof(PropertyKindEnum)); OnPropertyChanged(nameof(PropertyKind)); } }
        }

        public string PropertyGuid
        {
            get { return this.Get(ref _propertyGuid); }
            set { if (this.Set(ref _propertyGuid, value)) OnPropertyChanged(nameof(PropertyGuid)); }
        }

        /// <summary>
        /// Raw control type as an int; code elsewhere casts ParameterControlType members to int to
        /// test it. Changing it reroutes ParameterValue and validation, so both are notified along
        /// with the enum view.
        /// </summary>
        public int? ControlType
        {
            get { return this.Get(ref _controlType); }
            set
            {
                if (this.Set(ref _controlType, value))
                {
                    OnPropertyChanged(nameof(ControlTypeEnum));
                    OnPropertyChanged(nameof(ParameterValue));
                    OnPropertyChanged(nameof(IsValidParameterValue));
                    OnPropertyChanged(nameof(ControlType));

                    // RefreshProperty runs only when the control type actually changed.
                    RefreshProperty(nameof(ControlTypeEnum));
                }
            }
        }

        public int? ControlBehaviourType
        {
            get { return this.Get(ref _controlBehaviourType); }
            set { if (this.Set(ref _controlBehaviourType, value)) OnPropertyChanged(nameof(ControlBehaviourType)); }
        }

        /// <summary>
        /// A new special type changes SpecialCaption, so that is notified before the property
        /// itself.
        /// </summary>
        public SpecialParameterType SpecialParameterType
        {
            get { return this.Get(ref _specialParameterType); }
            set
            {
                if (_specialParameterType != value)
                {
                    _specialParameterType = value;
                    OnPropertyChanged(nameof(SpecialCaption));
                    OnPropertyChanged(nameof(SpecialParameterType));

                }
            }
        }

        /// <summary>
        /// Boolean validation reads ValueAsString or the dropdown selection rather than this field,
        /// so only ParameterValue is notified here. The setter does not touch IsDirty.
        /// </summary>
        public bool? BooleanValue
        {
            get { return this.Get(ref _booleanValue); }
            set
            {
                // Nullable.Equals makes false over false, or null over null, return without
                // notifying.
                if (Nullable.Equals(_booleanValue, value))
                {
                    return;
                }

                _booleanValue = value;
                OnPropertyChanged(nameof(ParameterValue));
                OnPropertyChanged(nameof(BooleanValue));
            }
        }

        /// <summary>
        /// Gates validation. Only true runs the per-type checks in IsValidParameterValue; false and
        /// null both make the parameter valid without looking at its value.
        /// </summary>
        public bool? IsEnabled
        {
            get { return this.Get(ref _isEnabled); }
            set { if (this.Set(ref _isEnabled, value)) { OnPropertyChanged(nameof(IsValidParameterValue)); OnPropertyChanged(nameof(IsEnabled)); } }
        }

        /// <summary>
        /// Three-state flag: null until set, true after an edit once loaded, and false after
        /// ResetIsDirty or SetDefaultValues.
        /// </summary>
        public bool? IsDirty
        {
            get { return this.Get(ref _isDirty); }
            set { if (this.Set(ref _isDirty, value)) OnPropertyChanged(nameof(IsDirty)); }
        }

        /// <summary>
        /// From the moment this is true, edits through ValueAsString and the Extended wrappers mark
        /// the parameter dirty, and String parameters count as valid whatever their text.
        /// </summary>
        public bool IsLoaded
        {
            get { return this.Get(ref _isLoaded); }
            set { if (this.Set(ref _isLoaded, value)) { OnPropertyChanged(nameof(IsValidParameterValue)); OnPropertyChanged(nameof(IsLoaded)); } }
        }

        /// <summary>
        /// Supplies the options that ParameterValueSetter matches with MatchByValue and the
        /// AllowCustomInput flag that dropdown validation checks, so a change re-evaluates
        /// validity.
        /// </summary>
        public GuardianList GuardianList
        {
            get { return this.Get(ref _guardianList); }
            set { if (this.Set(ref _guardianList, value)) { OnPropertyChanged(nameof(IsValidParameterValue)); OnPropertyChanged(nameof(GuardianList)); } }
        }

        [JsonIgnore]
        public DimensionEqualityFormula CurrentSelectedEqualityFormula
        {
            get { return this.Get(ref _currentSelectedEqualityFormula); }
            set { if (this.Set(ref _currentSelectedEqualityFormula, value)) OnPropertyChanged(nameof(CurrentSelectedEqualityFormula)); }
        }

        [JsonIgnore]
        public bool IsNewAssociatedPropertyAddedFromSync
        {
            get { return this.Get(ref _IsNewAssociatedPropertyAddedFromSync); }
            set { if (this.Set(ref _IsNewAssociatedPropertyAddedFromSync, value)) OnPropertyChanged(nameof(IsNewAssociatedPropertyAddedFromSync)); }
        }

        [JsonIgnore]
        public bool IsCloudPropertyParameter
        {
            get { return this.Get(ref _IsCloudPropertyParameter); }
            set { if (this.Set(ref _IsCloudPropertyParameter, value)) OnPropertyChanged(nameof(IsCloudPropertyParameter)); }
        }

        /// <summary>
        /// Setting the same list instance raises nothing, and adding to or removing from the list
        /// raises no notification either; assign a new list to refresh bindings.
        /// </summary>
        [JsonIgnore]
        public List<ElementParameterWrapper> AssociatedProperties
        {
            get
            {
                return _associatedProperties;
            }
            set { if (this.Set(ref _associatedProperties, value)) OnPropertyChanged(nameof(AssociatedProperties)); }
        }

        /// <summary>
        /// Filled by SetAssociatedProperty(object) from the document's system families and line
        /// patterns; it becomes null after a lookup that finds no match.
        /// </summary>
        [JsonIgnore]
        public CloudProperty AssociatedCloudProperty
        {
            get { return this.Get(ref _associatedCloudProperty); }
            set { if (this.Set(ref _associatedCloudProperty, value)) OnPropertyChanged(nameof(AssociatedCloudProperty)); }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public MelreNix.Model.PropertyType? PropertyType
        {
            // A ViewFilter value switches the TempDropdown fallbacks in ParameterValueGetter and
            // in the ElementId setter path, so ParameterValue is notified on change.
            get { return this.Get(ref _propertyType); }
            set { if (this.Set(ref _propertyType, value)) { OnPropertyChanged(nameof(ParameterValue)); OnPropertyChanged(nameof(PropertyType)); } }
        }

        [JsonIgnore]
        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
            set
            {
                // PropertyColumnName falls back to this name, so its binding is refreshed too.
                if (this.Set(ref _propertyName, value))
                {
                    OnPropertyChanged(nameof(PropertyColumnName));
                    OnPropertyChanged(nameof(PropertyName));
                }
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public string PropertyColumnName
        {
            // Returns the column name when it has visible text, otherwise PropertyName. For
            // example, a column name of "  " shows PropertyName instead.
            get
            {
                if (!string.IsNullOrWhiteSpace(_propertyColumnName))
                {
                    return _propertyColumnName;
                }
                else
                {
                    return this.PropertyName;
                }
            }
            set { if (this.Set(ref _propertyColumnName, value)) OnPropertyChanged(nameof(PropertyColumnName)); }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public bool IsCounterPartDifferent
        {
            get { return this.Get(ref _isCounterPartDifferent); }
            set { if (this.Set(ref _isCounterPartDifferent, value)) OnPropertyChanged(nameof(IsCounterPartDifferent)); }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public bool IsCompareMode
        {
            get { return this.Get(ref _isCompareMode); }
            set { if (this.Set(ref _isCompareMode, value)) OnPropertyChanged(nameof(IsCompareMode)); }
        }

        [JsonIgnore]
        public long? PropertyElementId
        {
            get
            {
                return this.Get(ref _propertyElementId);
            }
            set { if (this.Set(ref _propertyElementId, value)) OnPropertyChanged(nameof(PropertyElementId)); }
        }

        [JsonIgnore]
        public bool IsReadOnly
        {
            get { return this.Get(ref _isReadOnly); }
            set { if (this.Set(ref _isReadOnly, value)) OnPropertyChanged(nameof(IsReadOnly)); }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public bool IsCalculated
        {
            get { return this.Get(ref _isCalculated); }
            set { if (this.Set(ref _isCalculated, value)) OnPropertyChanged(nameof(IsCalculated)); }
        }

        [JsonIgnore]
        public bool? ShowProjectParameter
        {
            get { return this.Get(ref _showProjectParameter); }
            set { if (this.Set(ref _showProjectParameter, value)) OnPropertyChanged(nameof(ShowProjectParameter)); }
        }

        [JsonIgnore]
        public bool? ControlVisible
        {
            get { return this.Get(ref _controlVisible); }
            set { if (this.Set(ref _controlVisible, value)) OnPropertyChanged(nameof(ControlVisible)); }
        }

        [JsonIgnore]
        public bool? ParameterVisible
        {
            get { return this.Get(ref _parameterVisible); }
            set { if (this.Set(ref _parameterVisible, value)) OnPropertyChanged(nameof(ParameterVisible)); }
        }

        /// <summary>
        /// Items for plain dropdown controls. SetDropDownItem fills the list only when it is null
        /// or empty, and replacing it with the same instance raises nothing.
        /// </summary>
        [JsonIgnore]
        public IList<DropDownItem> DropDownItems
        {
            get
            {
                return _dropDownItems;
            }
            set { if (this.Set(ref _dropDownItems, value)) OnPropertyChanged(nameof(DropDownItems)); }
        }

        [JsonIgnore]
        public int IntegerRangeMax
        {
            get { return this.Get(ref _integerRangeMax); }
            set { if (this.Set(ref _integerRangeMax, value)) OnPropertyChanged(nameof(IntegerRangeMax)); }
        }

        [JsonIgnore]
        public int IntegerRangeMin
        {
            get { return this.Get(ref _integerRangeMin); }
            set { if (this.Set(ref _integerRangeMin, value)) OnPropertyChanged(nameof(IntegerRangeMin)); }
        }

        [JsonIgnore]
        public DropDownSourceType DropDownSourceType
        {
            get { return this.Get(ref _dropDownSourceType); }
            set { if (this.Set(ref _dropDownSourceType, value)) OnPropertyChanged(nameof(DropDownSourceType)); }
        }
        [JsonIgnore]
        public object SpecUnitTypeObject
        {
            get
            {
                return _specUnitTypeObject;
            }
            set
            {
                // object.Equals handles null on either side and uses the stored object's Equals,
                // so a value equal to the current one raises nothing; the two unit objects below
                // follow the same rule.
                if (object.Equals(_specUnitTypeObject, value))
                {
                    return;
                }
                _specUnitTypeObject = value;
                OnPropertyChanged(nameof(SpecUnitTypeObject));
            }
        }
        [JsonIgnore]
        public object UnitObject_Storage
        {
            get
            {
                return _unitObject_Storage;
            }
            set
            {
                if (Equals(_unitObject_Storage, value))
                {
                    return;
                }

                _unitObject_Storage = value;

                OnPropertyChanged(nameof(UnitObject_Storage));
            }
        }
        [JsonIgnore]
        public object UnitObject_Display
        {
            get
            {
                return _unitObject_Display;
            }
            set
            {
                if (Equals(_unitObject_Display, value))
                {
                    return;
                }

                _unitObject_Display = value;

                OnPropertyChanged(nameof(UnitObject_Display));
            }
        }

        /// <summary>
        /// Decides whether the current value is acceptable for its storage type. Double values are
        /// judged by SoapCommonUtils.ConvertUnitFromString with silentMode false. Boolean and
        /// ElementId need a non-blank ValueAsString and Integer needs a LongValue, and all three
        /// switch to the dropdown rule when ControlType is TempDropdown. String needs a non-blank
        /// StringValue only before loading. Storage type None, or any unmatched value, leaves the
        /// result false. For example, an Integer TextBox with LongValue null is invalid, and a
        /// String holding "" is invalid before IsLoaded but valid after.
        /// </summary>
        [JsonIgnore]
        public bool IsValidParameterValue
        {
            get
            {
                bool isValid = false;

                // Check if edits are enabled (default true if not set)
                if (IsEnabled.GetValueOrDefault())
                {
                    switch (ParameterStorageTypeEnum)
                    {
                        case Enums.ParameterStorageType.Double:
                            isValid = SoapCommonUtils.ConvertUnitFromString(this, silentMode: false);
                            break;

                        case Enums.ParameterStorageType.Boolean:
                            // ControlType is a nullable int; a null never equals the cast member,
                            // so a Boolean with no control type falls to the text check.
                            if (ControlType == (int)ParameterControlType.TempDropdown)
                            {
                                isValid = IsDropdownSelectionValid();
                            }
                            else
                            {
                                isValid = !string.IsNullOrWhiteSpace(ValueAsString);
                            }
                            break;

                        case Enums.ParameterStorageType.Integer:
                            if (ControlType == (int)ParameterControlType.TempDropdown)
                            {
                                isValid = IsDropdownSelectionValid();
                            }
                            else
                            {
                                isValid = LongValue != null;
                            }
                            break;

                        case Enums.ParameterStorageType.String:
                            // After loading, any text, empty included, is accepted; before it the
                            // text must be non-blank, so "  " fails.
                            if (IsLoaded)
                            {
                                isValid = true;
                            }
                            else
                            {
                                isValid = !string.IsNullOrWhiteSpace(StringValue);
                            }
                            break;

                        case Enums.ParameterStorageType.ElementId:
                            if (ControlType == (int)ParameterControlType.TempDropdown)
                            {
                                isValid = IsDropdownSelectionValid();
                            }
                            else
                            {
                                isValid = !string.IsNullOrWhiteSpace(ValueAsString);
                            }
                            break;
                    }
                }
                else
                {
                    // If IsEnabled == false, consider it valid by default (no validation needed)
                    isValid = true;
                }

                // The local function below is declared after the return, which C# allows; only the
                // TempDropdown branches above call it.
                return isValid;

                // Local helper method for dropdown validation
                bool IsDropdownSelectionValid()
                {
                    // If GuardianList allows custom input, it's always valid
                    if (GuardianList?.AllowCustomInput == true)
                    {
                        return true;
                    }

                    // If SelectedGuardianListOption is valid, it's valid
                    if (SelectedGuardianListOption != null)
                    {
                        return true;
                    }

                    // If neither of the above applies, check manual input
                    string inputText = StringValue;
                    // Empty means null or "" only, so whitespace such as " " is looked up among
                    // the options. With no GuardianList, any non-empty text ends up invalid
                    // because the lookup below yields null.
                    if (string.IsNullOrEmpty(inputText))
                    {
                        return true; // Allow empty input
                    }

                    // Validate against allowed options if custom input isn't allowed
                    return GuardianList?.GetMatchingDisplayOptionByText(inputText) != null;
                }
            }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public bool IsFamilyDocument
        {
            // False when RevitDocument is null or is not a Document.
            get { return (RevitDocument as Document)?.IsFamilyDocument ?? false; }
        }

        [JsonIgnore]
        [ComparerIgnore]
        public bool IsAnnotationFamily
        {
            // True only for a family document whose owner family has an Annotation category. A
            // null anywhere along the chain compares unequal to Annotation and gives false.
            get { return ((RevitDocument as Document)?.IsFamilyDocument ?? false) && (RevitDocument as Document)?.OwnerFamily?.FamilyCategory?.CategoryType == CategoryType.Annotation; }
        }

        /// <summary>
        /// The option chosen in a TempDropdown. ParameterValueSetter fills it by matching values,
        /// and the getter turns it back into a value by its runtime type. Setting it does not
        /// update StringValue.
        /// </summary>
        public IDisplayObject SelectedGuardianListOption
        {
            get
            {
                return _selectedGuardianListOption;
            }

            set
            {
                if (!Equals(_selectedGuardianListOption, value))
                {
                    _selectedGuardianListOption = value;

                    OnPropertyChanged(nameof(IsValidParameterValue));
                    OnPropertyChanged(nameof(ParameterValue));
                    OnPropertyChanged(nameof(SelectedGuardianListOption));
                }
            }
        }

        /// <summary>
        /// The value in the form the control works with, recomputed by ParameterValueGetter into
        /// the cached _parameterValue on every read. Branches that produce nothing leave the
        /// previous cache in place. For example, an Integer TempDropdown with no selection and no
        /// ViewFilter type keeps returning the last value.
        /// </summary>
        public object ParameterValue
        {
            get
            {
                // The read has side effects. For Boolean DropDown controls it writes BooleanValue
                // from StringValue, raising notifications during a get, and for ViewFilter
                // dropdowns it calls the unit conversion on this parameter.
                ParameterValueGetter();

                return _parameterValue;
            }
            set
            {
                // Compares against the cache with object.Equals, so boxed types must match. With
                // an int 5 cached, setting 5L counts as a change and runs through the setter
                // again.
                if (!Equals(_parameterValue, value))
                {
                    // Order matters: the typed slots are written and the cache replaced first,
                    // then RefreshProperty and the notification let bindings read the new value
                    // back through the getter.
                    ParameterValueSetter(value);
                    RefreshProperty(nameof(ParameterValue));
                    OnPropertyChanged(nameof(ParameterValue));
                }
            }
        }

        /// <summary>
        /// Recomputes _parameterValue from the typed slots, choosing first by storage type and then
        /// by control type. TempDropdown controls read the selected option and test its runtime
        /// type in order. The first matching test wins, so branch order decides which Value is used
        /// when an option matches more than one. Combinations with no case, or a dropdown without a
        /// selection, leave the cache as it was.
        /// </summary>
        private void ParameterValueGetter()
        {
            var storageType = ParameterStorageTypeEnum;

            switch (storageType)
            {
                case Enums.ParameterStorageType.Double:
                    if (ControlType == (int)ParameterControlType.TempDropdown)
                    {
                        if (SelectedGuardianListOption != null)
                        {
                            if (SelectedGuardianListOption is EnumBaseDisplayObject enumBase)
                            {
                                this._parameterValue = (double)enumBase.Value;
                            }
                            else if (SelectedGuardianListOption is KeyValueBasedDisplayObject doubleBased)
                            {
                                this._parameterValue = doubleBased.Value;
                            }
                            else if (SelectedGuardianListOption is KeyValueBasedDisplayObject<double> doubleBasedGeneric)
                            {
                                this._parameterValue = doubleBasedGeneric.Value;
                            }
                            else if (SelectedGuardianListOption is KeyValueBasedDisplayObject<string> stringBasedGeneric)
                            {
                                this._parameterValue = stringBasedGeneric.Value;
                            }
                            else if (SelectedGuardianListOption is StringDisplayObject orderValue)
                            {
                                this._parameterValue = Convert.ToDouble(orderValue.DisplayTextOrderValue);
                            }
                        }
                        else if (PropertyType == MelreNix.Model.PropertyType.ViewFilter)
                        {
                            SoapCommonUtils.ConvertUnitFromString(this);
                            this._parameterValue = DoubleValue;
                        }
                    }
                    else
                    {
                        // Non-dropdown controls return DoubleValue directly, null included.
                        this._parameterValue = DoubleValue;
                    }
                    break;

                case Enums.ParameterStorageType.Integer:
                    if (ControlType == (int)ParameterControlType.TempDropdown)
                    {
                        if (SelectedGuardianListOption != null)
                        {
                            if (SelectedGuardianListOption is EnumBaseDisplayObject enumBase)
                            {
                                this._parameterValue = (int)enumBase.Value;
                            }
                            else if (SelectedGuardianListOption is KeyValueBasedDisplayObject intBased)
                            {
                                this._parameterValue = intBased.Value;
                            }
                            else if (SelectedGuardianListOption is KeyValueBasedDisplayObject<int> intBasedGeneric)
                            {
                                this._parameterValue = intBasedGeneric.Value;
                            }
                            else if (SelectedGuardianListOption is StringDisplayObject orderValue)
                            {
                                this._parameterValue = Convert.ToInt32(orderValue.DisplayTextOrderValue);
                            }
                        }
                        else if (PropertyType == MelreNix.Model.PropertyType.ViewFilter)
                        {
                            SoapCommonUtils.ConvertUnitFromString(this);
                            // A null LongValue leaves the cache unchanged. The explicit cast to
                            // int keeps only the low 32 bits in an unchecked context, so
                            // 4294967297 becomes 1.
                            if (LongValue != null)
                            {
                                this._parameterValue = (int)LongValue;
                            }
                        }
                    }
                    else
                    {
                        // Same null rule and the same int cast as the ViewFilter branch above.
                        if (LongValue != null)
                        {
                            this._parameterValue = (int)LongValue;
                        }
                    }
                    break;

                case Enums.ParameterStorageType.Boolean:
                    switch (ControlTypeEnum)
                    {
                        case ParameterControlType.CustomCheckBox:
                            this._parameterValue = BooleanValue;
                            break;
                        case ParameterControlType.DropDown:
                            // The text must be exactly "Yes" or "No", case-sensitive. Any other
                            // StringValue leaves BooleanValue as it was, and that older value is
                            // returned.
                            if (StringValue == "Yes")
                            {
                                BooleanValue = true;
                            }
                            else if (StringValue == "No")
                            {
                                BooleanValue = false;
                            }

                            this._parameterValue = BooleanValue;
                            break;
                        // Only an EnumBaseDisplayObject selection yields a value, and it comes
                        // back as an int rather than a bool. Other option types, or no selection,
                        // keep the cache.
                        case ParameterControlType.TempDropdown:
                            if (SelectedGuardianListOption != null)
                            {
                                if (SelectedGuardianListOption is EnumBaseDisplayObject enumBase)
                                {
                                    this._parameterValue = (int)enumBase.Value;
                                }
                            }
                            break;
                    }

                    break;

                case Enums.ParameterStorageType.String:
                    switch (ControlTypeEnum)
                    {
                        case ParameterControlType.TextBox:
                            // TextBox strings come from CommonStringValue, so if StringValue and
                            // ValueAsString disagree, the value is "".
                            this._parameterValue = CommonStringValue;
                            break;
                        case ParameterControlType.TempDropdown:
                            if (SelectedGuardianListOption != null)
                            {
                                if (SelectedGuardianListOption is StringDisplayObject strValue)
                                {
                                    this._parameterValue = strValue.DisplayText;
                                }
                            }
                            else
                            {
                                // With no selection, this falls back to StringValue, so text that
                                // matched no option is still returned.
                                this._parameterValue = StringValue;
                            }
                            break;
                    }

                    break;
                case Enums.ParameterStorageType.ElementId:
                    switch (ControlTypeEnum)
                    {
                        // These three control types all hand back the agreed text from
                        // CommonStringValue rather than an id.
                        case ParameterControlType.DropDown:
                        case ParameterControlType.TextBox:
                        case ParameterControlType.EllipsisButton:
                            this._parameterValue = CommonStringValue;
                            break;
                        case ParameterControlType.TempDropdown:
                            if (SelectedGuardianListOption != null)
                            {
                                if (SelectedGuardianListOption is ElementBasedDisplayObject elementBased)
                                {
                                    this._parameterValue = elementBased.ElementId;
                                }
                                else if (SelectedGuardianListOption is EnumBaseDisplayObject enumBase)
                                {
                                    this._parameterValue = (int)enumBase.Value;
                                }
                                else if (SelectedGuardianListOption is KeyValueBasedDisplayObject elementBasedKVP)
                                {
                                    this._parameterValue = elementBasedKVP.Value;
                                }
                                else if (SelectedGuardianListOption is KeyValueBasedDisplayObject<ElementId> elementBasedKVPWithElementIDGeneric)
                                {
                                    this._parameterValue = elementBasedKVPWithElementIDGeneric.Value;
                                }
                                else if (SelectedGuardianListOption is KeyValueBasedDisplayObject<string> elementBasedStringGenericKVP)
                                {
                                    this._parameterValue = elementBasedStringGenericKVP.Value;
                                }
                                else if (SelectedGuardianListOption is StringDisplayObject orderValue)
                                {
                                    this._parameterValue = orderValue.DisplayTextOrderValue;
                                }
                            }
                            else if (PropertyType == MelreNix.Model.PropertyType.ViewFilter)
                            {
                                this._parameterValue = CommonStringValue;
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Writes an incoming value into the typed slots that fit the storage and control type and
        /// keeps the dropdown selection and text in step. It then caches the raw argument. The next
        /// read goes through ParameterValueGetter and may return a different form. For example,
        /// setting "7" on an Integer TextBox stores LongValue 7 and caches "7", and the following
        /// get yields the int 7.
        /// </summary>
        private void ParameterValueSetter(object paramValue)
        {
            switch (ParameterStorageTypeEnum)
            {
                case Enums.ParameterStorageType.Double:
                    if (paramValue != null)
                    {
                        SetParameter(Convert.ToDouble(paramValue));
                        // Runs after DoubleValue is updated, so the display text is built from the
                        // parameter in its new state.
                        SetAsStringParameter(SoapCommonUtils.ConvertUnitToString(this));
                        if (ControlType == (int)ParameterControlType.TempDropdown)
                        {
                            // Before a GuardianList is assigned nothing is selected; the number
                            // is still kept in DoubleValue and read back as the value.
                            SelectedGuardianListOption = GuardianList?.DisplayObjects.FirstOrDefault(x => x.MatchByValue(paramValue));
                        }
                    }
                    else
                    {
                        // Null clears the number and the display text; a ValueAsString that is
                        // already blank, such as "  ", is left as it is.
                        SetParameter(default(double?));
                        if (!string.IsNullOrWhiteSpace(ValueAsString))
                        {
                            ValueAsString = null;
                        }
                    }
                    break;

                case Enums.ParameterStorageType.Integer:
                    // For dropdowns, the selection and its text are set from the matching option;
                    // both become null when nothing matches or there is no list. LongValue is not
                    // written in this branch.
                    if (ControlType == (int)ParameterControlType.TempDropdown)
                    {
                        SelectedGuardianListOption = GuardianList?.DisplayObjects.FirstOrDefault(x => x.MatchByValue(paramValue));
                        StringValue = SelectedGuardianListOption?.DisplayText;
                    }
                    else if (paramValue != null)
                    {
                        // Convert.ToInt64 rounds fractional input to the nearest even number, so
                        // 2.5 stores 2 and 3.5 stores 4.
                        SetParameter(Convert.ToInt64(paramValue));
                    }
                    else
                    {
                        SetParameter(default(long?));
                        if (!string.IsNullOrWhiteSpace(ValueAsString))
                        {
                            this.ValueAsString = null;
                        }
                    }
                    break;

                case Enums.ParameterStorageType.Boolean:
                    // Plain dropdowns pass a DropDownItem. Any other object, a bool true included,
                    // fails the cast and sets both BooleanValue and ValueAsString to null.
                    if (ControlType == (int)ParameterControlType.DropDown)
                    {
                        var displayObjectObj = paramValue as DropDownItem;
                        if (displayObjectObj?.DisplayValue == "Yes")
                        {
                            this.BooleanValue = true;
                        }
                        else if (displayObjectObj?.DisplayValue == "No")
                        {
                            this.BooleanValue = false;
                        }
                        else
                        {
                            this.BooleanValue = null;
                        }
                        this.SetAsStringParameter(displayObjectObj?.DisplayValue);
                    }
                    else if (ControlType == (int)ParameterControlType.TempDropdown)
                    {
                        // Same matching as the Integer dropdown: the text follows the selected
                        // option or becomes null, and BooleanValue is not written.
                        SelectedGuardianListOption = GuardianList?.DisplayObjects.FirstOrDefault(x => x.MatchByValue(paramValue));
                        StringValue = SelectedGuardianListOption?.DisplayText;
                    }
                    else if (ControlType == (int)ParameterControlType.CustomCheckBox)
                    {
                        // Convert.ToBoolean accepts a bool, numbers (non-zero is true) and the
                        // strings "True" or "False" in any case; "Yes" throws FormatException. The
                        // display text then becomes "Yes" or "No".
                        if (paramValue != null)
                        {
                            this.BooleanValue = Convert.ToBoolean(paramValue);
                            if (this.BooleanValue.HasValue)
                            {
                                if (this.BooleanValue.Value)
                                {
                                    this.SetAsStringParameter("Yes");
                                }
                                else
                                {
                                    this.SetAsStringParameter("No");
                                }
                            }
                        }
                        else
                        {
                            this.BooleanValue = null;
                            if (!string.IsNullOrWhiteSpace(ValueAsString))
                            {
                                this.ValueAsString = null;
                            }
                        }
                    }
                    break;

                case Enums.ParameterStorageType.String:
                    // String TextBox values go to StringValue directly, not through
                    // StringValueExtended, so this path does not set IsDirty.
                    if (this.ControlType == ParameterControlType.TextBox.GetHashCode())
                    {
                        if (paramValue != null)
                        {
                            // Convert.ToString formats non-string input with the current culture,
                            // so a double 12.5 may become "12,5" under a comma-decimal culture.
                            StringValue = Convert.ToString(paramValue);
                        }
                        else
                        {
                            StringValue = null;
                        }
                    }
                    else if (ControlType == (int)ParameterControlType.TempDropdown)
                    {
                        // Prefers the matching option's text. A value that no option matches is
                        // kept as its own text, and null clears the text.
                        SelectedGuardianListOption = GuardianList?.DisplayObjects.FirstOrDefault(x => x.MatchByValue(paramValue));
                        if (SelectedGuardianListOption != null)
                        {
                            StringValue = SelectedGuardianListOption?.DisplayText;
                        }
                        else if (paramValue != null)
                        {
                            StringValue = Convert.ToString(paramValue);
                        }
                        else
                        {
                            StringValue = null;
                        }
                    }
                    break;

                case Enums.ParameterStorageType.ElementId:
                    // Only TextBox and TempDropdown controls write here; for other control types
                    // the argument is only cached at the end.
                    if (ControlType == ParameterControlType.TextBox.GetHashCode())
                    {
                        if (paramValue != null)
                        {
                            StringValue = Convert.ToString(paramValue);
                        }
                        else
                        {
                            StringValue = null;
                        }
                    }
                    else
                    {
                        if (ControlType == (int)ParameterControlType.TempDropdown)
                        {
                            if (GuardianList?.DisplayObjects != null)
                            {
                                // Without a list this path leaves the selection and text as
                                // they are. When nothing matches, StringValue becomes null unless
                                // a view-filter value is copied in below.
                                SelectedGuardianListOption = GuardianList.DisplayObjects.FirstOrDefault(x => x.MatchByValue(paramValue));
                                StringValue = SelectedGuardianListOption?.DisplayText;

                                if (SelectedGuardianListOption == null)
                                {
                                    if (PropertyType == MelreNix.Model.PropertyType.ViewFilter && paramValue != null)
                                    {
                                        StringValue = Convert.ToString(paramValue);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }

            // Runs for every storage type, including any that no case handles, so the cache always
            // holds the last argument after a set.
            _parameterValue = paramValue;
        }

        /// <summary>
        /// Only a true flag is turned to false; null stays null, so SetDefaultValues or
        /// SetIsDirtyParameter is needed to give it a value.
        /// </summary>
        public void ResetIsDirty()
        {
            if (this.IsDirty.HasValue)
            {
                if (this.IsDirty.Value)
                {
                    this.IsDirty = false;
                }
            }
        }

        /// <summary>
        /// Routes through DoubleValueExtented, so the change is dirty-tracked once loaded.
        /// </summary>
        public void SetParameter(double? doubleValue)
        {
            if (!object.Equals(DoubleValueExtented, doubleValue))
            {
                DoubleValueExtented = doubleValue;
            }
        }

        public void SetParameter(int? intValue)
        {
            // Equals here compares a boxed long with a boxed int, which is false for any non-null
            // pair, so the assignment always runs. The wrapper's own Nullable.Equals test then
            // skips an unchanged value such as 5 over 5.
            if (!Equals(LongValueExtended, intValue))
            {
                LongValueExtended = intValue;
            }
        }

        public void SetParameter(long? longValue)
        {
            // Two boxed longs compare by value, so an unchanged number skips the wrapper entirely.
            if (!Equals(LongValueExtended, longValue))
            {
                LongValueExtended = longValue;
            }
        }

        public void SetParameter(string stringValue)
        {
            // Goes through StringValueExtended, so unlike assigning StringValue, this marks the
            // parameter dirty after loading.
            if (!string.Equals(StringValueExtended, stringValue))
            {
                StringValueExtended = stringValue;
            }
        }

        /// <summary>
        /// Returns true for any non-null input, even when the value is unchanged; null is ignored
        /// and returns false. BooleanValue is written directly, so there is no dirty marking.
        /// </summary>
        public bool SetParameter(bool? boolValue)
        {
            bool hasValue = false;

            if (boolValue.HasValue)
            {
                if (!Equals(BooleanValue, boolValue))
                {
                    BooleanValue = boolValue;
                }

                hasValue = boolValue.HasValue;
            }

            return hasValue;
        }

        public bool SetCloudPropertyGuid(string value)
        {
            // Returns whether a non-blank guid is stored afterwards; passing "  " stores it and
            // returns false.
            if (!Equals(PropertyGuid, value))
            {
                PropertyGuid = value;
            }

            return !string.IsNullOrWhiteSpace(PropertyGuid);
        }

        public bool SetAsStringParameter(string value)
        {
            // The result reflects the argument, not whether anything changed: "  " is stored and
            // returns false.
            if (!string.Equals(ValueAsString, value))
            {
                ValueAsString = value;
            }

            return !string.IsNullOrWhiteSpace(value);
        }

        [ComparerIgnore]
        public string GetValueStringWithUnitSymbol()
        {
            // Tries the unit conversion only when there is text. An empty conversion result falls
            // back to the raw ValueAsString, and null or "" is returned unchanged.
            if (!string.IsNullOrEmpty(ValueAsString))
            {
                string unitInText = SoapCommonUtils.ConvertUnitToString(this, false, false, true);
                if (!string.IsNullOrEmpty(unitInText))
                {
                    return unitInText;
                }
            }

            return ValueAsString;
        }

        public bool SetIsDirtyParameter(bool? value)
        {
            // A non-null value is stored in IsDirty and returns true. Null leaves IsDirty alone,
            // clears AssociatedElementId instead and returns false.
            bool hasValue = false;

            if (value.HasValue)
            {
                IsDirty = value;

                hasValue = value.HasValue;
            }
            else
            {
                AssociatedElementId = null;
            }

            return hasValue;
        }

        public bool SetParameterControlType(int? value)
        {
            // Null is ignored and returns false; any other value is assigned, raising the
            // ControlType notifications if it changed.
            bool hasValue = false;

            if (value.HasValue)
            {
                ControlType = value;

                hasValue = value.HasValue;
            }

            return hasValue;
        }

        public bool SetParameter(ElementId ElementIdValue)
        {
            // Stores the id's numeric value in AssociatedElementId and returns true; null clears
            // the stored id and returns false.
            bool isElementParameter = false;

            if (ElementIdValue != null)
            {
                if (AssociatedElementId != ElementIdValue.GetIdValue())
                {
                    AssociatedElementId = ElementIdValue.GetIdValue();
                }
                isElementParameter = true;
            }
            else
            {
                AssociatedElementId = null;
            }

            return isElementParameter;
        }

        /// <summary>Whether the parameter points at an associated property by its guid.</summary>
        public bool ContainsAssociatedGuid() => !string.IsNullOrWhiteSpace(AssociatedPropertyGuid);

        public bool SetPropertyKind(int? kindValue)
        {
            // Same pattern: null is ignored with false, otherwise the value is stored and true is
            // returned even when it is unchanged.
            bool isSet = false;

            if (kindValue.HasValue)
            {
                if (!Equals(PropertyKind, kindValue))
                {
                    PropertyKind = kindValue;
                }

                isSet = kindValue.HasValue;
            }

            return isSet;
        }

        public bool SetIsReadOnlyParameter(bool value)
        {
            // Unlike the other setters here, this returns true only when the flag actually
            // changed.
            bool isSet = false;

            if (IsReadOnly != value)
            {
                IsReadOnly = value;

                isSet = true;
            }
            return isSet;
        }

        public bool SetControlVisibleParameter(bool? value)
        {
            // Null is ignored with false; any other value is stored if different and returns true.
            bool isSet = false;

            if (value.HasValue)
            {
                if (!Equals(ControlVisible, value))
                {
                    ControlVisible = value;
                }

                isSet = value.HasValue;
            }

            return isSet;
        }

        public bool SetAssociatedGuid(string value)
        {
            // Always returns true, for null or blank guids as well.
            if (!Equals(AssociatedPropertyGuid, value))
            {
                AssociatedPropertyGuid = value;
            }

            return true;
        }

        public bool SetPropertyGuid(string value)
        {
            // Same as SetCloudPropertyGuid: it stores the guid and reports whether a non-blank
            // guid is now set.
            if (!string.Equals(PropertyGuid, value))
            {
                PropertyGuid = value;
            }

            return !string.IsNullOrWhiteSpace(PropertyGuid);
        }

        public bool SetParameterControlBehaviour(int? value)
        {
            // Null is ignored with false; otherwise the behaviour type is stored if different and
            // true is returned.
            bool isSet = false;

            if (value.HasValue)
            {
                if (!Equals(ControlBehaviourType, value))
                {
                    ControlBehaviourType = value;
                }

                isSet = value.HasValue;
            }

            return isSet;
        }

        public void SetDropDownItem(DropDownItemType itemType)
        {
            // Fills the list only when it is null or empty, so a second call with a different item
            // type keeps the first list.
            if ((DropDownItems?.Count ?? 0) == 0)
            {
                DropDownItems = ItemCollectionFactory.PopulateDropDownItems(itemType);
            }
        }

        public void SetPropertyName(string value)
        {
            if (!string.Equals(PropertyName, value))
            {
                PropertyName = value;
            }
        }

        public void SetAssociatedProperty(object documentEntityManager)
        {
            // Resolves AssociatedCloudProperty from the system families combined with the line
            // patterns; Union drops duplicates by their equality. Cloud parameters match
            // CloudPropertyGuid against AssociatedPropertyGuid, and the others match ElementIdInt
            // against AssociatedElementId. A search that finds nothing sets the property to null.
            // A cloud parameter with a blank guid, a non-cloud one without an id, a null or
            // non-DocumentEntityManagerBase argument, or no families leave it unchanged.
            if (documentEntityManager != null)
            {
                if (documentEntityManager is DocumentEntityManagerBase docEntityManagerBase)
                {
                    var systemFamilies = docEntityManagerBase.SystemFamilies_All
                    ?.Union(
                        docEntityManagerBase?.LinePatterns_All
                    );
                    if (systemFamilies != null && systemFamilies.Any())
                    {
                        if (IsCloudPropertyParameter && !string.IsNullOrWhiteSpace(AssociatedPropertyGuid))
                        {
                            // FirstOrDefault takes the first family when several share the guid,
                            // and a missing match yields null through the null-conditional access.
                            AssociatedCloudProperty = systemFamilies.Where(x => Equals(x.UPI.ElementIdWrapper.CloudPropertyGuid, AssociatedPropertyGuid)).FirstOrDefault()?.GuardianPropertyRepresentation;
                        }
                        else if (!IsCloudPropertyParameter)
                        {
                            if (AssociatedElementId.HasValue)
                            {
                                AssociatedCloudProperty = systemFamilies.Where(x => x.UPI.ElementIdWrapper.ElementIdInt == AssociatedElementId)
                                    .FirstOrDefault()?.GuardianPropertyRepresentation;
                            }
                        }
                    }
                }
            }
        }

        public bool SetAssociatedElementId(long elementIdValue)
        {
            return true;
        }

        public void SetSpecialParameterType(SpecialParameterType specialParamType)
        {
            SpecialParameterType = specialParamType;
        }

        public bool SetFormatOptionInfo(FormatOptionInfo formatOptionInfo)
        {
            // Replaces the details even with null and always returns true.
            FormatOptionDetails = formatOptionInfo;
            return true;
        }

        public bool SetDimensionEqualityFormula(IList<DimensionEqualityFormula> dimensionEqualityFormulas)
        {
            // Accepts null, which leaves the list unset until SetDefaultValues; the setter
            // notifies SpecialCaption of a new instance.
            DimensionEqualityFormulaDetails = dimensionEqualityFormulas;
            return true;
        }

        public bool SetOrdinateDimensionSetting(OrdinateDimensionSetting ordinateDimensionSetting) 
        {
            // Null is ignored and returns false, so an existing setting is kept.
            if (ordinateDimensionSetting != null)
            {
                OrdinateDimensionSettingDetails = ordinateDimensionSetting;
                return true;
            }
            return false;
        }


        public void SetDefaultValues()
        {
            // Normalises a parameter after it is built or read back. A missing formula list
            // becomes empty, an exactly empty StringValue becomes null ("  " is kept), and an
            // unset BooleanValue or IsDirty becomes false. These go through the plain setters, so
            // they raise notifications but never set IsDirty to true. Format option details, when
            // present, are passed to FormatOptionAdapter.FixSymbolTypeIdMissingColon.
            if (DimensionEqualityFormulaDetails == null)
            {
                DimensionEqualityFormulaDetails = new List<DimensionEqualityFormula>();
            }

            if (StringValue == string.Empty)
            {
                StringValue = null;
            }

            if (!BooleanValue.HasValue)
            {
                BooleanValue = false;
            }
            if (IsDirty == null)
                IsDirty = false;

            if (FormatOptionDetails != null)
            {
                FormatOptionAdapter.FixSymbolTypeIdMissingColon(FormatOptionDetails);
            }
        }

        //----------------------------------------------------------------------
        public GuardianParameter() { }

        /// <summary>
        /// Assigns every argument through the public setters, so each non-null value raises its
        /// notifications. IsEnabled keeps its field default of true, and
        /// DimensionEqualityFormulaDetails stays null unless a list is passed.
        /// </summary>
        public GuardianParameter(
            int? revitDisplayUnit = null,
            long? id = null,
            string name = null,
            int? groupType = null,
            int? parameterStorageType = null,
            long? longValue = null,
            double? doubleValue = null,
            string stringValue = null,
            string specTypeIdString = null,
            string unitTypeIdString = null,
            int? associatedPropertyType = null,
            string associatedPropertyGuid = null,
            FormatOptionInfo formatOptionDetails = null,
            IList<DimensionEqualityFormula> dimensionEqualityFormulaDetails = null,
            OrdinateDimensionSetting ordinateDimensionSettingDetails = null)
        {
            this.RevitDisplayUnit = revitDisplayUnit;
            this.ID = id;
            this.Name = name;
            this.GroupType = groupType;
            this.ParameterStorageType = parameterStorageType;
            this.LongValue = longValue;
            this.DoubleValue = doubleValue;
            this.StringValue = stringValue;
            this.SpecTypeIdString = specTypeIdString;
            this.UnitTypeIdString = unitTypeIdString;
            this.AssociatedPropertyType = associatedPropertyType;
            this.AssociatedPropertyGuid = associatedPropertyGuid;
            this.FormatOptionDetails = formatOptionDetails;
            this.DimensionEqualityFormulaDetails = dimensionEqualityFormulaDetails;
            this.OrdinateDimensionSettingDetails = ordinateDimensionSettingDetails;
        }

        //----------------------------------------------------------------------
        [Newtonsoft.Json.JsonProperty(PropertyName = "RevitDisplayUnit")]
        public int? RevitDisplayUnit
        {
            // This property and the ones after it carry explicit Json names equal to their
            // property names.
            get { return this.Get(ref this._revitDisplayUnit); }
            set { if (this.Set(ref this._revitDisplayUnit, value)) OnPropertyChanged(nameof(RevitDisplayUnit)); }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ID")]
        public long? ID
        {
            get { return this.Get(ref this._id); }
            set { if (this.Set(ref this._id, value)) OnPropertyChanged(nameof(ID)); }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get { return this.Get(ref this._name); }
            set { if (this.Set(ref this._name, value)) OnPropertyChanged(nameof(Name)); }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "GroupType")]
        public int? GroupType
        {
            get { return this.Get(ref this._groupType); }
            set
            {
                if (this.Set(ref this._groupType, value))
                {
                    OnPropertyChanged(nameof(GroupName));
                    OnPropertyChanged(nameof(GroupType));
                }
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "ParameterStorageType")]
        public int? ParameterStorageType
        {
            get { return this.Get(ref this._parameterStorageType); }
            set
            {
                // Storage type drives the value getter, the setter and validation, so all of their
                // views are notified.
                if (this.Set(ref this._parameterStorageType, value))
                {
                    OnPropertyChanged(nameof(ParameterStorageTypeEnum));
                    OnPropertyChanged(nameof(IsValidParameterValue));
                    OnPropertyChanged(nameof(ParameterValue));
                    OnPropertyChanged(nameof(ParameterStorageType));
                }
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "LongValue")]
        public long? LongValue
        {
            get { return this.Get(ref this._longValue); }
            set
            {
                // Direct writes here do not mark the parameter dirty; LongValueExtended is the
                // dirty-tracked route. ParameterValue and validity are notified because both read
                // this field.
                if (this.Set(ref this._longValue, value))
                {
                    OnPropertyChanged(nameof(LongValueExtended));
                    OnPropertyChanged(nameof(IsValidParameterValue));
                    OnPropertyChanged(nameof(ParameterValue));
                    OnPropertyChanged(nameof(LongValue));
                }
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "DoubleValue")]
        public double? DoubleValue
        {
            get { return this.Get(ref this._doubleValue); }
            set
            {
                // Direct writes bypass dirty tracking, as with LongValue; DoubleValueExtented is
                // the tracked route.
                if (this.Set(ref this._doubleValue, value))
                {
                    OnPropertyChanged(nameof(DoubleValueExtented));
                    OnPropertyChanged(nameof(ParameterValue));
                    OnPropertyChanged(nameof(DoubleValue));
                }
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "StringValue")]
        public string StringValue
        {
            get { return this.Get(ref this._stringValue); }
            set
            {
                // Direct writes bypass dirty tracking. CommonStringValue, validity and
                // ParameterValue all read this field, so each is notified.
                if (this.Set(ref this._stringValue, value))
                {
                    OnPropertyChanged(nameof(StringValueExtended));
                    OnPropertyChanged(nameof(CommonStringValue));
                    OnPropertyChanged(nameof(ParameterValue));
                    OnPropertyChanged(nameof(IsValidParameterValue));
                    OnPropertyChanged(nameof(StringValue));
                }
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "SpecTypeIdString")]
        public string SpecTypeIdString
        {
            get { return this.Get(ref this._specTypeIdString); }
            set { if (this.Set(ref this._specTypeIdString, value)) OnPropertyChanged(nameof(SpecTypeIdString)); }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "UnitTypeIdString")]
        public string UnitTypeIdString
        {
            get { return this.Get(ref this._unitTypeIdString); }
            set { if (this.Set(ref this._unitTypeIdString, value)) OnPropertyChanged(nameof(UnitTypeIdString)); }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "AssociatedPropertyType")]
        public int? AssociatedPropertyType
        {
            get { return this.Get(ref this._associatedPropertyType); }
            set
            {
                if (this.Set(ref this._associatedPropertyType, value))
                {
                    OnPropertyChanged(nameof(AssociatedPropertyTypeEnum));
                    OnPropertyChanged(nameof(AssociatedPropertyType));
                }
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "AssociatedPropertyGuid")]
        public string AssociatedPropertyGuid
        {
            get { return this.Get(ref this._associatedPropertyGuid); }
            set { if (this.Set(ref this._associatedPropertyGuid, value)) OnPropertyChanged(nameof(AssociatedPropertyGuid)); }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "FormatOptionDetails")]
        public FormatOptionInfo FormatOptionDetails
        {
            get { return this.Get(ref this._formatOptionDetails); }
            set { if (this.Set(ref this._formatOptionDetails, value)) OnPropertyChanged(nameof(FormatOptionDetails)); }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "DimensionEqualityFormulaDetails")]
        public IList<DimensionEqualityFormula> DimensionEqualityFormulaDetails
        {
            get { return this.Get(ref this._dimensionEqualityFormulaDetails); }
            set
            {
                // SpecialCaption describes this list, so it is refreshed when the list instance
                // changes; editing the existing list raises nothing.
                if (this.Set(ref this._dimensionEqualityFormulaDetails, value))
                {
                    OnPropertyChanged(nameof(SpecialCaption));
                    OnPropertyChanged(nameof(DimensionEqualityFormulaDetails));
                }
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName = "OrdinateDimensionSettingDetails")]
        public OrdinateDimensionSetting OrdinateDimensionSettingDetails 
        {
            get { return this.Get(ref this._ordinateDimensionSettingDetails); }
            set
            {
                if (this.Set(ref this._ordinateDimensionSettingDetails, value))
                {
                    OnPropertyChanged(nameof(OrdinateDimensionSettingDetails));
                }
            }
        }

        //----------------------------------------------------------------------
        private long? _associatedElementId;
        private string _associatedPropertyName;
        /// <summary>
        /// NonSerialized keeps the document and explorer references out of runtime serialization of
        /// the class.
        /// </summary>
        [NonSerialized]
        private object _documentWrapper;
        [NonSerialized]
        private object _documentValue;
        [NonSerialized]
        private CloudDocument _CloudDocument;
        [NonSerialized]
        private PropertyExplorerContext _propertyExplorerContext;

        private string _valueAsString;
        private int? _propertyKind;
        private string _propertyGuid;
        private int? _controlType;
        private int? _controlBehaviourType;
        private SpecialParameterType _specialParameterType;
        private bool? _booleanValue;
        /// The default value is true.
        private bool? _isEnabled = true;
        private bool? _isDirty;
        private bool _isLoaded;
        private GuardianList _guardianList;
        private DimensionEqualityFormula _currentSelectedEqualityFormula;
        private bool _IsNewAssociatedPropertyAddedFromSync;
        private bool _IsCloudPropertyParameter;
        private List<ElementParameterWrapper> _associatedProperties;
        private CloudProperty _associatedCloudProperty;
        private MelreNix.Model.PropertyType? _propertyType;
        private string _propertyName;
        private string _propertyColumnName;
        private bool _isCounterPartDifferent;
        private bool _isCompareMode;
        private long? _propertyElementId;
        private bool _isReadOnly;
        private bool _isCalculated;
        private bool? _showProjectParameter;
        private bool? _controlVisible;
        private bool? _parameterVisible;
        private IList<DropDownItem> _dropDownItems;
        private int _integerRangeMax;
        private int _integerRangeMin;
        private DropDownSourceType _dropDownSourceType;
        private object _specUnitTypeObject;
        private object _unitObject_Storage;
        private object _unitObject_Display;
        private IDisplayObject _selectedGuardianListOption;
        /// <summary>
        /// Cache shared by ParameterValueGetter and ParameterValueSetter; it holds whatever form
        /// the last read or write produced.
        /// </summary>
        private object _parameterValue;

        private int? _revitDisplayUnit;
        private long? _id;
        private string _name;
        private int? _groupType;
        private int? _parameterStorageType;
        private long? _longValue;
        private double? _doubleValue;
        private string _stringValue;
        private string _specTypeIdString;
        private string _unitTypeIdString;
        private int? _associatedPropertyType;
        private string _associatedPropertyGuid;
        private FormatOptionInfo _formatOptionDetails;
        private IList<DimensionEqualityFormula> _dimensionEqualityFormulaDetails;
        private OrdinateDimensionSetting _ordinateDimensionSettingDetails;
    }
}
