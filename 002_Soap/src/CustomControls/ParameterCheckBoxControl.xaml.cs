/*
 * Exposes a nullable IsParameterChecked dependency property on a user control, so a host can bind
 * a true, false or null value; InitializeComponent loads its visuals from the XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Soap.CustomControls
{
    /// <summary>
    /// Interaction logic for ParameterCheckBoxControl.xaml
    /// </summary>
    public partial class ParameterCheckBoxControl : UserControl
    {
        #region Constructor
        public ParameterCheckBoxControl()
        {
            InitializeComponent();
        }
        #endregion

        #region Control Properties
        public bool? IsParameterChecked
        {
            get { return (bool?)GetValue(IsParameterCheckedProperty); }
            set { SetValue(IsParameterCheckedProperty, value); }
        }
        /// <summary>
        /// Registered without metadata, so its default is null and it has no change callback.
        /// </summary>
        public static readonly DependencyProperty IsParameterCheckedProperty =
            DependencyProperty.Register("IsParameterChecked",
                typeof(bool?),
                typeof(ParameterCheckBoxControl));
        #endregion
    }
}
