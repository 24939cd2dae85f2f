/*
 * Looks up a fresh copy of a project configuration through the session's shared basic cache, keyed
 * by the config's guid and UTC modification date.
 */
using Soap.Models;
using Soap.SessionCaching;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Newtonsoft.Json;
using System.Net.Http;
using System.Windows.Threading;
using System.Windows.Controls;
using Visibility = System.Windows.Visibility;
using Newtonsoft.Json.Linq;
using System.Net.NetworkInformation;
using System.Security.Policy;
using Soap.Tools;

namespace Soap.CompanySettings
{
    public partial class ProjectsViewModel : Soap.MVVM.ViewModelBase
    {
        public static async Task<ProjectConfig> GetUpdatedProjectConfig(ProjectConfig projectConfig)
        {
            // A null config short-circuits to null without touching the cache.
            if (projectConfig == null) return null;
            // Nothing runs after this await, so ConfigureAwait(false) skips hopping back to the
            // caller's dispatcher thread before returning.
            return await SessionLightCacheSync.Instance.BasicCache.FetchUpdatedProjectConfigDetails
                (projectConfig.ProjectConfigGuid, projectConfig.ModifiedDateUtc).ConfigureAwait(false);
        }
    }
}
