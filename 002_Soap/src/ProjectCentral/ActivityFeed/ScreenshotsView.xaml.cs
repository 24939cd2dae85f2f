using System.Windows.Controls;

namespace Soap.ProjectCentral.ActivityFeed
{
    /// <summary>
    /// Interaction logic for ScreenshotsView.xaml
    /// </summary>
    public partial class ScreenshotsView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; all behaviour is declared in the markup.
        /// </summary>
        public ScreenshotsView()
        {
            InitializeComponent();
        }
    }
}
