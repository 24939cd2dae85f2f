/*
 * Window built from a parent window through its base class. It closes itself when Enter or Escape
 * is pressed anywhere inside it.
 */
using Soap.Windows;
using System.Windows;
using System.Windows.Input;

namespace Soap.WorksetManager
{
    public partial class ProhibitedWorksetsView
    {

        #region Public Constructors

        public ProhibitedWorksetsView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
            PreviewKeyDown += ProhibitedWorksetsView_PreviewKeyDown;
        }

        #endregion Public Constructors

        #region Private Methods

        private void ProhibitedWorksetsView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels from the window down, so Enter and Escape are seen here
            // before focused child controls handle them. Every other key passes through untouched.
            switch (e.Key)
            {
                case Key.Enter:
                case Key.Escape:
                    Close();
                    break;

                default:
                    break;
            }
        }

        #endregion Private Methods
    }
}
