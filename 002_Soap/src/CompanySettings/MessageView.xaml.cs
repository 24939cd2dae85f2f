/*
 * Holds a pair of extent measurements and defines a dialog whose OK button closes it with a true
 * result.
 */
using Soap.Windows;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Revit.UI;

namespace Soap.CompanySettings
{
    public class RichTextBoxMessageResult
    {
        public double ExtentHeight { get; set; }
        public double ExtentWidth { get; set; }
    }

    public partial class ProjectAdministratorsView : SoapWindow
    {
        public ProjectAdministratorsView( Window parentWindow = null ) : base( parentWindow, false, true, true, false, false, false, false )
        {
            InitializeComponent();
        }

        /// <summary>
        /// The as cast yields null when DataContext is unset or of another type.
        /// </summary>
        public ProjectAdministratorsViewModel ViewModel => DataContext as ProjectAdministratorsViewModel;

        private void BtnOk_Click( object sender, RoutedEventArgs e )
        {
            // The caller of ShowDialog receives this true value.
            DialogResult = true;
            Close();
        }
    }
}
