using System.Threading;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Rest;
using Soap.Models;

namespace Soap
{
    /// <summary>
    /// Extension methods for SoapProdApiApp.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
            /// <summary>
            /// Adds selected projects to the project group - this service will be
            /// used only internally for example to complete the registration.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static void AddProjectsToGroup(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionProjectFeed requestOption)
            {
                // The async call is started on the thread pool with TaskScheduler.Default, so its
                // continuations do not try to resume on the caller's synchronization context. That
                // context could be a Revit, WinForms or WPF UI thread. If the call ran directly on
                // that thread while GetResult blocks it, it could deadlock waiting for itself.
                // Every blocking wrapper in this class repeats the same pattern for the same
                // reason.
                Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddProjectsToGroupAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Adds selected projects to the project group - this service will be
            /// used only internally for example to complete the registration.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task AddProjectsToGroupAsync(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionProjectFeed requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Passing null for the custom headers sends only the client's default headers. Any
                // exception from the HTTP layer propagates to the caller unchanged.
                await operations.AddProjectsToGroupWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false);
            }

            /// <summary>
            /// Adds selected projects to the project group - this service will be
            /// used only internally for example to complete the registration.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static void AddProjectsToGroup2(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionAddProjectsToGroup requestOption)
            {
                // Same blocking pattern as AddProjectsToGroup, but this variant takes a
                // RequestOptionAddProjectsToGroup instead of a RequestOptionProjectFeed.
                Task.Factory.StartNew(s => ((ISoapProdApiApp)s).AddProjectsToGroup2Async(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Adds selected projects to the project group - this service will be
            /// used only internally for example to complete the registration.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task AddProjectsToGroup2Async(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionAddProjectsToGroup requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Passing null for the custom headers means only default headers are sent. The
                // response body is discarded.
                await operations.AddProjectsToGroup2WithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false);
            }

            /// <summary>
            /// Removes projects from the project group - this service will be used
            /// only internally for example to complete the registration.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static void RemoveProjectsFromGroup(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionProjectFeed requestOption)
            {
                // Blocks the calling thread on the async removal, using the thread pool to avoid a
                // UI-context deadlock.
                Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RemoveProjectsFromGroupAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Removes projects from the project group - this service will be used
            /// only internally for example to complete the registration.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task RemoveProjectsFromGroupAsync(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionProjectFeed requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Null custom headers. No result is returned, so failure is reported only by an
                // exception.
                await operations.RemoveProjectsFromGroupWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false);
            }

            /// <summary>
            /// Removes projects from the project group - this service will be used
            /// only internally for example to complete the registration.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static void RemoveProjectsFromGroup2(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionRemoveProjectsFromGroup requestOption)
            {
                // Same blocking pattern, using the RequestOptionRemoveProjectsFromGroup request
                // shape.
                Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RemoveProjectsFromGroup2Async(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Removes projects from the project group - this service will be used
            /// only internally for example to complete the registration.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task RemoveProjectsFromGroup2Async(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionRemoveProjectsFromGroup requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Null custom headers. Completion without an exception is the only success signal.
                await operations.RemoveProjectsFromGroup2WithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false);
            }

            /// <summary>
            /// Loads list of projects for the project group. Each project group
            /// contain a list of projects, this service returns the list of projects
            /// available for the project group, not all projects within the group will
            /// be listed due to the huge amount of information. If
            /// maximumNumberOfRecords set to null default will be used - 25 records per
            /// feed
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static IList<ProjectFeed> GetAllProjectGroups(this ISoapProdApiApp operations, string companyLicenseGuid)
            {
                // The result is whatever the async call returns, including null if the response
                // body was empty.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllProjectGroupsAsync(companyLicenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Loads list of projects for the project group. Each project group
            /// contain a list of projects, this service returns the list of projects
            /// available for the project group, not all projects within the group will
            /// be listed due to the huge amount of information. If
            /// maximumNumberOfRecords set to null default will be used - 25 records per
            /// feed
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<ProjectFeed>> GetAllProjectGroupsAsync(this ISoapProdApiApp operations, string companyLicenseGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The response is disposed when the using block exits. Only the deserialized Body
                // leaves this method, so callers never hold the HTTP response itself.
                using (var _result = await operations.GetAllProjectGroupsWithHttpMessagesAsync(companyLicenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is returned as it was deserialized. It may be null, and it may be a
                    // partial list per the feed size limit described above.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Loads list of projects for the project group. Each project group
            /// contain a list of projects, this service returns the list of projects
            /// available for the project group, not all projects within the group will
            /// be listed due to the huge amount of information. If
            /// maximumNumberOfRecords set to null default will be used - 25 records per
            /// feed
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static IList<ProjectFeedInfo> GetAllProjectGroups2(this ISoapProdApiApp operations, string companyLicenseGuid, bool showArchiveProject)
            {
                // The showArchiveProject flag is passed straight through. This wrapper applies no
                // filtering of its own.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetAllProjectGroups2Async(companyLicenseGuid, showArchiveProject), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Loads list of projects for the project group. Each project group
            /// contain a list of projects, this service returns the list of projects
            /// available for the project group, not all projects within the group will
            /// be listed due to the huge amount of information. If
            /// maximumNumberOfRecords set to null default will be used - 25 records per
            /// feed
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<ProjectFeedInfo>> GetAllProjectGroups2Async(this ISoapProdApiApp operations, string companyLicenseGuid, bool showArchiveProject, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Disposing the response after reading Body releases the underlying HTTP message.
                // The returned list does not depend on it.
                using (var _result = await operations.GetAllProjectGroups2WithHttpMessagesAsync(companyLicenseGuid, showArchiveProject, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list may be null or empty. Callers should check before iterating.
                    return _result.Body;
                }
            }

            /// <summary>
            /// This method get the projects feed, if the project feed is NOT declare
            /// UniquelyIdentifies, all projects will be ready but with no unique model
            /// groupings. IF auto grouping is enable, it will start auto grouping at
            /// that point - Load paged will contain all the cloud project models.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static PagedSearchResultProjectFeedInfo GetProjectsFeedPaged(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionProjectFeed requestOption)
            {
                // Per the summary above, calling this may trigger auto grouping on the service.
                // Repeated calls are therefore not guaranteed to be free of side effects.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectsFeedPagedAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method get the projects feed, if the project feed is NOT declare
            /// UniquelyIdentifies, all projects will be ready but with no unique model
            /// groupings. IF auto grouping is enable, it will start auto grouping at
            /// that point - Load paged will contain all the cloud project models.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<PagedSearchResultProjectFeedInfo> GetProjectsFeedPagedAsync(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionProjectFeed requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The request option carries the paging values. This method forwards them without
                // validation, so any range checks are left to the service.
                using (var _result = await operations.GetProjectsFeedPagedWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns the single page produced by the service. Fetching further pages
                    // means calling again with different options.
                    return _result.Body;
                }
            }

            /// <summary>
            /// This method get the projects feed, if the project feed is NOT declare
            /// UniquelyIdentifies, all projects will be ready but with no unique model
            /// groupings. IF auto grouping is enable, it will start auto grouping at
            /// that point - Load paged will contain all the cloud project models.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static PagedSearchResultProjectFeedInfo GetProjectsFeedPaged2(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionGetPagedProjectFeed requestOption)
            {
                // Same blocking pattern, using the RequestOptionGetPagedProjectFeed request shape.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectsFeedPaged2Async(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method get the projects feed, if the project feed is NOT declare
            /// UniquelyIdentifies, all projects will be ready but with no unique model
            /// groupings. IF auto grouping is enable, it will start auto grouping at
            /// that point - Load paged will contain all the cloud project models.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<PagedSearchResultProjectFeedInfo> GetProjectsFeedPaged2Async(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionGetPagedProjectFeed requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The response is disposed after Body is read. The paged result object is returned
                // on its own.
                using (var _result = await operations.GetProjectsFeedPaged2WithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // May be null if the service returns no content.
                    return _result.Body;
                }
            }

            /// <summary>
            /// This method Changes/Switch current group from default - used in debug
            /// mode ONLY
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static ProjectFeedInfo ChangeCurrentProjectGroup(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionChangeCurrentProjectGroup requestOption)
            {
                // Blocks until the service has switched the group. The returned ProjectFeedInfo
                // reflects the group the service reports after the change.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).ChangeCurrentProjectGroupAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method Changes/Switch current group from default - used in debug
            /// mode ONLY
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<ProjectFeedInfo> ChangeCurrentProjectGroupAsync(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionChangeCurrentProjectGroup requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Null custom headers. Any exception from the call propagates to the caller.
                using (var _result = await operations.ChangeCurrentProjectGroupWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns the deserialized group info, which may be null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// This method get the projects feed, if the project feed is declare
            /// UniquelyIdentifies, all projects with ONE model will be ready, everything
            /// else will be associated to each other by unique model names. We can use
            /// the filter to get custom filter-Recents/ModelUploads, make sure to
            /// specify tabs through filter
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static PagedSearchResultProjectFeedInfo GetProjectsFeedPaged3(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionProjectFeedPagedWithCustomTab requestOption)
            {
                // The tab to load is chosen through the request option's filter, per the summary
                // above. This wrapper does not fill in a default tab.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectsFeedPaged3Async(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method get the projects feed, if the project feed is declare
            /// UniquelyIdentifies, all projects with ONE model will be ready, everything
            /// else will be associated to each other by unique model names. We can use
            /// the filter to get custom filter-Recents/ModelUploads, make sure to
            /// specify tabs through filter
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<PagedSearchResultProjectFeedInfo> GetProjectsFeedPaged3Async(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionProjectFeedPagedWithCustomTab requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Disposing the HTTP response after extracting Body keeps no connection resources
                // tied to the returned page.
                using (var _result = await operations.GetProjectsFeedPaged3WithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns one page, which may be null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// This method get the total number of records from the project feed with
            /// filter . IF auto grouping is enable, it will start auto grouping at that
            /// point - Get total count will trigger auto grouping of cloud project
            /// models.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static long? GetTotalNumberOfRecordsForProjectFeed(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionProjectFeedPagedWithCustomTab requestOption)
            {
                // The count is long? and can be null, so a missing count is distinct from zero.
                // Per the summary, calling it may also start auto grouping.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetTotalNumberOfRecordsForProjectFeedAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// This method get the total number of records from the project feed with
            /// filter . IF auto grouping is enable, it will start auto grouping at that
            /// point - Get total count will trigger auto grouping of cloud project
            /// models.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<long?> GetTotalNumberOfRecordsForProjectFeedAsync(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionProjectFeedPagedWithCustomTab requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The same request shape as GetProjectsFeedPaged3 is used, so the count matches
                // the filter and tab used to load pages.
                using (var _result = await operations.GetTotalNumberOfRecordsForProjectFeedWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Null means the service returned no count. Callers should not treat it as 0
                    // without deciding to.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Creates a new custom tab if it does not exits and associates default
            /// settings(Take, Skip, Filters)
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static IList<CustomTabSettings> NewCustomTabsSettings(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionCustomTabSetting requestOption)
            {
                // Blocks until the tab is created. The returned list is the full settings set the
                // service reports back.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).NewCustomTabsSettingsAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Creates a new custom tab if it does not exits and associates default
            /// settings(Take, Skip, Filters)
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<CustomTabSettings>> NewCustomTabsSettingsAsync(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionCustomTabSetting requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Null custom headers. The response is disposed once its Body has been read.
                using (var _result = await operations.NewCustomTabsSettingsWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The returned list may be null or empty.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Takes the Custom settings and updates Take, Filter and Skip
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static IList<CustomTabSettings> UpdateCustomTabsSettings(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionCustomTabSetting requestOption)
            {
                // Same blocking pattern. The caller receives the updated settings list.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateCustomTabsSettingsAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Takes the Custom settings and updates Take, Filter and Skip
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<CustomTabSettings>> UpdateCustomTabsSettingsAsync(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionCustomTabSetting requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Disposes the response after reading Body.
                using (var _result = await operations.UpdateCustomTabsSettingsWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // May be null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Method delets the associated custom tab setting and return the left over
            /// custom settings
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static IList<CustomTabSettings> DeleteCustomTabSettings(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionDeleteCustomTabSetting requestOption)
            {
                // Returns the settings that remain after the delete. An empty list means no custom
                // tabs are left.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeleteCustomTabSettingsAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Method delets the associated custom tab setting and return the left over
            /// custom settings
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<CustomTabSettings>> DeleteCustomTabSettingsAsync(this ISoapProdApiApp operations, string companyLicenseGuid, RequestOptionDeleteCustomTabSetting requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Disposes the response after reading Body.
                using (var _result = await operations.DeleteCustomTabSettingsWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // May be null or empty.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Method gets total active users in Revit
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static IList<RevitActiveUser> GetTotalActiveUsersInRevit(this ISoapProdApiApp operations, string licenseGuid)
            {
                // Blocks the caller until the user list arrives.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetTotalActiveUsersInRevitAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Method gets total active users in Revit
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<RevitActiveUser>> GetTotalActiveUsersInRevitAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Note that this takes licenseGuid, unlike the companyLicenseGuid used by the
                // group methods. The value is forwarded as given.
                using (var _result = await operations.GetTotalActiveUsersInRevitWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The returned list may be null. Its count is the number of active users.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Called per fileversoin that is loaded and checked for autogroup project,
            /// check if autogroup is enabled for the project, if yes, grouping data will
            /// be found from file document and extensible storage will be set BUT
            /// grouping data will NOT be written out to models intentionally- that will
            /// take place when autogroup updater fires
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static ProjectInfo EnsureAutoGroupingForCloudProject(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsAutoGroupCloudProject requestOptions)
            {
                // Per the summary, this only sets up grouping data. Writing it to the models
                // happens later, when the updater fires.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).EnsureAutoGroupingForCloudProjectAsync(licenseGuid, requestOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Called per fileversoin that is loaded and checked for autogroup project,
            /// check if autogroup is enabled for the project, if yes, grouping data will
            /// be found from file document and extensible storage will be set BUT
            /// grouping data will NOT be written out to models intentionally- that will
            /// take place when autogroup updater fires
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<ProjectInfo> EnsureAutoGroupingForCloudProjectAsync(this ISoapProdApiApp operations, string licenseGuid, RequestOptionsAutoGroupCloudProject requestOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Null custom headers. The response is disposed after Body is read.
                using (var _result = await operations.EnsureAutoGroupingForCloudProjectWithHttpMessagesAsync(licenseGuid, requestOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // Returns the project info from the service, which may be null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets list of companies from NSUser and returns list of companywithout
            /// weekly information. The list of companies will be used to generate
            /// weekly activity report
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static IList<CompanyWeeklyInfo> GetCompaniesForWeeklyReportData(this ISoapProdApiApp operations, WeelkyReportOptions weeklyReportOptions)
            {
                // Blocks until the company list is returned. Per the summary, the list holds no
                // weekly figures yet.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetCompaniesForWeeklyReportDataAsync(weeklyReportOptions), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets list of companies from NSUser and returns list of companywithout
            /// weekly information. The list of companies will be used to generate
            /// weekly activity report
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<CompanyWeeklyInfo>> GetCompaniesForWeeklyReportDataAsync(this ISoapProdApiApp operations, WeelkyReportOptions weeklyReportOptions, CancellationToken cancellationToken = default(CancellationToken))
            {
                // This call takes no license GUID. All scoping comes from weeklyReportOptions.
                using (var _result = await operations.GetCompaniesForWeeklyReportDataWithHttpMessagesAsync(weeklyReportOptions, null, cancellationToken).ConfigureAwait(false))
                {
                    // May be null or empty.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets weekly activity recpord for company - list of project admins and
            /// total number of models/files
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static WeeklyReportData GetWeeklyActivityReportForCompany(this ISoapProdApiApp operations, CompanyWeeklyInfo companyInfo)
            {
                // Blocks until the company's report is returned.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetWeeklyActivityReportForCompanyAsync(companyInfo), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets weekly activity recpord for company - list of project admins and
            /// total number of models/files
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<WeeklyReportData> GetWeeklyActivityReportForCompanyAsync(this ISoapProdApiApp operations, CompanyWeeklyInfo companyInfo, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Disposes the response after reading Body.
                using (var _result = await operations.GetWeeklyActivityReportForCompanyWithHttpMessagesAsync(companyInfo, null, cancellationToken).ConfigureAwait(false))
                {
                    // May be null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// Gets weekly activity report for a project admin of the company
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static WeeklyReportData GetWeeklyActivityReportForProjectAdmin(this ISoapProdApiApp operations, string projectAdminEmail, CompanyWeeklyInfo companyInfo)
            {
                // The report is scoped by both the admin email and the company info. Both are
                // forwarded unchanged.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetWeeklyActivityReportForProjectAdminAsync(projectAdminEmail, companyInfo), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }

            /// <summary>
            /// Gets weekly activity report for a project admin of the company
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<WeeklyReportData> GetWeeklyActivityReportForProjectAdminAsync(this ISoapProdApiApp operations, string projectAdminEmail, CompanyWeeklyInfo companyInfo, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Disposes the response after reading Body.
                using (var _result = await operations.GetWeeklyActivityReportForProjectAdminWithHttpMessagesAsync(projectAdminEmail, companyInfo, null, cancellationToken).ConfigureAwait(false))
                {
                    // May be null.
                    return _result.Body;
                }
            }

            /// <summary>
            /// This service will return details for the tag
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            public static Tag GetTagDetailByIdAsync(this ISoapProdApiApp operations, string licenseGuid, int id)
            {
                // Despite its Async suffix, this method blocks the caller in the same way as the
                // other synchronous wrappers. It delegates to GetTagDetailByIdAsyncAsync, which is
                // the actual asynchronous call.
                return Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetTagDetailByIdAsyncAsync(licenseGuid, id), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    }
}
