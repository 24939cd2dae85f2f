using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Threading;
using Newtonsoft.Json;
using Soap.Extensions;
using Soap.GuardianProperties;

namespace Soap.Utils
{
    /// <summary>
    /// Common helpers of the program: letting the UI catch up during long work on its thread,
    /// copying and (de)serializing models, enum captions, opening links, the add-in's version.
    /// </summary>
    public static partial class SoapCommonUtils
    {
        /// <summary>
        /// Runs the UI messages waiting on this thread's dispatcher, and keeps doing so for the
        /// given time, so progress and busy indicators can draw while the caller works.
        /// </summary>
        public static void DoEvents(int milliseconds = 0)
        {
            var stopwatch = Stopwatch.StartNew();
            do
            {
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            }
            while (stopwatch.ElapsedMilliseconds < milliseconds);
        }

        /// <summary>
        /// A copy made by a JSON round trip, so it holds what the model serializes (its
        /// [JsonIgnore] members stay at their defaults); none for none.
        /// </summary>
        public static T DeepClone<T>(T source)
        {
            if (source == null)
            {
                return default;
            }

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        public static string GetEnumDescription(Enum value)
        {
            return value.GetDescription();
        }

        public static string JsonSerialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T JsonDeserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }

        /// <summary>
        /// Opens the address with the program the system has for it (the browser for a web page).
        /// </summary>
        public static void OpenURL(string url)
        {
            Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>
        /// Whether the link is of the kind: an e-mail address (with or without mailto:), a file or
        /// folder (a drive or network path, or file:), or a web address (http or https).
        /// </summary>
        public static bool IsValidInput(string link, HyperLinkType hyperLinkType)
        {
            if (string.IsNullOrWhiteSpace(link))
            {
                return false;
            }

            var text = link.Trim();
            Uri.TryCreate(text, UriKind.Absolute, out var uri);
            switch (hyperLinkType)
            {
                case HyperLinkType.Email:
                    return uri?.Scheme == Uri.UriSchemeMailto || Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
                case HyperLinkType.Folder:
                    return uri?.Scheme == Uri.UriSchemeFile;
                case HyperLinkType.Web:
                    return uri?.Scheme == Uri.UriSchemeHttp || uri?.Scheme == Uri.UriSchemeHttps;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Refreshes the view, except while an item of it is being added or edited, when a refresh
        /// is not allowed.
        /// </summary>
        public static void RefreshIfNotDeferred(ICollectionView collectionView)
        {
            if (collectionView == null)
            {
                return;
            }

            if (collectionView is IEditableCollectionView editableView && (editableView.IsAddingNew || editableView.IsEditingItem))
            {
                return;
            }

            collectionView.Refresh();
        }

        /// <summary>
        /// The version of this add-in's assembly.
        /// </summary>
        public static string GetGuardianCurrentVersion()
        {
            return typeof(SoapCommonUtils).Assembly.GetName().Version?.ToString();
        }
    }
}
