using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using Soap.Windows;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Edits a command message as rich text; ShowDialog returns true on OK.
    /// </summary>
    public partial class PostableCommandMessageView : SoapWindow
    {
        public PostableCommandMessageView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            DataContextChanged += (s, e) => LoadMessage();
        }

        public PostableCommandMessageViewModel ViewModel => DataContext as PostableCommandMessageViewModel;

        private TextRange Content => new TextRange(MessageRichTextBox.Document.ContentStart, MessageRichTextBox.Document.ContentEnd);

        private void LoadMessage()
        {
            if (ViewModel == null)
                return;
            if (!string.IsNullOrWhiteSpace(ViewModel.MessageTextRtf))
            {
                using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(ViewModel.MessageTextRtf)))
                {
                    Content.Load(stream, DataFormats.Rtf);
                }
            }
            else
            {
                Content.Text = ViewModel.MessageText ?? string.Empty;
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                var text = Content.Text.Trim();
                string rtf = null;
                if (text.Length > 0)
                {
                    using (var stream = new MemoryStream())
                    {
                        Content.Save(stream, DataFormats.Rtf);
                        rtf = Encoding.UTF8.GetString(stream.ToArray());
                    }
                }
                ViewModel.Confirm(text, rtf);
            }
            DialogResult = true;
            Close();
        }
    }
}
