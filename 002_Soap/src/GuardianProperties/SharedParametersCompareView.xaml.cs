/*
 * Sets the window's owner when it is constructed, and exposes the window and its data context
 * through IAssociatedWindow so callers can attach a view model without using the concrete view
 * type.
 */
using Soap.MVVM;
using Soap.NewDocLoader.Explorer;
using System.Windows;
using System.Windows.Controls;
using Soap.GuardianPropertyContract;

namespace Soap.GuardianProperties
{
    /// <summary>
    /// Interaction logic for SharedParametersCompareView.xaml
    /// </summary>
    public partial class SharedParametersCompareView : IAssociatedWindow
    {
        public SharedParametersCompareView(System.Windows.Window parentWindow)
        {
            InitializeComponent();
            // With no parent window given, RevitParentWindow sets the owner instead.
            if (parentWindow is null)
            {
                RevitParentWindow.SetRevitAsParent(this);
            }
            else
            {
                Owner = parentWindow;
            }
            
        }
        public Window GetWindow() => this;
        object IAssociatedWindow.DataContext
        {
            get { return this.DataContext; }
            set { this.DataContext = value; }
        }

    }
}
