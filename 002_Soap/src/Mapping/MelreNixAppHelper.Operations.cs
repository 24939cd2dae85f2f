using Soap.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    /// <summary>
    /// Calls of project central, labels, messages and the session logs: each builds the request for
    /// the company of the signed-in user and forwards it to the client.
    /// </summary>
    public partial class MelreNixAppHelper
    {
        public static string GetSoapBaseURL() => MELRENIX_BASE_URL;

        public static string GetSoapBaseHost() => MELRENIX_HOST;

        private Task<DESToken> RenewDESTokenAsync()
        {
            DESTokenTask = getDESTokenAsync();
            return DESTokenTask;
        }

        public Task<DateTime?> GetServerUTCTimeAsync() => Instance.ApiClient.GetServerUTCTimeAsync();

        public string GetLastestGuardianInfo() => Instance.ApiClient.GetLatestGuardianStableVersionInfoAsync().ConfigureAwait(false).GetAwaiter().GetResult();

        public int? PushChangeInfo(IList<ChangesetV2> changesetList) => Instance.ApiClient.PushChangeInfoV2Async(CompanyId, changesetList).ConfigureAwait(false).GetAwaiter().GetResult();

        public Task<bool?> RefreshCompanyInfoAsync() => Instance.ApiClient.RefreshCompanyInfoAsync(CompanyId);

        public Task<IList<MasterWarningInfo>> GetMasterWarningsInfos() => Instance.ApiClient.GetMasterWarningListAsync(CompanyId);

        public Task<IList<RevitActiveUser>> FetchRevitActiveUsersAsync() => Instance.ApiClient.GetTotalActiveUsersInRevitAsync(CompanyId);

        public Task<int?> CleanupProjectRecordAsync(int projectId) => Instance.ApiClient.CleanupProjectRecordAsync(CompanyId, projectId);

        public Task<bool?> UpdateIsUserSignedOutAsync(SyncIntent syncIntent) =>
            Instance.ApiClient.UpdateIsUserSignedOutAsync(CompanyId, new RequestOptionsSyncIntent { SyncIntent = syncIntent });

        public Task<int?> LogProjectSessionAndProjectInfoNullAsync(RequestOptionsProjectSessionAndProjectInfoNull requestOptions) =>
            Instance.ApiClient.LogProjectSessionAndProjectInfoNullAsync(CompanyId, requestOptions);

        public Task<int?> LogDiagnosticsForErrorOnSyncButtonClickAsync(RequestOptionLogDiagnosticsForErrorOnSyncButtonClick requestOption) =>
            Instance.ApiClient.LogDiagnosticsForErrorOnSyncButtonClickAsync(CompanyId, requestOption);

        #region Sign-in (the company is the one being signed in to)

        public Task<ResponseMFA> SendVerificationEmailAsync(string companyGuid, string email) =>
            Instance.ApiClient.SendVerificationEmailAsync(companyGuid, new RequestOptionsMFAEmail { Email = email });

        public Task<ResponseMFA> VerifyEmailCodeAsync(string companyGuid, string email, string code) =>
            Instance.ApiClient.VerifyEmailCodeAsync(companyGuid, new RequestOptionsMFAEmail { Email = email, Code = code });

        #endregion

        #region Projects feed and groups

        public Task<IList<CustomTabSettings>> NewCustomTabsSettingsAsync(string workspaceGuid, List<CustomTabSettings> customTabSettings, bool privateTab) =>
            Instance.ApiClient.NewCustomTabsSettingsAsync(CompanyId, new RequestOptionCustomTabSetting { WorkspaceGuid = workspaceGuid, IsPrivateTab = privateTab, CustomTabSettings = customTabSettings });

        public Task<IList<CustomTabSettings>> DeleteCustomTabSettingsAsync(string workspaceGuid, List<string> customTabSettingsGuids) =>
            Instance.ApiClient.DeleteCustomTabSettingsAsync(CompanyId, new RequestOptionDeleteCustomTabSetting { WorkspaceGuid = workspaceGuid, CustomTabSettingsGuids = customTabSettingsGuids });

        public Task<PagedSearchResultProjectFeedInfo> GetProjectsFeedPagedAsync(RequestOptionProjectFeedPagedWithCustomTab requestOption, CancellationToken cancellationToken) =>
            Instance.ApiClient.GetProjectsFeedPaged3Async(CompanyId, requestOption, cancellationToken);

        public Task<long?> GetTotalNumberOfRecordsForProjectFeedAsync(RequestOptionProjectFeedPagedWithCustomTab requestOption, CancellationToken cancellationToken) =>
            Instance.ApiClient.GetTotalNumberOfRecordsForProjectFeedAsync(CompanyId, requestOption, cancellationToken);

        public async Task<bool> AddProjectsToGroupAsync(string groupGuid, List<ProjectInfo> projectInfos)
        {
            await Instance.ApiClient.AddProjectsToGroupAsync(CompanyId, new RequestOptionProjectFeed { GroupGuids = new List<string> { groupGuid }, ProjectInfos = projectInfos }).ConfigureAwait(false);
            return true;
        }

        public Task RemoveProjectsFromGroupAsync(List<string> groupGuids, List<string> projectGuids) =>
            Instance.ApiClient.RemoveProjectsFromGroupAsync(CompanyId, new RequestOptionProjectFeed { GroupGuids = groupGuids, ProjectGuids = projectGuids });

        public async Task<bool> DeleteProjectGroupAsync(List<string> groupGuids) =>
            await Instance.ApiClient.DeleteProjectGroupAsync(CompanyId, new RequestOptionProjectFeed { GroupGuids = groupGuids }).ConfigureAwait(false) == true;

        public Task<SaveProjectGroupsResponse> SaveProjectGroupsAsync(RequestOptionSaveProjectGroups requestOption) =>
            Instance.ApiClient.SaveProjectGroupsAsync(CompanyId, requestOption);

        public Task<ProjectFeedInfo> ChangeCurrentProjectGroupAsyncAsync(ProjectInfo projectInfo, ProjectGroupInfo newGroupInfo) =>
            Instance.ApiClient.ChangeCurrentProjectGroupAsync(CompanyId, new RequestOptionChangeCurrentProjectGroup { ProjectInfoWithGroup = projectInfo, NewGroupInfo = newGroupInfo });

        #endregion

        #region Labels

        public Task<IList<LabelCategory>> GetFullLabelSetAsync(string type) =>
            Instance.ApiClient.GetFullLabelSetAsync(CompanyId, new RequestOptionsForGetFullLabelSet { Type = type });

        public Task<IList<CloudProperty>> GetLinkableCloudSharedParametersForCategoryAsync() =>
            Instance.ApiClient.GetLinkableCloudSharedParametersForCategoryAsync(CompanyId);

        public Task<Label> AddNewLabelAsync(Label label) =>
            Instance.ApiClient.AddNewLabelAsync(CompanyId, new RequestOptionsForAddNewLabel { CompanyLicenseGuid = CompanyId, Label = label });

        public Task<LabelCategory> AddNewCategoryAsync(LabelCategory labelCategory) =>
            Instance.ApiClient.AddNewCategoryAsync(CompanyId, new RequestOptionsForAddNewLabelCategory { LabelCategory = labelCategory, Username = Username });

        public Task<int?> LinkCategoryAsync(LabelCategory labelCategory) =>
            Instance.ApiClient.LinkCategoryAsyncAsync(CompanyId, new RequestOptionsForAddNewLabelCategory { LabelCategory = labelCategory, Username = Username });

        public Task<int?> UnlinkCategoryAsync(LabelCategory labelCategory) =>
            Instance.ApiClient.UnlinkCategoryAsync(CompanyId, new RequestOptionsForAddNewLabelCategory { LabelCategory = labelCategory, Username = Username });

        public Task<bool?> AddOrRemoveLabelToMultipleProjectOrGroupAsync(List<RequestOptionsAddOrRemoveLabelToProjectOrGroup> options) =>
            Instance.ApiClient.AddOrRemoveLabelToMultipleProjectOrGroupAsync(CompanyId, new RequestOptionsSaveTagValuesForMultipleProjectsOrGroups { Options = options });

        public Task<int?> UpdateCategoryNameAsync(string type, string categoryGuid, string name) =>
            Instance.ApiClient.UpdateCategoryNameAsync(CompanyId, new RequestOptionsForLabelCategoryName { Type = type, CategoryGuid = categoryGuid, Name = name, Username = Username });

        public Task<int?> UpdateCategoryColorAsync(string type, string color, string categoryGuid) =>
            Instance.ApiClient.UpdateCategoryColorAsync(CompanyId, new RequestOptionsForLabelCategoryColor { Type = type, Color = color, CategoryGuid = categoryGuid, Username = Username });

        public Task<int?> UpdateCategoryDescriptionAsync(string type, string categoryGuid, string description) =>
            Instance.ApiClient.UpdateCategoryDescriptionAsync(CompanyId, new RequestOptionsForLabelCategoryDescription { Type = type, CategoryGuid = categoryGuid, Description = description, Username = Username });

        public Task<int?> UpdateLabelNameAsync(string name, string labelGuid, int categoryId) =>
            Instance.ApiClient.UpdateLabelNameAsync(CompanyId, new RequestOptionsForLabelName { Name = name, LabelGuid = labelGuid, CategoryId = categoryId, Username = Username });

        public Task<int?> UpdateLabelColorAsync(string color, string labelGuid, int categoryId) =>
            Instance.ApiClient.UpdateLabelColorAsync(CompanyId, new RequestOptionsForLabelColor { Color = color, LabelGuid = labelGuid, CategoryId = categoryId, Username = Username });

        public Task<int?> UpdateLabelDescriptionAsync(string description, int categoryId, string labelGuid) =>
            Instance.ApiClient.UpdateLabelDescriptionAsync(CompanyId, new RequestOptionsForLabelDescription { Description = description, LabelGuid = labelGuid, CategoryId = categoryId, Username = Username });

        public async Task<bool> DeleteLabelByGuidAsync(int categoryId, string labelGuid) =>
            await Instance.ApiClient.DeleteLabelByGuidAsync(CompanyId, new RequestOptionsForDeleteLabel { LabelCateogryId = categoryId, LabelGuid = labelGuid, Username = Username }).ConfigureAwait(false) == true;

        public async Task<bool> DeleteLabelsByGuidAsync(int categoryId, List<string> labelGuids) =>
            await Instance.ApiClient.DeleteLabelsByGuidAsync(CompanyId, new RequestOptionsForDeleteLabels { LabelCateogryId = categoryId, LabelGuidList = labelGuids, Username = Username }).ConfigureAwait(false) == true;

        /// <summary>
        /// Deletes every label of the category as the cloud holds it; true when there is none left.
        /// </summary>
        public async Task<bool> RemoveLabelsFromCategoryAsync(int categoryId, string categoryGuid)
        {
            var category = await Instance.ApiClient.GetCategoryWithDetailByIdAsync(CompanyId, new RequestOptionsForGetCategoryWithDetailById { CategoryId = categoryId }).ConfigureAwait(false);
            var labelGuids = category?.Labels?.Select(x => x.Guid).ToList();
            if (labelGuids == null || labelGuids.Count == 0)
            {
                return true;
            }

            return await DeleteLabelsByGuidAsync(categoryId, labelGuids).ConfigureAwait(false);
        }

        public async Task<bool> DeleteLabelCategoryAsync(string categoryGuid) =>
            await Instance.ApiClient.DeleteCategoryByGuidAsync(CompanyId, new RequestOptionsForDeleteCategory { CategoryGuid = categoryGuid, Username = Username }).ConfigureAwait(false) == true;

        public async Task<bool> PauseOrStartGivenLinkedCategorySyncAsync(string labelCategoryGuid, bool syncStatus) =>
            await Instance.ApiClient.PauseOrStartGivenLinkedCategorySyncAsync(CompanyId, new RequestOptionForSyncStatusOfCategory { LabelCategoryGuid = labelCategoryGuid, CompanyGuid = CompanyId, SyncStatus = syncStatus, Username = Username }).ConfigureAwait(false) == true;

        public async Task<bool> IncludeNullValueOrNotForGivenLinkedCategoryAsync(string labelCategoryGuid, bool includeNullValue) =>
            await Instance.ApiClient.IncludeNullValueOrNotForGivenLinkedCategoryAsync(CompanyId, new RequestOptionForIncludeNullValueOrNotForCategory { LabelCategoryGuid = labelCategoryGuid, CompanyGuid = CompanyId, IncludeNullValue = includeNullValue, Username = Username }).ConfigureAwait(false) == true;

        #endregion

        #region Messages

        public Task<bool?> SendBroadcastMessageAsync(AuthoredMessage authoredMessage, IList<BroadcastMessage> broadcastList) =>
            Instance.ApiClient.SendBroadcastMessageAsync(CompanyId, new RequestOptionSendBroadcastMessage { AuthoredMessage = authoredMessage, BroadcastList = broadcastList });

        public Task<bool?> UpdateMessageAsync(AuthoredMessage authoredMessage) =>
            Instance.ApiClient.UpdateMessageAsync(CompanyId, new RequestOptionUpdateMessage
            {
                AuthoredMessageGuid = authoredMessage?.AuthoredMessageGuid,
                Subject = authoredMessage?.Subject,
                PlainText = authoredMessage?.PlainText,
                RTFMessage = authoredMessage?.RTFMessage,
                ExtentHeight = authoredMessage?.ExtentHeight,
                ExtentWidth = authoredMessage?.ExtentWidth,
                MinWidth = authoredMessage?.MinWidth,
                ExpiryUTC = authoredMessage?.ExpiryUTC,
                ActiveViewInfo = authoredMessage?.ActiveViewInfo,
                LastModifiedBy = Username
            });

        public Task<bool?> DeleteMessageAsync(int targetType, string authoredMessageGuid) =>
            Instance.ApiClient.DeleteMessageAsync(CompanyId, new RequestOptionDeleteMessage { TargetType = targetType, AuthoredMessageGuid = authoredMessageGuid });

        public Task<IList<BroadcastMessage>> GetBroadcastMessagesByAuthoredMessageGuidAsync(string authoredMessageGuid) =>
            Instance.ApiClient.GetBroadcastMessagesByAuthoredMessageGuidAsync(CompanyId, new RequestOptionsGetMessages { AuthoredMessageGuid = authoredMessageGuid });

        public Task<PagedSearchResultAuthoredMessage> GetAuthoredMessagesPagedAsync(string continuationToken, int pageSize, CancellationToken cancellationToken) =>
            Instance.ApiClient.GetAuthoredMessagesPagedAsync(CompanyId, new RequestOptionPagedAuthoredMessage { Username = Username, ContinuationToken = continuationToken, PageSize = pageSize }, cancellationToken);

        public Task<PagedSearchResultBroadcastMessageWithContent> GetAllBroadcastMessagePagedAsync(RequestOptionPagedAllBroadcastMessage requestOption, CancellationToken cancellationToken) =>
            Instance.ApiClient.GetAllBroadcastMessagesPagedAsync(CompanyId, requestOption, cancellationToken);

        #endregion

        #region Project configs

        public Task<IList<AddOrUpdatedProjectConfigsDetail>> UpdateProjectConfigs3Async(IList<ProjectConfig> updatedProjectConfigs, IList<string> deletedProjectConfigGuids,
            IList<ProjectConfigReplacementInfo> deleteAndReplaceProjectConfigGuids, string selectedConfigGuid, string selectedConfigName, IList<string> openProjectCookies, string userName) =>
            Instance.ApiClient.UpdateProjectConfigs3Async(CompanyId, new RequestOptionsUpdateProjectConfigs(null, updatedProjectConfigs, deletedProjectConfigGuids,
                deleteAndReplaceProjectConfigGuids, null, selectedConfigGuid, selectedConfigName, openProjectCookies, userName));

        /// <summary>
        /// Copies the chosen settings of one config onto the given configs on the server.
        /// </summary>
        public Task<int?> PropagateProjectConfigSettingsAsync(ProjectConfig sourceProjectConfig, IList<ProjectConfig> destinationProjectConfigs, PropagateSettingsOptions propagateSettingsOptions) =>
            Instance.ApiClient.PropagateProjectConfigSettingsAsync(CompanyId, new RequestOptionsPropagateProjectConfigSettings(null, destinationProjectConfigs, Username, sourceProjectConfig, propagateSettingsOptions));

        #endregion

        #region History

        public Task<PagedTokenResponseChangesetV2SearchModel> GetProjectAnalyticsPagedAsync(string projectGuid, NewDocLoader.DocumentLevel.RevitDocumentEntityManager documentEntityManager,
            string continuationToken, string customaPagingContinuationCode, int pageSize) =>
            Instance.ApiClient.GetProjectAnalyticsV2PagedAsync(CompanyId, projectGuid, new RequestOptionsGetProjectAnalytics
            {
                IsWorkshared = documentEntityManager?.DocumentWrapper?.GetRevitDocument()?.IsWorkshared,
                UserName = Username,
                ContinuationToken = continuationToken,
                CustomaPagingContinuationCode = customaPagingContinuationCode,
                PageSize = pageSize
            });

        public Task<CustomPagedSearchResultCloudPropertyChangesetV2SearchModel> GetCloudPropertyChangesetsPagedAsyncV2(string continuationToken, string customPagingContinuationCode, int pageSize, int skip) =>
            Instance.ApiClient.GetCloudPropertyChangesetsPagedV2FromSearchIndexAsync(CompanyId, new RequestOptionsGetCloudPropertyChangesetV2Data
            {
                ContinuationToken = continuationToken,
                CustomPagingContinuationCode = customPagingContinuationCode,
                PageSize = pageSize,
                Top = pageSize,
                Skip = skip
            });

        #endregion
    }
}
