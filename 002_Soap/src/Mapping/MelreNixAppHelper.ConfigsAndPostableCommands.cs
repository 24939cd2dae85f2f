/*
 * Wraps calls to a remote API client for company-scoped project configs, mapping configs,
 * workspaces, transactions and master postable commands. Each method builds a request from its
 * arguments plus the instance's CompanyId and Username, sends it to Instance.ApiClient (or to
 * ApiClientWithHigherTimeout for the two larger writes), and passes the answer back mostly
 * unchanged. Most calls are bracketed by entry and exit diagnostic log lines that share one
 * OperationTracker entry. Nullable boolean answers are collapsed to false, and the two master
 * postable command lists are kept in instance fields so later calls skip the API while those
 * fields are non-null. The synchronous in-use checks block on their async counterparts.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Soap.Models;
using Soap.Utils;
#endregion
namespace Soap.Mapping
{
  /// <summary>
  /// Class contains helper methods for SOAP
  /// </summary>
  public partial class MelreNixAppHelper
  {
    #region Public Methods

    /// <summary>
    /// Checks if a project config has been updated since the modified date.
    /// </summary>
    public async Task<bool> CheckIfProjectConfigIsUpdatedAsync(string projectConfigGuid, DateTime? modifiedDateUtc)
    {
      // The tracker entry is captured by both logging lambdas so the entering and exiting lines
      // refer to the same operation; messages are passed as lambdas, so each string is only built
      // if LogIfEnabled invokes it.
      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - CheckIfProjectConfigIsUpdatedAsync {Environment.CurrentManagedThreadId}" , () => ot);

      // CompanyId goes both in the call's first argument and in the request body as
      // CompanyLicenseGuid, and ModifiedBy carries the current Username; a null modifiedDateUtc is
      // passed through unchanged.
      var checkResult = await Instance.ApiClient.CheckIfProjectConfigIsUpdatedAsync(CompanyId, new RequestOptionsGetProjectConfig
      {
        CompanyLicenseGuid = CompanyId,
        ProjectConfigGuid = projectConfigGuid,
        ModifiedBy = Username,
        ModifiedDateUtc = modifiedDateUtc,
      }).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - CheckIfProjectConfigIsUpdatedAsync {Environment.CurrentManagedThreadId}", () => ot);

      // A null answer from the API is reported as not updated, so callers cannot tell an unknown
      // result from an unchanged config.
      return checkResult ?? false;
    }

    /// <summary>
    /// Checks if a project config has been updated since the modified date.
    /// Sync version of CheckIfProjectConfigIsUpdated.
    /// </summary>
    public bool CheckIfProjectConfigIsUpdatedSYNC(string projectConfigGuid, DateTime? modifiedDateUtc)
    {
      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - CheckIfProjectConfigIsUpdatedSYNC {Environment.CurrentManagedThreadId}", () => ot);

      // Same request as the async version, sent through the client's blocking method, so the
      // calling thread waits for the response.
      var checkResult = Instance.ApiClient.CheckIfProjectConfigIsUpdated(CompanyId, new RequestOptionsGetProjectConfig
      {
        CompanyLicenseGuid = CompanyId,
        ProjectConfigGuid = projectConfigGuid,
        ModifiedBy = Username,
        ModifiedDateUtc = modifiedDateUtc,
      });

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - CheckIfProjectConfigIsUpdatedSYNC {Environment.CurrentManagedThreadId}", () => ot);

      // As in the async version, null collapses to false.
      return checkResult ?? false;
    }

    /// <summary>
    /// For each of the projects in mapping config guids, it checks if the specified this mapping config guid, 
    /// is being referenced by any config.
    /// </summary>
    public bool IsMappingConfigInUseByProjects(List<int?> mappingConfigGuids)
    {
      var ot = OperationTracker.NewEntry();

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - IsMappingConfigInUseByProjects {Environment.CurrentManagedThreadId}", () => ot);

      // GetAwaiter().GetResult() blocks until the async version finishes and rethrows its
      // exception directly rather than wrapped in an AggregateException; ConfigureAwait(false)
      // only affects the continuations inside the awaited task, not this blocking wait.
      var awaiter = IsMappingConfigInUseByProjectsAsync(mappingConfigGuids).ConfigureAwait(false).GetAwaiter();

      // This exit line is written before GetResult is called, so the async work may still be
      // running when it is logged.
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - IsMappingConfigInUseByProjects {Environment.CurrentManagedThreadId}", () => ot);

      // The thread blocks here; a null list yields false through the async version's own guard.
      return awaiter.GetResult();
    }

    /// <summary>
    /// Async version of IsMappingConfigInUseByProjects
    /// </summary>
    /// <param name="mappingConfigGuids">IDs of mapping configs</param>
    /// <returns>true/false</returns>
    public async Task<bool> IsMappingConfigInUseByProjectsAsync(List<int?> mappingConfigGuids)
    {
      // A null list returns false at once with no logging and no API call; an empty list is still
      // sent to the API.
      if (mappingConfigGuids == null)
        return false;

      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - IsMappingConfigInUseByProjectsAsync {Environment.CurrentManagedThreadId}", () => ot);

      bool? result = await Instance.ApiClient.IsMappingConfigInUseByProjectsAsync(CompanyId, mappingConfigGuids).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - IsMappingConfigInUseByProjectsAsync {Environment.CurrentManagedThreadId}", () => ot);

      // A null answer is treated as not in use.
      return result ?? false;
    }

    /// <summary>
    /// For each of the projects in project config guids, it checks if the specified this project config guid,
    /// is being referenced by any project.
    /// </summary>
    public bool IsProjectConfigInUseByProjects(List<string> projectConfigGuids)
    {
      var ot = OperationTracker.NewEntry();

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - IsProjectConfigInUseByProjects {Environment.CurrentManagedThreadId}", () => ot);

      // Blocks on the async version exactly as IsMappingConfigInUseByProjects does, with the same
      // early exit log.
      var awaiter = IsProjectConfigInUseByProjectsAsync(projectConfigGuids).ConfigureAwait(false).GetAwaiter();

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - IsProjectConfigInUseByProjects {Environment.CurrentManagedThreadId}", () => ot);

      return awaiter.GetResult();
    }

    /// <summary>
    /// Async version of IsProjectConfigInUseByProjects
    /// </summary>
    /// <param name="projectConfigGuids">IDs of project configs</param>
    /// <returns>true/false</returns>
    public async Task<bool> IsProjectConfigInUseByProjectsAsync(List<string> projectConfigGuids)
    {
      // Null returns false without calling the API; an empty list is still forwarded.
      if (projectConfigGuids == null)
        return false;

      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - IsProjectConfigInUseByProjectsAsync {Environment.CurrentManagedThreadId}", () => ot);

      bool? result = await Instance.ApiClient.IsProjectConfigInUseByProjectsAsync(CompanyId, projectConfigGuids).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - IsProjectConfigInUseByProjectsAsync {Environment.CurrentManagedThreadId}", () => ot);

      return result ?? false;
    }

    /// <summary>
    /// Gets a new project config from template
    /// </summary>
    public async Task<ProjectConfig> GetProjectConfigFromTemplateForNewConfigAsync()
    {
      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectConfigFromTemplateForNewConfigAsync {Environment.CurrentManagedThreadId}", () => ot);

      // Returns whatever the API gives for the default template, including null, without copying
      // or checking it.
      var result = await Instance.ApiClient.GetDefaultTemplateProjectConfigAsync(CompanyId).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectConfigFromTemplateForNewConfigAsync {Environment.CurrentManagedThreadId}", () => ot);

      return result;
    }

    /// <summary>
    /// Activates a project with cookie async.
    /// </summary>
    public async Task<List<ProjectInfo>> ActivateProjectsByCookieAsync(List<string> projectCookie)
    {
      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - ActivateProjectsByCookieAsync {Environment.CurrentManagedThreadId}", () => ot);

      // The request wraps the current Username and the cookies with a true flag;
      // DeactivateProjectsByCookieAsync builds the same request with false and calls a different
      // endpoint.
      var result = await Instance.ApiClient.ActivateProjectsByCookieAsync(CompanyId, new RequestOptionUserNameAndProjectCookies(Username, projectCookie, true)).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - ActivateProjectsByCookieAsync {Environment.CurrentManagedThreadId}", () => ot);

      // ToList copies the returned sequence into a new list, and the null-conditional yields null
      // instead of throwing when the API returns null.
      return result?.ToList();
    }

    /// <summary>
    /// Deactivates a project with cookie async
    /// </summary>
    public async Task<List<ProjectInfo>> DeactivateProjectsByCookieAsync(List<string> projectCookie)
    {
      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - DeactivateProjectsByCookieAsync {Environment.CurrentManagedThreadId}", () => ot);

      // Same request shape as activation, but with the flag set to false.
      var result = await Instance.ApiClient.DeactivateProjectsByCookieAsync(CompanyId, new RequestOptionUserNameAndProjectCookies(Username, projectCookie, false)).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - DeactivateProjectsByCookieAsync {Environment.CurrentManagedThreadId}", () => ot);

      return result?.ToList();
    }

    /// <summary>
    /// Gets info from SOAP for given workspace, asynchronously.
    /// </summary>
    public async Task<WorkspaceInfo> GetWorkspaceInfoAsync(string workspaceGuid = "-")
    {
      // When no usable company is set, empty or the "-" placeholder, the method returns null
      // without logging or calling the API; for example CompanyId "-" gives null even for a real
      // workspaceGuid.
      if (string.IsNullOrEmpty(CompanyId) || string.Equals(CompanyId, "-"))
        return null;

      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetWorkspaceInfoAsync {Environment.CurrentManagedThreadId}", () => ot);
      // workspaceGuid defaults to "-" and is forwarded as is, together with a constant true
      // argument to the "2" endpoint.
      var result = await Instance.ApiClient.GetWorkspaceInfo2Async(CompanyId, workspaceGuid, true).ConfigureAwait(false);
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetWorkspaceInfoAsync {Environment.CurrentManagedThreadId}", () => ot);

      return result;
    }

    /// <summary>
    /// Gets a workspace guid for a project cookie
    /// </summary>
    public string GetWorkspaceGuidForProjectCookie(string projectCookie)
    {
      // A null or empty cookie returns null without touching the API; otherwise the lookup runs
      // synchronously on the calling thread.
      if (!string.IsNullOrEmpty(projectCookie))
      {

        var ot = OperationTracker.NewEntry();
        Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetWorkspaceGuidForProjectCookie {Environment.CurrentManagedThreadId}", () => ot);
        var result = Instance.ApiClient.GetWorkspaceGuidForProjectCookie(CompanyId, projectCookie);
        Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetWorkspaceGuidForProjectCookie {Environment.CurrentManagedThreadId}", () => ot);

        return result;
      }

      return null;
    }

    /// <summary>
    /// Gets a list of default transactions from SOAP for this company, asynchronously.
    /// </summary>
    public async Task<IList<WorkspaceTransactionInfo>> GetDefaultTransactionsAsync()
    {
      // Returns WorkspaceTransactionInfo items, while GetDefaultTransactionsAsync2 calls a
      // different endpoint that returns ProjectTransaction items.
      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetDefaultTransactionsAsync {Environment.CurrentManagedThreadId}", () => ot);

      var result = await Instance.ApiClient.GetDefaultTransactionsAsync(CompanyId).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetDefaultTransactionsAsync {Environment.CurrentManagedThreadId}", () => ot);

      return result;
    }

    /// <summary>
    /// Gets a list of default transactions from SOAP for this company, v2.
    /// </summary>
    public async Task<IList<ProjectTransaction>> GetDefaultTransactionsAsync2()
    {
      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetDefaultTransactionsAsync2 {Environment.CurrentManagedThreadId}", () => ot);

      var result = await Instance.ApiClient.GetDefaultTransactions2Async(CompanyId).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetDefaultTransactionsAsync2 {Environment.CurrentManagedThreadId}", () => ot);

      return result;
    }

    /// <summary>
    /// Gets a list of master postable commands, caching them.
    /// </summary>
    public async Task<IList<MasterPostableCommandInfo>> GetAndCacheMasterPostableCommands()
    {
      // The cached list is returned as the same instance, so callers that modify it change what
      // later callers see.
      if (this.projectLevelMasterPostableCommands != null)
        return this.projectLevelMasterPostableCommands;

      // No logging of its own here; GetMasterPostableCommands writes the entry and exit lines.
      var masterPostableCommands = await GetMasterPostableCommands().ConfigureAwait(false);

      // A null result leaves the cache empty, so the next call fetches again; two overlapping
      // calls can both fetch, and the later assignment wins.
      this.projectLevelMasterPostableCommands = masterPostableCommands;

      return masterPostableCommands;
    }

    /// <summary>
    /// Gets a list of master postable commands.
    /// </summary>
    public async Task<IList<MasterPostableCommandInfo>> GetMasterPostableCommands()
    {
      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetMasterPostableCommands {Environment.CurrentManagedThreadId}", () => ot);

      // Uncached; every call goes to the API, and only GetAndCacheMasterPostableCommands stores
      // the result.
      var result = await Instance.ApiClient.GetMasterPostableCommandsAsync(CompanyId).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetMasterPostableCommands {Environment.CurrentManagedThreadId}", () => ot);

      return result;
    }

    /// <summary>
    /// Gets a list of default master postable commands.
    /// </summary>
    public async Task<IList<MasterPostableCommandInfo>> GetDefaultMasterPostableCommandsAsync()
    {
      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetDefaultMasterPostableCommandsAsync {Environment.CurrentManagedThreadId}", () => ot);

      // Separate endpoint for the default commands; the result is not cached.
      var result = await Instance.ApiClient.GetDefaultMasterPostableCommandsAsync(CompanyId).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetDefaultMasterPostableCommandsAsync {Environment.CurrentManagedThreadId}", () => ot);

      return result;
    }

    /// <summary>
    /// Gets a list of master postable commands from company level info.
    /// </summary>
    public async Task<IList<MasterPostableCommandInfo>> GetCompanyLevelMasterPostableCommands()
    {
      // This cache field is independent of projectLevelMasterPostableCommands, so filling one does
      // not fill the other.
      if (this.companyLevelMasterPostableCommands != null)
        return this.companyLevelMasterPostableCommands;

      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetCompanyLevelMasterPostableCommands {Environment.CurrentManagedThreadId}", () => ot);

      var result = await Instance.ApiClient.GetCompanyLevelMasterPostableCommandsAsync(CompanyId).ConfigureAwait(false);
      // The chained assignment stores the answer in the cache and the local in one step; a null
      // answer is stored as null and causes a refetch on the next call.
      var masterPostableCommands = this.companyLevelMasterPostableCommands = result;

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetCompanyLevelMasterPostableCommands {Environment.CurrentManagedThreadId}", () => ot);

      return masterPostableCommands;
    }

    /// <summary>
    /// Updates the company level config.
    /// </summary>
    public async Task<UpdateCompanySummary> UpdateCompanyConfigAsync(CompanyConfigContainer configContainer, string workspaceGuid = "-")
    {
      // IncludeSharedParameterTransitiveMappings is always true here and in the version 4 and 5
      // updates; only the container and the current Username vary.
      var options = new RequestOptionsUpdateCompanyConfig()
      {
        CompanyConfigContainer = configContainer,
        UserName = Username,
        IncludeSharedParameterTransitiveMappings = true
      };

      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - UpdateCompanyConfigAsync {Environment.CurrentManagedThreadId}", () => ot);

      // Goes to the version 3 update endpoint on the normal-timeout client, with workspaceGuid
      // defaulting to "-".
      var result = await Instance.ApiClient.UpdateCompanyConfig3Async(CompanyId, workspaceGuid, options).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - UpdateCompanyConfigAsync {Environment.CurrentManagedThreadId}", () => ot);

      return result;
    }

    /// <summary>
    /// Updates the company level config.
    /// </summary>
    public async Task<UpdateCompanySummary> UpdateCompanyConfig4Async(CompanyConfigContainer configContainer, int replaceMappingSetId = 0, string workspaceGuid = "-")
    {
      // Adds ReplaceMappingConfigId, passed through even at its default of 0, and sets
      // IsVersion3O3OrLater to true for the version 4 endpoint.
      var options = new RequestOptionsUpdateCompanyConfig()
      {
        CompanyConfigContainer = configContainer,
        UserName = Username,
        IncludeSharedParameterTransitiveMappings = true,
        ReplaceMappingConfigId = replaceMappingSetId,
        IsVersion3O3OrLater = true
      };

      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - UpdateCompanyConfig4Async {Environment.CurrentManagedThreadId}", () => ot);

      var result = await Instance.ApiClient.UpdateCompanyConfig4Async(CompanyId, workspaceGuid, options).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - UpdateCompanyConfig4Async {Environment.CurrentManagedThreadId}", () => ot);

      return result;
    }

    /// <summary>
    /// Updates the company level config.
    /// </summary>
    public async Task<UpdateCompanySummary> UpdateCompanyConfig5Async(
      CompanyConfigContainer configContainer,
      List<MappingConfigReplacementInfo> deleteAndReplaceMappingSetIdList,
      string workspaceGuid = "-")
    {
      // Instead of one replacement id, this takes a list of delete-and-replace entries, passed to
      // the request as given, null included.
      var options = new RequestOptionsUpdateCompanyConfig()
      {
        CompanyConfigContainer = configContainer,
        UserName = Username,
        IncludeSharedParameterTransitiveMappings = true,
        DeleteAndReplaceMappingsetIdList = deleteAndReplaceMappingSetIdList,
        IsVersion3O3OrLater = true
      };

      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - UpdateCompanyConfig5Async {Environment.CurrentManagedThreadId}", () => ot);

      // Sent through ApiClientWithHigherTimeout, unlike the version 3 and 4 updates, which use the
      // normal client.
      var result = await Instance.ApiClientWithHigherTimeout.UpdateCompanyConfig5Async(CompanyId, workspaceGuid, options).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - UpdateCompanyConfig5Async {Environment.CurrentManagedThreadId}", () => ot);

      return result;
    }

    /// <summary>
    /// Save Master Postable Commands.
    /// </summary>
    public async Task<SaveMasterPostableCommandsSummary> SaveMasterPostableCommandsAsync(
      List<MasterPostableCommandInfo> masterPostableCommands,
      List<int?> deletedMasterPostableCommandIdList,
      string userName,
      string workspaceGuid = "-")
    {
      // The user name comes from the userName parameter rather than the Username property, and
      // CompanyId is sent both in the body and as the call's first argument.
      var options = new RequestOptionsMasterPostableCommands()
      {
        CompanyLicenseGuid = CompanyId,
        MasterPostableCommands = masterPostableCommands,
        DeletedMasterPostableCommandIdList = deletedMasterPostableCommandIdList,
        UserName = userName
      };

      var ot = OperationTracker.NewEntry();
      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - SaveMasterPostableCommandsAsync {Environment.CurrentManagedThreadId}", () => ot);

      // Also uses the higher-timeout client; the cached master postable command fields are not
      // cleared or updated here, so cached lists keep their earlier contents.
      var result = await Instance.ApiClientWithHigherTimeout.SaveMasterPostableCommandsAsync(CompanyId, options).ConfigureAwait(false);

      Utils.DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - SaveMasterPostableCommandsAsync {Environment.CurrentManagedThreadId}", () => ot);

      return result;
    }
    #endregion
  }
}
