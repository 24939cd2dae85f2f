/*
 * Edits a date range through two WPF DatePicker template parts and exposes the ends as FromDate
 * and ToDate, which bind two-way by default. OnApplyTemplate finds the pickers, blacks out every
 * day after today, copies the bound values in, and then runs both property callbacks. Those
 * callbacks tie each picker's blackout range to the other end: the To picker can block days before
 * FromDate, and the From picker blocks days after ToDate. A user's pick flows back through
 * DatePicker_SelectedDateChanged into the property and raises DateRangeChanged. After the pickers
 * load, the watermarks are set and the text is rewritten in DateDisplayFormat.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Soap.Utils;

namespace Soap.CustomControls
{
    /// <summary>
    /// The template must supply DatePickers under these names; a missing part leaves its field
    /// null, and that side is then skipped.
    /// </summary>
    [TemplatePart(Name = PART_FromDatePicker, Type = typeof(DatePicker))]
    [TemplatePart(Name = PART_ToDatePicker, Type = typeof(DatePicker))]
    public class DateRangeControl : Control
    {
        #region Fields
            private const string DateRangeChangedEventName = "DateRangeChanged";
            /// <summary>
            /// Registered in the static constructor with Direct routing, so only handlers attached
            /// to this control receive it.
            /// </summary>
            public static readonly System.Windows.RoutedEvent DateRangeChangedEvent;
            private const string PART_FromDatePicker = "PART_FromDatePicker";
            private const string PART_ToDatePicker = "PART_ToDatePicker";
            /// <summary>
            /// These two names are searched inside each DatePicker's own visual tree, not in this
            /// control's template.
            /// </summary>
            private const string PART_Button = "PART_Button";
            private const string PART_TextBox = "PART_TextBox";
            /// <summary>
            /// Null until OnApplyTemplate finds the part; every method that touches the pickers
            /// checks for null first or is reached only from a picker's event.
            /// </summary>
            private System.Windows.Controls.DatePicker _fromDatePicker;
            private System.Windows.Controls.DatePicker _toDatePicker;
        #endregion

        #region Dependency Properties
            /// <summary>
            /// FromDate and ToDate default to null, and their change callbacks push the value into
            /// the picker and rebuild the opposite picker's blackout dates.
            /// </summary>
            public static readonly DependencyProperty FromDateProperty;
            public static readonly DependencyProperty ToDateProperty;
            public static readonly DependencyProperty FromDateWatermarkProperty;
            public static readonly DependencyProperty ToDateWatermarkProperty;
            public static readonly DependencyProperty DateDisplayFormatProperty;

        #endregion

            /// <summary>
            /// Typed with the nested Orientation enum, not the WPF one, and defaults to Vertical;
            /// this class never reads it.
            /// </summary>
            public static readonly DependencyProperty OrientationTypeProperty;

            /// <summary>
            /// Clamps a date the picker rejected into an allowed range. A value later than today
            /// becomes today, a value before 1 January 1753 becomes that day, and any other value
            /// loses its time of day. Null stays null, and the caller then clears the picker.
            /// </summary>
            private DateTime? GetSafeFallbackDate(DateTime? originalDate)
            {
                if (!originalDate.HasValue)
                    return null;

                var d = originalDate.Value;
                if (d.Date > DateTime.Today)
                    return DateTime.Today;

                if (d < new DateTime(1753, 1, 1))
                    return new DateTime(1753, 1, 1);

                return d.Date;
            }
        #region Constructor
            /// <summary>
            /// Registers every dependency property and the routed event once per type, before any
            /// instance exists.
            /// </summary>
            static DateRangeControl()
            {
                FromDateProperty = DependencyProperty.Register(
                    nameof(FromDate),
                    typeof(DateTime?),
                    typeof(DateRangeControl),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnFromDateChanged)
                );

                ToDateProperty = DependencyProperty.Register(
                    nameof(ToDate),
                    typeof(DateTime?),
                    typeof(DateRangeControl),
                    new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnToDateChanged)
                );

                FromDateWatermarkProperty = DependencyProperty.Register(
                    nameof(FromDateWatermark),
                    typeof(string),
                    typeof(DateRangeControl),
                    new PropertyMetadata("Start date")
                );

                ToDateWatermarkProperty = DependencyProperty.Register(
                    nameof(ToDateWatermark),
                    typeof(string),
                    typeof(DateRangeControl),
                    new PropertyMetadata("End date")
                );

                // The default format is the same string that ApplyDateFormat falls back to when a
                // custom format throws.
                DateDisplayFormatProperty = DependencyProperty.Register(
                    nameof(DateDisplayFormat),
                    typeof(string),
                    typeof(DateRangeControl),
                    new PropertyMetadata("MMM d, yyyy", OnDateDisplayFormatChanged)
                );

                OrientationTypeProperty = DependencyProperty.Register(
                    nameof(OrientationType),
                    typeof(Orientation),
                    typeof(DateRangeControl),
                    new PropertyMetadata(Orientation.Vertical)
                );

                // Makes the control look up its default style by its own type; without that style
                // there is no template, so no picker parts are found.
                DefaultStyleKeyProperty.OverrideMetadata(typeof(DateRangeControl), new FrameworkPropertyMetadata(typeof(DateRangeControl)));
                // The event is declared with the plain EventHandler type but is raised with a
                // RoutedEventArgs.
                DateRangeChangedEvent = System.Windows.EventManager.RegisterRoutedEvent(
                    DateRangeChangedEventName,
                    System.Windows.RoutingStrategy.Direct,
                    typeof(EventHandler),
                    typeof(DateRangeControl)
                );
            }
            public string DateDisplayFormat
            {
                get => (string)GetValue(DateDisplayFormatProperty);
                set => SetValue(DateDisplayFormatProperty, value);
            }
            /// <summary>
            /// Reformats both pickers right away. ApplyDateFormat returns on a null picker and
            /// defers on one that has not loaded yet, so a change before the template is applied
            /// does no harm.
            /// </summary>
            private static void OnDateDisplayFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                (d as DateRangeControl).ApplyDateFormat((d as DateRangeControl)._fromDatePicker);
                (d as DateRangeControl).ApplyDateFormat((d as DateRangeControl)._toDatePicker);
            }
            public Orientation OrientationType
            {
                get => (Orientation)GetValue(OrientationTypeProperty);
                set => SetValue(OrientationTypeProperty, value);
            }
            /// <summary>
            /// Forwards subscriptions to the routed event. The event fires after a user pick, not
            /// when the bound property changes from code.
            /// </summary>
            public event EventHandler DateRangeChanged
            {
                add => base.AddHandler(DateRangeChangedEvent, value);
                remove => base.RemoveHandler(DateRangeChangedEvent, value);
            }
            public DateTime? FromDate
            {
                get => (DateTime?)GetValue(FromDateProperty);
                set => SetValue(FromDateProperty, value);
            }
            public DateTime? ToDate
            {
                get => (DateTime?)GetValue(ToDateProperty);
                set => SetValue(ToDateProperty, value);
            }
            public string FromDateWatermark
            {
                get => (string)GetValue(FromDateWatermarkProperty);
                set => SetValue(FromDateWatermarkProperty, value);
            }
            public string ToDateWatermark
            {
                get => (string)GetValue(ToDateWatermarkProperty);
                set => SetValue(ToDateWatermarkProperty, value);
            }
            /// <summary>
            /// Makes the inner text box read-only, so a date can only come from the calendar and
            /// the text that ApplyDateFormat writes cannot be edited.
            /// </summary>
            private void SetTextBoxAlingnment(System.Windows.Controls.DatePicker datePicker)
            {
                var _textBox = GetDatePickerTextBox(datePicker);

                if (_textBox != null)
                {
                    _textBox.IsReadOnly = true;
                    _textBox.VerticalAlignment = VerticalAlignment.Center;
                }
            }
        #endregion

            /// <summary>
            /// The order matters. The pickers are wired and loaded with the bound values first, and
            /// then the two callbacks build the cross-picker blackout ranges that need both pickers
            /// present.
            /// </summary>
            public override void OnApplyTemplate()
            {
                base.OnApplyTemplate();

                // An as-cast, so a wrong or missing part yields null and not an exception.
                _fromDatePicker = GetTemplateChild(PART_FromDatePicker) as System.Windows.Controls.DatePicker;
                _toDatePicker = GetTemplateChild(PART_ToDatePicker) as System.Windows.Controls.DatePicker;

                if (_fromDatePicker != null)
                {
                    _fromDatePicker.VerticalContentAlignment = VerticalAlignment.Center;
                    // Removing before adding keeps a single subscription if the template is
                    // applied again and returns the same picker.
                    _fromDatePicker.Loaded -= FromDatePicker_Loaded;
                    _fromDatePicker.Loaded += FromDatePicker_Loaded;

                    // Safely add tomorrow blackout if it's valid
                    try
                    {
                        var tomorrow = DateTime.Today.AddDays(1);
                        // The blackout starts tomorrow, so only today and earlier days can be
                        // picked.
                        if (tomorrow <= DateTime.MaxValue.Date.AddDays(-1))
                        {
                            _fromDatePicker.BlackoutDates.Add(
                                new CalendarDateRange(tomorrow, DateTime.MaxValue.Date.AddDays(-1))
                            );
                        }
                    }
                    catch (ArgumentOutOfRangeException) { }

                    _fromDatePicker.SelectedDateChanged -= DatePicker_SelectedDateChanged;
                    _fromDatePicker.SelectedDateChanged += DatePicker_SelectedDateChanged;

                    // A bound FromDate that falls inside the blackout range makes the picker
                    // throw, so the picker is cleared here; the FromDate callback run at the end clamps it.
                    try { _fromDatePicker.SelectedDate = FromDate; }
                    catch (ArgumentOutOfRangeException) { _fromDatePicker.SelectedDate = null; }

                    // The text box exists only once the picker's template is applied, and the
                    // helper does nothing when it is not found.
                    SetTextBoxAlingnment(_fromDatePicker);
                }

                if (_toDatePicker != null)
                {
                    _toDatePicker.VerticalContentAlignment = VerticalAlignment.Center;
                    _toDatePicker.Loaded -= ToDatePicker_Loaded;
                    _toDatePicker.Loaded += ToDatePicker_Loaded;

                    // Safely add tomorrow blackout
                    try
                    {
                        var tomorrow = DateTime.Today.AddDays(1);
                        if (tomorrow <= DateTime.MaxValue.Date.AddDays(-1))
                        {
                            _toDatePicker.BlackoutDates.Add(
                                new CalendarDateRange(tomorrow, DateTime.MaxValue.Date.AddDays(-1))
                            );
                        }
                    }
                    catch (ArgumentOutOfRangeException) { }

                    _toDatePicker.SelectedDateChanged -= DatePicker_SelectedDateChanged;
                    _toDatePicker.SelectedDateChanged += DatePicker_SelectedDateChanged;

                    // The same guard as on the From side: a rejected ToDate clears the picker, and
                    // OnToDateChanged below clamps it.
                    try { _toDatePicker.SelectedDate = ToDate; }
                    catch (ArgumentOutOfRangeException) { _toDatePicker.SelectedDate = null; }

                    SetTextBoxAlingnment(_toDatePicker);
                }

                // If a picker has not loaded yet, this only queues the formatting for its Loaded
                // event.
                ApplyDateFormat(_fromDatePicker);
                ApplyDateFormat(_toDatePicker);

                // Both callbacks ignore their event args, so default args are enough. The To
                // callback runs second, and it clears the From picker's blackouts and replaces
                // them with a range after ToDate.
                OnFromDateChanged(this, default(DependencyPropertyChangedEventArgs));
                OnToDateChanged(this, default(DependencyPropertyChangedEventArgs));
            }

        #region Private Methods
            /// <summary>
            /// Handles a pick made in either picker. Writing the property starts the matching
            /// change callback, and that callback detaches this handler while it sets SelectedDate,
            /// so the pick does not loop. The text is then reformatted and DateRangeChanged is
            /// raised.
            /// </summary>
            private void DatePicker_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var picker = sender as DatePicker;

            try
            {
                // Compared by reference. A sender that is neither picker still gets formatted and
                // still raises the event.
                if (picker == _fromDatePicker)
                    SetValue(FromDateProperty, picker.SelectedDate);
                else if (picker == _toDatePicker)
                    SetValue(ToDateProperty, picker.SelectedDate);

                ApplyDateFormat(picker);
                // Raise the routed event to notify listeners of changes
                RaiseDateRangeChangedEvent();
            }
            catch (ArgumentOutOfRangeException)
            {
                // Revert selection or clear if out of range
                try
                {
                    // The handler is detached around the clearing, so the reset does not re-enter
                    // this method or raise the event.
                    picker.SelectedDateChanged -= DatePicker_SelectedDateChanged;
                    picker.SelectedDate = null;
                    picker.SelectedDateChanged += DatePicker_SelectedDateChanged;
                }
                catch { }
            }
        }

        /// <summary>
        /// Public, so other code can announce a range change without a user pick.
        /// </summary>
        public void RaiseDateRangeChangedEvent()
        {
            RaiseEvent(new RoutedEventArgs(DateRangeChangedEvent));
        }


        /// <summary>
        /// Syncs the From picker with FromDate, clamping a value the picker rejects, and then
        /// rebuilds the To picker's blackout dates from FromDate.
        /// </summary>
        private static void OnFromDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                var control = d as DateRangeControl;
                if (control == null)
                    return;

            // ---- 1. From (left) picker: set SelectedDate or fallback ----
            if (control._fromDatePicker != null)
                {
                    try
                    {
                        // Detaching stops a change that came from a binding or from code from
                        // echoing back through DatePicker_SelectedDateChanged and raising
                        // DateRangeChanged.
                        control._fromDatePicker.SelectedDateChanged -= control.DatePicker_SelectedDateChanged;
                        control._fromDatePicker.SelectedDate = control.FromDate;
                        control._fromDatePicker.SelectedDateChanged += control.DatePicker_SelectedDateChanged;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        try
                        {
                            control._fromDatePicker.SelectedDateChanged -= control.DatePicker_SelectedDateChanged;

                            // For example, a FromDate three days after today falls inside the
                            // blackout, so both the picker and the property become today.
                            var fallback = control.GetSafeFallbackDate(control.FromDate);
                            if (fallback.HasValue)
                            {
                                control._fromDatePicker.SelectedDate = fallback;
                                // Writing the property runs this callback again while the handler
                                // is still detached; that nested run may attach the handler again.
                                control.SetValue(FromDateProperty, fallback);
                            }
                            else
                            {
                                control._fromDatePicker.SelectedDate = null;
                            }

                            // Because of the nested run, removing before adding is what leaves
                            // exactly one subscription.
                            control._fromDatePicker.SelectedDateChanged -= control.DatePicker_SelectedDateChanged;
                            control._fromDatePicker.SelectedDateChanged += control.DatePicker_SelectedDateChanged;
                        }
                        catch
                        {
                            // Reached when even the fallback is rejected; the handler is attached
                            // again so later user picks are still seen.
                            try { control._fromDatePicker.SelectedDateChanged += control.DatePicker_SelectedDateChanged; } catch { }
                        }
                    }
                }

            // With no FromDate, the To picker keeps only the after-today blackout, and any earlier
            // lower bound is dropped.
            if (control.FromDate == null && control._toDatePicker != null)
                {
                    try
                    {
                        control._toDatePicker.BlackoutDates.Clear();
                        control._toDatePicker.BlackoutDates.Add(new CalendarDateRange(DateTime.Today.AddDays(1), DateTime.MaxValue.Date.AddDays(-1)));
                    }
                    catch (ArgumentOutOfRangeException) { }
                }

            // ---- 2. Update right (To) picker blackout range ----
            if (control.FromDate != null)
                {
                    if (control._toDatePicker != null)
                    {
                        try
                        {
                            // The To picker's list is rebuilt from scratch each time, so a lower
                            // bound from an earlier FromDate does not stay behind.
                            control._toDatePicker.BlackoutDates.Clear();

                            // Safe tomorrow logic
                            var tomorrow = DateTime.Today.AddDays(1);
                            if (tomorrow <= DateTime.MaxValue.Date.AddDays(-1))
                            {
                                control._toDatePicker.BlackoutDates.Add(
                                    new CalendarDateRange(tomorrow, DateTime.MaxValue.Date.AddDays(-1))
                                );
                            }

                            // Block dates before FromDate
                            if (control.FromDate.Value > DateTime.MinValue)
                            {
                                var end = control.FromDate.Value.AddDays(-1);
                                var min = new DateTime(1753, 1, 1);
                                // For example, a FromDate ten days before today blocks 1 January
                                // 1753 through eleven days before today, which leaves FromDate
                                // through today open. A FromDate after today adds no lower bound,
                                // because that range is already inside the future blackout.
                                if (end >= min && end < DateTime.Today)
                                {
                                    control._toDatePicker.BlackoutDates.Add(
                                        new CalendarDateRange(min, end)
                                    );
                                }
                            }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            try
                            {
                                // Reached when a new range covers the To picker's current
                                // selection and the picker throws. Only the after-today blackout
                                // is put back.
                                control._toDatePicker.BlackoutDates.Clear();
                                var tomorrow = DateTime.Today.AddDays(1);
                                if (tomorrow <= DateTime.MaxValue.Date.AddDays(-1))
                                {
                                    control._toDatePicker.BlackoutDates.Add(
                                        new CalendarDateRange(tomorrow, DateTime.MaxValue.Date.AddDays(-1))
                                    );
                                }
                            }
                            catch { }
                        }
                    }

                    // SelectedDate was just written, so the text is rewritten in the display
                    // format.
                    control.ApplyDateFormat(control._fromDatePicker);
                }
                else if (control._fromDatePicker != null && control._fromDatePicker.IsLoaded)
                {
                    // A cleared FromDate restores the watermark text, but only once the picker's
                    // visual tree exists.
                    control.SetFromDateWatermark();
                }
            }


            /// <summary>
            /// The mirror of OnFromDateChanged: it syncs the To picker with ToDate and then limits
            /// the From picker to days on or before ToDate.
            /// </summary>
            private static void OnToDateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
            {
                var control = d as DateRangeControl;
                if (control == null)
                    return;

            // ---- 1. To (right) picker: set SelectedDate or fallback ----
            if (control._toDatePicker != null)
                {
                    try
                    {
                        control._toDatePicker.SelectedDateChanged -= control.DatePicker_SelectedDateChanged;
                        control._toDatePicker.SelectedDate = control.ToDate;
                        control._toDatePicker.SelectedDateChanged += control.DatePicker_SelectedDateChanged;
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        try
                        {
                            control._toDatePicker.SelectedDateChanged -= control.DatePicker_SelectedDateChanged;

                            // A ToDate after today becomes today. Both the picker and the bound
                            // property are overwritten with the clamped value.
                            var fallback = control.GetSafeFallbackDate(control.ToDate);
                            if (fallback.HasValue)
                            {
                                control._toDatePicker.SelectedDate = fallback;
                                control.SetValue(ToDateProperty, fallback);
                            }
                            else
                            {
                                control._toDatePicker.SelectedDate = null;
                            }

                            // As on the From side, the nested callback may have attached the
                            // handler again, so removing first keeps one subscription.
                            control._toDatePicker.SelectedDateChanged -= control.DatePicker_SelectedDateChanged;
                            control._toDatePicker.SelectedDateChanged += control.DatePicker_SelectedDateChanged;
                        }
                        catch
                        {
                            try { control._toDatePicker.SelectedDateChanged += control.DatePicker_SelectedDateChanged; } catch { }
                        }
                    }
                }

            // With no ToDate, the From picker goes back to blocking only days after today.
            if (control.ToDate == null && control._fromDatePicker != null)
                {
                    try
                    {
                        control._fromDatePicker.BlackoutDates.Clear();
                        control._fromDatePicker.BlackoutDates.Add(new CalendarDateRange(DateTime.Today.AddDays(1), DateTime.MaxValue.Date.AddDays(-1)));
                    }
                    catch (ArgumentOutOfRangeException) { }
                }

            // ---- 2. Update left (From) picker blackout range ----
            if (control.ToDate != null)
                {
                    if (control._fromDatePicker != null)
                    {
                        try
                        {
                            // The after-today blackout is not added again here, so the From
                            // picker's only upper bound is the day after ToDate.
                            control._fromDatePicker.BlackoutDates.Clear();

                            // ToDate +1 day .. MaxValue - 1
                            var start = control.ToDate.Value.AddDays(1);
                            // For example, a ToDate three days before today blocks the From picker
                            // from two days before today onward.
                            if (start <= DateTime.MaxValue.Date.AddDays(-1))
                            {
                                control._fromDatePicker.BlackoutDates.Add(
                                    new CalendarDateRange(start, DateTime.MaxValue.Date.AddDays(-1))
                                );
                            }
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // If the range cannot be added, for instance because the From
                            // selection falls inside it, the From picker is left with no blackout
                            // dates.
                            try { control._fromDatePicker.BlackoutDates.Clear(); } catch { }
                        }
                    }

                    control.ApplyDateFormat(control._toDatePicker);
                }
                else if (control._toDatePicker != null && control._toDatePicker.IsLoaded)
                {
                    control.SetToDateWatermark();
                }
            }

            /// <summary>
            /// The watermark, the button margin and the text format all need the picker's inner
            /// visual tree, which exists only after Loaded.
            /// </summary>
            private void FromDatePicker_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            SetFromDateWatermark();
            SetDatePickerButtonMarginAndPadding(_fromDatePicker);
            ApplyDateFormat(_fromDatePicker);
        }

        private void ToDatePicker_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            SetToDateWatermark();
            SetDatePickerButtonMarginAndPadding(_toDatePicker);
            ApplyDateFormat(_toDatePicker);
        }
        /// <summary>
        /// Replaces the content of the ContentControl named PART_Watermark inside the picker. An
        /// unloaded picker or a blank watermark leaves the template's own text in place.
        /// </summary>
        private void SetWaterMark(System.Windows.Controls.DatePicker datePicker, string watermark)
        {
            // CRITICAL: Verify datePicker is valid and loaded
            if (datePicker == null || !datePicker.IsLoaded)
                return;

            // Validate watermark is not null or empty
            if (string.IsNullOrWhiteSpace(watermark))
                return;


            var content = UIUtils.FindVisualChild<ContentControl>(datePicker, "PART_Watermark");
            if (content != null)
            {
                content.Content = watermark;
            }
        }
        private void SetDatePickerButtonMarginAndPadding(System.Windows.Controls.DatePicker datePicker)
        {

            if (datePicker != null)
            {
                // The button is searched for by this literal name in the picker's visual tree; if
                // it is not found, only the padding changes.
                var button = UIUtils.FindVisualChild<System.Windows.Controls.Button>(datePicker, "PART_Button");
                if (button != null)
                {
                    button.Margin = new Thickness(3,0,0,0);
                }
                datePicker.Padding = new System.Windows.Thickness(2, 2, 1, 2);
            }
        }

        private void SetFromDateWatermark() => SetWaterMark(_fromDatePicker, FromDateWatermark);
        private void SetToDateWatermark() => SetWaterMark(_toDatePicker, ToDateWatermark);

        /// <summary>
        /// Writes the selected date straight into the picker's text box in DateDisplayFormat, in
        /// place of the picker's own short or long format.
        /// </summary>
        private void ApplyDateFormat(System.Windows.Controls.DatePicker datePicker)
        {
            if (datePicker == null) return;

            // Until the picker loads, its text box does not exist. A one-shot Loaded handler
            // retries once the picker is ready, and each call made before loading adds its own
            // handler.
            if (!datePicker.IsLoaded)
            {
                // Capture handler in a variable to allow unsubscribing inside itself
                RoutedEventHandler handler = null;
                handler = (s, e) =>
                {
                    // Unsubscribe to prevent leaks
                    datePicker.Loaded -= handler;
                    // Call the method again now that it's ready
                    ApplyDateFormat(datePicker);
                };

                datePicker.Loaded += handler;
                return;
            }
            var textBox = GetDatePickerTextBox(datePicker);
            // With no selection, any text is cleared so that the watermark can show.
            if (!datePicker.SelectedDate.HasValue)
            {
                if (textBox != null)
                {
                    if (!string.IsNullOrWhiteSpace(textBox.Text))
                    {
                        textBox.Clear();
                    }
                }
                return;
            }

            if (textBox != null)
            {
                try
                {
                    // An invalid custom format string throws, and the catch then falls back to the
                    // default pattern.
                    textBox.Text = datePicker.SelectedDate.Value.ToString(DateDisplayFormat);
                }
                catch
                {
                    textBox.Text = datePicker.SelectedDate.Value.ToString("MMM d, yyyy");
                }
            }
        }

        /// <summary>
        /// Tries the template's named part first, then searches the visual tree by the same name;
        /// it returns null when neither finds a text box.
        /// </summary>
        private System.Windows.Controls.TextBox GetDatePickerTextBox(System.Windows.Controls.DatePicker datePicker)
        {

            if (datePicker == null)
                return null;

            var tb = datePicker.Template?.FindName(PART_TextBox, datePicker) as System.Windows.Controls.TextBox;
            if (tb != null) return tb;
            else
            {
                return UIUtils.FindVisualChild<System.Windows.Controls.TextBox>(datePicker, PART_TextBox);
            }
        }
        #endregion
        /// <summary>
        /// Nested in the class, so inside it the name Orientation means this enum and not the WPF
        /// one.
        /// </summary>
        public enum Orientation
        {
            Horizontal,
            Vertical
        }
    }
}
