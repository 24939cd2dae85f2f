namespace Soap
{
    using Microsoft.Rest;
    using Models;
    using Newtonsoft.Json;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// ApiAppOperations operations.
    /// </summary>
    public static partial class SoapProdApiAppExtensions
    {
            /// <summary>
            /// Get Project Config by GUID
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='projectConfigGuid'>
            /// Project Config GUId to retrieve corresponding project config
            /// </param>
            public static Soap.Models.ProjectConfig GetProjectConfigs(this ISoapProdApiApp operations, string licenseGuid, string projectConfigGuid)
            {
                // Runs the async call on a thread-pool thread through TaskScheduler.Default, so
                // its continuations never try to resume on a WPF, Windows Forms or Revit UI
                // synchronization context while this thread is blocked waiting. Blocking directly
                // on the async call from a UI thread could deadlock. Unwrap is needed because
                // StartNew returns a Task<Task<ProjectConfig>>. GetAwaiter().GetResult() rethrows
                // the original exception instead of wrapping it in an AggregateException. The
                // calling thread blocks until the service answers, and it cannot cancel because
                // CancellationToken.None is passed.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectConfigsAsync(licenseGuid, projectConfigGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get Project Config by GUID
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='projectConfigGuid'>
            /// Project Config GUId to retrieve corresponding project config
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.ProjectConfig> GetProjectConfigsAsync(this ISoapProdApiApp operations, string licenseGuid, string projectConfigGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The null argument means no custom request headers are sent.
                // ConfigureAwait(false) lets the rest of this method run on any thread, which the
                // synchronous wrapper above relies on to avoid deadlock.
                using (var _result = await operations.GetProjectConfigsWithHttpMessagesAsync(licenseGuid, projectConfigGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // Body is already deserialized, so it can be returned after the using block
                    // disposes the underlying HTTP request and response. It can be null if the
                    // service returns no content.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Get Project Config by GUID
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='projectConfigGuid'>
            /// Project Config GUId to retrieve corresponding project config
            /// </param>
            public static Soap.Models.ProjectConfig GetProjectConfigs2(this ISoapProdApiApp operations, string licenseGuid, string projectConfigGuid)
            {
                // Uses the same blocking pattern as GetProjectConfigs. The call runs on the
                // default scheduler and is unwrapped from the nested task, and failures surface as
                // the original exception. This variant calls the "2" endpoint, not the one above.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetProjectConfigs2Async(licenseGuid, projectConfigGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get Project Config by GUID
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='projectConfigGuid'>
            /// Project Config GUId to retrieve corresponding project config
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.ProjectConfig> GetProjectConfigs2Async(this ISoapProdApiApp operations, string licenseGuid, string projectConfigGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent. ConfigureAwait(false) keeps the continuation off any
                // captured UI context.
                using (var _result = await operations.GetProjectConfigs2WithHttpMessagesAsync(licenseGuid, projectConfigGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The response object is disposed when this block exits, but the returned Body
                    // is a separate deserialized object.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Get the Default Template
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            public static Soap.Models.ProjectConfig GetDefaultTemplateProjectConfig(this ISoapProdApiApp operations, string licenseGuid)
            {
                // Blocks the caller until the default template arrives. The work is routed through
                // the thread pool so that a UI-thread caller does not deadlock on its own
                // synchronization context.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetDefaultTemplateProjectConfigAsync(licenseGuid), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Get the Default Template
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.ProjectConfig> GetDefaultTemplateProjectConfigAsync(this ISoapProdApiApp operations, string licenseGuid, CancellationToken cancellationToken = default(CancellationToken))
            {
                // Only the license GUID is sent. There is no per-config identifier, and no custom
                // headers are passed.
                using (var _result = await operations.GetDefaultTemplateProjectConfigWithHttpMessagesAsync(licenseGuid, null, cancellationToken).ConfigureAwait(false))
                {
                    // The result may be null when the service returns an empty body.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Gets the updated project config.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsGetProjectConfig'>
            /// GetProjectConfig parameters
            /// </param>
            public static Soap.Models.ProjectConfig GetUpdatedProjectConfig(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsGetProjectConfig requestOptionsGetProjectConfig)
            {
                // Synchronous form of GetUpdatedProjectConfigAsync. It uses the same StartNew,
                // Unwrap and GetResult pattern, so an exception from the HTTP layer propagates
                // unwrapped.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).GetUpdatedProjectConfigAsync(licenseGuid, requestOptionsGetProjectConfig), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Gets the updated project config.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsGetProjectConfig'>
            /// GetProjectConfig parameters
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.ProjectConfig> GetUpdatedProjectConfigAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsGetProjectConfig requestOptionsGetProjectConfig, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The request options object is passed through unchanged to the HTTP layer.
                using (var _result = await operations.GetUpdatedProjectConfigWithHttpMessagesAsync(licenseGuid, requestOptionsGetProjectConfig, null, cancellationToken).ConfigureAwait(false))
                {
                    // The result can be null when the response carries no content.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Checks if the project config is updated.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsGetProjectConfig'>
            /// GetProjectConfig parameters
            /// </param>
            public static bool? CheckIfProjectConfigIsUpdated(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsGetProjectConfig requestOptionsGetProjectConfig)
            {
                // The result is bool? rather than bool. Callers should treat null as neither
                // "updated" nor "not updated", since it arises when the service sends no value.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).CheckIfProjectConfigIsUpdatedAsync(licenseGuid, requestOptionsGetProjectConfig), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Checks if the project config is updated.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsGetProjectConfig'>
            /// GetProjectConfig parameters
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> CheckIfProjectConfigIsUpdatedAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsGetProjectConfig requestOptionsGetProjectConfig, CancellationToken cancellationToken = default(CancellationToken))
            {
                // ConfigureAwait(false) is required for the synchronous wrapper to avoid a
                // deadlock when it is called on a UI thread.
                using (var _result = await operations.CheckIfProjectConfigIsUpdatedWithHttpMessagesAsync(licenseGuid, requestOptionsGetProjectConfig, null, cancellationToken).ConfigureAwait(false))
                {
                    // The value is a nullable bool taken directly from the deserialized body.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Updates the project configs.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsUpdateProjectConfigs'>
            /// UpdateProjectConfigs parameters
            /// </param>
            public static int? UpdateProjectConfigs(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs)
            {
                // The int? result comes straight from the service. Null means the response carried
                // no number, which is different from zero.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateProjectConfigsAsync(licenseGuid, requestOptionsUpdateProjectConfigs), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Updates the project configs.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsUpdateProjectConfigs'>
            /// UpdateProjectConfigs parameters
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> UpdateProjectConfigsAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The options object is forwarded as is, and no custom headers are added.
                using (var _result = await operations.UpdateProjectConfigsWithHttpMessagesAsync(licenseGuid, requestOptionsUpdateProjectConfigs, null, cancellationToken).ConfigureAwait(false))
                {
                    // The HTTP response is released when this block exits. The int? value itself
                    // does not depend on it.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Update Project Configs
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsUpdateProjectConfigs'>
            /// Project Config parameters
            /// </param>
            public static int? UpdateProjectConfigs2(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs)
            {
                // Calls the "2" endpoint with the same options type as UpdateProjectConfigs. Only
                // the route differs on the client side.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateProjectConfigs2Async(licenseGuid, requestOptionsUpdateProjectConfigs), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Update Project Configs
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsUpdateProjectConfigs'>
            /// Project Config parameters
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> UpdateProjectConfigs2Async(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent, and the continuation may resume on any thread.
                using (var _result = await operations.UpdateProjectConfigs2WithHttpMessagesAsync(licenseGuid, requestOptionsUpdateProjectConfigs, null, cancellationToken).ConfigureAwait(false))
                {
                    // The result can be null if the service returns no value.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Update Project Configs Version 3
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsUpdateProjectConfigs'>
            /// Project Config parameters
            /// </param>
            public static IList<Soap.Models.AddOrUpdatedProjectConfigsDetail> UpdateProjectConfigs3(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs)
            {
                // Unlike the int? versions, this variant returns a list of per-config details. The
                // result may be null rather than an empty list when the body is empty.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateProjectConfigs3Async(licenseGuid, requestOptionsUpdateProjectConfigs), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Update Project Configs Version 3
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsUpdateProjectConfigs'>
            /// Project Config parameters
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<Soap.Models.AddOrUpdatedProjectConfigsDetail>> UpdateProjectConfigs3Async(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsUpdateProjectConfigs requestOptionsUpdateProjectConfigs, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The same options type as UpdateProjectConfigs and UpdateProjectConfigs2 is sent,
                // to the "3" endpoint.
                using (var _result = await operations.UpdateProjectConfigs3WithHttpMessagesAsync(licenseGuid, requestOptionsUpdateProjectConfigs, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is fully deserialized before the response is disposed, so callers
                    // can enumerate it after this returns.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Propagates the project config settings among Project Configs
            /// under a project cookie.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsPropagateProjectConfigSettings'>
            /// PropagateProjectConfigSettings parameters
            /// </param>
            public static int? PropagateProjectConfigSettings(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsPropagateProjectConfigSettings requestOptionsPropagateProjectConfigSettings)
            {
                // Blocks until propagation finishes on the service. Because CancellationToken.None
                // is used, a long-running propagation cannot be aborted from this overload.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).PropagateProjectConfigSettingsAsync(licenseGuid, requestOptionsPropagateProjectConfigSettings), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Propagates the project config settings among Project Configs
            /// under a project cookie.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsPropagateProjectConfigSettings'>
            /// PropagateProjectConfigSettings parameters
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<int?> PropagateProjectConfigSettingsAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsPropagateProjectConfigSettings requestOptionsPropagateProjectConfigSettings, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The cancellation token only stops the client-side wait and transfer. What the
                // service has already applied is outside this method.
                using (var _result = await operations.PropagateProjectConfigSettingsWithHttpMessagesAsync(licenseGuid, requestOptionsPropagateProjectConfigSettings, null, cancellationToken).ConfigureAwait(false))
                {
                    // The int? result is returned as is. Null is distinct from zero.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Propagates the project config settings among Project Configs
            /// under a project cookie
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsPropagateProjectConfigSettings'>
            /// PropagateProjectConfigSettings parameters
            /// </param>
            public static IList<Soap.Models.AddOrUpdatedProjectConfigsDetail> PropagateProjectConfigSettings2(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsPropagateProjectConfigSettings requestOptionsPropagateProjectConfigSettings)
            {
                // This variant returns per-config details instead of a single count. It uses the
                // same blocking pattern as the other synchronous wrappers.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).PropagateProjectConfigSettings2Async(licenseGuid, requestOptionsPropagateProjectConfigSettings), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Propagates the project config settings among Project Configs
            /// under a project cookie
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOptionsPropagateProjectConfigSettings'>
            /// PropagateProjectConfigSettings parameters
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<Soap.Models.AddOrUpdatedProjectConfigsDetail>> PropagateProjectConfigSettings2Async(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionsPropagateProjectConfigSettings requestOptionsPropagateProjectConfigSettings, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The same options type as PropagateProjectConfigSettings is sent, to the "2"
                // endpoint.
                using (var _result = await operations.PropagateProjectConfigSettings2WithHttpMessagesAsync(licenseGuid, requestOptionsPropagateProjectConfigSettings, null, cancellationToken).ConfigureAwait(false))
                {
                    // The result may be null when the service sends no body.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Gets the list of all available Project revisions by providing the
            /// Project Config GUID
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// GetAllProjectRevisions parameters
            /// </param>
            public static IList<Soap.Models.ProjectInfo> UpdateProjectConfigByProjectCookie(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionUpdateProjectConfigForProjectCookies requestOption)
            {
                // Despite the method name, the result is a list of ProjectInfo. It is returned
                // synchronously through the thread pool to keep UI callers from deadlocking.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).UpdateProjectConfigByProjectCookieAsync(licenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Gets the list of all available Project revisions by providing the
            /// Project Config GUID
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// GetAllProjectRevisions parameters
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<IList<Soap.Models.ProjectInfo>> UpdateProjectConfigByProjectCookieAsync(this ISoapProdApiApp operations, string licenseGuid, Soap.Models.RequestOptionUpdateProjectConfigForProjectCookies requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The request option is passed through unchanged, and no custom headers are sent.
                using (var _result = await operations.UpdateProjectConfigByProjectCookieWithHttpMessagesAsync(licenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The list is already materialized, so disposing the response does not affect
                    // it.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Checks if the given configs are in use by any existing projects or
            /// not.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='projectConfigGuidList'>
            /// A list of profile project config guids
            /// </param>
            public static bool? IsProjectConfigInUseByProjects(this ISoapProdApiApp operations, string licenseGuid, IList<string> projectConfigGuidList)
            {
                // The whole GUID list goes to the service in one call. The answer is a single
                // nullable bool for the list as a whole, not one result per GUID.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).IsProjectConfigInUseByProjectsAsync(licenseGuid, projectConfigGuidList), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Checks if the given configs are in use by any existing projects or
            /// not.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='licenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='projectConfigGuidList'>
            /// A list of profile project config guids
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> IsProjectConfigInUseByProjectsAsync(this ISoapProdApiApp operations, string licenseGuid, IList<string> projectConfigGuidList, CancellationToken cancellationToken = default(CancellationToken))
            {
                // An empty or null list is forwarded as is. How it is handled depends on the HTTP
                // layer and the service.
                using (var _result = await operations.IsProjectConfigInUseByProjectsWithHttpMessagesAsync(licenseGuid, projectConfigGuidList, null, cancellationToken).ConfigureAwait(false))
                {
                    // Null means the service returned no value. Do not read it as "not in use".
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Save all project groups details. This service API is to commit the
            /// changes on project groups (delete, rename, merge or make new) to the
            /// server. Once the project group editor window is closed, changes are
            /// committed to the servers. There is no undo mechanism available from
            /// service layer. This API only updates projects and profiles associated
            /// ProjectGroupGuid of Profile projects table and does not create or
            /// delete or update visibility of any project group. Running it will not
            /// result in data loss.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for SaveProjectGroups
            /// </param>
            public static Soap.Models.SaveProjectGroupsResponse SaveProjectGroups(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionSaveProjectGroups requestOption)
            {
                // Blocks until the service commits the group changes. According to the summary
                // above, there is no service-side undo, so a completed call cannot be rolled back
                // from here.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).SaveProjectGroupsAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Save all project groups details. This service API is to commit the
            /// changes on project groups (delete, rename, merge or make new) to the
            /// server. Once the project group editor window is closed, changes are
            /// committed to the servers. There is no undo mechanism available from
            /// service layer. This API only updates projects and profiles associated
            /// ProjectGroupGuid of Profile projects table and does not create or
            /// delete or update visibility of any project group. Running it will not
            /// result in data loss.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for SaveProjectGroups
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.SaveProjectGroupsResponse> SaveProjectGroupsAsync(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionSaveProjectGroups requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The license parameter here is the company license GUID, not a per-user one.
                using (var _result = await operations.SaveProjectGroupsWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The response object describes the save result and is fully deserialized
                    // before disposal.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Create a new ProjectGroup. Not being used. Using Create New Project
            /// Group 2 below instead.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Create New Project Group
            /// </param>
            public static Soap.Models.ProjectFeedInfo CreateNewProjectGroup(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption)
            {
                // Calls the original create endpoint with the RequestOptionProjectFeed type.
                // CreateNewProjectGroup2 takes RequestOptionCreateNewProjectGroup instead.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).CreateNewProjectGroupAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Create a new ProjectGroup. Not being used. Using Create New Project
            /// Group 2 below instead.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Create New Project Group
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.ProjectFeedInfo> CreateNewProjectGroupAsync(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // No custom headers are sent. ConfigureAwait(false) keeps the continuation off the
                // UI context.
                using (var _result = await operations.CreateNewProjectGroupWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The created group's feed info, or null if the body is empty.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Create a new ProjectGroup
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Create New Project Group
            /// </param>
            public static Soap.Models.ProjectFeedInfo CreateNewProjectGroup2(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionCreateNewProjectGroup requestOption)
            {
                // Uses the same blocking wrapper as the other calls. The request type differs from
                // CreateNewProjectGroup.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).CreateNewProjectGroup2Async(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Create a new ProjectGroup
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Create New Project Group
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.ProjectFeedInfo> CreateNewProjectGroup2Async(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionCreateNewProjectGroup requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The options object is sent unchanged to the "2" endpoint.
                using (var _result = await operations.CreateNewProjectGroup2WithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The result can be null when the service returns no content.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Renames the project group. Not being used. Use 2 below instead.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Rename project group
            /// </param>
            public static Soap.Models.ProjectFeedInfo RenameProjectGroup(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption)
            {
                // Uses the RequestOptionProjectFeed request type. RenameProjectGroup2 uses
                // RequestOptionCreateNewProjectGroup.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RenameProjectGroupAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Renames the project group. Not being used. Use 2 below instead.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Rename project group
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.ProjectFeedInfo> RenameProjectGroupAsync(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The company license GUID and the options are forwarded, with no extra headers.
                using (var _result = await operations.RenameProjectGroupWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The feed info reflects the group after renaming, as returned by the service,
                    // and may be null.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Renames the project group
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Rename project group
            /// </param>
            public static Soap.Models.ProjectFeedInfo RenameProjectGroup2(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionCreateNewProjectGroup requestOption)
            {
                // Blocks the caller through the thread pool. The exception from a failed request
                // surfaces unwrapped.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).RenameProjectGroup2Async(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Renames the project group
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Rename project group
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<Soap.Models.ProjectFeedInfo> RenameProjectGroup2Async(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionCreateNewProjectGroup requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // RenameProjectGroup2 reuses the create-group options type for its request.
                using (var _result = await operations.RenameProjectGroup2WithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The deserialized body outlives the disposed response.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Deletes the project group.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Rename project group
            /// </param>
            public static bool? DeleteProjectGroup(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption)
            {
                // The bool? result comes from the service. Null is distinct from false and means
                // no value was returned.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeleteProjectGroupAsync(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Deletes the project group.
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Rename project group
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> DeleteProjectGroupAsync(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionProjectFeed requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // This delete takes RequestOptionProjectFeed. DeleteProjectGroup2 takes
                // RequestOptionDeleteProjectGroup.
                using (var _result = await operations.DeleteProjectGroupWithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // The value is returned directly from the deserialized body.
                    return _result.Body;
                }
            }
    
            /// <summary>
            /// Deletes the project group
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Rename project group
            /// </param>
            public static bool? DeleteProjectGroup2(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionDeleteProjectGroup requestOption)
            {
                // Uses the same blocking pattern, so there is no way to cancel a delete in
                // progress from this overload.
                return System.Threading.Tasks.Task.Factory.StartNew(s => ((ISoapProdApiApp)s).DeleteProjectGroup2Async(companyLicenseGuid, requestOption), operations, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default).Unwrap().GetAwaiter().GetResult();
            }
    
            /// <summary>
            /// Deletes the project group
            /// </summary>
            /// <param name='operations'>
            /// The operations group for this extension method.
            /// </param>
            /// <param name='companyLicenseGuid'>
            /// Registered account
            /// </param>
            /// <param name='requestOption'>
            /// Parameters for Rename project group
            /// </param>
            /// <param name='cancellationToken'>
            /// The cancellation token.
            /// </param>
            public static async System.Threading.Tasks.Task<bool?> DeleteProjectGroup2Async(this ISoapProdApiApp operations, string companyLicenseGuid, Soap.Models.RequestOptionDeleteProjectGroup requestOption, CancellationToken cancellationToken = default(CancellationToken))
            {
                // The options object is forwarded unchanged to the "2" delete endpoint.
                using (var _result = await operations.DeleteProjectGroup2WithHttpMessagesAsync(companyLicenseGuid, requestOption, null, cancellationToken).ConfigureAwait(false))
                {
                    // Null means the service sent no result. Do not treat it as a failed delete.
                    return _result.Body;
                }
            }
    
    }
}
