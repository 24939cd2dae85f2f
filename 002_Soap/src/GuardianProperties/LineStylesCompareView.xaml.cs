/*
 * Window used to show line style comparisons; it is owned by the given parent window, or handed to
 * RevitParentWindow.SetRevitAsParent when no parent is passed, and returns itself through
 * IAssociatedWindow.
 */
using System.Windows;
using System.Windows.Controls;
using Soap.GuardianPropertyContract;
using Soap.MVVM;
using Soap.Utils;

namespace Soap.GuardianProperties
{
    public partial class LineStylesCompareView : Window, IAssociatedWindow
    {
        public LineStylesCompareView(Window parentWindow)
        {
            InitializeComponent();
            if (parentWindow == null)
                RevitParentWindow.SetRevitAsParent(this);
            else
                Owner = parentWindow;
        }

        /// <summary>
        /// Returns this view so IAssociatedWindow callers can reach it as a Window.
        /// </summary>
        public Window GetWindow()
        {
            return this;
        }
    }
}
