/*
 * Renders one label whose background, border dash, link and delete icons and tooltip depend on
 * what it is bound to: a plain Label, a SelectableItem with true/false selection, or a
 * SelectableNullableItem with true/false/null selection. Dependency-property callbacks and the
 * wrappers' PropertyChanged handlers all lead into UpdateBackground, UpdateIconVisibility and
 * UpdateTooltip. Those methods recompute plain notifying properties that the XAML reads. Setting
 * either wrapper copies its Item into Label and its category into LabelCategory, and wherever both
 * wrappers are checked the nullable one takes precedence. Clicks on the main area change selection
 * and then run PrimaryCommand; clicks on the delete icon run DeleteCommand, with linked labels
 * blocked unless cross-icon mode is on.
 */
using Soap.CustomControls;
using Soap.Labels;
using Soap.MVVM;
using Soap.Model;
using Soap.Models;
using Soap.Properties;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Application = System.Windows.Application;
using Label = Soap.Models.Label;

namespace Soap.Labels.UI.CustomControls
{
    /// <summary>
    /// Interaction logic for LabelControl.xaml
    /// </summary>
    public partial class LabelControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// When true, the delete icon depends only on DeleteCommand and ignores the
        /// shared-parameter link, and delete clicks are tried before the link check. No change
        /// callback is registered, so a new value takes effect the next time UpdateIconVisibility
        /// runs.
        /// </summary>
        public static readonly DependencyProperty IsCrossIconShowProperty = DependencyProperty.Register(nameof(IsCrossIconShow), typeof(bool), typeof(LabelControl), new PropertyMetadata(false));

        public bool IsCrossIconShow
        {
            get { return (bool)GetValue(IsCrossIconShowProperty); }
            // XAML and bindings call SetValue on the dependency property directly and bypass this
            // setter, so the PropertyChanged raised here only happens for assignments made in
            // code. The same holds for every wrapper setter below.
            set
            {
                if (IsCrossIconShow != value)
                {
                    SetValue(IsCrossIconShowProperty, value);
                    OnPropertyChanged(nameof(IsCrossIconShow));
                }
            }
        }

        /// <summary>
        /// Tooltip text for the remove icon, which is pushed onto RemoveIconImage through the
        /// change callback.
        /// </summary>
        public static readonly DependencyProperty CustomTooltipForRemoveIconProperty = DependencyProperty.Register(nameof(CustomTooltipForRemoveIcon), typeof(string), typeof(LabelControl), new PropertyMetadata(null,CustomTooltipForRemoveIconChange));

        public string CustomTooltipForRemoveIcon
        {
            get => (string)GetValue(CustomTooltipForRemoveIconProperty);
            set
            {
                if (!string.Equals(CustomTooltipForRemoveIcon, value, StringComparison.Ordinal))
                {
                    SetValue(CustomTooltipForRemoveIconProperty, value);
                    OnPropertyChanged(nameof(CustomTooltipForRemoveIcon));
                }
            }
        }

        private static void CustomTooltipForRemoveIconChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelControl control)
            {
                control.UpdateRemoveIconTooltip();
            }
        }

        /// <summary>
        /// Replaces the remove icon's tooltip with a new ExtendedToolTip holding the current text.
        /// It runs only from the property callback, so until the property first changes away from
        /// null the icon keeps whatever tooltip the XAML gives it.
        /// </summary>
        private void UpdateRemoveIconTooltip()
        {
                RemoveIconImage.ToolTip = new ExtendedToolTip { Content = CustomTooltipForRemoveIcon };
            
        }

        /// <summary>
        /// Notification for the plain CLR properties below (Tooltip, LabelCategory, visibilities,
        /// brush, dash and thickness). These have no dependency-property change tracking, so
        /// bindings rely on this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        public LabelControl()
        {
            // InitializeComponent must run first because the update methods write to named
            // elements such as LabelNameTextBlock. Every property still holds its default here, so
            // these calls produce the unbound look: a transparent background, both icons hidden,
            // and the null-label resource text as the tooltip.
            InitializeComponent();
            UpdateLabelCategoryFromLabel();
            UpdateBackground();
            UpdateIconVisibility();
            UpdateTooltip();
        }

        /// <summary>
        /// Fallback tooltip for both selection states, used when the state-specific text below is
        /// empty.
        /// </summary>
        public static readonly DependencyProperty CustomTooltipProperty = DependencyProperty.Register(
            nameof(CustomTooltip), typeof(string), typeof(LabelControl), new PropertyMetadata(null, OnTooltipPropertyChanged));

        public string CustomTooltip
        {
            get => (string)GetValue(CustomTooltipProperty);
            set
            {
                if (!string.Equals(CustomTooltip, value, StringComparison.Ordinal))
                {
                    SetValue(CustomTooltipProperty, value);
                    OnPropertyChanged(nameof(CustomTooltip));
                }
            }
        }

        /// <summary>
        /// Takes priority over CustomTooltip while the label counts as selected in GetIsSelected.
        /// </summary>
        public static readonly DependencyProperty CustomTooltipWhenSelectedProperty = DependencyProperty.Register(
            nameof(CustomTooltipWhenSelected), typeof(string), typeof(LabelControl), new PropertyMetadata(null, OnTooltipPropertyChanged));

        public string CustomTooltipWhenSelected
        {
            get => (string)GetValue(CustomTooltipWhenSelectedProperty);
            set
            {
                if (!string.Equals(CustomTooltipWhenSelected, value, StringComparison.Ordinal))
                {
                    SetValue(CustomTooltipWhenSelectedProperty, value);
                    OnPropertyChanged(nameof(CustomTooltipWhenSelected));
                }
            }
        }

        /// <summary>
        /// Takes priority over CustomTooltip while the label counts as not selected, which includes
        /// controls with no selectable wrapper.
        /// </summary>
        public static readonly DependencyProperty CustomTooltipWhenNotSelectedProperty = DependencyProperty.Register(
            nameof(CustomTooltipWhenNotSelected), typeof(string), typeof(LabelControl), new PropertyMetadata(null, OnTooltipPropertyChanged));

        public string CustomTooltipWhenNotSelected
        {
            get => (string)GetValue(CustomTooltipWhenNotSelectedProperty);
            set
            {
                if (!string.Equals(CustomTooltipWhenNotSelected, value, StringComparison.Ordinal))
                {
                    SetValue(CustomTooltipWhenNotSelectedProperty, value);
                    OnPropertyChanged(nameof(CustomTooltipWhenNotSelected));
                }
            }
        }

        /// <summary>
        /// Holds the text last chosen by UpdateTooltip, which also copies it onto
        /// LabelNameTextBlock.ToolTip. Assigning Tooltip from outside changes this property but not
        /// the shown tooltip until the next update.
        /// </summary>
        private string _tooltip;
        public string Tooltip
        {
            get => _tooltip;
            set
            {
                if (_tooltip != value)
                {
                    _tooltip = value;
                    OnPropertyChanged(nameof(Tooltip));
                }
            }
        }

        /// <summary>
        /// Shared by all three custom tooltip properties, so changing any one of them re-runs the
        /// whole selection logic.
        /// </summary>
        private static void OnTooltipPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelControl control)
            {
                control.UpdateTooltip();
            }
        }

        /// <summary>
        /// Picks the text in priority order. An indeterminate nullable selection with an item
        /// tooltip wins outright. Otherwise the state-specific text is used, then CustomTooltip,
        /// then GetDefaultTooltip. Example: selected, with CustomTooltipWhenSelected empty and
        /// CustomTooltip "Remove", gives "Remove". Not selected with nothing set, and a label named
        /// "Urgent" in an unshared category, gives "Urgent".
        /// </summary>
        private void UpdateTooltip()
        {

            bool isSelected = GetIsSelected();
            // IsSelected == null is also true when SelectableNullableLabel itself is null, so the
            // item-tooltip test is what keeps unbound and two-state controls out of this branch.
            if (SelectableNullableLabel?.IsSelected == null && !string.IsNullOrEmpty(SelectableNullableLabel?.Item?.CustomTooltip))
            {
                // In label category window indeterminate state show custom tooltip instead of the remove tooltip for linked labels
                Tooltip = SelectableNullableLabel?.Item?.CustomTooltip;
                LabelNameTextBlock.ToolTip = new ExtendedToolTip { Content = Tooltip };
                return;
            }
            if (isSelected)
            {
                if (!string.IsNullOrEmpty(CustomTooltipWhenSelected))
                {
                    Tooltip = CustomTooltipWhenSelected;
                }
                else if (!string.IsNullOrEmpty(CustomTooltip))
                {
                    Tooltip = CustomTooltip;
                }
                else
                {
                    Tooltip = GetDefaultTooltip();
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(CustomTooltipWhenNotSelected))
                {
                    Tooltip = CustomTooltipWhenNotSelected;
                }
                else if (!string.IsNullOrEmpty(CustomTooltip))
                {
                    Tooltip = CustomTooltip;
                }
                else
                {
                    Tooltip = GetDefaultTooltip();
                }
            }

            // Assign to control
            LabelNameTextBlock.ToolTip = new ExtendedToolTip { Content = Tooltip };
        }

        /// <summary>
        /// A tri-state label counts as selected only when IsSelected is true, so null and false are
        /// both treated as not selected. A control with neither wrapper is always not selected.
        /// </summary>
        private bool GetIsSelected()
        {
            if (SelectableNullableLabel != null)
                return SelectableNullableLabel.IsSelected == true;
            if (SelectableLabel != null)
                return SelectableLabel.IsSelected;
            return false;
        }

        /// <summary>
        /// For a category flagged IsSharedParameter, the linked-label prefix and a space go before
        /// the name; a missing or empty name is replaced by the null-label text in both branches.
        /// Example: shared category and name "Fire" gives the prefix, a space, then "Fire". This
        /// checks IsSharedParameter, whereas the icon and delete logic test SharedParameterGuid.
        /// </summary>
        private string GetDefaultTooltip()
        {
            // Default tooltip if nothing custom is set
            if (LabelCategory?.IsSharedParameter == true)
            {
                return $"{Soap.Properties.Resources.LabelControl_LinkedLabelTooltipPrefix} {(string.IsNullOrEmpty(Label?.Name) ? Soap.Properties.Resources.LabelManager_NullLinkedLabelText : Label.Name)}";
            }
            else
            {
                return !string.IsNullOrEmpty(Label?.Name) ? Label.Name : Soap.Properties.Resources.LabelManager_NullLinkedLabelText;
            }
        }
        /// <summary>
        /// Two-state selection source. When set, its Item becomes Label and its IsSelected drives
        /// the background and tooltip.
        /// </summary>
        public static readonly DependencyProperty SelectableLabelProperty = DependencyProperty.Register(
            nameof(SelectableLabel),
            typeof(SelectableItem<Label>),
            typeof(LabelControl),
            new PropertyMetadata(null, OnSelectableLabelChanged));

        public SelectableItem<Label> SelectableLabel
        {
            get => (SelectableItem<Label>)GetValue(SelectableLabelProperty);
            set
            {
                if (!Equals(SelectableLabel, value))
                {
                    SetValue(SelectableLabelProperty, value);
                    OnPropertyChanged(nameof(SelectableLabel));
                }
            }
        }

        /// <summary>
        /// Label is copied only when the new item is non-null, so clearing SelectableLabel keeps
        /// the old Label while LabelCategory becomes null. The handler is removed from the old
        /// wrapper before it is added to the new one, so a replaced wrapper stops updating this
        /// control.
        /// </summary>
        private static void OnSelectableLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelControl ctrl)
            {
                // Keep Label in sync when using SelectableLabel
                if (ctrl.SelectableLabel?.Item is { } sItem)
                {
                    // Assigning Label fires OnLabelChanged, which already refreshes category,
                    // icons, background and tooltip. The calls below repeat that work once the new
                    // wrapper is subscribed and LabelCategory comes from the item.
                    ctrl.Label = sItem;
                }

                if (e.OldValue is SelectableItem<Label> oldSel)
                    oldSel.PropertyChanged -= ctrl.Selectable_PropertyChanged;
                if (e.NewValue is SelectableItem<Label> newSel)
                    newSel.PropertyChanged += ctrl.Selectable_PropertyChanged;

                ctrl.LabelCategory = ctrl.SelectableLabel?.Item?.LabelCategory;
                ctrl.UpdateBackground();
                ctrl.UpdateIconVisibility();
                ctrl.UpdateTooltip();
            }
        }

        /// <summary>
        /// Reacts only to IsSelected. Icons are not refreshed because UpdateIconVisibility reads no
        /// selection state.
        /// </summary>
        private void Selectable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectableItem<Label>.IsSelected))
            {
                UpdateBackground();
                UpdateTooltip();
            }
        }

        /// <summary>
        /// Selectable label with nullable selection support (true/false/null).
        /// </summary>
        public static readonly DependencyProperty SelectableNullableLabelProperty = DependencyProperty.Register(
            nameof(SelectableNullableLabel),
            typeof(SelectableNullableItem<Label>),
            typeof(LabelControl),
            new PropertyMetadata(null, OnSelectableNullableLabelChanged));

        /// <summary>
        /// Tri-state selection source. When it is set, it decides background, tooltip and click
        /// behaviour ahead of SelectableLabel.
        /// </summary>
        public SelectableNullableItem<Label> SelectableNullableLabel
        {
            get => (SelectableNullableItem<Label>)GetValue(SelectableNullableLabelProperty);
            set
            {
                if (!Equals(SelectableNullableLabel, value))
                {
                    SetValue(SelectableNullableLabelProperty, value);
                    OnPropertyChanged(nameof(SelectableNullableLabel));
                }
            }
        }

        /// <summary>
        /// Mirrors the two-state callback for the tri-state wrapper. If both wrappers are set,
        /// whichever changed last decides Label and LabelCategory, while selection-driven looks
        /// follow the nullable one.
        /// </summary>
        private static void OnSelectableNullableLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelControl ctrl)
            {
                // Keep Label in sync when using SelectableNullableLabel
                if (ctrl.SelectableNullableLabel?.Item is { } nullableItem)
                {
                    ctrl.Label = nullableItem;
                }

                if (e.OldValue is SelectableNullableItem<Label> oldSel)
                    oldSel.PropertyChanged -= ctrl.SelectableNullable_PropertyChanged;
                if (e.NewValue is SelectableNullableItem<Label> newSel)
                    newSel.PropertyChanged += ctrl.SelectableNullable_PropertyChanged;

                ctrl.LabelCategory = ctrl.SelectableNullableLabel?.Item?.LabelCategory;
                ctrl.UpdateBackground();
                ctrl.UpdateIconVisibility();
                ctrl.UpdateTooltip();
            }
        }

        /// <summary>
        /// On each IsSelected change, re-applies icons, background and tooltip; for example, moving
        /// to null switches to the dashed, thicker border.
        /// </summary>
        private void SelectableNullable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectableNullableItem<Label>.IsSelected))
            {
                UpdateIconVisibility();
                UpdateBackground();
                UpdateTooltip();
            }
        }

        /// <summary>
        /// The label being shown, either set directly or copied in from a selectable wrapper's
        /// Item.
        /// </summary>
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(
            nameof(Label), typeof(Label), typeof(LabelControl), new PropertyMetadata(null, OnLabelChanged));

        public Label Label
        {
            get => (Label)GetValue(LabelProperty);
            set
            {
                if (!Equals(Label, value))
                {
                    SetValue(LabelProperty, value);
                    OnPropertyChanged(nameof(Label));
                }
            }
        }

        /// <summary>
        /// The category is refreshed first because icon visibility and the default tooltip read
        /// LabelCategory, and background reads Label.
        /// </summary>
        private static void OnLabelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelControl ctrl)
            {
                ctrl.UpdateLabelCategoryFromLabel();
                ctrl.UpdateIconVisibility();
                ctrl.UpdateBackground();
                ctrl.UpdateTooltip();
            }
        }

        /// <summary>
        /// Has a private setter and is filled only from Label or a wrapper's Item. A real change
        /// also refreshes icons and background, so a category swap shows without any other property
        /// changing.
        /// </summary>
        private LabelCategory _labelCategory;
        public LabelCategory LabelCategory
        {
            get => _labelCategory;
            private set
            {
                if (!Equals(_labelCategory, value))
                {
                    _labelCategory = value;
                    OnPropertyChanged(nameof(LabelCategory));
                    UpdateIconVisibility();
                    UpdateBackground();
                }
            }
        }

        private void UpdateLabelCategoryFromLabel()
        {
            LabelCategory = Label?.LabelCategory;
        }

        /// <summary>
        /// Invoked after each main-area click. Its parameter is the nullable wrapper in tri-state
        /// mode and the Label otherwise, and CanExecute is checked with that same value.
        /// </summary>
        public static readonly DependencyProperty PrimaryCommandProperty = DependencyProperty.Register(
            nameof(PrimaryCommand), typeof(ActionRelayParameterCommand), typeof(LabelControl), new PropertyMetadata(null));

        public ActionRelayParameterCommand PrimaryCommand
        {
            get => (ActionRelayParameterCommand)GetValue(PrimaryCommandProperty);
            set
            {
                if (!Equals(PrimaryCommand, value))
                {
                    SetValue(PrimaryCommandProperty, value);
                    OnPropertyChanged(nameof(PrimaryCommand));
                }
            }
        }

        /// <summary>
        /// Whether this is set decides if the delete icon can show, so its change callback
        /// recomputes icons and background.
        /// </summary>
        public static readonly DependencyProperty DeleteCommandProperty = DependencyProperty.Register(
            nameof(DeleteCommand), typeof(ActionRelayParameterCommand), typeof(LabelControl), new PropertyMetadata(null, OnAnyModelChanged));

        public ActionRelayParameterCommand DeleteCommand
        {
            get => (ActionRelayParameterCommand)GetValue(DeleteCommandProperty);
            set
            {
                if (!Equals(DeleteCommand, value))
                {
                    SetValue(DeleteCommandProperty, value);
                    OnPropertyChanged(nameof(DeleteCommand));
                }
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed, so in WPF the icon keeps its layout space and the label
        /// does not resize when the icon toggles.
        /// </summary>
        private Visibility _linkIconVisibility = Visibility.Hidden;
        public Visibility LinkIconVisibility
        {
            get => _linkIconVisibility;
            set
            {
                if (_linkIconVisibility != value)
                {
                    _linkIconVisibility = value;
                    OnPropertyChanged(nameof(LinkIconVisibility));
                }
            }
        }

        private Visibility _deleteIconVisibility = Visibility.Hidden;
        public Visibility DeleteIconVisibility
        {
            get => _deleteIconVisibility;
            set
            {
                if (_deleteIconVisibility != value)
                {
                    _deleteIconVisibility = value;
                    OnPropertyChanged(nameof(DeleteIconVisibility));
                }
            }
        }

        private Brush _backgroundBrush;
        public Brush BackgroundBrush
        {
            get => _backgroundBrush;
            set
            {
                if (!Equals(_backgroundBrush, value))
                {
                    _backgroundBrush = value;
                    OnPropertyChanged(nameof(BackgroundBrush));
                }
            }
        }

        /// <summary>
        /// A null value means a solid border. UpdateBackground sets a 3,2 dash pattern only in the
        /// indeterminate state.
        /// </summary>
        private DoubleCollection _borderDashArray;
        public DoubleCollection BorderDashArray
        {
            get => _borderDashArray;
            set
            {
                if (!Equals(_borderDashArray, value))
                {
                    _borderDashArray = value;
                    OnPropertyChanged(nameof(BorderDashArray));
                }
            }
        }

        /// <summary>
        /// Stays 1 in every state except indeterminate, where UpdateBackground raises it to 1.5.
        /// </summary>
        private double _borderStrokeThickness = 1;
        public double BorderStrokeThickness
        {
            get => _borderStrokeThickness;
            set
            {
                if (_borderStrokeThickness != value)
                {
                    _borderStrokeThickness = value;
                    OnPropertyChanged(nameof(BorderStrokeThickness));
                }
            }
        }

        /// <summary>
        /// Registered only on DeleteCommand, and refreshes icons and background when it changes.
        /// </summary>
        private static void OnAnyModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is LabelControl ctrl)
            {
                ctrl.UpdateIconVisibility();
                ctrl.UpdateBackground();
            }
        }

        /// <summary>
        /// A category counts as linked when SharedParameterGuid holds non-whitespace text. A linked
        /// label shows the link icon and hides delete. An unlinked label shows delete only if
        /// DeleteCommand is set. Cross-icon mode drops the link test for delete, so a linked label
        /// with a DeleteCommand shows both icons.
        /// </summary>
        private void UpdateIconVisibility()
        {
            bool isSharedAndSynced = !string.IsNullOrWhiteSpace(LabelCategory?.SharedParameterGuid);

            LinkIconVisibility = isSharedAndSynced ? Visibility.Visible : Visibility.Hidden;
            DeleteIconVisibility = !isSharedAndSynced && DeleteCommand != null ? Visibility.Visible : Visibility.Hidden;

            if (IsCrossIconShow)
            {
                DeleteIconVisibility = DeleteCommand != null ? Visibility.Visible : Visibility.Hidden;
            }
        }

        /// <summary>
        /// Checks the nullable wrapper, then the plain wrapper, then falls back to a static label.
        /// Each path sets all three appearance values, so nothing carries over from an earlier
        /// state. The colored states use the label's color set and fall back to transparent when
        /// the label or its colors are missing.
        /// </summary>
        private void UpdateBackground()
        {
            // Nullable selection support
            if (SelectableNullableLabel != null)
            {
                if (SelectableNullableLabel.IsSelected == true)
                {
                    BackgroundBrush = Label?.LabelColorSet?.LabelBackgroundColor ?? Brushes.Transparent;
                    BorderDashArray = null;
                    BorderStrokeThickness = 1;
                }
                else if (SelectableNullableLabel.IsSelected == false)
                {
                    BackgroundBrush = Brushes.Transparent;
                    BorderDashArray = null;
                    BorderStrokeThickness = 1;
                }
                else // null (indeterminate)
                {
                    BackgroundBrush = Label?.LabelColorSet?.LabelBackgroundColor ?? Brushes.Transparent;
                    BorderDashArray = new DoubleCollection { 3, 2 };
                    BorderStrokeThickness = 1.5;
                }
                return;
            }

            // Standard selection support
            if (SelectableLabel != null)
            {
                if (SelectableLabel.IsSelected)
                {
                    BackgroundBrush = Label?.LabelColorSet?.LabelBackgroundColor ?? Brushes.Transparent;
                }
                else
                {
                    BackgroundBrush = Brushes.Transparent;
                }
                BorderDashArray = null;
                BorderStrokeThickness = 1;
                return;
            }

            // Static label (always colored background)
            BackgroundBrush = Label?.LabelColorSet?.LabelBackgroundColor ?? Brushes.Transparent;
            BorderDashArray = null;
            BorderStrokeThickness = 1;
        }

        /// <summary>
        /// Selection changes before the command runs, so the command sees the new state. In
        /// tri-state mode, null and false both become true and true becomes false, so a click never
        /// returns a label to indeterminate. A null command or a failed CanExecute simply skips
        /// execution.
        /// </summary>
        private void OnMainMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // For nullable selection: cycle through states (false -> true, null -> true, true -> false)
            if (SelectableNullableLabel != null)
            {
                if (SelectableNullableLabel.IsSelected == null)
                {
                    SelectableNullableLabel.IsSelected = true;
                }
                else if (SelectableNullableLabel.IsSelected == false)
                {
                    SelectableNullableLabel.IsSelected = true;
                }
                else
                {
                    SelectableNullableLabel.IsSelected = false;
                }
                if (PrimaryCommand?.CanExecute(SelectableNullableLabel) == true)
                    PrimaryCommand.Execute(SelectableNullableLabel);
                return;
            }

            // For regular selection: toggle IsSelected
            if (SelectableLabel != null)
            {
                SelectableLabel.IsSelected = !SelectableLabel.IsSelected;
                if (PrimaryCommand?.CanExecute(Label) == true)
                    PrimaryCommand.Execute(Label);
                return;
            }

            // Static label
            if (PrimaryCommand?.CanExecute(Label) == true)
                PrimaryCommand.Execute(Label);
        }

        /// <summary>
        /// In cross-icon mode, delete runs even for linked labels. Otherwise a linked label's click
        /// is marked handled without running anything, which stops it bubbling further. In normal
        /// mode the event is handled only when the command runs. If cross-icon mode is on but
        /// CanExecute fails, control falls through to the link and normal checks.
        /// </summary>
        private void OnDeleteMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // If cross icon show mode (used in LabelPicker), always execute delete command
            if (IsCrossIconShow && DeleteCommand?.CanExecute(Label) == true)
            {
                DeleteCommand.Execute(Label);
                e.Handled = true;
                return;
            }
            // Shared/synced: do nothing
            if (!string.IsNullOrWhiteSpace(LabelCategory?.SharedParameterGuid))
            {
                e.Handled = true;
                return;
            }

            // Normal delete handling
            if (DeleteCommand?.CanExecute(Label) == true)
            {
                DeleteCommand.Execute(Label);
                e.Handled = true;
            }
        }
    }
}
