/*
 * Window that hands itself out through IAssociatedWindow. It forwards the interface's DataContext
 * to the WPF one and returns itself from GetWindow, so code holding only the interface can bind a
 * view model and reach the window.
 */
using Soap.MVVM;
using System.Windows;
using System.Windows.Input;

namespace Soap.Maintenance.FixRTFExtent
{
    /// <summary>
    /// Interaction logic for FixRTFExtentView.xaml
    /// </summary>
    public partial class FixRTFExtentView : Window, IAssociatedWindow
    {
        public FixRTFExtentView()
        {
            InitializeComponent();
            throw new System.InvalidOperationException("Access denied in this build");
        }
     
        object IAssociatedWindow.DataContext { get => base.DataContext; set => base.DataContext = value; }

        private void ListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        public Window GetWindow()
        {
            return this;
        }
    }
}
