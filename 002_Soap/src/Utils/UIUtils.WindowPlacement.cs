using System.Collections.Generic;
using System.Windows;

namespace Soap.Utils
{
    public static partial class UIUtils
    {
        /// <summary>
        /// Puts the window where it was last stored, with its stored size unless ignoreSize; false
        /// when nothing was stored.
        /// </summary>
        public static bool ApplyWindowSizeAndLocation(Window window, string section = null, bool ignoreSize = false)
        {
            var rect = GetWindowSizeAndLocation(window, section);
            if (rect == null)
            {
                return false;
            }

            if (rect.Left.HasValue && rect.Top.HasValue)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = rect.Left.Value;
                window.Top = rect.Top.Value;
            }

            if (!ignoreSize)
            {
                if (rect.Width > 0) window.Width = rect.Width.Value;
                if (rect.Height > 0) window.Height = rect.Height.Value;
            }

            return true;
        }

        /// <summary>
        /// Stores the window's place and size. width is the width of a panel the window shows
        /// besides its own content, left out of the stored width.
        /// </summary>
        public static void StoreWindowSizeAndLocation(Window window, double width = 0, List<KeyValuePair<string, object>> extraParams = null)
        {
            var rect = new WindowRect
            {
                Left = window.Left,
                Top = window.Top,
                Width = window.ActualWidth - width,
                Height = window.ActualHeight
            };

            if (extraParams != null)
            {
                rect.ExtraParameters.AddRange(extraParams);
            }

            PersistentUIStateManager.Instance.SetWindowRect(window, null, rect);
        }

        public static WindowRect GetWindowSizeAndLocation(Window window, string section)
        {
            return PersistentUIStateManager.Instance.GetWindowRect(window, section);
        }
    }
}
