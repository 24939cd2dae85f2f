/*
 * Code-behind for a SoapWindow that edits a value rule set. When it closes any way other than
 * through OK, it calls the session cache's ClearMapsetIfNotUsedByProjectsAndNotADefault.
 */
using PropertyChanged;
using Soap.NestedCondition;
using Soap.SessionCaching;
using Soap.Windows;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Soap.CompanySettings.LibrarySettings
{
    /// <summary>
    /// Interaction logic for ValueRulesetView.xaml
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public partial class ValueRulesetView : SoapWindow
    {
        public ValueRulesetView(Window parentWindow = null) : base(parentWindow, hideMinMaxButton: false, isModal: false)
        {
            InitializeComponent();
            Closing += ValueRulesetView_Closing;
        }

        private void ValueRulesetView_Closing(object sender, CancelEventArgs e)
        {
            // The handler unsubscribes itself on the first Closing event, so later Closing events
            // on this instance skip the cache call.
            Closing -= ValueRulesetView_Closing;

            // An unset DialogResult counts as false, so only closing through OK avoids the cache
            // call.
            if (!DialogResult.GetValueOrDefault(false))
            {
                //mapset is not required anymore.
                SessionLightCache.Instance.ClearMapsetIfNotUsedByProjectsAndNotADefault();
            }
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }
    }
}
