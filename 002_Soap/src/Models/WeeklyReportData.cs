/*
 * Gathers the figures for one weekly report about a company: identifying text, a week label, many
 * nullable counts (several in week and total pairs), two flags, lists of Location, Project and
 * CommandCompletedCanceledInfo objects, and two TT_Report strings. The constructor takes every
 * value as an optional argument and assigns each one to its property. Two properties have private
 * setters, so outside this class they are set only through the constructor or by Newtonsoft.Json,
 * which can write them because each carries a JsonProperty attribute.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;


namespace Soap.Models
{
    
    public class WeeklyReportData
    {
        /// <summary>
        /// Initializes a new instance of the WeeklyReportData class.
        /// </summary>
        public WeeklyReportData() { }

        /// <summary>
        /// Initializes a new instance of the WeeklyReportData class.
        /// </summary>
        public WeeklyReportData(string companyGuid = null, string titleText = null, string companyName = null, string week = null, int? propertiesRemovedMappedWeekCount = null, int? propertiesAllowedWeekCount = null, int? newProjectsRegisteredWeekCount = null, int? newProjectsRegisteredTotalCount = null, int? newMappingRulesWeekCount = null, int? newMappingRulesTotalCount = null, int? uniqueUserActivityWeekCount = null, int? uniqueUserActivityTotalCount = null, int? projectsSettingsOverriddenWeekCount = null, int? totalOutdatedVersionsWeekCount = null, int? totalGuardianVersionsWeekCount = null, int? totalLocations = null, int? totalProjectsWithActivity = null, bool? hasProjects = null, bool? isForProjectAdmin = null, int? familiesMappedWeekCount = null, IList<Location> locations = null, IList<Project> projects = null, IList<CommandCompletedCanceledInfo> commandCompletedCanceledList = null, int? totalCommandCanceledCompletedActivityCount = null, string tTReportGetProjects = null, string tTReportGenerateReport = null)
        {
            // Each assignment stores the argument as is; no count is checked or derived from the
            // lists, so TotalLocations need not equal Locations.Count and
            // TotalProjectsWithActivity need not match Projects.
            CompanyGuid = companyGuid;
            TitleText = titleText;
            CompanyName = companyName;
            Week = week;
            PropertiesRemovedMappedWeekCount = propertiesRemovedMappedWeekCount;
            PropertiesAllowedWeekCount = propertiesAllowedWeekCount;
            NewProjectsRegisteredWeekCount = newProjectsRegisteredWeekCount;
            NewProjectsRegisteredTotalCount = newProjectsRegisteredTotalCount;
            NewMappingRulesWeekCount = newMappingRulesWeekCount;
            NewMappingRulesTotalCount = newMappingRulesTotalCount;
            UniqueUserActivityWeekCount = uniqueUserActivityWeekCount;
            UniqueUserActivityTotalCount = uniqueUserActivityTotalCount;
            ProjectsSettingsOverriddenWeekCount = projectsSettingsOverriddenWeekCount;
            TotalOutdatedVersionsWeekCount = totalOutdatedVersionsWeekCount;
            TotalGuardianVersionsWeekCount = totalGuardianVersionsWeekCount;
            TotalLocations = totalLocations;
            TotalProjectsWithActivity = totalProjectsWithActivity;
            // HasProjects is passed in, not computed from Projects, so a caller can supply a value
            // that disagrees with the list.
            HasProjects = hasProjects;
            IsForProjectAdmin = isForProjectAdmin;
            FamiliesMappedWeekCount = familiesMappedWeekCount;
            Locations = locations;
            Projects = projects;
            CommandCompletedCanceledList = commandCompletedCanceledList;
            TotalCommandCanceledCompletedActivityCount = totalCommandCanceledCompletedActivityCount;
            TTReportGetProjects = tTReportGetProjects;
            TTReportGenerateReport = tTReportGenerateReport;
        }
        
        [JsonProperty(PropertyName = "CompanyGuid")]
        public string CompanyGuid { get; set; }

        [JsonProperty(PropertyName = "TitleText")]
        public string TitleText { get; set; }

        [JsonProperty(PropertyName = "CompanyName")]
        public string CompanyName { get; set; }

        /// <summary>
        /// Week is free text, not a date, so its format is whatever the producer writes.
        /// </summary>
        [JsonProperty(PropertyName = "Week")]
        public string Week { get; set; }

        /// <summary>
        /// Every count is int?, so zero and missing are distinct: a JSON 0 gives 0, while an absent
        /// or null key leaves null.
        /// </summary>
        [JsonProperty(PropertyName = "PropertiesRemovedMappedWeekCount")]
        public int? PropertiesRemovedMappedWeekCount { get; set; }

        [JsonProperty(PropertyName = "PropertiesAllowedWeekCount")]
        public int? PropertiesAllowedWeekCount { get; set; }

        [JsonProperty(PropertyName = "NewProjectsRegisteredWeekCount")]
        public int? NewProjectsRegisteredWeekCount { get; set; }

        [JsonProperty(PropertyName = "NewProjectsRegisteredTotalCount")]
        public int? NewProjectsRegisteredTotalCount { get; set; }

        [JsonProperty(PropertyName = "NewMappingRulesWeekCount")]
        public int? NewMappingRulesWeekCount { get; set; }

        [JsonProperty(PropertyName = "NewMappingRulesTotalCount")]
        public int? NewMappingRulesTotalCount { get; set; }

        [JsonProperty(PropertyName = "UniqueUserActivityWeekCount")]
        public int? UniqueUserActivityWeekCount { get; set; }

        [JsonProperty(PropertyName = "UniqueUserActivityTotalCount")]
        public int? UniqueUserActivityTotalCount { get; set; }

        [JsonProperty(PropertyName = "ProjectsSettingsOverriddenWeekCount")]
        public int? ProjectsSettingsOverriddenWeekCount { get; set; }

        [JsonProperty(PropertyName = "TotalOutdatedVersionsWeekCount")]
        public int? TotalOutdatedVersionsWeekCount { get; set; }

        [JsonProperty(PropertyName = "TotalGuardianVersionsWeekCount")]
        public int? TotalGuardianVersionsWeekCount { get; set; }

        [JsonProperty(PropertyName = "TotalLocations")]
        public int? TotalLocations { get; set; }

        [JsonProperty(PropertyName = "TotalProjectsWithActivity")]
        public int? TotalProjectsWithActivity { get; set; }

        /// <summary>
        /// The private setter blocks assignment from other classes, but the attribute still lets
        /// Newtonsoft.Json set it during deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "HasProjects")]
        public bool? HasProjects { get; private set; }

        /// <summary>
        /// IsForProjectAdmin keeps a public setter, unlike HasProjects, so any caller can change it
        /// after construction.
        /// </summary>
        [JsonProperty(PropertyName = "IsForProjectAdmin")]
        public bool? IsForProjectAdmin { get; set; }

        [JsonProperty(PropertyName = "FamiliesMappedWeekCount")]
        public int? FamiliesMappedWeekCount { get; set; }

        /// <summary>
        /// The list references passed to the constructor are stored directly, so edits made through
        /// the caller's list appear here too.
        /// </summary>
        [JsonProperty(PropertyName = "Locations")]
        public IList<Location> Locations { get; set; }

        [JsonProperty(PropertyName = "Projects")]
        public IList<Project> Projects { get; set; }

        [JsonProperty(PropertyName = "CommandCompletedCanceledList")]
        public IList<CommandCompletedCanceledInfo> CommandCompletedCanceledList { get; set; }

        /// <summary>
        /// Like HasProjects, this can be set only inside this class or by the serializer, and it is
        /// never recomputed from CommandCompletedCanceledList.
        /// </summary>
        [JsonProperty(PropertyName = "TotalCommandCanceledCompletedActivityCount")]
        public int? TotalCommandCanceledCompletedActivityCount { get; private set; }

        /// <summary>
        /// The JSON keys keep the TT_Report_ form with underscores while the property names drop
        /// them, so renaming a property leaves the key unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "TT_Report_GetProjects")]
        public string TTReportGetProjects { get; set; }

        [JsonProperty(PropertyName = "TT_Report_GenerateReport")]
        public string TTReportGenerateReport { get; set; }

    }
}
