/*
 * Runs a modal dialog that turns the selected range of a RichTextBoxEditor into a hyperlink, or
 * edits a hyperlink already in that range. The constructor takes the selection, pre-fills the name
 * and link from any hyperlink it finds, then shows HyperLinkDialogView with itself as DataContext
 * and blocks until the dialog closes. Each change to URLLink guesses the link type and asks the
 * create command to re-check whether it can run, and that check requires the link to validate for
 * the selected type. Running the command builds or updates the Hyperlink, sets an address and
 * tooltip shaped by the type, and closes the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Soap.CustomControls;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.GuardianProperties
{
    public class HyperLinkDialogViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Hyperlink being edited: either the one found in the selection by PopulateHyperlink or
        /// the one AddHyperLink creates; null means a new link is needed.
        /// </summary>
        private Hyperlink _hyperlink;
        /// <summary>
        /// Bounds of the selection; AddHyperLink wraps the content between them when no existing
        /// hyperlink was found.
        /// </summary>
        private TextPointer _startPoint;
        private TextPointer _endPoint;
        private string _urlName;
        private string _urlLink;
        private ActionRelayCommand _createHyperlinkCommand;
        /// <summary>
        /// Turned off by PopulateHyperlink when the selection holds an InlineUIContainer, so the
        /// link text can't be edited over an embedded element.
        /// </summary>
        private bool _isUrlNameEnabled = true;
        private HyperLinkType _selectedHyperLinkType = HyperLinkType.Web;

        #endregion

        #region Constructor

        public HyperLinkDialogViewModel(TextPointer start, TextPointer end, RichTextBoxEditor richTextBoxEditor, Window parentWindow = null)
        {
            // The command must exist before PopulateHyperlink runs, because setting URLLink calls
            // InvalidateRequerySuggested on it.
            CreateHyperlinkCommand = new ActionRelayCommand(CreateHyperlink, CanExecuteCreateHyperLinkCommand);

            _startPoint = start;
            _endPoint = end;
            TextRange provisionalRange = new TextRange(start, end);
            // The display name starts as the plain text of the selection; an empty selection gives
            // an empty name.
            URLName = provisionalRange.Text;
            PopulateHyperlink(start, end, richTextBoxEditor);
            HyperLinkDialogView hyperLinkDialogView = new HyperLinkDialogView(parentWindow);
            // Stored so CreateHyperlink can close this window when the command runs.
            AssociatedWindow = hyperLinkDialogView;
            hyperLinkDialogView.DataContext = this;
            // ShowDialog is modal, so the constructor returns only after the dialog closes, and by
            // then any hyperlink has already been applied to the document.
            hyperLinkDialogView.ShowDialog();

        }

        #endregion

        #region Properties

        public ActionRelayCommand CreateHyperlinkCommand
        {
            get => _createHyperlinkCommand;
            set
            {
                if (Equals(_createHyperlinkCommand, value)) return;
                _createHyperlinkCommand = value;
                RefreshProperty(() => CreateHyperlinkCommand);
            }
        }

        public string URLName
        {
            get => _urlName;
            set
            {
                if (string.Equals(_urlName, value)) return;
                _urlName = value;
                
                RefreshProperty(() => URLName);
                RefreshProperty(nameof(URLName));
            }
        }

        public bool IsUrlNameEnabled
        {
            get => _isUrlNameEnabled;
            set
            {
                if (_isUrlNameEnabled == value) return;
                _isUrlNameEnabled = value;
                RefreshProperty(() => IsUrlNameEnabled);
                RefreshProperty(nameof(IsUrlNameEnabled));
            }
        }

        public string URLLink
        {
            get => _urlLink;
            set
            {
                if (string.Equals(_urlLink, value)) return;
                _urlLink = value;
                RefreshProperty(() => URLLink);
                RefreshProperty(nameof(URLLink));
                // Each edit re-guesses the type from the text, so a manual type choice can be
                // replaced when the link changes.
                AutoDetectHyperlinkType();
                
                // The command's availability depends on URLLink, so WPF must re-query CanExecute
                // after every change.
                CreateHyperlinkCommand.InvalidateRequerySuggested();
            }
        }

        public HyperLinkType SelectedHyperLinkType
        {
            get => _selectedHyperLinkType;
            set
            {
                if (_selectedHyperLinkType == value) return;
                _selectedHyperLinkType = value;
                RefreshProperty(() => SelectedHyperLinkType);
                RefreshProperty(nameof(SelectedHyperLinkType));
            }
        }

        #endregion

        #region Private Methods

        private void CreateHyperlink()
        {
            // A blank link closes the dialog without touching the document.
            if (!String.IsNullOrWhiteSpace(URLLink))
                AddHyperLink();

            ((HyperLinkDialogView)AssociatedWindow).Close();
        }

        private void AddHyperLink()
        {
            try
            {
                // Creating the Hyperlink from the two pointers wraps the selected content in it.
                if (_hyperlink == null)
                    _hyperlink = new Hyperlink(_startPoint, _endPoint);

                // With an empty selection the new hyperlink has no content, so the URL name
                // becomes its visible text.
                if (_hyperlink.Inlines.Any() == false)
                {
                    _hyperlink.Inlines.Add(URLName);
                }

                String address = String.Empty;
                String tooltip = String.Empty;
                if (SelectedHyperLinkType == HyperLinkType.Web)
                {
                    // SetValidURL may rewrite URLLink, which goes through its setter again and
                    // re-runs type detection, so URLLink is read only after this call.
                    SetValidURL();
                    address = URLLink;
                    tooltip = URLLink;
                }
                else if (SelectedHyperLinkType == HyperLinkType.Email)
                {
                    // If the text already starts with mailto: in any case, it is used as is for
                    // both the address and the tooltip.
                    if (StringUtils.StringStartsWith(URLLink, "mailto:", true) == false)
                    {
                        // A value without the prefix gets mailto: added to both the address and
                        // the tooltip.
                        address = "mailto:" + URLLink;
                        tooltip = "mailto:" + URLLink;
                    }
                    else
                    {
                        address = URLLink;
                        tooltip = URLLink;
                    }
                }
                else if (SelectedHyperLinkType == HyperLinkType.Folder)
                {
                    // The folder address is used as typed; only the tooltip gets a file prefix
                    // when it lacks one.
                    address = URLLink;
                    if (URLLink.StartsWith("file:\\"))
                    {
                        tooltip = URLLink;
                    }
                    else
                    {
                        tooltip = "file:\\\\" + URLLink;
                    }
                        
                }

                // If the address can't be parsed as a Uri, NavigateUri keeps its previous value,
                // which is null for a new hyperlink.
                if (Uri.TryCreate(address, UriKind.RelativeOrAbsolute, out Uri navigateUri))
                {
                    _hyperlink.NavigateUri = navigateUri;
                }

                // Navigation starts the URI through ProcessUtils; any failure to start it is
                // ignored.
                _hyperlink.RequestNavigate += (sender, args) =>
                {
                    try
                    {
                        ProcessUtils.Start(args.Uri.ToString());
                    }
                    catch
                    {
                    }
                };

                _hyperlink.ToolTip = tooltip;
            }
            catch (Exception ex)
            {
                // Any failure while building the link is logged and the dialog still closes.
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        private void SetValidURL()
        {
            string http = "http://";
            string https = "https://";

            if (!String.IsNullOrEmpty(URLLink) && StringUtils.StringStartsWith(URLLink, http, true) == false && StringUtils.StringStartsWith(URLLink, https, true) == false)
            {
                URLLink = String.Format(http + "{0}", URLLink);
            }

        }

        private bool CanExecuteCreateHyperLinkCommand()
        {
            bool executeStatus = false;
            if(!String.IsNullOrWhiteSpace(URLLink))
            {
                // A non-blank link is accepted only if it validates for the type currently
                // selected.
                executeStatus = SoapCommonUtils.IsValidInput(URLLink, SelectedHyperLinkType);
            }
            return executeStatus;
        }

        private void PopulateHyperlink(TextPointer start, TextPointer end, RichTextBoxEditor richTextBoxEditor)
        {

            try
            {
                Hyperlink hyperlinkInstance = null;
                InlineUIContainer inlineUiContainer = null;

                // When both ends of the selection share a Paragraph, its inlines are scanned;
                // otherwise only a hyperlink at the start pointer is checked.
                if (RichTextBoxControl.GetCommonAncestor((TextElement)start.Parent, (TextElement)end.Parent) is Paragraph paragraph)
                {
                    int hyperLinkCount = 0;
                    foreach (var inline in paragraph.Inlines)
                    {
                        // An inline counts if the selection contains its start or its end, so
                        // partial overlap is enough.
                        if (richTextBoxEditor.Selection.Contains(inline.ContentStart) ||
                            richTextBoxEditor.Selection.Contains(inline.ContentEnd))
                        {
                            if (inline is Hyperlink inlineHyperlink)
                            {
                                hyperLinkCount++;
                                // If several hyperlinks touch the selection, the last one in
                                // paragraph order is the one edited.
                                hyperlinkInstance = inlineHyperlink;
                                // An image or other UI element inside the hyperlink also disables
                                // editing of the name.
                                inlineUiContainer = RichTextBoxControl.GetInlineUIContainer(inlineHyperlink.Inlines);
                            }
                            else if (inline is InlineUIContainer inlineImageContainer)
                            {
                                inlineUiContainer = inlineImageContainer;
                            }
                        }
                    }
                }
                else
                {
                    var hyperLink = RichTextBoxControl.GetHyperLink(start);
                    if (hyperLink != null)
                    {
                        hyperlinkInstance = hyperLink;
                        inlineUiContainer = RichTextBoxControl.GetInlineUIContainer(hyperLink.Inlines);
                    }
                }

                if (inlineUiContainer != null)
                {
                    IsUrlNameEnabled = false;
                }

                if (hyperlinkInstance != null)
                {
                    _hyperlink = hyperlinkInstance;
                    // A hyperlink with a null NavigateUri throws here; the catch below logs it and
                    // the fields keep their defaults.
                    if (hyperlinkInstance.NavigateUri.Scheme.ToLower() == "mailto")
                    {
                        // Dropping the first 7 characters strips the "mailto:" prefix, so
                        // "mailto:x" becomes "x".
                        URLLink = hyperlinkInstance.NavigateUri.OriginalString.Remove(0, 7);
                        SelectedHyperLinkType = HyperLinkType.Email;
                    }
                    else if(hyperlinkInstance.NavigateUri.Scheme.ToLower() == "file")
                    {
                        // The type is set before URLLink here, so the detection in the URLLink
                        // setter has the final say.
                        SelectedHyperLinkType = HyperLinkType.Folder;
                        URLLink = hyperlinkInstance.NavigateUri.OriginalString;
                    }
                    else if (hyperlinkInstance.NavigateUri.Scheme.ToLower() == "http" || hyperlinkInstance.NavigateUri.Scheme.ToLower() == "https" || hyperlinkInstance.NavigateUri.Scheme.ToLower() == "ftp")
                    {
                        // A scheme not listed here leaves URLLink empty and the type at its
                        // default.
                        URLLink = hyperlinkInstance.NavigateUri.OriginalString;
                        SelectedHyperLinkType = HyperLinkType.Web;
                    }

                }
            }
            catch (Exception ex)
            {
                DiagnosticLogging.Instance.LogException(ex);
            }
        }

        private void AutoDetectHyperlinkType()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(URLLink))
                {
                    // Checks run in the order Email, Folder, Web; the first match wins, and a link
                    // matching none leaves the type unchanged.
                    if (SoapCommonUtils.IsValidInput(URLLink, HyperLinkType.Email))
                        SelectedHyperLinkType = HyperLinkType.Email;
                    else if (SoapCommonUtils.IsValidInput(URLLink, HyperLinkType.Folder))
                        SelectedHyperLinkType = HyperLinkType.Folder;
                    else if (SoapCommonUtils.IsValidInput(URLLink, HyperLinkType.Web))
                        SelectedHyperLinkType = HyperLinkType.Web;
                }

            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
