namespace Soap.CustomControls.RichTextControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Soap.Mapping;
    using Soap.Models;
    using Soap.Utils;

    /// <summary>
    /// Represents a read-only rich text box control that asynchronously loads RTF content from an RTF reference.
    /// </summary>
    public class ReadOnlyRichTextBox : RichTextBoxEditor
    {
        #region Properties

        /// <summary>
        /// DependencyProperty for setting the height of the RichTextBox or Window relative to the extents of the RTF.
        /// </summary>
        public double RTFExtentHeight
        {
            get => (double)GetValue(RTFExtentHeightProperty);
            set => SetValue(RTFExtentHeightProperty, value);
        }

        /// <summary>
        /// DependencyProperty for setting the width of the RichTextBox or Window relative to the extents of the RTF.
        /// </summary>
        public double RTFExtentWidth
        {
            get => (double)GetValue(RTFExtentWidthProperty);
            set => SetValue(RTFExtentWidthProperty, value);
        }

        /// <summary>
        /// DependencyProperty for setting fallback message content that will be used if the RTF message is not set.
        /// </summary>
        public string FallbackRTFMessage
        {
            get => (string)GetValue(FallbackRTFMessageProperty);
            set => SetValue(FallbackRTFMessageProperty, value);
        }

        /// <summary>
        /// DependencyProperty for setting RTF message content that will be used to populate the control.
        /// </summary>
        public string RTFMessage
        {
            get => (string)GetValue(RTFMessageProperty);
            set => SetValue(RTFMessageProperty, value);
        }

        /// <summary>
        /// DependencyProperty for setting the RTF reference to asynchronously load.
        /// </summary>
        public RTFReference RTFReference
        {
            get => (RTFReference)GetValue(RTFReferenceProperty);
            set => SetValue(RTFReferenceProperty, value);
        }

        /// <summary>
        /// DependencyProperty for setting the loading indicator.
        /// </summary>
        public bool ShowLoadingIndicator
        {
            get => (bool)GetValue(ShowLoadingIndicatorProperty);
            set => SetValue(ShowLoadingIndicatorProperty, value);
        }

        /// <summary>
        /// DependencyProperty for configuring whether the control's containing Window should automatically resize as per the content.
        /// </summary>
        public bool WindowAutoSize
        {
            get => (bool)GetValue(WindowAutoSizeProperty);
            set => SetValue(WindowAutoSizeProperty, value);
        }

        /// <summary>
        /// DependencyProperty for setting the minimum width of the containing window while WindowAutoSize is true.
        /// </summary>
        public double WindowMinWidth
        {
            get => (double)GetValue(WindowMinWidthProperty);
            set => SetValue(WindowMinWidthProperty, value);
        }
        #endregion

        #region Dependency Properties

        /// <summary>
        /// Provides the identifier for the DependencyProperty <see cref="FallbackRTFMessageProperty"/>.
        /// </summary>
        public static readonly DependencyProperty FallbackRTFMessageProperty = DependencyProperty.Register(
            nameof(FallbackRTFMessage),
            typeof(string),
            typeof(ReadOnlyRichTextBox),
            new PropertyMetadata(string.Empty, OnFallbackRTFMessageChanged));

        /// <summary>
        /// Provides the identifier for the DependencyProperty <see cref="RTFMessageProperty"/>.
        /// </summary>
        public static readonly DependencyProperty RTFMessageProperty = DependencyProperty.Register(
            nameof(RTFMessage),
            typeof(string),
            typeof(ReadOnlyRichTextBox),
            new PropertyMetadata(string.Empty, OnRTFMessageChanged));

        /// <summary>
        /// Provides the identifier for the DependencyProperty <see cref="RTFReferenceProperty"/>.
        /// </summary>
        public static readonly DependencyProperty RTFReferenceProperty = DependencyProperty.Register(
            nameof(RTFReference),
            typeof(RTFReference),
            typeof(ReadOnlyRichTextBox),
            new PropertyMetadata(null, OnRTFReferenceChnaged));

        /// <summary>
        /// Provides the identifier for the DependencyProperty <see cref="ShowLoadingIndicatorProperty"/>.
        /// </summary>
        public static readonly DependencyProperty ShowLoadingIndicatorProperty = DependencyProperty.Register(
            nameof(ShowLoadingIndicator),
            typeof(bool),
            typeof(ReadOnlyRichTextBox),
            new PropertyMetadata(false));

        /// <summary>
        /// Provides the identifier for the DependencyProperty <see cref="WindowAutoSizeProperty"/>.
        /// </summary>
        public static readonly DependencyProperty WindowAutoSizeProperty = DependencyProperty.Register(
            nameof(WindowAutoSize),
            typeof(bool),
            typeof(ReadOnlyRichTextBox),
            new PropertyMetadata(false));

        /// <summary>
        /// Provides the identifier for the DependencyProperty <see cref="WindowMinWidthProperty"/>.
        /// </summary>
        public static readonly DependencyProperty WindowMinWidthProperty = DependencyProperty.Register(
            nameof(WindowMinWidth),
            typeof(double),
            typeof(ReadOnlyRichTextBox),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Provides the identifier for the DependencyProperty <see cref="RTFExtentWidthProperty"/>.
        /// </summary>
        public static readonly DependencyProperty RTFExtentWidthProperty = DependencyProperty.Register(
            nameof(RTFExtentWidth),
            typeof(double),
            typeof(ReadOnlyRichTextBox),
            new PropertyMetadata(0.0));

        /// <summary>
        /// Provides the identifier for the DependencyProperty <see cref="RTFExtentHeightProperty"/>.
        /// </summary>
        public static readonly DependencyProperty RTFExtentHeightProperty = DependencyProperty.Register(
            nameof(RTFExtentHeight),
            typeof(double),
            typeof(ReadOnlyRichTextBox),
            new PropertyMetadata(0.0));

        #endregion

        #region Member Variables

        private bool isHeightCalibrated;
        private bool isWidthCalibrated;
        private bool isLoadingRTFMessage;
        private bool hasError;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyRichTextBox"/> class.
        /// </summary>
        public ReadOnlyRichTextBox()
        {
        }

        #endregion

        #region Event Processing

        /// <summary>
        /// Invoked whenever the value of <see cref="RTFMessage"/> is updated.
        /// </summary>
        /// <param name="d">A reference to the <see cref="DependencyObject"/> where the property is being applied.</param>
        /// <param name="e">The event arguments related to the property change.</param>
        private static void OnRTFMessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only non-blank content is applied; clearing RTFMessage or setting it to whitespace
            // leaves the current document untouched.
            if (d is ReadOnlyRichTextBox rtb && !string.IsNullOrWhiteSpace(rtb.RTFMessage))
            {
                RoutedEventHandler documentLoadedEventHandler = null;

                // Extents are only known after layout, so this polls up to 20 times at 100 ms
                // (about 2 seconds) for a positive ExtentHeight before sizing; if none appears,
                // the window keeps its size.
                documentLoadedEventHandler = async (s, eArgs) =>
                {
                    // Unsubscribes first so each message assignment sizes the window at most once,
                    // even if the document raises Loaded again.
                    rtb.Document.Loaded -= documentLoadedEventHandler;

                    for (int i = 0; i < 20; i++)
                    {
                        if (rtb.ExtentHeight > 0)
                        {
                            rtb.ReadOnlyRichTextBox_SizeChanged(null, null);
                            break;
                        }

                        await System.Threading.Tasks.Task.Delay(100);
                    }
                };

                // Subscribed before SetRTFString so a Loaded raised by replacing the document is
                // not missed.
                rtb.Document.Loaded += documentLoadedEventHandler;
                rtb.SetRTFString(rtb.RTFMessage);

                // When the fallback text is shown and the extents are already measured, the window
                // is sized at once instead of waiting for the polling handler.
                if (rtb.FallbackRTFMessage == rtb.RTFMessage && rtb.ExtentHeight > 0 && rtb.ExtentWidth > 0)
                {
                    rtb.InternalResizeWindow(rtb.ExtentWidth, rtb.ExtentHeight);
                }
            }
        }

        /// <summary>
        /// Invoked whenever the value of <see cref="RTFReference"/> is updated.
        /// </summary>
        /// <param name="d">A reference to the <see cref="DependencyObject"/> where the property is being applied.</param>
        /// <param name="e">The event arguments related to the property change.</param>
        private static async void OnRTFReferenceChnaged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A reference is only fetched while no message is set; a message assigned directly
            // takes precedence over the reference.
            if (d is ReadOnlyRichTextBox rtb && string.IsNullOrWhiteSpace(rtb.RTFMessage))
            {
                await rtb.LoadRTFMessageAsync();
            }
        }

        /// <summary>
        /// Invoked whenever the value of <see cref="FallbackRTFMessage"/> is updated.
        /// </summary>
        /// <param name="d">A reference to the <see cref="DependencyObject"/> where the property is being applied.</param>
        /// <param name="e">The event arguments related to the property change.</param>
        private static void OnFallbackRTFMessageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Invoked whenever the size of the control changes.
        /// </summary>
        /// <param name="sender">A reference to the <see cref="ReadOnlyRichTextBox"/> where the event is occurring.</param>
        /// <param name="e">The event arguments related to the change.</param>
        private void ReadOnlyRichTextBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Sizing runs once per calibration; either flag being set blocks further automatic
            // resizes until ResizeWindow clears both.
            if (!this.WindowAutoSize || this.isHeightCalibrated || this.isWidthCalibrated)
            {
                return;
            }

            double extentWidth = this.ExtentWidth;
            double extentHeight = this.ExtentHeight;

            // Extents stored on the reference override the measured ones, but not after a load
            // failed, since the shown text is then the fallback and the stored sizes would not
            // match it.
            if (this.RTFReference != null && !hasError)
            {
                if (RTFReference.ExtentWidth.HasValue && RTFReference.ExtentWidth > 0)
                {
                    extentWidth = RTFReference.ExtentWidth.Value;
                }

                if (RTFReference.ExtentHeight.HasValue && RTFReference.ExtentHeight > 0)
                {
                    extentHeight = RTFReference.ExtentHeight.Value;
                }
            }
            else if (RTFExtentHeight > 0)
            {
                extentHeight = RTFExtentHeight;

                if (RTFExtentWidth > 0)
                {
                    extentWidth = RTFExtentWidth;
                }
            }

            // Both dimensions must be positive; a zero extent means layout has not run yet and
            // resizing would collapse the window.
            if (extentHeight > 0 && extentWidth > 0)
            {
                InternalResizeWindow(extentWidth, extentHeight);
            }
        }

        /// <summary>
        /// Pins the window to the content size by setting Min, Max and actual size to the same
        /// value, clamps it to the screen less a 50 unit margin, and adds scroll bars for any
        /// clamped axis.
        /// </summary>
        private void InternalResizeWindow(double extentWidth, double extentHeight)
        {
            var window = System.Windows.Window.GetWindow(this);

            // Get the screen using Revit window if possible, fallback to Window.
            var screen = ScreenUtils.GetScreenFromRevitOrWindow(window);

            var presentationSource = PresentationSource.FromVisual(window);
            // Converts device pixels to device-independent units; at 150% scaling M11 is about
            // 0.667, so a 1920 px working area gives about 1280 units. Falls back to 1.0 when no
            // presentation source is attached.
            var dpiScale = presentationSource?.CompositionTarget?.TransformFromDevice.M11 ?? 1.0;
            double screenMargin = 50;
            bool hasResizedForHorizontalScrolling = false;
            bool hasResizedForVerticalScrolling = false;

            // Adjust the width and horizontal scrolling
            double width = window.DesiredSize.Width - this.ActualWidth + extentWidth;
            window.MaxWidth = window.Width = window.MinWidth = Math.Round(this.WindowMinWidth > 0 && this.WindowMinWidth > width ? this.WindowMinWidth : width);

            if ((screen.WorkingArea.Width - screenMargin) * dpiScale < window.Width)
            {
                hasResizedForHorizontalScrolling = true;
                window.MaxWidth = window.Width = window.MinWidth = Math.Round((screen.WorkingArea.Width - screenMargin) * dpiScale);
            }

            isWidthCalibrated = true;

            // Adjust the height
            double height = window.DesiredSize.Height - this.ActualHeight;
            // Height gets no WindowMinHeight equivalent; it follows the content exactly unless
            // clamped below.
            window.MaxHeight = window.Height = window.MinHeight = Math.Round(height + extentHeight);

            if ((screen.WorkingArea.Height - screenMargin) * dpiScale < window.Height)
            {
                hasResizedForVerticalScrolling = true;
                window.MaxHeight = window.Height = window.MinHeight = Math.Round((screen.WorkingArea.Height - screenMargin) * dpiScale);
            }

            // Handle horizontal scrolling
            if (hasResizedForHorizontalScrolling)
            {
                window.MaxHeight = window.Height = window.MinHeight = Math.Round(window.Height + SystemParameters.HorizontalScrollBarHeight + 1);
                this.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                this.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }

            // Handle vertical scrolling
            if (hasResizedForVerticalScrolling)
            {
                window.MaxWidth = window.Width = window.MinWidth = Math.Round(window.Width + SystemParameters.VerticalScrollBarWidth + 1);
                this.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                this.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }

            isHeightCalibrated = true;

            // Centres on the chosen screen's working area; its X and Y offsets place the window on
            // secondary monitors.
            if (screen != null)
            {
                // Left uses ActualWidth, which may still hold the pre-resize width until layout
                // runs, while Top uses the newly set Height.
                window.Left = (screen.WorkingArea.Width * dpiScale) / 2 + (screen.WorkingArea.X * dpiScale) - (window.ActualWidth / 2);
                window.Top = (screen.WorkingArea.Height * dpiScale) / 2 + (screen.WorkingArea.Y * dpiScale) - (window.Height / 2);
            }

            // Queued on the dispatcher to nudge the height after layout so the window re-measures
            // with the new constraints; Min and Max are equal, so the net size is unchanged.
            window.Dispatcher.BeginInvoke(() =>
            {
                window.Height -= 1;
                window.Height += 1;
            });
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Invalidates the RTF message by applying the fallback RTF message if necessary.
        /// </summary>
        private void InvalidateRTFMessage()
        {
            // The fallback is applied only when nothing else can supply content: no message and no
            // reference to load.
            if (string.IsNullOrWhiteSpace(this.RTFMessage) && this.RTFReference == null && !string.IsNullOrWhiteSpace(FallbackRTFMessage))
            {
                this.RTFMessage = FallbackRTFMessage;
            }
        }

        /// <summary>
        /// Resizes the window.
        /// </summary>
        public void ResizeWindow()
        {
            // Both flags are cleared so the SizeChanged guard lets one more calibration through.
            this.isHeightCalibrated = this.isWidthCalibrated = false;
            this.ReadOnlyRichTextBox_SizeChanged(this, null);
        }

        /// <summary>
        /// Called when the template is applied; Overridden.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Removing before adding keeps a single subscription when the template is applied more
            // than once.
            this.SizeChanged -= this.ReadOnlyRichTextBox_SizeChanged;
            this.SizeChanged += this.ReadOnlyRichTextBox_SizeChanged;

            this.InvalidateRTFMessage();
        }

        /// <summary>
        /// Asynchronously loads the RTF message based on the RTF reference.
        /// </summary>
        private async System.Threading.Tasks.Task LoadRTFMessageAsync()
        {
            // This guard only covers overlapping loads; a reference changed mid-load is ignored
            // until the current load ends.
            if (isLoadingRTFMessage)
            {
                return;
            }

            string rtfMessageResult = null;
            string fallbackMessage = FallbackRTFMessage;
            var window = System.Windows.Window.GetWindow(this);

            try
            {
                if (string.IsNullOrWhiteSpace(RTFMessage) && RTFReference != null)
                {
                    // With no containing window the control's own dispatcher is used.
                    await (window?.Dispatcher ?? this.Dispatcher).InvokeAsync(() =>
                    {
                        ShowLoadingIndicator = true;
                    });

                    isLoadingRTFMessage = true;
                    // ConfigureAwait(false) means the code after this may run off the UI thread,
                    // so dependency properties are only touched via the window dispatcher.
                    string loadedMessage = await MelreNixAppHelper.Instance.GetRTFMessageContentAsync(RTFReference.RTFMessageGuid).ConfigureAwait(false);

                    if (!string.IsNullOrWhiteSpace(loadedMessage))
                    {
                        rtfMessageResult = loadedMessage;
                    }
                    else
                    {
                        // Empty server content counts as a failure: the fallback is shown and
                        // hasError stops the reference's stored extents from sizing the window.
                        rtfMessageResult = fallbackMessage;
                        this.hasError = true;
                    }
                }
                else
                {
                    rtfMessageResult = fallbackMessage;
                }
            }
            catch (Exception exception)
            {
                DiagnosticLogging.Instance.LogException(exception);

                // If there is no fallback the result stays null, so RTFMessage is cleared and
                // nothing is displayed.
                if (!string.IsNullOrWhiteSpace(fallbackMessage))
                {
                    rtfMessageResult = fallbackMessage;
                    this.hasError = true;
                }
            }
            finally
            {
                // Runs on every path so the loading indicator is always cleared and the result,
                // possibly null, is assigned on the UI thread.
                await (window?.Dispatcher ?? this.Dispatcher).InvokeAsync(() =>
                {
                    RTFMessage = rtfMessageResult;
                    ShowLoadingIndicator = false;
                });

                isLoadingRTFMessage = false;
            }
        }
        #endregion
    }
}
