using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Rest;
using Soap.Models;

namespace Soap
{
    public partial class SoapProdApiApp
    {
        public async Task<HttpOperationResponse<IList<ProjectInfo>>> ActivateProjectsByCookieWithHttpMessagesAsync(string licenseGuid, RequestOptionUserNameAndProjectCookies requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<ProjectInfo>>("POST", "ActivateProjectsByCookie", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> AddMappingForProject2WithHttpMessagesAsync(string licenseGuid, string projectCookie, RequestOptionsAddMappingForProject requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "AddMappingForProject2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookie", projectCookie } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> AddMappingToMapsetWithHttpMessagesAsync(string licenseGuid, string workspaceGuid, int mapsetId, RequestOptionsAddMappingForProject requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "AddMappingToMapset", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid }, { "mapsetId", mapsetId } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.LabelCategory>> AddNewCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.LabelCategory>("POST", "AddNewCategory", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.Label>> AddNewLabelWithHttpMessagesAsync(string licenseGuid, RequestOptionsForAddNewLabel requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.Label>("POST", "AddNewLabel", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<int?>>> AddNewLabelBulkWithHttpMessagesAsync(string licenseGuid, RequestOptionsForAddNewLabelBulk requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<int?>>("POST", "AddNewLabelBulk", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> AddOrRemoveLabelToMultipleProjectOrGroupWithHttpMessagesAsync(string licenseGuid, RequestOptionsSaveTagValuesForMultipleProjectsOrGroups requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "AddOrRemoveLabelToMultipleProjectOrGroup", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> AddOrUpdateCompanyWithHttpMessagesAsync(string licenseGuid, bool isActive, string superAdminToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("GET", "AddOrUpdateCompany", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "isActive", isActive }, { "superAdminToken", superAdminToken } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<MappingInfo>>> AddOrUpdateMappingToMapsetWithHttpMessagesAsync(string licenseGuid, string workspaceGuid, int mapsetId, RequestOptionsAddMappingForProject requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<MappingInfo>>("POST", "AddOrUpdateMappingToMapset", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid }, { "mapsetId", mapsetId } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> AddProjectsToGroupWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("POST", "AddProjectsToGroup", "companyLicenseGuid", companyLicenseGuid, null, requestOption, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> AddProjectsToGroup2WithHttpMessagesAsync(string companyLicenseGuid, RequestOptionAddProjectsToGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("POST", "AddProjectsToGroup2", "companyLicenseGuid", companyLicenseGuid, null, requestOption, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectSettings>> AddSingleAdminToProjectWithHttpMessagesAsync(string licenseGuid, RequestOptionsAddSingleAdminToProject requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectSettings>("POST", "AddSingleAdminToProject", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> AddUpdateMICSavedTypesWithHttpMessagesAsync(Soap.Models.MICSavedTypeCollection mICSavedTypeCollection, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "AddUpdateMICSavedTypes", null, null, null, mICSavedTypeCollection, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> AddUpdateOrRemoveUserSnoozeSettingInfoWithHttpMessagesAsync(string licenseGuid, IList<UserSettings> userSettings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "AddUpdateOrRemoveUserSnoozeSettingInfo", "licenseGuid", licenseGuid, null, userSettings, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> AdminCancelledIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "AdminCancelledIntent", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> AdminKilledSyncOperationWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "AdminKilledSyncOperation", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> ApproveNextIntentWithHttpMessagesAsync(string licenseGuid, string projectGuid, string callerId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("GET", "ApproveNextIntent", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid }, { "callerId", callerId } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> ApproveNextIntent2WithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncIntent syncIntent, string callerId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "ApproveNextIntent2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "callerId", callerId } }, syncIntent, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> ApproveNextIntentNudgeFromClientWithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncIntent syncIntent, string callerId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("POST", "ApproveNextIntentNudgeFromClient", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "callerId", callerId } }, syncIntent, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectFeedInfo>> ChangeCurrentProjectGroupWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionChangeCurrentProjectGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectFeedInfo>("POST", "ChangeCurrentProjectGroup", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> CheckIfProjectConfigIsUpdatedWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetProjectConfig requestOptionsGetProjectConfig, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "CheckIfProjectConfigIsUpdated", "licenseGuid", licenseGuid, null, requestOptionsGetProjectConfig, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> CleaUpOldFinishedSyncOperationsWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "CleaUpOldFinishedSyncOperations", null, null, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> CleanUpOldIntentsBasedOnSessionAndHealthCheckWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "CleanUpOldIntentsBasedOnSessionAndHealthCheck", null, null, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> CleanUpOldIntentsBasedOnSessionCloseTimeWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "CleanUpOldIntentsBasedOnSessionCloseTime", null, null, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> CleanUpOldIntentsIfSessionCloseTimeNotAvailableWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "CleanUpOldIntentsIfSessionCloseTimeNotAvailable", null, null, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> CleanupProjectRecordWithHttpMessagesAsync(string licenseGuid, int projectId, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("GET", "CleanupProjectRecord", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectId", projectId } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> ClearPersistentCacheWithHttpMessagesAsync(string stcMaintenanceToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("GET", "ClearPersistentCache", null, null, new Dictionary<string, object> { { "stcMaintenanceToken", stcMaintenanceToken } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> ClearUnsyncChangesets2WithHttpMessagesAsync(string licenseGuid, string entityProjectGuid, RequestOptionsClearUnsyncChangesets requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "ClearUnsyncChangesets2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "entityProjectGuid", entityProjectGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectFeedInfo>> CreateNewProjectGroupWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectFeedInfo>("POST", "CreateNewProjectGroup", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectFeedInfo>> CreateNewProjectGroup2WithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionCreateNewProjectGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectFeedInfo>("POST", "CreateNewProjectGroup2", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> CreateOTPWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsCreateOTP requestOptionsCreateOTP, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("POST", "CreateOTP", "licenseGuid", licenseGuid, null, requestOptionsCreateOTP, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> DeleteCategoryByGuidWithHttpMessagesAsync(string licenseGuid, RequestOptionsForDeleteCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "DeleteCategoryByGuid", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CustomTabSettings>>> DeleteCustomTabSettingsWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionDeleteCustomTabSetting requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CustomTabSettings>>("POST", "DeleteCustomTabSettings", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> DeleteLabelByGuidWithHttpMessagesAsync(string licenseGuid, RequestOptionsForDeleteLabel requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "DeleteLabelByGuid", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> DeleteLabelsByGuidWithHttpMessagesAsync(string licenseGuid, RequestOptionsForDeleteLabels requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "DeleteLabelsByGuid", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> DeleteMessageWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionDeleteMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "DeleteMessage", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> DeleteProjectGroupWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "DeleteProjectGroup", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> DeleteProjectGroup2WithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionDeleteProjectGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "DeleteProjectGroup2", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> DeleteSyncIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsDeleteSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "DeleteSyncIntent", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> DeleteSyncIntentAndOperationWithHttpMessagesAsync(string licenseGuid, RequestOptionsDeleteSyncIntentAndOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "DeleteSyncIntentAndOperation", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> DeleteSyncStateWithHttpMessagesAsync(string dataToken, string companyLicenseGuid, string projectGuids, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("GET", "DeleteSyncState", "companyLicenseGuid", companyLicenseGuid, new Dictionary<string, object> { { "dataToken", dataToken }, { "projectGuids", projectGuids } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> DownloadCompanyLogoWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("GET", "DownloadCompanyLogo", "licenseGuid", licenseGuid, null, null, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> DownloadImageFromBlobWithHttpMessagesAsync(string licenseGuid, string blobName, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("GET", "DownloadImageFromBlob", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "blobName", blobName } }, null, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ExternalDataAccessUserInfo>> EnableDataAccessForCompanyWithHttpMessagesAsync(string licenseGuid, string userName, string companyName, string dataAccessToken, bool? userExists, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ExternalDataAccessUserInfo>("GET", "EnableDataAccessForCompany", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "userName", userName }, { "companyName", companyName }, { "dataAccessToken", dataAccessToken }, { "userExists", userExists } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ExternalDataAccessUserInfo>> EnableDataAccessForCompanyWithOptionsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsEnableDataAccess requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ExternalDataAccessUserInfo>("POST", "EnableDataAccessForCompanyWithOptions", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectInfo>> EnsureAutoGroupingForCloudProjectWithHttpMessagesAsync(string licenseGuid, RequestOptionsAutoGroupCloudProject requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectInfo>("POST", "EnsureAutoGroupingForCloudProject", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<System.Collections.Generic.IList<Models.SyncOperation>>> GetActiveSyncOperationsWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<System.Collections.Generic.IList<Models.SyncOperation>>("GET", "GetActiveSyncOperations", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.PagedSearchResultActivityFeedSearchModel>> GetActivityFeedDataForDashboardWithHttpMessagesAsync(Soap.Models.GetActivityFeedReqParam reqPara, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.PagedSearchResultActivityFeedSearchModel>("POST", "GetActivityFeedDataForDashboard", null, null, null, reqPara, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ActivityFeedDetails>> GetActivityFeedDetailsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsActivityFeed requestOptionsActivityFeed, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ActivityFeedDetails>("POST", "GetActivityFeedDetails", "licenseGuid", licenseGuid, null, requestOptionsActivityFeed, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedTokenResponseActivityFeed>> GetActivityFeedPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetActivityFeed requestOptionsGetActivityFeed, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedTokenResponseActivityFeed>("POST", "GetActivityFeedPaged", "licenseGuid", licenseGuid, null, requestOptionsGetActivityFeed, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.PagedSearchResultActivityFeedSearchModel>> GetActivityFeedPaged3WithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetActivityFeed requestOptionsGetActivityFeed, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.PagedSearchResultActivityFeedSearchModel>("POST", "GetActivityFeedPaged3", "licenseGuid", licenseGuid, null, requestOptionsGetActivityFeed, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IDictionary<string, IList<string>>>> GetAdminEmailsForProjectsWithHttpMessagesAsync(string licenseGuid, IList<string> projectGuids, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IDictionary<string, IList<string>>>("POST", "GetAdminEmailsForProjects", "licenseGuid", licenseGuid, null, projectGuids, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.PagedSearchResultBroadcastMessageWithContent>> GetAllBroadcastMessagesPagedWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionPagedAllBroadcastMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.PagedSearchResultBroadcastMessageWithContent>("POST", "GetAllBroadcastMessagesPaged", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetAllCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("GET", "GetAllCloudProperties", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "cloudPropertyAccessToken", cloudPropertyAccessToken }, { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetAllCloudPropertiesForPropertyTypeWithHttpMessagesAsync(string licenseGuid, int propertyType, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("GET", "GetAllCloudPropertiesForPropertyType", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "propertyType", propertyType }, { "cloudPropertyAccessToken", cloudPropertyAccessToken }, { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetAllCloudPropertiesForPropertyTypesWithHttpMessagesAsync(string licenseGuid, IList<int?> forPropertyTypes, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("POST", "GetAllCloudPropertiesForPropertyTypes", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, forPropertyTypes, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudPropertyDuplicateSet>>> GetAllCloudPropertyDuplicateSetsWithHttpMessagesAsync(string licenseGuid, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudPropertyDuplicateSet>>("GET", "GetAllCloudPropertyDuplicateSets", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> GetAllCompanyUsersWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "GetAllCompanyUsers", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.CompanyUsersList>> GetAllCompanyUsersForDashboardWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionGetPagedUsers requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.CompanyUsersList>("POST", "GetAllCompanyUsersForDashboard", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<System.Collections.Generic.IList<Soap.Models.MICSavedTypeInfo>>> GetAllMICSavedTypesWithHttpMessagesAsync(string identificationToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<System.Collections.Generic.IList<Soap.Models.MICSavedTypeInfo>>("GET", "GetAllMICSavedTypes", null, null, new Dictionary<string, object> { { "identificationToken", identificationToken } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<MappingSet>>> GetAllMapsetsWithDetailsWithHistoryWithHttpMessagesAsync(string licenseGuid, bool includeProjectMapping, bool includeFamilyMapping, string workspaceGuid, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<MappingSet>>("GET", "GetAllMapsetsWithDetailsWithHistory", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "includeProjectMapping", includeProjectMapping }, { "includeFamilyMapping", includeFamilyMapping }, { "workspaceGuid", workspaceGuid }, { "includeSharedParameterTransitiveMappings", includeSharedParameterTransitiveMappings } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<MappingSet>>> GetAllMapsetsWithoutDetailsWithHttpMessagesAsync(string licenseGuid, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<MappingSet>>("GET", "GetAllMapsetsWithoutDetails", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<ProjectFeed>>> GetAllProjectGroupsWithHttpMessagesAsync(string companyLicenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<ProjectFeed>>("GET", "GetAllProjectGroups", "companyLicenseGuid", companyLicenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<ProjectFeedInfo>>> GetAllProjectGroups2WithHttpMessagesAsync(string companyLicenseGuid, bool showArchiveProject, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<ProjectFeedInfo>>("GET", "GetAllProjectGroups2", "companyLicenseGuid", companyLicenseGuid, new Dictionary<string, object> { { "showArchiveProject", showArchiveProject } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.ProjectFeedInfo>>> GetAllProjectGroupsForDashboardWithHttpMessagesAsync(string companyLicenseGuid, bool showArchiveProject, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.ProjectFeedInfo>>("GET", "GetAllProjectGroupsForDashboard", "companyLicenseGuid", companyLicenseGuid, new Dictionary<string, object> { { "showArchiveProject", showArchiveProject } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.AuthoredMessage>> GetAuthoredMessageWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetAuthoredMessage requestOptionsGetAuthoredMessage, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.AuthoredMessage>("POST", "GetAuthoredMessage", "licenseGuid", licenseGuid, null, requestOptionsGetAuthoredMessage, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.PagedSearchResultAuthoredMessage>> GetAuthoredMessagesPagedWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionPagedAuthoredMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.PagedSearchResultAuthoredMessage>("POST", "GetAuthoredMessagesPaged", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.BasicCacheData>> GetBasicCacheDataWithHttpMessagesAsync(string licenseGuid, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.BasicCacheData>("GET", "GetBasicCacheData", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "includeSharedParameterTransitiveMappings", includeSharedParameterTransitiveMappings } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<System.Collections.Generic.IList<Soap.Models.BroadcastMessage>>> GetBroadcastMessagesByAuthoredMessageGuidWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetMessages requestOptionsGetMessages, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<System.Collections.Generic.IList<Soap.Models.BroadcastMessage>>("POST", "GetBroadcastMessagesByAuthoredMessageGuid", "licenseGuid", licenseGuid, null, requestOptionsGetMessages, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.LabelCategory>> GetCategoryWithDetailByIdWithHttpMessagesAsync(string licenseGuid, RequestOptionsForGetCategoryWithDetailById requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.LabelCategory>("POST", "GetCategoryWithDetailById", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<ProjectSession>>> GetClosedProjectSessionsWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<ProjectSession>>("POST", "GetClosedProjectSessions", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<CustomPagedSearchResultCloudProperty>> GetCloudFillPatternsPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetFillPatterns requestOptionsGetFillPatterns, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<CustomPagedSearchResultCloudProperty>("POST", "GetCloudFillPatternsPaged", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptionsGetFillPatterns, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<CustomPagedSearchResultCloudProperty>> GetCloudLinePatternPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetLinePatterns requestOptionGetLinePatterns, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<CustomPagedSearchResultCloudProperty>("POST", "GetCloudLinePatternPaged", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptionGetLinePatterns, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedTokenResponseCloudProperty>> GetCloudLineStylesPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetLineStyles requestOptionsGetLineStyles, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedTokenResponseCloudProperty>("POST", "GetCloudLineStylesPaged", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptionsGetLineStyles, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesWithHttpMessagesAsync(string licenseGuid, IList<string> cloudPropertyGuidList, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("POST", "GetCloudProperties", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, cloudPropertyGuidList, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesByNameWithHttpMessagesAsync(string licenseGuid, IList<string> itemNames, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("POST", "GetCloudPropertiesByName", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, itemNames, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesByNameCaseWithHttpMessagesAsync(string licenseGuid, IList<string> itemNames, bool ignoreCase, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("POST", "GetCloudPropertiesByNameCase", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "ignoreCase", ignoreCase }, { "workspaceGuid", workspaceGuid } }, itemNames, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesByNameCase2WithHttpMessagesAsync(string licenseGuid, IList<string> itemNames, int propertyType, bool ignoreCase, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("POST", "GetCloudPropertiesByNameCase2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "propertyType", propertyType }, { "ignoreCase", ignoreCase }, { "workspaceGuid", workspaceGuid } }, itemNames, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesForFillPattenTypeWithHttpMessagesAsync(string licenseGuid, int propertyType, int fillPatternType, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("GET", "GetCloudPropertiesForFillPattenType", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "propertyType", propertyType }, { "fillPatternType", fillPatternType }, { "cloudPropertyAccessToken", cloudPropertyAccessToken }, { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetCloudPropertiesForSystemFamilyKindWithHttpMessagesAsync(string licenseGuid, int propertyType, int systemFamilyKind, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("GET", "GetCloudPropertiesForSystemFamilyKind", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "propertyType", propertyType }, { "systemFamilyKind", systemFamilyKind }, { "cloudPropertyAccessToken", cloudPropertyAccessToken }, { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedTokenResponseCloudPropertyChangesetV2>> GetCloudPropertyChangesetsPagedV2WithHttpMessagesAsync(string licenseGuid, RequestOptionsGetCloudPropertyChangesetData requestOptions, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedTokenResponseCloudPropertyChangesetV2>("POST", "GetCloudPropertyChangesetsPagedV2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<CustomPagedSearchResultCloudPropertyChangesetV2SearchModel>> GetCloudPropertyChangesetsPagedV2FromSearchIndexWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetCloudPropertyChangesetV2Data requestOptions, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<CustomPagedSearchResultCloudPropertyChangesetV2SearchModel>("POST", "GetCloudPropertyChangesetsPagedV2FromSearchIndex", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.CloudProperty>>> GetCloudSharedParametersForMappedLabelCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsForGetCloudSharedParametersForMappedTag requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.CloudProperty>>("POST", "GetCloudSharedParametersForMappedLabelCategory", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedTokenResponseCloudProperty>> GetCloudSharedParametersPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetSharedParameters requestOptionsGetSharedParameters, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedTokenResponseCloudProperty>("POST", "GetCloudSharedParametersPaged", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptionsGetSharedParameters, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedTokenResponseCloudProperty>> GetCloudSystemFamilyTypePagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetSystemFamilyTypes requestOptionGetSystemFamilyTypes, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedTokenResponseCloudProperty>("POST", "GetCloudSystemFamilyTypePaged", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptionGetSystemFamilyTypes, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedTokenResponseCloudProperty>> GetCloudViewFiltersPagedWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetViewFilters requestOptionsGetViewFilters, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedTokenResponseCloudProperty>("POST", "GetCloudViewFiltersPaged", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptionsGetViewFilters, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CompanyWeeklyInfo>>> GetCompaniesForWeeklyReportDataWithHttpMessagesAsync(WeelkyReportOptions weeklyReportOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CompanyWeeklyInfo>>("POST", "GetCompaniesForWeeklyReportData", null, null, null, weeklyReportOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<MasterPostableCommandInfo>>> GetCompanyLevelMasterPostableCommandsWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<MasterPostableCommandInfo>>("GET", "GetCompanyLevelMasterPostableCommands", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<BroadcastMessage>>> GetCompanyOrProjectMessagesWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetMessages requestOptionsGetMessages, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<BroadcastMessage>>("POST", "GetCompanyOrProjectMessages", "licenseGuid", licenseGuid, null, requestOptionsGetMessages, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetConsumedCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("GET", "GetConsumedCloudProperties", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "cloudPropertyGuid", cloudPropertyGuid }, { "cloudPropertyAccessToken", cloudPropertyAccessToken }, { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudProperty>>> GetConsumerCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudProperty>>("GET", "GetConsumerCloudProperties", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "cloudPropertyGuid", cloudPropertyGuid }, { "cloudPropertyAccessToken", cloudPropertyAccessToken }, { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.DESToken>> GetDESTokenWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetDESToken options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.DESToken>("POST", "GetDESToken", "licenseGuid", licenseGuid, null, options, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<MasterPostableCommandInfo>>> GetDefaultMasterPostableCommandsWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<MasterPostableCommandInfo>>("GET", "GetDefaultMasterPostableCommands", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.MasterWarningInfo>>> GetDefaultMasterWarningListWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.MasterWarningInfo>>("GET", "GetDefaultMasterWarningList", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectConfig>> GetDefaultTemplateProjectConfigWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectConfig>("GET", "GetDefaultTemplateProjectConfig", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<WorkspaceTransactionInfo>>> GetDefaultTransactionsWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<WorkspaceTransactionInfo>>("GET", "GetDefaultTransactions", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<ProjectTransaction>>> GetDefaultTransactions2WithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<ProjectTransaction>>("GET", "GetDefaultTransactions2", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> GetFillPatternTypeListHavingCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "GetFillPatternTypeListHavingCloudProperties", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "cloudPropertyAccessToken", cloudPropertyAccessToken }, { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Models.SyncIntent>> GetFirstInQueueWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Models.SyncIntent>("GET", "GetFirstInQueue", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.LabelCategory>>> GetFullLabelSetWithHttpMessagesAsync(string licenseGuid, RequestOptionsForGetFullLabelSet requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.LabelCategory>>("POST", "GetFullLabelSet", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IDDictionaryInfo>> GetIDDictionaryWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IDDictionaryInfo>("GET", "GetIDDictionary", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> GetIsDataAvailableFlagValueWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("GET", "GetIsDataAvailableFlagValue", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> GetLatestGuardianStableVersionInfoWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("GET", "GetLatestGuardianStableVersionInfo", null, null, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.CloudProperty>>> GetLinkableCloudSharedParametersForCategoryWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.CloudProperty>>("GET", "GetLinkableCloudSharedParametersForCategory", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<MappingSet>> GetMapsetWithDetailsWithHistoryWithHttpMessagesAsync(string licenseGuid, int mapsetId, string workspaceGuid, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<MappingSet>("GET", "GetMapsetWithDetailsWithHistory", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "mapsetId", mapsetId }, { "workspaceGuid", workspaceGuid }, { "includeSharedParameterTransitiveMappings", includeSharedParameterTransitiveMappings } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<MasterPostableCommandInfo>>> GetMasterPostableCommandsWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<MasterPostableCommandInfo>>("GET", "GetMasterPostableCommands", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.MasterWarningInfo>>> GetMasterWarningListWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.MasterWarningInfo>>("GET", "GetMasterWarningList", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<ChangesetV2SearchModel>>> GetMatchingChangesetV2HistoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetChangesetData requestOptionsGetChangesetData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<ChangesetV2SearchModel>>("POST", "GetMatchingChangesetV2History", "licenseGuid", licenseGuid, null, requestOptionsGetChangesetData, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CloudPropertyChangesetV2SearchModel>>> GetMatchingCloudChangesetV2HistoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetCloudChangesetData requestOptionsGetCloudChangesetData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CloudPropertyChangesetV2SearchModel>>("POST", "GetMatchingCloudChangesetV2History", "licenseGuid", licenseGuid, null, requestOptionsGetCloudChangesetData, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectInfo>> GetMatchingRegistrationRecordWithHttpMessagesAsync(string licenseGuid, RequestOptionsVerifyDocumentGuid requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectInfo>("POST", "GetMatchingRegistrationRecord", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<MatchingRegistrationResult>> GetMatchingRegistrationRecord2WithHttpMessagesAsync(string licenseGuid, RequestOptionsVerifyDocumentGuid requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<MatchingRegistrationResult>("POST", "GetMatchingRegistrationRecord2", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<MultipleProjectUserActivityOverview>>> GetMultipleProjectsUserAtGlanceWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectUsersAtGlance requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<MultipleProjectUserActivityOverview>>("POST", "GetMultipleProjectsUserAtGlance", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<MultipleProjectUserLastUsedVersion>>> GetMultipleProjectsUserLastUsedVersionsInfoWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectUsersLastUsedVersionInfo requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<MultipleProjectUserLastUsedVersion>>("POST", "GetMultipleProjectsUserLastUsedVersionsInfo", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> GetProjectAdminEmailsWithHttpMessagesAsync(string licenseGuid, string projectCookieGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "GetProjectAdminEmails", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookieGuid", projectCookieGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedTokenResponseChangesetV2SearchModel>> GetProjectAnalyticsV2PagedWithHttpMessagesAsync(string licenseGuid, string projectGuid, RequestOptionsGetProjectAnalytics requestOptionsGetProjectAnalytics, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedTokenResponseChangesetV2SearchModel>("POST", "GetProjectAnalyticsV2Paged", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid } }, requestOptionsGetProjectAnalytics, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ChangesetV2>> GetProjectChangesetWithHttpMessagesAsync(string licenseGuid, RequestOptionsChangesetById options, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ChangesetV2>("POST", "GetProjectChangeset", "licenseGuid", licenseGuid, null, options, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectConfig>> GetProjectConfigsWithHttpMessagesAsync(string licenseGuid, string projectConfigGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectConfig>("GET", "GetProjectConfigs", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectConfigGuid", projectConfigGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectConfig>> GetProjectConfigs2WithHttpMessagesAsync(string licenseGuid, string projectConfigGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectConfig>("GET", "GetProjectConfigs2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectConfigGuid", projectConfigGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> GetProjectCookiesForProjectAdminWithHttpMessagesAsync(string licenseGuid, string projectAdminEmail, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "GetProjectCookiesForProjectAdmin", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectAdminEmail", projectAdminEmail } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectInfo>> GetProjectInfoByCookieWithHttpMessagesAsync(string licenseGuid, string projectCookie, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectInfo>("GET", "GetProjectInfoByCookie", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookie", projectCookie } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> GetProjectRecordsWithHttpMessagesAsync(string licenseGuid, bool includeFamilies, bool includeProject, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.ProjectInfo>>("GET", "GetProjectRecords", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "includeFamilies", includeFamilies }, { "includeProject", includeProject }, { "includeSharedParameterTransitiveMappings", includeSharedParameterTransitiveMappings } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedTokenResponseSkipTakeProjectInfo>> GetProjectRecordsPagedWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetProjectRecords requestOptionsGetProejctRecords, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedTokenResponseSkipTakeProjectInfo>("POST", "GetProjectRecordsPaged", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptionsGetProejctRecords, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.CustomPagedProjectsSearchResultProjectInfo>> GetProjectRecordsPagedFromSearchIndexWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetProjectRecords requestOptionsGetProejctRecords, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.CustomPagedProjectsSearchResultProjectInfo>("POST", "GetProjectRecordsPagedFromSearchIndex", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptionsGetProejctRecords, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<ProjectSession>>> GetProjectSessionsWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<ProjectSession>>("POST", "GetProjectSessions", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectSettings>> GetProjectSettingsWithHttpMessagesAsync(string licenseGuid, string projectCookieGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectSettings>("GET", "GetProjectSettings", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookieGuid", projectCookieGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectSettings>> GetProjectSettings2WithHttpMessagesAsync(string licenseGuid, string projectCookieGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectSettings>("GET", "GetProjectSettings2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookieGuid", projectCookieGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Models.ProjectSyncStateSnapshot>> GetProjectSyncStateWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Models.ProjectSyncStateSnapshot>("GET", "GetProjectSyncState", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Models.ProjectSyncStateSnapshot>> GetProjectSyncStateRateLimitedWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectSyncState requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Models.ProjectSyncStateSnapshot>("POST", "GetProjectSyncStateRateLimited", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<ActivityFeed>>> GetProjectTimeToSyncWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<ActivityFeed>>("POST", "GetProjectTimeToSync", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUserAtGlanceCommandsWithHttpMessagesAsync(string licenseGuid, RequestOptionUserAtGlanceV2 requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectUserActivityOverview>("POST", "GetProjectUserAtGlanceCommands", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUserAtGlancePropertiesWithHttpMessagesAsync(string licenseGuid, RequestOptionUserAtGlanceV2 requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectUserActivityOverview>("POST", "GetProjectUserAtGlanceProperties", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUserAtGlanceRevitWarningsWithHttpMessagesAsync(string licenseGuid, RequestOptionUserAtGlanceV2 requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectUserActivityOverview>("POST", "GetProjectUserAtGlanceRevitWarnings", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUsersAtGlanceWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectUsersAtGlance requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectUserActivityOverview>("POST", "GetProjectUsersAtGlance", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUsersAtGlanceSessionDetailsWithHttpMessagesAsync(string licenseGuid, RequestOptionUserAtGlanceUserBasedData requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectUserActivityOverview>("POST", "GetProjectUsersAtGlanceSessionDetails", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectUserActivityOverview>> GetProjectUsersAtGlanceUserListWithHttpMessagesAsync(string licenseGuid, RequestOptionUserAtGlanceV2 requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectUserActivityOverview>("POST", "GetProjectUsersAtGlanceUserList", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectUserLastUsedVersion>> GetProjectUsersLastUsedVersionInfoWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectUsersLastUsedVersionInfo requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectUserLastUsedVersion>("POST", "GetProjectUsersLastUsedVersionInfo", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<ActivityFeed>>> GetProjectWarningsWithHttpMessagesAsync(string licenseGuid, RequestOptionProjectRelatedDetails requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<ActivityFeed>>("POST", "GetProjectWarnings", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedSearchResultProjectFeedInfo>> GetProjectsFeedPagedWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedSearchResultProjectFeedInfo>("POST", "GetProjectsFeedPaged", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedSearchResultProjectFeedInfo>> GetProjectsFeedPaged2WithHttpMessagesAsync(string companyLicenseGuid, RequestOptionGetPagedProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedSearchResultProjectFeedInfo>("POST", "GetProjectsFeedPaged2", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.PagedSearchResultProjectFeedInfo>> GetProjectsFeedPaged2ForDashboardWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionGetPagedProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.PagedSearchResultProjectFeedInfo>("POST", "GetProjectsFeedPaged2ForDashboard", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<PagedSearchResultProjectFeedInfo>> GetProjectsFeedPaged3WithHttpMessagesAsync(string companyLicenseGuid, RequestOptionProjectFeedPagedWithCustomTab requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<PagedSearchResultProjectFeedInfo>("POST", "GetProjectsFeedPaged3", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> GetPropertyTypeListHavingCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "GetPropertyTypeListHavingCloudProperties", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "cloudPropertyAccessToken", cloudPropertyAccessToken }, { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<DateTime?>> GetServerUTCTimeWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<DateTime?>("GET", "GetServerUTCTime", null, null, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> GetSharedParameterDataTypeListHavingCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "GetSharedParameterDataTypeListHavingCloudProperties", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "cloudPropertyAccessToken", cloudPropertyAccessToken }, { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<System.Collections.Generic.IList<Soap.Models.SyncOperation>>> GetStaleSyncOperationEntriesWithHttpMessagesAsync(string dataToken, string companyLicenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<System.Collections.Generic.IList<Soap.Models.SyncOperation>>("GET", "GetStaleSyncOperationEntries", "companyLicenseGuid", companyLicenseGuid, new Dictionary<string, object> { { "dataToken", dataToken } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<SyncedCloudPropertyState>> GetSyncCloudPropertiesWithHttpMessagesAsync(string licenseGuid, IList<string> cloudPropertyGuidList, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<SyncedCloudPropertyState>("POST", "GetSyncCloudProperties", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, cloudPropertyGuidList, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Models.SyncIntent>> GetSyncIntentWithHttpMessagesAsync(string licenseGuid, SyncIntentIdentity identity, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Models.SyncIntent>("POST", "GetSyncIntent", "licenseGuid", licenseGuid, null, identity, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<SyncIntent>>> GetSyncIntentsFromCosmosWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<SyncIntent>>("GET", "GetSyncIntentsFromCosmos", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<SyncOperation>>> GetSyncOperationsFromCosmosWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<SyncOperation>>("GET", "GetSyncOperationsFromCosmos", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<ProjectSyncStateSnapshot>>> GetSyncStateSnapshotWithHttpMessagesAsync(string dataToken, string companyLicenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<ProjectSyncStateSnapshot>>("GET", "GetSyncStateSnapshot", "companyLicenseGuid", companyLicenseGuid, new Dictionary<string, object> { { "dataToken", dataToken } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<string>>> GetSystemFamilyKindListHavingCloudPropertiesWithHttpMessagesAsync(string licenseGuid, string cloudPropertyAccessToken, string workspaceGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<string>>("GET", "GetSystemFamilyKindListHavingCloudProperties", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "cloudPropertyAccessToken", cloudPropertyAccessToken }, { "workspaceGuid", workspaceGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Tag>> GetTagDetailByIdAsyncWithHttpMessagesAsync(string licenseGuid, int id, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Tag>("GET", "GetTagDetailByIdAsync", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "id", id } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<RevitActiveUser>>> GetTotalActiveUsersInRevitWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<RevitActiveUser>>("GET", "GetTotalActiveUsersInRevit", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<long?>> GetTotalNumberOfRecordsForProjectFeedWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionProjectFeedPagedWithCustomTab requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<long?>("POST", "GetTotalNumberOfRecordsForProjectFeed", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> GetUnreadBroadcastMessagesCountWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionGetUnreadMessageCount requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "GetUnreadBroadcastMessagesCount", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectConfig>> GetUpdatedProjectConfigWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsGetProjectConfig requestOptionsGetProjectConfig, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectConfig>("POST", "GetUpdatedProjectConfig", "licenseGuid", licenseGuid, null, requestOptionsGetProjectConfig, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.UserErrorTypeDetail>> GetUserErrorTypeDetailWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsLogUserErrorInfo requestOptionsLogUserErrorInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.UserErrorTypeDetail>("POST", "GetUserErrorTypeDetail", "licenseGuid", licenseGuid, null, requestOptionsLogUserErrorInfo, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<CustomPagedUserSettingSearchResultUserCmdOverrideInfo>> GetUsersCommandOverridesPagedFromSearchIndexWithHttpMessagesAsync(string licenseGuid, RequestOptionsGetUserCommandOverrides requestOptionsForUserOverrides, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<CustomPagedUserSettingSearchResultUserCmdOverrideInfo>("POST", "GetUsersCommandOverridesPagedFromSearchIndex", "licenseGuid", licenseGuid, null, requestOptionsForUserOverrides, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectUsersAverageSyncInfo>> GetUsersSyncAverageTimeWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionProjectUsersAverageSyncTimeInfo requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectUsersAverageSyncInfo>("POST", "GetUsersSyncAverageTime", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<WeeklyReportData>> GetWeeklyActivityReportForCompanyWithHttpMessagesAsync(CompanyWeeklyInfo companyInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<WeeklyReportData>("POST", "GetWeeklyActivityReportForCompany", null, null, null, companyInfo, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<WeeklyReportData>> GetWeeklyActivityReportForProjectAdminWithHttpMessagesAsync(string projectAdminEmail, CompanyWeeklyInfo companyInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<WeeklyReportData>("POST", "GetWeeklyActivityReportForProjectAdmin", null, null, new Dictionary<string, object> { { "projectAdminEmail", projectAdminEmail } }, companyInfo, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> GetWorkspaceGuidForProjectCookieWithHttpMessagesAsync(string licenseGuid, string projectCookie, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("GET", "GetWorkspaceGuidForProjectCookie", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookie", projectCookie } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<WorkspaceInfo>> GetWorkspaceInfoWithHttpMessagesAsync(string licenseGuid, string workspaceGuid, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<WorkspaceInfo>("GET", "GetWorkspaceInfo", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid }, { "includeSharedParameterTransitiveMappings", includeSharedParameterTransitiveMappings } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<WorkspaceInfo>> GetWorkspaceInfo2WithHttpMessagesAsync(string licenseGuid, string workspaceGuid, bool? includeSharedParameterTransitiveMappings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<WorkspaceInfo>("GET", "GetWorkspaceInfo2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid }, { "includeSharedParameterTransitiveMappings", includeSharedParameterTransitiveMappings } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> IncludeNullValueOrNotForGivenLinkedCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionForIncludeNullValueOrNotForCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "IncludeNullValueOrNotForGivenLinkedCategory", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<System.DateTime?>> InitiateHealthCheckWithHttpMessagesAsync(string licenseGuid, Soap.Models.HealthCheckTrail trail, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<System.DateTime?>("POST", "InitiateHealthCheck", "licenseGuid", licenseGuid, null, trail, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> IsAvailableWithHttpMessagesAsync(Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("GET", "IsAvailable", null, null, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> IsMappingConfigInUseByProjectsWithHttpMessagesAsync(string licenseGuid, IList<int?> mappingConfigIdList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "IsMappingConfigInUseByProjects", "licenseGuid", licenseGuid, null, mappingConfigIdList, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> IsProjectConfigInUseByProjectsWithHttpMessagesAsync(string licenseGuid, IList<string> projectConfigGuidList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "IsProjectConfigInUseByProjects", "licenseGuid", licenseGuid, null, projectConfigGuidList, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> LinkCategoryAsyncWithHttpMessagesAsync(string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "LinkCategoryAsync", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> LogDiagnosticsForErrorOnSyncButtonClickWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForErrorOnSyncButtonClick requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "LogDiagnosticsForErrorOnSyncButtonClick", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> LogDiagnosticsForErrorWhileSyncingWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForErrorWhileSyncing requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "LogDiagnosticsForErrorWhileSyncing", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> LogDiagnosticsForSyncingWithRevitWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionLogDiagnosticsForSyncingWithRevit requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "LogDiagnosticsForSyncingWithRevit", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> LogEndOfProjectSessionWithHttpMessagesAsync(string licenseGuid, RequestOptionsEndProjectSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "LogEndOfProjectSession", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> LogEndOfRevitAndUserSessionWithHttpMessagesAsync(string licenseGuid, RequestOptionsEndRevitAndUserSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "LogEndOfRevitAndUserSession", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> LogNewProjectSessionWithHttpMessagesAsync(string licenseGuid, RequestOptionsLogProjectSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("POST", "LogNewProjectSession", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectSession>> LogNewProjectSession2WithHttpMessagesAsync(string licenseGuid, RequestOptionsLogProjectSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectSession>("POST", "LogNewProjectSession2", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> LogNewRevitSessionWithHttpMessagesAsync(string licenseGuid, RequestOptionsLogRevitSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("POST", "LogNewRevitSession", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> LogNewUserSessionWithHttpMessagesAsync(string licenseGuid, RequestOptionsLogUserSession requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("POST", "LogNewUserSession", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> LogProjectSessionAndProjectInfoNullWithHttpMessagesAsync(string licenseGuid, RequestOptionsProjectSessionAndProjectInfoNull requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "LogProjectSessionAndProjectInfoNull", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> LogProjectSessionIdNullForIntentWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsProjectSessionIdNullForIntent requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "LogProjectSessionIdNullForIntent", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> LogSingleSyncStatWithHttpMessagesAsync(string licenseGuid, RequestOptionLogSyncStat requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "LogSingleSyncStat", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectSyncStat>> LogSingleSyncStat2WithHttpMessagesAsync(string licenseGuid, RequestOptionLogSyncStat requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectSyncStat>("POST", "LogSingleSyncStat2", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> LogUserErrorWithHttpMessagesAsync(string licenseGuid, string projectCookie, UserError userError, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "LogUserError", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookie", projectCookie } }, userError, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> LogUserError2WithHttpMessagesAsync(string licenseGuid, string projectCookie, RequestOptionsLogUserErrorInfo requetOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "LogUserError2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookie", projectCookie } }, requetOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> LogUserEvent2WithHttpMessagesAsync(string licenseGuid, string projectGuid, RequestOptionsLogUserEvent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "LogUserEvent2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> LogUserEvent3WithHttpMessagesAsync(string licenseGuid, string projectGuid, RequestOptionsLogUserEventWithAdditionalInfo requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "LogUserEvent3", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> MarkChangesetsAsSynched2WithHttpMessagesAsync(string licenseGuid, string entityProjectGuid, RequestOptionsMarkChangesetsAsSynched requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "MarkChangesetsAsSynched2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "entityProjectGuid", entityProjectGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.UserBroadcastMessageDetail>> MessageSeenByUserWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionSeenMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.UserBroadcastMessageDetail>("POST", "MessageSeenByUser", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> MoveLabelToAnotherCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsForMoveLabelToAnotherCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "MoveLabelToAnotherCategory", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> MoveLabelsToAnotherCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsForMoveLabelsToAnotherCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "MoveLabelsToAnotherCategory", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CustomTabSettings>>> NewCustomTabsSettingsWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionCustomTabSetting requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CustomTabSettings>>("POST", "NewCustomTabsSettings", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> PauseOrStartGivenLinkedCategorySyncWithHttpMessagesAsync(string licenseGuid, RequestOptionForSyncStatusOfCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "PauseOrStartGivenLinkedCategorySync", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> PickNextIntentOnScheduledTimeWithHttpMessagesAsync(string licenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("GET", "PickNextIntentOnScheduledTime", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectGuid", projectGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> PickNextIntentOnScheduledTime2WithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncIntentWrapper syncIntentWrapper, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "PickNextIntentOnScheduledTime2", "licenseGuid", licenseGuid, null, syncIntentWrapper, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> PreApprovalAcceptedWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionSyncIntentApproval requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "PreApprovalAccepted", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> PreApprovalAccepted2WithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionSyncIntentApproval requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "PreApprovalAccepted2", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<CloudPropertyChangeResultV2>> ProcessCloudPropertyChangesV2WithHttpMessagesAsync(string licenseGuid, string userName, CloudPropertyChangeDataV2 cloudPropertyChangeData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<CloudPropertyChangeResultV2>("POST", "ProcessCloudPropertyChangesV2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "userName", userName } }, cloudPropertyChangeData, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<CloudPropertyChangeResultV2>> ProcessCloudPropertyChangesV3WithHttpMessagesAsync(string licenseGuid, RequestOptionCloudPropertyChangeData requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<CloudPropertyChangeResultV2>("POST", "ProcessCloudPropertyChangesV3", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> PropagateProjectConfigSettingsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsPropagateProjectConfigSettings requestOptionsPropagateProjectConfigSettings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "PropagateProjectConfigSettings", "licenseGuid", licenseGuid, null, requestOptionsPropagateProjectConfigSettings, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.AddOrUpdatedProjectConfigsDetail>>> PropagateProjectConfigSettings2WithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsPropagateProjectConfigSettings requestOptionsPropagateProjectConfigSettings, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.AddOrUpdatedProjectConfigsDetail>>("POST", "PropagateProjectConfigSettings2", "licenseGuid", licenseGuid, null, requestOptionsPropagateProjectConfigSettings, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> PushChangeInfoV2WithHttpMessagesAsync(string licenseGuid, IList<ChangesetV2> changesetList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "PushChangeInfoV2", "licenseGuid", licenseGuid, null, changesetList, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> PushIDDictionaryWithHttpMessagesAsync(string licenseGuid, RequestIdDictionaryData requestIdDictionaryData, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "PushIDDictionary", "licenseGuid", licenseGuid, null, requestIdDictionaryData, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> RecordHeartbeatWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsRecordHeartbeat requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("POST", "RecordHeartbeat", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> RefreshCompanyInfoWithHttpMessagesAsync(string licenseGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("GET", "RefreshCompanyInfo", "licenseGuid", licenseGuid, null, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> RegenerateInMemoryStateWithHttpMessagesAsync(string dataToken, string companyLicenseGuid, string projectGuid, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("GET", "RegenerateInMemoryState", "companyLicenseGuid", companyLicenseGuid, new Dictionary<string, object> { { "dataToken", dataToken }, { "projectGuid", projectGuid } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> RegeneratePersistentCacheFromCosmosWithHttpMessagesAsync(string stcMaintenanceToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("GET", "RegeneratePersistentCacheFromCosmos", null, null, new Dictionary<string, object> { { "stcMaintenanceToken", stcMaintenanceToken } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> RegeneratePersistentCacheFromCosmosWithTriggersWithHttpMessagesAsync(string stcMaintenanceToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("GET", "RegeneratePersistentCacheFromCosmosWithTriggers", null, null, new Dictionary<string, object> { { "stcMaintenanceToken", stcMaintenanceToken } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Models.SyncIntent>> RegisterIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Models.SyncIntent>("POST", "RegisterIntent", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectInfo>> RegisterNewDocument2WithHttpMessagesAsync(string licenseGuid, string newProjectCookie, RequestOptionsRegisterNewDocument requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectInfo>("POST", "RegisterNewDocument2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "newProjectCookie", newProjectCookie } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectInfo>> RegisterNewDocument3WithHttpMessagesAsync(string licenseGuid, string newProjectCookie, bool explicitRegistration, RequestOptionsRegisterNewDocument requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectInfo>("POST", "RegisterNewDocument3", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "newProjectCookie", newProjectCookie }, { "explicitRegistration", explicitRegistration } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectInfo>> RegisterNewDocument4WithHttpMessagesAsync(string licenseGuid, string newProjectCookie, RequestOptionsRegisterNewDocumentV2 requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectInfo>("POST", "RegisterNewDocument4", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "newProjectCookie", newProjectCookie } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> RelayHealthStatusWithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncIntent syncIntent, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "RelayHealthStatus", "licenseGuid", licenseGuid, null, syncIntent, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> RemoveBlobWithHttpMessagesAsync(string licenseGuid, string blobName, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("GET", "RemoveBlob", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "blobName", blobName } }, null, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> RemoveCompanyLogoWithHttpMessagesAsync(string licenseGuid, bool originalFile, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("GET", "RemoveCompanyLogo", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "originalFile", originalFile } }, null, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> RemoveProjectsFromGroupWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("POST", "RemoveProjectsFromGroup", "companyLicenseGuid", companyLicenseGuid, null, requestOption, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> RemoveProjectsFromGroup2WithHttpMessagesAsync(string companyLicenseGuid, RequestOptionRemoveProjectsFromGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("POST", "RemoveProjectsFromGroup2", "companyLicenseGuid", companyLicenseGuid, null, requestOption, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> RemoveStaleSyncOperationWithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncOperationIdentity identity, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "RemoveStaleSyncOperation", "licenseGuid", licenseGuid, null, identity, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> RemoveSyncIntentForInactiveProjectSessionWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "RemoveSyncIntentForInactiveProjectSession", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> RemoveSyncOperationForInactiveProjectSessionWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionsSyncOperation requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "RemoveSyncOperationForInactiveProjectSession", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectFeedInfo>> RenameProjectGroupWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectFeedInfo>("POST", "RenameProjectGroup", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ProjectFeedInfo>> RenameProjectGroup2WithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionCreateNewProjectGroup requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ProjectFeedInfo>("POST", "RenameProjectGroup2", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> ReschedulePreApprovedIntentWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "ReschedulePreApprovedIntent", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> ReschedulePreApprovedIntentOnServerTimeoutWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionsSyncIntent requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "ReschedulePreApprovedIntentOnServerTimeout", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> RescheduleSyncIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsRescheduleSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "RescheduleSyncIntent", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> RescheduleSyncIntentNowWithHttpMessagesAsync(string licenseGuid, RequestOptionsRescheduleSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "RescheduleSyncIntentNow", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ExternalDataAccessUserInfo>> ResetDataAccessPasswordForCompanyWithHttpMessagesAsync(string licenseGuid, string userName, Soap.Models.ExternalDataAccessUserInfo externalDataAccessUserInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ExternalDataAccessUserInfo>("POST", "ResetDataAccessPasswordForCompany", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "userName", userName } }, externalDataAccessUserInfo, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> ResetWarningModeToMonitorToAllExistingProjectConfigsWithHttpMessagesAsync(string dataAccessToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("GET", "ResetWarningModeToMonitorToAllExistingProjectConfigs", null, null, new Dictionary<string, object> { { "dataAccessToken", dataAccessToken } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<string>> ResetWarningModeToMonitorToAllExistingProjectSettingsWithHttpMessagesAsync(string dataAccessToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<string>("GET", "ResetWarningModeToMonitorToAllExistingProjectSettings", null, null, new Dictionary<string, object> { { "dataAccessToken", dataAccessToken } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.SaveMasterPostableCommandsSummary>> SaveMasterPostableCommandsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsMasterPostableCommands requestOptionsMasterPostableCommands, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.SaveMasterPostableCommandsSummary>("POST", "SaveMasterPostableCommands", "licenseGuid", licenseGuid, null, requestOptionsMasterPostableCommands, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.SaveProjectGroupsResponse>> SaveProjectGroupsWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionSaveProjectGroups requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.SaveProjectGroupsResponse>("POST", "SaveProjectGroups", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> SendBroadcastMessageWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionSendBroadcastMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "SendBroadcastMessage", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> SendEmailForRTFReferenceAndMessageRTFNullWithHttpMessagesAsync(string licenseGuid, RequestOptionsRTFReferenceAndMessageRTFNull requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "SendEmailForRTFReferenceAndMessageRTFNull", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> SendEmailsAddOrRemovalOfBackendlessAdminsWithHttpMessagesAsync(string licenseGuid, RequestOptionsEmailToAdmins requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "SendEmailsAddOrRemovalOfBackendlessAdmins", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> SendEmailsAddOrRemovalOfProjectAdminsWithHttpMessagesAsync(string licenseGuid, RequestOptionsEmailToAdmins requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "SendEmailsAddOrRemovalOfProjectAdmins", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ResponseMFA>> SendVerificationEmailWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsMFAEmail requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ResponseMFA>("POST", "SendVerificationEmail", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> SetSyncIntentApprovalWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "SetSyncIntentApproval", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> SetSyncIntentPreApprovalWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionSyncIntentPreApproval requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "SetSyncIntentPreApproval", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> SetupTriggersAfterStartupWithHttpMessagesAsync(string token, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("GET", "SetupTriggersAfterStartup", null, null, new Dictionary<string, object> { { "token", token } }, null, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> SyncOperationAliveWithHttpMessagesAsync(string licenseGuid, Soap.Models.SyncOperationIdentity identity, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "SyncOperationAlive", "licenseGuid", licenseGuid, null, identity, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> TogglePauseMaintenanceWithHttpMessagesAsync(string dataAccessToken, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("GET", "TogglePauseMaintenance", null, null, new Dictionary<string, object> { { "dataAccessToken", dataAccessToken } }, null, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UnlinkCategoryWithHttpMessagesAsync(string licenseGuid, RequestOptionsForAddNewLabelCategory requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UnlinkCategory", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UpdateArchiveFlagByProjectCookieWithHttpMessagesAsync(string licenseGuid, bool setAsArchived, string userName, IList<string> projectCookieList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.ProjectInfo>>("POST", "UpdateArchiveFlagByProjectCookie", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "setAsArchived", setAsArchived }, { "userName", userName } }, projectCookieList, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UpdateArchiveFlagByProjectCookieV2WithHttpMessagesAsync(string licenseGuid, bool setAsArchived, Soap.Models.RequestOptionUserNameAndProjectCookies requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.ProjectInfo>>("POST", "UpdateArchiveFlagByProjectCookieV2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "setAsArchived", setAsArchived } }, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateCategoryColorWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelCategoryColor requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateCategoryColor", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateCategoryDescriptionWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelCategoryDescription requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateCategoryDescription", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateCategoryNameWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelCategoryName requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateCategoryName", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateCompanyConfig2WithHttpMessagesAsync(string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateCompanyConfig2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<UpdateCompanySummary>> UpdateCompanyConfig3WithHttpMessagesAsync(string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<UpdateCompanySummary>("POST", "UpdateCompanyConfig3", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<UpdateCompanySummary>> UpdateCompanyConfig4WithHttpMessagesAsync(string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<UpdateCompanySummary>("POST", "UpdateCompanyConfig4", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<UpdateCompanySummary>> UpdateCompanyConfig5WithHttpMessagesAsync(string licenseGuid, string workspaceGuid, RequestOptionsUpdateCompanyConfig requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<UpdateCompanySummary>("POST", "UpdateCompanyConfig5", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "workspaceGuid", workspaceGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<CustomTabSettings>>> UpdateCustomTabsSettingsWithHttpMessagesAsync(string companyLicenseGuid, RequestOptionCustomTabSetting requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<CustomTabSettings>>("POST", "UpdateCustomTabsSettings", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> UpdateIntentsPriorityWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "UpdateIntentsPriority", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> UpdateIsUserSignedOutWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "UpdateIsUserSignedOut", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateLabelColorWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelColor requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateLabelColor", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateLabelDescriptionWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelDescription requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateLabelDescription", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateLabelNameWithHttpMessagesAsync(string licenseGuid, RequestOptionsForLabelName requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateLabelName", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateLastSavedInfo3WithHttpMessagesAsync(string licenseGuid, string projectCookie, RequestOptionsUpdateLastSavedInfo requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateLastSavedInfo3", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookie", projectCookie } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UpdateMapsetByProjectCookieWithHttpMessagesAsync(string licenseGuid, int mapsetId, string userName, IList<string> projectCookieList, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.ProjectInfo>>("POST", "UpdateMapsetByProjectCookie", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "mapsetId", mapsetId }, { "userName", userName } }, projectCookieList, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UpdateMapsetByProjectCookieV2WithHttpMessagesAsync(string licenseGuid, int mapsetId, Soap.Models.RequestOptionUserNameAndProjectCookies requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.ProjectInfo>>("POST", "UpdateMapsetByProjectCookieV2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "mapsetId", mapsetId } }, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> UpdateMessageWithHttpMessagesAsync(string companyLicenseGuid, Soap.Models.RequestOptionUpdateMessage requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "UpdateMessage", "companyLicenseGuid", companyLicenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.ProjectInfo>>> UpdateProjectConfigByProjectCookieWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionUpdateProjectConfigForProjectCookies requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.ProjectInfo>>("POST", "UpdateProjectConfigByProjectCookie", "licenseGuid", licenseGuid, null, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateProjectConfigsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateProjectConfigs", "licenseGuid", licenseGuid, null, requestOptionsUpdateProjectConfigs, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateProjectConfigs2WithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateProjectConfigs2", "licenseGuid", licenseGuid, null, requestOptionsUpdateProjectConfigs, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<IList<Soap.Models.AddOrUpdatedProjectConfigsDetail>>> UpdateProjectConfigs3WithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<IList<Soap.Models.AddOrUpdatedProjectConfigsDetail>>("POST", "UpdateProjectConfigs3", "licenseGuid", licenseGuid, null, requestOptionsUpdateProjectConfigs, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<ProjectFeedInfo>> UpdateProjectRegistrationSettingsWithHttpMessagesAsync(string licenseGuid, string projectCookie, RequestOptionRegistrationSetting requestOption, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<ProjectFeedInfo>("POST", "UpdateProjectRegistrationSettings", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookie", projectCookie } }, requestOption, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateProjectWarningsWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsUpdateProjectWarnings requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateProjectWarnings", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> UpdateSyncIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "UpdateSyncIntent", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<int?>> UpdateWorkspaceSettingsWithHttpMessagesAsync(string licenseGuid, WorkspaceInfo workspaceInfo, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<int?>("POST", "UpdateWorkspaceSettings", "licenseGuid", licenseGuid, null, workspaceInfo, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> UploadBlobWithHttpMessagesAsync(string licenseGuid, string blobName, string fileContent, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("GET", "UploadBlob", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "blobName", blobName }, { "fileContent", fileContent } }, null, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> UploadCompanyLogoFromByteArrayWithHttpMessagesAsync(string licenseGuid, bool ifOriginalLogoElseResizedLogo, string fileContent, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("GET", "UploadCompanyLogoFromByteArray", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "ifOriginalLogoElseResizedLogo", ifOriginalLogoElseResizedLogo }, { "fileContent", fileContent } }, null, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> UseOTPIfValidWithHttpMessagesAsync(string licenseGuid, Soap.Models.RequestOptionsUseOTP requestOptionsUseOTP, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "UseOTPIfValid", "licenseGuid", licenseGuid, null, requestOptionsUseOTP, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> UserCancelledIntentWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncIntent requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("POST", "UserCancelledIntent", "licenseGuid", licenseGuid, null, requestOptions, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<bool?>> UserSyncBlockedOrUnblockedWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<bool?>("POST", "UserSyncBlockedOrUnblocked", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse> UserSyncCompletedWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<object>("POST", "UserSyncCompleted", "licenseGuid", licenseGuid, null, requestOptions, false, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Models.SyncOperation>> UserSyncCompleted2WithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Models.SyncOperation>("POST", "UserSyncCompleted2", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Models.SyncOperation>> UserSyncStartedWithHttpMessagesAsync(string licenseGuid, RequestOptionsSyncOperation requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Models.SyncOperation>("POST", "UserSyncStarted", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<DocumentGuidVerificationResult>> VerifyDocumentGuid2WithHttpMessagesAsync(string licenseGuid, string projectCookie, string workspaceGuid, RequestOptionsVerifyDocumentGuid requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<DocumentGuidVerificationResult>("POST", "VerifyDocumentGuid2", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookie", projectCookie }, { "workspaceGuid", workspaceGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<DocumentGuidVerificationResult>> VerifyDocumentGuid3WithHttpMessagesAsync(string licenseGuid, string projectCookie, string workspaceGuid, RequestOptionsVerifyDocumentGuid requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<DocumentGuidVerificationResult>("POST", "VerifyDocumentGuid3", "licenseGuid", licenseGuid, new Dictionary<string, object> { { "projectCookie", projectCookie }, { "workspaceGuid", workspaceGuid } }, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }

        public async Task<HttpOperationResponse<Soap.Models.ResponseMFA>> VerifyEmailCodeWithHttpMessagesAsync(string licenseGuid, RequestOptionsMFAEmail requestOptions, Dictionary<string, List<string>> customHeaders = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            return await SendOperationAsync<Soap.Models.ResponseMFA>("POST", "VerifyEmailCode", "licenseGuid", licenseGuid, null, requestOptions, true, customHeaders, cancellationToken).ConfigureAwait(false);
        }
    }
}
