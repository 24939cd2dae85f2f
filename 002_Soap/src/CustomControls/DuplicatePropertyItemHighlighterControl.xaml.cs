/*
 * Shows one set of duplicate property items, taken from the DataContext, and reacts to the mouse.
 * Entering and leaving the button sets and clears the set's semi-highlight. Releasing the mouse on
 * the border toggles the full highlight and raises DuplicateSetHighlighted only when the highlight
 * turns on. The hyperlink builds a duplicate-mapping suggestion from the set's first reference,
 * passes on the ForProjectProperties flag, and shows it over the host window before disposing the
 * suggestion's cloned context.
 */
using Soap.GuardianPropertyContract;
using Soap.LoadIntersepter.Suggestions;
using Soap.Utils;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Soap.CustomControls
{
    public partial class DuplicatePropertyItemHighlighterControl : UserControl
    {
        public static readonly DependencyProperty ForProjectPropertiesProperty =
           DependencyProperty.Register(
              nameof(ForProjectProperties), typeof(bool),
              typeof(DuplicatePropertyItemHighlighterControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsParentSelectorItemSelectedProperty =
           DependencyProperty.Register(
              nameof(IsParentSelectorItemSelected), typeof(bool),
              typeof(DuplicatePropertyItemHighlighterControl), new PropertyMetadata(false));

        public DuplicatePropertyItemHighlighterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Re-read from DataContext on every access, and null when the DataContext is missing or of
        /// another type, which is why each handler checks it first.
        /// </summary>
        public DuplicatePropertyItemSet DuplicatePropertyItemSet => DataContext as DuplicatePropertyItemSet;
        public bool ForProjectProperties
        {
            get { return (bool)GetValue(ForProjectPropertiesProperty); }
            set { SetValue(ForProjectPropertiesProperty, value); }
        }
        public bool IsParentSelectorItemSelected
        {
            get { return (bool)GetValue(IsParentSelectorItemSelectedProperty); }
            set { SetValue(IsParentSelectorItemSelectedProperty, value); }
        }

        /// <summary>
        /// Raised with the set as argument, only when a toggle switches the highlight on; switching
        /// it off raises nothing.
        /// </summary>
        public event DuplicateSetHighlightedDeletage DuplicateSetHighlighted;

        private void ToggleHighlight()
        {
            if (DuplicatePropertyItemSet != null)
            {
                // For example, a set at false becomes true and the event fires; a second click
                // returns it to false silently.
                DuplicatePropertyItemSet.IsHighlighted = !DuplicatePropertyItemSet.IsHighlighted;

                if (DuplicatePropertyItemSet.IsHighlighted)
                {
                    DuplicateSetHighlighted?.Invoke(DuplicatePropertyItemSet);
                }
            }
        }
        private void Button_MouseEnter(object sender, MouseEventArgs e)
        {
            if (DuplicatePropertyItemSet != null)
            {
                DuplicatePropertyItemSet.IsSemiHighlighted = true;
            }
        }
        private void Button_MouseLeave(object sender, MouseEventArgs e)
        {
            if (DuplicatePropertyItemSet != null)
            {
                DuplicatePropertyItemSet.IsSemiHighlighted = false;
            }
        }
        private void Border_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ToggleHighlight();
        }

        private Window GetHostWindow()
        {
            return UIUtils.FindParentOfType<Window>(this);
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The first reference supplies the property type and context for the whole set; a
                // null or empty reference list leaves item null, so nothing is shown.
                var item = DuplicatePropertyItemSet?.DuplicatePropertyItemReferences?.FirstOrDefault();

                if (item != null)
                {
                    // The full reference list is passed along, so the suggestion covers every
                    // duplicate in the set, not just the first one.
                    var mapSuggestion = new SuggestionMapDuplicateEntities(item.PropertyType, item.Context, DuplicatePropertyItemSet?.DuplicatePropertyItemReferences, ForProjectProperties);

                    if (mapSuggestion != null)
                        SuggestionViewManager.ShowSingleSuggestion(mapSuggestion, item.Context, GetHostWindow());

                    // Runs after ShowSingleSuggestion returns, and the null-conditional operator
                    // skips disposal when no cloned context was created.
                    mapSuggestion.ClonedContext?.Dispose();
                }
            }
            catch
            { }
        }
    }
}
