/*
 * Models one label category for data binding, where every hand-written setter returns early on an
 * equal value and otherwise passes its property name to PersistSettings. The full list lives in
 * Labels, while VisibleLabels is a separate observable list that UpdateVisibleLabels rebuilds in
 * place. Collapsed, it shows the first LabelDisplayLimit labels plus a "+N" entry; expanded, it
 * shows all labels plus a show-less entry. Changing IsExpandedForValues or LabelDisplayLimit
 * rebuilds that list, but the Labels setter itself does not. DeepCopy builds a separate category
 * with new Label objects, a new LabelWrapper and a freshly filled VisibleLabels.
 */
using Newtonsoft.Json;
using Soap.Labels;
using Soap.Model;
using Soap.MVVM;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace Soap.Models
{
    public class LabelCategory : NotifyPropertyBase
    {
        private bool _isExpandedForValues;

        public bool IsExpandedForValues
        {
            get => _isExpandedForValues;
            // On a change the list is rebuilt from Labels, not from any earlier search filter,
            // because UpdateVisibleLabels is called here without arguments.
            set
            {
                if (_isExpandedForValues != value)
                {
                    _isExpandedForValues = value;
                    PersistSettings(propertyName: nameof(IsExpandedForValues));
                    RefreshProperty(propertyName: nameof(IsExpandedForValues));
                    UpdateVisibleLabels();
                }
            }
        }

        /// <summary>
        /// Sets how many labels show while collapsed. It starts at 6, the same value DeepCopy sets,
        /// and any change rebuilds VisibleLabels from Labels.
        /// </summary>
        private int _labelDisplayLimit = 6;
        public int LabelDisplayLimit
        {
            get => _labelDisplayLimit;
            set
            {
                if (_labelDisplayLimit != value)
                {
                    _labelDisplayLimit = value;
                    PersistSettings(propertyName: nameof(LabelDisplayLimit));
                    RefreshProperty(propertyName: nameof(LabelDisplayLimit));
                    UpdateVisibleLabels();
                }
            }
        }

        /// <summary>
        /// Resets the category to its collapsed view. The two setters may first rebuild the old
        /// VisibleLabels, then the property is pointed at a new empty collection and filled once
        /// more, so it ends up referring to a different collection object than before.
        /// </summary>
        public void InitializeVisibleValues(int? limit = null)
        {
            // Without a limit the current one (6 by default) is kept.
            LabelDisplayLimit = limit ?? LabelDisplayLimit;
            IsExpandedForValues = false;
            VisibleLabels = new ObservableCollection<Label>();
            UpdateVisibleLabels(isForSearchedCat: false);
        }
        /// <summary>
        /// Example with 10 labels and a limit of 6: collapsed gives the first 6 plus an entry
        /// reading "+4" followed by the NMoreText resource, and expanded gives all 10 plus a
        /// show-less entry. With 6 or fewer labels no extra entry is added. isForSearchedCat only
        /// suppresses the show-less entry, so a searched category still gets the "+N" entry.
        /// </summary>
        public void UpdateVisibleLabels(IEnumerable<Label> filteredLabels = null, bool isForSearchedCat = false)
        {
            VisibleLabels?.Clear(); // Clear the existing items to avoid duplication


            // The source is enumerated several times (Any, Count and the loops), so a deferred
            // query passed as filteredLabels is evaluated each time.
            var labels = filteredLabels ?? Labels;
            // A null or empty source leaves the list cleared. If VisibleLabels was null it stays
            // null, because the collection is only created past this check.
            if (labels == null || !labels.Any())
            {
                return;
            }

            if (VisibleLabels == null)
            {
                VisibleLabels = new ObservableCollection<Label>();
            };
            if (IsExpandedForValues)
            {
                // Add all items if expanded
                foreach (var item in labels)
                {
                    VisibleLabels.Add(item);
                }
                // The show-less entry appears only when collapsing would hide something, which is
                // when there are more labels than the limit.
                if (labels.Count() > LabelDisplayLimit && !isForSearchedCat)
                {
                    // Add "Show Less" label expand collapse button
                    VisibleLabels.Add(item: new MoreLabel()
                    {
                        CategoryName = Resources.LabelManager_Treeview_ShowLessText,
                        ParentLabelCategory = this
                    });
                    return;
                }
            }
            else
            {
                // Take yields fewer items when the source is shorter than the limit.
                foreach (var item in labels.Take(count: LabelDisplayLimit))
                {
                    VisibleLabels.Add(item: item);
                }
                // The extra entry is a MoreLabel that points back at this category. Its name is
                // "+" and the hidden count, followed directly by the resource text, so 9 labels
                // with a limit of 6 give "+3" and then that text.
                if (labels.Count() > LabelDisplayLimit)
                {
                    // Add "N more..." label if there are more items than the display limit
                    VisibleLabels.Add(item: new MoreLabel()
                    {
                        CategoryName = $"{$"+{labels.Count() - LabelDisplayLimit}"}{Resources.LabelManager_Treeview_NMoreText}",
                        ParentLabelCategory = this
                    });
                }
            }
        }
        private GuardianParameterDefinition _sharedParameter;
        [JsonIgnore]
        public GuardianParameterDefinition SharedParameter
        {
            get => _sharedParameter;
            // Kept out of the JSON, and DeepCopy hands this same object to the copy rather than
            // cloning it.
            set
            {
                if (Equals(objA: _sharedParameter, objB: value))
                {
                    return;
                }

                _sharedParameter = value;
                PersistSettings(propertyName: nameof(SharedParameter));
            }
        }
        private List<string> _labelsStringValues;
        [JsonIgnore]
        public List<string> LabelsStringValues
        {
            get => _labelsStringValues;
            // Equality here is by list reference, so assigning a new list with the same strings
            // still counts as a change. Adding to or removing from the current list does not pass
            // through this setter.
            set
            {
                if (Equals(objA: _labelsStringValues, objB: value))
                {
                    return;
                }

                _labelsStringValues = value;
                PersistSettings(propertyName: nameof(LabelsStringValues));
            }
        }
        /// <summary>
        /// Gives empty text when there is no date, and otherwise the date formatted by
        /// DateTimeUtils with the time included. The CreatedDate setter also passes this name to
        /// PersistSettings.
        /// </summary>
        [JsonIgnore]
        public string CreatedDateFriendly => CreatedDate is null ? string.Empty : DateTimeUtils.GetUserFriendlyDate(date: CreatedDate.Value, includeTime: true);
        /// <summary>
        /// Follows the same rule as CreatedDateFriendly, driven by ModifiedDate.
        /// </summary>
        [JsonIgnore]
        public string ModifiedDateFriendly => ModifiedDate is null ? string.Empty : DateTimeUtils.GetUserFriendlyDate(date: ModifiedDate.Value, includeTime: true);

        [JsonIgnore]
        private ObservableCollection<Label> _visibleLabels;
        public ObservableCollection<Label> VisibleLabels
        {
            get => _visibleLabels;
            // Besides PersistSettings this setter also calls RefreshProperty. A change counts only
            // when a different collection object is assigned, while UpdateVisibleLabels edits the
            // current collection in place.
            set
            {
                if (Equals(objA: _visibleLabels, objB: value))
                {
                    return;
                }

                _visibleLabels = value;

                PersistSettings(propertyName: nameof(VisibleLabels));

                RefreshProperty(propertyName: nameof(VisibleLabels));
            }
        }

        /// <summary>How often the category's labels are used, summed over its labels.</summary>
        [JsonProperty(PropertyName = "UsageCount")]
        public int? UsageCount { get; set; }

        /// <summary>Whether the category is linked to a shared parameter, so its values follow the model.</summary>
        [JsonIgnore]
        public bool IsLinkedForWorkshareCategories => !string.IsNullOrEmpty(SharedParameterGuid);

        /// <summary>Whether the category is the cloud shared parameter's own.</summary>
        [JsonIgnore]
        public bool IsSharedFromCloud => IsSharedParameter;

        private bool _isSharedParameter;
        [JsonIgnore]
        public bool IsSharedParameter
        {
            get => _isSharedParameter;
            // Kept out of the JSON, so it is lost on a JSON round trip, but DeepCopy carries it
            // over. IsSharedFromCloud reads this value.
            set
            {
                if (_isSharedParameter == value)
                {
                    return;
                }

                _isSharedParameter = value;
                PersistSettings(propertyName: nameof(IsSharedParameter));
            }
        }

        private bool _isDummyCategoryForLabelViewSelectedCategoryCombobox;
        [JsonIgnore]
        public bool IsDummyCategoryForLabelViewSelectedCategoryCombobox
        {
            get => _isDummyCategoryForLabelViewSelectedCategoryCombobox;
            // Kept out of the JSON and copied by DeepCopy, and its setter runs only
            // PersistSettings.
            set
            {
                if (_isDummyCategoryForLabelViewSelectedCategoryCombobox == value)
                {
                    return;
                }

                _isDummyCategoryForLabelViewSelectedCategoryCombobox = value;
                PersistSettings(propertyName: nameof(IsDummyCategoryForLabelViewSelectedCategoryCombobox));
            }
        }

        private bool _isSectionHeaderInAddNewLabelDialog;
        [JsonIgnore]
        public bool IsSectionHeaderInAddNewLabelDialog
        {
            get => _isSectionHeaderInAddNewLabelDialog;
            // Kept out of the JSON, and its setter runs only PersistSettings, not RefreshProperty.
            set
            {
                if (_isSectionHeaderInAddNewLabelDialog == value)
                {
                    return;
                }

                _isSectionHeaderInAddNewLabelDialog = value;
                PersistSettings(propertyName: nameof(IsSectionHeaderInAddNewLabelDialog));
            }
        }

        private LabelWrapper _labelWrapper;
        [JsonIgnore]
        public LabelWrapper LabelWrapper
        {
            get => _labelWrapper;
            // Holds the labels wrapped as selectable items. DeepCopy builds a new one around the
            // copied labels, and the Labels setter does not rebuild it.
            set
            {
                if (Equals(objA: _labelWrapper, objB: value))
                {
                    return;
                }

                _labelWrapper = value;
                PersistSettings(propertyName: nameof(LabelWrapper));
            }
        }


        /// <summary>
        /// Builds the copy through the parameterless constructor and the property setters, so each
        /// non-default value also runs PersistSettings on the copy. Scalar values are copied and
        /// LabelsStringValues gets its own list, empty when the source has none. SharedParameter is
        /// shared by reference, and the view state is reset to collapsed with a limit of 6.
        /// </summary>
        public LabelCategory DeepCopy()
        {
            var copy = new LabelCategory
            {
                // Copy primitive types and enums
                Id = this.Id,
                Guid = this.Guid,
                CompanyId = this.CompanyId,
                CompanyGuid = this.CompanyGuid,
                Name = this.Name,
                SharedParameterGuid = this.SharedParameterGuid,
                Type = this.Type,
                OrderNumber = this.OrderNumber,
                Color = this.Color,
                CreatedByName = this.CreatedByName,
                CreatedDate = this.CreatedDate,
                ModifiedByName = this.ModifiedByName,
                ModifiedDate = this.ModifiedDate,
                Description = this.Description,
                IsSyncEnabled = this.IsSyncEnabled,
                IncludeNullValue = this.IncludeNullValue,
                IsDefaultCategory = this.IsDefaultCategory,
                IsSharedParameter = this.IsSharedParameter,
                IsDummyCategoryForLabelViewSelectedCategoryCombobox = this.IsDummyCategoryForLabelViewSelectedCategoryCombobox,
                SharedParameter = this.SharedParameter,
                LabelsStringValues = this.LabelsStringValues?.ToList() ?? new List<string>(),


                IsExpandedForValues = false,
                LabelDisplayLimit = 6,
            };

            if (this.Labels != null)
            {
                // Each source label is replaced by a new Label whose LabelCategory is the copy,
                // not the original category.
                copy.Labels = this.Labels.Select(selector: label =>
                {
                    var newLabel = new Label
                    {
                        Id = label.Id,
                        LabelCategoryId = label.LabelCategoryId,
                        Name = label.Name,
                        UsageCount = label.UsageCount,
                        CreatedByName = label.CreatedByName,
                        CreatedDate = label.CreatedDate,
                        ModifiedByName = label.ModifiedByName,
                        ModifiedDate = label.ModifiedDate,
                        Description = label.Description,
                        Color = label.Color,
                        Guid = label.Guid,
                        CategoryName = label.CategoryName,
                        CategoryGuid = label.CategoryGuid,
                        IsSharedParameter = label.IsSharedParameter,
                        SharedParameterName = label.SharedParameterName,
                        IsAddButton = label.IsAddButton,
                        LabelColorSet = !string.IsNullOrEmpty(Color) ? LabelManagerHelper.GetLabelColorSet((Color)ColorConverter.ConvertFromString(Color)) : null,
                        LabelCategory = copy,
                        IsColorOverridden = label.IsColorOverridden,
                        LabelNameTooltip = label.LabelNameTooltip,

                    };

                    // The label's own Color wins, and if it cannot be parsed the category Color is
                    // used instead. With no label Color the category Color is used, and with
                    // neither LabelColorSet stays null. The category-based value set in the
                    // initializer is only a starting point that these branches overwrite.
                    if (!string.IsNullOrEmpty(label.Color))
                    {
                        try
                        {
                            var labelColor = (Color)ColorConverter.ConvertFromString(label.Color);
                            newLabel.LabelColorSet = LabelManagerHelper.GetLabelColorSet(labelColor);
                        }
                        catch (Exception)
                        {
                            var categoryColor = (Color)ColorConverter.ConvertFromString(Color);
                            newLabel.LabelColorSet = LabelManagerHelper.GetLabelColorSet(categoryColor);
                        }
                    }
                    else if (!string.IsNullOrEmpty(Color))
                    {
                        var categoryColor = (Color)ColorConverter.ConvertFromString(Color);
                        newLabel.LabelColorSet = LabelManagerHelper.GetLabelColorSet(categoryColor);
                    }

                    return newLabel;
                }).ToList();

                // Cloning LabelWrapper
                copy.LabelWrapper = new LabelWrapper
                {
                    Labels = copy.Labels?.Select(selector: x => new SelectableNullableItem<Label>(item: x)).ToList()
                };
            }
            else
            {
                // With no source labels the copy still gets an empty Labels list and an empty
                // wrapper, so neither is null on a copy.
                copy.Labels = new List<Label>();
                copy.LabelWrapper = new LabelWrapper
                {
                    Labels = new List<SelectableNullableItem<Label>>()
                };
            }

            // Assigned up front so the copy's VisibleLabels is an empty collection rather than
            // null when it has no labels, because UpdateVisibleLabels returns before creating one
            // for an empty source. With 8 labels the fill gives 6 plus a "+2" entry.
            copy.VisibleLabels = new ObservableCollection<Label>();
            // Initialize VisibleLabels based on Labels
            copy.UpdateVisibleLabels();

            return copy;
        }


        private bool _isExpanded;
        [JsonIgnore]
        public bool IsExpanded
        {
            get => _isExpanded;
            // Separate from IsExpandedForValues: it is kept out of the JSON and changing it does
            // not rebuild VisibleLabels.
            set
            {
                if (_isExpanded == value)
                {
                    return;
                }

                _isExpanded = value;
                PersistSettings(propertyName: nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Leaves every field at its default, with LabelDisplayLimit at 6 and VisibleLabels null.
        /// C# overload resolution binds DeepCopy's object initializer to this constructor rather
        /// than to the all-optional one below.
        /// </summary>
        public LabelCategory() { }

        /// <summary>
        /// LabelCategory Constructor
        /// </summary>
        /// <param name="id">Gets or sets the LabelCategory Id</param>
        /// <param name="guid">Gets or sets the LabelCategory's Guid</param>
        /// <param name="companyId">Gets or sets the LabelCategory's Company Id</param>
        /// <param name="companyGuid">Gets or sets the LabelCategory's Company Guid</param>
        /// <param name="name">Gets or sets the LabelCategory's Name</param>
        /// <param name="sharedParameterGuid">Gets or sets the LabelCategory's SharedParameterGuid</param>
        /// <param name="type">Gets or sets the LabelCategory's Type</param>
        /// <param name="orderNumber">Gets or sets the LabelCategory's OrderNumber</param>
        /// <param name="color">Gets or sets the LabelCategory's Color</param>
        /// <param name="createdByName">Gets or sets the LabelCategory's CreatedByName</param>
        /// <param name="createdDate">Gets or sets the LabelCategory's CreatedDate</param>
        /// <param name="modifiedByName">Gets or sets the LabelCategory's ModifiedByName</param>
        /// <param name="modifiedDate">Gets or sets the LabelCategory's ModifiedDate</param>
        /// <param name="description">Gets or sets the LabelCategory's Description</param>
        /// <param name="isSyncEnabled">Gets or sets the LabelCategory's IsSyncEnabled</param>
        /// <param name="includeNullValue">Gets or sets the LabelCategory's IncludeNullValue</param>
        /// <param name="isDefaultCategory">Gets or sets the LabelCategory's IsDefault</param>
        /// <param name="company">Gets or sets the LabelCategory's Company</param>
        /// <param name="labels">Gets or sets the LabelCategory's Labels</param>
        public LabelCategory(int? id = null, string guid = null, int? companyId = null, string companyGuid = null, string name = null, string sharedParameterGuid = null, string type = null, int? orderNumber = null, string color = null, string createdByName = null, DateTime? createdDate = null, string modifiedByName = null, DateTime? modifiedDate = null, string description = null, bool? isSyncEnabled = null, bool? includeNullValue = null, bool? isDefaultCategory = null, Company company = null, IList<Label> labels = null)
        {
            // Each value goes through its property setter. Because the fields start null, a null
            // argument hits the equality guard and skips PersistSettings, while a given value runs
            // it. VisibleLabels is not built here.
            Id = id;
            Guid = guid;
            CompanyId = companyId;
            CompanyGuid = companyGuid;
            Name = name;
            SharedParameterGuid = sharedParameterGuid;
            Type = type;
            OrderNumber = orderNumber;
            Color = color;
            CreatedByName = createdByName;
            CreatedDate = createdDate;
            ModifiedByName = modifiedByName;
            ModifiedDate = modifiedDate;
            Description = description;
            IsSyncEnabled = isSyncEnabled;
            IncludeNullValue = includeNullValue;
            IsDefaultCategory = isDefaultCategory;
            Company = company;
            Labels = labels;

        }


        private int? _Id;
        /// <summary>
        /// Gets or sets the LabelCategory Id
        /// </summary>
        [JsonProperty(PropertyName = "Id")]
        public int? Id
        {
            get => _Id;
            set
            {
                // Equals on nullable values treats two nulls as equal and compares numbers by
                // value, so assigning the same Id again does nothing.
                if (Equals(objA: _Id, objB: value))
                {
                    return;
                }
                _Id = value;
                PersistSettings(propertyName: nameof(Id));
            }
        }

        private string _Guid;
        /// <summary>
        /// Gets or sets the LabelCategory's Guid
        /// </summary>
        [JsonProperty(PropertyName = "Guid")]
        public string Guid
        {
            get => _Guid;
            set
            {
                // The comparison is ordinal, so a value that differs only in letter case still
                // counts as a change and is persisted. The other string properties below use the
                // same check.
                if (string.Equals(_Guid, value, comparisonType: StringComparison.Ordinal))
                {
                    return;
                }
                _Guid = value;
                PersistSettings(propertyName: nameof(Guid));
            }
        }

        private int? _CompanyId;
        /// <summary>
        /// Gets or sets the LabelCategory's Company Id
        /// </summary>
        [JsonProperty(PropertyName = "CompanyId")]
        public int? CompanyId
        {
            get => _CompanyId;
            set
            {
                if (Equals(objA: _CompanyId, objB: value))
                {
                    return;
                }
                _CompanyId = value;
                PersistSettings(propertyName: nameof(CompanyId));
            }
        }

        private string _CompanyGuid;
        /// <summary>
        /// Gets or sets the LabelCategory's Company Guid
        /// </summary>
        [JsonProperty(PropertyName = "CompanyGuid")]
        public string CompanyGuid
        {
            get => _CompanyGuid;
            set
            {
                if (string.Equals(_CompanyGuid, value, comparisonType: StringComparison.Ordinal))
                {
                    return;
                }
                _CompanyGuid = value;
                PersistSettings(propertyName: nameof(CompanyGuid));
            }
        }

        private string _Name;
        /// <summary>
        /// Gets or sets the LabelCategory's Name
        /// </summary>
        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get => _Name;
            set
            {
                if (string.Equals(_Name, value, comparisonType: StringComparison.Ordinal))
                {
                    return;
                }
                _Name = value;
                PersistSettings(propertyName: nameof(Name));
            }
        }

        private string _SharedParameterGuid;
        /// <summary>
        /// Gets or sets the LabelCategory's SharedParameterGuid
        /// </summary>
        [JsonProperty(PropertyName = "SharedParameterGuid")]
        public string SharedParameterGuid
        {
            get => _SharedParameterGuid;
            set
            {
                // IsLinkedForWorkshareCategories is derived from this value and is true for any
                // non-empty string.
                if (string.Equals(_SharedParameterGuid, value, comparisonType: StringComparison.Ordinal))
                {
                    return;
                }
                _SharedParameterGuid = value;
                PersistSettings(propertyName: nameof(SharedParameterGuid));
            }
        }

        private string _Type;
        /// <summary>
        /// Gets or sets the LabelCategory's Type
        /// </summary>
        [JsonProperty(PropertyName = "Type")]
        public string Type
        {
            get => _Type;
            set
            {
                if (string.Equals(_Type, value, comparisonType: StringComparison.Ordinal))
                {
                    return;
                }
                _Type = value;
                PersistSettings(propertyName: nameof(Type));
            }
        }

        private int? _OrderNumber;
        /// <summary>
        /// Gets or sets the LabelCategory's OrderNumber
        /// </summary>
        [JsonProperty(PropertyName = "OrderNumber")]
        public int? OrderNumber
        {
            get => _OrderNumber;
            set
            {
                if (Equals(objA: _OrderNumber, objB: value))
                {
                    return;
                }
                _OrderNumber = value;
                PersistSettings(propertyName: nameof(OrderNumber));
            }
        }

        private string _Color;
        /// <summary>
        /// Gets or sets the LabelCategory's Color
        /// </summary>
        [JsonProperty(PropertyName = "Color")]
        public string Color
        {
            get => _Color;
            set
            {
                // The setter does not check that the string is a valid color. DeepCopy parses it
                // with ColorConverter as the fallback color for labels.
                if (string.Equals(_Color, value, comparisonType: StringComparison.Ordinal))
                {
                    return;
                }
                _Color = value;
                PersistSettings(propertyName: nameof(Color));
            }
        }

        private string _CreatedByName;
        /// <summary>
        /// Gets or sets the LabelCategory's CreatedByName
        /// </summary>
        [JsonProperty(PropertyName = "CreatedByName")]
        public string CreatedByName
        {
            get => _CreatedByName;
            set
            {
                if (string.Equals(_CreatedByName, value, comparisonType: StringComparison.Ordinal))
                {
                    return;
                }
                _CreatedByName = value;
                PersistSettings(propertyName: nameof(CreatedByName));
            }
        }

        private DateTime? _CreatedDate;
        /// <summary>
        /// Gets or sets the LabelCategory's CreatedDate
        /// </summary>
        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate
        {
            get => _CreatedDate;
            set
            {
                if (Equals(objA: _CreatedDate, objB: value))
                {
                    return;
                }
                // The friendly text is derived from this date, so its name goes to PersistSettings
                // first, followed by the date's own name.
                _CreatedDate = value;
                PersistSettings(propertyName: nameof(CreatedDateFriendly));
                PersistSettings(propertyName: nameof(CreatedDate));
            }
        }

        private string _ModifiedByName;
        /// <summary>
        /// Gets or sets the LabelCategory's ModifiedByName
        /// </summary>
        [JsonProperty(PropertyName = "ModifiedByName")]
        public string ModifiedByName
        {
            get => _ModifiedByName;
            set
            {
                if (string.Equals(_ModifiedByName, value, comparisonType: StringComparison.Ordinal))
                {
                    return;
                }
                _ModifiedByName = value;
                PersistSettings(propertyName: nameof(ModifiedByName));
            }
        }

        private DateTime? _ModifiedDate;
        /// <summary>
        /// Gets or sets the LabelCategory's ModifiedDate
        /// </summary>
        [JsonProperty(PropertyName = "ModifiedDate")]
        public DateTime? ModifiedDate
        {
            get => _ModifiedDate;
            set
            {
                if (Equals(objA: _ModifiedDate, objB: value))
                {
                    return;
                }
                // Follows the same pairing as CreatedDate, here for ModifiedDateFriendly.
                _ModifiedDate = value;
                PersistSettings(propertyName: nameof(ModifiedDateFriendly));
                PersistSettings(propertyName: nameof(ModifiedDate));
            }
        }

        private string _Description;
        /// <summary>
        /// Gets or sets the LabelCategory's Description
        /// </summary>
        [JsonProperty(PropertyName = "Description")]
        public string Description
        {
            get => _Description;
            set
            {
                if (string.Equals(_Description, value, comparisonType: StringComparison.Ordinal))
                {
                    return;
                }
                _Description = value;
                PersistSettings(propertyName: nameof(Description));
            }
        }

        private bool? _IsSyncEnabled;
        /// <summary>
        /// Gets or sets the LabelCategory's IsSyncEnabled
        /// </summary>
        [JsonProperty(PropertyName = "IsSyncEnabled")]
        public bool? IsSyncEnabled
        {
            get => _IsSyncEnabled;
            set
            {
                // The equality guard treats null, false and true as three distinct values, so
                // moving from null to false is a change. The next two flags behave the same way.
                if (Equals(objA: _IsSyncEnabled, objB: value))
                {
                    return;
                }
                _IsSyncEnabled = value;
                PersistSettings(propertyName: nameof(IsSyncEnabled));
            }
        }

        private bool? _IncludeNullValue;
        /// <summary>
        /// Gets or sets the LabelCategory's IncludeNullValue
        /// </summary>
        [JsonProperty(PropertyName = "IncludeNullValue")]
        public bool? IncludeNullValue
        {
            get => _IncludeNullValue;
            set
            {
                if (Equals(objA: _IncludeNullValue, objB: value))
                {
                    return;
                }
                _IncludeNullValue = value;
                PersistSettings(propertyName: nameof(IncludeNullValue));
            }
        }

        private bool? _IsDefaultCategory;
        /// <summary>
        /// Gets or sets the LabelCategory's IsDefault
        /// </summary>
        [JsonProperty(PropertyName = "IsDefaultCategory")]
        public bool? IsDefaultCategory
        {
            get => _IsDefaultCategory;
            set
            {
                if (Equals(objA: _IsDefaultCategory, objB: value))
                {
                    return;
                }
                _IsDefaultCategory = value;
                PersistSettings(propertyName: nameof(IsDefaultCategory));
            }
        }

        private Company _Company;
        /// <summary>
        /// Gets or sets the LabelCategory's Company
        /// </summary>
        [JsonProperty(PropertyName = "Company")]
        public Company Company
        {
            get => _Company;
            set
            {
                // Uses object.Equals, so whether a new Company counts as a change depends on that
                // type's own equality.
                if (Equals(objA: _Company, objB: value))
                {
                    return;
                }
                _Company = value;
                PersistSettings(propertyName: nameof(Company));
            }
        }

        private IList<Label> _Labels;
        /// <summary>
        /// Gets or sets the LabelCategory's Labels
        /// </summary>
        [JsonProperty(PropertyName = "Labels")]
        public IList<Label> Labels
        {
            get => _Labels;
            set
            {
                // Only the list reference is checked, so replacing the list runs PersistSettings
                // but changing its contents does not. Neither rebuilds VisibleLabels or
                // LabelWrapper; those are refreshed through UpdateVisibleLabels or
                // InitializeVisibleValues.
                if (Equals(objA: _Labels, objB: value))
                {
                    return;
                }
                _Labels = value;
                PersistSettings(propertyName: nameof(Labels));
            }
        }
    }
    /// <summary>
    /// Holds a category's labels, each wrapped in a SelectableNullableItem. DeepCopy fills it with
    /// one wrapper per copied label, in the same order.
    /// </summary>
    public class LabelWrapper
    {
        public List<SelectableNullableItem<Label>> Labels { get; set; }
    }
}
