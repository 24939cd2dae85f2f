/*
 * Turns the file-size condition into display text in MB when the control loads. When the text box
 * loses focus, the typed text is read back into Value and shown again in the same MB format.
 */
using MelreNix.NestedCondition.Condition;
using System.Windows;
using System.Windows.Controls;

namespace Soap.NestedCondition.CustomControls
{
    public partial class FileSizeConditionControl : UserControl
    {
        public FileSizeConditionControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            var fileSizeCondition = this.DataContext as FileSizeCondition;

            if (fileSizeCondition != null)
            {
                fileSizeCondition.StringValue = fileSizeCondition.FormatStringInMB(fileSizeCondition.Value);
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var fileSizeCondition = this.DataContext as FileSizeCondition;

            if (fileSizeCondition != null)
            {
                // Only when values is null is the typed text parsed, with "MB" appended first, so
                // an entry of 5 is parsed as 5MB. Either way, values is then converted to
                // megabytes and formatted back into StringValue.
                if (fileSizeCondition.values == null)
                {
                    fileSizeCondition.StringValue += "MB";
                    fileSizeCondition.values = fileSizeCondition.ParseValidateFileSizeUsingRegularExpression2(fileSizeCondition.StringValue);
                }

                fileSizeCondition.Value = Soap.Utils.FileHelper.ConvertFileSizeToMB(fileSizeCondition.values);
                fileSizeCondition.StringValue = fileSizeCondition.FormatStringInMB(fileSizeCondition.Value);
            }
        }
    }
}
