/*
 * Shows a fixed palette of 32 hex colours as ColorItem entries and keeps the entry matching
 * SelectedColor highlighted. Clicking a colour button writes its hex to SelectedColor. The
 * property's changed callback then runs ApplySelection, which updates each item's IsSelected and
 * raises ColorChanged once the control is loaded. OnInitialized queues one more ApplySelection at
 * Loaded priority, so a bound initial value is highlighted even when no change callback fires for
 * it.
 */
using Soap.MVVM;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace Soap.Labels.UI.CustomControls
{
    public partial class ColorPalettePickerControl : UserControl
    {
        #region Dependency properies for binding in xaml view
        /// <summary>
        /// Carries the hex that ApplySelection applied. This can be the fallback palette entry
        /// rather than the value SelectedColor holds.
        /// </summary>
        public event System.EventHandler<string> ColorChanged;
        public string SelectedColor
        {
            get => (string)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        /// <summary>
        /// BindsTwoWayByDefault pushes a clicked colour back to the bound source. The default of
        /// null is treated as an unknown colour and displays the fallback entry.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(
                nameof(SelectedColor),
                typeof(string),
                typeof(ColorPalettePickerControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public ObservableCollection<ColorItem> ColorItems
        {
            get => (ObservableCollection<ColorItem>)GetValue(ColorItemsProperty);
            set => SetValue(ColorItemsProperty, value);
        }

        public static readonly DependencyProperty ColorItemsProperty = DependencyProperty.Register(nameof(ColorItems),typeof(ObservableCollection<ColorItem>),typeof(ColorPalettePickerControl),new PropertyMetadata(null));
        #endregion Dependency properies for binding in xaml view

        #region Private
        /// <summary>
        /// Four rows of eight lowercase "#rrggbb" strings. ApplySelection tests membership against
        /// this array with exact string equality.
        /// </summary>
        private readonly string[] _predefinedColors = new string[]
        {
            "#3b82f6", "#10b981", "#f59e0b", "#ef4444", "#8b5cf6", "#06b5d2", "#84cc16", "#f97316",
            "#1d4ed8", "#059669", "#d97706", "#dc2626", "#7c3aed", "#0891b2", "#65a30d", "#ea580c",
            "#2563eb", "#047857", "#ca8a04", "#b91c1c", "#6d28d9", "#0e7490", "#4d7c0f", "#c2410c",
            "#475569", "#374151", "#6b7280", "#9ca3af", "#64748b", "#52525b", "#71717a", "#a1a1aa"
        };
        #endregion Private

        #region Constructor
        public ColorPalettePickerControl()
        {
            InitializeComponent();
            InitializeColorItems();
        }
        #endregion Constructor

        #region Protected Methods

        /// <summary>
        /// Deferred to Loaded priority so a XAML binding to SelectedColor is applied first.
        /// </summary>
        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
            // Delay to ensure binding has occurred before applying selection
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                ApplySelection(SelectedColor);
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }
        #endregion Protected Methods

        #region Private Method
        private void InitializeColorItems()
        {
            // A new collection is built for each control instance, so selection flags are not
            // shared between pickers.
            ColorItems = new ObservableCollection<ColorItem>();
            foreach (string color in _predefinedColors)
            {
                // BrushConverter parses each "#rrggbb" string into a SolidColorBrush, which the
                // template can bind to directly.
                var brush = (SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(color);
                ColorItems.Add(new ColorItem { ColorHex = color, ColorBrush = brush });
            }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (ColorPalettePickerControl)d;
            // A non-string or null new value becomes null here, and ApplySelection maps it to the
            // fallback entry.
            var newColor = e.NewValue as string;
            control.ApplySelection(newColor);
        }

        /// <summary>
        /// A value not in the palette, including null, is shown as the entry at index 27; only a
        /// colour the user picks is written to SelectedColor (and through its binding).
        /// </summary>
        private void ApplySelection(string color)
        {
            // Membership is checked case-sensitively while highlighting ignores case, so an
            // uppercase hex is also shown as the fallback.
            if (!_predefinedColors.Any(x => x == color))
            {
                color = _predefinedColors[27];
            }
            // If ColorItems has been cleared to null, nothing is highlighted and ColorChanged is
            // not raised.
            if (string.IsNullOrWhiteSpace(color) || ColorItems is null)
                return;

            foreach (var item in ColorItems)
            {
                // Every item is rewritten, so the previous highlight is cleared. For example,
                // selecting "#10b981" sets only the second entry to true.
                item.IsSelected = item.ColorHex.Equals(color, System.StringComparison.OrdinalIgnoreCase);
            }
            // Before the control is loaded, the selection is applied silently, so the
            // constructor-time and initial passes do not notify listeners.
            if (IsLoaded)
            {
                ColorChanged?.Invoke(this, color);
            }
        }

        private void ColorButton_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button button)
            {
                var colorItem = button.DataContext as ColorItem;
                // Clicking the colour that is already selected (ignoring case) does nothing, so no
                // change callback runs and ColorChanged is not raised.
                if (colorItem != null && !string.Equals(SelectedColor, colorItem.ColorHex, System.StringComparison.OrdinalIgnoreCase))
                {
                    // This assignment triggers OnSelectedColorChanged, which highlights the item
                    // and raises ColorChanged.
                    SelectedColor = colorItem.ColorHex;
                }
            }
        }
        #endregion Private Method
    }
}
