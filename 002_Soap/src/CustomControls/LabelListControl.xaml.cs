/*
 * Builds and shows a bounded list of labels from either a plain label sequence or a
 * selectable-label collection. Every change to the source, the commands, IsSharedParameter, the
 * restriction or IsExpanded, and the Loaded event, rebuilds DisplayedLabels from scratch. The
 * rebuilt list holds an optional add-button Label first, then the source items, then possibly a
 * MoreIndicator that holds the count of items hidden by the restriction. ExpandLabelsCommand sets
 * IsExpanded, which lifts the restriction. LabelListControlTemplateSelector picks a template for
 * each of these item kinds, and BulkObservableCollection sends each rebuild as a single Reset
 * notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Soap.Labels;
using Soap.Model;
using Soap.MVVM;
using Soap.Models;
using Label = Soap.Models.Label;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for LabelListControl.xaml
    /// </summary>
    public partial class LabelListControl : UserControl
    {

        /// <summary>
        /// When true, no add button is placed even if AddCommand is set.
        /// </summary>
        public static readonly DependencyProperty IsSharedParameterProperty =
            DependencyProperty.Register("IsSharedParameter", typeof(bool),
                typeof(LabelListControl), new PropertyMetadata(false, OnLabelsOrCommandChanged));

        public static readonly DependencyProperty MaxNumberOfRowsProperty =
            DependencyProperty.Register(
                nameof(MaxNumberOfRows),
                typeof(int),
                typeof(LabelListControl),
                new PropertyMetadata(3, OnMaxRowsChanged));

        /// <summary>
        /// Defaults to 3, so lists longer than three are cut unless the caller sets null. Zero or a
        /// negative value also turns the cut off, because the rebuild requires a positive value.
        /// </summary>
        public static readonly DependencyProperty RestrictNumberOfLabelOnLoadProperty =
            DependencyProperty.Register(
                nameof(RestrictNumberOfLabelOnLoad),
                typeof(int?),
                typeof(LabelListControl),
                new PropertyMetadata(3, OnLabelsOrCommandChanged));

        /// <summary>
        /// ExpandLabelsCommand sets this to true, and while it is true the restriction is ignored.
        /// Nothing in this control sets it back to false.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(LabelListControl),
                new PropertyMetadata(false, OnExpandedChanged));

        public static readonly DependencyProperty DeleteLabelCommandProperty =
            DependencyProperty.Register(
                nameof(DeleteLabelCommand),
                typeof(ActionRelayParameterCommand),
                typeof(LabelListControl),
                new PropertyMetadata(null, OnLabelsOrCommandChanged));

        /// <summary>
        /// Has no change callback, so assigning it does not rebuild DisplayedLabels.
        /// </summary>
        public static readonly DependencyProperty PrimaryLabelCommandProperty =
            DependencyProperty.Register(
                nameof(PrimaryLabelCommand),
                typeof(ActionRelayParameterCommand),
                typeof(LabelListControl),
                new PropertyMetadata(null));

        /// <summary>
        /// A non-null value adds the add button to the rebuilt list, unless IsSharedParameter is
        /// true.
        /// </summary>
        public static readonly DependencyProperty AddCommandProperty =
            DependencyProperty.Register(
                nameof(AddCommand),
                typeof(ActionRelayParameterCommand),
                typeof(LabelListControl),
                new PropertyMetadata(null, OnLabelsOrCommandChanged));

        public static readonly DependencyProperty LabelsProperty =
            DependencyProperty.Register(
                nameof(Labels),
                typeof(IEnumerable<Label>),
                typeof(LabelListControl),
                new PropertyMetadata(null, OnLabelsOrCommandChanged));

        /// <summary>
        /// When non-null, this is the only source enumerated, and Labels is ignored even if this
        /// collection is empty.
        /// </summary>
        public static readonly DependencyProperty SelectableLabelsProperty =
            DependencyProperty.Register(
                nameof(SelectableLabels),
                typeof(ObservableCollection<SelectableItem<Label>>),
                typeof(LabelListControl),
                new PropertyMetadata(null, OnLabelsOrCommandChanged));

        public static readonly DependencyProperty CustomTooltipForRemoveIconProperty =
            DependencyProperty.Register(
                nameof(CustomTooltipForRemoveIcon),
                typeof(string),
                typeof(LabelListControl),
                new PropertyMetadata(null));

        public bool IsSharedParameter
        {
            get => (bool)GetValue(IsSharedParameterProperty);
            set => SetValue(IsSharedParameterProperty, value);
        }

        public int MaxNumberOfRows
        {
            get => (int)GetValue(MaxNumberOfRowsProperty);
            set => SetValue(MaxNumberOfRowsProperty, value);
        }

        /// <summary>
        /// When null — no restriction, show all labels.
        /// When set — show at most N labels + "+X more" indicator.
        /// </summary>
        public int? RestrictNumberOfLabelOnLoad
        {
            get => (int?)GetValue(RestrictNumberOfLabelOnLoadProperty);
            set => SetValue(RestrictNumberOfLabelOnLoadProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public ActionRelayParameterCommand DeleteLabelCommand
        {
            get => (ActionRelayParameterCommand)GetValue(DeleteLabelCommandProperty);
            set => SetValue(DeleteLabelCommandProperty, value);
        }

        public ActionRelayParameterCommand PrimaryLabelCommand
        {
            get => (ActionRelayParameterCommand)GetValue(PrimaryLabelCommandProperty);
            set => SetValue(PrimaryLabelCommandProperty, value);
        }

        public ActionRelayParameterCommand AddCommand
        {
            get => (ActionRelayParameterCommand)GetValue(AddCommandProperty);
            set => SetValue(AddCommandProperty, value);
        }

        public IEnumerable<Label> Labels
        {
            get => (IEnumerable<Label>)GetValue(LabelsProperty);
            set => SetValue(LabelsProperty, value);
        }

        public ObservableCollection<SelectableItem<Label>> SelectableLabels
        {
            get => (ObservableCollection<SelectableItem<Label>>)GetValue(SelectableLabelsProperty);
            set => SetValue(SelectableLabelsProperty, value);
        }

        public string CustomTooltipForRemoveIcon
        {
            get => (string)GetValue(CustomTooltipForRemoveIconProperty);
            set => SetValue(CustomTooltipForRemoveIconProperty, value);
        }

        public ActionRelayParameterCommand ExpandLabelsCommand { get; }

        /// <summary>
        /// Holds mixed item types: the add-button Label, source Labels or
        /// SelectableItem&lt;Label&gt; wrappers, and a MoreIndicator.
        /// </summary>
        public BulkObservableCollection<object> DisplayedLabels { get; }
            = new BulkObservableCollection<object>();

        public LabelListControl()
        {
            InitializeComponent();

            ExpandLabelsCommand = new ActionRelayParameterCommand(_ => { IsExpanded = true; });

            // Property callbacks can run before the template's named parts exist, so the height
            // and the list are applied again once the control has loaded.
            Loaded += LabelListControl_Loaded;
        }

        private void LabelListControl_Loaded(object sender, RoutedEventArgs e)
        {
            ApplyMaxHeight();
            UpdateDisplayedLabelCategories();
        }

        private static void OnMaxRowsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelListControl control)
                control.ApplyMaxHeight();
        }

        private void ApplyMaxHeight()
        {
            // A zero or negative row count leaves any existing MaxHeight unchanged.
            if (MaxNumberOfRows <= 0) return;

            // If the named scroll viewer is not found, nothing happens. The Loaded handler calls
            // this method again.
            if (FindName("PART_ScrollViewer") is ScrollViewer sv)
            {
                const double itemHeight = 26;
                // For example, with 3 rows the height is 26 * 3 + 4 = 82.
                sv.MaxHeight = (itemHeight * MaxNumberOfRows) + 4;
            }
        }

        private static void OnExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelListControl control)
                control.UpdateDisplayedLabelCategories();
        }

        /// <summary>
        /// Several properties share this callback, and each change recomputes the whole displayed
        /// list.
        /// </summary>
        private static void OnLabelsOrCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LabelListControl)d).UpdateDisplayedLabelCategories();
        }

        /// <summary>
        /// Yields lazily. Null entries and entries flagged IsAddButton are skipped, so the only add
        /// button shown is the one the rebuild creates. For SelectableLabels the wrapper is yielded
        /// rather than its inner Label, and the template selector relies on that.
        /// </summary>
        private IEnumerable<object> EnumerateAllRawItems()
        {
            if (SelectableLabels != null)
            {
                foreach (var item in SelectableLabels)
                {
                    if (item?.Item != null && !item.Item.IsAddButton)
                        yield return item;
                }
            }
            else if (Labels != null)
            {
                foreach (var item in Labels)
                {
                    if (item != null && !item.IsAddButton)
                        yield return item;
                }
            }
        }

        /// <summary>
        /// Builds the new list in a local List first and then swaps it into DisplayedLabels with a
        /// single Reset.
        /// </summary>
        public void UpdateDisplayedLabelCategories()
        {
            var displayedItems = new List<object>();

            if (!IsSharedParameter && AddCommand != null)
            {
                // The colour set comes from the first selectable item's label, else from the first
                // plain label, else it is null.
                var addButton = new Label
                {
                    IsAddButton = true,
                    LabelColorSet = SelectableLabels?.FirstOrDefault()?.Item?.LabelColorSet
                                    ?? Labels?.FirstOrDefault()?.LabelColorSet
                };
                displayedItems.Add(addButton);
            }

            var source = EnumerateAllRawItems().ToList();
            var sourceCount = source.Count;
            // For example, 5 source items with a restriction of 3, not expanded, give three items
            // plus a "+2" indicator. With exactly 3 items the condition fails and all of them are
            // shown.
            if (!IsExpanded &&
                RestrictNumberOfLabelOnLoad.HasValue &&
                RestrictNumberOfLabelOnLoad.Value > 0 &&
                sourceCount > RestrictNumberOfLabelOnLoad.Value)
            {
                var maxLabel = RestrictNumberOfLabelOnLoad.Value;
                displayedItems.AddRange(source.Take(maxLabel));

                var remainingItems = sourceCount - maxLabel;
                // One MoreIndicator instance is created lazily and reused across rebuilds. Only
                // its text is rewritten.
                _moreIndicatorCache ??= new MoreIndicator();
                // The text is "+", the hidden count, then a localized resource string.
                _moreIndicatorCache.DisplayText = $"+{remainingItems}" + Properties.Resources.LabelManager_Treeview_NMoreText;
                displayedItems.Add(_moreIndicatorCache);
            }
            else
            {
                displayedItems.AddRange(source);
            }
            // Replaces the contents and raises one Reset notification instead of one notification
            // per item.
            DisplayedLabels.Reset(displayedItems);
        }
        private MoreIndicator _moreIndicatorCache;
    }

    /// <summary>
    /// Simple display marker — no IDisposable, survives between renders.
    /// </summary>
    internal class MoreIndicator
    {
        /// <summary>
        /// A plain property that raises no change notification.
        /// </summary>
        public string DisplayText { get; set; }
    }

    /// <summary>
    /// Checks run in order and the first match wins. A MoreIndicator or an add button is detected
    /// before the selectable wrapper types. The nullable and selectable templates fall back to
    /// LabelTemplate when they are unset.
    /// </summary>
    public class LabelListControlTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LabelTemplate { get; set; }
        public DataTemplate SelectableLabelTemplate { get; set; }
        public DataTemplate SelectableNullableLabelTemplate { get; set; }
        public DataTemplate AddButtonLabelTemplate { get; set; }
        public DataTemplate MoreIndicatorLabelTemplate { get; set; }

        public override System.Windows.DataTemplate SelectTemplate(
            object item, System.Windows.DependencyObject container)
        {
            if (item is MoreIndicator)
                return MoreIndicatorLabelTemplate;

            if (item is Models.Label label && label.IsAddButton)
                return AddButtonLabelTemplate;

            if (item is SelectableNullableItem<Label>)
                return SelectableNullableLabelTemplate ?? LabelTemplate;

            if (item is SelectableItem<Label>)
                return SelectableLabelTemplate ?? LabelTemplate;

            return LabelTemplate;
        }
    }

    /// <summary>
    /// ObservableCollection that defers notifications until
    /// the batch operation completes (single re-render).
    /// </summary>
    public class BulkObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// While true, the per-item notifications from ClearItems and Add are dropped.
        /// </summary>
        private bool _suppress;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_suppress) return;
            base.OnCollectionChanged(e);
        }

        /// <summary>
        /// Replaces all items and raises a single Reset. Listeners never see the intermediate empty
        /// or partly filled states.
        /// </summary>
        public void Reset(IEnumerable<T> items)
        {
            _suppress = true;
            try
            {
                ClearItems();
                foreach (var item in items)
                    Add(item);
            }
            finally
            {
                // This runs in finally, so the flag is cleared and a Reset is raised even if
                // enumerating items throws. Listeners then resync with whatever was added before
                // the failure.
                _suppress = false;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
            }
        }
    }
}
