/*
 * A plain data holder that pairs string identifiers, a module number and an untyped payload with a
 * Windows ToastNotification; it has no logic, so callers set and read every property.
 */
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using Soap.MVVM;
using System.Xml.Serialization;
using Windows.UI.Notifications;

namespace Soap.Model.Notifications
{
    public class WindowToastNotification
    {
        public string Id { get; set; }
        public string CompanyLicenseGuid { get; set; }
        public string TargetGuid { get; set; }

        public string ToastCollectionId { get; set; }
        public int ModuleID { get; set; }
        public object Data { get; set; }

        public ToastNotification ToastNotification { get; set; }
    }
}
