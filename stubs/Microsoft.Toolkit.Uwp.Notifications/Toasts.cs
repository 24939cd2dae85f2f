// Stand-in for the toast types of Microsoft.Toolkit.Uwp.Notifications 7.1.3 (the package does not
// restore for net48 here). The OS notification service can't be had: shown toasts are kept in an
// in-memory history, and activation comes only from whoever raises it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public class ToastContentBuilder
    {
        private readonly List<string> _texts = new List<string>();
        private readonly ToastArguments _arguments = new ToastArguments();
        private Uri _appLogo;

        public ToastContentBuilder AddText(string text, string hintStyle = null, bool? hintWrap = null, int? hintMaxLines = null)
        {
            var attributes = (hintStyle != null ? $" hint-style=\"{SecurityElement.Escape(hintStyle)}\"" : "")
                + (hintWrap != null ? $" hint-wrap=\"{hintWrap.Value.ToString().ToLowerInvariant()}\"" : "")
                + (hintMaxLines != null ? $" hint-maxLines=\"{hintMaxLines.Value}\"" : "");
            _texts.Add($"<text{attributes}>{SecurityElement.Escape(text)}</text>");
            return this;
        }

        public ToastContentBuilder AddAppLogoOverride(Uri uri)
        {
            _appLogo = uri;
            return this;
        }

        public ToastContentBuilder AddArgument(string key, string value)
        {
            _arguments.Add(key, value);
            return this;
        }

        public XmlDocument GetXml()
        {
            var xml = new StringBuilder();
            xml.Append($"<toast launch=\"{SecurityElement.Escape(_arguments.ToString())}\"><visual><binding template=\"ToastGeneric\">");
            _texts.ForEach(x => xml.Append(x));
            if (_appLogo != null)
                xml.Append($"<image placement=\"appLogoOverride\" src=\"{SecurityElement.Escape(_appLogo.ToString())}\"/>");
            xml.Append("</binding></visual></toast>");
            var doc = new XmlDocument();
            doc.LoadXml(xml.ToString());
            return doc;
        }
    }

    /// <summary>
    /// Toast arguments as "key=value" pairs joined by ';', with '%', ';' and '=' percent-escaped.
    /// </summary>
    public class ToastArguments
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string this[string key] => _values[key];

        public bool Contains(string key) => _values.ContainsKey(key);

        internal ToastArguments Add(string key, string value)
        {
            _values[key] = value;
            return this;
        }

        public static ToastArguments Parse(string toastArgumentsStr)
        {
            var result = new ToastArguments();
            if (string.IsNullOrWhiteSpace(toastArgumentsStr)) return result;
            foreach (var pair in toastArgumentsStr.Split(';'))
            {
                var at = pair.IndexOf('=');
                if (at < 0) result.Add(Unescape(pair), null);
                else result.Add(Unescape(pair.Substring(0, at)), Unescape(pair.Substring(at + 1)));
            }
            return result;
        }

        public override string ToString() =>
            string.Join(";", _values.Select(x => x.Value == null ? Escape(x.Key) : Escape(x.Key) + "=" + Escape(x.Value)));

        private static string Escape(string s) => s.Replace("%", "%25").Replace(";", "%3B").Replace("=", "%3D");

        private static string Unescape(string s) => s.Replace("%3B", ";").Replace("%3D", "=").Replace("%25", "%");
    }

    public class ToastNotificationActivatedEventArgsCompat
    {
        public string Argument { get; set; }
    }

    public class ToastNotifierCompat
    {
        public void Show(ToastNotification notification) => ToastNotificationManagerCompat.History.Add(notification);
    }

    public class ToastNotificationHistoryCompat
    {
        private readonly List<ToastNotification> _shown = new List<ToastNotification>();

        internal void Add(ToastNotification notification)
        {
            lock (_shown) _shown.Add(notification);
        }

        public void Remove(string tag)
        {
            lock (_shown) _shown.RemoveAll(x => x.Tag == tag);
        }

        public void Clear()
        {
            lock (_shown) _shown.Clear();
        }
    }

    public static class ToastNotificationManagerCompat
    {
        // Raised by the OS when the user clicks a toast, which can't happen here.
#pragma warning disable CS0067
        public static event Action<ToastNotificationActivatedEventArgsCompat> OnActivated;
#pragma warning restore CS0067

        public static ToastNotificationHistoryCompat History { get; } = new ToastNotificationHistoryCompat();

        public static ToastNotifierCompat CreateToastNotifier() => new ToastNotifierCompat();

        /// <summary>Clears the toasts this app has shown.</summary>
        public static void Uninstall() => History.Clear();
    }
}
