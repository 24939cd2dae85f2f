/*
 * Looks up a project by its cookie and applies bulk updates to many projects at once, keyed by
 * their cookies. The updates set the archive flag, the mapping set or a project config setting.
 * Each bulk call sends the current user name with the cookie list and converts the server's result
 * into a List. Every method logs entry and exit under its own tracker entry.
 */
using Soap.Models;
using Soap.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Soap.Mapping
{
    public partial class MelreNixAppHelper
    {
        public async Task<ProjectInfo> GetProjectInfoByCookieAsync(string projectCookie)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - GetProjectInfoByCookieAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            var projectObj = await Instance.ApiClient.GetProjectInfoByCookieAsync(CompanyId, projectCookie).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - GetProjectInfoByCookieAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            return projectObj;
        }


        /// <summary>
        /// The setArchived flag goes to the server as is, so the same method is used both to set
        /// and to clear the flag.
        /// </summary>
        public async Task<List<ProjectInfo>> UpdateArchiveFlagByProjectCookieAsync(List<string> projectCookies, bool setArchived)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - UpdateArchiveFlagByProjectCookieAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);


            // The request bundles the current Username with the cookies. The third constructor
            // argument is fixed at true here and in UpdateMapsetByProjectCookieAsync.
            var projectInfos = await Instance.ApiClient.UpdateArchiveFlagByProjectCookieV2Async(CompanyId, setArchived,
                                                  new RequestOptionUserNameAndProjectCookies(Username, projectCookies, true)).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - UpdateArchiveFlagByProjectCookieAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            // ToList builds a new List from whatever the server returns. A null result stays null
            // rather than becoming an empty list, so callers must check for null.
            return projectInfos?.ToList();
        }


        public async Task<List<ProjectInfo>> UpdateMapsetByProjectCookieAsync(List<string> projectCookies, int mapsetId)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - UpdateMapsetByProjectCookieAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);


            // The target mapping set id goes as a separate argument, beside the shared
            // user-and-cookies request.
            var projectInfos = await Instance.ApiClient.UpdateMapsetByProjectCookieV2Async(CompanyId, mapsetId,
                                                  new RequestOptionUserNameAndProjectCookies(Username, projectCookies, true)).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - UpdateMapsetByProjectCookieAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            return projectInfos?.ToList();
        }

        /// <summary>
        /// The arguments go into the request in a different order: configGuid, settingName, then
        /// Username, then the cookies.
        /// </summary>
        public async Task<List<ProjectInfo>> UpdateProjectConfigByProjectCookieAsync(string configGuid, string settingName, List<string> projectCookies)
        {
            var ot = OperationTracker.NewEntry();
            DiagnosticLogging.Instance.LogIfEnabled(() => $"Entering - UpdateProjectConfigByProjectCookieAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);


            // This uses a separate request type that carries the config GUID and setting name
            // along with the user and cookies. No trailing flag is passed.
            var projectInfos = await Instance.ApiClient.UpdateProjectConfigByProjectCookieAsync(CompanyId, new RequestOptionUpdateProjectConfigForProjectCookies(configGuid, settingName, Username, projectCookies)).ConfigureAwait(false);

            DiagnosticLogging.Instance.LogIfEnabled(() => $"Exiting - UpdateProjectConfigByProjectCookieAsync {Thread.CurrentThread.ManagedThreadId}", () => ot);

            return projectInfos?.ToList();
        }



    }
}
