/*
 * Holds one mapping set as a bindable model: an id, code, name, audit fields, flags, its mappings,
 * its linked projects and its configuration admins. Each JSON-mapped setter hands the base class a
 * callback that refreshes its own name and any derived property, so bindings on SearchCaption,
 * CreatedInfo and IsDetailsLoaded follow their sources. The Change, Add and Remove methods edit
 * the set and raise IsModelDirty unless the caller asks to skip it. UpdateForModifiedMappings
 * merges incoming mapping changes without touching that flag. Permission checks read the license
 * info held by SoapApplication.
 */
using Newtonsoft.Json;
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Soap.Models
{
    /// <summary>
    /// Json.NET treats a class marked DataContract as opt-in, so only the members carrying
    /// JsonProperty are written and read. IsModelDirty, IsUsedInReplace and the computed properties
    /// stay out of the JSON.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true)]
    public class MappingSet : NotifyPropertyBase, IEnhancedListBoxItem
    {
        /// <summary>
        /// Leaves every property at its default, so Mappings is null and IsDetailsLoaded reads
        /// false until a list is assigned.
        /// </summary>
        public MappingSet()
        {
        }

        /// <summary>
        /// Every argument is optional and assigned through its property setter, so each assignment
        /// also runs that setter's refresh callback.
        /// </summary>
        public MappingSet(int? id = default, string cODE = null, string name = null, string createdByName = null,
            DateTime? createdDate = default, string modifiedByName = null, DateTime? modifiedDate = default,
            bool? isDeleted = default, bool? isDefault = default, IList<MappingInfo> mappings = null,
            IList<ProjectInfo> projectInfoList = null, IList<ProjectAdministrator> mappingConfigAdmins = null)
        {
            Id = id;
            CODE = cODE;
            Name = name;
            CreatedByName = createdByName;
            CreatedDate = createdDate;
            ModifiedByName = modifiedByName;
            ModifiedDate = modifiedDate;
            IsDeleted = isDeleted;
            IsDefault = isDefault;
            Mappings = mappings;
            ProjectInfoList = projectInfoList;
            MappingConfigAdmins = mappingConfigAdmins;
        }

        private int? _id;
        [JsonProperty(PropertyName = "Id")]
        public int? Id
        {
            get => _id;
            set => RaiseAndSetIfChanged(ref _id, value, () => RefreshProperty(nameof(Id)));
        }

        private string _code;
        [JsonProperty(PropertyName = "CODE")]
        public string CODE
        {
            get => _code;
            set => RaiseAndSetIfChanged(ref _code, value, () => RefreshProperty(nameof(CODE)));
        }

        private string _name;
        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get => _name;
            // SearchCaption just returns Name, so it is refreshed together with Name.
            set => RaiseAndSetIfChanged(ref _name, value,
                () =>
                {
                    RefreshProperty(nameof(SearchCaption));
                    RefreshProperty(nameof(Name));
                });
        }

        private string _createdByName;
        [JsonProperty(PropertyName = "CreatedByName")]
        public string CreatedByName
        {
            get => _createdByName;
            // CreatedInfo is built from CreatedByName and CreatedDate, so a change to either
            // refreshes it.
            set => RaiseAndSetIfChanged(ref _createdByName, value,
                () =>

                {
                    RefreshProperty(nameof(CreatedInfo));
                    RefreshProperty(nameof(CreatedByName));
                });
        }

        private DateTime? _createdDate;
        [JsonProperty(PropertyName = "CreatedDate")]
        public DateTime? CreatedDate
        {
            get => _createdDate;
            set => RaiseAndSetIfChanged(ref _createdDate, value,
                () =>
                {
                    RefreshProperty(nameof(CreatedInfo));
                    RefreshProperty(nameof(CreatedDate));
                });
        }

        private string _modifiedByName;
        [JsonProperty(PropertyName = "ModifiedByName")]
        public string ModifiedByName
        {
            get => _modifiedByName;
            set => RaiseAndSetIfChanged(ref _modifiedByName, value,
                () => RefreshProperty(nameof(ModifiedByName)));
        }

        private DateTime? _modifiedDate;
        [JsonProperty(PropertyName = "ModifiedDate")]
        public DateTime? ModifiedDate
        {
            get => _modifiedDate;
            set => RaiseAndSetIfChanged(ref _modifiedDate, value,
                () => RefreshProperty(nameof(ModifiedDate)));
        }

        private bool? _isDeleted;
        [JsonProperty(PropertyName = "IsDeleted")]
        public bool? IsDeleted
        {
            get => _isDeleted;
            set => RaiseAndSetIfChanged(ref _isDeleted, value,
                () => RefreshProperty(nameof(IsDeleted)));
        }

        private bool? _isDefault;
        [JsonProperty(PropertyName = "IsDefault")]
        public bool? IsDefault
        {
            get => _isDefault;
            set => RaiseAndSetIfChanged(ref _isDefault, value,
                () => RefreshProperty(nameof(IsDefault)));
        }

        private IList<MappingInfo> _mappings;
        [JsonProperty(PropertyName = "Mappings")]
        public IList<MappingInfo> Mappings
        {
            get => _mappings;
            // IsDetailsLoaded is derived from whether this list is null, so assigning or clearing
            // the list refreshes it as well.
            set => RaiseAndSetIfChanged(ref _mappings, value,
                ()=>
                {
                    RefreshProperty(nameof(IsDetailsLoaded));
                    RefreshProperty(nameof(Mappings));
                 });
        }

        private IList<ProjectInfo> _projectInfoList;
        [JsonProperty(PropertyName = "ProjectInfoList")]
        public IList<ProjectInfo> ProjectInfoList
        {
            get => _projectInfoList;
            set => RaiseAndSetIfChanged(ref _projectInfoList, value,
                ()=>RefreshProperty(nameof(ProjectInfoList)));
        }

        private IList<ProjectAdministrator> _mappingConfigAdmins;
        [JsonProperty(PropertyName = "MappingConfigAdmins")]
        public IList<ProjectAdministrator> MappingConfigAdmins
        {
            get => _mappingConfigAdmins;
            set => RaiseAndSetIfChanged(ref _mappingConfigAdmins, value,
                () => RefreshProperty(nameof(MappingConfigAdmins)));
        }

        /// <summary>
        /// Compares and assigns the field directly instead of going through RaiseAndSetIfChanged.
        /// Nothing in this class ever sets it back to false.
        /// </summary>
        private bool _isModelDirty;
        public bool IsModelDirty
        {
            get => _isModelDirty;
            set
            {
                if (_isModelDirty == value)
                {
                    return;
                }
                _isModelDirty = value;
                RefreshProperty(nameof(IsModelDirty));
            }
        }

        private bool? _isUsedInReplace;
        public bool? IsUsedInReplace
        {
            get => _isUsedInReplace;
            set => RaiseAndSetIfChanged(ref _isUsedInReplace, value, () => RefreshProperty(nameof(IsUsedInReplace)));
        }


        public string SearchCaption => Name;

        public static MappingSet Create(string name)
        {
            // An empty list makes IsDetailsLoaded true at once. The date is stored in UTC and
            // converted only when CreatedInfo is shown. CreatedByName stays null when no license
            // info is loaded. The set starts out dirty.
            return new MappingSet(name: name)
            {
                Mappings = new List<MappingInfo>(),
                CreatedByName = SoapApplication.LicenseInfo?.UserName,
                CreatedDate = DateTime.UtcNow,
                IsModelDirty = true
            };
        }


        public void ChangeMapsetName(string newName)
        {
            Name = newName;
            IsModelDirty = true;
        }

        public void ChangeDeleteFlag(bool deleted = true)
        {
            IsDeleted = deleted;
            IsModelDirty = true;
        }

        /// <summary>
        /// Passing skipIsDirty as true replaces the list without flagging the set. The same pattern
        /// is used by the project and admin variants below.
        /// </summary>
        public void ChangeMappingList(List<MappingInfo> mappingInfos, bool skipIsDirty)
        {
            Mappings = mappingInfos;
            if (!skipIsDirty)
                IsModelDirty = true;
        }

        public void ChangeProjectList(List<ProjectInfo> projectInfos, bool skipIsDirty)
        {
            ProjectInfoList = projectInfos;
            if (!skipIsDirty)
                IsModelDirty = true;
        }

        public void ChangeMappingConfigAdmins(IList<ProjectAdministrator> mappingConfigAdmins, bool skipIsDirty)
        {
            MappingConfigAdmins = mappingConfigAdmins;
            if (!skipIsDirty)
                IsModelDirty = true;
        }
        public void RemoveFromProjectList(ProjectInfo projectInfos, bool skipIsDirty)
        {
            // A null list is replaced with an empty one first, so the Contains check never runs on
            // null. Assigning it goes through the setter and refreshes ProjectInfoList.
            if (ProjectInfoList == null)
            {
                ProjectInfoList = new List<ProjectInfo>();
            }

            // Contains and Remove use whatever equality ProjectInfo defines. The dirty flag is
            // raised only when an item was actually removed, and the in-place removal does not
            // pass through the property setter.
            if (ProjectInfoList.Contains(projectInfos))
            {
                ProjectInfoList.Remove(projectInfos);
                if (!skipIsDirty)
                {
                    IsModelDirty = true;
                }
            }
        }

        public void AddToProjectList(ProjectInfo projectInfos, bool skipIsDirty)
        {
            if (ProjectInfoList == null)
            {
                ProjectInfoList = new List<ProjectInfo>();
            }

            // Skips items the list already holds, so adding the same project twice leaves one
            // entry and marks the set dirty only the first time.
            if (!ProjectInfoList.Contains(projectInfos))
            {
                ProjectInfoList.Add(projectInfos);
                if (!skipIsDirty)
                {
                    IsModelDirty = true;
                }
            }
        }

        public string CreatedInfo
        {
            get
            {
                // With no creation date the text is empty. Otherwise the UTC date is converted to
                // local time first. For example, creator "J" gives "J, " plus the friendly date,
                // while a null or empty creator gives just the date.
                if (CreatedDate.HasValue)
                {
                    string createdByText = CreatedByName;
                    var date = DateTimeUtilsLocale.ConvertToLocalTime(CreatedDate.Value);
                    if (!string.IsNullOrEmpty(createdByText))
                    {
                        createdByText += ", " + DateTimeUtilsLocale.GetUserFriendlyDate(date, false);
                    }
                    else
                    {
                        createdByText = DateTimeUtilsLocale.GetUserFriendlyDate(date, false);
                    }

                    return createdByText;
                }
                return string.Empty;
            }
        }

        public void UpdateForModifiedMappings(IList<MappingInfo> updatedMappingInfoList)
        {
            // A null update list is a no-op. None of the merge below changes IsModelDirty.
            if (updatedMappingInfoList == null) return;

            foreach (MappingInfo updatedMapping in updatedMappingInfoList)
            {
                // Matches on MappingId. When Mappings is null nothing matches, so every update
                // falls to the add branch.
                var alreadyExistingMapping = Mappings?.FirstOrDefault(x => x.MappingId == updatedMapping.MappingId);

                if (alreadyExistingMapping != null)
                {
                    // A deleted update only flags the existing entry as deleted and leaves it in
                    // the list. Any other update is applied to the existing instance through
                    // AcquireValues, so objects that already reference that mapping see the
                    // change.
                    if (updatedMapping.IsDeleted.GetValueOrDefault(false))
                    {
                        alreadyExistingMapping.IsDeleted = true;
                    }
                    else
                    {
                        alreadyExistingMapping.AcquireValues(updatedMapping);
                    }
                }
                else
                {
                    // If details are not loaded (IsDetailsLoaded is false), the new mapping is
                    // skipped; it arrives with the details when they are fetched.
                    Mappings?.Add(updatedMapping);
                }
            }
        }

        public void RemoveSameSourceDestMappings()
        {
            // Runs only when Mappings is non-null and not empty.
            if (this?.Mappings?.Any() ?? false)
            {
                // The matches are collected into a separate list before removal, so the collection
                // is not modified while it is being enumerated. The dirty flag is left unchanged.
                List<MappingInfo> toRemove = this.Mappings.Where(x => x.IsSourceAndDestSame()).ToList();
                ListUtils.RemoveItems(this.Mappings, toRemove);
            }
        }

        public bool IsDetailsLoaded => Mappings != null;

        /// <summary>
        /// Returns false for a company admin. For a project admin, the set is locked unless the
        /// user's email matches an entry in MappingConfigAdmins, ignoring case. A null or empty
        /// admin list therefore locks it. Every other user gets true.
        /// </summary>
        public bool IsMappingConfigLockedForCurrentProjectAdmin()
        {
            if (IsCompanyAdminLogged())
            {
                return false;
            }

            if (IsProjectAdminLogged())
            {
                // LicenseInfo is non-null here, because IsProjectAdminLogged returns true only
                // when LicenseInfo exists.
                return !(MappingConfigAdmins?.Any(x =>
                    x.Email.Equals(SoapApplication.LicenseInfo.UserEmail, StringComparison.InvariantCultureIgnoreCase)) ?? false);
            }

            return true;
        }

        public MappingSet Clone()
        {
            // Returns a separate copy made by SoapCommonUtils.DeepClone, so edits to the clone can
            // be made before they are applied to this set.
            return SoapCommonUtils.DeepClone(this);
        }

        private static bool IsProjectAdminLogged()
        {
            // Comparing with true turns a null LicenseInfo into false rather than an exception.
            // IsCompanyAdminLogged below does the same.
            return SoapApplication.LicenseInfo?.IsProjectAdminLogged == true;
        }

        private static bool IsCompanyAdminLogged()
        {
            return SoapApplication.LicenseInfo?.IsAdminLogged == true;
        }
    }
}
