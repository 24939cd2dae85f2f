/*
 * Code-behind for a modal SoapWindow whose OK button closes it with DialogResult set to true.
 */
using Soap.MVVM;
using Soap.Windows;
using System.Windows;

namespace Soap.ProjectConfigs
{
    public partial class ProjectConfigInUseView : SoapWindow
    {
        public ProjectConfigInUseView(Window parentWindow)
            : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }
    }
}
