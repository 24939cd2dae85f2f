/*
 * Shows one suggestion in a modal SuggestionView and returns whether the user applied it.
 */
using Soap.Utils;
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;
using Soap.CustomControls;
using Soap.LoadIntersepter.Suggestions;
using Soap.NewDocLoader.Explorer;

namespace Soap.LoadIntersepter.Suggestions
{
    public class SuggestionViewManager
    {
        public static bool ShowSingleSuggestion(SuggestionInfoBase suggestion, PropertyExplorerContext context, Window parentWindow)
        {
            var suggestionView = new SuggestionView(parentWindow);

            // With no stored placement, the window opens centred on its owner and then shifts 30
            // down and right on load.
            if (!suggestionView.WindowSizeLocationExists())
                suggestionView.InitialPositionOffset = 30;

            // The suggestion is inflated and given its owner window before the view model is
            // created.
            suggestion.InflateObjects();
            suggestion.OwnerWindow = suggestionView;

            var vm = SuggestionViewModel.Create(context, suggestion);
            bool? suggestionProcessed = null;
            // Create returns null for an invalid suggestion; the window is then never shown and
            // the method returns false.
            if (vm != null)
            {
                vm.AssociatedWindow = suggestionView;
                suggestionView.DataContext = vm;
                suggestionView.ShowDialog();
                suggestionProcessed = vm?.SuggestionProcessed;
            }

            // Null, meaning the window closed without Skip or the primary action, counts as not
            // processed.
            return suggestionProcessed ?? false;
        }
    }
}
