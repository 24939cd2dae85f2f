using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using Soap.Mapping;
using Soap.Properties;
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
        /// [JsonIgnore] members stay at their defaults); none for none. Where Soap.Extensions is
        /// imported too, its DeepClone (which needs no settings) is the one chosen.
        /// </summary>
        public static T DeepClone<T>(this T source, JsonSerializerSettings settings = null)
        {
            if (source == null)
            {
                return default;
            }

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source, settings), settings);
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
        public static void RefreshIfNotDeferred(this ICollectionView collectionView)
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
        /// Whether the view is inside a DeferRefresh, when a refresh is not allowed.
        /// </summary>
        public static bool IsCollectionViewOnDeferredRefresh(CollectionView collectionView)
        {
            // CollectionView tells this only to its subclasses.
            var isRefreshDeferred = typeof(CollectionView).GetProperty("IsRefreshDeferred", BindingFlags.Instance | BindingFlags.NonPublic);
            return collectionView != null && isRefreshDeferred?.GetValue(collectionView) is true;
        }

        /// <summary>Whether the mode steps in with a prompt: Guide or Prevent.</summary>
        public static bool IsInterventionModeType_GuideOrPrevent(this InterventionModeType interventionModeType)
        {
            return interventionModeType == InterventionModeType.Guide || interventionModeType == InterventionModeType.Prevent;
        }

        /// <summary>
        /// A saved transaction name that names one of the add-in's texts shows as that text in the
        /// current language; any other name stays as it is.
        /// </summary>
        public static string GetLocalizedTransactionName(string transactionName)
        {
            if (string.IsNullOrWhiteSpace(transactionName))
            {
                return transactionName;
            }

            return Resources.ResourceManager.GetString(transactionName, Resources.Culture) ?? transactionName;
        }

        /// <summary>
        /// The name with every character a file name can't hold replaced by '_'.
        /// </summary>
        public static string GetFilSystemCompatibleName(this string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            var invalidChars = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalidChars.Contains(c) ? '_' : c).ToArray());
        }

        /// <summary>
        /// Adds the item unless an item with the same key (a namesake) is there: then, with
        /// replaceNamesake, the namesake is taken out (given back in removed) and the item added;
        /// without it nothing changes. Returns the item when it was added, else null.
        /// </summary>
        public static T AddToListWithNamesakeOptions<T, TKey>(this ICollection<T> list, T item, Func<T, TKey> keySelector, bool replaceNamesake, out T removed) where T : class
        {
            removed = null;
            if (list == null || item == null)
            {
                return null;
            }

            var key = keySelector(item);
            var namesake = list.FirstOrDefault(x => x != null && EqualityComparer<TKey>.Default.Equals(keySelector(x), key));
            if (namesake != null)
            {
                if (!replaceNamesake)
                {
                    return null;
                }

                list.Remove(namesake);
                removed = namesake;
            }

            list.Add(item);
            return item;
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
