using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using Microsoft.Win32;

namespace Soap.Utils
{
    /// <summary>
    /// Window placement and UI choices kept per user in the registry
    /// (HKEY_CURRENT_USER\Software\Guardian\UIState), so windows reopen where they were left.
    /// </summary>
    public class PersistentUIStateManager
    {
        private const string UIStateKey = @"Software\Guardian\UIState";
        private const string ExtraParameterPrefix = "Extra_";

        private static readonly Lazy<PersistentUIStateManager> instance = new Lazy<PersistentUIStateManager>(() => new PersistentUIStateManager());

        public static PersistentUIStateManager Instance => instance.Value;

        public bool IsUIAdvanceModeOn
        {
            get
            {
                using (var key = Registry.CurrentUser.OpenSubKey(UIStateKey))
                {
                    return key?.GetValue(nameof(IsUIAdvanceModeOn)) as string == bool.TrueString;
                }
            }
            set
            {
                using (var key = Registry.CurrentUser.CreateSubKey(UIStateKey))
                {
                    key.SetValue(nameof(IsUIAdvanceModeOn), value.ToString());
                }
            }
        }

        /// <summary>
        /// The stored placement of this kind of window (in the given section, when windows of one
        /// kind are kept apart); none when nothing was stored.
        /// </summary>
        public WindowRect GetWindowRect(Window window, string section)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(GetWindowKey(window, section)))
            {
                if (key == null)
                {
                    return null;
                }

                var rect = new WindowRect
                {
                    Left = ReadDouble(key, nameof(WindowRect.Left)),
                    Top = ReadDouble(key, nameof(WindowRect.Top)),
                    Width = ReadDouble(key, nameof(WindowRect.Width)),
                    Height = ReadDouble(key, nameof(WindowRect.Height))
                };

                foreach (var name in key.GetValueNames())
                {
                    if (name.StartsWith(ExtraParameterPrefix, StringComparison.Ordinal))
                    {
                        var text = key.GetValue(name) as string;
                        object value = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : (object)text;
                        rect.ExtraParameters.Add(new KeyValuePair<string, object>(name.Substring(ExtraParameterPrefix.Length), value));
                    }
                }

                return rect;
            }
        }

        public void SetWindowRect(Window window, string section, WindowRect rect)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(GetWindowKey(window, section)))
            {
                WriteDouble(key, nameof(WindowRect.Left), rect.Left);
                WriteDouble(key, nameof(WindowRect.Top), rect.Top);
                WriteDouble(key, nameof(WindowRect.Width), rect.Width);
                WriteDouble(key, nameof(WindowRect.Height), rect.Height);

                foreach (var extraParameter in rect.ExtraParameters)
                {
                    var text = extraParameter.Value is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : extraParameter.Value?.ToString();
                    key.SetValue(ExtraParameterPrefix + extraParameter.Key, text ?? string.Empty);
                }
            }
        }

        private static string GetWindowKey(Window window, string section)
        {
            var windowKey = UIStateKey + @"\" + window.GetType().FullName;
            return string.IsNullOrEmpty(section) ? windowKey : windowKey + @"\" + section;
        }

        private static double? ReadDouble(RegistryKey key, string name)
        {
            return double.TryParse(key.GetValue(name) as string, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : (double?)null;
        }

        private static void WriteDouble(RegistryKey key, string name, double? value)
        {
            if (value.HasValue)
            {
                key.SetValue(name, value.Value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }

    /// <summary>
    /// A window's stored placement, and values the window keeps with it (such as a panel's width).
    /// </summary>
    public class WindowRect
    {
        public double? Left { get; set; }

        public double? Top { get; set; }

        public double? Width { get; set; }

        public double? Height { get; set; }

        public List<KeyValuePair<string, object>> ExtraParameters { get; set; } = new List<KeyValuePair<string, object>>();
    }
}
