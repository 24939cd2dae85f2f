/*
 * Code-behind for a one-row strip of labels showing a tag's values. When the values don't fit the
 * control's width, it shows as many as fit followed by a "+N more" text block, and a tooltip
 * string lists the hidden values. Setting Tag sorts its values into TagValues. Changes to
 * TagValues or DisplayAllTags, the Loaded event and every size change all run UpdateTags.
 * UpdateTags measures each label with a throwaway TextBlock and refills VisibleTags, the
 * collection fed to TagsPanel. An add hyperlink appears once a command is supplied and runs it
 * with CommandParameter, and two small converters turn a color string into a brush and narrow a
 * width by 20.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Soap.Models;
using PropertyChanged;
using Soap.MVVM;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace Soap.CustomControls
{
    public partial class SmartLabelPanelControl: INotifyPropertyChanged
    {
        /// <summary>
        /// RefreshProperty raises this for the tooltip collection setter, the one member here that
        /// is neither a dependency property nor a plain field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void RefreshProperty(string propertyName)
        {
            PropertyChanged?.Invoke(this,new PropertyChangedEventArgs(propertyName));
        }
        [AlsoNotifyFor(nameof(TagValuesForNMoreTextblockTooltip))]
        public ObservableCollection<TagValue> TagValuesForNMoreTextblockTooltip
        {
            get => _tagValuesForNMoreTextblockTooltip;
            set
            {
                // Reassigning the same instance is ignored. Replacing the collection, as
                // TagCallback does on each Tag change, raises PropertyChanged so bindings pick up
                // the new list.
                if (Equals(_tagValuesForNMoreTextblockTooltip, value)) return;
                _tagValuesForNMoreTextblockTooltip = value;
                RefreshProperty(nameof(TagValuesForNMoreTextblockTooltip));
            }
        }
        private ObservableCollection<TagValue> _tagValuesForNMoreTextblockTooltip;
        public static readonly DependencyProperty IsForTagAssignProperty =
        DependencyProperty.Register(nameof(IsForTagAssign), typeof(bool), typeof(SmartLabelPanelControl),
            new PropertyMetadata(false));
        public bool IsForTagAssign
        {
            get => (bool)GetValue(IsForTagAssignProperty);
            set
            {
                // The equality check only guards calls through this wrapper; bindings, styles and
                // XAML write through SetValue directly and never reach it.
                if (IsForTagAssign == value) return;
                SetValue(IsForTagAssignProperty, value);
            }
        }

        /// <summary>
        /// Handed to both CanExecute and Execute of AddNewTagValueCommand when the add hyperlink is
        /// clicked.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(SmartLabelPanelControl),
                new PropertyMetadata(null));
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set
            {
                if (Equals(CommandParameter, value)) return;
                SetValue(CommandParameterProperty, value);
            }
        }
        public static readonly DependencyProperty AddNewTagValueCommandProperty =
DependencyProperty.Register(nameof(AddNewTagValueCommand), typeof(ActionRelayParameterCommand), typeof(SmartLabelPanelControl),
new PropertyMetadata(null, AddNewTagValueCommandCallback));
        public ActionRelayParameterCommand AddNewTagValueCommand
        {
            get => (ActionRelayParameterCommand)GetValue(AddNewTagValueCommandProperty);
            set
            {
                if (Equals(AddNewTagValueCommand, value)) return;
                SetValue(AddNewTagValueCommandProperty, value);
            }
        }
        /// <summary>
        /// Runs on each change of AddNewTagValueCommand. A non-null command makes the add hyperlink
        /// visible, undoing the Collapsed state the constructor sets.
        /// </summary>
        private static void AddNewTagValueCommandCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SmartLabelPanelControl control && control.AddNewTagValueCommand != null)
            {
                control.AddNewCommandHyperlink.Visibility = Visibility.Visible;
            }
        }
        public static readonly DependencyProperty DisplayAllTagsProperty = DependencyProperty.Register(nameof(DisplayAllTags), typeof(bool),
                typeof(SmartLabelPanelControl), new PropertyMetadata(false, OnDisplayAllTagsChanged));

        public bool DisplayAllTags
        {
            get => (bool)GetValue(DisplayAllTagsProperty);
            set
            {
                if (DisplayAllTags == value) return;
                SetValue(DisplayAllTagsProperty, value);
            }
        }

        /// <summary>
        /// UpdateTags checks this flag before any measuring, so switching it reruns the whole
        /// layout.
        /// </summary>
        private static void OnDisplayAllTagsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SmartLabelPanelControl control)
            {
                control.UpdateTags();
            }
        }

        /// <summary>
        /// The callback fires only when a different collection instance is assigned; items added to
        /// or removed from the same collection in place do not rerun UpdateTags. TagCallback always
        /// assigns a fresh sorted list, so each Tag change triggers a layout.
        /// </summary>
        public static readonly DependencyProperty TagValuesProperty =
            DependencyProperty.Register(nameof(TagValues), typeof(ICollection<TagValue>), typeof(SmartLabelPanelControl),
                new PropertyMetadata(null, OnTagValuesChanged));

        /// <summary>
        /// Backs the typed Tag property below, registered under the name Tag. Its callback derives
        /// TagValues and the tooltip list from the tag.
        /// </summary>
        public static readonly DependencyProperty TagObjProperty =
            DependencyProperty.Register(nameof(Tag), typeof(Tag), typeof(SmartLabelPanelControl),
                new PropertyMetadata(null, TagCallback));

        /// <summary>
        /// Extra width added to each label's measured text width in MeasureTagWidth, so the fit
        /// tests budget room beyond the bare text.
        /// </summary>
        private const double TagPadding = 20;
        /// <summary>
        /// Minimum width for trimming. In the fallback path, the first label gets the trimmed
        /// template only when more than this much width remains beside the "+N more" block.
        /// </summary>
        private const double MoreTagWidth = 40;
        /// <summary>
        /// Extra width added to the measured "+N more" text in MeasureMoreTagWidth.
        /// </summary>
        private const double MoreTagPadding = 10;
        /// <summary>
        /// Given to TagsPanel as ItemsSource. UpdateTags clears and refills this same instance
        /// rather than replacing it.
        /// </summary>
        private ObservableCollection<TagValue> _visibleTags = new();
        private string _moreText = "", _hiddenTagsTooltip = "";

        public SmartLabelPanelControl()
            {
            InitializeComponent();
            Loaded += OnLoaded;
            SizeChanged += (_, __) => UpdateTags();
            // The add link stays collapsed until AddNewTagValueCommandCallback sees a non-null
            // command.
            AddNewCommandHyperlink.Visibility = Visibility.Collapsed; 
            // Starts with an empty list so bindings have a collection before any Tag is set.
            TagValuesForNMoreTextblockTooltip = new (); }


        public ICollection<TagValue> TagValues
        {
            get => (ICollection<TagValue>)GetValue(TagValuesProperty);
            set
            {
                if (Equals(TagValues, value)) return;
                SetValue(TagValuesProperty, value);
            }
        }
        /// <summary>
        /// Hides the inherited FrameworkElement.Tag with a typed property backed by TagObjProperty.
        /// </summary>
        public Tag Tag
        {
            get { return (Tag)GetValue(TagObjProperty); }
            set 
            {
                if (Equals(Tag, value)) return;
                SetValue(TagObjProperty, value);
            }
        }
        /// <summary>
        /// Setting Tag replaces TagValues with its values sorted by Value, which in turn triggers
        /// UpdateTags. A null Tag or null list sets TagValues to null. The tooltip collection is
        /// replaced with the values, or with an empty list when there are none.
        /// </summary>
        private static void TagCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SmartLabelPanelControl control)
            {
                // The "+N more" block is reset here. UpdateTags sets it visible again only on its
                // two overflow paths.
                control.MoreBlock.Visibility = Visibility.Collapsed;
                control.MoreBlock.Text = string.Empty;
                // Assigning TagValues fires OnTagValuesChanged, so the layout runs here, before
                // the tooltip list below is replaced. Example: values C, A, B become A, B, C.
                control.TagValues = control.Tag?.TagValues?.OrderBy(x=>x.Value).ToList();
                if (control.TagValues != null && control.TagValues.Any())
                {
                    control.TagValuesForNMoreTextblockTooltip = new(control.TagValues); 
                }
                else
                {
                    control.TagValuesForNMoreTextblockTooltip = new();
                }
            }
        }


        public ObservableCollection<TagValue> VisibleTags
        {
            get => _visibleTags;
            set
            {
                if (Equals(_visibleTags, value)) return;
                _visibleTags = value;
            }
        }
        /// <summary>
        /// Holds the same "+N more" text that UpdateTags copies into MoreBlock.Text.
        /// </summary>
        public string MoreText
        {
            get=>_moreText;
            set
            {
                if (string.Equals(_moreText, value, StringComparison.Ordinal)) return;
                _moreText = value;
            }
        }
        /// <summary>
        /// Comma-separated values of the hidden labels in display order. For example, with A, B, C,
        /// D and two shown, it is "C, D".
        /// </summary>
        public string HiddenTagsTooltip
        {
            get => _hiddenTagsTooltip;
            set
            {
                if (string.Equals(_hiddenTagsTooltip, value, StringComparison.Ordinal)) return;
                _hiddenTagsTooltip = value;
            }
        }
         
        private static readonly IValueConverter ColorToBrush = new ColorToBrushConverter();

        private static void OnTagValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is SmartLabelPanelControl control)
            {
                control.UpdateTags();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateTags();
        }

        /// <summary>
        /// Lays out the labels for the current width. Clears the row, then bails out while
        /// TagValues is null or the control has no width yet, so it is called again from Loaded
        /// and every SizeChanged; without those hooks nothing would render before the first
        /// resize. An empty collection clears the row and returns.
        /// </summary>
        private void UpdateTags()
        {
            try
            {
                VisibleTags.Clear();
                if (TagValues == null || ActualWidth <= 0) return;
                MoreText = string.Empty;
                HiddenTagsTooltip = string.Empty;
                // Keeps 5 units below ActualWidth spare in every fit test that follows.
                var availableWidth = ActualWidth - 5;
                // Copied to a list so the index-based width sums below work on one fixed order.
                var tagList = TagValues.ToList();
                var totalCount = tagList.Count;
                if (totalCount == 0) return;

                // In this mode every value is shown regardless of width, with no measuring and no
                // "+N more" block.
                if (DisplayAllTags)
                {
                    TagsPanel.ItemTemplate = DefaultTemplate();
                    foreach (var tag in tagList)
                        VisibleTags.Add(tag);
                    MoreBlock.Visibility = Visibility.Collapsed;
                    TagsPanel.ItemsSource = VisibleTags;

                    return;
                }

                // Each width is text width plus TagPadding, measured with this control's font
                // family, size and weight.
                var tagWidths = tagList.Select(tag => MeasureTagWidth(tag.Value)).ToList();

                if (totalCount == 1)
                {
                    var tag = tagList[0];

                    // A lone label never gets a "+N more" block. It only switches templates when
                    // it is wider than the space.
                    if (tagWidths[0] > availableWidth)
                    {
                        TagsPanel.ItemTemplate = TrimmedTemplate(availableWidth * 0.9); // Allow room for padding/border.
                    }
                    else
                    {
                        TagsPanel.ItemTemplate = DefaultTemplate();
                    }

                    VisibleTags.Add(tag);
                    MoreBlock.Visibility = Visibility.Collapsed;
                    TagsPanel.ItemsSource = VisibleTags;
                    return;
                }

                // Running totals: cumulativeWidths[i] is the width of labels 0 through i. For
                // example, widths 60, 50, 70 give 60, 110, 180.
                var cumulativeWidths = new double[totalCount];
                cumulativeWidths[0] = tagWidths[0];
                for (var i = 1; i < totalCount; i++)
                    cumulativeWidths[i] = cumulativeWidths[i - 1] + tagWidths[i];

                // if all can fit
                if (cumulativeWidths[totalCount - 1] <= availableWidth)
                {
                    TagsPanel.ItemTemplate = DefaultTemplate();
                    foreach (var tag in tagList)
                        VisibleTags.Add(tag);
                    MoreBlock.Visibility = Visibility.Collapsed;
                    TagsPanel.ItemsSource = VisibleTags;
                    return;
                }

                var visibleCount = 0;
                // Hides labels from the end first. At index i the first i labels are kept and
                // totalCount - i are hidden, so the first i that fits keeps the most labels. The
                // block is re-measured per hidden count because its digits change. Example with
                // totals 60, 110, 180, 240, space 160 and a 50-wide block: i=3 needs 180+50, which
                // is too wide; i=2 needs 110+50=160, which fits, so 2 are shown with "+2 more".
                for (var i = totalCount - 1; i >= 1; i--)
                {
                    var widthWithoutCurrent = cumulativeWidths[i - 1];
                    var hiddenCount = totalCount - i;
                    var moreTagWidth = MeasureMoreTagWidth(hiddenCount);
                    if (widthWithoutCurrent + moreTagWidth <= availableWidth)
                    {
                        visibleCount = i;
                        break;
                    }
                }

                // visibleCount stays 0 only when even the first label plus its "+N more" block
                // exceeds the space.
                if (visibleCount > 0)
                {
                    TagsPanel.ItemTemplate = DefaultTemplate();
                    for (var j = 0; j < visibleCount; j++)
                        VisibleTags.Add(tagList[j]);

                    var remainingCount = totalCount - visibleCount;
                    MoreText = $"+{remainingCount} more";
                    HiddenTagsTooltip = string.Join(", ", tagList.Select(x => x.Value).Skip(visibleCount));

                    MoreBlock.Text = MoreText;
                    MoreBlock.Visibility = Visibility.Visible;
                    TagsPanel.ItemsSource = VisibleTags;
                }
                else
                {
                    // Fallback: show only the first tag along with the "+N more" label.
                    var firstTag = tagList[0];
                    // Width of the block that will read "+{totalCount - 1} more".
                    var maxWidthForFirst = MeasureMoreTagWidth(totalCount - 1);
                    if (tagWidths[0] + maxWidthForFirst > availableWidth)
                    {
                        // The first label gets whatever the block leaves. For example, space 120
                        // and block 70 leave 50, which is more than MoreTagWidth, so it is
                        // trimmed; 40 or less keeps the default template.
                        var allowedWidth = availableWidth - maxWidthForFirst;
                        if (allowedWidth > MoreTagWidth)
                        {
                            TagsPanel.ItemTemplate = TrimmedTemplate(allowedWidth);
                        }
                        else
                        {
                            TagsPanel.ItemTemplate = DefaultTemplate();
                        }
                    }
                    else
                    {
                        TagsPanel.ItemTemplate = DefaultTemplate();
                    }

                    VisibleTags.Add(firstTag);

                    MoreText = $"+{totalCount - 1} more";
                    HiddenTagsTooltip = string.Join(", ", tagList.Select(x => x.Value).Skip(1));
                    MoreBlock.Text = MoreText;
                    MoreBlock.Visibility = Visibility.Visible;
                    TagsPanel.ItemsSource = VisibleTags;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Measuring against infinite size yields the text's natural single-line width. The
        /// TextBlock is local and never joins the visual tree.
        /// </summary>
        private double MeasureTagWidth(string text)
        {
            var tb = new TextBlock { Text = text, FontSize = FontSize, FontFamily = FontFamily, FontWeight = FontWeight };
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return tb.DesiredSize.Width + TagPadding;
        }
        private double MeasureMoreTagWidth(int count)
        {
            // Measured in italics. Its width grows with the digits of count, which is why
            // UpdateTags measures it once per candidate hidden count.
            var tb = new TextBlock { Text = $"+{count} more", FontSize = FontSize, FontFamily = FontFamily, FontWeight = FontWeight, FontStyle = FontStyles.Italic };
            tb.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return tb.DesiredSize.Width + MoreTagPadding;
        }
        private DataTemplate TrimmedTemplate(double maxWidth) 
            => (DataTemplate)FindResource("TrimmedTemplate");

        /// <summary>
        /// Both templates are looked up through FindResource, which throws when the key is not
        /// found in the resources in scope.
        /// </summary>
        private DataTemplate DefaultTemplate() 
            => (DataTemplate)FindResource("DefaultTemplate");
        /// <summary>
        /// CanExecute is checked with the same CommandParameter first, so a command that reports
        /// false makes the click do nothing.
        /// </summary>
        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            if (AddNewTagValueCommand?.CanExecute(CommandParameter) == true)
            {
                AddNewTagValueCommand.Execute(CommandParameter);
            }
        }
        private void ToggleTagSelectionHyperLink_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Hyperlink hyperlink && hyperlink.Tag is TagValue clickedTag)
            {
                
            }
        } 
    }
    /// <summary>
    /// Turns a color string that BrushConverter can parse, such as a name or hex form, into a
    /// Brush; an unparseable string makes BrushConverter throw. Non-string input returns
    /// UnsetValue, so the target falls back to its default. The converter works one way only.
    /// </summary>
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is string colorName)
            {
                return (Brush)new BrushConverter().ConvertFromString(colorName);
            }
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        } 
    }
    /// <summary>
    /// Narrows a width by 20 for one-way bindings. Non-double values pass through unchanged, and
    /// ConvertBack is not supported.
    /// </summary>
    public class Subtract20Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) 
        {
            if (value is double totalWidth)
            {
                return totalWidth - 20; // Subtract 20 from total width
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
