/*
 * Provides a WPF search box whose text, watermark, text box style and Enter-key behaviour are set
 * through dependency properties. When the inner text box changes, the control shows or hides its
 * watermark, search icon and clear button, then raises its own bubbling TextChanged event.
 * Clicking the clear button empties SearchText and, when BlockEnterKey is false, sends an Enter
 * key-down to the text box. Escape clears non-empty text. Enter is marked handled while
 * BlockEnterKey is true. Focus moves to the text box once the control has loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Soap.Properties;

namespace Soap.CustomControls
{
    public partial class SearchControl : UserControl
    {
        private const string TextChangedEventName = "TextChanged";

        #region Constructor

        public SearchControl()
        {
            InitializeComponent();
            // Focus is set in Loaded rather than here, so the control is already in its parent's
            // tree when GetFocusScope looks for the enclosing focus scope.
            Loaded += SearchControl_Loaded;
        }

        #endregion

        #region Dependency Properties

        /// <summary>
        /// Wraps the routed TextChangedEvent, so handlers added here also catch it as it bubbles up
        /// from this control.
        /// </summary>
        public event TextChangedEventHandler TextChanged
        {
            add { AddHandler(TextChangedEvent, value); }
            remove { RemoveHandler(TextChangedEvent, value); }
        }

        public string SearchText
        {
            get => (string) GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        /// <summary>
        /// Defaults to true through its metadata, so Enter is swallowed unless a consumer sets this
        /// to false.
        /// </summary>
        public bool BlockEnterKey
        {
            get { return (bool) GetValue(BlockEnterKeyProperty); }
            set { SetValue(BlockEnterKeyProperty, value); }
        }

        public string Watermark
        {
            get { return (string) GetValue(WatermarkProperty); }
            set { SetValue(WatermarkProperty, value); }
        }

        public Style TextBoxStyle
        {
            get { return (Style) GetValue(TextBoxStyleProperty); }
            set { SetValue(TextBoxStyleProperty, value); }
        }

        #region DependencyProperty instantiation

        public static readonly RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent(TextChangedEventName,
            RoutingStrategy.Bubble, typeof(TextChangedEventHandler), typeof(SearchControl));

        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register("SearchText",
            typeof(string), typeof(SearchControl), new PropertyMetadata());

        public static readonly DependencyProperty BlockEnterKeyProperty = DependencyProperty.Register("BlockEnterKey",
            typeof(bool), typeof(SearchControl), new PropertyMetadata(true));

        /// <summary>
        /// The default watermark comes from the application's string resources rather than a
        /// literal.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark",
            typeof(string), typeof(SearchControl), new PropertyMetadata(Properties.Resources.SearchControl_Search));

        public static readonly DependencyProperty TextBoxStyleProperty = DependencyProperty.Register("TextBoxStyle",
            typeof(Style), typeof(SearchControl), new PropertyMetadata());

        #endregion

        //https://stackoverflow.com/a/3256255
        private void RaiseTextChangedEvent(TextChangedEventArgs e)
        {
            // New args are built around this control's own routed event, copying the undo action
            // and change list, so listeners see a SearchControl event rather than the inner text
            // box's one.
            TextChangedEventArgs args = new TextChangedEventArgs(TextChangedEvent, e.UndoAction, e.Changes);
            RaiseEvent(args);
        }

        private void SearchControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Set Focus for Searching 
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), searchTextbox);
        }

        #endregion

        #region Private Methods

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The test reads the SearchText property, not the sender's text; empty or
            // whitespace-only text counts as no search.
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                PART_OverlayText.Opacity = 100;
                PART_SearchIcon.Opacity = 100;
                PART_ClearButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                PART_OverlayText.Opacity = 0;
                PART_SearchIcon.Opacity = 0;
                PART_ClearButton.Visibility = Visibility.Visible;
            }

            // Raised after the overlay and clear button are updated, so listeners see the
            // control's final visual state.
            RaiseTextChangedEvent(e);
        }

        private void PART_ClearButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SearchText = string.Empty;
            // Marking the mouse-down handled stops it from routing further up the tree.
            e.Handled = true;

            // Enter is simulated only when it is not blocked, so whatever reacts to Enter in the
            // text box also runs after a clear.
            if (!BlockEnterKey)
            {
                //Raise Enter Key in Textbox.
                if (searchTextbox != null)
                {
                    var source = PresentationSource.FromVisual(searchTextbox);
                    // PresentationSource is null while the text box is not connected to a
                    // presentation source, and then no key event is raised.
                    if (source != null)
                    {
                        // The timestamp is 0, and RoutedEvent must be set before RaiseEvent,
                        // otherwise the args carry no event to route.
                        KeyEventArgs keyEvent = new KeyEventArgs(Keyboard.PrimaryDevice, source, 0, Key.Enter)
                        {
                            RoutedEvent = Keyboard.KeyDownEvent
                        };
                        searchTextbox.RaiseEvent(keyEvent);
                    }
                }
            }
        }

        //Clear on Escape, block Enter when requested
        private void SearchControlMain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Escape is marked handled only when there was text to clear, so an Escape in an
                // empty box keeps routing to ancestors.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    SearchText = string.Empty;
                    e.Handled = true;
                }
            }

            if (e.Key == Key.Enter && BlockEnterKey)
            {
                e.Handled = true;
            }
        }

        #endregion Private Methods
    }
}
