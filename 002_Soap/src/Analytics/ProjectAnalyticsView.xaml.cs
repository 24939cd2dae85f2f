/*
 * Code-behind for the project analytics window; it only loads the XAML content and passes an
 * optional parent window, null by default, to the SoapWindow base.
 */
using Soap.Models;
using Soap.MVVM;
using Soap.Utils;
using Soap.Windows;
using System.Windows;
using System.Windows.Input;
using UIFramework;

namespace Soap.Analytics
{
    /// <summary>
    /// Interaction logic for ProjectAnalyticsView.xaml
    /// </summary>
    public partial class ProjectAnalyticsView : SoapWindow
    {
        public ProjectAnalyticsView(Window parentWindow = null) : base(parentWindow)
        {
            InitializeComponent();
        }

        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
