/*
 * Hosts a WPF rich text editor that loads and saves its content as RTF or plain text, turns
 * link-like text into clickable hyperlinks, and handles image pastes. SetRTFString is the entry
 * point for content: it converts plain text to RTF, loads it, then either rebuilds plain-text
 * input as a hyperlinked paragraph or re-wires the hyperlinks already in RTF input. The isUpdating
 * flag is shared by SetRTFString and OnTextChanged so that the editor's own changes to the
 * document are not handled again as user edits. Text and size changes set textChanged, and the
 * next LayoutUpdated pass uses it to recompute IsContentOverflow, which with OverflowVisibility
 * decides whether the template's trimming text block is shown. Hyperlink clicks all go through
 * NavigateToUri, which either raises an external event to open a view in the host application or
 * starts a process for the link.
 */
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Navigation;
using Soap.CustomControls.RichTextControl;
using System.Text.RegularExpressions;
using System.Web;
using Soap.Revit.ExternalEvents;
using Soap.ProjectCentral.Dialogs;

namespace Soap.CustomControls
{
    /// <summary>
    /// Adds overflow detection, template-part lookup, custom paste handling and hyperlink wiring on
    /// top of the WPF RichTextBox. OnApplyTemplate must run before the overflow indicator and
    /// page-width logic can use the template parts they need.
    /// </summary>
    public class RichTextBoxEditor : RichTextBox
    {
        #region Properties

        /// <summary>
        /// Registered read-only, so only this class can set it, through the key in the protected
        /// setter. A change runs OnIsContentOveflowChanged, which re-evaluates whether the trimming
        /// indicator is visible.
        /// </summary>
        public static readonly DependencyPropertyKey IsContentOverflowPropertyKey = DependencyProperty.RegisterReadOnly("IsContentOverflow",
            typeof(bool),
            typeof(RichTextBoxEditor),
            new PropertyMetadata(false, OnIsContentOveflowChanged));

        public static readonly DependencyProperty IsContentOverflowProperty = IsContentOverflowPropertyKey.DependencyProperty;

        public bool IsContentOverflow
        {
            get => (bool)GetValue(IsContentOverflowProperty);
            protected set => SetValue(IsContentOverflowPropertyKey, value);
        }

        /// <summary>
        /// Opt-in switch for the overflow indicator. The indicator is shown only while this and
        /// IsContentOverflow are both true.
        /// </summary>
        public static readonly DependencyProperty OverflowVisibilityProperty = DependencyProperty.Register("OverflowVisibility",
            typeof(bool),
            typeof(RichTextBoxEditor),
            new PropertyMetadata(false, OnOverflowVisibilityChanged));

        public bool OverflowVisibility
        {
            get => (bool)GetValue(OverflowVisibilityProperty);
            set => SetValue(OverflowVisibilityProperty, value);
        }



        /// <summary>
        /// Mirrors this value onto the current FlowDocument's TextAlignment through
        /// RichTextAlignmentChanged. The default is the default TextAlignment enum value.
        /// </summary>
        public static readonly DependencyProperty RichTextAlignmentProperty = DependencyProperty.Register("RichTextAlignment",
            typeof(TextAlignment),
            typeof(RichTextBoxEditor),
            new PropertyMetadata(default(TextAlignment), RichTextAlignmentChanged));

        public TextAlignment RichTextAlignment
        {
            get => (TextAlignment)GetValue(RichTextAlignmentProperty);
            set => SetValue(RichTextAlignmentProperty, value);
        }

        /// <summary>
        /// Runs only when the property value changes, and writes the new value to whichever
        /// Document the editor holds at that moment.
        /// </summary>
        private static void RichTextAlignmentChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (dependencyObject is RichTextBoxEditor richTextBoxEditor)
                richTextBoxEditor.Document.TextAlignment = richTextBoxEditor.RichTextAlignment;
        }

        #endregion



        #region Overrides

        /// <summary>
        /// Resolves template parts and hooks events each time a template is applied. The
        /// ScrollViewer is looked up only once and then cached for SetDocumentPageWidth.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Stays null if the template has no part with this name. SetOverflowVisibility checks
            // for null before it touches the block.
            textTrimmingTextBlock = GetTemplateChild(TextTrimmingTextBlockName) as TextBlock;
            if (_scrollViewer == null)
            {
                _scrollViewer = UIUtils.FindVisualChild<ScrollViewer>(this);
            }

            LayoutUpdated += new EventHandler(ExtendedRichTextBox_LayoutUpdated);
            // The handler is removed before it is added, so applying the template again leaves
            // exactly one OnPaste registration.
            DataObject.RemovePastingHandler(this, OnPaste);
            DataObject.AddPastingHandler(this, OnPaste);

        }

        /// <summary>
        /// After a user edit, marks layout as needing an overflow check, recomputes page width when
        /// content was removed, and normalises trailing spacing.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

            // SetRTFString and the helper call below both change the document, which raises this
            // method again. The flag makes those nested calls return at once instead of recursing.
            if (isUpdating) return;

            textChanged = true;

            if (e.Changes.Count > 0)
            {
                // A removal may have deleted the widest image, so the page width is recomputed.
                // Insertions are left to paste handling and size changes.
                if (e.Changes.Any(x => x.RemovedLength > 0))
                {
                    SetDocumentPageWidth();
                }
                try
                {
                    // ReplaceSpaceAfterContent edits the document and so raises OnTextChanged
                    // again. Setting the flag first makes that nested call return early, and
                    // finally clears it even if the helper throws.
                    isUpdating = true;
                    RTFHelper.ReplaceSpaceAfterContent(this);//Right after content there is no space
                }
                catch (Exception e1)
                {
                    throw;
                }
                finally
                {
                    isUpdating = false;
                }
            }
        }

        /// <summary>
        /// A new control size changes both the available page width and whether content overflows.
        /// Setting textChanged makes the next LayoutUpdated re-check overflow.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            textChanged = true;
            SetDocumentPageWidth();
        }

        #endregion

        #region Constructor

        public RichTextBoxEditor()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Serialises the whole document of any RichTextBox to RTF in memory and decodes the bytes
        /// with the system default encoding, not UTF-8.
        /// </summary>
        public static string GetRtfStringFromRichTextBox(System.Windows.Controls.RichTextBox richTextBox)
        {
            TextRange textRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
            MemoryStream ms = new MemoryStream();
            textRange.Save(ms, DataFormats.Rtf);
            var rtf = Encoding.Default.GetString(ms.ToArray());
            return rtf;
        }

        /// <summary>
        /// The indicator shows only when content overflows and the OverflowVisibility switch is on.
        /// For example, with IsContentOverflow true and OverflowVisibility false it is collapsed.
        /// </summary>
        private void SetOverflowVisibility()
        {
            var visibility = IsContentOverflow && OverflowVisibility;

            if (textTrimmingTextBlock != null)
                if (visibility)
                {
                    textTrimmingTextBlock.Visibility = Visibility.Visible;
                }
                else
                {
                    textTrimmingTextBlock.Visibility = Visibility.Collapsed;
                }

        }

        /// <summary>
        /// Its used for adding emoticons
        /// </summary>
        private void AddEmoticons()
        {
            // Walks the document one word range at a time from the start. Each word whose text
            // exactly equals an emoticon code is replaced by an image carrying that emoticon's
            // icon and name.
            TextRange rtfRange = RTFAdapter.GetWordRange(Document.ContentStart);
            List<Emoticons> emoticons = EmoticonFactory.GetEmoticons();
            while (rtfRange.End.GetNextInsertionPosition(LogicalDirection.Forward) != null)
            {
                // Each step starts at the next insertion position after the current word, and the
                // loop ends when none remains.
                rtfRange = RTFAdapter.GetWordRange(rtfRange.End.GetNextInsertionPosition(LogicalDirection.Forward));
                Emoticons rtfEmoticon = emoticons.Where(x => Equals(x.Code, rtfRange.Text)).FirstOrDefault();
                if (rtfEmoticon != null)
                {
                    Image image = new Image
                    {
                        Stretch = Stretch.None,
                        Source = rtfEmoticon.IconSource,
                        ToolTip = rtfEmoticon.Name
                    };
                    ReplaceTextRangeWithImage(rtfRange, image);
                }
            }
        }


        /// <summary>
        /// Its used for replace the emoticons.
        /// </summary>
        /// <param name="textRange"></param>
        /// <param name="image"></param>
        public void ReplaceTextRangeWithImage(TextRange textRange, System.Windows.Controls.Image image)
        {
            // Acts only when the range starts inside a Run. The Run is split into the text before
            // the range, the image, and the text after it, and then the original Run is removed.
            // This assumes the range ends inside the same Run.
            if (textRange.Start.Parent is Run)
            {
                Run parentRun = textRange.Start.Parent as Run;
                Run textBefore = new Run(new TextRange(parentRun.ContentStart, textRange.Start).Text);
                Run textAfter = new Run(new TextRange(textRange.End, parentRun.ContentEnd).Text);

                if (textRange.Start.Paragraph != null)
                {
                    // All three pieces are inserted before the original Run so they keep its place
                    // in the paragraph. Removing the Run afterwards drops the replaced text.
                    textRange.Start.Paragraph.Inlines.InsertBefore(parentRun, textBefore);
                    textRange.Start.Paragraph.Inlines.InsertBefore(parentRun, new InlineUIContainer(image));
                    textRange.Start.Paragraph.Inlines.InsertBefore(parentRun, textAfter);

                    textRange.Start.Paragraph.Inlines.Remove(parentRun);
                }
                // Puts the caret after the split so typing continues behind the inserted image.
                CaretPosition = textAfter.ContentEnd;
            }
        }

        public void HandleTextChanged(TextChangedEventArgs e)
        {
        }


        /// <summary>
        /// Get the rtf string from an RTF document.
        /// </summary>
        /// <param name="applyMarginCorrections"></param>
        /// <returns></returns>
        public string GetRTFString(bool applyMarginCorrections)
        {
            try
            {
                // Saves the full document as RTF into a memory stream, rewinds to the start and
                // reads it back as a string. The applyMarginCorrections argument is not read here,
                // and exceptions propagate to the caller.
                TextRange initialDocumentTextRange = new TextRange(Document.ContentStart, Document.ContentEnd);
                using (MemoryStream initialDocumentStream = new MemoryStream())
                {
                    using (StreamWriter initialDocumentWriter = new StreamWriter(initialDocumentStream))
                    {
                        initialDocumentTextRange.Save(initialDocumentStream, DataFormats.Rtf);
                        initialDocumentStream.Flush();
                        initialDocumentStream.Position = 0;
                        return new StreamReader(initialDocumentStream).ReadToEnd();
                    }
                }
            }
            catch (Exception e1)
            {
                throw;
            }
        }

        /// <summary>
        /// Set the RTF string into this example RTF document.
        /// </summary>
        /// <param name="rtfString"></param>
        public void SetRTFString(string rtfString)
        {
            // Accepts either RTF or plain text. Input that does not start with the RTF header is
            // converted to RTF first and loaded. It is then replaced by a hyperlinked paragraph if
            // GetCustomDocument finds links. RTF input keeps its own hyperlinks, which are
            // re-wired. Null or whitespace input leaves the document unchanged.
            string rtfStringValue = rtfString;

            try
            {
                // Suppresses OnTextChanged handling for every load below. The finally block clears
                // it on every path, including rethrows.
                isUpdating = true;
                if (!string.IsNullOrWhiteSpace(rtfStringValue))
                {
                    if (!rtfStringValue.StringStartsWith(@"{\rtf1\", true))
                    {
                        try
                        {
                            // If conversion fails, the raw text is kept and still goes through
                            // CorrectRTFDocument and the RTF load below. A failure there is
                            // handled by the plain-text fallback in the outer catch.
                            rtfStringValue = RTFHelper.PlainTextToRTF(rtfStringValue);
                        }
                        catch (Exception e1)
                        {
                        }
                    }
                    rtfStringValue = RTFHelper.CorrectRTFDocument(rtfStringValue);
                    TextRange textRange = new TextRange(Document.ContentStart, Document.ContentEnd);
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (StreamWriter rtfWriter = new StreamWriter(ms))
                        {
                            rtfWriter.Write(rtfStringValue);
                            rtfWriter.Flush();
                            ms.Seek(0, SeekOrigin.Begin);
                            textRange.Load(ms, DataFormats.Rtf);
                        }
                    }
                    // Branches on the original argument, not the converted value, so text
                    // converted to RTF above still counts as plain input.
                    if (!rtfString.StringStartsWith(@"{\rtf1\", true))
                    {
                        try
                        {
                            // Returns null when the text has no link matches, and then the RTF
                            // loaded above stays as the document. Any exception here, including a
                            // bad file URI, is swallowed with the same result.
                            var document = GetCustomDocument(rtfString);
                            if (document != null)
                            {
                                Document = document;
                            }
                            // Always set FlowDocument FontSizeProperty
                            textRange.ApplyPropertyValue(FlowDocument.FontSizeProperty, DefaultFontSize);
                        }
                        catch (Exception ex) { }
                    }
                    else
                    {
                        // RTF input already carries Hyperlink elements. They get tooltips,
                        // normalised URIs and navigation handlers, and the page width is fitted to
                        // any images.
                        SetHyperlinks(Document);
                        SetDocumentPageWidth();
                    }
                    RTFHelper.ReplaceSpaceAfterContent(this);//Right after content there is no space
                }
            }
            catch (Exception e)
            {
                // Falls back only for non-RTF input: the original string is loaded as plain text
                // with no link detection. Failures with RTF input are rethrown unchanged.
                if (!string.IsNullOrWhiteSpace(rtfString) && !rtfString.StringStartsWith(@"{\rtf1\", true))
                {
                    try
                    {
                        TextRange textRange = new TextRange(Document.ContentStart, Document.ContentEnd);
                        using (MemoryStream ms = new MemoryStream())
                        {
                            using (StreamWriter rtfWriter = new StreamWriter(ms))
                            {
                                rtfWriter.Write(rtfString);
                                rtfWriter.Flush();
                                ms.Seek(0, SeekOrigin.Begin);
                                textRange.Load(ms, DataFormats.Text);
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        throw;
                    }
                }
                else
                    throw;
            }
            finally
            {
                isUpdating = false;
            }
        }

        /// <summary>
        /// Replaces the current selection with an image wrapped in a hyperlink to hyperlinkUri.
        /// Null or empty image data does nothing, and any failure while decoding or inserting is
        /// swallowed, leaving the document as it was at that point.
        /// </summary>
        public void InsertImageWithHyperlinkAtCaretPosition(byte[] imageData, Uri hyperlinkUri)
        {
            try
            {
                if (imageData == null || imageData.Length == 0)
                    return;

                // The image element takes the source's own height and width, and with Stretch.None
                // it renders at that size.
                var producer = BitmapUtils.GetFreezableImageSource(imageData, 272);
                var inlineUiContainer = new InlineUIContainer(new Image
                {
                    Source = producer,
                    Height = producer.Height,
                    Width = producer.Width,
                    Stretch = Stretch.None
                });

                // Insert an inline UI container with the image and hyperlink into the selected text range
                Selection.Text = string.Empty;
                // After the selection text is cleared, Start and End coincide, so the Hyperlink is
                // created empty at the caret and then filled with the image container.
                Hyperlink hyperlink = new Hyperlink(Selection.Start, Selection.End) { NavigateUri = hyperlinkUri };
                hyperlink.Inlines.Add(inlineUiContainer);
                // Clicks go through NavigateToUri, so these links follow the same view-opening and
                // process-start rules as links loaded from RTF.
                hyperlink.RequestNavigate += (sender, args) =>
                {
                    if (args?.Uri != null)
                        NavigateToUri(args.Uri);
                };
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Chooses what a link click does. Absolute links to the view-info host whose path has an
        /// activeviewinfo segment open a view in the host application. All other links are started
        /// as a process. Every failure is logged and never rethrown.
        /// </summary>
        public void NavigateToUri(Uri uri)
        {
            try
            {
                if (uri.IsAbsoluteUri && string.Equals(uri.Host, "www.product-links.example") && uri.Segments.Contains("activeviewinfo"))
                {
                    // View links act only in read-only mode. While the editor is editable,
                    // clicking one does nothing.
                    if (IsReadOnly)
                    {
                        var uriQueries = HttpUtility.ParseQueryString(uri.Query);
                        // Both uniqueid and id must be present, and id must parse as a long. The
                        // view is looked up by uniqueid, and id is used only in the not-found
                        // message.
                        if (uriQueries != null && uriQueries.Count > 0 &&
                            uriQueries.AllKeys.Contains("uniqueid") && uriQueries.AllKeys.Contains("id"))
                        {
                            var viewUniqueId = uriQueries["uniqueid"];
                            if (long.TryParse(uriQueries["id"], out var viewIdInt))
                            {
                                OpenRevitDocumentView(viewUniqueId, viewIdInt);
                            }
                        }
                    }
                }
                else
                {
                    if (uri.IsAbsoluteUri)
                    {
                        ProcessUtils.Start(uri.AbsoluteUri);
                    }
                    else
                    {
                        try
                        {
                            ProcessUtils.Start(uri.OriginalString);
                        }
                        catch (Exception ex)
                        {
                            if (ex.Message != null && ex.Message.Equals("The system cannot find the file specified"))
                            {
                                try
                                {
                                    ProcessUtils.Start("http://" + uri.OriginalString);
                                }
                                catch (Exception exTryStart)
                                {
                                    DiagnosticLogging.Instance.LogException(exTryStart);
                                }
                            }
                            DiagnosticLogging.Instance.LogException(ex);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DiagnosticLogging.Instance.LogException(e);
            }
        }

        /// <summary>
        /// Looks up the view element by its unique id in the active document. It sets the
        /// external-event arguments before raising the event, because the handler reads them when
        /// it runs. A blank id or an invalid document does nothing. A missing element shows a
        /// message naming the numeric id.
        /// </summary>
        private void OpenRevitDocumentView(string viewUniqueId, long id)
        {
            if (!string.IsNullOrWhiteSpace(viewUniqueId))
            {
                var document = RevitUtils.GetActiveDocument();
                if (document?.IsValidObject == true)
                {
                    var element = document.GetElement(viewUniqueId);
                    if (element != null)
                    {
                        ProjectCentralCommonExternalEventArgs.Instance.SetArgsForOpenProjectView(document, element.Id);
                        ProjectCentralCommonExternalEventArgs.Instance.RaiseCommonEvent();
                    }
                    else
                    {
                        ProjectCentralMessageDialog.ShowMessage($"The view with the ID {id} cannot be found.", Window.GetWindow(this));
                    }
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs after every layout pass, but acts only once per text or size change because it
        /// clears textChanged at once. Content overflows when its extent is taller than the
        /// control. For example, an ActualHeight of 100 and an ExtentHeight of 140 set
        /// IsContentOverflow to true.
        /// </summary>
        private void ExtendedRichTextBox_LayoutUpdated(object sender, EventArgs e)
        {
            if (textChanged)
            {
                textChanged = false;
                if (ActualHeight < ExtentHeight)
                {
                    IsContentOverflow = true;
                }
                else
                {
                    IsContentOverflow = false;
                }
            }
        }

        /// <summary>
        /// Takes over pasting of images and RTF and cancels the built-in command for both. Any
        /// other clipboard format falls through to the default paste.
        /// </summary>
        private void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            if (e.SourceDataObject != null)
            {
                bool cancelCommand = false;
                if (ClipboardHelper.ContainsImage())
                {
                    var producer = ClipboardHelper.GetImageSource();

                    // Passing an insertion position to the InlineUIContainer constructor places
                    // the image at the caret straight away, with no separate insert call.
                    var rtfImage = new InlineUIContainer(new Image
                    {
                        Source = producer,
                        Height = producer.Height,
                        Width = producer.Width,
                        Stretch = Stretch.None
                    }, CaretPosition.GetInsertionPosition(LogicalDirection.Forward));
                    cancelCommand = true;

                    // Widens the page when the pasted image is wider than the viewport and the
                    // page width is unset (NaN) or smaller. For example, a 900-wide image with a
                    // 600 viewport and a 700 page width sets PageWidth to 900.
                    if (producer.Width > base.ViewportWidth && (double.IsNaN(Document.PageWidth) || producer.Width > Document.PageWidth)) Document.PageWidth = producer.Width;
                }
                else if (e.SourceDataObject.GetDataPresent(DataFormats.Rtf, true) &&
                    e.SourceDataObject.GetData(DataFormats.Rtf, true) != null)
                {
                    // The RTF text is re-encoded as UTF-8 and loaded over the current selection,
                    // which replaces it in the same way a normal paste would.
                    var doc = e.SourceDataObject.GetData(DataFormats.Rtf, true).ToString();
                    using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(doc)))
                    {
                        stream.Position = 0;
                        Selection.Load(stream, System.Windows.DataFormats.Rtf);
                    }
                    cancelCommand = true;
                }
                if (cancelCommand) e.CancelCommand();
            }
        }

        /// <summary>
        /// Checks whether obj holds a picture. It pastes obj into a WinForms RichTextBox through
        /// the clipboard, then restores the clipboard's previous contents.
        /// </summary>
        private bool hasImage(object obj)
        {
            System.Windows.Forms.RichTextBox window = new System.Windows.Forms.RichTextBox();
            System.Windows.IDataObject orig = System.Windows.Clipboard.GetDataObject();
            System.Windows.Clipboard.SetDataObject(obj);
            window.Paste();
            System.Windows.Clipboard.SetDataObject(orig);

            // The offset of 8 is the length of the marker it searches for. The slice runs from
            // after that marker to the last paragraph mark, and the body counts as an image if it
            // holds an RTF picture group.
            int start = window.Rtf.IndexOf(@"\f0\fs17") + 8;
            int end = window.Rtf.LastIndexOf(@"\par") - start;
            string rtfDocumentWithoutIgnoredDefaultContent =
                window.Rtf.Substring(start, end).Trim();
            return rtfDocumentWithoutIgnoredDefaultContent.Contains(@"{\pict\");
        }

        /// <summary>
        /// Finds the widest image among top-level paragraph inlines, images one Span deep, and
        /// block image containers, and makes it the document's minimum page width. In editable mode
        /// it then sets PageWidth to the larger of that image and the space left in the control,
        /// plus 10.
        /// </summary>
        private void SetDocumentPageWidth()
        {
            double maximum = 0;
            foreach (Block block in Document.Blocks)
            {
                if (block is Paragraph p)
                {
                    foreach (Inline inline in p.Inlines)
                    {
                        if (inline is InlineUIContainer iuic && iuic.Child is Image i)
                        {
                            // Update the maximum width if the current image is longer
                            if (maximum < i.Width) maximum = i.Width;
                        }
                        else if (inline is Span sp)
                        {
                            foreach (Inline inlineObj in sp.Inlines)
                            {
                                if (inlineObj is InlineUIContainer iuic1 && iuic1.Child is Image i1 && maximum < i1.Width)
                                    maximum = i1.Width;
                            }
                        }
                    }
                }
                else if (block is BlockUIContainer sp && sp.Child is System.Windows.Controls.Image img && maximum < img.Width)
                {
                    maximum = img.Width;
                }
            }
            if (maximum > 0) Document.MinPageWidth = maximum;

            if (!IsReadOnly && ActualWidth > 0)
            {
                if (_scrollViewer != null && _verticalScrollBar == null)
                {
                    // The scrollbar is found inside the cached ScrollViewer's template on first
                    // use and kept for later calls.
                    _verticalScrollBar = _scrollViewer.Template.FindName("PART_VerticalScrollBar", _scrollViewer) as System.Windows.Controls.Primitives.ScrollBar;
                }

                // The space left subtracts 2 and 10 from the control width, and the vertical
                // scrollbar width if it is visible. For example, a width of 500 with a 17-wide
                // visible scrollbar gives 471. A widest image of 600 then gives a PageWidth of
                // 610, and no wider image gives 481.
                double availableWidth = ActualWidth - 2 - 10;
                if (_verticalScrollBar != null && _verticalScrollBar.IsVisible)
                {
                    availableWidth -= _verticalScrollBar.ActualWidth;
                }

                if (maximum > availableWidth)
                    Document.PageWidth = maximum + 10;
                else
                    Document.PageWidth = availableWidth + 10;
            }
            else
            {
                // In read-only mode, or before the control has a width, the page width is left
                // alone and only the padding is removed.
                Document.PagePadding = new Thickness(0);
            }
        }


        private static string GetUrl(string linkName)
        {
            if (!string.IsNullOrEmpty(linkName))
            {
                if (!linkName.StringStartsWith("http://", true) &&
                    !linkName.StringStartsWith("https://", true))
                {
                    linkName = "http://" + linkName;
                }
            }
            return linkName;
        }

        /// <summary>
        /// Gets the custom document from the provided message.
        /// Added links if it contains url.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        private FlowDocument GetCustomDocument(string message)
        {
            // Builds a single centred paragraph from plain text. Each regex match becomes a
            // hyperlink when it parses as a URI, and the text between matches is added as plain
            // runs. Returns null for empty text or when nothing matches.
            var flowDocument = new FlowDocument();
            var paragraph = new Paragraph();
            if (!string.IsNullOrEmpty(message))
            {
                paragraph.Margin = new Thickness(0);
                var pattern = "((https?|ftp|file):((//)|(\\\\\\\\))|\\b(?:[A-Za-z\\d]+(\\.(?!$))(?!( |\\r|\\n))))((([^\\r\\n\\v()\\\"<>/]|(\\b/\\b))+| (([^\\r\\n\\v()\\\"<>/]|(\\b/\\b))+|([^\\r\\n\\v()\\\"<>/]|(\\b/\\b))+)?)+((([^\\s()\\\"<>]+|([^\\s()\\\"<>]+))?)|[^\\s`!()\\[\\]{};:'\\\"<>]))";
                var options = RegexOptions.IgnoreCase | RegexOptions.Compiled;
                var matches = Regex.Matches(message, pattern, options);
                if (matches?.Count > 0)
                {
                    var runIndex = 0;
                    foreach (Match item in matches)
                    {
                        // Copies the text between the end of the previous match and the start of
                        // this one. For example, after a match that ended at index 9, a match at
                        // index 15 adds the five characters from index 9 to 14 as plain text.
                        var leftOverString = message.Substring(runIndex, item.Index - runIndex);
                        var uriString = item.Value;
                        Uri uri = null;
                        runIndex = item.Index + item.Length;
                        var hyp = new Hyperlink { IsEnabled = true };
                        if (!string.IsNullOrEmpty(uriString) && uriString.StringStartsWith("file:", true))
                        {
                            // file: links are given to the URI constructor directly. An invalid
                            // path throws out of this method, and SetRTFString catches it and
                            // keeps its RTF-loaded document.
                            hyp.NavigateUri = new System.Uri(uriString);
                            hyp.RequestNavigate += delegate (object sender, System.Windows.Navigation.RequestNavigateEventArgs args)
                            {
                                try
                                {
                                    ProcessUtils.Start(args.Uri.ToString());
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("Invalid URL. Please enter valid URL!", "Invalid", MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            };
                        }
                        else
                        {
                            var tempUri = GetUrl(uriString);
                            if (!string.IsNullOrEmpty(tempUri) && (tempUri.StringStartsWith("http://", true) || tempUri.StringStartsWith("https://", true)))
                            {
                                if (Uri.TryCreate(tempUri, UriKind.RelativeOrAbsolute, out uri))
                                {
                                    hyp.NavigateUri = uri;
                                    hyp.RequestNavigate += delegate (object sender, System.Windows.Navigation.RequestNavigateEventArgs args)
                                        {
                                            try
                                            {
                                                ProcessUtils.Start(args.Uri.ToString());
                                            }
                                            catch
                                            { }
                                        };
                                }
                            }
                        }
                        paragraph.Inlines.Add(leftOverString);
                        if (hyp.NavigateUri != null)
                        {
                            hyp.Inlines.Add(uriString);
                            hyp.ToolTip = hyp.NavigateUri;
                            paragraph.Inlines.Add(hyp);
                        }
                        else
                        {
                            paragraph.Inlines.Add(uriString);
                        }
                    }
                    // Appends any text after the last match as a closing plain run.
                    if (runIndex < message.Length - 1)
                    {
                        var leftOverString = message.Substring(runIndex, message.Length - runIndex);
                        paragraph.Inlines.Add(leftOverString);
                    }
                    flowDocument.Blocks.Add(paragraph);

                    //Setting the alignment to center.
                    flowDocument.TextAlignment = TextAlignment.Center;
                    return flowDocument;
                }
            }

            return null;
        }

        /// <summary>
        /// Re-wires hyperlinks loaded from RTF. Loaded links have no click handlers, so each one
        /// gets a tooltip, a normalised URI and a handler that routes to NavigateToUri.
        /// </summary>
        private void SetHyperlinks(FlowDocument document)
        {
            if (document != null)
            {
                SetHyperlinksInBlocks(document.Blocks);
            }
        }

        /// <summary>
        /// Each block in a BlockCollection is handled by SetHyperlinksInBlock, which recurses
        /// through lists and sections, so nested structures at any depth are covered.
        /// </summary>
        private void SetHyperlinksInBlocks(BlockCollection blocks)
        {
            if (blocks == null)
                return;

            foreach (var block in blocks)
            {
                SetHyperlinksInBlock(block);
            }
        }

        /// <summary>
        /// Only hyperlinks that are direct inlines of a paragraph are processed, not ones inside
        /// other spans. An exception stops the rest of that block but not its sibling blocks.
        /// </summary>
        private void SetHyperlinksInBlock(Block block)
        {
            if (block == null)
                return;
            try
            {
                if (block is Paragraph p)
                {
                    foreach (Inline inline in p.Inlines)
                    {
                        if (inline is Hyperlink hyperlink)
                        {
                            if (!hyperlink.NavigateUri.IsAbsoluteUri)
                            {
                                var navigateUri = hyperlink.NavigateUri.OriginalString;
                                if (navigateUri != null)
                                {
                                    // Relative file: links get a doubled backslash after the
                                    // scheme. Other relative links get a leading backslash. The
                                    // result is kept only if Uri.TryCreate accepts it.
                                    if (navigateUri.StartsWith("file:"))
                                    {
                                        navigateUri = navigateUri.Replace(@"file:\", @"file:\\");
                                    }
                                    else
                                    {
                                        navigateUri = @"\" + navigateUri;
                                    }

                                    if (Uri.TryCreate(navigateUri, UriKind.RelativeOrAbsolute, out var uri))
                                    {
                                        hyperlink.NavigateUri = uri;
                                    }
                                }
                            }

                            // A mailto tooltip drops the 7 characters of the scheme and colon to
                            // show just the address. View links show the viewname query value. Any
                            // other link shows its full URI.
                            if (hyperlink.NavigateUri.IsAbsoluteUri && hyperlink.NavigateUri.Scheme.ToLower() == "mailto")
                            {
                                hyperlink.ToolTip =
                                    hyperlink.NavigateUri.OriginalString.Remove(0, 7);
                            }
                            else if (hyperlink.NavigateUri.IsAbsoluteUri && string.Equals(hyperlink.NavigateUri.Host, "www.product-links.example") && hyperlink.NavigateUri.Segments.Contains("activeviewinfo"))
                            {
                                var uriQueries = HttpUtility.ParseQueryString(hyperlink.NavigateUri.Query);
                                if (uriQueries != null && uriQueries.Count > 0 && uriQueries.AllKeys.Contains("viewname"))
                                {
                                    var viewName = uriQueries["viewname"];
                                    hyperlink.ToolTip = $"Navigate to view : {viewName}";
                                }
                            }
                            else
                            {
                                hyperlink.ToolTip =
                                    hyperlink.NavigateUri.OriginalString;
                            }
                            // Every processed hyperlink gets another handler here, so processing
                            // the same document twice would make one click navigate twice.
                            hyperlink.RequestNavigate += delegate (object s, RequestNavigateEventArgs e)
                            {
                                
                                if (e?.Uri != null)
                                    NavigateToUri(e.Uri);
                            };
                        }
                    }
                }
                else if (block is System.Windows.Documents.List l)
                {
                    SetHyperlinksInList(l);
                }
                else if (block is System.Windows.Documents.Section s)
                {
                    SetHyperlinksInBlocks(s.Blocks);
                }
            }
            catch (Exception e)
            {
                //ignored
            }
        }

        /// <summary>
        /// Each list item holds its own blocks, so these go back through SetHyperlinksInBlocks and
        /// nested lists and sections are covered too.
        /// </summary>
        private void SetHyperlinksInList(List list)
        {
            if (list == null)
                return;
            foreach (var listListItem in list.ListItems)
            {
                SetHyperlinksInBlocks(listListItem.Blocks);
            }
        }

        /// <summary>
        /// Changing the switch re-evaluates the indicator at once, without waiting for a layout
        /// pass.
        /// </summary>
        private static void OnOverflowVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RichTextBoxEditor exRTFBlock)
            {
                exRTFBlock.SetOverflowVisibility();
            }
        }

        /// <summary>
        /// Called after ExtendedRichTextBox_LayoutUpdated changes IsContentOverflow, so the
        /// indicator follows the computed overflow state.
        /// </summary>
        private static void OnIsContentOveflowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is RichTextBoxEditor exRTFBlock)
            {
                exRTFBlock.SetOverflowVisibility();
            }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Applied as the FlowDocument font size after plain-text input is loaded. The string is
        /// converted to a number by the property's type converter.
        /// </summary>
        private const string DefaultFontSize = "12";
        /// <summary>
        /// Name of the optional template part that is shown when content overflows.
        /// </summary>
        private const string TextTrimmingTextBlockName = "PART_TEXT_TRIMMING";
        /// <summary>
        /// Set by text and size changes and cleared by the next LayoutUpdated pass. This keeps the
        /// overflow check to one run per change instead of one per layout pass.
        /// </summary>
        private bool textChanged;
        private TextBlock textTrimmingTextBlock;
        /// <summary>
        /// Cached from the visual tree on the first OnApplyTemplate. It stays null until a
        /// ScrollViewer is found, and then the scrollbar width is ignored in page-width
        /// calculations.
        /// </summary>
        private ScrollViewer _scrollViewer;
        private System.Windows.Controls.Primitives.ScrollBar _verticalScrollBar;

        /// <summary>
        /// We need to protect the input data.!
        /// </summary>
        private bool isUpdating = false;
        #endregion
    }
}
