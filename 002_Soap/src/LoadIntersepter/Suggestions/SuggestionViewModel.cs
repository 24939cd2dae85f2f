/*
 * View model for a single suggestion window. It holds the explorer context and the suggestion, and
 * offers two commands. The primary action confirms the suggestion's changes, marks it processed
 * and closes the window. Skip marks it not processed and closes. SuggestionProcessed therefore
 * ends up true, false, or null when the window was closed some other way. Instances are obtained
 * only through Create, which rejects suggestions that fail IsValid.
 */
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using System.Windows;

namespace Soap.LoadIntersepter.Suggestions
{
    public class SuggestionViewModel : ViewModelBase
    {
        public ActionRelayCommand SkipCommand { get; }
        public ActionRelayCommand PerformPrimaryActionCommand { get; }

        private PropertyExplorerContext _Context;
        /// <summary>
        /// Context Used to compile the Object Properties. The "Load Intersepter" must always have a Properties Explorer Context
        /// </summary>
        public PropertyExplorerContext Context
        {
            get => _Context;
            set
            {
                if (Equals(_Context, value)) return;
                _Context = value;
                OnPropertyChanged(nameof(Context));
            }
        }

        private SuggestionInfoBase _SuggestionInfo;
        public SuggestionInfoBase SuggestionInfo
        {
            get => _SuggestionInfo;
            set
            {
                if (Equals(_SuggestionInfo, value)) return;
                _SuggestionInfo = value;
                // SuggestionTitle is derived from SuggestionInfo, so bindings to the title are
                // notified along with the suggestion itself.
                OnPropertyChanged(nameof(SuggestionTitle));
                OnPropertyChanged(nameof(SuggestionInfo));
            }
        }

        private bool? _SuggestionProcessed;
        public bool? SuggestionProcessed
        {
            get => _SuggestionProcessed;
            set
            {
                if (_SuggestionProcessed == value) return;
                _SuggestionProcessed = value;
                OnPropertyChanged(nameof(SuggestionProcessed));
            }
        }

        /// <summary>
        /// Returns null when the suggestion fails IsValid, so callers must check the result before
        /// binding it.
        /// </summary>
        public static SuggestionViewModel Create(PropertyExplorerContext context, SuggestionInfoBase suggestionInfo)
        {
            if (suggestionInfo.IsValid())
                return new SuggestionViewModel(context, suggestionInfo);

            return null;
        }

        public string SuggestionTitle => SuggestionInfo.Title;

        private SuggestionViewModel(PropertyExplorerContext context, SuggestionInfoBase suggestionInfo)
        {
            Context = context;
            SuggestionInfo = suggestionInfo;
            SkipCommand = new ActionRelayCommand(SkipSuggestion);
            // The primary action is enabled only once the suggestion reports a user selection;
            // with no suggestion it stays disabled.
            PerformPrimaryActionCommand = new ActionRelayCommand(PerformPrimaryAction, canExecute: () => SuggestionInfo?.HasUserMadeSelection ?? false);

        }

        private void PerformPrimaryAction()
        {
            // The confirm command runs only if it can execute, but the suggestion is marked
            // processed and the window closed in either case.
            if (SuggestionInfo.ConfirmChangesCommand.CanExecute(null))
                SuggestionInfo.ConfirmChangesCommand.Execute(null);

            SuggestionProcessed = true;
            AssociatedWindow?.GetWindow()?.Close();
        }


        private void SkipSuggestion()
        {
            // False is set explicitly so a skip can be told apart from a close that leaves the
            // value null.
            SuggestionProcessed = false;
            AssociatedWindow?.GetWindow()?.Close();
        }

        public void InvokeExpandContentView()
        {
            // Queued on the context's main-thread dispatcher without waiting; nothing happens when
            // the context or its dispatcher is null.
            Context?.MainThreadDispatcher?.InvokeAsync(() => SuggestionInfo?.ExplandContentView(SuggestionInfo?.GPM?.PropertyTreeRoot, true));
        }
    }
}
