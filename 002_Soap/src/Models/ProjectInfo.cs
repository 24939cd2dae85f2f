/*
 * Holds one Revit project's registration record: server-supplied identity, status, audit,
 * file-size and cloud fields, plus client-side state such as the open Revit document, dirty flag
 * and applied configuration. Each stored property has a change-checking setter that calls
 * RefreshProperty for itself and for the computed properties that read it, so display values like
 * dates, sizes, version and override state follow their sources. Factory methods build instances
 * from document or child-search data. AcquireBasicInfo copies another record in. The Change*
 * methods edit flags, the mapping set and the config, usually marking IsModelDirty so the caller
 * knows the record needs saving. A free-text search matches every term against name, path, admin,
 * tag and label fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Soap.MVVM;
using Soap.Revit.Applications;
using Soap.Utils;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Soap.Properties;
using System.IO;

namespace Soap.Models;

/// <summary>
/// Object containing information related to a project. Designed to pass information about a Revit project between different components.
/// </summary>
[Serializable]
public class ProjectInfo : NotifyPropertyBase
{
    
    /// <summary>
    /// Parameterless constructor used by the object initializers in Create and
    /// CreateChildProjectInfo; every field keeps its default, so the nullable flags start as null
    /// rather than false.
    /// </summary>
    public ProjectInfo()
    {
    }

    #region - Updated Constructor - 
    /// <summary>
    /// Every argument goes through its property setter rather than its field, so the equality
    /// checks and RefreshProperty calls run during construction. Omitted arguments stay null.
    /// CurrentlyOpenGroupGuid, ProjectConfig, RevitDocument and the dirty and pending flags are not
    /// covered here and must be set afterwards.
    /// </summary>
    public ProjectInfo(
        int? projectMappingSetLookupId = null,
        string projectCookieGuid = null,
        string projectName = null,
        string projectPath = null,
        string computerName = null,
        bool? isActive = null,
        bool? isCurrentlyOpen = null,
        bool? isArchieved = null,
        bool? isWorkshared = null,
        bool? hasProjectOverride = null,
        bool? isDeleted = null,
        string deactivatedByName = null,
        DateTime? deactivatedDate = null,
        string createdByName = null,
        DateTime? createdDate = null,
        string modifiedByName = null,
        DateTime? modifiedDate = null,
        string projectLastSavedByName = null,
        DateTime? projectLastSavedDate = null,
        string lastUsedRevitVersion = null,
        string projectAdminEmails = null,
        long? latestFileSize = null,
        long? fileSizeAtRegistration = null,
        DateTime? modifiedDateFileSizeAtRegistration = null,
        bool? isFamilyProject = null,
        string aCCHubId = null,
        string aCCProjectId = null,
        string aCCWorksharingCentralGUID = null,
        string aCCCreationGUID = null,
        string aCCCloudModelUrn = null,
        int? groupId = null,
        ProjectGroupInfo groupInfo = null,
        ProjectSettings projectSettings = null,
        MappingSet mappingSet = null,
        string projectConfigGuid = null,
        string projectConfigName = null,
        ProjectSettingsAbstract projectSettingsAbstract = null,
        IList<AppliedLabelCategory> tags = null,
        WeeklyTrend fileSizeTrendData = null,
        int? fileSizeTrend = null)
    {
        // Assignment order only affects the order of refresh calls; no setter here reads another
        // property's value, so reordering does not change the stored state.
        this.ProjectMappingSetLookupId = projectMappingSetLookupId;
        this.ProjectCookieGuid = projectCookieGuid;
        this.ProjectName = projectName;
        this.ProjectPath = projectPath;
        this.ComputerName = computerName;
        this.IsActive = isActive;
        this.IsCurrentlyOpen = isCurrentlyOpen;
        this.IsArchieved = isArchieved;
        this.IsWorkshared = isWorkshared;
        this.HasProjectOverride = hasProjectOverride;
        this.IsDeleted = isDeleted;
        this.DeactivatedByName = deactivatedByName;
        this.DeactivatedDate = deactivatedDate;
        this.CreatedByName = createdByName;
        this.CreatedDate = createdDate;
        this.ModifiedByName = modifiedByName;
        this.ModifiedDate = modifiedDate;
        this.ProjectLastSavedByName = projectLastSavedByName;
        this.ProjectLastSavedDate = projectLastSavedDate;
        this.LastUsedRevitVersion = lastUsedRevitVersion;
        this.ProjectAdminEmails = projectAdminEmails;
        this.LatestFileSize = latestFileSize;
        this.FileSizeAtRegistration = fileSizeAtRegistration;
        this.ModifiedDateFileSizeAtRegistration = modifiedDateFileSizeAtRegistration;
        this.IsFamilyProject = isFamilyProject;
        this.ACCHubId = aCCHubId;
        this.ACCProjectId = aCCProjectId;
        this.ACCWorksharingCentralGUID = aCCWorksharingCentralGUID;
        this.ACCCreationGUID = aCCCreationGUID;
        this.ACCCloudModelUrn = aCCCloudModelUrn;
        this.GroupId = groupId;
        this.GroupInfo = groupInfo;
        this.ProjectSettings = projectSettings;
        this.MappingSet = mappingSet;
        this.ProjectConfigGuid = projectConfigGuid;
        this.ProjectConfigName = projectConfigName;
        this.ProjectSettingsAbstract = projectSettingsAbstract;
        this.Tags = tags;
        this.FileSizeTrendData = fileSizeTrendData;
        this.FileSizeTrend = fileSizeTrend;
    }
    #endregion - Updated Constructor -

    #region - Updated Property List - 

    /// <summary>
    /// Backing fields for the serialized properties below; write them only through the setters, or
    /// dependent computed values will not be refreshed.
    /// </summary>
    private int? _projectMappingSetLookupId;
    private string _projectCookieGuid;
    private string _projectName;
    private string _projectPath;
    private string _computerName;
    private bool? _isActive;
    private bool? _isCurrentlyOpen;
    private bool? _isArchieved;
    private bool? _isWorkShared;
    private bool? _hasProjectOverride;
    private bool? _isDeleted;
    private string _deactivatedByName;
    private DateTime? _deactivatedDate;
    private string _createdByName;
    private DateTime? _createdDate;
    private string _modifiedByName;
    private DateTime? _modifiedDate;
    private string _projectLastSavedByName;
    private DateTime? _projectLastSavedDate;
    private string _lastUsedRevitVersion;
    private string _projectAdminEmails;
    private long? _latestFileSize;
    private long? _fileSizeAtRegistration;
    private DateTime? _modifiedDateFileSizeAtRegistration;
    private bool? _isFamilyProject;
    private string _aCCHubId;
    private string _aCCProjectId;
    private string _aCCWorksharingCentralGUID;
    private string _aCCCreationGUID;
    private string _aCCCloudModelUrn;
    private int? _groupId;
    private ProjectGroupInfo _groupInfo;
    private ProjectSettings _projectSettings;
    private MappingSet _mappingSet;
    private string _projectConfigGuid;
    private string _projectConfigName;
    private ProjectSettingsAbstract _projectSettingsAbstract;
    private IList<AppliedLabelCategory> _tags;
    private WeeklyTrend _fileSizeTrendData;
    private int? _fileSizeTrend;

    // Mapping Set Id
    [JsonProperty(PropertyName = "ProjectMappingSetLookupId")]
    public int? ProjectMappingSetLookupId
    {
        // Plain read of the backing field; a null result means the value was never supplied or was
        // cleared.
        get { return _projectMappingSetLookupId; }
        set
        {
            // object.Equals on two nullable ints compares by value and treats null equal to null,
            // so assigning the same number or null again does nothing and raises no refresh.
            if (Equals(_projectMappingSetLookupId, value)) return;
            _projectMappingSetLookupId = value;
            RefreshProperty(nameof(ProjectMappingSetLookupId));
        }
    }

    // Cookie Guid
    [JsonProperty(PropertyName = "ProjectCookieGuid")]
    public string ProjectCookieGuid
    {
        get { return _projectCookieGuid; }
        set
        {
            // String setters compare ordinally and ignore case. A value that differs only in
            // letter case, such as "ABC" replacing "abc", counts as unchanged and is not stored.
            if (string.Equals(_projectCookieGuid, value, StringComparison.OrdinalIgnoreCase)) return;
            _projectCookieGuid = value;
            RefreshProperty(nameof(ProjectCookieGuid));
        }
    }

    // Name
    [JsonProperty(PropertyName = "ProjectName")]
    public string ProjectName
    {
        get { return _projectName; }
        set
        {
            // Same case-insensitive rule: renaming "tower" to "Tower" keeps the old spelling in
            // the field.
            if (string.Equals(_projectName, value, StringComparison.OrdinalIgnoreCase)) return;
            _projectName = value;
            // ProjectNameWithInfo reads ProjectName, so it is refreshed together with it.
            RefreshProperty(nameof(ProjectNameWithInfo));
            RefreshProperty(nameof(ProjectName));
        }
    }

    // Path
    [JsonProperty(PropertyName = "ProjectPath")]
    public string ProjectPath
    {
        get { return _projectPath; }
        set
        {
            // Path changes are also ignored when only the letter case differs.
            if (string.Equals(_projectPath, value, StringComparison.OrdinalIgnoreCase)) return;
            _projectPath = value;
            // Every project-type and model-location flag is computed from the path, so all of them
            // are refreshed before the path itself.
            RefreshProperty(nameof(IsProjectType_FamilyProject));
            RefreshProperty(nameof(IsProjectType_ProjectTemplate));
            RefreshProperty(nameof(IsProjectType_FamilyTemplate));
            RefreshProperty(nameof(IsProject));
            RefreshProperty(nameof(IsTemplate));
            RefreshProperty(nameof(IsCloudModel));
            RefreshProperty(nameof(IsLocalModel));
            RefreshProperty(nameof(IsNetworkModel));
            RefreshProperty(nameof(ProjectPath));
        }
    }

    //computerName
    [JsonProperty(PropertyName = "ComputerName")]
    public string ComputerName
    {
        get { return _computerName; }
        set
        {
            if (string.Equals(_computerName, value, StringComparison.OrdinalIgnoreCase)) return;
            _computerName = value;
            RefreshProperty(nameof(ComputerName));
        }
    }

    //isActive
    [JsonProperty(PropertyName = "IsActive")]
    public bool? IsActive
    {
        get { return _isActive; }
        set
        {
            // Nullable bool compares by value; going from null to false counts as a change and is
            // stored.
            if (Equals(_isActive, value)) return;
            _isActive = value;
            RefreshProperty(nameof(IsActive));
        }
    }

    //isCurrentlyOpen
    [JsonProperty(PropertyName = "IsCurrentlyOpen")]
    public bool? IsCurrentlyOpen
    {
        get { return _isCurrentlyOpen; }
        set
        {
            if (Equals(_isCurrentlyOpen, value)) return;
            _isCurrentlyOpen = value;
            // IsOpened's getter reads this value, so it is refreshed first.
            RefreshProperty(nameof(IsOpened));
            RefreshProperty(nameof(IsCurrentlyOpen));
        }
    }


    //isArchieved
    [JsonProperty(PropertyName = "IsArchieved")]
    public bool? IsArchieved
    {
        get { return _isArchieved; }
        set
        {
            if (Equals(_isArchieved, value)) return;
            _isArchieved = value;
            RefreshProperty(nameof(IsArchieved));
        }
    }

    //isWorkshared
    [JsonProperty(PropertyName = "IsWorkshared")]
    public bool? IsWorkshared
    {
        get { return _isWorkShared; }
        set
        {
            if (Equals(_isWorkShared, value)) return;
            _isWorkShared = value;
            RefreshProperty(nameof(IsWorkshared));
        }
    }

    //hasProjectOverride
    [JsonProperty(PropertyName = "HasProjectOverride")]
    public bool? HasProjectOverride
    {
        get { return _hasProjectOverride; }
        set
        {
            // HasProjectOverride is the lowest-priority input to HasProjectOverrideValue, and that
            // value feeds the config tooltip, so both are refreshed.
            if (Equals(_hasProjectOverride, value)) return;
            _hasProjectOverride = value;
            RefreshProperty(nameof(HasProjectOverrideValue));
            RefreshProperty(nameof(AppliedConfigNameToolTip));
            RefreshProperty(nameof(HasProjectOverride));
        }
    }

    //isDeleted
    [JsonProperty(PropertyName = "IsDeleted")]
    public bool? IsDeleted
    {
        get { return _isDeleted; }
        set
        {
            if (Equals(_isDeleted, value)) return;
            _isDeleted = value;
            RefreshProperty(nameof(IsDeleted));
        }
    }

     //deactivatedByName
    [JsonProperty(PropertyName = "DeactivatedByName")]
    public string DeactivatedByName
    {
        get { return _deactivatedByName; }
        set
        {
            if (string.Equals(_deactivatedByName, value, StringComparison.OrdinalIgnoreCase)) return;
            _deactivatedByName = value;
            RefreshProperty(nameof(DeactivatedByName));
        }
    }

    //deactivatedDate
    [JsonProperty(PropertyName = "DeactivatedDate")]
    public DateTime? DeactivatedDate
    {
        get { return _deactivatedDate; }
        set
        {
            // DateTime equality compares ticks only, so two values with the same ticks but
            // different Kind are treated as equal and the new Kind is not stored.
            if (Equals(_deactivatedDate, value)) return;
            _deactivatedDate = value;
            // The three deactivation display strings are all derived from this date through the
            // local-time conversion.
            RefreshProperty(nameof(DeactivatedDateLocalTime));
            RefreshProperty(nameof(DeactivatedDateFriendlyDate));
            RefreshProperty(nameof(DeactivatedDateLocalTimeToolTipFormatted));
            RefreshProperty(nameof(DeactivatedDate));
        }
    }

    //createdByName
    [JsonProperty(PropertyName = "CreatedByName")]
    public string CreatedByName
    {
        get { return _createdByName; }
        set
        {
            if (string.Equals(_createdByName, value, StringComparison.OrdinalIgnoreCase)) return;
            _createdByName = value;
            RefreshProperty(nameof(CreatedByName));
        }
    }

    //createdDate
    [JsonProperty(PropertyName = "CreatedDate")]
    public DateTime? CreatedDate
    {
        get { return _createdDate; }
        set
        {
            // CreatedDateLocalTime and CreatedFriendlyDate both derive from this value.
            if (Equals(_createdDate, value)) return;
            _createdDate = value;
            RefreshProperty(nameof(CreatedDateLocalTime));
            RefreshProperty(nameof(CreatedFriendlyDate));
            RefreshProperty(nameof(CreatedDate));
        }
    }

    //modifiedByName
    [JsonProperty(PropertyName = "ModifiedByName")]
    public string ModifiedByName
    {
        get { return _modifiedByName; }
        set
        {
            if (string.Equals(_modifiedByName, value, StringComparison.OrdinalIgnoreCase)) return;
            _modifiedByName = value;
            RefreshProperty(nameof(ModifiedByName));
        }
    }

    //modifiedDate
    [JsonProperty(PropertyName = "ModifiedDate")]
    public DateTime? ModifiedDate
    {
        get { return _modifiedDate; }
        set
        {
            // Nothing computed in this class reads ModifiedDate, so only the property itself is
            // refreshed.
            if (Equals(_modifiedDate, value)) return;
            _modifiedDate = value;
            RefreshProperty(nameof(ModifiedDate));
        }
    }

    //projectLastSavedByName
    [JsonProperty(PropertyName = "ProjectLastSavedByName")]
    public string ProjectLastSavedByName
    {
        get { return _projectLastSavedByName; }
        set
        {
            if (string.Equals(_projectLastSavedByName, value, StringComparison.OrdinalIgnoreCase)) return;
            _projectLastSavedByName = value;
            RefreshProperty(nameof(ProjectLastSavedByName));
        }
    }

    //projectLastSavedDate
    [JsonProperty(PropertyName = "ProjectLastSavedDate")]
    public DateTime? ProjectLastSavedDate
    {
        get { return _projectLastSavedDate; }
        set
        {
            // The local-time value, the friendly text and the tooltip text for the last save all
            // chain from this date.
            if (Equals(_projectLastSavedDate, value)) return;
            _projectLastSavedDate = value;
            RefreshProperty(nameof(ProjectLastSavedDateLocalTime));
            RefreshProperty(nameof(LastSavedFriendlyDate));
            RefreshProperty(nameof(LastSavedDateLocalTimeToolTipFormatted));
            RefreshProperty(nameof(ProjectLastSavedDate));
        }
    }

    //lastUsedRevitVersion
    [JsonProperty(PropertyName = "LastUsedRevitVersion")]
    public string LastUsedRevitVersion
    {
        get { return _lastUsedRevitVersion; }
        set
        {
            if (string.Equals(_lastUsedRevitVersion, value, StringComparison.OrdinalIgnoreCase)) return;
            _lastUsedRevitVersion = value;
            // RevitVersion extracts the first digit run from this string, so it is refreshed
            // alongside.
            RefreshProperty(nameof(RevitVersion));
            RefreshProperty(nameof(LastUsedRevitVersion));
        }
    }

    //projectAdminEmails
    [JsonProperty(PropertyName = "ProjectAdminEmails")]
    public string ProjectAdminEmails
    {
        get { return _projectAdminEmails; }
        set
        {
            // Case-insensitive equality here means an admin list that changes only in letter case
            // keeps the old text, and the membership check below keeps testing against that stored
            // text.
            if (string.Equals(_projectAdminEmails, value, StringComparison.OrdinalIgnoreCase)) return;
            _projectAdminEmails = value;
            // The admin membership check reads this string, so it is refreshed when the string
            // changes.
            RefreshProperty(nameof(IsLoggedInUserAdminInProject));
            RefreshProperty(nameof(ProjectAdminEmails));
        }
    }

    //latestFileSize
    [JsonProperty(PropertyName = "LatestFileSize")]
    public long? LatestFileSize
    {
        get { return _latestFileSize; }
        set
        {
            // FileSize and its formatted text derive from this byte count, so both are refreshed.
            if (Equals(_latestFileSize, value)) return;
            _latestFileSize = value;
            RefreshProperty(nameof(FileSize));
            RefreshProperty(nameof(FileSizeFormatted));
            RefreshProperty(nameof(LatestFileSize));
        }
    }

    //fileSizeAtRegistration
    [JsonProperty(PropertyName = "FileSizeAtRegistration")]
    public long? FileSizeAtRegistration
    {
        get { return _fileSizeAtRegistration; }
        set
        {
            if (Equals(_fileSizeAtRegistration, value)) return;
            _fileSizeAtRegistration = value;
            RefreshProperty(nameof(FileSizeAtRegistration));
        }
    }

    //modifiedDateFileSizeAtRegistration
    [JsonProperty(PropertyName = "ModifiedDateFileSizeAtRegistration")]
    public DateTime? ModifiedDateFileSizeAtRegistration
    {
        get { return _modifiedDateFileSizeAtRegistration; }
        set
        {
            if (Equals(_modifiedDateFileSizeAtRegistration, value)) return;
            _modifiedDateFileSizeAtRegistration = value;
            RefreshProperty(nameof(ModifiedDateFileSizeAtRegistration));
        }
    }

    //isFamilyProject
    [JsonProperty(PropertyName = "IsFamilyProject")]
    public bool? IsFamilyProject
    {
        get { return _isFamilyProject; }
        set
        {
            // The family-project type flag combines this value with the path, so it is refreshed
            // here as well as in the path setter.
            if (Equals(_isFamilyProject, value)) return;
            _isFamilyProject = value;
            RefreshProperty(nameof(IsProjectType_FamilyProject));
            RefreshProperty(nameof(IsFamilyProject));
        }
    }

    //aCCHubId
    [JsonProperty(PropertyName = "ACCHubId")]
    public string ACCHubId
    {
        get { return _aCCHubId; }
        set
        {
            if (string.Equals(_aCCHubId, value, StringComparison.OrdinalIgnoreCase)) return;
            _aCCHubId = value;
            RefreshProperty(nameof(ACCHubId));
        }
    }

    //aCCProjectId
    [JsonProperty(PropertyName = "ACCProjectId")]
    public string ACCProjectId
    {
        get { return _aCCProjectId; }
        set
        {
            if (string.Equals(_aCCProjectId, value, StringComparison.OrdinalIgnoreCase)) return;
            _aCCProjectId = value;
            RefreshProperty(nameof(ACCProjectId));
        }
    }

    //aCCWorksharingCentralGUID
    [JsonProperty(PropertyName = "ACCWorksharingCentralGUID")]
    public string ACCWorksharingCentralGUID
    {
        get { return _aCCWorksharingCentralGUID; }
        set
        {
            if (string.Equals(_aCCWorksharingCentralGUID, value, StringComparison.OrdinalIgnoreCase)) return;
            _aCCWorksharingCentralGUID = value;
            RefreshProperty(nameof(ACCWorksharingCentralGUID));
        }
    }

    //aCCCreationGUID
    [JsonProperty(PropertyName = "ACCCreationGUID")]
    public string ACCCreationGUID
    {
        get { return _aCCCreationGUID; }
        set
        {
            if (string.Equals(_aCCCreationGUID, value, StringComparison.OrdinalIgnoreCase)) return;
            _aCCCreationGUID = value;
            RefreshProperty(nameof(ACCCreationGUID));
        }
    }

    //aCCCloudModelUrn
    [JsonProperty(PropertyName = "ACCCloudModelUrn")]
    public string ACCCloudModelUrn
    {
        get { return _aCCCloudModelUrn; }
        set
        {
            if (string.Equals(_aCCCloudModelUrn, value, StringComparison.OrdinalIgnoreCase)) return;
            _aCCCloudModelUrn = value;
            RefreshProperty(nameof(ACCCloudModelUrn));
        }
    }

    //groupId
    [JsonProperty(PropertyName = "GroupId")]
    public int? GroupId
    {
        get { return _groupId; }
        set
        {
            // HasGroupInfo needs both the id and the info object, so each of the two setters
            // refreshes it.
            if (Equals(_groupId, value)) return;
            _groupId = value;
            RefreshProperty(nameof(HasGroupInfo));
            RefreshProperty(nameof(GroupId));
        }
    }

    //GroupInfo groupInfo
    [JsonProperty(PropertyName = "GroupInfo")]
    public ProjectGroupInfo GroupInfo
    {
        get { return _groupInfo; }
        set
        {
            // Equals on a reference type uses that type's own equality; unless it is overridden
            // this is a reference check, so editing the same instance raises no refresh.
            if (Equals(_groupInfo, value)) return;
            _groupInfo = value;
            RefreshProperty(nameof(HasGroupInfo));
            RefreshProperty(nameof(GroupInfo));
        }
    }

    //projectSettings
    [JsonProperty(PropertyName = "ProjectSettings")]
    public ProjectSettings ProjectSettings
    {
        get { return _projectSettings; }
        set
        {
            // Local settings take first priority in HasProjectOverrideValue, so replacing them
            // refreshes the override flag and the tooltip built from it.
            if (Equals(_projectSettings, value)) return;
            _projectSettings = value;
            RefreshProperty(nameof(HasProjectOverrideValue));
            RefreshProperty(nameof(AppliedConfigNameToolTip));
            RefreshProperty(nameof(ProjectSettings));
        }
    }

    //mappingSet
    [JsonProperty(PropertyName = "MappingSet")]
    public MappingSet MappingSet
    {
        get { return _mappingSet; }
        set
        {
            if (Equals(_mappingSet, value)) return;
            _mappingSet = value;
            // MapsetName falls back to a "none" resource when no set is assigned, so it is
            // refreshed on every set change.
            RefreshProperty(nameof(MapsetName));
            RefreshProperty(nameof(MappingSet));
        }
    }

    //projectConfigGuid
    [JsonProperty(PropertyName = "ProjectConfigGuid")]
    public string ProjectConfigGuid
    {
        get { return _projectConfigGuid; }
        set
        {
            if (string.Equals(_projectConfigGuid, value, StringComparison.OrdinalIgnoreCase)) return;
            _projectConfigGuid = value;
            RefreshProperty(nameof(ProjectConfigGuid));
        }
    }

    //projectConfigName
    [JsonProperty(PropertyName = "ProjectConfigName")]
    public string ProjectConfigName
    {
        get { return _projectConfigName; }
        set
        {
            // AppliedConfigName reads this value, and the tooltip wraps AppliedConfigName, so both
            // are refreshed.
            if (string.Equals(_projectConfigName, value, StringComparison.OrdinalIgnoreCase)) return;
            _projectConfigName = value;
            RefreshProperty(nameof(AppliedConfigName));
            RefreshProperty(nameof(AppliedConfigNameToolTip));
            RefreshProperty(nameof(ProjectConfigName));
        }
    }

    //ProjectSettingsAbstract projectSettingsAbstract
    [JsonProperty(PropertyName = "ProjectSettingsAbstract")]
    public ProjectSettingsAbstract ProjectSettingsAbstract
    {
        get { return _projectSettingsAbstract; }
        set
        {
            // The abstract's HasProjectOverride is the second-priority input to
            // HasProjectOverrideValue.
            if (Equals(_projectSettingsAbstract, value)) return;
            _projectSettingsAbstract = value;
            RefreshProperty(nameof(HasProjectOverrideValue));
            RefreshProperty(nameof(AppliedConfigNameToolTip));
            RefreshProperty(nameof(ProjectSettingsAbstract));
        }
    }

    //tags
    [JsonProperty(PropertyName = "Tags")]
    public IList<AppliedLabelCategory> Tags
    {
        get { return _tags; }
        set
        {
            // For list types that don't override Equals this is a reference check, so adding or
            // removing items in the same list instance does not trigger a refresh.
            if (Equals(_tags, value)) return;
            _tags = value;
            RefreshProperty(nameof(Tags));
        }
    }

    //fileSizeTrendData
    [JsonProperty(PropertyName = "FileSizeTrendData")]
    public WeeklyTrend FileSizeTrendData
    {

        get { return _fileSizeTrendData; }
        set
        {
            if (Equals(_fileSizeTrendData, value)) return;
            _fileSizeTrendData = value;
            RefreshProperty(nameof(FileSizeTrendData));
        }
    }

    //fileSizeTrend
    [JsonProperty(PropertyName = "FileSizeTrend")]
    public int? FileSizeTrend
    {
        get { return _fileSizeTrend; }
        set
        {
            if (Equals(_fileSizeTrend, value)) return;
            _fileSizeTrend = value;
            RefreshProperty(nameof(FileSizeTrend));
        }
    }
    #endregion - Updated Property List -

    #region Properties

    /// <summary>
    /// Guid of the group the project currently belongs to in an open group view; an empty or
    /// whitespace value means none.
    /// </summary>
    private string _currentlyOpenGroupGuid;
    public string CurrentlyOpenGroupGuid
    {
        get => _currentlyOpenGroupGuid;
        set
        {
            // The comparison ignores case, so "AB" and "ab" count as the same group guid.
            if (string.Equals(_currentlyOpenGroupGuid, value, StringComparison.OrdinalIgnoreCase)) return;
            _currentlyOpenGroupGuid = value;
            RefreshProperty(nameof(HasProjectInOpenGroup));
            RefreshProperty(nameof(CurrentlyOpenGroupGuid));
        }
    }
    /// <summary>
    /// Whitespace-only counts as no group: "  " gives false.
    /// </summary>
    public bool HasProjectInOpenGroup => !string.IsNullOrWhiteSpace(this.CurrentlyOpenGroupGuid);

    /// <summary>
    /// The live Revit document is excluded from binary serialization by NonSerialized on the field
    /// and from JSON by JsonIgnore on the property, so a deserialized copy always has it null until
    /// it is set again.
    /// </summary>
    [NonSerialized]
    private Document _document;
    [JsonIgnore]
    public Document RevitDocument
    {
        get { return _document; }
        set
        {
            if (Equals(_document, value)) return;
            _document = value;
            RefreshProperty(nameof(RevitDocument));
        }
    }

    /// <summary>
    /// True only when GroupId has a non-zero value and GroupInfo is set. For example, GroupId 0
    /// with GroupInfo set gives false, and GroupId 5 with GroupInfo null also gives false.
    /// </summary>
    public bool HasGroupInfo
    {
        get
        {
            bool hasGroupInfo = false;
            if(this.GroupId.HasValue)
            {
                if (this.GroupId.Value != 0 && this.GroupInfo != null)
                {
                    hasGroupInfo = true;
                }
            }

            return hasGroupInfo;
        }
        
    }

    
    /// <summary>
    /// Resolved configuration object. Create assigns it directly, and ChangeProjectConfig also sets
    /// the guid and name from it. GetApplicableProjectSettingsDetail falls back to its detail.
    /// </summary>
    private ProjectConfig projectConfig;
    public ProjectConfig ProjectConfig
    {
        get { return projectConfig; }
        set
        {
            if (Equals(projectConfig, value)) return;
            projectConfig = value;
            RefreshProperty(nameof(ProjectConfig));
        }
    }


    /// <summary>
    /// Precedence: a local settings detail always means an override. Otherwise the abstract's flag
    /// decides when it is non-null, then this object's own HasProjectOverride. Example: with no
    /// local detail, abstract flag false and own flag true, the result is false, because the
    /// abstract is checked first.
    /// </summary>
    public bool HasProjectOverrideValue
    {
        get
        {
            // project settings detail is locally acquired not in group config
            if (ProjectSettings?.ProjectSettingsDetail != null)
                return true;

            // for group only acquired values
            if (ProjectSettingsAbstract?.HasProjectOverride != null)
                return ProjectSettingsAbstract.HasProjectOverride ?? false;

            // for group computed values
            if (this.HasProjectOverride != null)
                return this.HasProjectOverride ?? false;
            // Every source is absent, so there is no override.
            return false;
        }
    }

    /// <summary>
    /// Set true by Create for a project built from a live document; other construction paths and
    /// AcquireBasicInfo leave it unchanged.
    /// </summary>
    private bool isNewRegisterationPendingProject;
    public bool IsNewRegisterationPendingProject
    {
        get { return isNewRegisterationPendingProject; }
        set
        {
            if (isNewRegisterationPendingProject == value) return;
            isNewRegisterationPendingProject = value;
            RefreshProperty(nameof(IsNewRegisterationPendingProject));
        }
    }

    /// <summary>
    /// Marks unsaved edits. The Change* methods set it; AcquireBasicInfo copies it from the source.
    /// Nothing in this class clears it.
    /// </summary>
    private bool _isModelDirty;
    public bool IsModelDirty
    {
        get { return _isModelDirty; }
        set
        {
            // Plain bool comparison, so setting true twice raises a single refresh.
            if (_isModelDirty == value) return;
            _isModelDirty = value;
            RefreshProperty(nameof(IsModelDirty));
            RefreshProperty(nameof(IsModelDirty));
        }
    }

    /// <summary>
    /// Starts as a placeholder until the real admin names are assigned; AcquireBasicInfo copies
    /// whatever the source holds, placeholder included.
    /// </summary>
    private string _projectAdminNames = "Loading..";
    public string ProjectAdminNames
    {
        get { return _projectAdminNames; }
        set
        {
            // Case-insensitive comparison, so names that differ only in letter case are not
            // replaced.
            if (string.Equals(_projectAdminNames, value, StringComparison.OrdinalIgnoreCase)) return;
            _projectAdminNames = value;
            RefreshProperty(nameof(ProjectAdminNames));
            RefreshProperty(nameof(ProjectAdminNames));
        }
    }

    /// <summary>
    /// Starts empty so a tooltip binding shows nothing before names arrive.
    /// </summary>
    private string _projectAdminNamesTooltip = string.Empty;
    public string ProjectAdminNamesTooltip
    {
        get { return _projectAdminNamesTooltip; }
        set
        {
            if (string.Equals(_projectAdminNamesTooltip, value, StringComparison.OrdinalIgnoreCase)) return;
            _projectAdminNamesTooltip = value;
            RefreshProperty(nameof(ProjectAdminNamesTooltip));
            RefreshProperty(nameof(ProjectAdminNamesTooltip));
        }
    }

    /// <summary>
    /// Bool view of IsCurrentlyOpen: the getter rewrites the field from IsCurrentlyOpen on every
    /// read, so null reads as false.
    /// </summary>
    private bool _isOpened;
    public bool IsOpened
    {
        get
        {
            _isOpened = IsCurrentlyOpen.GetValueOrDefault();
            return _isOpened;
        }

        set
        {
            // The comparison uses the field as last written by the getter or setter, which may lag
            // behind a direct IsCurrentlyOpen change made since the last read.
            if (_isOpened == value) return;

            _isOpened = value;
            RefreshProperty(nameof(IsOpened));
            // Writing through to IsCurrentlyOpen keeps both properties in step; that setter also
            // refreshes IsOpened.
            IsCurrentlyOpen = _isOpened;
            RefreshProperty(nameof(IsOpened));
        }
    }

    /// <summary>
    /// Empty or whitespace admin text means the user is not an admin.
    /// </summary>
    public bool IsLoggedInUserAdminInProject
    {
        get
        {
            if (String.IsNullOrWhiteSpace(ProjectAdminEmails))
                return false;
            // A case-sensitive substring test of the signed-in user's email against the raw admin
            // string, so the email matches wherever it appears inside that text.
            return ProjectAdminEmails.Contains(SoapApplication.LicenseInfo.UserEmail);
        }
    }

    /// <summary>
    /// Currently returns the name unchanged; ProjectName's setter refreshes it.
    /// </summary>
    public string ProjectNameWithInfo
    {
        get
        {
            return ProjectName;
        }
    }
    

    /// <summary>
    /// Empty when there is no last-saved date; otherwise the local time converted to friendly text
    /// by DateTimeUtilsLocale.
    /// </summary>
    public string LastSavedFriendlyDate
    {
        get
        {
            if (ProjectLastSavedDateLocalTime.HasValue)
            {
                return DateTimeUtilsLocale.GetUserFriendlyDate(ProjectLastSavedDateLocalTime.Value, false);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// "G" is the general date and long time pattern of the current culture, used as tooltip text.
    /// </summary>
    public string LastSavedDateLocalTimeToolTipFormatted
    {
        get
        {
            if (ProjectLastSavedDateLocalTime.HasValue)
            {
                return ProjectLastSavedDateLocalTime.Value.ToString("G");
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Same rule as the last-saved text, based on the creation date.
    /// </summary>
    public string CreatedFriendlyDate
    {
        get
        {
            if (CreatedDateLocalTime.HasValue)
            {
                return DateTimeUtilsLocale.GetUserFriendlyDate(CreatedDateLocalTime.Value, false);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// The stored last-saved date is converted by DateTimeUtilsLocale.ConvertToLocalTime for
    /// display; null stays null so callers can show nothing.
    /// </summary>
    public DateTime? ProjectLastSavedDateLocalTime
    {

        get
        {
            var valueToConvert = this.ProjectLastSavedDate ;
            if(valueToConvert.HasValue)
            {
                return DateTimeUtilsLocale.ConvertToLocalTime(valueToConvert.Value);
            }
            return null;
        }
    }

    /// <summary>
    /// Local-time view of CreatedDate, which Create fills from DateTime.UtcNow.
    /// </summary>
    public DateTime? CreatedDateLocalTime
    {
        get
        {
            var valueToConvert = this.CreatedDate;
            if (valueToConvert.HasValue)
            {
                return DateTimeUtilsLocale.ConvertToLocalTime(valueToConvert.Value);
            }
            return null;
        }
    }
    

    /// <summary>
    /// Null in gives null out, which makes both deactivation display strings empty.
    /// </summary>
    public DateTime? DeactivatedDateLocalTime
    {
        //Convert to local time for UI view
        get
        {
            var valueToConvert = this.DeactivatedDate;
            if (valueToConvert.HasValue)
            {
                return DateTimeUtilsLocale.ConvertToLocalTime(valueToConvert.Value);
            }
            return null;
        }
    }


    /// <summary>
    /// Friendly deactivation text, empty when no deactivation date is stored.
    /// </summary>
    public string DeactivatedDateFriendlyDate
    {
        get
        {
            if (DeactivatedDateLocalTime.HasValue)
            {
                return DateTimeUtilsLocale.GetUserFriendlyDate(DeactivatedDateLocalTime.Value, false);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Uses the same "G" pattern as the last-saved tooltip.
    /// </summary>
    public string DeactivatedDateLocalTimeToolTipFormatted
    {
        get
        {
            if (DeactivatedDateLocalTime.HasValue)
            {
                return DeactivatedDateLocalTime.Value.ToString("G");
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Size in MB as computed by FileHelper from the byte count with unit "b"; a missing
    /// LatestFileSize is passed as 0.
    /// </summary>
    public double FileSize
    {
        get
        {
            return FileHelper.ConvertFileSizeToMB(new
                Tuple<double, string>(LatestFileSize.HasValue ? LatestFileSize.Value : 0, "b"));
        }
    }
    
    /// <summary>
    /// At 1024 MB or more, shows GB rounded to one decimal: 1536 MB gives 1.5, printed as "1.5 GB",
    /// and 2048 gives "2 GB" because of the "#" placeholder. Below that, rounds to whole MB: 300.6
    /// gives "301 MB". Math.Round rounds halves to even, so 2.5 gives "2 MB".
    /// </summary>
    public string FileSizeFormatted
    {
        get
        {
            if (FileSize >= 1024)
            {
                return Math.Round((FileSize / 1024D), 1).ToString("0.# GB");
            }
            return Math.Round((FileSize)).ToString("0 MB");
        }
    }

    /// <summary>
    /// The name of the assigned mapping set, or a "none" resource string when the set or its name
    /// is null.
    /// </summary>
    public string MapsetName
    {
        get { return MappingSet?.Name ?? Resources.ProjectInfo_Model_MapsetNone; }
    }

    /// <summary>
    /// Falls back to the common "none" resource when ProjectConfigName is null, empty or
    /// whitespace.
    /// </summary>
    public string AppliedConfigName
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(ProjectConfigName))
            {
                return ProjectConfigName;
            }
            return Resources.Common_None;
        }
    }

    /// <summary>
    /// With an override in effect, the override resource text, a space and the config name are
    /// joined; otherwise only the config name is shown.
    /// </summary>
    public string AppliedConfigNameToolTip
    {
        get
        {
            if (HasProjectOverrideValue)
            {
                return Resources.ProjectsDialog_ConfigOverride + " " + AppliedConfigName;
            }
            return AppliedConfigName;
        }
    }

    /// <summary>
    /// Keeps only the first run of digits: "R25 build 1" gives "25". A null or whitespace input is
    /// returned as it is, and text with no digits gives an empty string.
    /// </summary>
    public string RevitVersion
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(LastUsedRevitVersion))
            {
                return Regex.Match(LastUsedRevitVersion, @"\d+").Value;
            }
            return LastUsedRevitVersion;
        }
    }

    
    // uniqueness ignored this filter can return multiple result
    public bool IsProjectType_FamilyProject => (IsFamilyProject.GetValueOrDefault(false) && !IsProjectType_FamilyTemplate)
                                || StringUtils.StringEndsWith(ProjectPath, DocumentInformation.RFA, true);
    /// <summary>
    /// Template and family-template flags come only from the path suffix through
    /// StringUtils.StringEndsWith.
    /// </summary>
    public bool IsProjectType_ProjectTemplate => StringUtils.StringEndsWith(ProjectPath, DocumentInformation.RTE, true);
    public bool IsProjectType_FamilyTemplate => StringUtils.StringEndsWith(ProjectPath, DocumentInformation.RFT, true);
    
    /// <summary>
    /// A null or whitespace path is never treated as a project; otherwise the path must end with
    /// the RVT extension.
    /// </summary>
    public bool IsProject
    {

        get
        {
            var reslut = false;
            if (!string.IsNullOrWhiteSpace(ProjectPath))
            {
                reslut = StringUtils.StringEndsWith(ProjectPath, DocumentInformation.RVT, true);
            }
            return reslut;

        }
    }

    /// <summary>
    /// Same suffix test as IsProjectType_ProjectTemplate, with an explicit guard for a blank path.
    /// </summary>
    public bool IsTemplate
    {
        get
        {
            var reslut = false;
            if (!string.IsNullOrWhiteSpace(ProjectPath))
            {
                reslut = StringUtils.StringEndsWith(ProjectPath, DocumentInformation.RTE, true);
            }
            return reslut;

        }
    }

    /// <summary>
    /// SoapCommonUtils decides cloud, local and network from the path; a blank path makes all three
    /// false.
    /// </summary>
    public bool IsCloudModel
    {
        get
        {
            var reslut = false;
            if (!string.IsNullOrWhiteSpace(ProjectPath))
            {
                reslut = SoapCommonUtils.IsCloudProject(ProjectPath);
            }
            return reslut;

        }
    }

    public bool IsLocalModel
    {
        get
        {
            var reslut = false;
            if (!string.IsNullOrWhiteSpace(ProjectPath))
            {
                reslut = SoapCommonUtils.IsLocalProject(ProjectPath);
            }
            return reslut;

        }
    }

    public bool IsNetworkModel
    {
        get
        {
            var reslut = false;
            if (!string.IsNullOrWhiteSpace(ProjectPath))
            {
                reslut = SoapCommonUtils.IsNetworkProject(ProjectPath);
            }
            return reslut;

        }
    }

    #endregion
    
    #region methods
    /// <summary>
    /// Returns the directory of ProjectPath from SystemUtils.GetFileInfo, or null when the path is
    /// empty or no file info is returned.
    /// </summary>
    [Obsolete]
    public string GetFolder()
    {
        if (!string.IsNullOrEmpty(ProjectPath))
            return SystemUtils.GetFileInfo(ProjectPath)?.DirectoryName;
        return null;
    }
    /// <summary>
    /// Returns the extension from the same file info, with the same null cases as GetFolder.
    /// </summary>
    [Obsolete]
    public string GetFileExtension()
    {
        if (!string.IsNullOrEmpty(ProjectPath))
            return SystemUtils.GetFileInfo(ProjectPath)?.Extension;
        return null;
    }

    /// <summary>
    /// Makes sure an abstract exists, then initializes it; an existing abstract is re-initialized
    /// in place rather than replaced. Assigning a new abstract also refreshes the override flag and
    /// tooltip.
    /// </summary>
    public void InitializeAbstractSetting()
    {
        if(this.ProjectSettingsAbstract is null)
        {
            this.ProjectSettingsAbstract = new ProjectSettingsAbstract();
            this.ProjectSettingsAbstract.Initialize();
        }
        else
        {
            this.ProjectSettingsAbstract.Initialize();
        }
        
    }
    /// <summary>
    /// Builds a fresh registration from a live document's information. CreatedDate and
    /// DeactivatedDate are both stamped with UTC now, the project starts active and not archived,
    /// and it is flagged as pending registration. ChangeMapset adds it to the given set's project
    /// list. ProjectConfig is assigned directly, so ProjectConfigGuid and ProjectConfigName stay
    /// null here.
    /// </summary>
    public static ProjectInfo Create(DocumentInformation documentInformation,  MappingSet mappingSet, ProjectConfig projectConfig)
    {
        var projectInfo = new ProjectInfo()
        {
            ComputerName = documentInformation.ComputerName,
            IsFamilyProject = documentInformation .IsFamily,
            ProjectName = documentInformation.ProjectName,
            ProjectPath = documentInformation.ProjectPath,
            IsWorkshared = documentInformation.IsWorkshared,
            FileSizeAtRegistration = documentInformation.FileSize,
            LatestFileSize  = documentInformation.FileSize,
            ModifiedDateFileSizeAtRegistration = documentInformation.FileModifiedDate,
        };
        
        // LicenseInfo may be null, in which case the creator name is null.
        projectInfo.CreatedByName = SoapApplication.LicenseInfo?.UserName;  
        projectInfo.CreatedDate = DateTime.UtcNow;
        // Marks the record as created locally rather than loaded from the server.
        projectInfo.IsNewRegisterationPendingProject = true;

        // for group and FeedTable
        projectInfo.IsArchieved = false;
        projectInfo.IsActive = true;
        // The deactivation fields are filled with the creator and creation time even though the
        // project starts active.
        projectInfo.DeactivatedByName = projectInfo.CreatedByName;
        projectInfo.DeactivatedDate = DateTime.UtcNow;
        // Goes through ChangeMapset rather than the property so the project is added to the set's
        // list; a null set or one with Id -1 leaves MappingSet null.
        projectInfo.ChangeMapset(mappingSet);
        projectInfo.ProjectConfig = projectConfig;   
        // Records the running Revit version name as the last one used.
        projectInfo.LastUsedRevitVersion = SoapApplication.RevitVersionName;

        return projectInfo;
    }

    /// <summary>
    /// Maps a child-project search result into a ProjectInfo; a null input gives null. The search
    /// row's Id becomes ProjectMappingSetLookupId, and DeactivatedByName is taken from the row's
    /// creator name.
    /// </summary>
    public static ProjectInfo CreateChildProjectInfo(ChildProjectSearchModel childProject)
    {
        ProjectInfo projectInfo = null;
        if (childProject != null)
        {
            projectInfo = new ProjectInfo()
            {
                ProjectMappingSetLookupId = childProject.Id,
                ProjectCookieGuid = childProject.ProjectCookieGuid,
                ComputerName = childProject.ComputerName,
                ProjectName = childProject.ProjectName,
                ProjectPath = childProject.ProjectPath,
                IsWorkshared = childProject.IsWorkshared,
                CreatedByName = childProject.CreatedByName,
                CreatedDate = childProject.CreatedDate,
                FileSizeAtRegistration = childProject.FileSizeAtRegistration,
                LatestFileSize = childProject.LatestFileSize,
                ModifiedDateFileSizeAtRegistration = childProject.ModifiedDateFileSizeAtRegistration,
                IsArchieved = childProject.IsArchieved,
                IsActive = childProject.IsActive,
                DeactivatedByName = childProject.CreatedByName,
                DeactivatedDate = childProject.DeactivatedDate,
                ProjectConfigGuid = childProject.ProjectConfigGuid,
                HasProjectOverride = childProject.HasProjectOverride,
                IsDeleted = childProject.IsDelete,
                IsFamilyProject = childProject.IsFamilyProject,
                LastUsedRevitVersion = childProject.LastUsedRevitVersion,
                ModifiedByName = childProject.ModifiedByName,
                ModifiedDate = childProject.ModifiedDate,
                ProjectSettingsAbstract = childProject.ProjectSettingsAbstract,

                // updated constructor property, not in referenced ctor, alter also on later ctor change
                ProjectConfigName = childProject.ProjectConfigName,
                ProjectLastSavedByName = childProject.ProjectLastSavedByName,
                ProjectLastSavedDate = childProject.ProjectLastSavedDate,
            };
            // On a new instance MappingSet is already null, so this call neither removes from nor
            // adds to any set and leaves IsModelDirty false.
            projectInfo.ChangeMapset(null);
            // Child records carry only the config guid and name, never a resolved config object.
            projectInfo.ProjectConfig = null;
        }

        return projectInfo;
    }

    /// <summary>
    /// Family takes priority over template: isFamily true with isProjectTemplate true still appends
    /// the RFA extension. A blank name is returned unchanged without any extension.
    /// </summary>
    public static string GetProjectNameWithExtension(string projectName, bool isFamily, bool isProjectTemplate)
    {
        if (!string.IsNullOrWhiteSpace(projectName))
        {
            if (isFamily)
            {
                return AppendIfNotPresent(projectName, DocumentInformation.RFA);
            }

            else if (isProjectTemplate)
            {
                return AppendIfNotPresent(projectName, DocumentInformation.RTE);
            }
            else
            {
                return AppendIfNotPresent(projectName, DocumentInformation.RVT);
            }

        }

        return projectName;
    }

    /// <summary>
    /// Adds the extension only when StringUtils.StringEndsWith reports it missing, so repeated
    /// calls never double it.
    /// </summary>
    public static string AppendIfNotPresent(string mainstring, string extension)
    {
        if (!StringUtils.StringEndsWith(mainstring, extension, true))
        {
            return mainstring + extension;
        }
        return mainstring;
    }

    /// <summary>
    /// Blank input never matches. For multi-term input every parsed term must match some field, not
    /// necessarily the same one: with terms "tower" and "jane", a project named "North Tower" last
    /// saved by "Jane" matches. An empty term list matches everything.
    /// </summary>
    public bool SearchInPropertiesByTerms(string phrase)
    {
        if (string.IsNullOrWhiteSpace(phrase)) return false;

        // Check if this is a multi-term search
        if (CompanySettings.ProjectsFeed.Filter.SearchAdapter.HasMultiTerm(phrase))
        {
            List<string> searchTerms = CompanySettings.ProjectsFeed.Filter.SearchAdapter.ParseSearchTerms(phrase);
            // handle empty or whitespace-only search term list
            if (!searchTerms.Any()) return true;
            // all the wrods in mutti term should be matched
            return searchTerms.All(term => SearchInProperties(term));
        }
        // Single-term search - handle in the current single term search flow otherwise
        return SearchInProperties(phrase);
    }

    /// <summary>
    /// Lowercases the phrase and each field, then tests substrings; once matched is true every
    /// later check is skipped. Null fields count as no match.
    /// </summary>
    private bool SearchInProperties(string phrase)
    {
        var matched = false;
        // ToLower uses the current culture for both sides, so the comparison is culture-sensitive.
        string normalizedPhrase = phrase.ToLower();

        // Project property searches
        if (!matched) matched = ProjectCookieGuid?.ToLower()?.Contains(normalizedPhrase) ?? false;
        if (!matched) matched = ProjectName?.ToLower()?.Contains(normalizedPhrase) ?? false;
        if (!matched) matched = ProjectLastSavedByName?.ToLower()?.Contains(normalizedPhrase) ?? false;
        if (!matched) matched = ProjectConfigGuid?.ToLower()?.Contains(normalizedPhrase) ?? false;
        if (!matched) matched = ProjectConfigName?.ToLower()?.Contains(normalizedPhrase) ?? false;
        // MapsetName is searched rather than MappingSet, so the "none" resource text can match
        // when no set is assigned.
        if (!matched) matched = MapsetName?.ToLower()?.Contains(normalizedPhrase) ?? false;
        if (!matched) matched = DeactivatedByName?.ToLower()?.Contains(normalizedPhrase) ?? false;
        if (!matched) matched = ProjectPath?.ToString()?.ToLower()?.Contains(normalizedPhrase) ?? false;
        if (!matched) matched = LastUsedRevitVersion?.ToLower()?.Contains(normalizedPhrase) ?? false;

        // Search in ProjectAdmins
        if (!matched) matched = ProjectSettingsAbstract?.Administrators?.Any(admin =>
            admin.Email?.ToLower()?.Contains(normalizedPhrase) == true) ?? false;

        // Search in Tags
        if (!matched) matched = Tags?.Any(tag =>
            tag.CategoryName?.ToLower()?.Contains(normalizedPhrase) == true) ?? false;

        // Labels from all tag categories are flattened into one list; a category with null Labels
        // contributes nothing.
        if (!matched) matched = (Tags?.SelectMany(t => t.Labels ?? new List<AppliedLabels>())?.ToList())?.Any(label =>
            label.LabelName?.ToLower()?.Contains(normalizedPhrase) == true) ?? false;

        return matched;
    }

    /// <summary>
    /// Whether the signed-in user is an administrator of this project, as a project admin must be
    /// to act on its model.
    /// </summary>
    public bool CheckRoleForModelAction() => IsLoggedInUserAdminInProject;

    /// <summary>The filter column that lets archived projects in: true for an archived project.</summary>
    [JsonIgnore]
    public bool IncludeArchivedProjects => IsArchieved == true;

    /// <summary>
    /// Marks the model dirty even when the flag already had the requested value.
    /// </summary>
    public void ChangeArchiveFlag(bool setArchieve)
    {
        this.IsArchieved = setArchieve;
        IsModelDirty = true;
    }

    /// <summary>
    /// Deletion is one-way here; nothing in this class sets IsDeleted back to false except
    /// assignment or AcquireBasicInfo.
    /// </summary>
    public void ChangeDeleteFlag()
    {
        this.IsDeleted = true;
        IsModelDirty = true;
    }

    /// <summary>
    /// Overwrites this record with another's values through the setters, so refreshes fire only for
    /// values that actually change. A null source does nothing. Tags, trend data, RevitDocument and
    /// the pending-registration flag are not copied. MappingSet is assigned directly, so neither
    /// set's project list is updated.
    /// </summary>
    public void AcquireBasicInfo(ProjectInfo otherProjectInfo)
    {
        if (otherProjectInfo == null) return;

        CurrentlyOpenGroupGuid = otherProjectInfo.CurrentlyOpenGroupGuid;
        ProjectMappingSetLookupId = otherProjectInfo.ProjectMappingSetLookupId;
        ProjectCookieGuid = otherProjectInfo.ProjectCookieGuid;
        ProjectName = otherProjectInfo.ProjectName;
        ProjectPath = otherProjectInfo.ProjectPath;
        ComputerName = otherProjectInfo.ComputerName;
        LastUsedRevitVersion = otherProjectInfo.LastUsedRevitVersion;

        // updated constructor property

        GroupId = otherProjectInfo.GroupId;
        GroupInfo = otherProjectInfo.GroupInfo;
        DeactivatedByName = otherProjectInfo.DeactivatedByName;
        DeactivatedDate = otherProjectInfo.DeactivatedDate;
        ProjectLastSavedByName = otherProjectInfo.ProjectLastSavedByName;
        ProjectLastSavedDate = otherProjectInfo.ProjectLastSavedDate;
        // Setting IsOpened writes through to IsCurrentlyOpen, so a null IsCurrentlyOpen on the
        // source arrives here as false.
        IsOpened = otherProjectInfo.IsOpened;
        IsActive = otherProjectInfo.IsActive;
        IsArchieved = otherProjectInfo.IsArchieved;
        IsDeleted = otherProjectInfo.IsDeleted;
        IsWorkshared = otherProjectInfo.IsWorkshared;
        IsFamilyProject = otherProjectInfo.IsFamilyProject;
        // The dirty flag is copied, so a source with unsaved edits makes this record dirty too.
        IsModelDirty = otherProjectInfo.IsModelDirty;
        HasProjectOverride = otherProjectInfo.HasProjectOverride;
        CreatedByName = otherProjectInfo.CreatedByName;
        CreatedDate = otherProjectInfo.CreatedDate;
        ModifiedByName = otherProjectInfo.ModifiedByName;
        ModifiedDate = otherProjectInfo.ModifiedDate;
        FileSizeAtRegistration = otherProjectInfo.FileSizeAtRegistration;
        ModifiedDateFileSizeAtRegistration = otherProjectInfo.ModifiedDateFileSizeAtRegistration;
        // Revit file parser version 2023 does not get size property
        if (otherProjectInfo.LatestFileSize.HasValue)
        {
            // A source without a size keeps this record's current size instead of clearing it.
            this.LatestFileSize = otherProjectInfo.LatestFileSize;
        }
        ProjectSettingsAbstract = otherProjectInfo.ProjectSettingsAbstract;
        ProjectAdminEmails = otherProjectInfo.ProjectAdminEmails;
        this.ProjectAdminNames = otherProjectInfo.ProjectAdminNames;
        this.ProjectAdminNamesTooltip = otherProjectInfo.ProjectAdminNamesTooltip;

        if (otherProjectInfo.ProjectSettings != null)
        {
            // A null ProjectSettings on the source keeps this record's local settings.
            this.ProjectSettings = otherProjectInfo.ProjectSettings;
        }
        // The config object, guid and name are copied as a set, so they stay consistent with the
        // source.
        this.ProjectConfig  = otherProjectInfo.ProjectConfig;
        ProjectConfigGuid = otherProjectInfo.ProjectConfigGuid;
        ProjectConfigName = otherProjectInfo.ProjectConfigName;
        this.MappingSet =  otherProjectInfo.MappingSet;

        ACCHubId = otherProjectInfo.ACCHubId;
        ACCProjectId = otherProjectInfo.ACCProjectId;
        ACCWorksharingCentralGUID = otherProjectInfo.ACCWorksharingCentralGUID;
        ACCCreationGUID = otherProjectInfo.ACCCreationGUID;
        ACCCloudModelUrn = otherProjectInfo.ACCCloudModelUrn;
    }

    /// <summary>
    /// Only acts when the value changes; a null IsActive differs from both true and false, so
    /// either call sets it. The user and time are stamped on every change, including reactivation.
    /// </summary>
    public void ChangeActiveFlag(bool setValue)
    {
        if(this.IsActive != setValue)
        {
            this.IsActive = setValue;
            // A null LicenseInfo stores a null user name.
            this.DeactivatedByName = SoapApplication.LicenseInfo?.UserName;
            this.DeactivatedDate = DateTime.UtcNow;
            IsModelDirty = true;
        }
    }

    /// <summary>
    /// Change mapping Set
    /// </summary>
    public void ChangeMapset(MappingSet mappingSet)
    {
        // remove from current old mapping set
        if (this.MappingSet != null)
        {
            // The project is always removed from its current set first, even when the same set is
            // passed in again; it is re-added below.
            this.MappingSet.RemoveFromProjectList(this, true);
        }

        // A null set or one whose Id is -1 clears the assignment, and marks the model dirty only
        // if a set was assigned before.
        if (mappingSet == null || mappingSet.Id == -1)
        {
            if (this.MappingSet != null)
            {
                this.MappingSet = null;
                this.IsModelDirty = true;
            }
        }
        else
        {
            // Reference comparison unless MappingSet overloads !=; assigning the current set again
            // leaves IsModelDirty unchanged.
            if (this.MappingSet != mappingSet)
            {
                this.MappingSet = mappingSet;
                this.IsModelDirty = true;
            }
        }

        // add to new mapping set
        if (this.MappingSet != null)
        {
            // Joins whichever set is now assigned. Passing the current set back therefore removes
            // and re-adds the project without marking it dirty.
            MappingSet.AddToProjectList(this, true);
        }
    }

    /// <summary>
    /// Change Project Config set
    /// </summary>
    public void ChangeProjectConfig(ProjectConfig projectConfig)
    {
        // A null config is ignored and the current one is kept.
        if (projectConfig != null)
        {
            this.ProjectConfigGuid = projectConfig.ProjectConfigGuid;
            this.ProjectConfigName = projectConfig.Name;
            this.ProjectConfig = projectConfig;
            // Without an override, any local settings detail is cleared so the new config's detail
            // becomes the one that applies. Note that when a local detail exists
            // HasProjectOverrideValue is true, so this branch clears only when no local detail is
            // set.
            if(this.ProjectSettings != null && !HasProjectOverrideValue)
            {
                this.ProjectSettings.UnsetProjectSettingsDetail();
            }
        }
    }

    /// <summary>
    /// Accepts ProjectConfig and ProjectSettings and gives application project setting details
    /// </summary>
    public ProjectSettingsDetail GetApplicableProjectSettingsDetail()
    {
        // The local project detail, converted by ProjectSettingsDetailLocal.Convert, wins; if that
        // yields null the config's detail is used, and with neither the result is null.
        ProjectSettingsDetail projectSettingDetail =
            ProjectSettingsDetailLocal.Convert(this.ProjectSettings?.ProjectSettingsDetail) ?? this.ProjectConfig?.ProjectSettingsDetail;

        return projectSettingDetail;
    }

    // Repurpose Setter as project settings from client should set only BaseDetail for individual project
    // ProjectSettings used for Admin Module also
    // project settings from server flag should be false
    public void SetProjectSettingDetails(ProjectSettingsDetail details)
    {
        // With no local ProjectSettings the details are discarded, but the related properties are
        // still refreshed.
        if (this.ProjectSettings != null)
        {
            this.ProjectSettings.SetProjectSettingsDetail(ProjectSettingsDetailLocal.Convert(this.ProjectSettings, details));
            // After a local edit the server's override flag no longer applies, so it is cleared
            // and the abstract flag is recomputed from the local detail.
            ResetHasProjectSettingDetailsServerFlag();
        }
        RefreshProjectSettingsRelatedProperties();
    }

    // Repurpose Setter as project settings from client should set only BaseDetail for individual project
    // ProjectSettings used for Admin Module also
    // project settings from server flag should be false
    public void SetProjectSettingDetails_local(ProjectSettingsDetailLocal details)
    {
        // A null argument clears the local detail, which then lets the config's detail apply
        // again.
        if (this.ProjectSettings != null)
        {
            if(details is null)
            {
                this.ProjectSettings.UnsetProjectSettingsDetail();
            }
            else
            {
                this.ProjectSettings.SetProjectSettingsDetail(details);
            }
            // Same flag reset as in SetProjectSettingDetails, so HasProjectOverrideValue now
            // depends only on local data and the abstract.
            ResetHasProjectSettingDetailsServerFlag();
        }
        RefreshProjectSettingsRelatedProperties();
    }

    // Required to make sure refresh view since HasProjectOverride is from server
    public void SetProjectSettings(ProjectSettings settings)
    {
        // The property setter refreshes only when the instance changes; the reset and the explicit
        // refresh below run on every call, even when the same instance is passed again.
        this.ProjectSettings = settings;

        ResetHasProjectSettingDetailsServerFlag();
        RefreshProjectSettingsRelatedProperties();
    }

    // Required to make sure refresh view since HasProjectOverride is from server
    private void ResetHasProjectSettingDetailsServerFlag()
    {
        // Clearing the server-supplied flag drops it out of HasProjectOverrideValue. The abstract
        // flag is then true exactly when a local detail exists: a local detail gives true, no
        // detail gives false.
        this.HasProjectOverride = null;  // project settings from server are unset
        // for project abstract flag when local override flag is there
        if (this.ProjectSettingsAbstract != null)
        {
            this.ProjectSettingsAbstract.HasProjectOverride =
                this.ProjectSettings?.ProjectSettingsDetail != null;
        }
    }

    /// <summary>
    /// Refreshes the settings-related names on this object and on the nested settings and detail
    /// objects, so views bound to nested members also update after a local change.
    /// </summary>
    public void RefreshProjectSettingsRelatedProperties()
    {
        RefreshProperty(nameof(this.ProjectSettings));
        RefreshProperty(nameof(this.AppliedConfigName));
        if (this.ProjectSettings != null)
        {
            this.ProjectSettings.RefreshProperty(nameof(this.ProjectSettings.ProjectSettingsDetail));
            this.ProjectSettings.RefreshProperty(nameof(this.ProjectSettings.Administrators));
            this.ProjectSettings.ProjectSettingsDetail?.RefreshProperty(nameof(this.ProjectSettings.ProjectSettingsDetail.UserInteractionSettings));
        }
    }

    
    /// <summary>
    ///  for new instance model parent is null and fail common extension object setter deep parent details
    /// </summary>
    internal void EnsureParentForProjectSettingDetail()
    {
        // Only a detail whose parent link is null gets its parent set, to the owning
        // ProjectSettings; a detail that already has a parent is left as it is.
        if (this.ProjectSettings?.ProjectSettingsDetail != null && this.ProjectSettings.ProjectSettingsDetail.IsParentProjectSettingsNull)
        {
            this.ProjectSettings.ProjectSettingsDetail.SetParentProjectSettings(this.ProjectSettings);
        }
    }
    #endregion

}
