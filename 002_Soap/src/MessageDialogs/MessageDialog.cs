using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Soap.Windows;

namespace Soap.MessageDialogs
{
    /// <summary>
    /// The program's message box: the message, an optional image and confirmation check box, and
    /// the buttons the call asks for. With a check box, the confirming button waits for it.
    /// </summary>
    public class MessageDialog : SoapWindow
    {
        private bool? _result;

        private MessageDialog(string message, MessageDialogStyle style, string caption, string checkBoxText,
            string imageLink, bool useImageCache, params (string Text, bool? Result)[] buttons)
            : base(null, activeAsParent: true, hideMinMaxButton: true, useSizeAndLocation: false)
        {
            Title = caption ?? (style == MessageDialogStyle.None ? "Guardian" : style.ToString());
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            MaxWidth = 520;

            var panel = new StackPanel { Margin = new Thickness(16) };
            var messageRow = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 12) };
            if (!string.IsNullOrEmpty(imageLink))
            {
                messageRow.Children.Add(new Image
                {
                    Source = LoadImage(imageLink, useImageCache),
                    Width = 16, Height = 16, Margin = new Thickness(0, 0, 8, 0), VerticalAlignment = VerticalAlignment.Top
                });
            }
            messageRow.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 460 });
            panel.Children.Add(messageRow);

            CheckBox checkBox = null;
            if (!string.IsNullOrEmpty(checkBoxText))
            {
                checkBox = new CheckBox { Content = checkBoxText, Margin = new Thickness(0, 0, 0, 12) };
                panel.Children.Add(checkBox);
            }

            var cancelResult = Array.Exists(buttons, b => b.Result == null) ? (bool?)null : false;
            var buttonRow = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (var (text, result) in buttons)
            {
                var button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(6, 0, 0, 0), IsDefault = result == true, IsCancel = result == cancelResult };
                button.Click += (s, e) => { _result = result; Close(); };
                if (result == true && checkBox != null)
                {
                    button.IsEnabled = false;
                    checkBox.Checked += (s, e) => button.IsEnabled = true;
                    checkBox.Unchecked += (s, e) => button.IsEnabled = false;
                }
                buttonRow.Children.Add(button);
            }
            panel.Children.Add(buttonRow);
            Content = panel;
        }

        private static BitmapImage LoadImage(string imageLink, bool useImageCache)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri($"pack://application:,,,/Guardian;component/Resources/{imageLink}");
            if (!useImageCache) image.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
            image.EndInit();
            return image;
        }

        private static bool? Show(string message, MessageDialogStyle style, string caption, string checkBoxText,
            string imageLink, bool useImageCache, params (string Text, bool? Result)[] buttons)
        {
            var dialog = new MessageDialog(message, style, caption, checkBoxText, imageLink, useImageCache, buttons);
            dialog.ShowDialog();
            return dialog._result;
        }

        public static void ShowOKDialog(string message, MessageDialogStyle style = MessageDialogStyle.None)
        {
            Show(message, style, null, null, null, true, (Properties.Resources.Common_Ok, true));
        }

        public static bool ShowOKCancelDialog(string message, MessageDialogStyle style = MessageDialogStyle.None,
            string caption = null, string iconAsset = null, string checkBoxText = null, string imageLink = null, bool isUseCache = true)
        {
            return Show(message, style, caption, checkBoxText, imageLink ?? iconAsset, isUseCache,
                (Properties.Resources.Common_Ok, true), (Properties.Resources.Common_Cancel, false)) == true;
        }

        public static bool ShowYesNoDialog(string message, MessageDialogStyle style = MessageDialogStyle.None,
            string caption = null, string iconAsset = null)
        {
            return Show(message, style, caption, null, iconAsset, true, (Properties.Resources.Common_Yes, true), (Properties.Resources.Common_No, false)) == true;
        }

        /// <summary>
        /// True for yes, false for no, null when cancelled or closed.
        /// </summary>
        public static bool? ShowYesNoCancelDialog(string message, MessageDialogStyle style = MessageDialogStyle.None)
        {
            return Show(message, style, null, null, null, true,
                (Properties.Resources.Common_Yes, true), (Properties.Resources.Common_No, false), (Properties.Resources.Common_Cancel, null));
        }
    }
}
