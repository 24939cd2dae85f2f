using System.Windows;
using Soap.Windows;

namespace Soap.ProjectCleanup
{
    /// <summary>
    /// Interaction logic for AnalyticsTransactionDetailView.xaml: the details of one transaction.
    /// </summary>
    public partial class AnalyticsTransactionDetailView : SoapWindow
    {
        public AnalyticsTransactionDetailView(Window parentWindow) : base(parentWindow, false, true, true, false, false, false, false)
        {
            InitializeComponent();
        }
    }
}
