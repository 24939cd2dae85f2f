using System.Windows;
using System.Windows.Documents;
using Soap.Windows;

namespace Soap.CompanySettings
{
    /// <summary>
    /// Edits a command's admin message; OK hands the edited text to the view model and returns
    /// true, Cancel and the close box return false.
    /// </summary>
    public partial class PostableCommandMessageView : SoapWindow
    {
        public PostableCommandMessageView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
            Loaded += PostableCommandMessageView_Loaded;
        }

        public PostableCommandMessageViewModel ViewModel => DataContext as PostableCommandMessageViewModel;

        private async void PostableCommandMessageView_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= PostableCommandMessageView_Loaded;
            if (ViewModel != null)
            {
                MessageEditor.SetRTFString(await ViewModel.GetRTFMessageAsync());
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            var plainText = new TextRange(MessageEditor.Document.ContentStart, MessageEditor.Document.ContentEnd).Text?.Trim();
            ViewModel?.SetEditedMessage(plainText, string.IsNullOrWhiteSpace(plainText) ? null : MessageEditor.GetRTFString(false));
            DialogResult = true;
            Close();
        }
    }
}
