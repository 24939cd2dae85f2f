/*
 * Measures the space an RTF message needs by rendering it off-screen and reports the size as a
 * dialog result. The constructor keeps the text and hooks Loaded; on load the window shows the
 * text, builds a hidden RichTextBoxControl and polls its extent. It then ends with true plus width
 * and height, or with false. Because DialogResult is set, the window has to be opened with
 * ShowDialog.
 */
using Soap.CustomControls;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Soap.Maintenance.FixRTFExtent
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// Replaced by the constructor argument, which may be null or blank; in that case nothing
        /// is shown, but the same text is still passed on to be measured.
        /// </summary>
        private string rtfMessage = string.Empty;

        public MessageWindow(string rtfMessage)
        {
            this.InitializeComponent();
            this.rtfMessage = rtfMessage;

            this.Loaded += this.MessageWindow_Loaded;
        }

        /// <summary>
        /// Filled only when the dialog result is true; after a false result both extent properties
        /// keep their default of 0.
        /// </summary>
        public double DialogResultExtentHeight { get; set; }

        public double DialogResultExtentWidth { get; set; }

        private async void MessageWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.rtfMessage))
            {
                this.richTextControl.SetRichTextFormatContent(this.rtfMessage);
            }

            // Unsubscribe from the Loaded event to avoid memory leaks
            this.Loaded -= this.MessageWindow_Loaded;

            var extentResult = await this.GetRTFMessageExtent(this.rtfMessage);

            // Width must be positive too. The polling below waits only for height, so a
            // measurement with height 24 and width 0 still ends as false.
            if (extentResult != null && extentResult.ExtentHeight > 0 && extentResult.ExtentWidth > 0)
            {
                this.DialogResultExtentHeight = extentResult.ExtentHeight;
                this.DialogResultExtentWidth = extentResult.ExtentWidth;
                this.DialogResult = true;
            }
            else
            {
                this.DialogResult = false;
            }

            // Close dialog
            this.Close();
        }

        private class RichTextBoxMessageResult
        {
            public double ExtentHeight { get; set; }

            public double ExtentWidth { get; set; }

        }

        private Task<RichTextBoxMessageResult> GetRTFMessageExtent(string rtfDocument)
        {
            var tcs = new TaskCompletionSource<RichTextBoxMessageResult>();

            // Removes a control left from an earlier measurement so that only one hidden editor
            // sits in the grid.
            if (this.hiddenRichTextBoxGrid.Children.Count > 0)
            {
                this.hiddenRichTextBoxGrid.Children.Remove(this.hiddenRichTextBoxGrid.Children[0]);
            }

            RichTextBoxControl rtbControl = new RichTextBoxControl();
            rtbControl.Padding = new Thickness(0, 2, 0, 2);
            rtbControl.Visibility = Visibility.Hidden;

            this.hiddenRichTextBoxGrid.Children.Add(rtbControl);

            this.hiddenRichTextBoxGrid.Visibility = Visibility.Hidden;
            RoutedEventHandler loadedEventHandler = null;

            // Polls up to six times, about 100 ms apart. The first check that sees a positive
            // ExtentHeight completes the task with both extents; if the sixth check, roughly 500
            // ms in, still sees 0, the task completes with null without waiting again.
            loadedEventHandler = async (s, e1) =>
            {
                // Unsubscribe to avoid memory leaks
                rtbControl.richTextEditor.Document.Loaded -= loadedEventHandler;

                int maxChecks = 6;    // 6 checks, 100ms apart

                for (int i = 0; i < maxChecks; i++)
                {
                    if (rtbControl.richTextEditor.ExtentHeight > 0)
                    {
                        RichTextBoxMessageResult result = new RichTextBoxMessageResult
                        {
                            ExtentHeight = rtbControl.richTextEditor.ExtentHeight,
                            ExtentWidth = rtbControl.richTextEditor.ExtentWidth
                        };

                        this.hiddenRichTextBoxGrid.Visibility = Visibility.Collapsed;

                        tcs.SetResult(result);
                        break;
                    }
                    else if (i == maxChecks - 1)
                    {
                        this.hiddenRichTextBoxGrid.Visibility = Visibility.Collapsed;
                        tcs.SetResult(null); // Timeout reached
                        break;
                    }

                    await Task.Delay(100); // Wait before checking again
                }
            };

            // Hooked before the content is set so a Loaded raised while loading is not missed; the
            // task is completed only inside this handler, so it stays pending until the document
            // raises Loaded.
            rtbControl.richTextEditor.Document.Loaded += loadedEventHandler;
            rtbControl.SetRichTextFormatContent(rtfDocument);

            return tcs.Task;
        }
    }
}
