using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Newtonsoft.Json;
using Soap.Models;

namespace Soap
{
    /// <summary>
    /// The back end's REST client: every SoapProdApiAppExtensions method calls through it.
    /// </summary>
    public partial interface ISoapProdApiApp : IDisposable
    {
        Uri BaseUri { get; set; }

        JsonSerializerSettings SerializationSettings { get; }

        JsonSerializerSettings DeserializationSettings { get; }

        ServiceClientCredentials Credentials { get; }

        Task<HttpOperationResponse<IList<ProjectInfo>>> ActivateProjectsByCookieWithHttpMessagesAsync(string licenseGuid, RequestOptionUserNameAndProjectCookies requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> AddMappingForProject2WithHttpMessagesAsync(string licenseGuid, string projectCookie, RequestOptionsAddMappingForProject requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> AddMappingToMapsetWithHttpMessagesAsync(string licenseGuid, string workspaceGuid, int mapsetId, RequestOptionsAddMappingForProject requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.LabelCategory>> AddNewCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.Label>> AddNewLabelWithHttpMessagesAsync(string licenseGuid, RequestOptionsForAddNewLabel requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<int?>>> AddNewLabelBulkWithHttpMessagesAsync(string licenseGuid, RequestOptionsForAddNewLabelBulk requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> AddOrRemoveLabelToMultipleProjectOrGroupWithHttpMessagesAsync(string licenseGuid, RequestOptionsSaveTagValuesForMultipleProjectsOrGroups requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> AddOrUpdateCompanyWithHttpMessagesAsync(string licenseGuid, bool isActive, string superAdminToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<MappingInfo>>> AddOrUpdateMappingToMapsetWithHttpMessagesAsync(string licenseGuid, string workspaceGuid, int mapsetId, RequestOptionsAddMappingForProject requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> AddProjectsToGroupWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> AddProjectsToGroup2WithHttpMessagesAsync(string companyLicenseGuid, RequestOptionAddProjectsToGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectSettings>> AddSingleAdminToProjectWithHttpMessagesAsync(string licenseGuid, RequestOptionsAddSingleAdminToProject requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> AddUpdateMICSavedTypesWithHttpMessagesAsync(Soap.Models.MICSavedTypeCollection mICSavedTypeCollection, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> AddUpdateOrRemoveUserSnoozeSettingInfoWithHttpMessagesAsync(string licenseGuid, IList<UserSettings> userSettings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> AdminCancelledIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> AdminKilledSyncOperationWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> ApproveNextIntentWithHttpMessagesAsync(string licenseGuid, string projectGuid, string callerId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> ApproveNextIntent2WithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncIntent syncIntent, string callerId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> ApproveNextIntentNudgeFromClientWithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncIntent syncIntent, string callerId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectFeedInfo>> ChangeCurrentProjectGroupWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionChangeCurrentProjectGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> CheckIfProjectConfigIsUpdatedWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetProjectConfig requestOptionsGetProjectConfig, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> CleaUpOldFinishedSyncOperationsWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> CleanUpOldIntentsBasedOnSessionAndHealthCheckWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> CleanUpOldIntentsBasedOnSessionCloseTimeWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> CleanUpOldIntentsIfSessionCloseTimeNotAvailableWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> CleanupProjectRecordWithHttpMessagesAsync(string licenseGuid, int projectId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> ClearPersistentCacheWithHttpMessagesAsync(string stcMaintenanceToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> ClearUnsyncChangesets2WithHttpMessagesAsync(string licenseGuid, string entityProjectGuid, RequestOptionsClearUnsyncChangesets requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectFeedInfo>> CreateNewProjectGroupWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectFeedInfo>> CreateNewProjectGroup2WithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionCreateNewProjectGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> CreateOTPWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsCreateOTP requestOptionsCreateOTP, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ProjectInfo>>> DeactivateProjectsByCookieWithHttpMessagesAsync(string licenseGuid, RequestOptionUserNameAndProjectCookies requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> DeleteCategoryByGuidWithHttpMessagesAsync(string licenseGuid, RequestOptionsForDeleteCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CustomTabSettings>>> DeleteCustomTabSettingsWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionDeleteCustomTabSetting requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> DeleteLabelByGuidWithHttpMessagesAsync(string licenseGuid, RequestOptionsForDeleteLabel requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> DeleteLabelsByGuidWithHttpMessagesAsync(string licenseGuid, RequestOptionsForDeleteLabels requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> DeleteMessageWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionDeleteMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> DeleteProjectGroupWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> DeleteProjectGroup2WithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionDeleteProjectGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> DeleteSyncIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsDeleteSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> DeleteSyncIntentAndOperationWithHttpMessagesAsync(string licenseGuid, RequestOptionsDeleteSyncIntentAndOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> DeleteSyncStateWithHttpMessagesAsync(string dataToken, string companyLicenseGuid, string projectGuids, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> DownloadCompanyLogoWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> DownloadImageFromBlobWithHttpMessagesAsync(string licenseGuid, string blobName, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ExternalDataAccessUserInfo>> EnableDataAccessForCompanyWithHttpMessagesAsync(string licenseGuid, string userName, string companyName, string dataAccessToken, bool? userExists, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ExternalDataAccessUserInfo>> EnableDataAccessForCompanyWithOptionsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsEnableDataAccess requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectInfo>> EnsureAutoGroupingForCloudProjectWithHttpMessagesAsync(string licenseGuid, RequestOptionsAutoGroupCloudProject requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<System.Collections.Generic.IList<Models.SyncOperation>>> GetActiveSyncOperationsWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.PagedSearchResultActivityFeedSearchModel>> GetActivityFeedDataForDashboardWithHttpMessagesAsync(Soap.Models.GetActivityFeedReqParam reqPara, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ActivityFeedDetails>> GetActivityFeedDetailsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsActivityFeed requestOptionsActivityFeed, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedTokenResponseActivityFeed>> GetActivityFeedPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetActivityFeed requestOptionsGetActivityFeed, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.PagedSearchResultActivityFeedSearchModel>> GetActivityFeedPaged3WithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetActivityFeed requestOptionsGetActivityFeed, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IDictionary<string, IList<string>>>> GetAdminEmailsForProjectsWithHttpMessagesAsync(string licenseGuid, IList<string> projectGuids, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.PagedSearchResultBroadcastMessageWithContent>> GetAllBroadcastMessagesPagedWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionPagedAllBroadcastMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetAllCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetAllCloudPropertiesForPropertyTypeWithHttpMessagesAsync(string licenseGuid, int propertyType, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetAllCloudPropertiesForPropertyTypesWithHttpMessagesAsync(string licenseGuid, IList<int?> forPropertyTypes, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudPropertyDuplicateSet>>> GetAllCloudPropertyDuplicateSetsWithHttpMessagesAsync(string licenseGuid, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> GetAllCompanyUsersWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.CompanyUsersList>> GetAllCompanyUsersForDashboardWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionGetPagedUsers requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<System.Collections.Generic.IList<Soap.Models.MICSavedTypeInfo>>> GetAllMICSavedTypesWithHttpMessagesAsync(string identificationToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<MappingSet>>> GetAllMapsetsWithDetailsWithHistoryWithHttpMessagesAsync(string licenseGuid, bool includeProjectMapping, bool includeFamilyMapping, string workspaceGuid, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<MappingSet>>> GetAllMapsetsWithoutDetailsWithHttpMessagesAsync(string licenseGuid, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ProjectFeed>>> GetAllProjectGroupsWithHttpMessagesAsync(string companyLicenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ProjectFeedInfo>>> GetAllProjectGroups2WithHttpMessagesAsync(string companyLicenseGuid, bool showArchiveProject, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.ProjectFeedInfo>>> GetAllProjectGroupsForDashboardWithHttpMessagesAsync(string companyLicenseGuid, bool showArchiveProject, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.AuthoredMessage>> GetAuthoredMessageWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetAuthoredMessage requestOptionsGetAuthoredMessage, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.PagedSearchResultAuthoredMessage>> GetAuthoredMessagesPagedWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionPagedAuthoredMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.BasicCacheData>> GetBasicCacheDataWithHttpMessagesAsync(string licenseGuid, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.BasicCacheData>> GetBasicCacheData2WithHttpMessagesAsync(Soap.Models.RequestOptionBasicCacheData requestOptionBasicCacheData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.BasicCacheData>> GetBasicCacheData3WithHttpMessagesAsync(Soap.Models.RequestOptionBasicCacheData requestOptionBasicCacheData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<System.Collections.Generic.IList<Soap.Models.BroadcastMessage>>> GetBroadcastMessagesByAuthoredMessageGuidWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetMessages requestOptionsGetMessages, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.LabelCategory>> GetCategoryWithDetailByIdWithHttpMessagesAsync(string licenseGuid, RequestOptionsForGetCategoryWithDetailById requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ProjectSession>>> GetClosedProjectSessionsWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<CustomPagedSearchResultCloudProperty>> GetCloudFillPatternsPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetFillPatterns requestOptionsGetFillPatterns, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<CustomPagedSearchResultCloudProperty>> GetCloudLinePatternPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetLinePatterns requestOptionGetLinePatterns, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedTokenResponseCloudProperty>> GetCloudLineStylesPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetLineStyles requestOptionsGetLineStyles, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesWithHttpMessagesAsync(string licenseGuid, IList<string> cloudPropertyGuidList, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesByNameWithHttpMessagesAsync(string licenseGuid, IList<string> itemNames, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesByNameCaseWithHttpMessagesAsync(string licenseGuid, IList<string> itemNames, bool ignoreCase, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesByNameCase2WithHttpMessagesAsync(string licenseGuid, IList<string> itemNames, int propertyType, bool ignoreCase, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesForFillPattenTypeWithHttpMessagesAsync(string licenseGuid, int propertyType, int fillPatternType, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesForSystemFamilyKindWithHttpMessagesAsync(string licenseGuid, int propertyType, int systemFamilyKind, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedTokenResponseCloudPropertyChangesetV2>> GetCloudPropertyChangesetsPagedV2WithHttpMessagesAsync(string licenseGuid, RequestOptionsGetCloudPropertyChangesetData requestOptions, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<CustomPagedSearchResultCloudPropertyChangesetV2SearchModel>> GetCloudPropertyChangesetsPagedV2FromSearchIndexWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetCloudPropertyChangesetV2Data requestOptions, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.CloudProperty>>> GetCloudSharedParametersForMappedLabelCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsForGetCloudSharedParametersForMappedTag requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedTokenResponseCloudProperty>> GetCloudSharedParametersPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetSharedParameters requestOptionsGetSharedParameters, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedTokenResponseCloudProperty>> GetCloudSystemFamilyTypePagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetSystemFamilyTypes requestOptionGetSystemFamilyTypes, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedTokenResponseCloudProperty>> GetCloudViewFiltersPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetViewFilters requestOptionsGetViewFilters, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CompanyWeeklyInfo>>> GetCompaniesForWeeklyReportDataWithHttpMessagesAsync(WeelkyReportOptions weeklyReportOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<MasterPostableCommandInfo>>> GetCompanyLevelMasterPostableCommandsWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<BroadcastMessage>>> GetCompanyOrProjectMessagesWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetMessages requestOptionsGetMessages, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetConsumedCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudProperty>>> GetConsumerCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.DESToken>> GetDESTokenWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetDESToken options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<MasterPostableCommandInfo>>> GetDefaultMasterPostableCommandsWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.MasterWarningInfo>>> GetDefaultMasterWarningListWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectConfig>> GetDefaultTemplateProjectConfigWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<WorkspaceTransactionInfo>>> GetDefaultTransactionsWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ProjectTransaction>>> GetDefaultTransactions2WithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> GetFillPatternTypeListHavingCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Models.SyncIntent>> GetFirstInQueueWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.LabelCategory>>> GetFullLabelSetWithHttpMessagesAsync(string licenseGuid, RequestOptionsForGetFullLabelSet requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IDDictionaryInfo>> GetIDDictionaryWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> GetIsDataAvailableFlagValueWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> GetLatestGuardianStableVersionInfoWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.CloudProperty>>> GetLinkableCloudSharedParametersForCategoryWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<MappingSet>> GetMapsetWithDetailsWithHistoryWithHttpMessagesAsync(string licenseGuid, int mapsetId, string workspaceGuid, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<MasterPostableCommandInfo>>> GetMasterPostableCommandsWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.MasterWarningInfo>>> GetMasterWarningListWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ChangesetV2SearchModel>>> GetMatchingChangesetV2HistoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetChangesetData requestOptionsGetChangesetData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CloudPropertyChangesetV2SearchModel>>> GetMatchingCloudChangesetV2HistoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetCloudChangesetData requestOptionsGetCloudChangesetData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectInfo>> GetMatchingRegistrationRecordWithHttpMessagesAsync(string licenseGuid, RequestOptionsVerifyDocumentGuid requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<MatchingRegistrationResult>> GetMatchingRegistrationRecord2WithHttpMessagesAsync(string licenseGuid, RequestOptionsVerifyDocumentGuid requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<MultipleProjectUserActivityOverview>>> GetMultipleProjectsUserAtGlanceWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectUsersAtGlance requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<MultipleProjectUserLastUsedVersion>>> GetMultipleProjectsUserLastUsedVersionsInfoWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectUsersLastUsedVersionInfo requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> GetProjectAdminEmailsWithHttpMessagesAsync(string licenseGuid, string projectCookieGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedTokenResponseChangesetV2SearchModel>> GetProjectAnalyticsV2PagedWithHttpMessagesAsync(string licenseGuid, string projectGuid, RequestOptionsGetProjectAnalytics requestOptionsGetProjectAnalytics, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ChangesetV2>> GetProjectChangesetWithHttpMessagesAsync(string licenseGuid, RequestOptionsChangesetById options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectConfig>> GetProjectConfigsWithHttpMessagesAsync(string licenseGuid, string projectConfigGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectConfig>> GetProjectConfigs2WithHttpMessagesAsync(string licenseGuid, string projectConfigGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> GetProjectCookiesForProjectAdminWithHttpMessagesAsync(string licenseGuid, string projectAdminEmail, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectInfo>> GetProjectInfoByCookieWithHttpMessagesAsync(string licenseGuid, string projectCookie, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> GetProjectRecordsWithHttpMessagesAsync(string licenseGuid, bool includeFamilies, bool includeProject, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedTokenResponseSkipTakeProjectInfo>> GetProjectRecordsPagedWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetProjectRecords requestOptionsGetProejctRecords, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.CustomPagedProjectsSearchResultProjectInfo>> GetProjectRecordsPagedFromSearchIndexWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetProjectRecords requestOptionsGetProejctRecords, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ProjectSession>>> GetProjectSessionsWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectSettings>> GetProjectSettingsWithHttpMessagesAsync(string licenseGuid, string projectCookieGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectSettings>> GetProjectSettings2WithHttpMessagesAsync(string licenseGuid, string projectCookieGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Models.ProjectSyncStateSnapshot>> GetProjectSyncStateWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Models.ProjectSyncStateSnapshot>> GetProjectSyncStateRateLimitedWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectSyncState requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ActivityFeed>>> GetProjectTimeToSyncWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUserAtGlanceCommandsWithHttpMessagesAsync(string licenseGuid, RequestOptionUserAtGlanceV2 requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUserAtGlancePropertiesWithHttpMessagesAsync(string licenseGuid, RequestOptionUserAtGlanceV2 requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUserAtGlanceRevitWarningsWithHttpMessagesAsync(string licenseGuid, RequestOptionUserAtGlanceV2 requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUsersAtGlanceWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectUsersAtGlance requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUsersAtGlanceSessionDetailsWithHttpMessagesAsync(string licenseGuid, RequestOptionUserAtGlanceUserBasedData requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUsersAtGlanceUserListWithHttpMessagesAsync(string licenseGuid, RequestOptionUserAtGlanceV2 requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectUserLastUsedVersion>> GetProjectUsersLastUsedVersionInfoWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectUsersLastUsedVersionInfo requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ActivityFeed>>> GetProjectWarningsWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedSearchResultProjectFeedInfo>> GetProjectsFeedPagedWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedSearchResultProjectFeedInfo>> GetProjectsFeedPaged2WithHttpMessagesAsync(string companyLicenseGuid, RequestOptionGetPagedProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.PagedSearchResultProjectFeedInfo>> GetProjectsFeedPaged2ForDashboardWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionGetPagedProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<PagedSearchResultProjectFeedInfo>> GetProjectsFeedPaged3WithHttpMessagesAsync(string companyLicenseGuid, RequestOptionProjectFeedPagedWithCustomTab requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> GetPropertyTypeListHavingCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> GetRTFMessageFromGUIDWithHttpMessagesAsync(string licenseGuid, string guid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<DateTime?>> GetServerUTCTimeWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> GetSharedParameterDataTypeListHavingCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<System.Collections.Generic.IList<Soap.Models.SyncOperation>>> GetStaleSyncOperationEntriesWithHttpMessagesAsync(string dataToken, string companyLicenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<SyncedCloudPropertyState>> GetSyncCloudPropertiesWithHttpMessagesAsync(string licenseGuid, IList<string> cloudPropertyGuidList, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Models.SyncIntent>> GetSyncIntentWithHttpMessagesAsync(string licenseGuid, SyncIntentIdentity identity, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<SyncIntent>>> GetSyncIntentsFromCosmosWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<SyncOperation>>> GetSyncOperationsFromCosmosWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ProjectSyncStateSnapshot>>> GetSyncStateSnapshotWithHttpMessagesAsync(string dataToken, string companyLicenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<string>>> GetSystemFamilyKindListHavingCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Tag>> GetTagDetailByIdAsyncWithHttpMessagesAsync(string licenseGuid, int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<RevitActiveUser>>> GetTotalActiveUsersInRevitWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<long?>> GetTotalNumberOfRecordsForProjectFeedWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionProjectFeedPagedWithCustomTab requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> GetUnreadBroadcastMessagesCountWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionGetUnreadMessageCount requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectConfig>> GetUpdatedProjectConfigWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetProjectConfig requestOptionsGetProjectConfig, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.UserErrorTypeDetail>> GetUserErrorTypeDetailWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsLogUserErrorInfo requestOptionsLogUserErrorInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<CustomPagedUserSettingSearchResultUserCmdOverrideInfo>> GetUsersCommandOverridesPagedFromSearchIndexWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetUserCommandOverrides requestOptionsForUserOverrides, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectUsersAverageSyncInfo>> GetUsersSyncAverageTimeWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionProjectUsersAverageSyncTimeInfo requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<WeeklyReportData>> GetWeeklyActivityReportForCompanyWithHttpMessagesAsync(CompanyWeeklyInfo companyInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<WeeklyReportData>> GetWeeklyActivityReportForProjectAdminWithHttpMessagesAsync(string projectAdminEmail, CompanyWeeklyInfo companyInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> GetWorkspaceGuidForProjectCookieWithHttpMessagesAsync(string licenseGuid, string projectCookie, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<WorkspaceInfo>> GetWorkspaceInfoWithHttpMessagesAsync(string licenseGuid, string workspaceGuid, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<WorkspaceInfo>> GetWorkspaceInfo2WithHttpMessagesAsync(string licenseGuid, string workspaceGuid, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> HandleAdminChangesWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsAdminChanges requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> IncludeNullValueOrNotForGivenLinkedCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionForIncludeNullValueOrNotForCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<System.DateTime?>> InitiateHealthCheckWithHttpMessagesAsync(string licenseGuid, Soap.Models.HealthCheckTrail trail, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> IsAvailableWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> IsMappingConfigInUseByProjectsWithHttpMessagesAsync(string licenseGuid, IList<int?> mappingConfigIdList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> IsProjectConfigInUseByProjectsWithHttpMessagesAsync(string licenseGuid, IList<string> projectConfigGuidList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> LinkCategoryAsyncWithHttpMessagesAsync(string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> LogDiagnosticsForErrorOnSyncButtonClickWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForErrorOnSyncButtonClick requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> LogDiagnosticsForErrorWhileSyncingWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForErrorWhileSyncing requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> LogDiagnosticsForSyncingWithRevitWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForSyncingWithRevit requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> LogEndOfProjectSessionWithHttpMessagesAsync(string licenseGuid, RequestOptionsEndProjectSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> LogEndOfRevitAndUserSessionWithHttpMessagesAsync(string licenseGuid, RequestOptionsEndRevitAndUserSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> LogNewProjectSessionWithHttpMessagesAsync(string licenseGuid, RequestOptionsLogProjectSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectSession>> LogNewProjectSession2WithHttpMessagesAsync(string licenseGuid, RequestOptionsLogProjectSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> LogNewRevitSessionWithHttpMessagesAsync(string licenseGuid, RequestOptionsLogRevitSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> LogNewUserSessionWithHttpMessagesAsync(string licenseGuid, RequestOptionsLogUserSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> LogProjectSessionAndProjectInfoNullWithHttpMessagesAsync(string licenseGuid, RequestOptionsProjectSessionAndProjectInfoNull requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> LogProjectSessionIdNullForIntentWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsProjectSessionIdNullForIntent requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> LogSingleSyncStatWithHttpMessagesAsync(string licenseGuid, RequestOptionLogSyncStat requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectSyncStat>> LogSingleSyncStat2WithHttpMessagesAsync(string licenseGuid, RequestOptionLogSyncStat requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> LogUserErrorWithHttpMessagesAsync(string licenseGuid, string projectCookie, UserError userError, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> LogUserError2WithHttpMessagesAsync(string licenseGuid, string projectCookie, RequestOptionsLogUserErrorInfo requetOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> LogUserEvent2WithHttpMessagesAsync(string licenseGuid, string projectGuid, RequestOptionsLogUserEvent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> LogUserEvent3WithHttpMessagesAsync(string licenseGuid, string projectGuid, RequestOptionsLogUserEventWithAdditionalInfo requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> MarkChangesetsAsSynched2WithHttpMessagesAsync(string licenseGuid, string entityProjectGuid, RequestOptionsMarkChangesetsAsSynched requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.UserBroadcastMessageDetail>> MessageSeenByUserWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionSeenMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> MoveLabelToAnotherCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsForMoveLabelToAnotherCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> MoveLabelsToAnotherCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsForMoveLabelsToAnotherCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CustomTabSettings>>> NewCustomTabsSettingsWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionCustomTabSetting requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> PauseOrStartGivenLinkedCategorySyncWithHttpMessagesAsync(string licenseGuid, RequestOptionForSyncStatusOfCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> PickNextIntentOnScheduledTimeWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> PickNextIntentOnScheduledTime2WithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncIntentWrapper syncIntentWrapper, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> PreApprovalAcceptedWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionSyncIntentApproval requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> PreApprovalAccepted2WithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionSyncIntentApproval requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<CloudPropertyChangeResultV2>> ProcessCloudPropertyChangesV2WithHttpMessagesAsync(string licenseGuid, string userName, CloudPropertyChangeDataV2 cloudPropertyChangeData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<CloudPropertyChangeResultV2>> ProcessCloudPropertyChangesV3WithHttpMessagesAsync(string licenseGuid, RequestOptionCloudPropertyChangeData requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> PropagateProjectConfigSettingsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsPropagateProjectConfigSettings requestOptionsPropagateProjectConfigSettings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.AddOrUpdatedProjectConfigsDetail>>> PropagateProjectConfigSettings2WithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsPropagateProjectConfigSettings requestOptionsPropagateProjectConfigSettings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> PushChangeInfoV2WithHttpMessagesAsync(string licenseGuid, IList<ChangesetV2> changesetList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> PushIDDictionaryWithHttpMessagesAsync(string licenseGuid, RequestIdDictionaryData requestIdDictionaryData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> RecordHeartbeatWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsRecordHeartbeat requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.BasicCacheData>> RefreshBasicCacheDataWithHttpMessagesAsync(Soap.Models.RequestOptionsRefreshBasicCacheData requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> RefreshCompanyInfoWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> RegenerateInMemoryStateWithHttpMessagesAsync(string dataToken, string companyLicenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> RegeneratePersistentCacheFromCosmosWithHttpMessagesAsync(string stcMaintenanceToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> RegeneratePersistentCacheFromCosmosWithTriggersWithHttpMessagesAsync(string stcMaintenanceToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Models.SyncIntent>> RegisterIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectInfo>> RegisterNewDocument2WithHttpMessagesAsync(string licenseGuid, string newProjectCookie, RequestOptionsRegisterNewDocument requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectInfo>> RegisterNewDocument3WithHttpMessagesAsync(string licenseGuid, string newProjectCookie, bool explicitRegistration, RequestOptionsRegisterNewDocument requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectInfo>> RegisterNewDocument4WithHttpMessagesAsync(string licenseGuid, string newProjectCookie, RequestOptionsRegisterNewDocumentV2 requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> RelayHealthStatusWithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncIntent syncIntent, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> RemoveBlobWithHttpMessagesAsync(string licenseGuid, string blobName, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> RemoveCompanyLogoWithHttpMessagesAsync(string licenseGuid, bool originalFile, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> RemoveProjectsFromGroupWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> RemoveProjectsFromGroup2WithHttpMessagesAsync(string companyLicenseGuid, RequestOptionRemoveProjectsFromGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> RemoveStaleSyncOperationWithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncOperationIdentity identity, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> RemoveSyncIntentForInactiveProjectSessionWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> RemoveSyncOperationForInactiveProjectSessionWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionsSyncOperation requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectFeedInfo>> RenameProjectGroupWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ProjectFeedInfo>> RenameProjectGroup2WithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionCreateNewProjectGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ProjectInfo>>> ReregisterProjectsByCookieWithHttpMessagesAsync(string licenseGuid, string userName, string projectCookie, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> ReschedulePreApprovedIntentWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> ReschedulePreApprovedIntentOnServerTimeoutWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> RescheduleSyncIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsRescheduleSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> RescheduleSyncIntentNowWithHttpMessagesAsync(string licenseGuid, RequestOptionsRescheduleSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ExternalDataAccessUserInfo>> ResetDataAccessPasswordForCompanyWithHttpMessagesAsync(string licenseGuid, string userName, Soap.Models.ExternalDataAccessUserInfo externalDataAccessUserInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> ResetWarningModeToMonitorToAllExistingProjectConfigsWithHttpMessagesAsync(string dataAccessToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<string>> ResetWarningModeToMonitorToAllExistingProjectSettingsWithHttpMessagesAsync(string dataAccessToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.SaveMasterPostableCommandsSummary>> SaveMasterPostableCommandsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsMasterPostableCommands requestOptionsMasterPostableCommands, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.SaveProjectGroupsResponse>> SaveProjectGroupsWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionSaveProjectGroups requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> SendBroadcastMessageWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionSendBroadcastMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> SendEmailForRTFReferenceAndMessageRTFNullWithHttpMessagesAsync(string licenseGuid, RequestOptionsRTFReferenceAndMessageRTFNull requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> SendEmailsAddOrRemovalOfBackendlessAdminsWithHttpMessagesAsync(string licenseGuid, RequestOptionsEmailToAdmins requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> SendEmailsAddOrRemovalOfProjectAdminsWithHttpMessagesAsync(string licenseGuid, RequestOptionsEmailToAdmins requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ResponseMFA>> SendVerificationEmailWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsMFAEmail requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> SetSyncIntentApprovalWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> SetSyncIntentPreApprovalWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionSyncIntentPreApproval requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> SetupTriggersAfterStartupWithHttpMessagesAsync(string token, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> SyncOperationAliveWithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncOperationIdentity identity, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> TogglePauseMaintenanceWithHttpMessagesAsync(string dataAccessToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UnlinkCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UnregisterProjectsByCookieWithHttpMessagesAsync(string licenseGuid, string userName, IList<string> projectCookieList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<ProjectInfo>>> UnregisterProjectsByCookieV2WithHttpMessagesAsync(string licenseGuid, RequestOptionUserNameAndProjectCookies requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UpdateArchiveFlagByProjectCookieWithHttpMessagesAsync(string licenseGuid, bool setAsArchived, string userName, IList<string> projectCookieList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UpdateArchiveFlagByProjectCookieV2WithHttpMessagesAsync(string licenseGuid, bool setAsArchived, Soap.Models.RequestOptionUserNameAndProjectCookies requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateCategoryColorWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelCategoryColor requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateCategoryDescriptionWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelCategoryDescription requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateCategoryNameWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelCategoryName requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateCompanyConfig2WithHttpMessagesAsync(string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<UpdateCompanySummary>> UpdateCompanyConfig3WithHttpMessagesAsync(string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<UpdateCompanySummary>> UpdateCompanyConfig4WithHttpMessagesAsync(string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<UpdateCompanySummary>> UpdateCompanyConfig5WithHttpMessagesAsync(string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<CustomTabSettings>>> UpdateCustomTabsSettingsWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionCustomTabSetting requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> UpdateIntentsPriorityWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> UpdateIsUserSignedOutWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateLabelColorWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelColor requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateLabelDescriptionWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelDescription requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateLabelNameWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelName requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateLastSavedInfo3WithHttpMessagesAsync(string licenseGuid, string projectCookie, RequestOptionsUpdateLastSavedInfo requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UpdateMapsetByProjectCookieWithHttpMessagesAsync(string licenseGuid, int mapsetId, string userName, IList<string> projectCookieList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UpdateMapsetByProjectCookieV2WithHttpMessagesAsync(string licenseGuid, int mapsetId, Soap.Models.RequestOptionUserNameAndProjectCookies requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> UpdateMessageWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionUpdateMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UpdateProjectConfigByProjectCookieWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionUpdateProjectConfigForProjectCookies requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateProjectConfigsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateProjectConfigs2WithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<IList<Soap.Models.AddOrUpdatedProjectConfigsDetail>>> UpdateProjectConfigs3WithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<ProjectFeedInfo>> UpdateProjectRegistrationSettingsWithHttpMessagesAsync(string licenseGuid, string projectCookie, RequestOptionRegistrationSetting requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateProjectSettingsByProjectCookiesWithHttpMessagesAsync(string licenseGuid, IList<Soap.Models.ProjectInfo> projectInfoList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateProjectWarningsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsUpdateProjectWarnings requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> UpdateSyncIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<int?>> UpdateWorkspaceSettingsWithHttpMessagesAsync(string licenseGuid, WorkspaceInfo workspaceInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> UploadBlobWithHttpMessagesAsync(string licenseGuid, string blobName, string fileContent, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> UploadCompanyLogoFromByteArrayWithHttpMessagesAsync(string licenseGuid, bool ifOriginalLogoElseResizedLogo, string fileContent, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> UseOTPIfValidWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsUseOTP requestOptionsUseOTP, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> UserCancelledIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<bool?>> UserSyncBlockedOrUnblockedWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse> UserSyncCompletedWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Models.SyncOperation>> UserSyncCompleted2WithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Models.SyncOperation>> UserSyncStartedWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<DocumentGuidVerificationResult>> VerifyDocumentGuid2WithHttpMessagesAsync(string licenseGuid, string projectCookie, string workspaceGuid, RequestOptionsVerifyDocumentGuid requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<DocumentGuidVerificationResult>> VerifyDocumentGuid3WithHttpMessagesAsync(string licenseGuid, string projectCookie, string workspaceGuid, RequestOptionsVerifyDocumentGuid requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<HttpOperationResponse<Soap.Models.ResponseMFA>> VerifyEmailCodeWithHttpMessagesAsync(string licenseGuid, RequestOptionsMFAEmail requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
