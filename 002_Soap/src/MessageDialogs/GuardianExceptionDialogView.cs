using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Soap.Windows;

namespace Soap.MessageDialogs
{
    /// <summary>
    /// The exception dialog, bound to a GuardianExceptionDialogViewModel: the message, the details
    /// in an expander, and a button that copies them.
    /// </summary>
    public class GuardianExceptionDialogView : SoapWindow
    {
        public GuardianExceptionDialogView(Window parentWindow)
            : base(parentWindow, activeAsParent: true, hideMinMaxButton: true, useSizeAndLocation: false)
        {
            Title = "Guardian";
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            MaxWidth = 640;

            var message = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 12) };
            message.SetBinding(TextBlock.TextProperty, new Binding(nameof(GuardianExceptionDialogViewModel.Message)));
            var details = new TextBox { IsReadOnly = true, TextWrapping = TextWrapping.Wrap, MaxHeight = 300, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            details.SetBinding(TextBox.TextProperty, new Binding(nameof(GuardianExceptionDialogViewModel.ErrorDetails)) { Mode = BindingMode.OneWay });
            var copy = new Button { Content = Properties.Resources.GuardianExceptionDialogView_CopyErrorDetails_Button, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0), Padding = new Thickness(8, 2, 8, 2) };
            copy.SetBinding(Button.CommandProperty, new Binding(nameof(GuardianExceptionDialogViewModel.CopyErrorDetailsCommand)));

            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(message);
            panel.Children.Add(new Expander { Header = Properties.Resources.GuardianExceptionDialogView_ShowDetails_Expander, Content = details });
            panel.Children.Add(copy);
            Content = panel;
        }
    }
}
