/*
 * Shows a collection of Label objects in one ItemsControl beside an optional "+N more" item, and
 * holds the helpers that fit label text and pill widths into the room available. Labels, the width
 * limits and the truncation flag are dependency properties, and changing any of them calls
 * UpdateLayout, as do loading and resizing the control. A new Labels collection also clears the
 * width cache and resets every label's DisplayName. All widths come from MeasureTextWidth, and
 * pill widths are cached per text and linked state. LabelTemplateSelector renders each display
 * item, and clicking the more pill hands NMorePillClickCommand an NMorePillClickParameter carrying
 * this control and RowData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Soap.Models;
using Soap.MVVM;
using Label = Soap.Models.Label;

namespace Soap.Labels.UI.CustomControls
{
    public partial class SmartLabelPanelControl : UserControl
    {
        /// <summary>
        /// Only replacing the whole collection runs OnLabelsChanged; adding or removing items
        /// inside the same ObservableCollection raises no property change and so no relayout.
        /// </summary>
        public static readonly DependencyProperty LabelsProperty = DependencyProperty.Register(
            nameof(Labels),
            typeof(ObservableCollection<Label>),
            typeof(SmartLabelPanelControl),
            new PropertyMetadata(null, OnLabelsChanged));

        /// <summary>
        /// This property, MaximumLabelWidth, MinimumMoreIndicatorWidth and
        /// AllowMoreIndicatorTruncation all share OnLayoutPropertyChanged, so setting any of them
        /// reruns layout; the width defaults are 60, 200 and 60.
        /// </summary>
        public static readonly DependencyProperty MinimumLabelWidthProperty = DependencyProperty.Register(
            nameof(MinimumLabelWidth),
            typeof(double),
            typeof(SmartLabelPanelControl),
            new PropertyMetadata(60.0, OnLayoutPropertyChanged));

        public static readonly DependencyProperty MaximumLabelWidthProperty = DependencyProperty.Register(
            nameof(MaximumLabelWidth),
            typeof(double),
            typeof(SmartLabelPanelControl),
            new PropertyMetadata(200.0, OnLayoutPropertyChanged));

        public static readonly DependencyProperty MinimumMoreIndicatorWidthProperty = DependencyProperty.Register(
            nameof(MinimumMoreIndicatorWidth),
            typeof(double),
            typeof(SmartLabelPanelControl),
            new PropertyMetadata(60.0, OnLayoutPropertyChanged));

        public static readonly DependencyProperty AllowMoreIndicatorTruncationProperty =
            DependencyProperty.Register(
                nameof(AllowMoreIndicatorTruncation),
                typeof(bool),
                typeof(SmartLabelPanelControl),
                new PropertyMetadata(false, OnLayoutPropertyChanged));

        /// <summary>
        /// Registered without a change callback; the command is read only at click time, so it can
        /// be swapped without a relayout.
        /// </summary>
        public static readonly DependencyProperty NMorePillClickCommandProperty = DependencyProperty.Register(
            nameof(NMorePillClickCommand),
            typeof(ActionRelayParameterCommand),
            typeof(SmartLabelPanelControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty LabelClickCommandProperty = DependencyProperty.Register(
            nameof(LabelClickCommand),
            typeof(ActionRelayParameterCommand),
            typeof(SmartLabelPanelControl),
            new PropertyMetadata(null));

        public static readonly DependencyProperty RowDataProperty =
            DependencyProperty.Register(
                nameof(RowData),
                typeof(object),
                typeof(SmartLabelPanelControl),
                new PropertyMetadata(null));

        public static readonly DependencyProperty CurrentMaxLabelWidthProperty = DependencyProperty.Register(
            nameof(CurrentMaxLabelWidth),
            typeof(double),
            typeof(SmartLabelPanelControl),
            new PropertyMetadata(200.0));

        /// <summary>
        /// Maps keys of the form "text_isLinked" (e.g. "Urgent_True") to a pill width already
        /// capped at MaximumLabelWidth; it is cleared in OnLabelsChanged but not when
        /// MaximumLabelWidth changes, so earlier cached widths stay in use.
        /// </summary>
        private readonly Dictionary<string, double> _labelWidthCache = new();

        /// <summary>
        /// Typed as object so one list can hold both Label objects and MoreIndicatorViewModel
        /// entries, which LabelTemplateSelector tells apart.
        /// </summary>
        private readonly ObservableCollection<object> _displayItems = new();

        public SmartLabelPanelControl()
        {
            InitializeComponent();
            LabelsItemsControl.ItemsSource = _displayItems;
            Loaded += SmartLabelPanelControl_Loaded;
            SizeChanged += UserControl_SizeChanged;
        }

        public ActionRelayParameterCommand NMorePillClickCommand
        {
            get => (ActionRelayParameterCommand)GetValue(NMorePillClickCommandProperty);
            set => SetValue(NMorePillClickCommandProperty, value);
        }

        public ActionRelayParameterCommand LabelClickCommand
        {
            get => (ActionRelayParameterCommand)GetValue(LabelClickCommandProperty);
            set => SetValue(LabelClickCommandProperty, value);
        }

        public ObservableCollection<Label> Labels
        {
            get => (ObservableCollection<Label>)GetValue(LabelsProperty);
            set => SetValue(LabelsProperty, value);
        }

        public double MinimumLabelWidth
        {
            get => (double)GetValue(MinimumLabelWidthProperty);
            set => SetValue(MinimumLabelWidthProperty, value);
        }

        public double MaximumLabelWidth
        {
            get => (double)GetValue(MaximumLabelWidthProperty);
            set => SetValue(MaximumLabelWidthProperty, value);
        }

        public double MinimumMoreIndicatorWidth
        {
            get => (double)GetValue(MinimumMoreIndicatorWidthProperty);
            set => SetValue(MinimumMoreIndicatorWidthProperty, value);
        }

        public bool AllowMoreIndicatorTruncation
        {
            get => (bool)GetValue(AllowMoreIndicatorTruncationProperty);
            set => SetValue(AllowMoreIndicatorTruncationProperty, value);
        }

        public object RowData
        {
            get => GetValue(RowDataProperty);
            set => SetValue(RowDataProperty, value);
        }

        public double CurrentMaxLabelWidth
        {
            get => (double)GetValue(CurrentMaxLabelWidthProperty);
            set => SetValue(CurrentMaxLabelWidthProperty, value);
        }

        private void SmartLabelPanelControl_Loaded(object sender, RoutedEventArgs e)
        {
            UpdateLayout();
        }

        private static void OnLabelsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (SmartLabelPanelControl)d;
            // Cache keys depend on text, not on Label instances, so a new collection starts fresh;
            // DisplayName is nulled so no label keeps a name shortened for an earlier width.
            control._labelWidthCache.Clear();
            if (control.Labels != null)
                foreach (var label in control.Labels)
                    if (label != null)
                        label.DisplayName = null;
            control.UpdateLayout();
        }

        private static void OnLayoutPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (SmartLabelPanelControl)d;
            control.UpdateLayout();
        }

        private bool _isUpdating;

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Skipped while _isUpdating is true, so a size change raised during an update doesn't
            // start a nested UpdateLayout.
            if (!_isUpdating) UpdateLayout();
        }

        /// <summary>
        /// Picks the pill text for maxWidth: the full name if it fits, else TruncateText, else the
        /// first fixed short form that fits, else the full name; a null or empty Name becomes the
        /// resource placeholder text.
        /// </summary>
        private void SetDisplayName(Label label, double maxWidth)
        {
            if (label == null) return;

            var text = label.Name ?? Properties.Resources.LabelManager_NullLinkedLabelText;
            if (string.IsNullOrEmpty(text)) text = Properties.Resources.LabelManager_NullLinkedLabelText;

            // Check if we need to show a link icon
            var isLinked = label.LabelCategory?.SharedParameterGuid != null;
            double keepsIconWidth = 0;
            if (isLinked)
            {
                var onedigitwidth = MeasureLinkIconWidth();
                // The link icon counts as 10 plus 5 spacing; e.g. maxWidth 100 on a linked label
                // leaves 100 - (18 + 15) = 67 for text.
                keepsIconWidth = onedigitwidth + 5;
            }

            // Account for border padding, "X" button, and link icon
            var availableTextWidth = maxWidth - (18 + keepsIconWidth);

            // If maxWidth is 0 or negative, show full text (fallback)
            if (availableTextWidth <= 0)
            {
                label.DisplayName = text;
                return;
            }

            if (text.Length <= 1)
            {
                label.DisplayName = text;
                return;
            }

            // Measure full text first
            var fullTextWidth = MeasureTextWidth(text);

            // If full text fits, use it
            if (fullTextWidth <= availableTextWidth)
            {
                label.DisplayName = text;
                return;
            }

            // Try progressive truncation
            var ellipsisWidth = MeasureTextWidth("...");

            // If we have enough space for ellipsis + at least one character, show ellipsis
            if (availableTextWidth > ellipsisWidth + MeasureTextWidth("A"))
            {
                // Room wider than "..." plus one "A" gets the character-by-character search;
                // narrower room falls through to the fixed short forms below.
                label.DisplayName = TruncateText(text, availableTextWidth);
                return;
            }

            // Very limited space - just show what we can
            var veryShortOptions = new[]
            {
                text.Length > 3 ? text.Substring(0, 3) + "..." : text,
                text.Length > 2 ? text.Substring(0, 2) + "..." : text,
                text.Length > 1 ? text.Substring(0, 1) + "..." : text,
                text.Length > 1 ? text.Substring(0, 1) : text
            };

            // Options are tried longest first, e.g. "Priority" gives "Pri...", "Pr...", "P..." and
            // then "P"; for a 2- or 3-character name the first slots hold the whole name.
            foreach (var option in veryShortOptions)
                if (MeasureTextWidth(option) <= availableTextWidth)
                {
                    label.DisplayName = option;
                    return;
                }

            // Final fallback
            label.DisplayName = text;
        }

        /// <summary>
        /// Returns one width per Labels entry, in order: measured text plus 28 padding, plus 15
        /// when linked, capped at MaximumLabelWidth, e.g. a linked text 50 wide with a maximum of
        /// 200 gives min(93, 200) = 93. Labels must not be null; null entries are measured as the
        /// placeholder text.
        /// </summary>
        private List<double> CalculateLabelWidths()
        {
            var widths = new List<double>();

            foreach (var label in Labels)
            {
                // Create a cache key
                var labelText = label?.Name ?? Properties.Resources.LabelManager_NullLinkedLabelText;
                if (string.IsNullOrEmpty(labelText)) labelText = Properties.Resources.LabelManager_NullLinkedLabelText;

                var isLinked = label?.LabelCategory?.SharedParameterGuid != null;
                // The linked state is part of the key because it adds icon width; labels with the
                // same text and state share one entry.
                var cacheKey = $"{labelText}_{isLinked}";

                // Check if we've already calculated this width
                if (_labelWidthCache.TryGetValue(cacheKey, out var cachedWidth))
                {
                    widths.Add(cachedWidth);
                    continue;
                }

                // Measure text width + padding + link icon space
                var textWidth = MeasureTextWidth(labelText);
                double linkIconWidth = 0;
                if (isLinked)
                    linkIconWidth = MeasureLinkIconWidth() + 5;

                var paddingWidth = 28 + linkIconWidth;
                var optimalWidth = Math.Min(textWidth + paddingWidth, MaximumLabelWidth);

                // Cache the result
                _labelWidthCache[cacheKey] = optimalWidth;
                widths.Add(optimalWidth);
            }

            return widths;
        }

        /// <summary>
        /// Measured "+N more" text plus 16, never below MinimumMoreIndicatorWidth; e.g. text 40
        /// wide gives max(56, 60) = 60.
        /// </summary>
        private double CalculateMoreIndicatorWidthForCount(int count)
        {
            // Calculate width needed for "+X more" text with padding
            var moreText = $"+{count}{Properties.Resources.LabelManager_Treeview_NMoreText}";
            var textWidth = MeasureTextWidth(moreText);
            var padding = 16; // 8 left + 8 right padding for more indicator

            return Math.Max(textWidth + padding, MinimumMoreIndicatorWidth);
        }

        /// <summary>
        /// Measures at a fixed size of 11 and normal weight in the control's FontFamily, FontStyle
        /// and FontStretch, so the control's own FontSize and FontWeight don't affect results; null
        /// or empty text measures 0.
        /// </summary>
        private double MeasureTextWidth(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;

            var formattedText = new FormattedText(
                text,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeights.Normal, FontStretch),
                11, // FontSize
                System.Windows.Media.Brushes.Black,
                new NumberSubstitution(),
                1.0); // PixelsPerDip

            return formattedText.Width;
        }

        /// <summary>
        /// A fixed 10 is returned rather than a measured value; every caller adds 5 spacing.
        /// </summary>
        private double MeasureLinkIconWidth()
        {
            var standardWidth = 10;
            return standardWidth;
        }

        /// <summary>
        /// Returns the longest prefix of at least one character whose width fits beside "...", with
        /// "..." appended, e.g. "Marketing" with room for "Mark" gives "Mark..."; if "..." alone or
        /// a single character plus "..." doesn't fit, the text comes back whole.
        /// </summary>
        private string TruncateText(string text, double maxWidth)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            // For single character labels, don't truncate
            if (text.Length <= 1)
                return text;

            // Try progressively shorter versions of the text with ellipsis
            var ellipsis = "...";
            var ellipsisWidth = MeasureTextWidth(ellipsis);

            // If even ellipsis won't fit, return the original text
            if (maxWidth <= ellipsisWidth)
                return text;

            var availableWidthForText = maxWidth - ellipsisWidth;

            // Try removing characters from the end until the text fits with ellipsis
            for (var i = text.Length - 1; i > 0; i--)
            {
                var truncated = text.Substring(0, i);
                if (MeasureTextWidth(truncated) <= availableWidthForText)
                    return i < text.Length ? truncated + ellipsis : text;
            }

            // If no truncation works, return the original text
            return text;
        }

        /// <summary>
        /// Steps down until something fits maxWidth: "+N" plus the more text, then "+N", "N", "+",
        /// "•", "…", and finally an empty string; e.g. count 12, where "+12" is too wide but "12"
        /// fits, returns "12". A maxWidth of 0 or less returns the bare count unmeasured.
        /// </summary>
        private string TruncateMoreIndicatorText(int count, double maxWidth)
        {
            // If maxWidth is 0 or negative, return the count as fallback
            if (maxWidth <= 0)
                return count.ToString();

            // Try the full format first
            var fullText = $"+{count}{Properties.Resources.LabelManager_Treeview_NMoreText}";
            if (MeasureTextWidth(fullText) <= maxWidth)
                return fullText;

            // Try shorter formats in order of preference
            var formats = new[]
            {
                $"+{count}", // "+5"
                $"{count}", // "5"
                "+" // "+"
            };

            foreach (var format in formats)
                if (MeasureTextWidth(format) <= maxWidth)
                    return format;

            // Try the bullet
            if (MeasureTextWidth("•") <= maxWidth)
                return "•";

            // Try the ellipsis
            if (MeasureTextWidth("…") <= maxWidth)
                return "…";

            // If nothing fits, return empty
            return "";
        }

        private void MoreIndicatorBorder_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The click only acts when _displayItems holds a more indicator; MoreIndicator is
            // passed as null, so the command gets the control and RowData but not the hidden
            // count.
            var moreIndicator = _displayItems.FirstOrDefault(x => x is MoreIndicatorViewModel);
            if (moreIndicator != null)
            {
                // Set even when the command is null or CanExecute is false, so once an indicator
                // exists the click never bubbles further.
                e.Handled = true;
                var parameter = new NMorePillClickParameter(null, this, RowData); // Pass this for click position
                if (NMorePillClickCommand?.CanExecute(parameter) == true)
                    NMorePillClickCommand.Execute(parameter);
            }
        }
    }

    // Custom indicator object
    public class MoreIndicatorViewModel
    {
        /// <summary>
        /// Text is built once here; changing HiddenCount later leaves Text stale, and neither
        /// property raises change notifications.
        /// </summary>
        public MoreIndicatorViewModel(int hiddenCount)
        {
            HiddenCount = hiddenCount;
            Text = $"+{hiddenCount}{Properties.Resources.LabelManager_Treeview_NMoreText}";
        }

        public string Text { get; set; }
        public int HiddenCount { get; set; }
    }

    // Template selector for different item types
    public class LabelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LabelTemplate { get; set; }
        public DataTemplate MoreIndicatorTemplate { get; set; }

        /// <summary>
        /// Null and non-Label items fall through to the base selector, so they get no template
        /// chosen here.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return item switch
            {
                MoreIndicatorViewModel => MoreIndicatorTemplate,
                not null when item is Label => LabelTemplate,
                _ => base.SelectTemplate(item, container)
            };
        }
    }

    public class NMorePillClickParameter
    {
        public NMorePillClickParameter(MoreIndicatorViewModel moreIndicator, UIElement targetElement, object rowData)
        {
            MoreIndicator = moreIndicator;
            TargetElement = targetElement;
            RowData = rowData;
        }

        public MoreIndicatorViewModel MoreIndicator { get; set; }
        public UIElement TargetElement { get; set; }
        public object RowData { get; set; }
    }
}
