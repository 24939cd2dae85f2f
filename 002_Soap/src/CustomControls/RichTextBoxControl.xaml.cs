/*
 * Implements a rich text editor control with a formatting toolbar: font and size pickers, bold,
 * italic, underline and alignment toggles, colour pickers, a hyperlink button and an optional
 * include-screenshot button. Picks made in the toolbar reach the editor through property setters
 * that apply formatting to the current selection. SelectionChanged works the other way: it copies
 * the selection's formatting into the backing fields and toggles without applying it again. Text
 * changes go out as the RichTextChanged routed event, either at once or after a DispatcherTimer
 * debounce. IncludeScreenshotButtonVisibility drives TextChangedDelay, and the callback for
 * TextChangedDelay creates or discards that timer.
 */
using Autodesk.Revit.ApplicationServices;
using PropertyChanged;
using Soap.GuardianProperties;
using Soap.Properties;
using Soap.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Soap.CustomControls
{
  /// <summary>
  /// Interaction logic for RichTextBoxControl.xaml
  /// </summary>
  public partial class RichTextBoxControl : INotifyPropertyChanged
  {
    /// <summary>
    /// Raised directly on this control, with no tunnelling or bubbling, after the editor's text
    /// changes: either immediately or once the debounce timer elapses.
    /// </summary>
    public static readonly RoutedEvent RichTextChangedEvent = EventManager.RegisterRoutedEvent("RichTextChanged", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(RichTextBoxControl));
    /// <summary>
    /// Bubbles up from this control when the include-screenshot button is clicked, so an ancestor
    /// can handle it without holding a reference to the button.
    /// </summary>
    public static readonly RoutedEvent IncludeScreenshotClickEvent = EventManager.RegisterRoutedEvent("IncludeScreenshotClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RichTextBoxControl));
    /// <summary>
    /// Defaults to Collapsed. Its change callback also sets TextChangedDelay, so showing the button
    /// turns debouncing on and hiding it turns debouncing off.
    /// </summary>
    public static readonly DependencyProperty IncludeScreenshotButtonVisibilityProperty =
        DependencyProperty.Register("IncludeScreenshotButtonVisibility", typeof(Visibility), typeof(RichTextBoxControl), new FrameworkPropertyMetadata(Visibility.Collapsed, OnIncludeScreenshotButtonVisibilityChanged));

    private string _boldLetter;
    private string _italicsLetter;
    private ICommand alignLeftCommand;
    private ICommand alignCenterCommand;
    private ICommand alignRightCommand;

    public string Bold_Letter
    {
      get => _boldLetter;
      set
      {
        if (string.Equals(_boldLetter, value, StringComparison.Ordinal)) return;
        _boldLetter = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Bold_Letter)));
      }
    }

    public string Italics_Letter
    {
      get => _italicsLetter;
      set
      {
        if (string.Equals(_italicsLetter, value, StringComparison.Ordinal)) return;
        _italicsLetter = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(Italics_Letter)));
      }
    }

    private List<string> _fontCollection;
    private List<string> _fontSizeCollection;
    /// <summary>
    /// Choices for the minimum width picker: the localized None text comes first, then three widths
    /// given as strings. The constructor selects the first entry.
    /// </summary>
    private List<string> _rtfMinWidths = new List<string>() { Soap.Properties.Resources.None,"400","500","600" };
    private string selectedFont;
    private string selectedFontSize;
    /// <summary>
    /// Exists only while TextChangedDelay is above zero and is set back to null when the delay
    /// drops to zero, so every use of it checks for null first.
    /// </summary>
    private DispatcherTimer _textChangedDelayTimer;
    /// <summary>
    /// Milliseconds to wait after the last text change before raising RichTextChanged. A value of 0
    /// raises at once, and the change callback builds or discards the timer to match.
    /// </summary>
    public static readonly DependencyProperty TextChangedDelayProperty =
        DependencyProperty.Register("TextChangedDelay", typeof(int), typeof(RichTextBoxControl), new FrameworkPropertyMetadata(0, OnTextChangedDelayChanged));
    public static readonly DependencyProperty GrabFocusOnLoadProperty =
    DependencyProperty.Register("GrabFocusOnLoad", typeof(bool), typeof(RichTextBoxControl),
        new PropertyMetadata(false));
    /// <summary>
    /// Set in RaiseRichTextChangedEvent while the screenshot button is visible.
    /// richTextEditor_TextChanged debounces only while this is true.
    /// </summary>
    private bool _isActiveViewScreenshotIncluded = false;
    private string _selectedRTFMinWidth;

    public RichTextBoxControl()
    {
      // German gets F and K for the bold and italic toggles; every other language gets B and I.
      if (Global.REVIT_LANGUAGE == LanguageType.German)
      {
        Bold_Letter = "F";
        Italics_Letter = "K";
      }
      else
      {
        Bold_Letter = "B";
        Italics_Letter = "I";
      }
      // InitializeComponent must run first, because LoadPrerequisite reads richTextEditor.Document
      // and the next two lines hook events on named elements created by the XAML.
      InitializeComponent();
      LoadPrerequisite();
      richTextEditor.Loaded += RichTextEditor_Loaded;
      includeScreenshotButton.Click += (s, e) => OnIncludeScreenshotClick();
      // Assigned to the field directly, so no PropertyChanged is raised during construction.
      _selectedRTFMinWidth = _rtfMinWidths[0];
    }

    public event RoutedEventHandler RichTextChanged
    {
      add => AddHandler(RichTextChangedEvent, value);
      remove => RemoveHandler(RichTextChangedEvent, value);
    }

    public event RoutedEventHandler IncludeScreenshotClick
    {
      add { AddHandler(IncludeScreenshotClickEvent, value); }
      remove { RemoveHandler(IncludeScreenshotClickEvent, value); }
    }

    /// <summary>
    /// Writes go through SetValue, which invokes OnIncludeScreenshotButtonVisibilityChanged. Values
    /// set from XAML or bindings also reach that callback, but they skip this setter's
    /// PropertyChanged.
    /// </summary>
    public Visibility IncludeScreenshotButtonVisibility
    {
      get => (Visibility)GetValue(IncludeScreenshotButtonVisibilityProperty);
      set
      {
        if (IncludeScreenshotButtonVisibility == value)
          return;
        SetValue(IncludeScreenshotButtonVisibilityProperty, value);
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(IncludeScreenshotButtonVisibility)));
      }
    }

    /// <summary>
    /// SetValue triggers OnTextChangedDelayChanged, which either resets the timer interval or
    /// disposes the timer.
    /// </summary>
    public int TextChangedDelay
    {
      get => (int)GetValue(TextChangedDelayProperty);
      set
      {
        if (TextChangedDelay == value)
          return;
        SetValue(TextChangedDelayProperty, value);
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(TextChangedDelay)));
      }
    }

    public bool GrabFocusOnLoad
    {
      get => (bool)GetValue(GrabFocusOnLoadProperty);
      set
      {
        if (GrabFocusOnLoad == value)
          return;
        SetValue(GrabFocusOnLoadProperty, value);
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(GrabFocusOnLoad)));
      }
    }

    /// <summary>
    /// These hold the EditingCommands assigned in LoadPrerequisite, which the alignment toggle
    /// handlers execute.
    /// </summary>
    private ICommand AlignLeftCommand
    {
      get => alignLeftCommand; set
      {
        if (Equals(alignLeftCommand, value)) return;
        alignLeftCommand = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(AlignLeftCommand)));
      }
    }
    private ICommand AlignCenterCommand
    {
      get => alignCenterCommand; set
      {
        if (Equals(alignCenterCommand, value)) return;
        alignCenterCommand = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(AlignCenterCommand)));
      }
    }
    public ICommand AlignRightCommand
    {
      get => alignRightCommand; set
      {
        if (Equals(alignRightCommand, value)) return;
        alignRightCommand = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(AlignRightCommand)));
      }
    }

    /// <summary>
    /// Filled once in LoadPrerequisite with the Source names of all installed system font families.
    /// </summary>
    public List<string> FontCollection
    {
      get => _fontCollection;
      set
      {
        if (Equals(_fontCollection, value)) return;
        _fontCollection = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(FontCollection)));
        RefreshProperty("FontCollection");
      }
    }

    /// <summary>
    /// Writing this property, for example from the font picker, applies the font to the current
    /// selection and returns focus to the editor. Code that only needs to mirror the selection
    /// writes the backing field instead, as richTextEditor_SelectionChanged does.
    /// </summary>
    public string SelectedFont
    {
      get => selectedFont;
      set
      {
        if (string.Equals(selectedFont, value, StringComparison.Ordinal)) return;
        selectedFont = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedFont)));
        SetFontOrFontSize(FlowDocument.FontFamilyProperty, selectedFont);
        RefreshProperty("SelectedFont");
      }
    }
    public List<string> FontSizeCollection
    {
      get => _fontSizeCollection;
      set
      {
        if (Equals(_fontSizeCollection, value)) return;
        _fontSizeCollection = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(FontSizeCollection)));
        RefreshProperty("FontSizeCollection");
      }
    }

    /// <summary>
    /// Follows the same pattern as SelectedFont: a write applies the size string to the selection
    /// through SetFontOrFontSize.
    /// </summary>
    public string SelectedFontSize
    {
      get => selectedFontSize;
      set
      {
        if (string.Equals(selectedFontSize, value, StringComparison.Ordinal)) return;
        selectedFontSize = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedFontSize)));
        SetFontOrFontSize(FlowDocument.FontSizeProperty, selectedFontSize);
        RefreshProperty("SelectedFontSize");
      }
    }
    
    public List<string> RTFMinWidths
    {
      get => _rtfMinWidths;
      set
      {
        if (Equals(_rtfMinWidths, value)) return;
        _rtfMinWidths = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(RTFMinWidths)));
      }
    }

    /// <summary>
    /// Stores the chosen width string and notifies listeners. It starts as the None entry.
    /// </summary>
    public string SelectedRTFMinWidth
    {
      get => _selectedRTFMinWidth;
      set
      {
        if (string.Equals(_selectedRTFMinWidth, value, StringComparison.Ordinal)) return;
        _selectedRTFMinWidth = value;
        OnPropertyChanged(new PropertyChangedEventArgs(nameof(SelectedRTFMinWidth)));
        RefreshProperty("SelectedRTFMinWidth");
      }
    }
    #region "Public Static Methods"

    /// <summary>
    /// This method gets the common ancestor of the two TextElements
    /// </summary>
    /// <param name="element1">The first TextElement</param>
    /// <param name="element2">The second TextElement</param>
    /// <returns>Common Ancestor TextElement</returns>
    public static TextElement GetCommonAncestor(TextElement element1, TextElement element2)
    {
      // Two equal elements, including two null references, are returned unchanged. Example: a Run
      // inside a Paragraph inside a Section has depth 2, because the Section's parent is the
      // FlowDocument and not a TextElement. Compared with that Paragraph (depth 1), the Run climbs
      // once, meets the Paragraph and stops.
      if (element1 != element2)
      {
        // Figure out which one has a longer parent path and bring it to
        // the same level as the other
        {
          // Depth counts parent links up to the first parent that is not a TextElement.
          int depth1 = 0, depth2 = 0;
          for (TextElement depthCounter = element1; depthCounter.Parent is TextElement;
               depthCounter = (TextElement)depthCounter.Parent)
            depth1++;
          for (TextElement depthCounter = element2; depthCounter.Parent is TextElement;
               depthCounter = (TextElement)depthCounter.Parent)
            depth2++;
          // The early breaks cover the case where one element is an ancestor of the other; the
          // final loop is then skipped.
          for (; depth1 > depth2; depth1--)
          {
            element1 = (TextElement)element1.Parent;
            if (element1 == element2)
              break;
          }
          for (; depth2 > depth1; depth2--)
          {
            element2 = (TextElement)element2.Parent;
            if (element1 == element2)
              break;
          }
        }
        // Bring up both parent paths until a common node is found
        for (; element1 != element2; element2 = element2.Parent as TextElement)
          element1 = element1.Parent as TextElement;
      }
      return element1;
    }

    /// <summary>
    /// Recursively looks at the inlines in the passed in collection and returns the 
    /// InlineUIContainer
    /// </summary>
    /// <param name="inlines">InlineCollection</param>
    /// <returns>Returns InlineUIContainer</returns>
    /// <remarks>Considering one Span can have only one InlineUIContainer inside it</remarks>
    public static InlineUIContainer GetInlineUIContainer(InlineCollection inlines)
    {
      // Searches depth-first and returns the first InlineUIContainer found, either directly or
      // inside nested Spans (a Hyperlink counts, since it is a Span). Runs and other inlines are
      // passed over, and null is returned if there is no container.
      InlineUIContainer requiredInlineUIContainer = null;
      foreach (Inline inline in inlines)
      {
        if (inline is Span span)
        {
          if (span.Inlines.Count > 0)
          {
            InlineUIContainer inlineUIContainer = GetInlineUIContainer(span.Inlines);
            // A Span with no container inside does not end the search; the loop moves on to the
            // next sibling.
            if (inlineUIContainer == null) continue;
            requiredInlineUIContainer = inlineUIContainer;
            break;
          }
        }
        else if (inline is InlineUIContainer container)
        {
          requiredInlineUIContainer = container;
          break;
        }
      }
      return requiredInlineUIContainer;
    }


    /// <summary>
    /// Get the hyperlink from TextPointer
    /// </summary>
    /// <param name="pointer">TextPointer</param>
    /// <returns>Hyperlink</returns>
    public static Hyperlink GetHyperLink(TextPointer pointer)
    {
      if (pointer == null)
        return null;
      // Climbs only through Inline parents, so the search stops at the enclosing block, such as a
      // Paragraph. It returns null when no Hyperlink encloses the pointer.
      Inline pParent = pointer.Parent as Inline;
      while (pParent != null && !(pParent is Hyperlink))
        pParent = pParent.Parent as Inline;
      return pParent != null ? (Hyperlink)pParent : (Hyperlink)null;
    }
    #endregion

    #region "Public Methods"

    /// <summary>
    /// Loads the XAML content into richtextbox
    /// </summary>
    /// <param name="richTextContent">Rich text content</param>
    public void SetRichTextFormatContent(string richTextContent)
    {
      // Loading and saving both go through the editor's SetRTFString and GetRTFString helpers.
      richTextEditor.SetRTFString(richTextContent);
    }

    /// <summary>
    /// Gets the richtextbox content in XAML format
    /// </summary>
    /// <returns>Rich Text Format content</returns>
    public string GetRichTextFormatContent(bool applyMarginCorrections)
    {
      // RaiseRichTextChangedEvent calls this with false when it checks the content for the
      // screenshot marker.
      return richTextEditor.GetRTFString(applyMarginCorrections);
    }

    /// <summary>
    /// Gets the plain text content from the Rich Text Editor
    /// </summary>
    /// <returns>Plain Text content</returns>
    public string GetPlainText()
    {
      var textRange = new TextRange(richTextEditor.Document.ContentStart, richTextEditor.Document.ContentEnd);
      // Whitespace at both ends is trimmed before bullets are normalized. This includes the
      // closing paragraph break that a full-document range ends with.
      return RTFHelper.NormalizeBulletsToAscii(textRange?.Text?.Trim());  // Normalize bullets to new ascii bullet value
    }

    protected virtual void OnIncludeScreenshotClick()
    {
      // The control itself is the event source, so handlers see this control rather than the inner
      // button.
      RoutedEventArgs newEventArgs = new RoutedEventArgs(RichTextBoxControl.IncludeScreenshotClickEvent, this);
      RaiseEvent(newEventArgs);
    }

    #endregion

    private static void OnIncludeScreenshotButtonVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var richTextBoxControl = d as RichTextBoxControl;
      // Hidden and Collapsed are both treated as not visible, and both set the delay to 0.
      if (richTextBoxControl != null && e.NewValue is Visibility)
      {
        var visibility = (Visibility)e.NewValue;
        if (visibility == Visibility.Visible)
        {
          // Setting this through the TextChangedDelay wrapper runs OnTextChangedDelayChanged,
          // which creates the timer with a 200 ms interval.
          richTextBoxControl.TextChangedDelay = 200; // A value greater than 0 means TextChanged event will be delayed until no further TextChanged event has been raised within the specified milliseconds
        }
        else
        {
          richTextBoxControl.TextChangedDelay = 0; // When it is equal to 0, the TextChanged event is not delayed and will happen immediately.
        }
      }
    }

    private static void OnTextChangedDelayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var richTextBoxControl = d as RichTextBoxControl;
      if (richTextBoxControl != null)
      {
        // A value of zero or below, or a value that is not an int, disposes the timer and drops
        // any notification still waiting on it.
        if (e.NewValue is int textChangedDelay && textChangedDelay > 0)
        {
          richTextBoxControl.InitializeTextChangedDelayTimer();
        }
        else
        {
          richTextBoxControl.DisposeTextChangedDelayTimer();
        }
      }
    }

    private void RichTextEditor_Loaded(object sender, RoutedEventArgs e)
    {
      // This is checked only here, once the editor has loaded; changing GrabFocusOnLoad afterwards
      // does not move focus.
      if (GrabFocusOnLoad)
      {
        richTextEditor.Focus();
      }
    }

    private void LoadPrerequisite()
    {
      // Routed editing commands that the alignment toggles execute later.
      AlignLeftCommand = EditingCommands.AlignLeft;
      AlignCenterCommand = EditingCommands.AlignCenter;
      AlignRightCommand = EditingCommands.AlignRight;

      List<String> lstAvailableFonts = new List<string>();

      foreach (FontFamily fontFamily in Fonts.SystemFontFamilies)
      {
        lstAvailableFonts.Add(fontFamily.Source);
      }

      FontCollection = lstAvailableFonts;

      List<String> lstAvailableFontSizes = new List<string>
      {
        "8",
        "9",
        "10",
        "11",
        "12",
        "14",
        "16",
        "18",
        "20",
        "22",
        "24",
        "26",
        "28",
        "36",
        "48",
        "72"
      };

      FontSizeCollection = lstAvailableFontSizes;

      // The starting font and size are read from the whole, still empty document straight into the
      // backing fields. This bypasses the setters, so nothing is applied to the text at start-up.
      TextRange textRange = new TextRange(richTextEditor.Document.ContentStart, richTextEditor.Document.ContentEnd);

      this.selectedFont = textRange.GetPropertyValue(FlowDocument.FontFamilyProperty).ToString();
      this.selectedFontSize = textRange.GetPropertyValue(FlowDocument.FontSizeProperty).ToString();
    }


    /// <summary>
    /// The string value is passed to ApplyPropertyValue unchanged. Focus then goes back to the
    /// editor so typing continues at the selection.
    /// </summary>
    private void SetFontOrFontSize(DependencyProperty dependencyProperty, string value)
    {
      TextRange textRange = new TextRange(richTextEditor.Selection.Start, richTextEditor.Selection.End);
      textRange.ApplyPropertyValue(dependencyProperty, value);
      richTextEditor.Focus();
    }

    /// <summary>
    /// A WinForms colour dialog that opens with the custom colour section expanded and allowed.
    /// </summary>
    private System.Windows.Forms.ColorDialog GetColorDialog()
    {
      var colorDialog = new System.Windows.Forms.ColorDialog()
      {
        AllowFullOpen = true,
        FullOpen = true
      };
      return colorDialog;
    }

    private void SetRichTextContentColor(DependencyProperty dependencyProperty)
    {
      var colorDialog = GetColorDialog();
      // Cancelling the dialog leaves the selection untouched.
      if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        TextRange textRange = new TextRange(richTextEditor.Selection.Start, richTextEditor.Selection.End);
        // The WinForms colour is copied one channel at a time, alpha included, into a WPF Color
        // for the brush.
        Color color = new Color()
        {
          A = colorDialog.Color.A,
          B = colorDialog.Color.B,
          G = colorDialog.Color.G,
          R = colorDialog.Color.R
        };
        textRange.ApplyPropertyValue(dependencyProperty, new SolidColorBrush(color));
      }
    }
    /// <summary>
    /// Text colour goes to the Foreground property and highlight colour to Background; both are
    /// applied to the current selection only.
    /// </summary>
    private void btnForegroundColorDialog_Click(object sender, RoutedEventArgs e)
    {
      SetRichTextContentColor(FlowDocument.ForegroundProperty);
    }
    private void btnHighlightColorDialog_Click(object sender, RoutedEventArgs e)
    {
      SetRichTextContentColor(FlowDocument.BackgroundProperty);
    }

    /// <summary>
    /// The window stays null when the editor is not hosted in one. Building
    /// HyperLinkDialogViewModel from the selection bounds, the editor and that window is all this
    /// handler does.
    /// </summary>
    private void btnHyperlink_Click(object sender, RoutedEventArgs e)
    {
      Window parentWindow = null;
      if (richTextEditor != null)
      {
        parentWindow = System.Windows.Window.GetWindow(richTextEditor);
      }
      HyperLinkDialogViewModel viewModel = new HyperLinkDialogViewModel(richTextEditor.Selection.Start, richTextEditor.Selection.End, this.richTextEditor, parentWindow);
    }

    /// <summary>
    /// Mirrors the selection's formatting in the toolbar without applying it again: the font fields
    /// are written directly and only PropertyChanged is raised.
    /// </summary>
    private void richTextEditor_SelectionChanged(object sender, RoutedEventArgs e)
    {
      TextRange textRange = new TextRange(richTextEditor.Selection.Start, richTextEditor.Selection.End);

      // For a selection with mixed fonts, GetPropertyValue returns DependencyProperty.UnsetValue,
      // whose string matches no entry in the picker.
      this.selectedFont = textRange.GetPropertyValue(FlowDocument.FontFamilyProperty).ToString();
      RefreshProperty("SelectedFont");
      this.selectedFontSize = textRange.GetPropertyValue(FlowDocument.FontSizeProperty).ToString();
      RefreshProperty("SelectedFontSize");
      // A selection with mixed weights yields UnsetValue, so the Bold toggle clears. Italic and
      // the alignment toggles clear in the same way.
      if (textRange.GetPropertyValue(FontWeightProperty).ToString() == "Bold")
      {
        toggleBtnToolBarBold.IsChecked = true;
      }
      else
      {
        toggleBtnToolBarBold.IsChecked = false;
      }

      if (textRange.GetPropertyValue(FontStyleProperty).ToString() == "Italic")
      {
        toggleBtnToolBarItalic.IsChecked = true;
      }
      else
      {
        toggleBtnToolBarItalic.IsChecked = false;
      }

      // The value is compared by reference with the shared Underline collection, so only that
      // exact value checks the toggle.
      if (textRange.GetPropertyValue(Inline.TextDecorationsProperty) == System.Windows.TextDecorations.Underline)
      {
        toggleBtnToolBarUnderline.IsChecked = true;
      }
      else
      {
        toggleBtnToolBarUnderline.IsChecked = false;
      }

      // Alignment is read once for each of the three toggles, and at most one of them can match.
      if (textRange.GetPropertyValue(FlowDocument.TextAlignmentProperty).ToString() == "Left")
      {
        toggleBtnToolBarLeft.IsChecked = true;
      }
      else
      {
        toggleBtnToolBarLeft.IsChecked = false;
      }

      if (textRange.GetPropertyValue(FlowDocument.TextAlignmentProperty).ToString() == "Center")
      {
        toggleBtnToolBarCenter.IsChecked = true;
      }
      else
      {
        toggleBtnToolBarCenter.IsChecked = false;
      }

      if (textRange.GetPropertyValue(FlowDocument.TextAlignmentProperty).ToString() == "Right")
      {
        toggleBtnToolBarRight.IsChecked = true;
      }
      else
      {
        toggleBtnToolBarRight.IsChecked = false;
      }

      SetHyperlinkButtonState();
    }
    private void SetHyperlinkButtonState()
    {
      // The button starts enabled and only the checks below switch it off. If an exception occurs,
      // it is logged and the button keeps whatever state was set before the throw.
      btnHyperlink.IsEnabled = true;
      try
      {
        TextPointer start = richTextEditor.Selection.Start;
        TextPointer end = richTextEditor.Selection.End;


        if (start.Paragraph != end.Paragraph)
        {
          //multiple paragraphs in selection, disable Hyperlink button for complex selections
          btnHyperlink.IsEnabled = false;
        }
        else
        {
          TextElement selectionStartTextElement = (TextElement)start.Parent;
          TextElement selectionEndTextElement = (TextElement)end.Parent;
          // The ancestor is used only when it is a Paragraph. Otherwise no hyperlinks are counted
          // and the button stays enabled.
          var selectionParagraph = GetCommonAncestor(selectionStartTextElement, selectionEndTextElement) as Paragraph;

          if (selectionParagraph != null)
          {
            int linkCount = 0;
            // Only the paragraph's direct inlines are scanned, so a Hyperlink nested inside
            // another Span is not counted.
            foreach (Inline inline in selectionParagraph.Inlines)
            {
              //count hyperlinks in selected text
              if (inline is Hyperlink hyperlink)
              {
                if (richTextEditor.Selection.Contains(hyperlink.ContentStart) ||
                    richTextEditor.Selection.Contains(hyperlink.ContentEnd))
                {
                  ++linkCount; //hyperlink count if either ends of the hyperlink are within the selection 
                }
              }
            }
            // Example: a selection running from inside one link into a second link counts 2 and
            // disables the button, while a selection inside a single link counts 1.
            if (linkCount > 1)
            {
              //disable add hyperlink button if there is more than 1 hyperlink in the selection
              btnHyperlink.IsEnabled = false;
            }
          }
        }
      }
      catch (Exception ex)
      {
        DiagnosticLogging.Instance.LogException(ex);
      }    
    }
    private void toggleBtnToolBarLeft_Click(object sender, RoutedEventArgs e)
    {
      // Clearing the other two toggles keeps the three alignment buttons mutually exclusive.
      toggleBtnToolBarCenter.IsChecked = false;
      toggleBtnToolBarRight.IsChecked = false;
      // A routed command executed without a target goes to the element with keyboard focus, so it
      // reaches the editor only while the editor holds focus.
      AlignLeftCommand.Execute(null);
    }

    private void toggleBtnToolBarCenter_Click(object sender, RoutedEventArgs e)
    {
      toggleBtnToolBarLeft.IsChecked = false;
      toggleBtnToolBarRight.IsChecked = false;
      AlignCenterCommand.Execute(null);
    }

    private void toggleBtnToolBarRight_Click(object sender, RoutedEventArgs e)
    {
      toggleBtnToolBarLeft.IsChecked = false;
      toggleBtnToolBarCenter.IsChecked = false;
      AlignRightCommand.Execute(null);
    }

    private void richTextEditor_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Debouncing applies only when a delay is set and the content already carries the screenshot
      // marker. Otherwise every change is raised at once.
      if (TextChangedDelay > 0 && _isActiveViewScreenshotIncluded)
      {
        // Stopping and then starting restarts the countdown. With a 200 ms delay and keystrokes
        // every 100 ms, one event is raised 200 ms after the last keystroke.
        StopTextChangedDelayTimer();
        StartTextChangedDelayTimer();
      }
      else
      {
        RaiseRichTextChangedEvent(e);
      }
    }

    private void InitializeTextChangedDelayTimer()
    {
      if (_textChangedDelayTimer == null)
      {
        _textChangedDelayTimer = new DispatcherTimer();
        _textChangedDelayTimer.Tick += TextChangedDelayTimer_Tick;
      }
      // Stopping before the Interval changes keeps a running countdown from firing on the old
      // schedule. The new interval takes effect at the next Start.
      _textChangedDelayTimer.Stop();
      _textChangedDelayTimer.Interval = TimeSpan.FromMilliseconds(TextChangedDelay);      
    }

    private void StartTextChangedDelayTimer()
    {
      if (_textChangedDelayTimer != null)
      {
        _textChangedDelayTimer.Start();
      }
    }
    private void StopTextChangedDelayTimer()
    {
      if (_textChangedDelayTimer != null)
      {
        _textChangedDelayTimer.Stop();
      }
    }

    private void TextChangedDelayTimer_Tick(object sender, EventArgs e)
    {
      // A DispatcherTimer repeats, so it is stopped here to raise exactly one event per burst. On
      // this path the editor receives null instead of TextChangedEventArgs.
      _textChangedDelayTimer?.Stop();
      RaiseRichTextChangedEvent(null);
    }

    private void RaiseRichTextChangedEvent(TextChangedEventArgs e)
    {
      // Listeners get the routed event before the editor's own HandleTextChanged runs.
      RaiseEvent(new RoutedEventArgs(RichTextChangedEvent));
      richTextEditor.HandleTextChanged(e);

      // IncludeScreenshotButton is only visible if the Include Screenshot checkbox (parent control) is Checked (IsVisibleProperty = Visibility.Visible)
      // Hence, doing the check against IncludeScreenshotButton.IsVisibleProperty will always evaluate to True and won't work, so check against IncludeScreenshotButtonVisibility instead.
      if (IncludeScreenshotButtonVisibility == Visibility.Visible) 
      {
        // Disable the IncludeScreenshot button if there is already an ActiveView screenshot in RichTextBoxControl

        string richTextContent = GetRichTextFormatContent(false);

        // RichTextContent may be empty in the beginning but have the ActiveView screenshot later once the user click the IncludeScreenshot button,
        // then the ActiveView screenshot may get deleted later by the user but the RichTextContent now cannot contain the ActiveView screenshot again even if the IncludeScreenshot button is still checked.
        // Hence, we need to restore the IsEnabled to True if the ActiveView screenshot is no longer included (i.e. setting IsEnabled to True if the ActiveView screenshot has been deleted).
        includeScreenshotButton.IsEnabled = (String.IsNullOrWhiteSpace(richTextContent) || !richTextContent.Contains("https://www.guardian.com/activeviewinfo?"));  
        // While the button is visible, every raise serializes the whole document and searches it
        // for a fixed marker string. The flag is true while the marker is present, which lets
        // richTextEditor_TextChanged start debouncing later changes.
        _isActiveViewScreenshotIncluded = !includeScreenshotButton.IsEnabled;
      }
    }
    /// <summary>
    /// Tick is unhooked and the field cleared, so a late tick cannot raise an event, and Start and
    /// Stop become no-ops.
    /// </summary>
    private void DisposeTextChangedDelayTimer()
    {
      if (_textChangedDelayTimer != null)
      {
        _textChangedDelayTimer.Stop();
        _textChangedDelayTimer.Tick -= TextChangedDelayTimer_Tick;
        _textChangedDelayTimer = null;
      }
    }

    [field: NonSerialized] //Ensure serialization does not include this
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// OnPropertyChanged and RefreshProperty raise the same event. Setters use the first; the
    /// second lets other code send a notification without changing a value.
    /// </summary>
    protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
    {
      PropertyChanged?.Invoke(this, eventArgs);
    }

    public void RefreshProperty(string propertyName)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public void RefreshAllProperties()
    {
      // GetProperties returns every public property, inherited WPF ones included, so this sends
      // one notification per public property.
      foreach (var propertyInfo in GetType().GetProperties())
      {
        RefreshProperty(propertyInfo.Name);
      }
    }
  }
}
