/*
 * Adds an update button to a Revit ribbon panel when a newer release is reported. UpdateService
 * starts CheckForUpdates on a background task and, on the calling thread, waits in
 * TryToCreateUpdateButton for that task to fill one shared ButtonInfo. NotificationCallBack then
 * builds the button from it and stores both in static fields on SoapApplication. The ButtonInfo's
 * IsDoneLoading flag is the only signal between the two threads, and it is set only once a newer
 * version has been fully described. AdsClicks separately gathers the user name, add-in version and
 * first processor and baseboard identifiers through WMI.
 */
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Soap.Mapping;
using Soap.Properties;
using Soap.Revit.Applications;
using Soap.Utils;
using System;
using System.Diagnostics;
using System.Management;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Soap.Notifications
{
    public class NotificationManager
    {
        /// <summary>
        /// Must run on the thread that owns the ribbon, because the button is added synchronously
        /// from here while the check runs in parallel; the same ButtonInfo instance is handed to
        /// both sides.
        /// </summary>
        public void UpdateService(RibbonPanel panel)
        {
            var assembly = Assembly.GetExecutingAssembly();
            var buttonInfo = new ButtonInfo();

            Task.Factory.StartNew(() => CheckForUpdates(assembly, buttonInfo));

            //here I try and create the button real quick, using a wait loop
            //otherwise the revit splash screen keeps control of the ribbon and
            //will not allow me to create the button even if I invoke on the main thread

            TryToCreateUpdateButton(panel, buttonInfo);
        }

        /// <summary>
        /// Spins without sleeping until the background check reports done or 2500 ms pass. Loaded
        /// with a name adds the button, loaded without a name adds nothing, and a timeout adds
        /// nothing. Since IsDoneLoading is set only when a newer version was found, an up-to-date
        /// install, an offline machine or a failed check all leave through the timeout, so this
        /// call blocks for about 2.5 s in those cases.
        /// </summary>
        private void TryToCreateUpdateButton(RibbonPanel panel, ButtonInfo buttonInfo)
        {
            var stopwatch = new Stopwatch();
            stopwatch.Start();
            while (true)
            {
                if ((buttonInfo.IsDoneLoading) && (!string.IsNullOrWhiteSpace(buttonInfo.Name)))
                {
                    NotificationCallBack(buttonInfo, panel);
                    break;
                }

                if ((buttonInfo.IsDoneLoading) && (string.IsNullOrWhiteSpace(buttonInfo.Name)))
                {
                    break;
                }

                // A check still running after 2500 ms is abandoned here; anything it fills in
                // later is not turned into a button by this method.
                if (stopwatch.ElapsedMilliseconds > 2500)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The trimmed name serves as both the button's internal name and its label; Revit locates
        /// the UpdateCommand type it runs through this assembly's path and the full class name.
        /// </summary>
        private void NotificationCallBack(ButtonInfo buttonInfo, RibbonPanel panel)
        {

            var assembly = Assembly.GetExecutingAssembly();
            var assemblyNamespacePrefix = "Soap";

            if (buttonInfo != null)
            {
                if (!string.IsNullOrWhiteSpace(buttonInfo.Name))
                {
                    // The pattern check skips all configuration if AddItem returns anything other
                    // than a PushButton.
                    if (panel.AddItem(
                        new PushButtonData(
                        buttonInfo.Name, buttonInfo.Name,
                        assembly.Location,
                        assemblyNamespacePrefix + ".Revit.Commands.UpdateCommand")) is PushButton pushButton)
                    {
                        // The bitmaps were frozen on the background thread; cloning gives the
                        // button its own copies.
                        pushButton.LargeImage = (BitmapSource)buttonInfo.LargeImage.Clone();
                        pushButton.Image = (BitmapSource)buttonInfo.Image.Clone();

                        pushButton.ToolTip = buttonInfo.ToolTip;
                        pushButton.LongDescription = buttonInfo.LongDescription;

                        // Revit consults this class to decide whether the button is enabled.
                        pushButton.AvailabilityClassName = $"{assemblyNamespacePrefix}.Revit.Applications.AvailabilityAlways";

                        // Kept in static fields so other code can reach the button and its link
                        // after startup.
                        SoapApplication.updatePluginPushButton = pushButton;
                        SoapApplication.UpdateButtonInfo = buttonInfo;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the helper yields a null or empty string, or when fetching or
        /// deserializing throws; CheckForUpdates treats null as no update available.
        /// </summary>
        private GuardianUpdateInfoResponse GetLastestGuardianInfo()
        {
            try
            {
                var response = MelreNixAppHelper.Instance.GetLastestGuardianInfo();

                if (!string.IsNullOrEmpty(response))
                {
                    var info = JsonConvert.DeserializeObject<GuardianUpdateInfoResponse>(response);

                    return info;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// All values are captured once, in the constructor.
        /// </summary>
        public class AdsClicks
        {
            public string User { get; set; }
            public string ProcessorId { get; }
            public string MotherboardId { get; }
            public string AppVersion { get; }
            public string Ad { get; set; }

            public AdsClicks()
            {
                User = Environment.UserName;
                AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                // Only the first processor returned by WMI is read; if none comes back,
                // ProcessorId stays null. The baseboard query below follows the same rule for its
                // serial number.
                foreach (var managementObject in new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor").Get())
                {
                    ProcessorId = (string)managementObject["ProcessorId"];
                    break;
                }

                foreach (var managementObject in new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard").Get())
                {
                    MotherboardId = (string)managementObject["SerialNumber"];
                    break;
                }
            }
        }

        /// <summary>
        /// Fills updateButtonInfo on a background thread. No connection, no reply, an unparsable
        /// version, a version that is not newer or any exception all return without setting
        /// IsDoneLoading.
        /// </summary>
        private void CheckForUpdates(Assembly assembly, ButtonInfo updateButtonInfo)
        {
            if (InternetConnection.IsConnectedToInternet())
            {
                try
                {
                    string currentVersion = assembly.GetName().Version.ToString();

                    GuardianUpdateInfoResponse response = GetLastestGuardianInfo();
                    var lastestAvailAbleAppInfo = response?.LatestVersionInfo;

                    if (lastestAvailAbleAppInfo == null)
                    {
                        return;
                    }

                    string latestVersion = lastestAvailAbleAppInfo.Version;

                    // Recorded before the comparison, so it is set even when the installed version
                    // is already current.
                    Global.LATEST_AVAIALABLE_GUARDIAN_VERSION = latestVersion;

                    if (Version.TryParse(currentVersion, out var parsedCurrentVersion))
                        if (Version.TryParse(latestVersion, out var parsedLatestVersion))
                            if (lastestAvailAbleAppInfo != null)
                                if (parsedLatestVersion > parsedCurrentVersion)
                                {
                                    // The leading spaces are removed again by the trimming getter
                                    // of ButtonInfo.Name, so readers see the plain name.
                                    var name = "  " + lastestAvailAbleAppInfo.Name;

                                    updateButtonInfo.Name = name;
                                    updateButtonInfo.ToolTip = lastestAvailAbleAppInfo.ToolTip;
                                    updateButtonInfo.LongDescription = lastestAvailAbleAppInfo.LongDescription;

                                    var link = lastestAvailAbleAppInfo.Link;

                                    // A blank link falls back to the default download link from
                                    // the resources.
                                    if (!string.IsNullOrWhiteSpace(link))
                                    {
                                        updateButtonInfo.Link = link;
                                    }
                                    else
                                    {
                                        updateButtonInfo.Link = Resources.Ads_DefaultDownloadLink;
                                    }

                                    // A failed image load is ignored and leaves that image null.
                                    // Freezing makes the bitmap usable from the UI thread that
                                    // builds the button.
                                    try
                                    {
                                        updateButtonInfo.LargeImage = BitmapSourceUtils.CreateFromResource("GuardianDownload32.png");
                                        updateButtonInfo.LargeImage.Freeze();
                                    }
                                    catch
                                    {
                                    }

                                    try
                                    {
                                        updateButtonInfo.Image = BitmapSourceUtils.CreateFromResource("GuardianDownload16.png");
                                        updateButtonInfo.Image.Freeze();
                                    }
                                    catch
                                    {
                                    }

                                    // Set last so that the waiting loop finds every other field
                                    // already filled when it sees the flag.
                                    updateButtonInfo.IsDoneLoading = true;
                                }
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Shared between the background check, which writes it, and the ribbon code, which polls
        /// it.
        /// </summary>
        public class ButtonInfo
        {
            private string name;

            public string Name
            {
                // Trims on every read: a stored "  Update" is read back as "Update".
                get => name.Trim();
                set => name = value;
            }

            private string toolTip;
            public string ToolTip { get => toolTip; set => toolTip = value; }

            private string longDescription;
            public string LongDescription { get => longDescription; set => longDescription = value; }

            private BitmapImage largeImage;
            public BitmapImage LargeImage { get => largeImage; set => largeImage = value; }

            private BitmapImage image;
            public BitmapImage Image { get => image; set => image = value; }

            private string link;
            public string Link { get => link; set => link = value; }

            public bool IsDoneLoading { get; set; }

            /// <summary>
            /// Starts with empty strings so the trimming Name getter has a value to trim before any
            /// update is found.
            /// </summary>
            public ButtonInfo()
            {
                Name = "";
                ToolTip = "";
                LongDescription = "";
                LargeImage = null;
                Image = null;
                Link = "";
            }
        }
    }
}
