/*
 * Provides a pager control whose First, Previous, Next and Last commands and typed page number
 * drive a bound PaginationModel. It executes the PageConfigurationChanged command whenever a page
 * is committed, so the host can reload data. Arrow commands commit at once through
 * SetPageNumberImmediate. Typed text updates the model on each keystroke but commits through the
 * debounce timer, or at once on Enter or lost focus, and these paths end in
 * CommitPendingPageNumber. Page values pass through NormalizeUserPageInput, which clamps them to
 * 1..PageTotal. The _isUpdatingProgrammatically flag wraps the control's own model writes so the
 * PropertyChanged handler and commits do not re-enter, and _suppressTextChanged does the same for
 * text rewrites.
 */
using Soap.MVVM;

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for PaginationControl.xaml
    /// </summary>
    public partial class PaginationControl : UserControl
    {
        // Debounce timer for typing.
        private DispatcherTimer _typingTimer;
        /// <summary>
        /// Interval of the debounce: a commit happens 300 ms after the last accepted keystroke,
        /// because each TextChanged restarts the timer.
        /// </summary>
        private const int TypingDelayMs = 300; // tweak: faster/slower debounce

        // Prevent re-entrancy when we change state programmatically after commit
        private bool _isUpdatingProgrammatically = false;

        // Suppress TextChanged while the text box value is normalized programmatically
        private bool _suppressTextChanged = false;

        // Pending page number typed but not committed
        private int? _pendingPageNumber = null;

        public PaginationControl()
        {
            InitializeComponent();

            // The timer is created stopped; TextBox_TextChanged starts it and TypingTimer_Tick
            // stops it, so it fires once per burst of typing.
            _typingTimer = new DispatcherTimer
            {
                Interval = TimeSpan.FromMilliseconds(TypingDelayMs)
            };
            _typingTimer.Tick += TypingTimer_Tick;

            // When nothing has assigned a model by this point, a default of page 1 of 1 with 20
            // per page is created. Assigning it goes through OnPaginationModelChanged, which
            // subscribes to it and sets the buttons. A later binding or assignment replaces it the
            // same way.
            if (PaginationModel == null)
            {
                PaginationModel = new PaginationModel()
                {
                    PageNumber = 1,
                    PageTake = 20,
                    PageSkip = 0,
                    PageTotal = 1,
                };
            }
        }

        #region Pagination Model This control is bound to

        /// <summary>
        /// This is the Pagination Model that is Control is Bound to. Use this to Retrieve Skip and Take Counts
        /// </summary>
        public PaginationModel PaginationModel
        {
            get { return (PaginationModel)GetValue(PaginationModelProperty); }
            set { SetValue(PaginationModelProperty, value); }
        }

        /// <summary>
        /// Registered with a change callback and a null default, so every assignment, including the
        /// constructor's default and data bindings, moves the PropertyChanged subscription.
        /// </summary>
        public static readonly DependencyProperty PaginationModelProperty =
            DependencyProperty.Register("PaginationModel",
                typeof(PaginationModel),
                typeof(PaginationControl),
                new PropertyMetadata(null, OnPaginationModelChanged));

        /// <summary>
        /// Moves the PropertyChanged subscription from the old model to the new one so a replaced
        /// model no longer drives the buttons, then refreshes them. The flag is cleared only at
        /// Loaded priority, so PaginationModel_PropertyChanged ignores property changes raised
        /// before the dispatcher reaches that point.
        /// </summary>
        private static void OnPaginationModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is PaginationControl ctrl)
            {
                ctrl._isUpdatingProgrammatically = true;

                if (e.OldValue is PaginationModel oldVm)
                {
                    oldVm.PropertyChanged -= ctrl.PaginationModel_PropertyChanged;
                }

                if (e.NewValue is PaginationModel newVm)
                {
                    newVm.PropertyChanged += ctrl.PaginationModel_PropertyChanged;
                }

                ctrl.EnableDisableButtonsBasedOnCurrentPage();
                ctrl.Dispatcher.BeginInvoke(new Action(() => ctrl._isUpdatingProgrammatically = false), DispatcherPriority.Loaded);
            }
        }

        // Handle external model changes
        private void PaginationModel_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Writes made by this control set the flag first, so only outside writes reach the
            // button refresh below.
            if (_isUpdatingProgrammatically) return;

            // Only PageNumber and PageTotal affect which buttons are enabled; PageSkip and
            // PageTake changes are ignored here.
            if (e.PropertyName == nameof(Soap.CustomControls.PaginationModel.PageNumber) ||
                e.PropertyName == nameof(Soap.CustomControls.PaginationModel.PageTotal))
            {
                _isUpdatingProgrammatically = true;
                EnableDisableButtonsBasedOnCurrentPage();
                Dispatcher.BeginInvoke(new Action(() => _isUpdatingProgrammatically = false), DispatcherPriority.Loaded);
            }
        }
        #endregion

        #region Enable Disable Buttons
        /// <summary>
        /// Enables or disables the navigation buttons based on the current page
        /// </summary>
        public void EnableDisableButtonsBasedOnCurrentPage(PaginationModel? paginationModel = null)
        {
            // When a model is passed, its PageNumber and PageTotal are copied into the bound model
            // under the flag, so the copy does not run the PropertyChanged handler. The passed
            // object itself is not subscribed to.
            if (paginationModel != null && PaginationModel != null)
            {
                _isUpdatingProgrammatically = true;
                PaginationModel.PageNumber = paginationModel.PageNumber;
                PaginationModel.PageTotal = paginationModel.PageTotal;
                _isUpdatingProgrammatically = false;
            }

            if (PaginationModel == null) return;

            // Example: page 3 of 3 enables First and Previous and disables Next and Last; page 1
            // of 1 disables all four.
            moveToFirstPageButton.IsEnabled = PaginationModel.PageNumber > 1;
            moveToPreviousPageButton.IsEnabled = PaginationModel.PageNumber > 1;
            moveToNextPageButton.IsEnabled = PaginationModel.PageNumber < PaginationModel.PageTotal;
            moveToLastPageButton.IsEnabled = PaginationModel.PageNumber < PaginationModel.PageTotal;
        }
        #endregion

        #region Page Changing Functionality
        /// <summary>
        /// Each getter builds a new command on every read; the command parameter is passed on but
        /// the Execute methods do not use it.
        /// </summary>
        public ActionRelayParameterCommand FirstPageCommand { get => new ActionRelayParameterCommand((object o) => ExecuteFirstPage(o)); }
        public ActionRelayParameterCommand PreviousPageCommand { get => new ActionRelayParameterCommand((object o) => ExecutePreviousPage(o)); }
        public ActionRelayParameterCommand NextPageCommand { get => new ActionRelayParameterCommand((object o) => ExecuteNextPage(o)); }
        public ActionRelayParameterCommand LastPageCommand { get => new ActionRelayParameterCommand((object o) => ExecuteLastPage(o)); }

        public static readonly DependencyProperty PageConfigurationChangedProperty =
            DependencyProperty.Register("PageConfigurationChanged", typeof(ActionRelayParameterCommand), typeof(PaginationControl), new PropertyMetadata((PropertyChangedCallback)null));

        /// <summary>
        /// This Command is Executed whenever the Page Number, Page Take or Page Skip Changes
        /// </summary>
        public ActionRelayParameterCommand PageConfigurationChanged
        {
            // Executed with this control as the parameter after a committed page change, from the
            // arrow commands and from typing alike.
            get { return (ActionRelayParameterCommand)GetValue(PageConfigurationChangedProperty); }
            set { SetValue(PageConfigurationChangedProperty, value); }
        }

        /// <summary>
        /// This method  recalculates the number to skip taking in new page size and is configured by the Pagination Control itself
        /// </summary>
        public void RefreshPageSkipProperty()
        {
            if (PaginationModel != null)
            {
                // Example: page 3 with 20 per page gives a skip of 40; page 1 gives 0.
                PaginationModel.PageSkip = (PaginationModel.PageNumber - 1) * PaginationModel.PageTake;
            }
        }

        // ---------------------
        // First / Prev / Next / Last immediate-commands
        // ---------------------
        private void ExecuteFirstPage(object sender)
        {
            // The guard skips a no-op move, so PageConfigurationChanged fires only when the page
            // can actually change; it also supplies the null check SetPageNumberImmediate relies
            // on.
            if (PaginationModel == null || PaginationModel.PageNumber <= 1) return;
            SetPageNumberImmediate(1, fireConfigurationChanged: true);
        }

        private void ExecutePreviousPage(object sender)
        {
            if (PaginationModel == null || PaginationModel.PageNumber <= 1) return;
            SetPageNumberImmediate(PaginationModel.PageNumber - 1, fireConfigurationChanged: true);
        }

        private void ExecuteNextPage(object sender)
        {
            // Next and Last stop at PageTotal, mirroring the rule that enables those buttons.
            if (PaginationModel == null || PaginationModel.PageNumber >= PaginationModel.PageTotal) return;
            SetPageNumberImmediate(PaginationModel.PageNumber + 1, fireConfigurationChanged: true);
        }

        private void ExecuteLastPage(object sender)
        {
            if (PaginationModel == null || PaginationModel.PageNumber >= PaginationModel.PageTotal) return;
            SetPageNumberImmediate(PaginationModel.PageTotal, fireConfigurationChanged: true);
        }

        /// <summary>
        /// Set the page and fire configuration changed if required.
        /// Keeps typing and arrow behavior aligned.
        /// </summary>
        private void SetPageNumberImmediate(int page, bool fireConfigurationChanged)
        {
            // Requires a non-null model, which each caller checks first; the page is clamped to
            // 1..PageTotal before it is written.
            page = NormalizeUserPageInput(page);

            // Update model and UI safely (no caret resets)
            _isUpdatingProgrammatically = true;
            // The skip is refreshed after the page number and before the command runs, so the host
            // reads a skip that matches the new page.
            PaginationModel.PageNumber = page;
            RefreshPageSkipProperty();
            EnableDisableButtonsBasedOnCurrentPage();
            _isUpdatingProgrammatically = false;

            // fire the configuration changed command only when explicitly requested
            if (fireConfigurationChanged)
            {
                PageConfigurationChanged?.Execute(this);
            }

            // ensure caret remains at end if textbox focused
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Deferred at Input priority so it runs after the new page number has reached the
                // text box, then moves the caret to the end if the box has focus.
                var tb = TryGetPageNumberTextBox();
                if (tb != null && tb.IsFocused)
                {
                    tb.CaretIndex = tb.Text.Length;
                }
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        // ---------------------
        // Debounce / Typing handler
        // ---------------------
        private void TypingTimer_Tick(object sender, EventArgs e)
        {
            // A DispatcherTimer repeats until stopped, so it is stopped first to commit once per
            // typing pause.
            _typingTimer.Stop();
            CommitPendingPageNumber();
        }

        /// <summary>
        /// Commit pending page (invoked after debounce, Enter or LostFocus).
        /// This is the single place that triggers PageConfigurationChanged from typing.
        /// </summary>
        private void CommitPendingPageNumber()
        {
            // Any of these guards drops the commit: no model, a commit already under way, or
            // nothing typed since the last commit.
            if (PaginationModel == null) return;
            if (_isUpdatingProgrammatically) return; // avoid double triggers
            if (!_pendingPageNumber.HasValue) return;

            // The pending value is normalized again because PageTotal may have changed since it
            // was typed.
            int page = NormalizeUserPageInput(_pendingPageNumber.Value);

            // Update the model (only if changed) - but DO NOT touch the textbox text here (avoid caret jump)
            if (PaginationModel.PageNumber != page)
            {
                _isUpdatingProgrammatically = true;
                PaginationModel.PageNumber = page;
                EnableDisableButtonsBasedOnCurrentPage();
                _isUpdatingProgrammatically = false;
            }

            // Now fire the configuration changed (this reloads page data)
            RefreshPageSkipProperty();
            // The skip is recalculated and the command executed even when the page number already
            // matched, which is the usual case because TextChanged writes the model on each
            // keystroke.
            PageConfigurationChanged?.Execute(this);

            // Clearing the pending value means a timer tick with no new typing commits nothing.
            _pendingPageNumber = null;
        }

        /// <summary>
        /// Example with PageTotal 5: 0 or -2 becomes 1, 12 becomes 5, and 3 stays 3. Without a
        /// model the result is 1.
        /// </summary>
        private int NormalizeUserPageInput(int raw)
        {
            if (PaginationModel == null) return 1;

            if (raw <= 0) raw = 1;
            if (raw > PaginationModel.PageTotal)
                raw = PaginationModel.PageTotal;

            return raw;
        }

        private void CommitImmediateFromTextBox(TextBox textBox)
        {
            if (PaginationModel == null || textBox == null) return;

            // Empty or unparsable text, including numbers too large for int, falls back to page 1,
            // which is then clamped like any other value.
            string text = textBox.Text.Trim();
            int tempPage;
            if (string.IsNullOrEmpty(text) || !int.TryParse(text, out tempPage))
            {
                tempPage = 1;
            }

            tempPage = NormalizeUserPageInput(tempPage);

            // Update model immediately without causing the textbox caret jump
            if (PaginationModel.PageNumber != tempPage)
            {
                _isUpdatingProgrammatically = true;
                PaginationModel.PageNumber = tempPage;
                EnableDisableButtonsBasedOnCurrentPage();
                _isUpdatingProgrammatically = false;
            }

            // The pending value is always set, so Enter and lost focus execute
            // PageConfigurationChanged even when the page did not change. The text box text itself
            // is not rewritten here.
            _pendingPageNumber = tempPage;

            // If a typing timer was running, stop it and commit now
            _typingTimer.Stop();
            // Stopping the timer first prevents a second commit from a tick that was already due.
            CommitPendingPageNumber();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips both the rewrites made by this handler and the model updates made by the
            // control.
            if (_suppressTextChanged) return;
            if (_isUpdatingProgrammatically) return;

            if (!(sender is TextBox tb)) return;

            // preserve caret position (avoid repositioning if user is editing middle)
            int originalCaret = tb.CaretIndex;

            string text = tb.Text.Trim();
            int tempPage;
            bool shouldNormalize = false;

            // Emptying the box means page 1, and the text is rewritten to "1".
            if (string.IsNullOrEmpty(text))
            {
                tempPage = 1;
                shouldNormalize = true;
            }
            else
            {
                // Text that does not parse as int, such as a number beyond int range, leaves the
                // model, the text and the timer untouched.
                if (!int.TryParse(text, out tempPage))
                {
                    return;
                }

                // Example with PageTotal 5: typing "9" clamps to 5 and marks the text for
                // rewriting.
                int normalized = NormalizeUserPageInput(tempPage);
                if (normalized != tempPage) shouldNormalize = true;
                tempPage = normalized;
            }

            // Update the model for responsiveness (next/prev)
            if (PaginationModel.PageNumber != tempPage)
            {
                // The model follows each keystroke so the arrow buttons reflect the typed page at
                // once, while the reload waits for the debounce.
                _isUpdatingProgrammatically = true;
                PaginationModel.PageNumber = tempPage;
                EnableDisableButtonsBasedOnCurrentPage();
                _isUpdatingProgrammatically = false;
            }

            _pendingPageNumber = tempPage;

            if (shouldNormalize)
            {
                // Normalize the user-visible text but suppress further TextChanged to avoid re-entry
                _suppressTextChanged = true;
                // Rewriting the text raises TextChanged again, which the suppression flag absorbs.
                // The caret goes to the end because the old position may not exist in the new
                // text.
                tb.Text = tempPage.ToString();
                tb.CaretIndex = tb.Text.Length;
                _suppressTextChanged = false;
            }
            else
            {
                // restore caret if possible
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Restored after the TextBox has finished its own input handling, and only
                    // while the saved index still fits the text.
                    if (tb.IsFocused && originalCaret <= tb.Text.Length)
                        tb.CaretIndex = originalCaret;
                }), System.Windows.Threading.DispatcherPriority.Input);
            }

            // restart debounce timer (this is the single debounced commit path)
            _typingTimer.Stop();
            // Restarting resets the interval, so the commit happens only after typing has paused.
            _typingTimer.Start();
        }

        private TextBox TryGetPageNumberTextBox()
        {
            // Returns null when no element of that name exists or it is not a TextBox.
            return FindName("pageNumberTextBox") as TextBox;
        }
        #endregion

        #region Input validation helpers

        private static bool IsTextNumeric(string text)
        {
            if (string.IsNullOrEmpty(text)) return false;
            // True only when the trimmed text is one or more digits; null or empty text gives
            // false.
            return Regex.IsMatch(text.Trim(), @"^\d+$");
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects any composed input that is not all digits, so letters and signs never reach
            // the text.
            if (!IsTextNumeric(e.Text))
            {
                e.Handled = true;
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked at key level as well, so it cannot be entered into the number.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Enter)
            {
                // Enter is consumed and commits at once instead of waiting for the debounce.
                e.Handled = true;

                if (sender is TextBox tb)
                {
                    CommitImmediateFromTextBox(tb);
                }
                return;
            }
        }

        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Pastes without text, or whose text is not all digits, are cancelled; accepted pastes
            // still pass through TextChanged.
            if (!e.SourceDataObject.GetDataPresent(DataFormats.Text))
            {
                e.CancelCommand();
                return;
            }

            string paste = e.SourceDataObject.GetData(DataFormats.Text) as string;
            if (!IsTextNumeric(paste))
            {
                e.CancelCommand();
                return;
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox tb)
            {
                // Leaving the box commits whatever it holds, with empty or invalid text treated as
                // page 1.
                CommitImmediateFromTextBox(tb);
            }
        }
        #endregion
    }
}
