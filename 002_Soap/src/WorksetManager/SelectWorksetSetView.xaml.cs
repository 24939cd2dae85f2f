/*
 * Window that lets the user pick a workset set. It is built from a parent window through its base
 * class and exposes its data context as a SelectWorksetSetViewModel.
 */
using Soap.Windows;
using System.Windows;

namespace Soap.WorksetManager
{
    public partial class SelectWorksetSetView
    {
        #region Public Constructors

        /// <summary>
        ///     Initializes the class.
        /// </summary>
        public SelectWorksetSetView(Window parentWindow) : base(parentWindow)
        {
            InitializeComponent();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Returns null when the DataContext is unset or of another type, because of the as cast.
        /// </summary>
        public SelectWorksetSetViewModel ViewModel => DataContext as SelectWorksetSetViewModel;

        #endregion Public Properties

        #region Private Methods

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true reports OK to a ShowDialog caller. WPF throws if the
            // window was not shown through ShowDialog.
            DialogResult = true;
            Close();
        }

        #endregion Private Methods
    }
}
