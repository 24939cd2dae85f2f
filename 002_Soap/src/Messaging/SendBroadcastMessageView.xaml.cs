/*
 * Hosts the editor window for composing or re-editing a broadcast message: a subject box, a rich
 * text editor, and buttons to preview or send. After the window loads, the view model fills the
 * message and this code pushes its RTF and minimum width into the editor on the UI dispatcher.
 * Both Preview and Send first measure the current RTF in a hidden rich text box to set
 * ExtentHeight, ExtentWidth and ContentMinWidth, and only then call the view model. A toolbar
 * action can insert a Revit active-view screenshot that links back to the view through a
 * query-string URL.
 */
using System;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Soap.CompanySettings;
using Soap.CustomControls;
using Soap.Models;
using Soap.Properties;
using Soap.Utils;
using Soap.Windows;
using Autodesk.Revit.DB;
using System.Threading.Tasks;
using Soap.SignalR;

namespace Soap.Messaging
{
    /// <summary>
    /// Interaction logic for SendBroadcastMessageView.xaml
    /// </summary>
    public partial class SendBroadcastMessageView : SoapWindow, IViewManager
    {
        /// <summary>
        /// Guards the screenshot insert so that clicks arriving while one insert and its one-second
        /// hold are in progress are ignored.
        /// </summary>
        private bool _includeScreenshotAlreadyClicked;

        /// <summary>
        /// Creates a new <see cref="SendBroadcastMessageView"/>.
        /// </summary>
        public SendBroadcastMessageView(Window parentWindow, bool isModal = true) : base(parentWindow, false, true, true, false, false, false, isModal)
        {
            InitializeComponent();            
            // Every edit reruns the view model's message validation and then the preview button
            // state. Both are skipped until a view model is the DataContext.
            richTextControl.RichTextChanged += (s, e) =>
            {
                if (ViewModel == null)
                {
                    return;
                }
                ViewModel.MessageValidation();
                ValidateAndEnableButtons();
            };
            // A subject change refreshes only the button state; it does not rerun message
            // validation.
            MessageSubjectTextBox.TextChanged += (s, e) =>
            {
                if (ViewModel == null)
                {
                    return;
                }
                ValidateAndEnableButtons();
            };
            previewAsUserButton.Click += PreviewAsUserButton_Click;
            // With no view model yet, Subject resolves to null, so the preview button starts
            // disabled unless later edits enable it.
            ValidateAndEnableButtons();
        }

        /// <summary>
        /// Null whenever the DataContext is missing or is another type.
        /// </summary>
        SendBroadcastMessageViewModel ViewModel => DataContext as SendBroadcastMessageViewModel;

        /// <summary>
        /// Occurs after window is loaded.
        /// </summary>
        protected override async void SoapWindow_Loaded(object sender, RoutedEventArgs e)
        {
            base.SoapWindow_Loaded(sender, e);            
            MessageSubjectTextBox.Focus();

            // A null view model or IsNewMessage false takes the edit-load path. Only IsNewMessage
            // true takes the resend-load path.
            if (!(ViewModel?.IsNewMessage ?? false))
            {
                // ConfigureAwait(false) lets the continuation resume off the UI thread, so control
                // access below is marshalled back through the dispatcher.
                await ViewModel.LoadEditMessageAsync().ConfigureAwait(false);
                await UIUtils.UIDispatcher.InvokeAsync((Action)(() =>
                {
                    if (ViewModel.NewOrEditAuthoredMessage?.MinWidth != null)
                    {
                        // The editor's width selection is string-based, so the numeric min width
                        // is passed as its ToString form.
                        richTextControl.SelectedRTFMinWidth = ViewModel.NewOrEditAuthoredMessage.MinWidth.Value.ToString();
                    }
                    if (!string.IsNullOrWhiteSpace(ViewModel.MessageRtf))
                    {
                        richTextControl.SetRichTextFormatContent(ViewModel.MessageRtf);
                    }
                }));
            }
            else
            {
                await ViewModel.LoadResendMessageAsync().ConfigureAwait(false);
                await UIUtils.UIDispatcher.InvokeAsync((Action)(() =>
                {
                    // This path takes the width from the window's own ContentMinWidth rather than
                    // from a loaded message.
                    if (ContentMinWidth != null)
                    {
                        richTextControl.SelectedRTFMinWidth = ContentMinWidth.Value.ToString();
                    }
                    if (!string.IsNullOrWhiteSpace(ViewModel.MessageRtf))
                    {
                        richTextControl.SetRichTextFormatContent(ViewModel.MessageRtf);
                    }
                }));
            }
        }
        /// <summary>
        /// Height of the message content extent
        /// </summary>
        public double? ExtentHeight { get; set; }

        /// <summary>
        /// Width of the message content extent
        /// </summary>
        public double? ExtentWidth { get; set; }
        /// <summary>
        /// Last minimum width read from the editor's selection, or null when the selection was
        /// blank, the None entry or not a number.
        /// </summary>
        public double? ContentMinWidth { get; set; }

        /// <summary>
        /// The send runs only after measuring, so the view model sees fresh extents. The window
        /// closes with true only if both steps finish; any exception leaves it open.
        /// </summary>
        private async void BtnSend_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                await EnsureRichTextExtent();
                ViewModel.ExecutSendCommand();
                CloseWindow(true);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Measures the RTF document in a hidden rich text box.
        /// </summary>
        /// <param name="rtfDocument">RTF content to measure</param>
        /// <returns><see cref="RichTextBoxMessageResult"/> containing the height and width of the document, or null if the height is zero</returns>
        private Task<RichTextBoxMessageResult> GetRTFMessageExtent(string rtfDocument, double? contentMinWidth = null)
        {
            // Completed from inside the Loaded handler below, so callers wait until the hidden
            // document has been laid out.
            var tcs = new TaskCompletionSource<RichTextBoxMessageResult>();            
            // The grid holds at most one measuring box; the previous one is dropped before a new
            // one is added.
            if (hiddenRichTextBoxGrid.Children.Count > 0)
            {
                hiddenRichTextBoxGrid.Children.Remove(hiddenRichTextBoxGrid.Children[0]);
            }
            if (contentMinWidth != null)
            {
                hiddenRichTextBoxGrid.Width = contentMinWidth.Value;
            }
            else
            {
                // With no minimum width, measuring happens at a fixed 325-unit width.
                hiddenRichTextBoxGrid.Width = 325;
            }
            RichTextBoxControl rtbControl = new RichTextBoxControl();
            rtbControl.Padding = new Thickness(0, 2, 0, 2);
            rtbControl.Visibility = Visibility.Hidden;
            hiddenRichTextBoxGrid.Children.Add(rtbControl);
            hiddenRichTextBoxGrid.Visibility = Visibility.Hidden;
            // Attach event to trigger height calculation when loaded
            RoutedEventHandler loadedEventHandler = null!;
            // Polls the hidden editor's ExtentHeight up to six times, with a 100 ms delay after
            // each of the first five misses, about 500 ms in all. A height on the third check
            // returns after two delays. A height still at zero on the sixth check yields null.
            loadedEventHandler = async (s, e) =>
            {
                // Remove the event handler to prevent multiple executions
                rtbControl.richTextEditor.Document.Loaded -= loadedEventHandler;                
                for (int i = 0; i < 6; i++)
                {
                    if (rtbControl.richTextEditor.ExtentHeight > 0)
                    {
                        RichTextBoxMessageResult result = new RichTextBoxMessageResult
                        {
                            ExtentHeight = rtbControl.richTextEditor.ExtentHeight,
                            ExtentWidth = rtbControl.richTextEditor.ExtentWidth
                        };
                        hiddenRichTextBoxGrid.Visibility = Visibility.Collapsed;
                        tcs.SetResult(result);
                        break;
                    }
                    else
                    {
                        if (i == 5)
                        {
                            hiddenRichTextBoxGrid.Visibility = Visibility.Collapsed;
                            tcs.SetResult(null);
                            break;
                        }
                        else
                        {
                            await Task.Delay(100);
                        }
                    }
                }
            };
            // The handler is attached before the content is set, so it is already listening when
            // the new document loads.
            rtbControl.richTextEditor.Document.Loaded += loadedEventHandler;
            rtbControl.SetRichTextFormatContent(rtfDocument);
            return tcs.Task;
        }

        private async Task EnsureRichTextExtent()
        {
            // Reads the current editor content as RTF for both the link check and the measurement.
            var rtfDocument = richTextControl.GetRichTextFormatContent(true);
            // Reset ActiveViewInfo if there is no link to the screenshot
            if (!string.IsNullOrWhiteSpace(rtfDocument) && !rtfDocument.Contains("https://www.viewlink.example/activeviewinfo?"))
            {
                ViewModel.ActiveViewInfo = null;
            }
            // Example: a selection of "400" gives 400 and a 400-wide grid. A selection of None or
            // "abc" leaves null, and measuring falls back to 325.
            double? minWidth = null;
            if (!string.IsNullOrWhiteSpace(richTextControl.SelectedRTFMinWidth) && richTextControl.SelectedRTFMinWidth != Soap.Properties.Resources.None && double.TryParse(richTextControl.SelectedRTFMinWidth, out double rtfMinWidth))
            {
                minWidth = rtfMinWidth;
            }
            var result = await GetRTFMessageExtent(rtfDocument, contentMinWidth: minWidth);
            // A null result means the hidden box never reached a nonzero height, so the visible
            // editor's own extents are used instead.
            if (result != null)
            {
                ExtentHeight = result.ExtentHeight;
                ExtentWidth = result.ExtentWidth;
            }
            else
            {
                ExtentHeight = richTextControl.richTextEditor.ExtentHeight;
                ExtentWidth = richTextControl.richTextEditor.ExtentWidth;
            }
            // Stored even when null, so choosing None clears an earlier width.
            ContentMinWidth = minWidth;
        }

        private async void richTextControl_IncludeScreenshotClick(object sender, RoutedEventArgs e)
        {
            if (_includeScreenshotAlreadyClicked)
            {
                return;
            }
            try
            {
                _includeScreenshotAlreadyClicked = true;
                InsertRevitActiveViewScreenshot();
                // Keeps the flag set for a second after inserting, so repeated clicks in that
                // window insert nothing more.
                await Task.Delay(1000);
            }
            catch (Exception)
            {
            }
            finally
            {
                _includeScreenshotAlreadyClicked = false;
            }
        }

        private void InsertRevitActiveViewScreenshot()
        {
            Document activeDoc = RevitUtils.GetActiveDocument();
            // The comparison with true also covers a null document, which skips the whole insert.
            if (activeDoc?.IsValidObject == true)
            {
                var screenshot = UIUtils.TakeScreenshot(activeDoc);
                // An empty or null screenshot inserts nothing and leaves ActiveViewInfo unchanged.
                if (screenshot != null && screenshot.Length > 0 && activeDoc != null)
                {
                    ViewInfo? viewInfo = ViewInfo.Create(activeDoc!.ActiveView!);
                    if (ViewModel != null)
                    {
                        ViewModel.ActiveViewInfo = viewInfo;
                    }
                    UriBuilder uriBuilder = new UriBuilder("https://www.viewlink.example/activeviewinfo");
                    // Port -1 makes UriBuilder omit the port, so the link keeps the plain base
                    // form that the check in EnsureRichTextExtent looks for with a trailing '?'.
                    uriBuilder.Port = -1;
                    var query = HttpUtility.ParseQueryString(uriBuilder.Query);
                    query["uniqueid"] = viewInfo.UniqueId;
                    query["viewname"] = viewInfo.Nm;
                    query["id"] = viewInfo.Id.ToString();
                    // The query carries the view's unique id, name and id, so the base URL is
                    // always followed by '?' once serialized.
                    uriBuilder.Query = query.ToString();
                    // The screenshot goes in at the caret as an image wrapped in the view link.
                    richTextControl.richTextEditor.InsertImageWithHyperlinkAtCaretPosition(screenshot, uriBuilder.Uri);
                }
            }
        }

        private async void PreviewAsUserButton_Click(object sender, RoutedEventArgs e)
        {            
            // Measured first so the preview uses the same extents that sending would.
            await EnsureRichTextExtent();
            await ViewModel.PreviewMessage();
        }

        private void ValidateAndEnableButtons()
        {
            // Preview needs both a non-empty editor and a non-empty subject; a missing view model
            // counts as an empty subject.
            if (RTFHelper.IsEmpty(richTextControl) || string.IsNullOrEmpty(ViewModel?.Subject))
            {
                previewAsUserButton.IsEnabled = false;
                return;
            }
            previewAsUserButton.IsEnabled = true;
        }

        /// <summary>
        /// Unchecking reruns the same validation and button refresh as a text edit.
        /// </summary>
        private void CheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            if (ViewModel == null)
            {
                return;
            }
            ViewModel.MessageValidation();
            ValidateAndEnableButtons();
        }

        public async Task<string> GetPlainTextContentAsync()
        {
            // Read on the UI thread; returns null if the editor control is absent.
            return await UIUtils.UIDispatcher.InvokeAsync(() => richTextControl?.GetPlainText());
        }

        public async Task<string> GetRichTextContentAsync()
        {
            return await UIUtils.UIDispatcher.InvokeAsync(() => richTextControl?.GetRichTextFormatContent(true));
        }

        public bool IsContentEmpty()
        {
            // Invoke is synchronous, so the caller blocks until the UI thread runs the check; a
            // missing editor counts as not empty.
            return UIUtils.UIDispatcher.Invoke(() => richTextControl != null && RTFHelper.IsEmpty(richTextControl));
        }
    }
}
