/*
 * Defines a client contract with one asynchronous call that fetches an impact report and returns
 * the full HTTP operation response, following the Microsoft.Rest pattern of optional custom
 * headers and a cancellation token.
 */
using Soap.CloudProperties.Models;
using Soap.CompanySettings.ProjectsFeed.Filter;
using Soap.CustomControls;
using Soap.CustomControls.Alert;
using Soap.Events.General;
using Soap.GuardianDTOContract;
using Soap.GuardianLists;
using Soap.GuardianProperties;
using Soap.GuardianProperties.TaskDialogs;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.Mapping;
using Soap.Mapping.ClientModel;
using Soap.Models;
using Soap.Models.Enums;
using Soap.VisualHierarchy;
using Soap;
using MelreNix.Model;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

using Soap.MVVM.Converters;
using System.Runtime.Caching;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Serialization;
using Autodesk.Revit;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;


namespace Soap
{
    public interface ITech
    {
        /// <summary>
        /// Both trailing arguments have defaults: customHeaders is null and cancellationToken is
        /// CancellationToken.None, so callers can pass only detailed. The result wraps the
        /// ImpactReport in an HttpOperationResponse, which exposes the HTTP response as well as the
        /// body.
        /// </summary>
        Task<Microsoft.Rest.HttpOperationResponse<Models.ImpactReport>> CachingImpactStatsWithHttpMessagesAsync(bool detailed, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> customHeaders = default(System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>), System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }
}
