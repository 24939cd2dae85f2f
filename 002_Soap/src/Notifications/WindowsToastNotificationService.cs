/*
 * Shows Windows toast notifications and tracks each one in a concurrent dictionary under a freshly
 * generated id. That id is also written into the toast's arguments and its Tag, so an activation
 * can be mapped back to its entry, published through the application's event aggregator, and
 * removed both from tracking and from the notification history. Start subscribes to activations,
 * and Shutdown detaches, forgets all entries and uninstalls the compat layer.
 */
using Microsoft.Toolkit.Uwp.Notifications;
using Soap.Events.General;
using Soap.Model.Notifications;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace Soap.Notifications
{
    public class WindowsToastNotificationService
    {
        /// <summary>
        /// Holds every toast shown through this service and not yet removed, keyed by its generated
        /// id.
        /// </summary>
        private readonly ConcurrentDictionary<string, WindowToastNotification> _notifications = new ConcurrentDictionary<string, WindowToastNotification>();

        public void Start()
        {
            // Removing before adding keeps a single subscription even when Start is called more
            // than once.
            ToastNotificationManagerCompat.OnActivated -= ToastNotificationManagerCompat_OnActivated;
            ToastNotificationManagerCompat.OnActivated += ToastNotificationManagerCompat_OnActivated;
        }

        public void Shutdown()
        {
            ToastNotificationManagerCompat.OnActivated -= ToastNotificationManagerCompat_OnActivated;
            _notifications.Clear();
            ToastNotificationManagerCompat.Uninstall();
        }

        /// <summary>
        /// Does nothing when moduleId is 0 or the license guid is blank. Blank text lines are left
        /// out, and the first line is limited to one displayed line.
        /// </summary>
        public async Task AddNotificationAsync(int moduleId, string companyLicenseGuid, string targetGuid, string text1, string text2, object data, Uri appLogoUri = null)
        {
            if (moduleId == 0)
                return;

            if (string.IsNullOrWhiteSpace(companyLicenseGuid))
                return;

            // One fresh id ties together the activation argument, the Tag used for history removal
            // and the dictionary key.
            var id = Guid.NewGuid().ToString();

            var builder = new ToastContentBuilder();

            if (!string.IsNullOrWhiteSpace(text1))
                builder.AddText(text1, null, null, 1);
            if (!string.IsNullOrWhiteSpace(text2))
                builder.AddText(text2, null, null, null);

            if (appLogoUri != null)
            {
                builder.AddAppLogoOverride(appLogoUri);
            }

            builder.AddArgument("id", id);

            var toast = new global::Windows.UI.Notifications.ToastNotification(builder.GetXml());
            toast.Tag = id;

            var toastNotification = new WindowToastNotification
            {
                ModuleID = moduleId,
                Id = id,
                CompanyLicenseGuid = companyLicenseGuid,
                TargetGuid = targetGuid,
                Data = data,
                ToastNotification = toast
            };

            // Tracked before it is shown, so an activation arriving right after display can still
            // find it.
            _notifications.TryAdd(id, toastNotification);

            await UIUtils.UIDispatcher.InvokeAsync(() =>
            {
                ToastNotificationManagerCompat.CreateToastNotifier().Show(toast);
            });
        }

        /// <summary>
        /// Only ids still tracked are removed from the history; unknown or already removed ids are
        /// ignored. History.Remove matches the Tag set when the toast was created.
        /// </summary>
        public async Task RemoveNotificationAsync(string toastId)
        {
            if (!string.IsNullOrWhiteSpace(toastId))
            {
                if (_notifications.TryRemove(toastId, out var notification))
                {
                    await UIUtils.UIDispatcher.InvokeAsync(() =>
                    {
                        ToastNotificationManagerCompat.History.Remove(toastId);
                    });
                }
            }
        }

        /// <summary>
        /// Looks the entry up by its Id, so an instance not tracked by this service is ignored.
        /// </summary>
        public async Task RemoveNotificationAsync(WindowToastNotification windowToastNotification)
        {
            if (windowToastNotification == null)
                return;

            if (_notifications.TryGetValue(windowToastNotification.Id, out var notification))
            {
                await RemoveNotificationAsync(notification.Id);
            }
        }

        /// <summary>
        /// Selection rules: both arguments blank picks all toasts; a blank projectGuid picks toasts
        /// of that license with no target; otherwise license and target must both match. Example:
        /// ("A", null) removes license A's untargeted toasts but keeps A's project toasts. The
        /// selection is copied to a list before removing, and any exception is swallowed.
        /// </summary>
        public async Task RemoveNotificationsAsync(string companyLicenseGuid, string projectGuid)
        {
            try
            {
                var values = Enumerable.Empty<WindowToastNotification>();

                if (string.IsNullOrWhiteSpace(companyLicenseGuid) && string.IsNullOrWhiteSpace(projectGuid))
                {
                    values = _notifications.Values?.ToList();
                }
                else if (string.IsNullOrWhiteSpace(projectGuid))
                {
                    values = _notifications.Values.Where(x =>
                    string.Equals(x.CompanyLicenseGuid, companyLicenseGuid) &&
                    string.IsNullOrWhiteSpace(x.TargetGuid))?.ToList();
                }
                else
                {
                    values = _notifications.Values.Where(x =>
                    string.Equals(x.CompanyLicenseGuid, companyLicenseGuid) &&
                    string.Equals(x.TargetGuid, projectGuid))?.ToList();
                }

                if (values.Any())
                {
                    foreach (var item in values)
                    {
                        await RemoveNotificationAsync(item).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes every tracked toast by passing two nulls to the filtering overload.
        /// </summary>
        public async Task RemoveNotificationsAsync()
        {
            await RemoveNotificationsAsync(null, null).ConfigureAwait(false);
        }

        /// <summary>
        /// Runs when the user activates a toast: the tracked entry, if any, is published as
        /// WindowToastNotificationActivatedEvent and the toast is then removed. Being async void,
        /// nothing awaits it, so failures are caught and dropped here.
        /// </summary>
        private async void ToastNotificationManagerCompat_OnActivated(ToastNotificationActivatedEventArgsCompat e)
        {
            try
            {
                // The "id" argument added in AddNotificationAsync is what links this activation
                // back to its entry.
                var toastArgs = ToastArguments.Parse(e.Argument);

                if (toastArgs is not null)
                {
                    if (toastArgs.Contains("id"))
                    {
                        var id = toastArgs["id"];

                        if (id is not null)
                        {
                            if (!string.IsNullOrWhiteSpace(id))
                            {
                                if (_notifications.TryGetValue(id, out var notification))
                                {
                                    SoapApplication.EventAggregator
                                        .GetEvent<WindowToastNotificationActivatedEvent>()
                                        .Publish(notification);
                                }

                                await RemoveNotificationAsync(id).ConfigureAwait(false);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
